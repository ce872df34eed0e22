/*
 * Exercises PlanRecurr by expanding a rule text and comparing each slot's start time with the
 * expected list. Expand sets a one-hour window at the given start and then calls Generate, and
 * Starts turns the resulting Dates into minute-precision strings so that whole lists can be
 * compared at once. Some tests also check MaxTime, or check that Compose writes the parsed rule
 * back unchanged.
 */
using System;
using System.Linq;
using Xunit;
using VallaNix;

namespace ProjectTests
{
    // 008's recurrence rules (PlanRecurr): plain logic, no WPF type, so it runs under Mono.
    public class VallaNixRecurrenceTests
    {
        static PlanRecurr Expand(string rule, DateTime start)
        {
            PlanRecurr r = new PlanRecurr();
            r.StartTime = start;
            // Every slot takes this one-hour length, so the last slot in the first test ends at
            // 10:00.
            r.EndTime = start.AddHours(1);
            r.Generate(rule);
            return r;
        }

        static string[] Starts(PlanRecurr r)
        {
            string[] s = new string[r.Dates.Count];
            // The format drops seconds, so each expected value is a plain date and time to the
            // minute.
            for (int i = 0; i < s.Length; i++) s[i] = r.Dates[i].StartDate.ToString("yyyy-MM-dd HH:mm");
            return s;
        }

        [Fact]
        public void CountIncludesTheFirstSlotAndEachSlotKeepsItsLength()
        {
            // Starting on Jan 1, an interval of 2 days and COUNT=3 give Jan 1, 3 and 5, and the
            // first slot counts toward the three.
            PlanRecurr r = Expand("RRULE:FREQ=DAILY;COUNT=3;INTERVAL=2", new DateTime(2024, 1, 1, 9, 0, 0));
            Assert.Equal(new[] { "2024-01-01 09:00", "2024-01-03 09:00", "2024-01-05 09:00" }, Starts(r));
            Assert.Equal(new DateTime(2024, 1, 5, 10, 0, 0), r.MaxTime);
        }

        [Fact]
        public void UntilDayIsIncluded()
        {
            // UNTIL is midnight on Jan 22, yet the 09:00 slot on that day is still expected, so
            // the whole UNTIL day is included.
            PlanRecurr r = Expand("RRULE:FREQ=WEEKLY;UNTIL=20240122T000000", new DateTime(2024, 1, 1, 9, 0, 0));
            Assert.Equal(new[] { "2024-01-01 09:00", "2024-01-08 09:00", "2024-01-15 09:00", "2024-01-22 09:00" }, Starts(r));
        }

        [Fact]
        public void WeeklyByDayVisitsEachListedWeekday()
        {
            // Jan 1 2024 is a Monday, so MO,WE gives Jan 1 and 3, then Jan 8 and 10.
            PlanRecurr r = Expand("RRULE:FREQ=WEEKLY;COUNT=4;BYDAY=MO,WE", new DateTime(2024, 1, 1, 9, 0, 0));
            Assert.Equal(new[] { "2024-01-01 09:00", "2024-01-03 09:00", "2024-01-08 09:00", "2024-01-10 09:00" }, Starts(r));
        }

        [Fact]
        public void MonthlyOrdinalByDayTakesTheNthWeekdayAndSkipsExcludedDates()
        {
            // The second Tuesdays are Jan 9, Feb 13 and Mar 12. Excluding Feb 13 leaves two slots,
            // so COUNT is applied before exclusions are removed.
            PlanRecurr r = Expand("RRULE:FREQ=MONTHLY;COUNT=3;BYDAY=2TU#EXDATES:20240213T090000/20240213T100000", new DateTime(2024, 1, 9, 9, 0, 0));
            Assert.Equal(new[] { "2024-01-09 09:00", "2024-03-12 09:00" }, Starts(r));
        }

        [Fact]
        public void NegativeOrdinalByDayTakesTheLastWeekdayOfTheMonth()
        {
            string rule = "RRULE:FREQ=MONTHLY;COUNT=3;BYDAY=-1FR";
            // The last Fridays of Jan, Feb and Mar 2024 are the 26th, 23rd and 29th.
            PlanRecurr r = Expand(rule, new DateTime(2024, 1, 26, 9, 0, 0));
            Assert.Equal(new[] { "2024-01-26 09:00", "2024-02-23 09:00", "2024-03-29 09:00" }, Starts(r));
            Assert.Equal(rule, r.Compose());
        }

        [Fact]
        public void ListedHoursAndMonthsGoOnAfterTheFirstSlot()
        {
            Assert.Equal(new[] { "2024-01-01 09:00", "2024-01-01 17:00", "2024-01-02 09:00" },
                Starts(Expand("RRULE:FREQ=DAILY;COUNT=3;BYHOUR=9,17", new DateTime(2024, 1, 1, 9, 0, 0))));
            Assert.Equal(new[] { "2024-01-15 09:00", "2024-07-15 09:00", "2025-01-15 09:00", "2025-07-15 09:00" },
                Starts(Expand("RRULE:FREQ=YEARLY;UNTIL=20251231T000000;BYMONTH=1,7", new DateTime(2024, 1, 15, 9, 0, 0))));
            // A day the listed month lacks becomes that month's last day.
            Assert.Equal(new[] { "2024-03-31 09:00", "2024-04-30 09:00" },
                Starts(Expand("RRULE:FREQ=YEARLY;COUNT=2;BYMONTH=4", new DateTime(2024, 3, 31, 9, 0, 0))));
            // A monthly rule whose listed month lies before the start goes on in that month of the next year.
            Assert.Equal(new[] { "2024-06-10 09:00", "2025-03-10 09:00", "2026-03-10 09:00" },
                Starts(Expand("RRULE:FREQ=MONTHLY;COUNT=3;BYMONTH=3", new DateTime(2024, 6, 10, 9, 0, 0))));
        }

        [Fact]
        public void UntilMayBeADateWithoutTime()
        {
            PlanRecurr r = Expand("RRULE:FREQ=DAILY;UNTIL=20240103", new DateTime(2024, 1, 1, 9, 0, 0));
            Assert.Equal(new[] { "2024-01-01 09:00", "2024-01-02 09:00", "2024-01-03 09:00" }, Starts(r));
        }

        [Fact]
        public void ExcludedDatesMayRemoveEverySlot()
        {
            // COUNT=1 yields only Jan 1. Excluding it empties Dates, and the Jan 2 exclusion
            // matches no slot.
            PlanRecurr r = Expand("RRULE:FREQ=DAILY;COUNT=1#EXDATES:20240101T090000/20240101T100000,20240102T090000/20240102T100000", new DateTime(2024, 1, 1, 9, 0, 0));
            Assert.Empty(r.Dates);
        }

        [Fact]
        public void ComposeWritesTheParsedRuleBack()
        {
            string rule = "RRULE:FREQ=MONTHLY;COUNT=3;INTERVAL=2;BYDAY=2TU#EXDATES:20240213T090000/20240213T100000";
            Assert.Equal(rule, Expand(rule, new DateTime(2024, 1, 9, 9, 0, 0)).Compose());
            // The ten-year cap of an open-ended rule is not written back as its end.
            Assert.Equal("RRULE:FREQ=DAILY", Expand("RRULE:FREQ=DAILY", new DateTime(2024, 1, 1, 9, 0, 0)).Compose());
        }
    }
}
