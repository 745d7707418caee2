/*
 * Pairs a video width and height as two integers.
 */
namespace SimVideoRecorderSettingsFrm
{
    public struct SIM_VideoResolution
    {
        public int mVideoWidth;
        public int mVideoHeight;
    }
}
