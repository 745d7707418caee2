/*
 * Enumerates the application modes, from demo and regular to education and student.
 */
namespace Licensing
{
    public enum eAppMode {
        amDemo,
        amRegular,
        amLight,
        amEducation,
        amMakeSample,
        amStudent
    }
}
