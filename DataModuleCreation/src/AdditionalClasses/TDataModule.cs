/*
 * Data module component that adds no members to those it inherits from TComponent.
 */
namespace AdditionalClasses
{
    public class TDataModule : TComponent
    {
        public TDataModule()
        {
        }
    }
}
