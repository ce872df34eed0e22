namespace VallaNix
{
    /// <summary>
    /// How often a planner entry repeats. None means the entry occurs once.
    /// </summary>
    public enum RecurrencyFrequency
    {
        /// <summary>
        /// HOURLY specifies an hourly type of repeating event.
        /// </summary>
        Hourly,

        /// <summary>
        /// DAILY specifies a daily type of repeating event.
        /// </summary>
        Daily,

        /// <summary>
        /// WEEKLY specifies a weekly type of repeating event.
        /// </summary>
        Weekly,
        
        /// <summary>
        /// MONTHLY specifies a monthly type of repeating event.
        /// </summary>
        Monthly,

        /// <summary>
        /// YEARLY specifies a yearly type of repeating event.
        /// </summary>
        Yearly,

        /// <summary>
        /// NONE specifies there is no recurrence
        /// </summary>
        None
    }
}
