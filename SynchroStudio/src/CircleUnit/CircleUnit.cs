/*
 * Holds one TVehInfo in a static property; initialization replaces it with a fresh instance and
 * the finalizer sets it to null.
 */
using SynchroStudio.Classes.Sim;

namespace CircleUnit
{
    public class CircleUnitUnit
    {
        public static VehListUnit.TVehInfo gTempVehInfo { get; set; } = new VehListUnit.TVehInfo();

        public void initialization()
        {
            gTempVehInfo = new VehListUnit.TVehInfo();
        }

        ~CircleUnitUnit()
        {
            gTempVehInfo = null;
        }
    }
}
