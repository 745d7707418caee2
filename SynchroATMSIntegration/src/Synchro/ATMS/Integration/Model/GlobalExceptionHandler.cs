/*
 * Every path throws. A message that contains the name-resolution text is replaced by a generic
 * connectivity exception, and any other exception is rethrown.
 */
using System;

namespace Synchro.ATMS.Integration.Model
{
    class GlobalExceptionHandler
    {
        public static void HandleException(Exception ex)
        {
            if (ex.Message.Contains("The remote name could not be resolved"))
            {
                throw new Exception("Error: The ATMS Integration is unable to connect to the internet.");
            }
            else
            {
                throw ex;
            }
        }
    }

}
