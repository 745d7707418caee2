namespace Synchro.TripGenerationData.Models.Requests
{
    /// <summary>
    /// The user's sign-in to the trip-generation service (LoginViewModel.ExecuteLoginCommand).
    /// </summary>
    public class TokenRequest
    {
        /// <summary>
        /// These property names become the serialized field names, so renaming them changes the
        /// request.
        /// </summary>
        public string userName { get; set; }
        public string passWord { get; set; }
    }
}
