using System.Windows;

namespace VallaNix
{
    /// <summary>
    /// Provides the elements that comprise a planner item when it is in display mode, 
    /// and when it is being edited.
    /// </summary>
    public class PlannerItemTemplate
    {
        #region Fields (2) 

        private DataTemplate _cellEditingTemplate;
        private DataTemplate _cellTemplate;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Constructs a new instance of a PlannerItemTemplate.
        /// </summary>
        public PlannerItemTemplate()
        {
            
        }

        #endregion Constructors 

        #region Properties (3) 

        /// <summary>
        /// Gets or sets the data template used to edit the planner item.
        /// </summary>
        public DataTemplate CellEditingTemplate
        {
            get { return _cellEditingTemplate; }
            // The field is reassigned only when the reference changes. No change notification is
            // raised either way.
            set
            {
                if (_cellEditingTemplate != value)
                {
                    _cellEditingTemplate = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the data template used to display the planner item.
        /// </summary>
        public DataTemplate CellTemplate
        {
            get { return _cellTemplate; }
            set
            {
                if (_cellTemplate != value)
                {
                    _cellTemplate = value;
                }
            }
        }

        /// <summary>
        /// This is true when the two templates are different references. If both are null or share
        /// one template, it is false, so a single template serves both display and edit.
        /// </summary>
        internal bool HasDistinctTemplates
        {
            get { return this.CellTemplate != this.CellEditingTemplate; }
        }

        #endregion Properties 
    }

   

}
