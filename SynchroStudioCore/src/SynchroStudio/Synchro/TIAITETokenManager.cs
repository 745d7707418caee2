using Synchro.TripGenerationData.Models;

namespace SynchroStudio.Synchro
{
    /// <summary>
    /// The trip-generation service's sign-in of the session (the ITE account's token), shared by the TIA view models:
    /// the login window sets it, the trip-generation windows reuse it while it is valid, sign-out resets it.
    /// </summary>
    public static class TIAITETokenManager
    {
        private static readonly object FLock = new object();
        private static Token FToken;

        /// <summary>
        /// Every read and write takes FLock, so all threads see the latest token. ResetToken goes
        /// through this setter and so through the same lock.
        /// </summary>
        public static Token Token
        {
            get { lock (FLock) return FToken; }
            set { lock (FLock) FToken = value; }
        }

        public static void ResetToken()
        {
            Token = null;
        }
    }
}
