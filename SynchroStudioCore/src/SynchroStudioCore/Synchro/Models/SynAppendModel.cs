/*
 * Holds an integer and a string behind two plain properties. The integer starts at zero and the
 * string starts empty rather than null.
 */
namespace SynchroStudioCore.Synchro.Models
{
    public class SynAppendModel
    {
        private int mInt;

        public int RadioBtnIntersection
        {
            get
            {
                return mInt;
            }
            set
            {
                mInt = value;
            }
        }

        public string RadioBtnZone
        {
            get
            {
                return mZone;
            }
            set
            {
                mZone = value;
            }
        }

        private string mZone = string.Empty;

    }
}
