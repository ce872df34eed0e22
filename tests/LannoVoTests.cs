using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using LannoVo;
using Xunit;

namespace ProjectTests
{
    public class LannoVoTests
    {
        public class Booking
        {
            public int Id { get; set; }
            public DateTime From { get; set; }
            public DateTime To { get; set; }
            public string Title { get; set; }
            public string Memo { get; set; }
            public int Room { get; set; }
        }

        // ItemsSource rows become planner items through the Field* property names.
        [Fact]
        public void MonthPlannerReadsItemsSourceThroughFieldNames()
        {
            var mp = new MonthPlanner { FieldKey = "Id", FieldStartTime = "From", FieldEndTime = "To", FieldSubject = "Title", FieldNotes = "Memo", FieldResource = "Room" };
            var retrieved = new List<PlannerItem>();
            int done = 0;
            mp.ItemRetrieved += (s, e) => retrieved.Add(e.Item);
            mp.ItemsRetrieved += (s, e) => done++;
            var from = new DateTime(2026, 3, 2, 9, 0, 0);
            mp.ItemsSource = new List<Booking> { new Booking { Id = 7, From = from, To = from.AddHours(2), Title = "Oil change", Memo = "bay 2", Room = 1 } };

            PlannerItem item = Assert.Single(mp.Items);
            Assert.Equal(new object[] { "7", from, from.AddHours(2), "Oil change", "bay 2", "1", true },
                new object[] { item.Key, item.StartTime, item.EndTime, item.CaptionText, item.Text, item.ResourceID, item.DBItem });
            Assert.Same(item, Assert.Single(retrieved));
            Assert.Equal(1, done);
        }

        // The default template (Themes/generic.xaml) shows the caption and notes and follows the item's states.
        [Fact]
        public void PlannerItemTemplateShowsTextAndStates()
        {
            var item = new PlannerItem(new MonthPlanner()) { CaptionText = "Oil change", Text = "bay 2" };
            new Grid().Children.Add(item);
            Assert.True(item.ApplyTemplate());
            Assert.Equal("Oil change", item.GetCaptionText().Text);
            Assert.Equal("bay 2", item.GetNotesText().Text);
            Assert.NotNull(item.GetEditor());
            item.GoToSelectedState(true);
            Assert.Equal("SelectedItem", VisualStateManager.CurrentStateOf(item));
            item.GoToEditState(true);
            Assert.Equal("EditingItem", VisualStateManager.CurrentStateOf(item));
        }

        // The recurrence form is built from its XAML (buttons wired to its handlers); Cancel hides it and reports the item.
        [Fact]
        public void InternalRecurrencyShowsAndCancels()
        {
            var form = new InternalRecurrency();
            var item = new PlannerItem(new MonthPlanner());
            PlannerItem cancelled = null;
            form.CancelClick += (s, e) => cancelled = e.Item;
            Assert.Equal(Visibility.Collapsed, form.Visibility);
            form.DisplayEditor(item);
            Assert.Equal(Visibility.Visible, form.Visibility);
            ((Button)form.FindName("CancelButton")).RaiseClick();
            Assert.Equal(Visibility.Collapsed, form.Visibility);
            Assert.Same(item, cancelled);
        }

        // Excluded dates go into the composed rule as ISO start/end pairs.
        [Fact]
        public void PlanRecurrWritesExcludedDatesAsIsoDates()
        {
            var rule = new PlanRecurr();
            rule.ExDates.Add(new SEDate { StartDate = new DateTime(2026, 3, 10, 9, 0, 0), EndDate = new DateTime(2026, 3, 10, 10, 30, 0) });
            Assert.EndsWith("20260310T090000/20260310T103000", rule.Compose());
        }

        [Fact]
        public void DateTypeConverterParsesDateText()
        {
            var c = new DateTypeConverter();
            Assert.Equal(new DateTime(2026, 3, 1, 10, 30, 0), c.ConvertFrom(null, CultureInfo.InvariantCulture, "2026-03-01 10:30"));
            Assert.Throws<InvalidCastException>(() => c.ConvertFrom(null, CultureInfo.InvariantCulture, "no date"));
        }
    }
}
