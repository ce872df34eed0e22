namespace LannoVo
{
    /// <summary>
    /// Resource strings of the month planner. The tags are the prefixes swapped for the control
    /// name in cell names (empty: the name is removed); the URL and title are those of the help
    /// link, the same link the Planner shows.
    /// </summary>
    internal static class TMSSLCtrlStr
    {
        internal static string AdvTagDateTime
        {
            get { return ""; }
        }

        internal static string AdvTagRectDef
        {
            get { return ""; }
        }

        internal static string AdvSchedURLDefinitions
        {
            get { return "http://www.dorbenia.co.uk"; }
        }

        internal static string AdvSchedURLTitle
        {
            get { return "elnodor software"; }
        }
    }
}
