/*
 * Expands a recurrence rule into dated occurrences and writes its settings back out as rule text.
 * Generate seeds Dates with the StartTime–EndTime pair and lets ParseRule reset and fill the
 * parsed settings: frequency, count, end date, interval, the weekday, hour and month lists, and
 * the excluded dates. It then calls NextOccurrence repeatedly and finally drops excluded entries.
 * NextOccurrence keeps cursors into the hour and month lists between calls, so its results depend
 * on ParseRule having reset them and on calls running forward from one start. Compose rebuilds
 * rule text from the same fields, and UpdateExDates appends the excluded ranges to it.
 */
namespace LannoVo
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using App.Text.Decoding;

    /// <summary>
    /// Holds the inputs (StartTime, EndTime, TimeSpan) and the parse state of the last rule
    /// together, and only Generate and ParseRule reset that state, so one instance works on one
    /// rule at a time.
    /// </summary>
    public class PlanRecurr
    {
        /// <summary>
        /// End date parsed from the rule; DateTime.MinValue means the rule gives none. Generate and
        /// ParseRule reset it, and Compose falls back to it when RepeatUntil is unset.
        /// </summary>
        private DateTime untilDate;
        private RecurrencyFrequency frequency;
        /// <summary>
        /// Bit sum of the weekday numbers 1 to 7 found in the rule: 1 adds 1, 2 adds 2, 3 adds 4,
        /// and so on up to 7, which adds 64. A list holding 1 and 3 gives 5.
        /// </summary>
        private int dayMask;
        /// <summary>
        /// Raw weekday value from the rule. NextOccurrence matches a day when the first two letters
        /// of its DayOfWeek name occur anywhere in this text, ignoring case. Compose scans it for
        /// seven tokens tied to dayNum indices 0 to 6.
        /// </summary>
        private string days;
        /// <summary>
        /// Occurrence count from the rule, 0 when absent; Generate treats a positive value as the
        /// total including the seed entry.
        /// </summary>
        private int count;
        private DateTime startTime = DateTime.Today;
        private DateTime endTime = DateTime.Today;
        /// <summary>
        /// End date for Generate when the rule has neither a count nor an end date. MinValue means
        /// unset, and then ten years after StartTime is used instead.
        /// </summary>
        private DateTime timeSpan = DateTime.MinValue;
        /// <summary>
        /// ParseRule sets it to 1 before reading the rule, so -1 is seen only before the first
        /// parse. Compose writes it only when it is above 1.
        /// </summary>
        private int interval = -1;
        /// <summary>
        /// -1 marks "not set", in which case Compose takes the parsed count; Generate overwrites it
        /// with any positive count.
        /// </summary>
        private int repeatCount = -1;
        /// <summary>
        /// MinValue marks "not set". Generate copies the parsed end date here when the rule has a
        /// count or an end date, and Compose falls back to untilDate otherwise.
        /// </summary>
        private DateTime repeatUntil = DateTime.MinValue;
        /// <summary>
        /// Holds, for each DayOfWeek index (0 Sunday to 6 Saturday), the required occurrence of
        /// that weekday within its month; 0 means any. With dayNum[2] set to 3, only the third
        /// Tuesday of a month is accepted.
        /// </summary>
        private int[] dayNum = new int[7];
        /// <summary>
        /// Excluded ranges, refilled from the rule by ParseExDates. Generate removes matching
        /// entries from Dates, and UpdateExDates writes them back into rule text.
        /// </summary>
        private SEDate.SEDateCollection exDates = new SEDate.SEDateCollection();
        /// <summary>
        /// Result list: Generate puts the StartTime–EndTime pair at index 0 and appends each later
        /// occurrence with the same duration, before excluded entries are removed.
        /// </summary>
        public SEDate.SEDateCollection Dates = new SEDate.SEDateCollection();
        /// <summary>
        /// Weekday, month and hour values from the rule are kept as text and parsed with int.Parse
        /// when used, so a non-numeric entry throws FormatException there. The month and hour lists
        /// carry an Index cursor that NextOccurrence moves from call to call.
        /// </summary>
        private IndexedStringCollection dayList = new IndexedStringCollection();
        private IndexedStringCollection monthList = new IndexedStringCollection();
        private IndexedStringCollection hourList = new IndexedStringCollection();

        public PlanRecurr()
        {
        }

        /// <summary>
        /// Returns which occurrence of its weekday the date is within its month, by walking from
        /// the 1st up to the day before it and counting the same weekday, starting from 1. If the
        /// 1st is a Tuesday, the 15th passes Tuesdays on the 1st and 8th and returns 3; the 1st
        /// itself returns 1.
        /// </summary>
        private int GetWeekdayOccurrence(DateTime date)
        {
            int dayIndex;
            int year;
            int month;
            int num2 = 1;
            year = date.Year;
            month = date.Month;
            DateTime time = new DateTime(year, month, 1);
            dayIndex = this.GetDayIndex(date);
            while (true)
            {
                // The date itself is excluded, which only matters when it is the 1st, since later
                // dates are never reached by the walk.
                if ((dayIndex == this.GetDayIndex(time)) && (date.Date != time.Date))
                {
                    num2++;
                }
                time = time.AddDays(1.0);
                // The walk always ends here: after the first step time.Day is at least 2, so for
                // the 1st it stops at once, and otherwise it reaches the date's day before the
                // month runs out.
                if (time.Day >= date.Day)
                {
                    return num2;
                }
            }
        }

        /// <summary>
        /// Maps Sunday to 0 through Saturday to 6, the index used for dayNum.
        /// </summary>
        private int GetDayIndex(DateTime date)
        {
            return (int)date.DayOfWeek;
        }

        public string Days
        {
            get
            {
                return this.days;
            }
            set
            {
                this.days = value;
            }
        }

        /// <summary>
        /// ParseRule writes into whatever array is set here, and the other methods index it 0 to 6,
        /// so a replacement needs at least seven entries.
        /// </summary>
        public int[] DayNum
        {
            get
            {
                return this.dayNum;
            }
            set
            {
                this.dayNum = value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return this.endTime;
            }
            set
            {
                this.endTime = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }
            set
            {
                this.startTime = value;
            }
        }

        public RecurrencyFrequency Frequency
        {
            get
            {
                return this.frequency;
            }
            set
            {
                this.frequency = value;
            }
        }

        public int Interval
        {
            get
            {
                return this.interval;
            }
            set
            {
                this.interval = value;
            }
        }

        public int RepeatCount
        {
            get
            {
                return this.repeatCount;
            }
            set
            {
                this.repeatCount = value;
            }
        }

        public DateTime RepeatUntil
        {
            get
            {
                return this.repeatUntil;
            }
            set
            {
                this.repeatUntil = value;
            }
        }

        /// <summary>
        /// Start of the first entry in Dates, or StartTime when the list is empty; index 0 is the
        /// seed pair unless an exclusion removed it.
        /// </summary>
        public DateTime MinTime
        {
            get
            {
                if (this.Dates.Count > 0)
                {
                    SEDate date = this.Dates[0];
                    return date.StartDate;
                }
                return this.StartTime;
            }
        }

        /// <summary>
        /// End of the last entry in list order, or EndTime when Dates is empty.
        /// </summary>
        public DateTime MaxTime
        {
            get
            {
                if (this.Dates.Count > 0)
                {
                    SEDate date = this.Dates[this.Dates.Count - 1];
                    return date.EndDate;
                }
                return this.EndTime;
            }
        }

        /// <summary>
        /// Used by Generate as the end date only when the rule has no count and no end date.
        /// </summary>
        public DateTime TimeSpan
        {
            get
            {
                return this.timeSpan;
            }
            set
            {
                this.timeSpan = value;
            }
        }

        /// <summary>
        /// Returns the live collection, but Generate clears it and refills it from the rule.
        /// Entries added before Generate are therefore lost; adding them after Generate and before
        /// Compose gets them written out.
        /// </summary>
        public SEDate.SEDateCollection ExDates
        {
            get
            {
                return this.exDates;
            }
        }

        /// <summary>
        /// The live list including its cursor, so Index read here shows where NextOccurrence will
        /// look next.
        /// </summary>
        public IndexedStringCollection MonthList
        {
            get
            {
                return this.monthList;
            }
        }

        /// <summary>
        /// Finds the occurrence after date in stages: the next listed hour on the same day, the
        /// next listed weekday, the next listed month, then a step of freq times step, then a
        /// forward search for a listed weekday in the stepped month. Each stage can return early,
        /// and the hour and month cursors move as a side effect.
        /// </summary>
        private DateTime NextOccurrence(DateTime date, RecurrencyFrequency freq, int step)
        {
            int num;
            int num2;
            int year;
            int num4;
            int num5;
            // The clock value is never returned; every path assigns now, or returns date, before
            // now is returned.
            DateTime now = DateTime.Now;
            // Each call uses the next listed hour later than the date's hour on the same day. When
            // no later hour is left, the cursor wraps to the first hour and the code goes on to
            // advance the date.
            if (this.hourList.Count > 0)
            {
                num4 = date.Hour;
                // Skips listed hours not later than the date's hour. With hours 9 and 17, a date
                // at 10:00 skips 9 and returns 17:00 the same day, leaving the cursor past the
                // end. The next call wraps to 9:00, and for Daily with step 1 the frequency step
                // then gives 9:00 the next day.
                while ((this.hourList.Index < this.hourList.Count) && (int.Parse(this.hourList[this.hourList.Index]) <= date.Hour))
                {
                    this.hourList.Index++;
                }
                if (this.hourList.Index < this.hourList.Count)
                {
                    num4 = int.Parse(this.hourList[this.hourList.Index]);
                    now = new DateTime(date.Year, date.Month, date.Day, num4, date.Minute, date.Second);
                    this.hourList.Index++;
                    if (this.hourList.Index <= this.hourList.Count)
                    {
                        return now;
                    }
                }
                else
                {
                    this.hourList.Index = 0;
                    num4 = int.Parse(this.hourList[this.hourList.Index]);
                    date = new DateTime(date.Year, date.Month, date.Day, num4, date.Minute, date.Second);
                    this.hourList.Index++;
                }
            }
            // Moves forward a day at a time until a listed weekday passes the month and occurrence
            // checks. Daily and Weekly may cross into the next month, while other frequencies stay
            // within the date's month. For Daily, the loop still ends on the first day of a new
            // month that does not return, and the later stages go on from that day.
            if (this.dayList.Count > 0)
            {
                year = date.Year;
                num2 = date.Month;
                num = date.Day;
                num5 = num2;
                do
                {
                    date = date.AddDays(1.0);
                    num5 = date.Month;
                    num = date.Day;
                    if (this.days.ToLower().IndexOf(date.DayOfWeek.ToString().ToLower().Substring(0, 2)) >= 0)
                    {
                        if (((num2 == num5) || (freq == RecurrencyFrequency.Weekly)) || (freq == RecurrencyFrequency.Daily))
                        {
                            if (this.dayNum[this.GetDayIndex(date)] == 0)
                            {
                                // For Weekly with a step above 1, a match on a Saturday skips
                                // step-1 whole weeks.
                                if (((freq == RecurrencyFrequency.Weekly) && (date.DayOfWeek == DayOfWeek.Saturday)) && (step > 1))
                                {
                                    date = date.AddDays((double)((step - 1) * 7));
                                }
                                return date;
                            }
                            // A listed weekday whose occurrence in the month differs from dayNum
                            // is passed over. continue goes straight to the loop condition, so the
                            // Saturday jump below is not applied for that day.
                            if (this.dayNum[this.GetDayIndex(date)] != this.GetWeekdayOccurrence(date))
                            {
                                continue;
                            }
                            if ((freq == RecurrencyFrequency.Weekly) && (step > 1))
                            {
                                date = date.AddDays((double)((step - 1) * 7));
                            }
                            return date;
                        }
                    }
                    // For Weekly with a step above 1, passing a Saturday jumps step-1 weeks so the
                    // search resumes in the next week of the interval. With interval 2 and Monday
                    // and Friday listed, the day after Friday is Saturday and jumps 7 days. Monday
                    // is then found 14 days after the earlier Monday.
                    if (((freq == RecurrencyFrequency.Weekly) && (date.DayOfWeek == DayOfWeek.Saturday)) && (step > 1))
                    {
                        date = date.AddDays((double)((step - 1) * 7));
                    }
                    // Leaving the month without a match resets the date to the 1st of the starting
                    // month and hands it to the month stage and the frequency step, so the search
                    // goes on in a later month.
                    if (((num2 != num5) && (freq != RecurrencyFrequency.Weekly)) && (freq != RecurrencyFrequency.Daily))
                    {
                        date = new DateTime(year, num2, 1, date.Hour, date.Minute, date.Second);
                        break;
                    }
                }
                while ((num2 == num5) || (freq == RecurrencyFrequency.Weekly));
            }
            if (this.monthList.Count > 0)
            {
                year = date.Year;
                num2 = date.Month;
                num = date.Day;
                // Cycles through the listed months after the date's month within the same year and
                // keeps the day of month. A day that the target month does not have, such as the
                // 31st in a 30-day month, becomes the last day of that month.
                while ((this.monthList.Index < this.monthList.Count) && (int.Parse(this.monthList[this.monthList.Index]) <= date.Month))
                {
                    this.monthList.Index++;
                }
                // A cursor past the end means no listed month is later than the date's month in
                // this year.
                if (this.monthList.Index < this.monthList.Count)
                {
                    num2 = int.Parse(this.monthList[this.monthList.Index]);
                    now = new DateTime(year, num2, Math.Min(num, DateTime.DaysInMonth(year, num2)), date.Hour, date.Minute, date.Second);
                    this.monthList.Index++;
                    if (this.monthList.Index <= this.monthList.Count)
                    {
                        return now;
                    }
                }
                else
                {
                    // With no later month, the cursor wraps to the first listed month, keeping the
                    // year for now.
                    this.monthList.Index = 0;
                    num2 = int.Parse(this.monthList[this.monthList.Index]);
                    date = new DateTime(year, num2, Math.Min(num, DateTime.DaysInMonth(year, num2)), date.Hour, date.Minute, date.Second);
                    this.monthList.Index++;
                    // Only a yearly step leads on from the first listed month of this year; any other
                    // rule goes on in that month of the next year.
                    if (freq != RecurrencyFrequency.Yearly)
                    {
                        // With months 3 and 9 and a Monthly rule, a date on 15 September wraps and
                        // returns 15 March of the next year.
                        return new DateTime(year + 1, num2, Math.Min(num, DateTime.DaysInMonth(year + 1, num2)), date.Hour, date.Minute, date.Second);
                    }
                }
            }
            // Frequencies not listed, such as None, leave now unchanged; unless the weekday search
            // below moves it, Generate then sees no progress and stops. AddMonths and AddYears
            // clamp the day, so 31 January plus one month gives the last day of February.
            now = date;
            switch (freq)
            {
                case RecurrencyFrequency.Hourly:
                    now = now.AddHours((double)step);
                    break;

                case RecurrencyFrequency.Daily:
                    now = now.AddDays((double)step);
                    break;

                case RecurrencyFrequency.Weekly:
                    now = now.AddDays((double)(step * 7));
                    break;

                case RecurrencyFrequency.Monthly:
                    now = now.AddMonths(step);
                    break;

                case RecurrencyFrequency.Yearly:
                    now = now.AddYears(step);
                    break;
            }
            // After the step, the date is kept if it is a listed weekday with a matching
            // occurrence; otherwise the first match later in the same month is taken.
            if (this.dayList.Count > 0)
            {
                date = now;
                year = date.Year;
                num2 = date.Month;
                num = date.Day;
                if (this.days.ToLower().IndexOf(date.DayOfWeek.ToString().ToLower().Substring(0, 2)) >= 0)
                {
                    if (this.dayNum[this.GetDayIndex(date)] == 0)
                    {
                        return date;
                    }
                    if (this.dayNum[this.GetDayIndex(date)] == this.GetWeekdayOccurrence(date))
                    {
                        return date;
                    }
                }
                num5 = num2;
                do
                {
                    date = date.AddDays(1.0);
                    num5 = date.Month;
                    num = date.Day;
                    if (((this.days.ToLower().IndexOf(date.DayOfWeek.ToString().ToLower().Substring(0, 2)) >= 0) && (num2 == num5)) && (this.dayNum[this.GetDayIndex(date)] == 0))
                    {
                        return date;
                    }
                    if (((this.days.ToLower().IndexOf(date.DayOfWeek.ToString().ToLower().Substring(0, 2)) >= 0) && (num2 == num5)) && (this.dayNum[this.GetDayIndex(date)] == this.GetWeekdayOccurrence(date)))
                    {
                        return date;
                    }
                }
                while (num2 == num5);
            }
            // When the month ends with no match, the stepped date is returned as it is, even if it
            // is not a listed weekday.
            date = now;
            return now;
        }

        /// <summary>
        /// Rebuilds Dates and the excluded dates from StartTime, EndTime and the rule. Every
        /// occurrence gets the duration of the first: with StartTime 9:00 and EndTime 10:30, each
        /// later entry ends 1:30 after it starts.
        /// </summary>
        public void Generate(string rrule)
        {
            this.Dates.Clear();
            this.exDates.Clear();
            this.untilDate = DateTime.MinValue;
            DateTime current = this.StartTime;
            System.TimeSpan span = this.EndTime - this.StartTime;
            SEDate item = new SEDate {
                StartDate = this.StartTime,
                EndDate = this.EndTime
            };
            this.Dates.Add(item);
            // An empty rule leaves Dates holding only the seed pair. A null rule is not equal to
            // string.Empty and reaches ParseRule, whose first IndexOf call throws
            // NullReferenceException.
            if (rrule != string.Empty)
            {
                this.dayMask = 0;
                // ParseRule must run before the end date is worked out, since it sets count and
                // untilDate.
                this.ParseRule(rrule);
                // Without COUNT or an end date, the expansion is capped at the TimeSpan property,
                // or else at ten years after StartTime, so that the do-loop below always ends. The
                // cap is kept apart from the parsed end date, so Compose writes no end date for it.
                DateTime until = this.untilDate;
                if ((this.count == 0) && (this.untilDate == DateTime.MinValue))
                {
                    if (this.timeSpan == DateTime.MinValue)
                    {
                        until = this.StartTime;
                        until = until.AddYears(10);
                    }
                    else
                    {
                        until = this.timeSpan;
                    }
                }
                else
                {
                    // Copied here so that Compose writes the parsed end date back out.
                    this.repeatUntil = this.untilDate;
                }
                int num = 0;
                // The count includes the seed entry, so a count of 5 makes four calls and leaves
                // five entries. When only a count is given, until stays MinValue, so the do-loop
                // below computes one more occurrence, adds nothing and stops.
                if (this.count > 0)
                {
                    this.repeatCount = this.count;
                    current = this.StartTime;
                    for (num = 1; num < this.count; num++)
                    {
                        current = this.NextOccurrence(current, this.frequency, this.interval);
                        item = new SEDate {
                            StartDate = current,
                            EndDate = current.Add(span)
                        };
                        this.Dates.Add(item);
                    }
                }
                else
                {
                    current = this.StartTime;
                }
                // Runs at least once. The first occurrence past until is computed but not added,
                // and it ends the loop, as does an occurrence that is not later than the one before.
                do
                {
                    DateTime previous = current;
                    current = this.NextOccurrence(current, this.frequency, this.interval);
                    if (current <= previous)
                    {
                        break;
                    }
                    // Only calendar dates are compared, so with until at 10 June 00:00 an
                    // occurrence at 18:00 on 10 June is still added.
                    if (current.Date <= until.Date)
                    {
                        item = new SEDate {
                            StartDate = current,
                            EndDate = current.Add(span)
                        };
                        this.Dates.Add(item);
                    }
                }
                while (current.Date <= until.Date);
                // Takes out every entry that matches an excluded date. For Once rules the full
                // timestamps must be equal; for other frequencies only the calendar dates of start
                // and end must match. The loop checks the count before it reads an entry, so an
                // empty Dates is simply skipped.
                for (num = 0; num < this.exDates.Count; num++)
                {
                    // The scan restarts at index 0 for each excluded entry and does not advance
                    // after a removal, so all neighbouring matches are removed. This includes the
                    // seed entry at index 0, after which MinTime reads the next entry.
                    int index = 0;
                    while (index < this.Dates.Count)
                    {
                        SEDate date2 = this.exDates[num];
                        SEDate date3 = this.Dates[index];
                        if (this.frequency == RecurrencyFrequency.None)
                        {
                            if ((date3.StartDate == date2.StartDate) && (date3.EndDate == date2.EndDate))
                            {
                                this.Dates.RemoveAt(index);
                            }
                            else
                            {
                                index++;
                            }
                        }
                        else if ((date3.StartDate.ToShortDateString() != date2.StartDate.ToShortDateString()) || (date3.EndDate.ToShortDateString() != date2.EndDate.ToShortDateString()))
                        {
                            index++;
                        }
                        else
                        {
                            this.Dates.RemoveAt(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the parsed fields, splits the rule into key and value parts, applies each known
        /// key, then reads the excluded dates. Frequency is not reset, so a rule without a
        /// frequency part keeps the value set earlier through the property or by a previous parse.
        /// </summary>
        private void ParseRule(string rule)
        {
            string compose;
            string str2;
            string[] strArray = null;
            for (int i = 0; i < 7; i++)
            {
                this.dayNum[i] = 0;
            }
            string[] strArray2 = null;
            string[] strArray3 = null;
            this.dayMask = 0;
            this.count = 0;
            this.interval = 1;
            this.dayList.Clear();
            this.monthList.Clear();
            this.hourList.Clear();
            this.untilDate = DateTime.MinValue;
            // When the rule holds this marker, only the text before the first separator character
            // is split into parts; otherwise the whole rule is.
            if (rule.IndexOf(StringDecoder.Decode(313114924)) >= 0)
            {
                string[] strArray4 = rule.Split(new char[] { Convert.ToChar(StringDecoder.Decode(313114967)) });
                strArray3 = strArray4[0].Split(new char[] { Convert.ToChar(StringDecoder.Decode(313114923)) });
            }
            else
            {
                strArray3 = rule.Split(new char[] { Convert.ToChar(StringDecoder.Decode(313114923)) });
            }
            for (int j = 0; j < strArray3.Length; j++)
            {
                // Each part splits into a key and a value. A missing value falls back to a fixed
                // default, and pieces after the second are ignored.
                strArray2 = strArray3[j].Split(new char[] { Convert.ToChar(StringDecoder.Decode(313114922)) });
                if (strArray2.Length > 0)
                {
                    compose = strArray2[0];
                }
                else
                {
                    compose = StringDecoder.Decode(313114910);
                }
                if (compose.IndexOf(StringDecoder.Decode(313114966)) >= 0)
                {
                    // A key containing this marker loses its first six characters before it is
                    // compared.
                    compose = compose.Substring(6, compose.Length - 6);
                }
                if (strArray2.Length > 1)
                {
                    str2 = strArray2[1];
                }
                else
                {
                    str2 = StringDecoder.Decode(313114943);
                }
                // Maps the value onto one of five frequencies; any other value leaves frequency
                // unchanged.
                if (compose == StringDecoder.Decode(313114921))
                {
                    if (str2 == StringDecoder.Decode(313114965))
                    {
                        this.frequency = RecurrencyFrequency.Hourly;
                    }
                    else if (str2 == StringDecoder.Decode(313114920))
                    {
                        this.frequency = RecurrencyFrequency.Daily;
                    }
                    else if (str2 == StringDecoder.Decode(313114964))
                    {
                        this.frequency = RecurrencyFrequency.Weekly;
                    }
                    else if (str2 == StringDecoder.Decode(313114967))
                    {
                        this.frequency = RecurrencyFrequency.Monthly;
                    }
                    else if (str2 == StringDecoder.Decode(313114963))
                    {
                        this.frequency = RecurrencyFrequency.Yearly;
                    }
                }
                if (compose == StringDecoder.Decode(313114966))
                {
                    // int.Parse throws FormatException when the value is not a whole number.
                    this.count = int.Parse(str2);
                }
                if (compose == StringDecoder.Decode(313114962))
                {
                    this.untilDate = IsoDate.ParseIsoDate(str2);
                }
                if (compose == StringDecoder.Decode(313114965))
                {
                    // An empty value gives an interval of 1.
                    if (str2.Length > 0)
                    {
                        this.interval = int.Parse(str2);
                    }
                    else
                    {
                        this.interval = 1;
                    }
                }
                // Turns the weekday value into dayList entries, dayMask bits and dayNum occurrence
                // numbers. days keeps the raw value, while the rewritten copy in oldValue is split
                // into pieces matched by position with dayList.
                if (compose == StringDecoder.Decode(313114961))
                {
                    string oldValue = str2.Trim();
                    oldValue = oldValue.Replace(StringDecoder.Decode(313114905), StringDecoder.Decode(313114960));
                    oldValue = oldValue.Replace(StringDecoder.Decode(313114904), StringDecoder.Decode(313114964));
                    oldValue = oldValue.Replace(StringDecoder.Decode(313114904), StringDecoder.Decode(313114975));
                    oldValue = oldValue.Replace(StringDecoder.Decode(313114886), StringDecoder.Decode(313114963));
                    oldValue = oldValue.Replace(StringDecoder.Decode(313114887), StringDecoder.Decode(313114974));
                    oldValue = oldValue.Replace(StringDecoder.Decode(313114885), StringDecoder.Decode(313114962));
                    oldValue = oldValue.Replace(StringDecoder.Decode(313114886), StringDecoder.Decode(313114973));
                    if (str2.IndexOf(StringDecoder.Decode(313114884)) >= 0)
                    {
                        this.dayList.Add(StringDecoder.Decode(313114960));
                    }
                    if (str2.IndexOf(StringDecoder.Decode(313114908)) >= 0)
                    {
                        this.dayList.Add(StringDecoder.Decode(313114964));
                    }
                    if (str2.IndexOf(StringDecoder.Decode(313114909)) >= 0)
                    {
                        this.dayList.Add(StringDecoder.Decode(313114975));
                    }
                    if (str2.IndexOf(StringDecoder.Decode(313114907)) >= 0)
                    {
                        this.dayList.Add(StringDecoder.Decode(313114963));
                    }
                    if (str2.IndexOf(StringDecoder.Decode(313114908)) >= 0)
                    {
                        this.dayList.Add(StringDecoder.Decode(313114974));
                    }
                    if (str2.IndexOf(StringDecoder.Decode(313114906)) >= 0)
                    {
                        this.dayList.Add(StringDecoder.Decode(313114962));
                    }
                    if (str2.IndexOf(StringDecoder.Decode(313114907)) >= 0)
                    {
                        this.dayList.Add(StringDecoder.Decode(313114973));
                    }
                    this.dayList.Index = 0;
                    this.days = str2;
                    // Piece k goes with dayList entry k, so the split must give at least as many
                    // pieces as dayList holds, or strArray[k] throws IndexOutOfRangeException.
                    strArray = oldValue.Split(new char[] { Convert.ToChar(StringDecoder.Decode(313114972)) });
                    for (int k = 0; k < this.dayList.Count; k++)
                    {
                        int num5 = int.Parse(this.dayList[k]);
                        switch (num5)
                        {
                            case 1:
                                this.dayMask++;
                                break;

                            case 2:
                                this.dayMask += 2;
                                break;

                            case 3:
                                this.dayMask += 4;
                                break;

                            case 4:
                                this.dayMask += 8;
                                break;

                            case 5:
                                this.dayMask += 0x10;
                                break;

                            case 6:
                                this.dayMask += 0x20;
                                break;

                            case 7:
                                this.dayMask += 0x40;
                                break;
                        }
                        // With n the piece minus 1, dayNum[n % 10] is set to n / 10 when n's
                        // digits lack a given marker. A piece of 23 gives n = 22 and sets
                        // dayNum[2] to 2, so NextOccurrence accepts only the second such weekday
                        // of a month. A piece of 1 gives dayNum[0] = 0, which means any
                        // occurrence.
                        if ((int.Parse(strArray[k]) - 1).ToString().IndexOf(StringDecoder.Decode(313114971)) < 0)
                        {
                            this.dayNum[(int.Parse(strArray[k]) - 1) % 10] = (int.Parse(strArray[k]) - 1) / 10;
                        }
                    }
                }
                // Stores each piece of the value as an hour entry, unparsed, and starts the cursor
                // at the first.
                if (compose == StringDecoder.Decode(313114970))
                {
                    char[] separator = new char[] { Convert.ToChar(StringDecoder.Decode(313114972)) };
                    strArray = str2.Split(separator);
                    int num6 = 0;
                    while (num6 < strArray.Length)
                    {
                        this.hourList.Add(strArray[num6]);
                        num6++;
                    }
                    this.hourList.Index = 0;
                }
                // Stores each piece as a month entry, unparsed, and starts the cursor at the
                // first.
                if (compose == StringDecoder.Decode(313114969))
                {
                    char[] chArray2 = new char[] { Convert.ToChar(StringDecoder.Decode(313114972)) };
                    strArray = str2.Split(chArray2);
                    int num7 = 0;
                    while (num7 < strArray.Length)
                    {
                        this.monthList.Add(strArray[num7]);
                        num7++;
                    }
                    this.monthList.Index = 0;
                }
            }
            // With both weekdays and months, the month cursor starts at the second listed month,
            // so the month stage does not pick the first one until the list wraps.
            if ((this.dayList.Count > 0) && (this.monthList.Count > 0))
            {
                this.monthList.Index = 1;
            }
            // Excluded dates are read from the whole rule, not only from the parts split above.
            this.ParseExDates(rule);
        }

        /// <summary>
        /// Appends excluded ranges found in the rule to exDates without clearing first, so calling
        /// it twice doubles them; Generate clears the list beforehand. A rule without the marker
        /// clears the list instead.
        /// </summary>
        public void ParseExDates(string rrule)
        {
            int num;
            string[] strArray = null;
            string[] strArray2 = null;
            if (rrule.IndexOf(StringDecoder.Decode(313114961)) >= 0)
            {
                // Takes the rest of the rule starting nine characters past the first occurrence of
                // a second marker.
                string str = rrule.Substring(rrule.IndexOf(StringDecoder.Decode(313114968)) + 9, rrule.Length - (rrule.IndexOf(StringDecoder.Decode(313114968)) + 9));
                if (str.IndexOf(StringDecoder.Decode(313114960)) < 0)
                {
                    // Appending a separator makes Split return at least the entry plus an empty
                    // tail, which the length check below skips.
                    str = str + StringDecoder.Decode(313114960);
                }
                strArray = str.Split(new char[] { Convert.ToChar(StringDecoder.Decode(313114960)) });
                for (num = 0; num < strArray.Length; num++)
                {
                    // An entry containing this marker after its first character is a range, split
                    // into start and end. Any other non-empty entry becomes a single date with
                    // equal start and end. Both forms are read with IsoDate.ParseIsoDate.
                    if (strArray[num].IndexOf(StringDecoder.Decode(313114951)) > 0)
                    {
                        strArray2 = strArray[num].Split(new char[] { Convert.ToChar(StringDecoder.Decode(313114972)) });
                        SEDate item = new SEDate {
                            StartDate = IsoDate.ParseIsoDate(strArray2[0]),
                            EndDate = IsoDate.ParseIsoDate(strArray2[1])
                        };
                        this.exDates.Add(item);
                    }
                    else if (strArray[num].Length > 0)
                    {
                        SEDate date2 = new SEDate {
                            StartDate = IsoDate.ParseIsoDate(strArray[num]),
                            EndDate = IsoDate.ParseIsoDate(strArray[num])
                        };
                        this.exDates.Add(date2);
                    }
                }
            }
            else
            {
                this.exDates.Clear();
            }
        }

        /// <summary>
        /// Rebuilds rule text from the fields in a fixed order: frequency, count, end date,
        /// interval, months, hours, weekdays with their dayNum numbers, then the excluded dates
        /// through UpdateExDates. It also writes back to repeatCount and repeatUntil when they are
        /// unset.
        /// </summary>
        public string Compose()
        {
            int num;
            string str = StringDecoder.Decode(313114975);
            string envVarValue = string.Empty;
            string str3 = string.Empty;
            // None, and any value not listed, adds nothing for the frequency.
            switch (this.frequency)
            {
                case RecurrencyFrequency.Hourly:
                    str = str + StringDecoder.Decode(313114974);
                    break;

                case RecurrencyFrequency.Daily:
                    str = str + StringDecoder.Decode(313114920);
                    break;

                case RecurrencyFrequency.Weekly:
                    str = str + StringDecoder.Decode(313114973);
                    break;

                case RecurrencyFrequency.Monthly:
                    str = str + StringDecoder.Decode(313114967);
                    break;

                case RecurrencyFrequency.Yearly:
                    str = str + StringDecoder.Decode(313114971);
                    break;
            }
            // -1 means no count was set through the property, so the parsed count is used; a count
            // of 0 writes nothing.
            if (this.repeatCount == -1)
            {
                this.repeatCount = this.count;
            }
            if (this.repeatCount > 0)
            {
                str = str + StringDecoder.Decode(313114950) + this.repeatCount.ToString();
            }
            // An unset RepeatUntil falls back to the parsed end date; if both are MinValue, no end
            // date is written.
            if (this.repeatUntil == DateTime.MinValue)
            {
                this.repeatUntil = this.untilDate;
            }
            if (this.repeatUntil != DateTime.MinValue)
            {
                str = str + StringDecoder.Decode(313114949) + IsoDate.FormatIsoDate(this.repeatUntil);
            }
            if (this.interval > 1)
            {
                str = str + StringDecoder.Decode(313114948) + this.interval.ToString();
            }
            // Month entries are written in stored order, as text, joined by a separator.
            if (this.monthList.Count > 0)
            {
                str = str + StringDecoder.Decode(313114969);
                for (num = 0; num < this.monthList.Count; num++)
                {
                    if (envVarValue == StringDecoder.Decode(313114943))
                    {
                        envVarValue = this.monthList[num];
                    }
                    else
                    {
                        envVarValue = envVarValue + StringDecoder.Decode(313114972) + this.monthList[num];
                    }
                }
                str = str + envVarValue;
            }
            if (this.hourList.Count > 0)
            {
                str = str + StringDecoder.Decode(313114968);
                envVarValue = string.Empty;
                for (num = 0; num < this.hourList.Count; num++)
                {
                    if (envVarValue == StringDecoder.Decode(313114943))
                    {
                        envVarValue = this.hourList[num];
                    }
                    else
                    {
                        envVarValue = envVarValue + StringDecoder.Decode(313114972) + this.hourList[num];
                    }
                }
                str = str + envVarValue;
            }
            // Checks the seven tokens in dayNum order 0 to 6. For each one found in days, it
            // appends that day's dayNum value when positive, or a fixed default otherwise,
            // together with separators and a token.
            if ((this.days != string.Empty) && (this.days != null))
            {
                str = str + StringDecoder.Decode(313114946);
                str3 = string.Empty;
                if (this.days.IndexOf(StringDecoder.Decode(313114905)) >= 0)
                {
                    if (this.dayNum[0] > 0)
                    {
                        envVarValue = this.dayNum[0].ToString();
                    }
                    else
                    {
                        envVarValue = StringDecoder.Decode(313114910);
                    }
                    if (str3 == StringDecoder.Decode(313114910))
                    {
                        str3 = str3 + envVarValue + StringDecoder.Decode(313114905);
                    }
                    else
                    {
                        str3 = str3 + StringDecoder.Decode(313114972) + envVarValue + StringDecoder.Decode(313114884);
                    }
                }
                if (this.days.IndexOf(StringDecoder.Decode(313114904)) >= 0)
                {
                    if (this.dayNum[1] > 0)
                    {
                        envVarValue = this.dayNum[1].ToString();
                    }
                    else
                    {
                        envVarValue = StringDecoder.Decode(313114943);
                    }
                    if (str3 == StringDecoder.Decode(313114943))
                    {
                        str3 = str3 + envVarValue + StringDecoder.Decode(313114904);
                    }
                    else
                    {
                        str3 = str3 + StringDecoder.Decode(313114960) + envVarValue + StringDecoder.Decode(313114908);
                    }
                }
                if (this.days.IndexOf(StringDecoder.Decode(313114904)) >= 0)
                {
                    if (this.dayNum[2] > 0)
                    {
                        envVarValue = this.dayNum[2].ToString();
                    }
                    else
                    {
                        envVarValue = StringDecoder.Decode(313114910);
                    }
                    if (str3 == StringDecoder.Decode(313114910))
                    {
                        str3 = str3 + envVarValue + StringDecoder.Decode(313114904);
                    }
                    else
                    {
                        str3 = str3 + StringDecoder.Decode(313114972) + envVarValue + StringDecoder.Decode(313114909);
                    }
                }
                if (this.days.IndexOf(StringDecoder.Decode(313114886)) >= 0)
                {
                    if (this.dayNum[3] > 0)
                    {
                        envVarValue = this.dayNum[3].ToString();
                    }
                    else
                    {
                        envVarValue = StringDecoder.Decode(313114943);
                    }
                    if (str3 == StringDecoder.Decode(313114943))
                    {
                        str3 = str3 + envVarValue + StringDecoder.Decode(313114886);
                    }
                    else
                    {
                        str3 = str3 + StringDecoder.Decode(313114960) + envVarValue + StringDecoder.Decode(313114907);
                    }
                }
                if (this.days.IndexOf(StringDecoder.Decode(313114887)) >= 0)
                {
                    if (this.dayNum[4] > 0)
                    {
                        envVarValue = this.dayNum[4].ToString();
                    }
                    else
                    {
                        envVarValue = StringDecoder.Decode(313114910);
                    }
                    if (str3 == StringDecoder.Decode(313114910))
                    {
                        str3 = str3 + envVarValue + StringDecoder.Decode(313114887);
                    }
                    else
                    {
                        str3 = str3 + StringDecoder.Decode(313114972) + envVarValue + StringDecoder.Decode(313114908);
                    }
                }
                if (this.days.IndexOf(StringDecoder.Decode(313114885)) >= 0)
                {
                    if (this.dayNum[5] > 0)
                    {
                        envVarValue = this.dayNum[5].ToString();
                    }
                    else
                    {
                        envVarValue = StringDecoder.Decode(313114943);
                    }
                    if (str3 == StringDecoder.Decode(313114943))
                    {
                        str3 = str3 + envVarValue + StringDecoder.Decode(313114885);
                    }
                    else
                    {
                        str3 = str3 + StringDecoder.Decode(313114960) + envVarValue + StringDecoder.Decode(313114906);
                    }
                }
                if (this.days.IndexOf(StringDecoder.Decode(313114886)) >= 0)
                {
                    if (this.dayNum[6] > 0)
                    {
                        envVarValue = this.dayNum[6].ToString();
                    }
                    else
                    {
                        envVarValue = StringDecoder.Decode(313114910);
                    }
                    if (str3 == StringDecoder.Decode(313114910))
                    {
                        str3 = str3 + envVarValue + StringDecoder.Decode(313114886);
                    }
                    else
                    {
                        str3 = str3 + StringDecoder.Decode(313114972) + envVarValue + StringDecoder.Decode(313114907);
                    }
                }
                str = str + str3;
            }
            // UpdateExDates replaces everything from its marker onward with the current excluded
            // dates.
            str = this.UpdateExDates(str);
            return str;
        }

        /// <summary>
        /// Cuts the rule at the first occurrence of a marker. When exDates is not empty, it appends
        /// a prefix and every excluded range as ISO start and end joined by '/', with ',' between
        /// ranges, so single dates are written as a pair with equal start and end. With no excluded
        /// dates only the cut text is returned, so clearing ExDates drops them from the output.
        /// </summary>
        public string UpdateExDates(string rrule)
        {
            string str = string.Empty;
            if (rrule.IndexOf(StringDecoder.Decode(313114970)) >= 0)
            {
                str = rrule.Substring(0, rrule.IndexOf(StringDecoder.Decode(313114970)));
            }
            else
            {
                str = rrule;
            }
            if (this.exDates.Count > 0)
            {
                str = str + StringDecoder.Decode(313114961);
                for (int i = 0; i < this.exDates.Count; i++)
                {
                    SEDate date = this.exDates[i];
                    if (i == 0)
                    {
                        str = str + IsoDate.FormatIsoDate(date.StartDate) + '/' + IsoDate.FormatIsoDate(date.EndDate);
                    }
                    else
                    {
                        str = str + ',' + IsoDate.FormatIsoDate(date.StartDate) + '/' + IsoDate.FormatIsoDate(date.EndDate);
                    }
                }
            }
            return str;
        }
    }
}
