// The partial that the Silverlight XAML build writes for Page.xaml: a field for each x:Name element
// and InitializeComponent, which loads the page's XAML and finds each named element.
using System;
using System.Windows;
using System.Windows.Controls;
using LannoVo;

namespace ElbeNo
{
    public partial class Page : UserControl
    {
        internal Grid LayoutRoot;
        internal Image BRIRENEXLogo;
        internal Calendar Calendar1;
        internal TextBlock PlannerDate;
        internal CheckBox cbCompletion;
        internal CheckBox cbOccupiedTimes;
        internal Planner BRIRENEXPlanner;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/ElbeNo;component/Page.xaml", UriKind.Relative));
            LayoutRoot = (Grid)FindName("LayoutRoot");
            BRIRENEXLogo = (Image)FindName("BRIRENEXLogo");
            Calendar1 = (Calendar)FindName("Calendar1");
            PlannerDate = (TextBlock)FindName("PlannerDate");
            cbCompletion = (CheckBox)FindName("cbCompletion");
            cbOccupiedTimes = (CheckBox)FindName("cbOccupiedTimes");
            BRIRENEXPlanner = (Planner)FindName("BRIRENEXPlanner");
        }
    }
}
