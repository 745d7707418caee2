using System;

namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// Provides a way to define preconditions, postconditions, and object invariants in the code contract.
    /// </summary>
    public class CustomContract
    {
        /// <summary>
        /// Requires the specified precondition.
        /// </summary>
        /// <param name="Predicate">The precondition to require.</param>
        /// <param name="Message">The message to send to the handler taking p_Condition=false; May be null.</param>
        /// <typeparam name="TException">The type of the T exception.</typeparam>
        /// <exception cref="System.Exception"></exception>
        public static void Requires<TException>(bool Predicate, string Message) where TException : Exception, new()
        {
           
            // The message is logged before the throw, so it is recorded even if no caller catches
            // it. The thrown type is always System.Exception, whatever TException is.
            if (Predicate == false)
            {
                Logger.LogError(Message);

                //Terminate Application
                throw new Exception(Message);
            }
        }
    }
}
