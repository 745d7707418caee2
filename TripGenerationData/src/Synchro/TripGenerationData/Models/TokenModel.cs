namespace Synchro.TripGenerationData.Models
{
    /// <summary>
    /// The answer to a sign-in: Login holds the token, or is null when the sign-in was refused.
    /// </summary>
    public class TokenModel
    {
        /// <summary>
        /// Check for null before reading the token.
        /// </summary>
        public Token Login { get; set; }
    }
}
