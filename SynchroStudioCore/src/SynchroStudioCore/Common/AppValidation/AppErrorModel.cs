namespace SynchroStudioCore.Common.AppValidation
{
    /// <summary>
    /// Model to store App ERROR details with error and WARNINGS
    /// </summary>
    public class AppErrorModel
    {
        /// <summary>
        /// Free-form type text; nothing here limits it to error or warning.
        /// </summary>
        public string ErrorLogtype { get; set; }
        public int ErrorId { get; set; }
        public int NodeId { get; set; }
        public string ErrorMessage { get; set; }
    }
}
