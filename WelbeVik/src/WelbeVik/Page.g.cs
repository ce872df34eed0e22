// The partial that the Silverlight XAML build writes for Page.xaml: a field for each x:Name element
// and InitializeComponent, which loads the page's XAML and finds each named element.
using System;
using System.Windows;
using System.Windows.Controls;
using LannoVo;

namespace WelbeVik
{
    public partial class Page : UserControl
    {
        internal Grid LayoutRoot;
        internal MonthPlanner MonthPlanner1;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/WelbeVik;component/Page.xaml", UriKind.Relative));
            LayoutRoot = (Grid)FindName("LayoutRoot");
            MonthPlanner1 = (MonthPlanner)FindName("MonthPlanner1");
        }
    }
}
