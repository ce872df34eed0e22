/*
 * Loads the page's XAML in the constructor, which fills MonthPlanner1, and when the page's Loaded
 * event fires, maps each item field of MonthPlanner1 to a property name and then gives the planner
 * a WCFPlannerDatabinding built over it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LannoVo;

namespace WelbeVik
{
    public partial class Page : UserControl
    {
        public Page()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Page_Loaded);
        }

        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The field names are the properties of SLMonthPlannerItem, read and written by name.
            MonthPlanner1.FieldKey = "ID";
            MonthPlanner1.FieldSubject = "Subject";
            MonthPlanner1.FieldNotes = "Notes";
            MonthPlanner1.FieldStartTime = "StartTime";
            MonthPlanner1.FieldEndTime = "EndTime";
            MonthPlanner1.FieldFirstStartTime = "FirstStartTime";
            MonthPlanner1.FieldFirstEndTime = "FirstEndTime";
            MonthPlanner1.FieldRecurrency = "Recurrency";
            MonthPlanner1.FieldResource = "ResourceID";
            // The binding is assigned after all nine field names are set, and it receives the
            // planner itself.
            MonthPlanner1.Databinding = new WCFPlannerDatabinding(MonthPlanner1);
        }
    }
}
