namespace SynchroStudio.Properties
{
    // The program's message texts (a resource class whose .resx is not in the source): the ones the trip-generation
    // view models show (LoginViewModel, AddLandUseViewModel).
    public static class Messages
    {
        /// <summary>
        /// Fixed English literals; each is an expression-bodied property, so the text cannot be
        /// changed at run time.
        /// </summary>
        public static string LoginWait => "Signing in to ITE Trip Generation";
        public static string LoginError => "Sign-in failed: check the user name and password.";
        public static string RateEquationNotAvialable => "No fitted curve equation is available for this land use and independent variable.";
        public static string RateMethodNotAvialable => "No average rate is available for this land use and independent variable.";
    }
}
