namespace BingMaps
{
    /// <summary>
    /// The Bing Maps imagery sets; the name is the one the REST imagery address takes.
    /// </summary>
    public enum ImagerySet
    {
        /// <summary>
        /// Names go into the request address and cache file names as written, so renaming a member
        /// changes both.
        /// </summary>
        Aerial,
        AerialWithLabels,
        Road
    }
}
