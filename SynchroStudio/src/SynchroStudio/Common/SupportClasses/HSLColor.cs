namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// Use this instead of the direct Colour in WPF, this allows us to use the hue, saturation, luminosity more directly.
    /// </summary>
    public struct HSLColor
    {
        /// <summary>
        /// No range is enforced, so any double is stored as given.
        /// </summary>
        public double H { get; set; }
        public double S { get; set; }
        public double L { get; set; }
    }


}
