/*
 * Collection type built on CollectionBase that exposes an Add taking any object.
 */
namespace AdditionalClasses
{
    public class TOwnedCollection : System.Collections.CollectionBase
    {
        public void Add(object item)
        {

        }
    }
}
