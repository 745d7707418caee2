/*
 * Holds a used flag, three integers and a weight as public fields.
 */
namespace SynchroStudioCore.Synchro.Models
{
    public class aStack
    {
        public bool Used ;
        public int P1 ;
        public int P2 ;
        public int P3 ;
        public double wt ;
    };
}
