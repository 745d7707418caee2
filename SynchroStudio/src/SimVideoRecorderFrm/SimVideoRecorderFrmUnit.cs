/*
 * Holds one shared recorder window in a static property for other code to reach.
 */
using Synchro10;

namespace SimVideoRecorderFrm
{
    public class SimVideoRecorderFrmUnit
    {
        public static TSimRecorder SimRecorder { get; set; }
        public SimVideoRecorderFrmUnit(){}
    }
}
