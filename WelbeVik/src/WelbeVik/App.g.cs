// The partial that the Silverlight XAML build writes for App.xaml: InitializeComponent, which loads the
// application's XAML.
using System;
using System.Windows;

namespace WelbeVik
{
    public partial class App : Application
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/WelbeVik;component/App.xaml", UriKind.Relative));
        }
    }
}
