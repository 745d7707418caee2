/*
 * Lists map choice labels: a default entry followed by 1 to 10.
 */
namespace SimCIOptsFrm
{
    public class SimCIOptsFrmUnit
    {
        public static readonly string[] mapstr = new string[]
        {
            "Default", "1","2","3","4","5","6","7","8","9","10"
        };
    }
}
