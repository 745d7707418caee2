/*
 * Declares an enum offering two methods, Rate and Equation.
 */
using DevExpress.Mvvm;

namespace SynchroStudio.viewModels.TIA.Content
{
    public enum Method
    {
        Rate, Equation
    };
}
