/*
 * Contract for types that report an integer checksum through CheckSum().
 */
namespace SynchroStudioCore.Common.Interfaces
{
    public interface ICheckSummable
    {
        int CheckSum();
    }
}
