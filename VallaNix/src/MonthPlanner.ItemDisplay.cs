/*
 * Refresh rebuilds the month grid from scratch, keeps the items whose time span overlaps the
 * visible period, and lays out their display pieces row by row in DrawPlannerItems. After layout
 * it rewrites time captions, marks today, and restores the previous item selection and date
 * selection. DisplayList holds the pieces that are laid out, and _selectedIndexDL indexes into it.
 * Both are shared with the delete path: DeleteAnimation shrinks an element, and its completion
 * handler removes the selected item from Items and calls Refresh again. EditAnimation moves and
 * resizes an element into an editor-sized box, keeping it inside the viewport clip. It saves the
 * original position in originalTop and originalLeft so a later call can put the element back.
 * ApplyDragHinting highlights the grid cells covered by a dragged time span.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace VallaNix
{
    public partial class MonthPlanner : System.Windows.Controls.Canvas, IPlanner
    {
        #region Properties

        #region Public Methods
        /// <summary>
        /// Rebuilds everything only when no update is running and _isSizeChanged is true. Otherwise
        /// it returns at once with no side effects. BeginUpdate and DisableUI here are paired with
        /// EnableUI and StopUpdate at the end.
        /// </summary>
        public void Refresh()
        {

            if (_isUpdating)
            {
                return;
            }
 
            if (_isSizeChanged == false)
            {
                return;
            }

            BeginUpdate();
            DisableUI();

            // Saves the selected index before DisplayList is cleared. It is an index, so the
            // restore below reselects whichever piece ends up at the same position in the rebuilt
            // list.
            int iLastSelected = _selectedIndexDL;
            Children.Clear();
            // SmallWeekend folds Saturday and Sunday into one column, so each week row has 6
            // columns instead of 7.
            if (SmallWeekend) numberOfDays = 6; else numberOfDays = 7;

            this.DrawMonthPlanner();



            // StartTime and EndTime are read right after this call and become the period bounds
            // for the overlap filter below.
            this.SetStartAndEndTime();

            this.DisplayList.Clear();

            this.PeriodEndDate = EndTime;
            this.PeriodStartDate = StartTime;
            foreach (PlannerItem item in this.Items)
            {
                // The four clauses cover overlap cases: the item straddles the period start, spans
                // the whole period, lies inside it ending strictly before the end, or straddles
                // the end. Example with a period from 26 Feb to 7 Apr: an item from 20 Feb to 27
                // Feb matches the first clause. An item from 5 Apr to 10 Apr matches the last
                // clause. An item ending before 26 Feb matches none.
                if ((item.StartTime <= PeriodStartDate && item.EndTime >= PeriodStartDate) ||
                    (item.StartTime <= PeriodStartDate && item.EndTime >= PeriodEndDate) ||
                    (item.StartTime >= PeriodStartDate && item.EndTime < PeriodEndDate) ||
                    (item.StartTime < PeriodEndDate && item.EndTime >= PeriodEndDate))
                {
                    // DisplayList was cleared before this loop, and DrawPlannerItems and the
                    // selection restore below read it afterwards.
                    this.CreatePlannerItemDisplay(item);
                }
            }


            PlannerItem pi;
            // Matching children are gathered into a separate list first, because removing from
            // Children while enumerating it would break the enumeration. The type check is an
            // exact GetType comparison, so only elements whose runtime type is exactly PlannerItem
            // are removed.
            PlannerItemList DeleteList = new PlannerItemList(this);
            foreach (object child in this.Children)
            {
                pi = new PlannerItem(this);
                if (child.GetType() == pi.GetType())
                {
                    pi = (PlannerItem)child;
                    DeleteList.Add(pi);
                }
            }

            foreach (PlannerItem delitem in DeleteList)
            {
                this.Children.Remove(delitem);
            }

            // Pieces are placed before checkCaption runs, because checkCaption writes into the
            // caption text of the pieces in DisplayList.
            this.DrawPlannerItems(this);
            checkCaption();

            if (ShowToday == true) this.FindAndColorToday(this);


            #region Restore Last Selected
            PlannerItem RestoreItem;
            // An index of -1 means nothing was selected. An index past the end, which happens when
            // the rebuild produced fewer pieces, is skipped.
            if (iLastSelected > -1 && iLastSelected < DisplayList.Count)
            {
                RestoreItem = DisplayList[iLastSelected];
                RestoreItem.GoToSelectedState(true, true);

                foreach (PlannerItem ri in DisplayList)
                {
                    // Every other piece with the same Key is also selected, so an item split
                    // across several week rows shows as selected in all of them.
                    if (RestoreItem.Key == ri.Key & ri != RestoreItem)
                    {
                        ri.GoToSelectedState(true, true);
                    }
                }
            }
            #endregion
            // Clears mouse tracking so that a drag in progress before the rebuild does not
            // continue against the new elements.
            this._trackingMouseMove = false;
            this.isTrackingMouse = false;
            // default(DateTime) means unset. Both dates set gives a range selection, and only the
            // start set gives a single date.
            if (SelectionStartDate != default(DateTime) && SelectionEndDate != default(DateTime))
            {
                SelectDates(SelectionStartDate, SelectionEndDate);
            }
            else if (SelectionStartDate != default(DateTime))
            {
                SelectDate(SelectionStartDate);
            }

            EnableUI();
            StopUpdate();
            // The Refreshed event is raised only once _isLoaded is true.
            if (_isLoaded) OnRefreshed(new EventArgs());

        }


        #region DrawItems

        /// <summary>
        /// Walks the six week rows (x = 0 to 5). For each row it works out the row's date range,
        /// calls SetConflicts for that range, then sizes and positions every piece whose ResPos
        /// equals x. Horizontal geometry always uses a column width of (GetWidth() -
        /// ColWeekNumbersWidth) / numberOfDays. Several placements subtract one pixel per column so
        /// that adjacent pieces do not overlap.
        /// </summary>
        private void DrawPlannerItems(FrameworkElement fe)
        {
            DateTime mStart = this.activeMonth;
            int prevLastDay = 0;
            int add = 0;


            for (int x = 0; x <= 5; x++)
            {
                add = 0;


                // The row start comes from the first cell of row x, whose name is built as
                // "RectangleCELL0X" followed by x, for example "RectangleCELL0X2" for the third
                // row.
                DateTime resStart = CalculateStartOfWeek("RectangleCELL" + "0" + "X" + x, fe);


                var rectEnd = resStart.AddDays(numberOfDays);
                DateTime resEnd = rectEnd.AddHours(-1);

                // For row 0 only, when days before the month are shown and the first cell lies
                // outside the month, a resStart later than StartTime is moved back one month.
                if (x == 0)
                {
                    if (this.ShowDaysBeforeMonth == true && IsFirstCellOutSideMonth() == true)
                    {
                        if (resStart > StartTime)
                            resStart = resStart.AddMonths(-1);
                    }
                }
                else
                {
                    // Year * 12 + Month turns a month into one comparable integer, for example
                    // January 2024 gives 24289 and December 2023 gives 24288. If the month carried
                    // over from the previous row's end is later than resStart's month, add is
                    // raised by one.
                    if (mStart.Year * 12 + mStart.Month > resStart.Year * 12 + resStart.Month)
                    {
                        add++;
                    }
                }

                // If the previous row ended on a day number at or beyond the length of resStart's
                // month, add rises again. Example: a previous row ending on the 31st with resStart
                // in a 30-day month gives 31 >= 30.
                if (prevLastDay >= DateTime.DaysInMonth(resStart.Year, resStart.Month)) add++;

                resStart = resStart.AddMonths(add);

                // The row end is the last hour of the row's final day. With SmallWeekend, six
                // columns cover seven calendar days, so one day is added. Example: a start of
                // Monday 4 Mar 00:00 plus 6 days, minus 1 hour, is Saturday 9 Mar 23:00; plus 1
                // day it becomes Sunday 10 Mar 23:00.
                var nextRowStart = resStart.AddDays(numberOfDays);
                resEnd = nextRowStart.AddHours(-1);
                if (SmallWeekend) resEnd = resEnd.AddDays(1);
                // The end day and end date carry into the next row's month correction above.
                prevLastDay = resEnd.Day;
                mStart = resEnd;

                // Runs before this row's pieces are placed, because the placement code reads their
                // Conflicts and ConflictPos.
                SetConflicts(resStart, resEnd);


                foreach (PlannerItem pi in this.DisplayList)
                {

                    // Pieces with a negative StartPos are never added to the canvas. ApplyTemplate
                    // builds the piece's visual tree from its control template right after it
                    // joins Children.
                    if (pi.ResPos == x && pi.StartPos >= 0)
                    {
                        this.Children.Add(pi);

                        pi.ApplyTemplate();
                        if (pi.Conflicts > 1)
                        {
                            // Overlapping pieces share the cell height below the day header and
                            // are stacked. Example: a cell height of 100 with a 20 header and 2
                            // conflicts gives 80 / 2 - 1 = 39 each.
                            pi.Height = (dayCellHeight - dCanvasHeaderHeight) / pi.Conflicts - 1;


                            // The count starts at 1 and adds every piece in the whole DisplayList,
                            // not only this row, that ends at column 6 or 7. A piece with
                            // ConflictPos 0 that does not end at 6 is then divided further by that
                            // count.
                            int weekendPieceCount = 1;
                            if (SmallWeekend)
                            {

                                foreach (PlannerItem p in DisplayList)
                                {
                                    if (p.EndPos == 6 | p.EndPos == 7)
                                    {
                                        weekendPieceCount++;
                                    }
                                }

                                if (pi.EndPos != 6 & pi.ConflictPos == 0) pi.Height = pi.Height / weekendPieceCount;
                            }

                            // Example: a width of 720, a week-number column of 20 and 7 days give
                            // 100 per column. A piece from StartPos 1 to EndPos 4 gets 3 * 100 - 3
                            // = 297.
                            pi.Width = ((this.GetWidth() - ColWeekNumbersWidth) / this.numberOfDays) * (pi.EndPos - pi.StartPos) - (pi.EndPos - pi.StartPos);


                            // With SmallWeekend an EndPos of 7 lies past the six columns, so the
                            // width is measured to EndPos - 1 without the per-column pixel
                            // reduction.
                            if (SmallWeekend & pi.EndPos == 7)
                                pi.Width = ((this.GetWidth() - ColWeekNumbersWidth) / this.numberOfDays) * (pi.EndPos - 1 - pi.StartPos);

                            // The left edge matches the width rule's one pixel per column. With
                            // the numbers above and StartPos 2, it is 20 + 200 + 1.5 - 2 = 219.5.
                            double canvasLeft = ColWeekNumbersWidth + ((this.GetWidth() - ColWeekNumbersWidth) / this.numberOfDays) * pi.StartPos + 1.5 - pi.StartPos;
                            // The top is the row offset, plus the height of the stacked conflicts
                            // above, plus all header heights, plus 2, minus 2 pixels per row.
                            double canvasTop = dRowHeight * pi.ResPos + pi.ConflictPos * pi.Height + HeaderHeight + DayNamesHeight + dCanvasHeaderHeight + 2 - pi.ResPos * 2;


                            pi.Margin = new Thickness(canvasLeft, canvasTop, 0, 0);


                            // & binds tighter than |, so this reads as SmallWeekend and an EndPos
                            // of 6, or SmallWeekend and an EndPos of 7.
                            if (SmallWeekend & pi.EndPos == 6 | SmallWeekend & pi.EndPos == 7)
                            {
                                // Counts the pieces that share pi's Key. dMaxEnd takes the EndTime
                                // of the last piece, in list order, that ends after pi; if there
                                // is none it stays at pi.EndTime.
                                int n = 0;
                                DateTime dMaxEnd = pi.EndTime;
                                foreach (PlannerItem p in DisplayList)
                                {
                                    if (p.Key == pi.Key)
                                    {
                                        if (p.EndTime > pi.EndTime) dMaxEnd = p.EndTime;
                                        n++;
                                    }
                                }

                                // A lone piece is shortened: by 5 when it is first in the stack,
                                // otherwise halved minus 2. Its top is then recomputed from the
                                // new height, without the per-row 2-pixel correction.
                                if (n == 1)
                                {
                                    if (pi.ConflictPos == 0)
                                        pi.Height = pi.Height - 5;
                                    else
                                        pi.Height = pi.Height / 2 - 2;

                                    double canvasTop2 = dRowHeight * pi.ResPos + pi.ConflictPos * pi.Height + HeaderHeight + DayNamesHeight + dCanvasHeaderHeight + 2;

                                    pi.Margin = new Thickness(canvasLeft, canvasTop2, 0, 0);
                                }
                                else
                                {
                                    // The iteration runs over a copy of DisplayList. Pieces of the
                                    // same item that do not end at dMaxEnd are reset to the full
                                    // conflict-stack height.
                                    PlannerItemList pil = new PlannerItemList();
                                    foreach (PlannerItem p in DisplayList)
                                    {
                                        pil.Add(p);
                                    }

                                    foreach (PlannerItem p in pil)
                                    {
                                        if (p.Key == pi.Key)
                                        {
                                            if (p.EndTime != dMaxEnd)
                                            {
                                                int pos = DisplayList.IndexOf(p);
                                                PlannerItem pitem = DisplayList[pos];

                                                pitem.Height = (this.dayCellHeight - dCanvasHeaderHeight) / pi.Conflicts - 1;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // With no conflict the piece fills the cell below the day header, less
                            // 2 pixels.
                            pi.Height = this.dayCellHeight - dCanvasHeaderHeight - 2;


                            pi.Width = ((this.GetWidth() - ColWeekNumbersWidth) / this.numberOfDays) * (pi.EndPos - pi.StartPos) - (pi.EndPos - pi.StartPos);
                            // When days after the month are hidden, a piece whose start day number
                            // equals the last day of the month is clipped to one column. Only Day
                            // is compared, not month or year.
                            if (ShowDaysAfterMonth == false & pi.StartTime.Day == this.CalculateDate(lastDayOfMonthID, this).Day)
                            {
                                pi.Width = ((this.GetWidth() - ColWeekNumbersWidth) / this.numberOfDays);
                            }



                            if (SmallWeekend & pi.EndPos == 7)
                                pi.Width = ((this.GetWidth() - ColWeekNumbersWidth) / this.numberOfDays) * (pi.EndPos - 1 - pi.StartPos);

                            double canvasLeft = ColWeekNumbersWidth + ((this.GetWidth() - ColWeekNumbersWidth) / this.numberOfDays) * pi.StartPos + 1.5 - pi.StartPos;
                            double canvasTop = dRowHeight * pi.ResPos + pi.ConflictPos * pi.Height + HeaderHeight + DayNamesHeight + dCanvasHeaderHeight + 2 - pi.ResPos * 2;


                            pi.Margin = new Thickness(canvasLeft, canvasTop, 0, 0);

                            // With SmallWeekend, a piece covering only the final slot (StartPos 6,
                            // EndPos 7) is placed in column index 5, in the lower half of the row.
                            // Its height is half the normal height less half the header, and its
                            // width is one full column.
                            if (SmallWeekend & pi.EndPos == 7 & pi.StartPos == 6)
                            {
                                double xleft = ColWeekNumbersWidth + ((this.GetWidth() - ColWeekNumbersWidth) / this.numberOfDays) * 5;
                                double xtop = dRowHeight * pi.ResPos + HeaderHeight + DayNamesHeight + dCanvasHeaderHeight + 2 + dRowHeight / 2;
                                pi.Height = pi.Height / 2 - dCanvasHeaderHeight / 2;


                                pi.Margin = new Thickness(xleft, xtop, 0, 0);

                                pi.Width = ((this.GetWidth() - ColWeekNumbersWidth) / this.numberOfDays) * (pi.EndPos - pi.StartPos);
                            }



                            // A lone piece ending at column 6 takes the upper half of the shared
                            // weekend cell. If the item has several pieces, the one ending at
                            // dMaxEnd is halved and the rest get the full cell height below the
                            // header.
                            if (SmallWeekend & pi.EndPos == 6)
                            {
                                int n = 0;
                                DateTime dMaxEnd = pi.EndTime;
                                foreach (PlannerItem p in DisplayList)
                                {
                                    if (p.Key == pi.Key)
                                    {
                                        if (p.EndTime > pi.EndTime) dMaxEnd = p.EndTime;
                                        n++;
                                    }
                                }

                                if (n == 1)
                                {
                                    pi.Height = pi.Height / 2 - dCanvasHeaderHeight / 2;
                                }
                                else
                                {
                                    PlannerItemList pil = new PlannerItemList();
                                    foreach (PlannerItem p in DisplayList)
                                    {
                                        pil.Add(p);
                                    }

                                    foreach (PlannerItem p in pil)
                                    {
                                        if (p.Key == pi.Key)
                                        {
                                            if (p.EndTime == dMaxEnd)
                                            {
                                                int pos = DisplayList.IndexOf(p);
                                                PlannerItem pitem = DisplayList[pos];
                                                pitem.Height = pi.Height / 2 - dCanvasHeaderHeight / 2;

                                            }
                                            else
                                            {
                                                int pos = DisplayList.IndexOf(p);
                                                PlannerItem pitem = DisplayList[pos];
                                                pitem.Height = dayCellHeight - dCanvasHeaderHeight;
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

        #endregion

        #endregion

        #region Private Methods


        #region PrivateMethods_Display
        /// <summary>
        /// For each item whose caption type is Time or TimeText, every display piece with the same
        /// Key gets the start and end formatted with DisplayFormat. TimeText also appends non-empty
        /// caption text. Example: with "HH:mm", 09:00 to 10:30 and the text "Review", the caption
        /// is "09:00 - 10:30 Review".
        /// </summary>
        public void checkCaption()
        {
            foreach (PlannerItem item in Items)
            {
                if (item.CaptionType == PlannerItem.CaptionTypes.Time | item.CaptionType == PlannerItem.CaptionTypes.TimeText)
                {
                    foreach (PlannerItem di in DisplayList)
                    {
                        if (item.Key == di.Key)
                        {
                            di.GetCaptionText().Text = item.StartTime.ToString(DisplayFormat) + " - " + item.EndTime.ToString(DisplayFormat);
                            if (item.CaptionType == PlannerItem.CaptionTypes.TimeText && item.CaptionText.Length > 0) di.GetCaptionText().Text = di.GetCaptionText().Text + " " + item.CaptionText;
                        }
                    }
                }
            }
        }

        #region Animation

        /// <summary>
        /// After the user confirms, the element is scaled from full size to nothing on both axes,
        /// replacing its RenderTransform. If the user declines, nothing changes. The item is
        /// removed only in the Completed handler, once the animation has finished.
        /// </summary>
        private void DeleteAnimation(UIElement el)
        {
            if (ShowMessageBox("Are you sure you want to delete this item?") == true)
            {

                #region Code to add ScaleTransform and do Storyboard animations

                // Create the transformation object.
                ScaleTransform itemTransform = new ScaleTransform();

                // Create a transform group to hold the scale transform.
                TransformGroup itemTransformGroup = new TransformGroup();
                itemTransformGroup.Children.Add(itemTransform);

                // Set the RenderTransform property of the object to
                // the setup transform groups.
                el.RenderTransform = itemTransformGroup;

                // Create a storyboard to apply an animation to the transform.
                Storyboard myStoryboard = new Storyboard();

                // The handler is attached before Begin, so it runs after the storyboard finishes.
                myStoryboard.Completed += new EventHandler(rectangleScale_Completed);
                myStoryboard.Duration = new TimeSpan(0, 0, 1);
                // Create an animation to resize the x-axis
                DoubleAnimation AnimationWidth = new DoubleAnimation();
                AnimationWidth.BeginTime = new TimeSpan(0, 0, 0);
                AnimationWidth.Duration = new TimeSpan(0, 0, 1);
                AnimationWidth.From = 1;
                AnimationWidth.To = 0;

                // Set the animation to target the ScaleX property.
                Storyboard.SetTarget(AnimationWidth, el);
                // Index [0] in the path addresses the ScaleTransform added as the group's only
                // child just above.
                Storyboard.SetTargetProperty(
                    AnimationWidth,
                    new PropertyPath("(UIElement.RenderTransform)" +
                        ".(TransformGroup.Children)[0]" +
                        ".(ScaleTransform.ScaleX)"));

                // Add the animation to the storyboard.
                myStoryboard.Children.Add(AnimationWidth);

                // Create an animation to resize the y-axis
                DoubleAnimation AnimationHeight = new DoubleAnimation();
                AnimationHeight.BeginTime = new TimeSpan(0, 0, 0);
                AnimationHeight.Duration = new TimeSpan(0, 0, 1);
                AnimationHeight.From = 1;
                AnimationHeight.To = 0;

                // Set the animation to target the ScaleY property.
                Storyboard.SetTarget(AnimationHeight, el);
                Storyboard.SetTargetProperty(
                    AnimationHeight,
                    new PropertyPath("(UIElement.RenderTransform)" +
                        ".(TransformGroup.Children)[0]" +
                        ".(ScaleTransform.ScaleY)"));

                // Add the animation to the storyboard.
                myStoryboard.Children.Add(AnimationHeight);


                // Set up the animation speed.
                myStoryboard.SpeedRatio = 4;

                // Begin the storyboard.
                myStoryboard.Begin();

                #endregion
            }


        }
        /// <summary>
        /// Requires _selectedIndexDL to index the piece being deleted. The matching Items entry is
        /// found by Key, and the last match wins. The raised event carries that Items entry, not
        /// the display piece.
        /// </summary>
        private void rectangleScale_Completed(object sender, EventArgs e)
        {
            PlannerItem pitem = DisplayList[_selectedIndexDL];
            foreach (PlannerItem di in Items)
            {
                if (di.Key == pitem.Key)
                {
                    pitem = di;
                }
            }
            // The selection is cleared before Refresh, so the restore step in Refresh does not
            // reselect whatever now sits at the old index.
            _selectedIndexDL = -1;
            this.Items.Remove(pitem);
            OnItemDeleted(new MonthPlannerItemEventArgs(pitem));
            this.Refresh();
        }

        /// <summary>
        /// When startEdit is true, the element's Canvas position is saved and moved so that a
        /// DetailEditWidth by DetailEditHeight box fits inside the viewport clip, offset by the
        /// scroll values. Width and Height then animate from their current values to the editor
        /// size. When startEdit is false, the saved position is restored and the size animates from
        /// the editor size to newWidth and newHeight. Ending an edit therefore relies on the
        /// position stored by an earlier start call.
        /// </summary>
        private void EditAnimation(UIElement el, bool startEdit, double newWidth, double newHeight)
        {
            double orWidth = (double)el.GetValue(WidthProperty);
            double orHeight = (double)el.GetValue(HeightProperty);
            FrameworkElement FEl = el as FrameworkElement;
            if (startEdit == true)
            {
                FrameworkElement fe = (FrameworkElement)this.FindName(Name + "ViewPort");
                double posY = double.Parse(FEl.GetValue(Canvas.TopProperty).ToString());
                double posX = double.Parse(FEl.GetValue(Canvas.LeftProperty).ToString());
                originalTop = posY;
                originalLeft = posX;
                // The visible area's far edges are the clip bounds plus the scroll offsets.
                double AvailableSlotHeight = fe.Clip.Bounds.Height + fe.Clip.Bounds.Top + ScrollVertical;
                double AvailableSlotWidth = fe.Clip.Bounds.Width + fe.Clip.Bounds.Left + ScrollHorizontal;
                // The far edge is clamped first and the near edge second, so the near edge wins
                // when the editor is larger than the visible area. Example: a clip top of 0 and
                // height of 400 with no scroll, a DetailEditHeight of 150 and a posY of 300 gives
                // 450 > 400, so posY becomes 250.
                if (posY + DetailEditHeight > AvailableSlotHeight) posY = AvailableSlotHeight - DetailEditHeight;
                if (posX + DetailEditWidth > AvailableSlotWidth) posX = AvailableSlotWidth - DetailEditWidth;

                if (posY < ScrollVertical + fe.Clip.Bounds.Top) posY = ScrollVertical + fe.Clip.Bounds.Top;
                if (posX < ScrollHorizontal + fe.Clip.Bounds.Left) posX = ScrollHorizontal + fe.Clip.Bounds.Left;

                // A final floor keeps the position from going negative.
                if (posY < 0) posY = 0;
                if (posX < 0) posX = 0;

                FEl.SetValue(Canvas.TopProperty, posY);
                FEl.SetValue(Canvas.LeftProperty, posX);
            }
            else
            {
                FEl.SetValue(Canvas.TopProperty, originalTop);
                FEl.SetValue(Canvas.LeftProperty, originalLeft);
            }

            // Create the transformation object.
            TranslateTransform itemTransform = new TranslateTransform();

            // Create a transform group to hold the translate transform.
            TransformGroup itemTransformGroup = new TransformGroup();
            itemTransformGroup.Children.Add(itemTransform);

            // Set the RenderTransform property of the object to
            // the setup transform groups.
            el.RenderTransform = itemTransformGroup;

            // Create a storyboard to apply an animation to the transform.
            Storyboard myStoryboard = new Storyboard();
            myStoryboard.Duration = new TimeSpan(0, 0, 1);
            // Create an animation to resize the x-axis
            DoubleAnimation AnimationWidth = new DoubleAnimation();
            AnimationWidth.BeginTime = new TimeSpan(0, 0, 0);
            AnimationWidth.Duration = new TimeSpan(0, 0, 1);


            // The width animates toward the editor size when the edit starts and toward the
            // caller's newWidth when it ends. The height animation below follows the same rule.
            if (startEdit == true)
            {
                AnimationWidth.From = orWidth;
                AnimationWidth.To = DetailEditWidth;
            }
            else
            {
                AnimationWidth.From = DetailEditWidth;
                AnimationWidth.To = newWidth;
            }




            // Set the animation to target the Width property.
            Storyboard.SetTarget(AnimationWidth, el);
            Storyboard.SetTargetProperty(
                AnimationWidth,
                new PropertyPath("(FrameworkElement.Width)"));

            // Add the animation to the storyboard.
            myStoryboard.Children.Add(AnimationWidth);

            // Create an animation to resize the y-axis
            DoubleAnimation AnimationHeight = new DoubleAnimation();
            AnimationHeight.BeginTime = new TimeSpan(0, 0, 0);
            AnimationHeight.Duration = new TimeSpan(0, 0, 1);
            if (startEdit == true)
            {
                AnimationHeight.From = orHeight;
                AnimationHeight.To = DetailEditHeight;
            }
            else
            {
                AnimationHeight.From = DetailEditHeight;
                AnimationHeight.To = newHeight;
            }


            // Set the animation to target the Height property.
            Storyboard.SetTarget(AnimationHeight, el);
            Storyboard.SetTargetProperty(
                AnimationHeight,
                new PropertyPath("(FrameworkElement.Height)"));

            // Add the animation to the storyboard.
            myStoryboard.Children.Add(AnimationHeight);


            // Set up the animation speed.
            myStoryboard.SpeedRatio = 4;

            // Begin the storyboard.
            myStoryboard.Begin();
        }

        #endregion
        #endregion

        #region Drag & Drop Hints
        /// <summary>
        /// Resets the cell colors, then maps the start and end dates to cell IDs. With
        /// SmallWeekend, Sunday shares Saturday's cell, so a Sunday date is moved back one day
        /// before mapping. If either date maps to an empty ID, which means it has no cell, no range
        /// is highlighted.
        /// </summary>
        private void ApplyDragHinting(DateTime startTime, DateTime endTime)
        {
            RecolorRectangles(this);
            string startRID = CalculateRectangleIDFromDate(startTime);
            string endRID = CalculateRectangleIDFromDate(endTime);
            if (SmallWeekend & startTime.DayOfWeek == System.DayOfWeek.Sunday) startTime = startTime.AddDays(-1);
            startRID = CalculateRectangleIDFromDate(startTime);
            if (SmallWeekend & endTime.DayOfWeek == System.DayOfWeek.Sunday) endTime = endTime.AddDays(-1);
            endRID = CalculateRectangleIDFromDate(endTime);
            if (startRID != "" & endRID != "")
            {
                SelectStartEnd(startRID, endRID);
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
