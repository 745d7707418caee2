/*
 * Callback that compares str1 with str2 and returns a bool.
 */
namespace SynErrorMemoFrm {
    public delegate bool SIM_CallbackBiggerString(string str1, string str2);
}
