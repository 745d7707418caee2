/*
 * Enumerates the field value kinds: integer, small integer, string, double, single and boolean.
 */
namespace JSONManualSerializer
{
    public enum TDataType {
        jdtInteger,
        jdtSmallInt,
        jdtString,
        jdtDouble,
        jdtSingle,
        jdtBoolean
    }
}
