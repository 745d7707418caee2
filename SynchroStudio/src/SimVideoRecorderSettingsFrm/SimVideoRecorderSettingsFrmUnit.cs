/*
 * Static lookup tables of recorder settings that don't change at run time.
 */
using Microsoft.Win32;
using Synchro10;

namespace SimVideoRecorderSettingsFrm
{
    public class SimVideoRecorderSettingsFrmUnit
    {
        /// <summary>
        /// Four resolutions in ascending order, all with a 4:3 aspect ratio, from 320×240 to
        /// 1024×768.
        /// </summary>
        public static readonly SIM_VideoResolution[] SIM_VIDEO_RESOLUTIONS = new SIM_VideoResolution[] {
            new SIM_VideoResolution { mVideoWidth = 320, mVideoHeight = 240 },
            new SIM_VideoResolution { mVideoWidth = 640, mVideoHeight = 480 },
            new SIM_VideoResolution { mVideoWidth = 800, mVideoHeight = 600 },
            new SIM_VideoResolution { mVideoWidth = 1024, mVideoHeight = 768 },
        };

        /// <summary>
        /// Five play-speed values in ascending order, from 0.5 to 8.
        /// </summary>
        public static readonly double[] SIM_VIDEO_PLAY_SPEED = new double[] { 0.5, 1, 2, 4, 8 };
        public SimVideoRecorderSettingsFrmUnit()
        {
        }
    }
}
