/*
 * A user control that edits the recurrence rule string of one PlannerItem. DisplayEditor stores
 * the item in _plannerItem, shows the control and loads any existing rule into the controls
 * through RecurrencyToForm. The OK button goes the other way: FormToRecurrency builds a rule
 * string from the controls, the first-occurrence and range times are derived from it, and the rule
 * is written back to the item and passed to the owner's Databinding when there is one. Both
 * buttons collapse the control and raise their event with the same item, but Cancel changes
 * nothing on it. DisplayEditor must run with a non-null item before either button is clicked,
 * because both handlers read _plannerItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VallaNix
{
    public partial class InternalRecurrency : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Both events carry the edited item wrapped in a PlannerItemEventArgs, so one handler
        /// signature serves OK and Cancel.
        /// </summary>
        public delegate void ClickHandler(object sender, Planner.PlannerItemEventArgs e);
        public event ClickHandler OKClick;
        public event ClickHandler CancelClick;

        /// <summary>
        /// The item being edited, set by DisplayEditor and read by both button handlers; the
        /// control keeps no other copy of the rule.
        /// </summary>
        private PlannerItem _plannerItem;

        public InternalRecurrency()
        {
            this.InitializeComponent();

            // The control starts hidden; DisplayEditor is what makes it visible, and each button
            // collapses it again.
            this.Visibility = Visibility.Collapsed;

            this.Loaded += new RoutedEventHandler(InternalRecurrency_Loaded);
        }

        void InternalRecurrency_Loaded(object sender, RoutedEventArgs e)
        {
            dpUntilDate.SelectedDate = DateTime.Today;

            // A Canvas does not stretch its children, so the control copies the canvas's Width and
            // Height to cover it; the parent is recognised by its type name containing "CANVAS" in
            // any letter case.
            if (Parent.GetType().ToString().ToUpper().IndexOf("CANVAS") >= 0)
            {
                Canvas canvas = Parent as Canvas;
                Width = canvas.Width;
                Height = canvas.Height;
            }
        }

        /// <summary>
        /// The null check skips the call when no handler is attached; RaiseCancelClick below works
        /// the same way.
        /// </summary>
        private void RaiseOKClick(Planner.PlannerItemEventArgs e)
        {
            if (OKClick != null)
                OKClick(this, e);
        }

        private void RaiseCancelClick(Planner.PlannerItemEventArgs e)
        {
            if (CancelClick != null)
                CancelClick(this, e);
        }

        /// <summary>
        /// The order matters here: the rule is composed first, the times block then reads the
        /// item's old Recurrency to decide whether the rule is new, and only after that is the new
        /// rule assigned.
        /// </summary>
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // If the interval or count box holds text that is not a whole number, Int32.Parse
            // throws inside this call, and the item is left as it was.
            String rule = FormToRecurrency();

            // The first-occurrence and range times are computed here. An item with no recurrence
            // yet uses its own times as the first occurrence. An item that already has a rule
            // uses its stored first occurrence.
            {
                PlanRecurr recurrence = new PlanRecurr();
                bool isNew = _plannerItem.Recurrency == String.Empty;
                recurrence.StartTime = isNew ? _plannerItem.StartTime : _plannerItem.RecurrencyStartTimeFirst;
                recurrence.EndTime = isNew ? _plannerItem.EndTime : _plannerItem.RecurrencyEndTimeFirst;

                // Generate fills MinTime and MaxTime from the rule, using StartTime and EndTime set
                // above as the first occurrence, so they must be set before this call.
                recurrence.Generate(rule);

                _plannerItem.RecurrencyStartTimeFirst = recurrence.StartTime;
                _plannerItem.RecurrencyEndTimeFirst = recurrence.EndTime;
                _plannerItem.RecurrencyStartTime = recurrence.MinTime;
                _plannerItem.RecurrencyEndTime = recurrence.MaxTime;
            }

            // This assignment must stay after the block above, because isNew there compares the
            // item's previous rule with the empty string.
            _plannerItem.Recurrency = rule;

            // Databinding is optional; when it is set, it receives the item after all four time
            // fields and the rule have been updated.
            if (_plannerItem.Owner.Databinding != null)
                _plannerItem.Owner.Databinding.Update(_plannerItem);

            // The control is hidden before OKClick is raised, so handlers already see it
            // collapsed.
            this.Visibility = Visibility.Collapsed;

            RaiseOKClick(new Planner.PlannerItemEventArgs(_plannerItem));
        }

        /// <summary>
        /// Cancel writes nothing to the item; the handlers receive it unchanged.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;

            RaiseCancelClick(new Planner.PlannerItemEventArgs(_plannerItem));
        }

        /// <summary>
        /// A null item leaves the control hidden. An item with an empty rule shows the form with
        /// whatever values the controls last held, since RecurrencyToForm is skipped.
        /// </summary>
        public void DisplayEditor(PlannerItem PlannerItem)
        {
            _plannerItem = PlannerItem;
            if (_plannerItem != null)
            {
                this.Visibility = Visibility.Visible;

                String rule = _plannerItem.Recurrency;

                if (rule.Length > 0)
                {
                    RecurrencyToForm(rule);
                }
            }
        }

        /// <summary>
        /// Builds a rule string from the current control values through PlanRecurr.Compose, without
        /// touching _plannerItem. It is the reverse of RecurrencyToForm, and the two must stay in
        /// step on weekday codes and DayNum positions.
        /// </summary>
        public String FormToRecurrency()
        {
            PlanRecurr recurrency = new PlanRecurr();
            // The frequency is chosen by the selected item's display text; any text other than the
            // five names listed gives RecurrencyFrequency.None.
            switch ((cbFrequency.SelectedItem as ComboBoxItem).Content.ToString())
            {
                case "Hourly":
                    recurrency.Frequency = RecurrencyFrequency.Hourly;
                    break;
                case "Daily":
                    recurrency.Frequency = RecurrencyFrequency.Daily;
                    break;
                case "Weekly":
                    recurrency.Frequency = RecurrencyFrequency.Weekly;
                    break;
                case "Monthly":
                    recurrency.Frequency = RecurrencyFrequency.Monthly;
                    break;
                case "Yearly":
                    recurrency.Frequency = RecurrencyFrequency.Yearly;
                    break;
                default:
                    recurrency.Frequency = RecurrencyFrequency.None;
                    break;
            }

            recurrency.Interval = Int32.Parse(tbInterval.Text);

            // Only one end condition is set. When the infinite option is checked, neither
            // RepeatCount nor RepeatUntil is assigned, and PlanRecurr keeps its own values for
            // both.
            if (rbForXOccurences.IsChecked == true)
                recurrency.RepeatCount = Int32.Parse(tbForXOccurences.Text);
            else
            {
                if (rbUntilDate.IsChecked == true)
                    recurrency.RepeatUntil = (DateTime)dpUntilDate.SelectedDate;
            }

            // Days and DayNum start empty and all zero, so only the branch for the chosen
            // frequency adds to them. DayNum is indexed from Sunday at 0 to Saturday at 6, as the
            // single-day cases below show: "MO" sets index 1 and "SU" sets index 0.
            recurrency.Days = "";
            recurrency.DayNum = new int[7] { 0, 0, 0, 0, 0, 0, 0 };


            // For Daily, the weekdays option writes the five weekday codes, and any other choice
            // leaves Days empty, which RecurrencyToForm reads back as every day.
            if (recurrency.Frequency == RecurrencyFrequency.Daily)
            {
                if (rbWeekDay.IsChecked == true)
                    recurrency.Days = "MOTUWETHFR";
            }

            // Codes are appended in Monday-to-Sunday order whatever order they were ticked in, so
            // Monday and Friday give "MOFR"; with no box ticked Days stays empty.
            if (recurrency.Frequency == RecurrencyFrequency.Weekly)
            {
                if (cbMon.IsChecked == true) recurrency.Days += "MO";
                if (cbTue.IsChecked == true) recurrency.Days += "TU";
                if (cbWen.IsChecked == true) recurrency.Days += "WE";
                if (cbThu.IsChecked == true) recurrency.Days += "TH";
                if (cbFri.IsChecked == true) recurrency.Days += "FR";
                if (cbSat.IsChecked == true) recurrency.Days += "SA";
                if (cbSun.IsChecked == true) recurrency.Days += "SU";
            }

            if (recurrency.Frequency == RecurrencyFrequency.Monthly)
            {
                // n is the 1-based ordinal taken from cbRec's position: index 2 gives n = 3, and
                // with Tuesday picked Days becomes "TU" and DayNum { 0, 0, 3, 0, 0, 0, 0 }. With
                // rbEverySameDay checked instead, Days stays empty.
                if (rbEveryDay.IsChecked == true)
                {
                    int n = cbRec.SelectedIndex + 1;

                    // cbMonthDay holds, in this fixed order, the weekday group, the weekend group,
                    // then Monday through Sunday. Each test overwrites Days and DayNum, so only
                    // the selected entry counts. If cbRec has no selection, n is 0.
                    if ((cbMonthDay.Items[0] as ComboBoxItem).IsSelected)
                    {
                        recurrency.Days = "MOTUWETHFR";
                        recurrency.DayNum = new int[7] { 0, n, n, n, n, n, 0 };
                    }
                    if ((cbMonthDay.Items[1] as ComboBoxItem).IsSelected)
                    {
                        recurrency.Days = "SASU";
                        recurrency.DayNum = new int[7] { n, 0, 0, 0, 0, 0, n };
                    }
                    if ((cbMonthDay.Items[2] as ComboBoxItem).IsSelected)
                    {
                        recurrency.Days = "MO";
                        recurrency.DayNum = new int[7] { 0, n, 0, 0, 0, 0, 0 };
                    }
                    if ((cbMonthDay.Items[3] as ComboBoxItem).IsSelected)
                    {
                        recurrency.Days = "TU";
                        recurrency.DayNum = new int[7] { 0, 0, n, 0, 0, 0, 0 };
                    }
                    if ((cbMonthDay.Items[4] as ComboBoxItem).IsSelected)
                    {
                        recurrency.Days = "WE";
                        recurrency.DayNum = new int[7] { 0, 0, 0, n, 0, 0, 0 };
                    }
                    if ((cbMonthDay.Items[5] as ComboBoxItem).IsSelected)
                    {
                        recurrency.Days = "TH";
                        recurrency.DayNum = new int[7] { 0, 0, 0, 0, n, 0, 0 };
                    }
                    if ((cbMonthDay.Items[6] as ComboBoxItem).IsSelected)
                    {
                        recurrency.Days = "FR";
                        recurrency.DayNum = new int[7] { 0, 0, 0, 0, 0, n, 0 };
                    }
                    if ((cbMonthDay.Items[7] as ComboBoxItem).IsSelected)
                    {
                        recurrency.Days = "SA";
                        recurrency.DayNum = new int[7] { 0, 0, 0, 0, 0, 0, n };
                    }
                    if ((cbMonthDay.Items[8] as ComboBoxItem).IsSelected)
                    {
                        recurrency.Days = "SU";
                        recurrency.DayNum = new int[7] { n, 0, 0, 0, 0, 0, 0 };
                    }
                }
            }

            return recurrency.Compose();
        }

        /// <summary>
        /// Parses a rule string with PlanRecurr.Generate and sets every control that
        /// FormToRecurrency reads. Days and DayNum start in the same empty, all-zero state
        /// FormToRecurrency uses. The monthly section returns early, so it has to stay last.
        /// </summary>
        public void RecurrencyToForm(String freq)
        {
            PlanRecurr recurrency = new PlanRecurr();
            recurrency.Days = string.Empty;
            recurrency.DayNum = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
            recurrency.Generate(freq);
            // A negative ordinal, counted from the month's end, has no entry in cbRec and shows as
            // no selection.
            for (int k = 0; k < 7; k++)
            {
                if (recurrency.DayNum[k] < 0)
                    recurrency.DayNum[k] = 0;
            }

            // The matching item is found by comparing its display text with the enum member's
            // name, so a label such as "Weekly" must spell the member exactly. With no match, the
            // previous selection stays.
            for (int i = 0; i < cbFrequency.Items.Count; i++)
            {
                ComboBoxItem cbi = cbFrequency.Items[i] as ComboBoxItem;
                if (cbi.Content.ToString() == recurrency.Frequency.ToString())
                {
                    cbFrequency.SelectedIndex = i;
                }
            }

            tbInterval.Text = recurrency.Interval.ToString();

            // The three radio buttons are chosen from two values: a date other than MinValue
            // always selects the until option, even when a count is also present. A count of zero
            // or less with no date selects the infinite option.
            if (recurrency.RepeatCount <= 0 && recurrency.RepeatUntil == DateTime.MinValue)
                rbInfinite.IsChecked = true;

            if (recurrency.RepeatCount > 0 && recurrency.RepeatUntil == DateTime.MinValue)
                rbForXOccurences.IsChecked = true;

            if (recurrency.RepeatUntil != DateTime.MinValue)
                rbUntilDate.IsChecked = true;

            // Inactive fields still get a value that can be parsed, "0" or today's date, which
            // FormToRecurrency reads if the user switches to that option.
            if (recurrency.RepeatCount > 0)
                tbForXOccurences.Text = recurrency.RepeatCount.ToString();
            else
                tbForXOccurences.Text = "0";

            if (recurrency.RepeatUntil != DateTime.MinValue)
                dpUntilDate.SelectedDate = recurrency.RepeatUntil;
            else
                dpUntilDate.SelectedDate = DateTime.Today;

            // For Daily, any non-empty Days selects the weekdays option, whatever codes it holds.
            if (recurrency.Frequency == RecurrencyFrequency.Daily)
            {
                if (recurrency.Days.Length > 0)
                    rbWeekDay.IsChecked = true;
                else
                    rbDay.IsChecked = true;
            }

            // Each weekday box is set both ways, so ticks left from a previously shown item are
            // cleared.
            if (recurrency.Frequency == RecurrencyFrequency.Weekly)
            {
                if (recurrency.Days.IndexOf("MO") >= 0)
                    cbMon.IsChecked = true;
                else
                    cbMon.IsChecked = false;
                if (recurrency.Days.IndexOf("TU") >= 0)
                    cbTue.IsChecked = true;
                else
                    cbTue.IsChecked = false;
                if (recurrency.Days.IndexOf("WE") >= 0)
                    cbWen.IsChecked = true;
                else
                    cbWen.IsChecked = false;
                if (recurrency.Days.IndexOf("TH") >= 0)
                    cbThu.IsChecked = true;
                else
                    cbThu.IsChecked = false;
                if (recurrency.Days.IndexOf("FR") >= 0)
                    cbFri.IsChecked = true;
                else
                    cbFri.IsChecked = false;
                if (recurrency.Days.IndexOf("SA") >= 0)
                    cbSat.IsChecked = true;
                else
                    cbSat.IsChecked = false;
                if (recurrency.Days.IndexOf("SU") >= 0)
                    cbSun.IsChecked = true;
                else
                    cbSun.IsChecked = false;
            }

            // The cases are tried from the most general to the most specific, and the first match
            // returns. The five-weekday group must come before the single days, because a test for
            // "MO" alone would also match it. The ordinal maps back as cbRec index DayNum minus 1:
            // "TU" with DayNum[2] = 3 selects index 2, while 0, including a negative ordinal
            // cleared to 0 above, gives -1, which is no selection.
            if (recurrency.Frequency == RecurrencyFrequency.Monthly)
            {
                if (recurrency.Days.Length > 0)
                {
                    rbEveryDay.IsChecked = true;

                    // For example, "MOTUWETHFR" with DayNum[1] = 2 selects cbMonthDay 0 and cbRec
                    // 1.
                    if (recurrency.Days.IndexOf("MO") >= 0 && recurrency.Days.IndexOf("TU") >= 0 && recurrency.Days.IndexOf("WE") >= 0 && recurrency.Days.IndexOf("TH") >= 0 && recurrency.Days.IndexOf("FR") >= 0)
                    {
                        cbMonthDay.SelectedIndex = 0;
                        cbRec.SelectedIndex = recurrency.DayNum[1] - 1;
                        return;
                    }

                    // The weekend pair is tested before "SA" on its own for the same reason as the
                    // weekday group.
                    if (recurrency.Days.IndexOf("SA") >= 0 && recurrency.Days.IndexOf("SU") >= 0)
                    {
                        cbMonthDay.SelectedIndex = 1;
                        cbRec.SelectedIndex = recurrency.DayNum[0] - 1;
                        return;
                    }

                    if (recurrency.Days.IndexOf("MO") >= 0)
                    {
                        cbMonthDay.SelectedIndex = 2;
                        cbRec.SelectedIndex = recurrency.DayNum[1] - 1;
                        return;
                    }
                    if (recurrency.Days.IndexOf("TU") >= 0)
                    {
                        cbMonthDay.SelectedIndex = 3;
                        cbRec.SelectedIndex = recurrency.DayNum[2] - 1;
                        return;
                    }
                    if (recurrency.Days.IndexOf("WE") >= 0)
                    {
                        cbMonthDay.SelectedIndex = 4;
                        cbRec.SelectedIndex = recurrency.DayNum[3] - 1;
                        return;
                    }
                    if (recurrency.Days.IndexOf("TH") >= 0)
                    {
                        cbMonthDay.SelectedIndex = 5;
                        cbRec.SelectedIndex = recurrency.DayNum[4] - 1;
                        return;
                    }
                    if (recurrency.Days.IndexOf("FR") >= 0)
                    {
                        cbMonthDay.SelectedIndex = 6;
                        cbRec.SelectedIndex = recurrency.DayNum[5] - 1;
                        return;
                    }

                    if (recurrency.Days.IndexOf("SA") >= 0)
                    {
                        cbMonthDay.SelectedIndex = 7;
                        cbRec.SelectedIndex = recurrency.DayNum[6] - 1;
                        return;
                    }
                    if (recurrency.Days.IndexOf("SU") >= 0)
                    {
                        cbMonthDay.SelectedIndex = 8;
                        cbRec.SelectedIndex = recurrency.DayNum[0] - 1;
                    }
                }
                else
                {
                    // An empty Days under Monthly is read as the same-day-of-month option.
                    rbEverySameDay.IsChecked = true;
                }
            }
        }
    }
}
