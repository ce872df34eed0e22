namespace VallaNix
{
    /// <summary>
    /// Choices for showing hours on the time axis.
    /// </summary>
    public enum HourFormatType
    {
        Hours24, // 0 - 23
        Hours12, // 0 - 11
        AMPM0,   // 0 - 11 AM / 0 - 11 PM
        AMPM1,   // 1 - 12 AM /  1 - 12 PM
        /// <summary>
        /// Only the one AM or PM marker matching the time of day is shown.
        /// </summary>
        AMPMOnce // 0 - 11 (AM or PM depending of the time of the day)
    }
}
