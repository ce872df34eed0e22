/*
 * Provides a WPF editor panel for one planner item's recurrence rule, which it reads from the form
 * as a rule string and writes back to the item. DisplayEditor stores the item in m_oPlannerItem,
 * shows the panel and, if the item already has a rule, fills the controls through
 * RecurrencyToForm. The OK handler turns the controls into a rule string with FormToRecurrency and
 * recomputes the item's first occurrence and overall range with PlanRecurr.Generate. It then
 * stores the results on the item, pushes them through the owner's Databinding when there is one,
 * hides the panel and raises OKClick. Cancel only hides the panel and raises CancelClick, so both
 * handlers rely on DisplayEditor having set the item first.
 */
#region " Imports "

using System;
using System.Windows;
using System.Windows.Controls;

using static LannoVo.Planner;

#endregion

namespace LannoVo
{
    public partial class InternalRecurrency : UserControl
    {
        #region " Constructors "

        /// <summary>
        /// Sizing is deferred to the Loaded handler because the parent is only reachable once the
        /// control is in the tree.
        /// </summary>
        public InternalRecurrency()
        {
            InitializeComponent();
            // The panel starts hidden and only becomes visible through DisplayEditor.
            this.Visibility = Visibility.Collapsed;
            Loaded += new RoutedEventHandler(InternalRecurrency_Loaded);
        }

        #endregion

        #region " Members "

        /// <summary>
        /// The item being edited, shared by DisplayEditor, the OK and Cancel handlers; OK writes
        /// the new rule and range straight into it.
        /// </summary>
        PlannerItem m_oPlannerItem;

        /// <summary>
        /// Subscribers receive the edited item inside PlannerItemEventArgs, after the panel has
        /// already been collapsed.
        /// </summary>
        public delegate void ClickHandler(object sender, PlannerItemEventArgs e);
        public event ClickHandler OKClick;
        public event ClickHandler CancelClick;

        #endregion

        #region " Events "

        /// <summary>
        /// Resets the until date to today, and when the parent's type name contains CANVAS in any
        /// letter case, copies the canvas Width and Height so the panel covers it.
        /// </summary>
        private void InternalRecurrency_Loaded(object sender, RoutedEventArgs e)
        {
            this.RepeatUntilPicker.SelectedDate = DateTime.Today;
            if (this.Parent.GetType().ToString().ToUpper().IndexOf("CANVAS") >= 0)
            {
                Canvas p = this.Parent as Canvas;
                this.Width = p.Width;
                this.Height = p.Height;
            }
        }

        #region " Custom Events "

        /// <summary>
        /// Invokes OKClick only when at least one handler is attached, so raising with no
        /// subscribers is a no-op.
        /// </summary>
        private void RaiseOKClick(PlannerItemEventArgs e)
        {
            if (OKClick != null)
                OKClick(this, e);
        }

        private void RaiseCancelClick(PlannerItemEventArgs e)
        {
            if (CancelClick != null)
                CancelClick(this, e);
        }

        #endregion

        #region " Buttons "

        /// <summary>
        /// The order here matters: the new rule string is composed first, the old Recurrency is
        /// still read inside the block to decide isNew, and only after that is Recurrency
        /// overwritten.
        /// </summary>
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            string str = FormToRecurrency();
            // The first occurrence and the overall range are computed here. An item with no rule
            // yet uses its own start and end as the first occurrence; an item that already has a
            // rule uses its stored first occurrence.
            {
                PlanRecurr oPlanRecurr = new PlanRecurr();
                // Only an exact empty string counts as a new rule; any stored rule text sends the
                // stored first occurrence into Generate instead.
                bool isNew = m_oPlannerItem.Recurrency == string.Empty;
                oPlanRecurr.StartTime = isNew ? m_oPlannerItem.StartTime : m_oPlannerItem.RecurrencyStartTimeFirst;
                oPlanRecurr.EndTime = isNew ? m_oPlannerItem.EndTime : m_oPlannerItem.RecurrencyEndTimeFirst;
                // Generate runs against that first occurrence. MinTime and MaxTime then bound the
                // whole series.
                oPlanRecurr.Generate(str);
                m_oPlannerItem.RecurrencyStartTimeFirst = oPlanRecurr.StartTime;
                m_oPlannerItem.RecurrencyEndTimeFirst = oPlanRecurr.EndTime;
                m_oPlannerItem.RecurrencyStartTime = oPlanRecurr.MinTime;
                m_oPlannerItem.RecurrencyEndTime = oPlanRecurr.MaxTime;
            }
            // Assigned after the block because the isNew test above reads the previous value of
            // this property.
            m_oPlannerItem.Recurrency = str;
            // Persists the edited item through the owner's data binding only when one is attached;
            // otherwise the change lives only on the item.
            if (m_oPlannerItem.GetOwner().Databinding != null)
                m_oPlannerItem.GetOwner().Databinding.Update(m_oPlannerItem);
            this.Visibility = Visibility.Collapsed;
            RaiseOKClick(new PlannerItemEventArgs(m_oPlannerItem));
        }

        /// <summary>
        /// Leaves the item unchanged and just reports it to CancelClick subscribers.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
            RaiseCancelClick(new PlannerItemEventArgs(m_oPlannerItem));
        }

        #endregion

        #endregion

        #region " Methods "

        /// <summary>
        /// A null item is stored but the panel stays hidden; an item with an empty rule shows the
        /// form with whatever values the controls already hold.
        /// </summary>
        public void DisplayEditor(PlannerItem PlannerItem)
        {
            m_oPlannerItem = PlannerItem;
            if (m_oPlannerItem != null)
            {
                this.Visibility = Visibility.Visible;
                string freq = m_oPlannerItem.Recurrency;
                if (freq.Length > 0)
                    RecurrencyToForm(freq);
            }
        }

        /// <summary>
        /// Builds a PlanRecurr from the controls and returns its Compose output. The frequency
        /// comes from the selected item's text, matched exactly in lower case; any other text gives
        /// RecurrencyFrequency.None.
        /// </summary>
        public string FormToRecurrency()
        {
            PlanRecurr oPlanRecurr = new PlanRecurr();
            switch((FrequencyBox.SelectedItem as ComboBoxItem).Content.ToString())
            {
                case "hourly":
                    oPlanRecurr.Frequency = RecurrencyFrequency.Hourly;
                    break;
                case "daily":
                    oPlanRecurr.Frequency = RecurrencyFrequency.Daily;
                    break;
                case "weekly":
                    oPlanRecurr.Frequency = RecurrencyFrequency.Weekly;
                    break;
                case "monthly":
                    oPlanRecurr.Frequency = RecurrencyFrequency.Monthly;
                    break;
                case "yearly":
                    oPlanRecurr.Frequency = RecurrencyFrequency.Yearly;
                    break;
                default:
                    oPlanRecurr.Frequency = RecurrencyFrequency.None;
                    break;
            }
            // Non-numeric interval text makes int.Parse throw, which happens before the OK handler
            // touches the item.
            oPlanRecurr.Interval = int.Parse(this.IntervalBox.Text);
            // Only the checked end option is copied: a count, an until date, or neither, in which
            // case RepeatCount and RepeatUntil are left as PlanRecurr sets them.
            if ((this.RepeatCountRadio.IsChecked == true))
                oPlanRecurr.RepeatCount = int.Parse(this.RepeatCountBox.Text);
            else
            {
                // SelectedDate is nullable, so the cast assumes a date is picked whenever the
                // until option is chosen.
                if ((this.RepeatUntilRadio.IsChecked == true))
                    oPlanRecurr.RepeatUntil = (DateTime)this.RepeatUntilPicker.SelectedDate;
            }
            // Days starts as "none" with seven zero DayNum slots; only the frequency branches
            // below change them.
            oPlanRecurr.Days = "none";
            oPlanRecurr.DayNum = new int[7];
            if (oPlanRecurr.Frequency == RecurrencyFrequency.Daily)
            {
                // For daily rules only the weekday option writes Days; the other daily option
                // keeps "none".
                if ((this.DailyRadio.IsChecked == true))
                    oPlanRecurr.Days = "weekday";
            }
            // Each checked day is appended with a trailing comma to the starting text, so Monday
            // and Wednesday give "nonemon,wed,".
            if (oPlanRecurr.Frequency == RecurrencyFrequency.Weekly)
            {
                if ((this.WeeklyDay1Check.IsChecked == true))
                    oPlanRecurr.Days = oPlanRecurr.Days + "mon,";
                if ((this.WeeklyDay2Check.IsChecked == true))
                    oPlanRecurr.Days = oPlanRecurr.Days + "tue,";
                if ((this.WeeklyDay3Check.IsChecked == true))
                    oPlanRecurr.Days = oPlanRecurr.Days + "wed,";
                if ((this.WeeklyDay4Check.IsChecked == true))
                    oPlanRecurr.Days = oPlanRecurr.Days + "thu,";
                if ((this.WeeklyDay5Check.IsChecked == true))
                    oPlanRecurr.Days = oPlanRecurr.Days + "fri,";
                if ((this.WeeklyDay6Check.IsChecked == true))
                    oPlanRecurr.Days = oPlanRecurr.Days + "sat,";
                if ((this.WeeklyDay7Check.IsChecked == true))
                    oPlanRecurr.Days = oPlanRecurr.Days + "sun,";
            }
            // DayNum slot 0 is Sunday through slot 6 Saturday, each holding which occurrence in
            // the month is meant. Example: MonthDayBox index 2 gives index 3, and pattern item 3
            // gives Days "tue" with DayNum {0,0,3,0,0,0,0}.
            if (oPlanRecurr.Frequency == RecurrencyFrequency.Monthly)
            {
                if ((this.MonthlyByPatternRadio.IsChecked == true))
                {
                    int index = this.MonthDayBox.SelectedIndex + 1;
                    // The nine pattern items are tested separately; a ComboBox selects at most
                    // one, so at most one branch sets Days and DayNum. Item 0 marks Monday through
                    // Friday with the same number under "dayofthemonth".
                    if ((this.MonthPatternBox.Items[0] as ComboBoxItem).IsSelected)
                    {
                        oPlanRecurr.Days = "dayofthemonth";
                        oPlanRecurr.DayNum = new int[] { 0, index, index, index, index, index, 0 };
                    }
                    if ((this.MonthPatternBox.Items[1] as ComboBoxItem).IsSelected)
                    {
                        oPlanRecurr.Days = "weekend";
                        oPlanRecurr.DayNum = new int[] { index, 0, 0, 0, 0, 0, index };
                    }
                    if ((this.MonthPatternBox.Items[2] as ComboBoxItem).IsSelected)
                    {
                        oPlanRecurr.Days = "mon";
                        oPlanRecurr.DayNum = new int[] { 0, index, 0, 0, 0, 0, 0 };
                    }
                    if ((this.MonthPatternBox.Items[3] as ComboBoxItem).IsSelected)
                    {
                        oPlanRecurr.Days = "tue";
                        oPlanRecurr.DayNum = new int[] { 0, 0, index, 0, 0, 0, 0 };
                    }
                    if ((this.MonthPatternBox.Items[4] as ComboBoxItem).IsSelected)
                    {
                        oPlanRecurr.Days = "wed";
                        oPlanRecurr.DayNum = new int[] { 0, 0, 0, index, 0, 0, 0 };
                    }
                    if ((this.MonthPatternBox.Items[5] as ComboBoxItem).IsSelected)
                    {
                        oPlanRecurr.Days = "thu";
                        oPlanRecurr.DayNum = new int[] { 0, 0, 0, 0, index, 0, 0 };
                    }
                    if ((this.MonthPatternBox.Items[6] as ComboBoxItem).IsSelected)
                    {
                        oPlanRecurr.Days = "fri";
                        oPlanRecurr.DayNum = new int[] { 0, 0, 0, 0, 0, index, 0 };
                    }
                    if ((this.MonthPatternBox.Items[7] as ComboBoxItem).IsSelected)
                    {
                        oPlanRecurr.Days = "sat";
                        oPlanRecurr.DayNum = new int[] { 0, 0, 0, 0, 0, 0, index };
                    }
                    if ((this.MonthPatternBox.Items[8] as ComboBoxItem).IsSelected)
                    {
                        oPlanRecurr.Days = "sun";
                        oPlanRecurr.DayNum = new int[] { index, 0, 0, 0, 0, 0, 0 };
                    }
                }
            }
            // Compose serialises the collected settings into the string stored on the item.
            return oPlanRecurr.Compose();
        }

        /// <summary>
        /// Parses a rule string with Generate and sets every control from the result. Days and
        /// DayNum are reset first so the length and index checks below start from empty values.
        /// </summary>
        public void RecurrencyToForm(string freq)
        {
            PlanRecurr oPlanRecurr = new PlanRecurr();
            oPlanRecurr.Days = string.Empty;
            oPlanRecurr.DayNum = new int[7];
            oPlanRecurr.Generate(freq);
            // The enum name is compared to each item's text ignoring case, so Weekly selects the
            // "weekly" item; with no match the previous selection stays.
            for (int i = 0; i < this.FrequencyBox.Items.Count; i++)
            {
                ComboBoxItem item = this.FrequencyBox.Items[i] as ComboBoxItem;
                if (string.Equals(item.Content.ToString(), oPlanRecurr.Frequency.ToString(), StringComparison.OrdinalIgnoreCase))
                    this.FrequencyBox.SelectedIndex = i;
            }
            this.IntervalBox.Text = oPlanRecurr.Interval.ToString();
            // An until date selects the until option even if a count is also set; the count option
            // needs a positive count and no until date.
            if (oPlanRecurr.RepeatCount <= 0 && oPlanRecurr.RepeatUntil == DateTime.MinValue)
                this.NoEndRadio.IsChecked = true;
            if (oPlanRecurr.RepeatCount > 0 && oPlanRecurr.RepeatUntil == DateTime.MinValue)
                this.RepeatCountRadio.IsChecked = true;
            if (oPlanRecurr.RepeatUntil != DateTime.MinValue)
                this.RepeatUntilRadio.IsChecked = true;
            // The unselected fields still get defaults, ten repeats and today, so switching
            // options later shows a usable value.
            if (oPlanRecurr.RepeatCount > 0)
                this.RepeatCountBox.Text = oPlanRecurr.RepeatCount.ToString();
            else
                this.RepeatCountBox.Text = "10";
            if (oPlanRecurr.RepeatUntil != DateTime.MinValue)
                this.RepeatUntilPicker.SelectedDate = oPlanRecurr.RepeatUntil;
            else
                this.RepeatUntilPicker.SelectedDate = DateTime.Today;
            // Any non-empty Days text selects the weekday option; only an empty Days selects the
            // other daily option.
            if (oPlanRecurr.Frequency == RecurrencyFrequency.Daily)
            {
                if (oPlanRecurr.Days.Length > 0)
                    this.DailyRadio.IsChecked = true;
                else
                    this.DailyOtherRadio.IsChecked = true;
            }
            // Each day is found by substring search, so "mon,fri," checks the first and fifth
            // boxes and clears the rest.
            if (oPlanRecurr.Frequency == RecurrencyFrequency.Weekly)
            {
                if (oPlanRecurr.Days.IndexOf("mon") >= 0)
                    this.WeeklyDay1Check.IsChecked = true;
                else
                    this.WeeklyDay1Check.IsChecked = false;
                if (oPlanRecurr.Days.IndexOf("tue") >= 0)
                    this.WeeklyDay2Check.IsChecked = true;
                else
                    this.WeeklyDay2Check.IsChecked = false;
                if (oPlanRecurr.Days.IndexOf("wed") >= 0)
                    this.WeeklyDay3Check.IsChecked = true;
                else
                    this.WeeklyDay3Check.IsChecked = false;
                if (oPlanRecurr.Days.IndexOf("thu") >= 0)
                    this.WeeklyDay4Check.IsChecked = true;
                else
                    this.WeeklyDay4Check.IsChecked = false;
                if (oPlanRecurr.Days.IndexOf("fri") >= 0)
                    this.WeeklyDay5Check.IsChecked = true;
                else
                    this.WeeklyDay5Check.IsChecked = false;
                if (oPlanRecurr.Days.IndexOf("sat") >= 0)
                    this.WeeklyDay6Check.IsChecked = true;
                else
                    this.WeeklyDay6Check.IsChecked = false;
                if (oPlanRecurr.Days.IndexOf("sun") >= 0)
                    this.WeeklyDay7Check.IsChecked = true;
                else
                    this.WeeklyDay7Check.IsChecked = false;
            }
            // Empty Days selects the no-days option and stops. Otherwise the tests run from the
            // widest pattern down, and each match returns, because a Days string holding all five
            // weekdays would also match the single-day tests below.
            if (oPlanRecurr.Frequency == RecurrencyFrequency.Monthly)
            {
                if (oPlanRecurr.Days.Length <= 0)
                {
                    this.MonthlyNoDaysRadio.IsChecked = true;
                    return;
                }
                else
                {
                    this.MonthlyByPatternRadio.IsChecked = true;
                    if (oPlanRecurr.Days.IndexOf("mon") >= 0 && oPlanRecurr.Days.IndexOf("tue") >= 0 && oPlanRecurr.Days.IndexOf("wed") >= 0 && oPlanRecurr.Days.IndexOf("thu") >= 0 && oPlanRecurr.Days.IndexOf("fri") >= 0)
                    {
                        this.MonthPatternBox.SelectedIndex = 0;
                        // The weekday pattern reads its occurrence from slot 1, Monday; DayNum[1]
                        // of 2 selects MonthDayBox index 1.
                        this.MonthDayBox.SelectedIndex = oPlanRecurr.DayNum[1] - 1;
                        return;
                    }
                    // Both weekend days must appear; Saturday alone falls through to the
                    // single-day test and Sunday alone to the last one.
                    if (oPlanRecurr.Days.IndexOf("sat") >= 0 && oPlanRecurr.Days.IndexOf("sun") >= 0)
                    {
                        this.MonthPatternBox.SelectedIndex = 1;
                        this.MonthDayBox.SelectedIndex = oPlanRecurr.DayNum[0] - 1;
                        return;
                    }
                    // Each single-day test reads its own DayNum slot, offset by Sunday at slot 0;
                    // a zero count gives SelectedIndex -1, which leaves MonthDayBox with no
                    // selection.
                    if (oPlanRecurr.Days.IndexOf("mon") >= 0)
                    {
                        this.MonthPatternBox.SelectedIndex = 2;
                        this.MonthDayBox.SelectedIndex = oPlanRecurr.DayNum[1] - 1;
                        return;
                    }
                    if (oPlanRecurr.Days.IndexOf("tue") >= 0)
                    {
                        this.MonthPatternBox.SelectedIndex = 3;
                        this.MonthDayBox.SelectedIndex = oPlanRecurr.DayNum[2] - 1;
                        return;
                    }
                    if (oPlanRecurr.Days.IndexOf("wed") >= 0)
                    {
                        this.MonthPatternBox.SelectedIndex = 4;
                        this.MonthDayBox.SelectedIndex = oPlanRecurr.DayNum[3] - 1;
                        return;
                    }
                    if (oPlanRecurr.Days.IndexOf("thu") >= 0)
                    {
                        this.MonthPatternBox.SelectedIndex = 5;
                        this.MonthDayBox.SelectedIndex = oPlanRecurr.DayNum[4] - 1;
                        return;
                    }
                    if (oPlanRecurr.Days.IndexOf("fri") >= 0)
                    {
                        this.MonthPatternBox.SelectedIndex = 6;
                        this.MonthDayBox.SelectedIndex = oPlanRecurr.DayNum[5] - 1;
                        return;
                    }
                    if (oPlanRecurr.Days.IndexOf("sat") >= 0)
                    {
                        this.MonthPatternBox.SelectedIndex = 7;
                        this.MonthDayBox.SelectedIndex = oPlanRecurr.DayNum[6] - 1;
                        return;
                    }
                    if (oPlanRecurr.Days.IndexOf("sun") >= 0)
                    {
                        this.MonthPatternBox.SelectedIndex = 8;
                        this.MonthDayBox.SelectedIndex = oPlanRecurr.DayNum[0] - 1;
                    }
                }
            }
        }

        #endregion
    }
}
