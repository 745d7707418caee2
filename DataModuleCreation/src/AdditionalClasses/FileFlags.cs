/*
 * Bit flags for the Windows version-resource file flags; each constant is a distinct power of two,
 * so they combine with bitwise OR.
 */
namespace AdditionalClasses
{
    public class FileFlags
    {
        public const int VS_FF_DEBUG = 0x0000001;
        public const int VS_FF_PRERELEASE = 0x0000002;
        public const int VS_FF_PATCHED = 0x0000004;
        public const int VS_FF_PRIVATEBUILD = 0x0000008;
        public const int VS_FF_INFOINFERRED = 0x0000010;
        public const int VS_FF_SPECIALBUILD = 0x0000020;
    }
}
