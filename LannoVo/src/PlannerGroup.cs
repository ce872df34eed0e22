namespace LannoVo
{
    /// <summary>
    /// This class is a header that spans a number of positions; the owner passed in is stored but
    /// never used by the code shown here.
    /// </summary>
    public class PlannerGroup
    {
        Planner _Owner;
        int _Positions;
        string _Text = string.Empty;
        
        public PlannerGroup()
        {
        }
        
        public PlannerGroup(Planner Owner) : this()
        {
            this._Owner = Owner;
        }

        /// <summary>
        /// The text to display in the header
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set { _Text = value;}
        }

        /// <summary>
        /// The positions included in this Group
        /// </summary>
        public int Positions
        {
            get { return _Positions; }
            set { _Positions = value; }
        }
    }
}
