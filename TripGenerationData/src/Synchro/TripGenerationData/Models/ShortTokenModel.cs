namespace Synchro.TripGenerationData.Models
{
    /// <summary>
    /// A short-lived token that goes into a page address (the print preview of a land use's rates).
    /// </summary>
    public class ShortTokenModel
    {
        /// <summary>
        /// Holds only the token text, with no expiry time.
        /// </summary>
        public string Token { get; set; }
    }
}
