namespace SimVirtualControllerUnit {

    /// <summary>
	/// Primary/secondary.
	/// </summary>
	public enum SIM_PrimarySecondaryTypeEnum
    {

        /// <summary>
		/// Primary.
		/// </summary>
		SIM_PRIMARY,

        /// <summary>
		/// Secondary.
		/// </summary>
		SIM_SECONDARY
    }
}
