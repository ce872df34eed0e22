// The partial that the Silverlight XAML build writes for PopupDetail.xaml: a field for each x:Name element
// and InitializeComponent, which loads the form's XAML and finds each named element.
using System;
using System.Windows;
using System.Windows.Controls;

namespace LannoVo
{
    public partial class PopupDetail : UserControl
    {
        internal Canvas LayoutRoot;
        internal Border EditForm;
        internal Grid grEditForm;
        internal TextBox tbCar;
        internal TextBox tbOwner;
        internal TextBox tbLicense;
        internal ComboBox cbType;
        internal CheckBox chk_recurrence;
        internal Button btOk;
        internal Button btCancel;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/ElbeNo;component/PopupDetail.xaml", UriKind.Relative));
            LayoutRoot = (Canvas)FindName("LayoutRoot");
            EditForm = (Border)FindName("EditForm");
            grEditForm = (Grid)FindName("grEditForm");
            tbCar = (TextBox)FindName("tbCar");
            tbOwner = (TextBox)FindName("tbOwner");
            tbLicense = (TextBox)FindName("tbLicense");
            cbType = (ComboBox)FindName("cbType");
            chk_recurrence = (CheckBox)FindName("chk_recurrence");
            btOk = (Button)FindName("btOk");
            btCancel = (Button)FindName("btCancel");
        }
    }
}
