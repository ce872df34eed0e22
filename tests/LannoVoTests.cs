using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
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

            // A source that is enumerable but not a list is read as well.
            mp.ItemsSource = new[] { 8, 9 }.Select(id => new Booking { Id = id, From = from, To = from.AddHours(1), Title = "Tyres", Room = 2 });
            Assert.Equal(new[] { "8", "9" }, mp.Items.Cast<PlannerItem>().Select(i => i.Key));
        }

        // Placed in a page, each planner names itself by its own place in its parent (its cells are looked up by that name).
        [Fact]
        public void PlannersInOneParentGetTheirOwnNamesOnLoad()
        {
            var grid = new Grid();
            var planners = new[] { new MonthPlanner(), new MonthPlanner(), new MonthPlanner() };
            foreach (var p in planners) grid.Children.Add(p);
            grid.RaiseLoaded();
            Assert.Equal(new[] { "phoenix0", "phoenix1", "phoenix2" }, planners.Select(p => p.Name));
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

        // Replace through the typed indexers (and the position list's IList indexer) stores the new
        // element and reports it together with the old one.
        [Fact]
        public void ListsReportReplaceWithOldAndNewItem()
        {
            var mp = new MonthPlanner();
            PlannerItem oldItem = new PlannerItem(mp), newItem = new PlannerItem(mp);
            PlannerGroup oldGroup = new PlannerGroup(), newGroup = new PlannerGroup();
            PlannerPosition oldPos = new PlannerPosition(), newPos = new PlannerPosition();
            var items = new PlannerItemList { oldItem };
            var groups = new PlannerGroupList { oldGroup };
            var positions = new PlannerPositionList { oldPos };
            var seen = new List<NotifyCollectionChangedEventArgs>();
            items.CollectionChanged += (s, e) => seen.Add(e);
            groups.CollectionChanged += (s, e) => seen.Add(e);
            positions.CollectionChanged += (s, e) => seen.Add(e);

            items[0] = newItem;
            groups[0] = newGroup;
            ((IList)positions)[0] = newPos;

            Assert.Equal(new object[] { newItem, newGroup, newPos }, new object[] { items[0], groups[0], positions[0] });
            Assert.All(seen, e => Assert.Equal(NotifyCollectionChangedAction.Replace, e.Action));
            Assert.Equal(new object[] { oldItem, oldGroup, oldPos }, seen.ConvertAll(e => e.OldItems[0]).ToArray());
            Assert.Equal(new object[] { newItem, newGroup, newPos }, seen.ConvertAll(e => e.NewItems[0]).ToArray());
            Assert.False(((IList)items).Contains("not an item"));
        }

        // MonthPlanner has no positions; only Positions and TimeStampToPos (one slot per hour) are replaced.
        class HourPlanner : MonthPlanner, IPlanner
        {
            PlannerPositionList positions = new PlannerPositionList { new PlannerPosition { ID = "bay" } };
            PlannerPositionList IPlanner.Positions { get { return positions; } set { positions = value; } }
            int IPlanner.TimeStampToPos(DateTime t, int r, bool isEnd) { return (int)Math.Ceiling((t - StartTime).TotalHours); }
        }

        // The constructor's text reaches Text, and Update clips an end past the window to the window's end,
        // as it already does for the start.
        [Fact]
        public void PlannerItemKeepsConstructorTextAndClipsEndToWindow()
        {
            var day = new DateTime(2026, 3, 2);
            var owner = new HourPlanner { StartTime = day.AddHours(8), EndTime = day.AddHours(18) };
            Assert.Equal("bay 2", new PlannerItem(owner, "bay 2", 0, 1, 0).Text);
            var item = new PlannerItem(owner, "late", day.AddHours(9), day.AddHours(20), 0);
            Assert.Equal("late", item.Text);
            item.Update();
            Assert.Equal(new[] { 1, 10 }, new[] { item.StartPos, item.EndPos });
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
