// The partial that the Silverlight XAML build writes for InternalRecurrency.xaml: a field for each x:Name element
// and InitializeComponent, which loads the page's XAML and finds each named element.
using System;
using System.Windows;
using System.Windows.Controls;

namespace LannoVo
{
    public partial class InternalRecurrency : UserControl
    {
        internal Grid RootGrid;
        internal ComboBox FrequencyBox;
        internal TextBox IntervalBox;
        internal RadioButton NoEndRadio;
        internal RadioButton RepeatCountRadio;
        internal TextBox RepeatCountBox;
        internal RadioButton RepeatUntilRadio;
        internal DatePicker RepeatUntilPicker;
        internal RadioButton DailyOtherRadio;
        internal RadioButton DailyRadio;
        internal CheckBox WeeklyDay1Check;
        internal CheckBox WeeklyDay2Check;
        internal CheckBox WeeklyDay3Check;
        internal CheckBox WeeklyDay4Check;
        internal CheckBox WeeklyDay5Check;
        internal CheckBox WeeklyDay6Check;
        internal CheckBox WeeklyDay7Check;
        internal RadioButton MonthlyNoDaysRadio;
        internal RadioButton MonthlyByPatternRadio;
        internal ComboBox MonthDayBox;
        internal ComboBox MonthPatternBox;
        internal Button OkButton;
        internal Button CancelButton;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/LannoVo;component/InternalRecurrency.xaml", UriKind.Relative));
            RootGrid = (Grid)FindName("RootGrid");
            FrequencyBox = (ComboBox)FindName("FrequencyBox");
            IntervalBox = (TextBox)FindName("IntervalBox");
            NoEndRadio = (RadioButton)FindName("NoEndRadio");
            RepeatCountRadio = (RadioButton)FindName("RepeatCountRadio");
            RepeatCountBox = (TextBox)FindName("RepeatCountBox");
            RepeatUntilRadio = (RadioButton)FindName("RepeatUntilRadio");
            RepeatUntilPicker = (DatePicker)FindName("RepeatUntilPicker");
            DailyOtherRadio = (RadioButton)FindName("DailyOtherRadio");
            DailyRadio = (RadioButton)FindName("DailyRadio");
            WeeklyDay1Check = (CheckBox)FindName("WeeklyDay1Check");
            WeeklyDay2Check = (CheckBox)FindName("WeeklyDay2Check");
            WeeklyDay3Check = (CheckBox)FindName("WeeklyDay3Check");
            WeeklyDay4Check = (CheckBox)FindName("WeeklyDay4Check");
            WeeklyDay5Check = (CheckBox)FindName("WeeklyDay5Check");
            WeeklyDay6Check = (CheckBox)FindName("WeeklyDay6Check");
            WeeklyDay7Check = (CheckBox)FindName("WeeklyDay7Check");
            MonthlyNoDaysRadio = (RadioButton)FindName("MonthlyNoDaysRadio");
            MonthlyByPatternRadio = (RadioButton)FindName("MonthlyByPatternRadio");
            MonthDayBox = (ComboBox)FindName("MonthDayBox");
            MonthPatternBox = (ComboBox)FindName("MonthPatternBox");
            OkButton = (Button)FindName("OkButton");
            CancelButton = (Button)FindName("CancelButton");
        }
    }
}
