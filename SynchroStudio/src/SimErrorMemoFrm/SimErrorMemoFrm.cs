/*
 * Declares a delegate type that takes two strings and returns a bool.
 */
namespace SimErrorMemoFrm
{
    public delegate bool SIM_CallbackBiggerString(string str1, string str2);
}
