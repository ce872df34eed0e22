/*
 * Lays out planner items as positioned elements on the month canvas, and animates their removal
 * and their growth into an edit detail. BuildUI walks six week rows and works out each row's start
 * and end time. It calls LayoutItems for that range, then adds each DisplayList piece whose ResPos
 * matches the row, sizing it from column width, overlap count and the SmallWeekend rules and
 * placing it through Margin. DinamicOpacity plays a fade whose Completed handler removes the piece
 * at selectedIndex and calls Refresh, so selectedIndex must still point at that piece when the
 * animation ends. AnimationDetail stores the element's canvas position in savedTop and savedLeft
 * when an edit opens and puts it back when the edit closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Browser;
using App.Text.Decoding;

namespace LannoVo
{
    public partial class MonthPlanner : Canvas, IPlanner
    {
        /// <summary>
        /// Row i (0 to 5) gets its first date from GetDayNumberDate, using a cell name joined from
        /// two decoded strings, column 0 and i. That date is shifted by whole months, the row's
        /// items are laid out, and the matching pieces are sized and placed.
        /// </summary>
        private void BuildUI(FrameworkElement xElemOverlay)
        {
            // j is the number of months added to the row's start date. It is reset for each row
            // and can reach 2 when both shift checks below fire.
            int j = 0;
            // currTime holds the previous row's end, starting at anchorDate, so a row whose start
            // month lags behind it is moved forward.
            DateTime currTime = anchorDate;
            // prevDay is the previous row's end day of month. It starts at 0, so the day check
            // cannot fire for the first row.
            int prevDay = 0;
            for (int i = 0; i <= 5; i++)
            {
                j = 0;

                DateTime saveStartTime = GetDayNumberDate(string.Concat(StringDecoder.Decode(313114933), 0, StringDecoder.Decode(313114934), i), xElemOverlay);

                // Row 0 moves back a month only when leading days are shown and the date is after
                // StartTime; for example, 28 Mar with a StartTime of 1 Mar becomes 28 Feb. Later
                // rows compare months as Year*12+Month, so a previous end of 4 Apr against a start
                // of 5 Mar adds one month, giving 5 Apr.
                if (i == 0)
                {
                    if (ShowDaysBeforeMonth)
                        if (HasLeadingDays())
                            if (saveStartTime > StartTime)
                                saveStartTime = saveStartTime.AddMonths(-1);
                }
                else if (currTime.Year * 12 + currTime.Month > saveStartTime.Year * 12 + saveStartTime.Month)
                    j += 1;
                
                // If the previous row ended on or after the last day of the start's month, the
                // start moves one more month on; for example, a previous end of 31 Mar with a
                // start of 1 Mar gives 1 Apr.
                if (prevDay >= DateTime.DaysInMonth(saveStartTime.Year, saveStartTime.Month))
                    j += 1;

                saveStartTime = saveStartTime.AddMonths(j);
                // The end is columnCount days on, less one hour, so the range stops inside its last day.
                // For example, if columnCount is 7, a start of 1 Mar 00:00 gives 7 Mar 23:00.
                var saveEndTime = saveStartTime.AddDays(columnCount).AddHours(-1);

                // The extra day lets a row reach one day further, so with columnCount 7 a start of
                // 1 Mar ends at 8 Mar 23:00.
                if (SmallWeekend)
                    saveEndTime = saveEndTime.AddDays(1);
                // The end day and end time are kept for the next row's month checks.
                prevDay = saveEndTime.Day;

                currTime = saveEndTime;

                // DisplayList is read right after LayoutItems runs for this row's range.
                LayoutItems(saveStartTime, saveEndTime);
                foreach (var rec in DisplayList)
                {
                    // Only pieces in row i with a StartPos of zero or more are placed; the rest
                    // are left off the canvas.
                    if (rec.ResPos == i && rec.StartPos >= 0)
                    {
                        Children.Add(rec);
                        rec.ApplyTemplate();

                        // Several overlapping pieces split the row slot's height. A single piece
                        // takes the whole slot, less the day-number strip.
                        if (rec.GetOverlapCount() > 1)
                        {
                            // The row slot is shared by GetOverlapCount items, less one pixel of
                            // gap. For example, a slot of 60 with GetOverlapCount 3 gives 19.
                            rec.Height = (cellSlotHeight - dayNumberHeight) / rec.GetOverlapCount() - 1;
                            // entryCounter starts at 1 and counts every DisplayList piece ending
                            // at column 6 or 7, not only those in row i. For example, a height of
                            // 19 with two such pieces is divided by 3, giving about 6.3.
                            var entryCounter = 1;
                            if (SmallWeekend)
                            {
                                foreach (var item in DisplayList)
                                {
                                    if (item.EndPos == 6 | item.EndPos == 7)
                                        entryCounter += 1;
                                }

                                if (!(rec.EndPos == 6) & rec.GetOverlapOffset() == 0)
                                   rec.Height = rec.Height / entryCounter;
                            }

                            // Column width times span, less one pixel per spanned column. For
                            // example, width 710, week numbers 10 and columnCount 7 give 100 per column, so
                            // a span of 3 gives 297.
                            rec.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount * (rec.EndPos - rec.StartPos) - (rec.EndPos - rec.StartPos);

                            // With SmallWeekend, an item ending at 7 gives up its last column.
                            if (SmallWeekend & rec.EndPos == 7)
                                rec.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount * (rec.EndPos - 1 - rec.StartPos);

                            // The left edge is the week-number column plus StartPos columns, with
                            // a 1.5 pixel inset, less one pixel per earlier column. For example,
                            // week numbers 10, 100 per column and StartPos 2 give 10 + 200 + 1.5 -
                            // 2 = 209.5.
                            var _left = ColWeekNumbersWidth + ((GetSafeWidth() - ColWeekNumbersWidth) / columnCount * rec.StartPos + 1.5 - rec.StartPos);

                            // Rows stack by dayRowHeight, pulled up 2 pixels per row above.
                            var _top = dayRowHeight * rec.ResPos + rec.GetOverlapOffset() * rec.Height + HeaderHeight + DayNamesHeight + dayNumberHeight + 2 - rec.ResPos * 2;

                            rec.Margin = new Thickness(_left, _top, 0, 0);

                            // & binds tighter than |, so this reads (SmallWeekend and EndPos 6) or
                            // (SmallWeekend and EndPos 7).
                            if (SmallWeekend & rec.EndPos == 6 | SmallWeekend & rec.EndPos == 7)
                            {
                                // ccounter counts the DisplayList pieces that share this piece's
                                // Key. maxTime becomes the EndTime of the last such piece ending
                                // after rec, or stays at rec's own EndTime if none does.
                                var ccounter = 0;
                                var maxTime = rec.EndTime;
                                foreach (var preRec in DisplayList)
                                {
                                    if (preRec.Key == rec.Key)
                                    {
                                        if (preRec.EndTime > rec.EndTime)
                                            maxTime = preRec.EndTime;
                                        ccounter += 1;
                                    }
                                }
                                // A lone piece with offset 0 loses 5 pixels; an offset piece is
                                // halved less 2. Its top is then recomputed from the new Height,
                                // without the 2-pixel pull per row.
                                if (ccounter == 1)
                                {
                                    if (rec.GetOverlapOffset() == 0)
                                        rec.Height = rec.Height - 5;
                                    else
                                        rec.Height = rec.Height / 2 - 2;

                                    _top = dayRowHeight * rec.ResPos + rec.GetOverlapOffset() * rec.Height + HeaderHeight + DayNamesHeight + dayNumberHeight + 2;

                                    rec.Margin = new Thickness(_left, _top, 0, 0);
                                }
                                else
                                {
                                    // The pieces are walked from a copy of DisplayList. Every
                                    // same-key piece not ending at maxTime is reset to the
                                    // shared-slot height, using rec's overlap count.
                                    var remList = new PlannerItemList();

                                    foreach (var xrec in DisplayList)
                                        remList.Add(xrec);

                                    foreach (var rec2 in remList)
                                    {
                                        if (rec2.Key == rec.Key && rec2.EndTime != maxTime)
                                        {
                                            var _savePos = DisplayList.IndexOf(rec2);
                                            var _savePadding = DisplayList[_savePos];

                                            _savePadding.Height = (cellSlotHeight - dayNumberHeight) / rec.GetOverlapCount() - 1;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A piece that overlaps nothing fills the slot below the day number,
                            // less 2 pixels.
                            rec.Height = cellSlotHeight - dayNumberHeight - 2;
                            rec.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount * (rec.EndPos - rec.StartPos) - (rec.EndPos - rec.StartPos);

                            // When trailing days are hidden and the item starts on the day of cell
                            // lastDayCellName, it is cut to one column.
                            if (ShowDaysAfterMonth == false & rec.StartTime.Day == GetCellDate(lastDayCellName, this).Day)
                                rec.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount;

                            if (SmallWeekend & rec.EndPos == 7)
                                rec.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount * (rec.EndPos - 1 - rec.StartPos);

                            // Left and top use the same formulas as the overlap branch, with the
                            // overlap offset adding rec.Height per step.
                            double _left = ColWeekNumbersWidth + ((GetSafeWidth() - ColWeekNumbersWidth) / columnCount * rec.StartPos + 1.5 - rec.StartPos);
                            double _top = dayRowHeight * rec.ResPos + rec.GetOverlapOffset() * rec.Height + HeaderHeight + DayNamesHeight + dayNumberHeight + 2 - rec.ResPos * 2;

                            rec.Margin = new Thickness(_left, _top, 0, 0);

                            // A piece that covers only the small weekend columns (6 to 7) moves to
                            // the left edge of column 5 and half a row lower, and takes half the
                            // height. For example, week numbers 10 and 100 per column give a left
                            // of 510 and a width of 100.
                            if (SmallWeekend & rec.EndPos == 7 & rec.StartPos == 6)
                            {
                                var _left2 = ColWeekNumbersWidth + (GetSafeWidth() - ColWeekNumbersWidth) / columnCount * 5;
                                var _top2 = dayRowHeight * rec.ResPos + HeaderHeight + DayNamesHeight + dayNumberHeight + 2 + dayRowHeight / 2;

                                rec.Height = rec.Height / 2 - dayNumberHeight / 2;
                                rec.Margin = new Thickness(_left2, _top2, 0, 0);

                                rec.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount * (rec.EndPos - rec.StartPos);
                            }
                            
                            // A piece ending at column 6 is halved when it is alone. When it
                            // shares its Key with other pieces, the one ending at maxTime is
                            // halved, computed from rec's height, and the others get the full slot
                            // less the day number.
                            if (SmallWeekend & rec.EndPos == 6)
                            {
                                var ccounter = 0;
                                var maxTime = rec.EndTime;
                                foreach (var preRec in DisplayList)
                                {
                                    if (preRec.Key == rec.Key)
                                    {
                                        if (preRec.EndTime > rec.EndTime)
                                            maxTime = preRec.EndTime;
                                        ccounter += 1;
                                    }
                                }
                                if (ccounter == 1)
                                    rec.Height = rec.Height / 2 - dayNumberHeight / 2;
                                else
                                {
                                    var remList = new PlannerItemList();

                                    foreach (var xrec in DisplayList)
                                        remList.Add(xrec);

                                    foreach (var rec2 in remList)
                                    {
                                        if (rec2.Key == rec.Key)
                                        {
                                            if (rec2.EndTime == maxTime)
                                            {
                                                var _savePos = DisplayList.IndexOf(rec2);
                                                var _savePadding = DisplayList[_savePos];
                                                _savePadding.Height = (rec.Height) / 2 - dayNumberHeight / 2;
                                            }
                                            else
                                            {
                                                var _savePos = DisplayList.IndexOf(rec2);
                                                var _savePadding = DisplayList[_savePos];
                                                _savePadding.Height = (cellSlotHeight - dayNumberHeight);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each Items entry whose caption shows time, every DisplayList piece with the same Key
        /// gets its start and end in DisplayFormat, split over two lines. TimeText also adds the
        /// entry's CaptionText on a third line when that text is not empty.
        /// </summary>
        public void checkCaption()
        {
            foreach (var item in Items)
            {
                if (item.CaptionType == PlannerItem.CaptionTypes.Time || item.CaptionType == PlannerItem.CaptionTypes.TimeText)
                {
                    foreach (var drecordItem in DisplayList)
                    {
                        if (item.Key == drecordItem.Key)
                        {
                            drecordItem.GetCaptionText().Text = item.StartTime.ToString(DisplayFormat) + "\r\n - " + item.EndTime.ToString(DisplayFormat);
                            if (item.CaptionType == PlannerItem.CaptionTypes.TimeText)
                            {
                                if (item.CaptionText.Length > 0)
                                    drecordItem.GetCaptionText().Text += "\r\n" + item.CaptionText;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens unless the prompt, a decoded string, is confirmed. The storyboard then
        /// animates Opacity and Height from 1 to 0 over one second, and SpeedRatio 4 makes it
        /// finish in about a quarter second. On Completed, rectangleScale_Completed removes the
        /// item, so the handler is attached before Begin.
        /// </summary>
        private void DinamicOpacity(UIElement trRemove)
        {
            if (AskConfirmation(StringDecoder.Decode(313114915)))
            {
                ScaleTransform scale = new ScaleTransform();
                TransformGroup group = new TransformGroup();
                group.Children.Add(scale);
                trRemove.RenderTransform = group;

                Storyboard elementShrink = new Storyboard();
                elementShrink.Completed += new EventHandler(rectangleScale_Completed);
                elementShrink.Duration = new TimeSpan(0, 0, 1);

                DoubleAnimation fadeElement = null;

                fadeElement = new DoubleAnimation();
                fadeElement.BeginTime = new TimeSpan(0, 0, 0);
                fadeElement.Duration = new TimeSpan(0, 0, 1);
                fadeElement.From = 1;
                fadeElement.To = 0;

                Storyboard.SetTarget(fadeElement, trRemove);
                Storyboard.SetTargetProperty(fadeElement, new PropertyPath("(UIElement.Opacity)"));

                elementShrink.Children.Add(fadeElement);

                fadeElement = new DoubleAnimation();
                fadeElement.BeginTime = new TimeSpan(0, 0, 0);
                fadeElement.Duration = new TimeSpan(0, 0, 1);
                fadeElement.From = 1;
                fadeElement.To = 0;

                Storyboard.SetTarget(fadeElement, trRemove);
                Storyboard.SetTargetProperty(fadeElement, new PropertyPath("(Rectangle.Height)"));

                elementShrink.Children.Add(fadeElement);

                elementShrink.SpeedRatio = 4;

                elementShrink.Begin();
            }
        }

        /// <summary>
        /// Swaps the display piece at selectedIndex for the Items entry with the same Key, where the last
        /// match wins. If none matches, the display piece itself is passed to Remove. selectedIndex is reset
        /// before Refresh rebuilds the list.
        /// </summary>
        private void rectangleScale_Completed(object sender, EventArgs e)
        {
            PlannerItem rem_Renamed = DisplayList[selectedIndex];
            foreach (var item in Items)
            {
                if (item.Key == rem_Renamed.Key)
                    rem_Renamed = item;
            }
            selectedIndex = -1;
            Items.Remove(rem_Renamed);
            // The deleted event gets the entry that was passed to Remove, after it has left Items.
            RaiseItemDeleted(new MonthPlanner.MonthPlannerItemEventArgs(rem_Renamed));
            Refresh();
        }

        /// <summary>
        /// With edit true, the element's position is saved and clamped, and it grows from its
        /// current size to DetailEditWidth by DetailEditHeight. With edit false, the saved position
        /// is put back and it shrinks to targetWidth and targetHeight. A close therefore restores
        /// whatever the last open stored.
        /// </summary>
        private void AnimationDetail(UIElement trRemove, bool edit, double targetWidth, double targetHeight)
        {

            // The current width and height are read before anything changes, because they are the
            // starting size when the detail opens.
            var width = (double)trRemove.GetValue(FrameworkElement.WidthProperty);
            var height = (double)trRemove.GetValue(FrameworkElement.HeightProperty);

            FrameworkElement _element = trRemove as FrameworkElement;

            #region Edit Detail
            
            if (edit)
            {
                // The overlay's Clip must be set; its bounds, offset by clipRightPadding and clipBottomPadding, bound the
                // editor.
                FrameworkElement _panel = (FrameworkElement)FindName(Name + "Overlay");
                
                // Canvas.Top and Left are read through their string form and parsed back to
                // double, then stored for the closing call.
                var _top = double.Parse(_element.GetValue(Canvas.TopProperty).ToString());
                var _left = double.Parse(_element.GetValue(Canvas.LeftProperty).ToString());
                
                savedTop = _top;
                savedLeft = _left;
                
                var _bottom = _panel.Clip.Bounds.Height + _panel.Clip.Bounds.Top + clipBottomPadding;
                var _right = _panel.Clip.Bounds.Width + _panel.Clip.Bounds.Left + clipRightPadding;

                // The far edges are clamped first and the near edges second, so when the editor is
                // larger than the clip area the near edge wins. For example, a bottom of 400, a
                // height of 150 and a top of 300 give a top of 250. Any negative result is raised
                // to 0.
                if (_top + DetailEditHeight > _bottom)
                    _top = _bottom - DetailEditHeight;
                if (_left + DetailEditWidth > _right)
                    _left = _right - DetailEditWidth;
                if (_top < clipBottomPadding + _panel.Clip.Bounds.Top)
                    _top = clipBottomPadding + _panel.Clip.Bounds.Top;
                if (_left < clipRightPadding + _panel.Clip.Bounds.Left)
                    _left = clipRightPadding + _panel.Clip.Bounds.Left;

                if (_top < 0)
                    _top = 0;
                if (_left < 0)
                    _left = 0;

                _element.SetValue(Canvas.TopProperty, _top);
                _element.SetValue(Canvas.LeftProperty, _left);
            }
            #endregion
            else
            {
                _element.SetValue(Canvas.TopProperty, savedTop);
                _element.SetValue(Canvas.LeftProperty, savedLeft);
            }

            // The element's RenderTransform is replaced by a group holding a new
            // TranslateTransform.
            TranslateTransform translate = new TranslateTransform();
            TransformGroup group = new TransformGroup();
            group.Children.Add(translate);
            trRemove.RenderTransform = group;

            Storyboard elementShrink = new Storyboard();
            elementShrink.Duration = new TimeSpan(0, 0, 1);
            
            DoubleAnimation fadeElement = null;


            fadeElement = new DoubleAnimation();
            fadeElement.BeginTime = new TimeSpan(0, 0, 0);
            fadeElement.Duration = new TimeSpan(0, 0, 1);
            
            if (edit)
            {
                fadeElement.From = width;
                fadeElement.To = DetailEditWidth;
            }
            else
            {
                fadeElement.From = DetailEditWidth;
                fadeElement.To = targetWidth;
            }

            Storyboard.SetTarget(fadeElement, trRemove);
            Storyboard.SetTargetProperty(fadeElement, new PropertyPath("(Rectangle.Width)"));

            elementShrink.Children.Add(fadeElement);

            fadeElement = new DoubleAnimation();
            fadeElement.BeginTime = new TimeSpan(0, 0, 0);
            fadeElement.Duration = new TimeSpan(0, 0, 1);
            
            if (edit)
            {
                fadeElement.From = height;
                fadeElement.To = DetailEditHeight;
            }
            else
            {
                fadeElement.From = DetailEditHeight;
                fadeElement.To = targetHeight;
            }

            Storyboard.SetTarget(fadeElement, trRemove);
            Storyboard.SetTargetProperty(fadeElement, new PropertyPath("(Rectangle.Height)"));

            elementShrink.Children.Add(fadeElement);

            // The one-second storyboard runs four times faster, so width and height reach their
            // targets in about a quarter second.
            elementShrink.SpeedRatio = 4;

            elementShrink.Begin();
        }

        /// <summary>
        /// Cell styles are reapplied before the range is looked up. With SmallWeekend, a Sunday at
        /// either end is moved back to the Saturday before it, and each cell name is looked up
        /// again.
        /// </summary>
        private void CheckShownPeriod(DateTime argfrom, DateTime argto)
        {
            ApplyCellStyles(this);
            var strBT1 = FindCellForDate(argfrom);
            var strBT2 = FindCellForDate(argto);

            // With SmallWeekend, a Sunday at either end moves back to the Saturday before.
            if (SmallWeekend & argfrom.DayOfWeek == DayOfWeek.Sunday)
                argfrom = argfrom.AddDays(-1);

            strBT1 = FindCellForDate(argfrom);

            if (SmallWeekend & argto.DayOfWeek == DayOfWeek.Sunday)
                argto = argto.AddDays(-1);

            strBT2 = FindCellForDate(argto);

            // SelectRange runs only when both lookups return a non-empty cell name.
            if (strBT1 != "" & strBT2 != "")
                SelectRange(strBT1, strBT2);
        }
    }
}
