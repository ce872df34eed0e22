/*
 * Finishes mouse gestures on the month planner's item pieces and drives the opening and closing of
 * item editors. On left-button release, pi_MouseLeftButtonUp hit-tests the pointer and reads cell
 * names from hitElements through GetShortName. It turns a cell into a date with GetCellDate,
 * writes new start and end times to the Items entry that shares the released piece's Key, and
 * raises ItemMoved or ItemSized. Which work runs depends on the shared flags IsMovePending,
 * isResizingStart, isResizingEnd and IsEditRequested. Opening an editor needs editDisplayIndex and
 * EditIndex set before DoEditMouseDown runs, and EndEditing uses both and then resets them to -1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace LannoVo
{
    public partial class MonthPlanner : Canvas, IPlanner
    {
        #region constructors
        #endregion

        #region events
         /// <summary>
         /// Runs up to four independent blocks in order: a pending move, a resize from the start, a
         /// resize from the end, then an edit request. They are separate ifs, so one release can
         /// pass through several of them unless a return inside the move block leaves the handler
         /// first. Display pieces (DisplayList) and item entries (Items) are matched by Key
         /// throughout.
         /// </summary>
         private void pi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //mouse up, means either move or resize are stopped
            FrameworkElement selFE = sender as FrameworkElement;
           
            selFE.ReleaseMouseCapture();

            // Cleared before any block runs, so the edit block's !IsPressed test holds on every
            // release that reaches it.
            IsPressed = false;
            IsDragging = false;

            // The move block clears IsMovePending on entry, which also lets a set IsEditRequested
            // open the editor at the end of this handler.
            if (IsMovePending)
            {
                IsMovePending = false;
                if (selFE != null)
                {
                    PlannerItem selItem = (PlannerItem)selFE;
                    selFE.ReleaseMouseCapture();
                    // Once the drag ends, the piece gets full opacity back and is raised to ZIndex
                    // 10.
                    selFE.Opacity = 1;
                    selFE.SetValue(Canvas.ZIndexProperty, 10);

                    IsPressed = false;

                    // The cell names under the pointer are read from hitElements after this hit
                    // test, so it must run before both loops below.
                    HitTestAt(e.GetPosition(positionReference));

                    // foundItem is settled over all hit elements before the second loop, so every
                    // element in that loop sees the same value: true if any short name holds both
                    // X0X and X1X.
                    bool foundItem = false;

                    foreach (UIElement selE in hitElements)
                    {
                        string selD = GetShortName(selE as FrameworkElement);
                        if (selD.Contains("X0X") && selD.Contains("X1X"))
                        {
                            foundItem = true;
                        }
                    }


                    //find source
                    foreach (UIElement selE in hitElements)
                    {
                        string selD = GetShortName(selE as FrameworkElement);
                        // The dragged piece's Canvas offsets are zeroed, and the loop below zeroes
                        // those of every other piece that shares its Key. All pieces of a
                        // multi-piece item therefore lose their drag offsets before the item's
                        // times change.
                        selFE.SetValue(Canvas.TopProperty, 0.0);
                        selFE.SetValue(Canvas.LeftProperty, 0.0);

                        //reset the other items
                        foreach (PlannerItem pi in this.DisplayList)
                        {
                            if (pi.Key == selItem.Key && pi != selItem)
                            {
                                pi.SetValue(Canvas.TopProperty, 0.0);
                                pi.SetValue(Canvas.LeftProperty, 0.0);
                                pi.Opacity = 1;
                            }
                        }

                        // First drop case: some hit element had X0X and X1X, and this one has X2X
                        // and X1X. The item keeps its time of day and its full span and takes the
                        // cell's date.
                        if (foundItem && selD.Contains("X2X") && selD.Contains("X1X"))
                        {
                            BeginUpdate();
                            Rectangle selRec = (Rectangle)selFE.FindName(this.Name + selD);

                            // anchorDate is written back after GetCellDate, so whatever
                            // SetMonthFromCell or GetCellDate leave in it does not outlast this
                            // drop.
                            DateTime selLastTime = this.anchorDate;

                            if (selRec != null)
                            {
                                SetMonthFromCell(selRec);
                            }


                            DateTime newDate = GetCellDate(selD, this);
                            // DayOffset is taken off the cell's date here; the IsMoveMode path
                            // below adds it back when it places the end.
                            newDate = newDate.AddDays(-DayOffset);
                            // The control's Name is replaced with X, the first 13 characters are
                            // dropped, and the rest is split on X. When the third field equals
                            // "1.5", the drop date is one day later.
                            selD = selD.Replace(Name, "X");

                            string[] vars = selD.Substring(13, selD.Length - 13).Split('X');
                            if (vars[2].Equals("1.5"))
                            {
                                //adjust
                                newDate = newDate.AddDays(1);
                            }

                            //now figure out the widths
                            anchorDate = selLastTime;

                            // The span runs from the earliest start to the latest end among
                            // DisplayList pieces with this Key. For pieces from Mar 28 09:00 to
                            // Mar 31 23:59 and from Apr 1 00:00 to Apr 2 10:00, maxDuration is 5
                            // days 1 hour.
                            DateTime endTime = selItem.EndTime;
                            DateTime startTime = selItem.StartTime;
                            PlannerItemList pil = new PlannerItemList(this);
                            foreach (PlannerItem pi in this.DisplayList)
                            {
                                if (selItem.Key == pi.Key)
                                {
                                    pil.Add(pi);

                                    if (pi.StartTime < startTime)
                                    {
                                        startTime = pi.StartTime;
                                    }
                                    if (pi.EndTime > endTime)
                                    {
                                        endTime = pi.EndTime;
                                    }

                                }
                            }

                            TimeSpan maxDuration = endTime - startTime;

                            PlannerItem origItem = null;

                            //find the actual item
                            foreach (PlannerItem pi in this.Items)
                            {
                                if (pi.Key == selItem.Key)
                                {
                                    origItem = pi;
                                }
                            }

                            // The loop above has no break, so origItem is the last Items entry
                            // with this Key, and indx is its position.
                            int indx = this.Items.IndexOf(origItem);

                            //now update the item
                            PlannerItem selItemPosition = Items[indx];

                            // The date comes from the drop and the time of day from the old start.
                            // An item starting 09:30 on the 3rd and dropped on the 12th starts
                            // 09:30 on the 12th and ends maxDuration later.
                            selItemPosition.StartTime = new DateTime(newDate.Year, newDate.Month, newDate.Day, selItemPosition.StartTime.Hour, selItemPosition.StartTime.Minute, selItemPosition.StartTime.Second, selItemPosition.StartTime.Millisecond);
                            selItemPosition.EndTime = selItemPosition.StartTime.Add(maxDuration);

                            // The event carries the Items entry, not the released display piece.
                            this.RaiseItemMoved(new MonthPlannerItemEventArgs(selItemPosition));

                            EndUpdate();
                            
                        }
                        else if (selD.Contains("X1X") && !foundItem)
                        {
                            string selN = (string)selFE.GetValue(FrameworkElement.NameProperty);
                            
                          if(selN.Contains("dragitem"))
                          {
                              BeginUpdate();
                              string selNewD = selD.Replace(Name, Name);
                              // The cell is looked up first with the control's Name as a prefix,
                              // then without it if that finds nothing. When neither lookup finds
                              // it, SetMonthFromCell is skipped, but GetCellDate still reads the
                              // date from the name.
                              Rectangle selNewRec = (Rectangle)selFE.FindName(Name + selNewD);

                              // lastTime is written back to anchorDate only on the !IsMoveMode
                              // path.
                              DateTime lastTime = this.anchorDate;

                              if (selNewRec == null)
                              {
                                  selNewRec = (Rectangle)selFE.FindName(selNewD);
                              }
                              if (selNewRec != null)
                              {
                                  SetMonthFromCell(selNewRec);
                              }


                              DateTime newDate = GetCellDate(selD, this);
                              newDate = newDate.AddDays(-DayOffset);

                              //now figure out the widths

                              PlannerItem selPiToMove = null;
                              // Without IsMoveMode the item keeps its start time of day, as in the
                              // first case. With it, the item is placed so that it ends on the
                              // drop date.
                              if (!this.IsMoveMode)
                              {
                                  this.anchorDate = lastTime;
                                  DateTime endTime = selItem.EndTime;
                                  DateTime startTime = selItem.StartTime;
                                  PlannerItemList pil = new PlannerItemList(this);
                                  // The span covers DisplayList pieces with this Key, from the
                                  // earliest start to the latest end.
                                  foreach (PlannerItem pi in this.DisplayList)
                                  {
                                      if (selItem.Key == pi.Key)
                                      {
                                          pil.Add(pi);

                                          if (pi.StartTime < startTime)
                                          {
                                              startTime = pi.StartTime;
                                          }
                                          if (pi.EndTime > endTime)
                                          {
                                              endTime = pi.EndTime;
                                          }

                                      }
                                  }



                                  //find the actual item
                                  foreach (PlannerItem pi in this.Items)
                                  {
                                      if (pi.Key == selItem.Key)
                                      {
                                          selPiToMove = pi;
                                      }
                                  }

                                  // If no Items entry has this Key, the handler returns here, so
                                  // the resize and edit blocks do not run for this release.
                                  if (selPiToMove != null)
                                  {
                                      //if the move is so far that we get a new high enddate, we increase the enddate to output the correct span
                                      if (selPiToMove.EndTime > endTime)
                                      {
                                          endTime = selPiToMove.EndTime;
                                      }
                                  }
                                  else
                                  {
                                      return;
                                  }
                                  TimeSpan maxDuration = endTime - startTime;

                                  double days = 0;
                                  if (selPiToMove.StartTime != selPiToMove.EndTime)
                                  {
                                      // This is a difference of calendar dates. An item from the
                                      // 3rd to the 5th gives 2, also across a month end, and an
                                      // item starting and ending at the same instant gives 0.
                                      days = (selPiToMove.EndTime.Date - selPiToMove.StartTime.Date).Days;
                                  }

                                  //now update the item
                                  int indx = this.Items.IndexOf(selPiToMove);
                                  PlannerItem selItemPosition = Items[indx];

                                  // Same rule as the first case: the new date, the old time of
                                  // day, and an end at start plus maxDuration.
                                  selItemPosition.StartTime = new DateTime(newDate.Year, newDate.Month, newDate.Day, selItemPosition.StartTime.Hour, selItemPosition.StartTime.Minute, selItemPosition.StartTime.Second, selItemPosition.StartTime.Millisecond);
                                  selItemPosition.EndTime = selItemPosition.StartTime.Add(maxDuration);

                                  #region recurrency
                                  // For a recurring item (non-empty Recurrency), both recurrence
                                  // starts take the new start and RecurrencyEndTimeFirst takes the
                                  // new end. RecurrencyEndTime moves later by days, the item's own
                                  // length counted before the move: for a two-day item, a
                                  // RecurrencyEndTime on the 20th becomes the 22nd.
                                  if (selItemPosition.Recurrency.Length > 0)
                                  {
                                      selItemPosition.RecurrencyStartTime = selItemPosition.StartTime;
                                      selItemPosition.RecurrencyStartTimeFirst = selItemPosition.StartTime;
                                      selItemPosition.RecurrencyEndTime = selItemPosition.RecurrencyEndTime.AddDays(days);
                                      selItemPosition.RecurrencyEndTimeFirst = selItemPosition.EndTime;
                                  }

                                  // Raised whether or not the item recurs; the if above only
                                  // guards the recurrence fields.
                                  this.RaiseItemMoved(new MonthPlannerItemEventArgs(selItemPosition));
                                  #endregion
                              }
                              else
                              {
                            
                                // In move mode the span is taken over Items entries with this Key
                                // instead of over display pieces.
                                DateTime endTime = selItem.EndTime;
                                DateTime startTime = selItem.StartTime;
                                PlannerItemList pil = new PlannerItemList(this);
                                foreach (PlannerItem pi in this.Items)
                                {
                                    if (selItem.Key == pi.Key)
                                    {
                                        pil.Add(pi);

                                        if (pi.StartTime < startTime)
                                        {
                                            startTime = pi.StartTime;
                                        }
                                        if (pi.EndTime > endTime)
                                        {
                                            endTime = pi.EndTime;
                                        }

                                    }
                                }

                                TimeSpan maxDuration = endTime - startTime;

                                //find the actual item
                                foreach (PlannerItem pi in this.Items)
                                {
                                    if (pi.Key == selItem.Key)
                                    {
                                        selPiToMove = pi;
                                    }
                                }

                                int indx = this.Items.IndexOf(selPiToMove);

                                // DayOffset is added back, the item ends at that date, and its
                                // start is maxDuration earlier; the old time of day is not kept.
                                // With DayOffset 0, a drop date of the 15th 00:00 and a 2-day span
                                // give the 13th 00:00 to the 15th 00:00.
                                selPiToMove.StartTime = newDate.Add(-maxDuration).AddDays(DayOffset);
                                selPiToMove.EndTime = newDate.AddDays(DayOffset);

                                //now update the item
                                PlannerItem selItemPosition = Items[indx];
                                selItemPosition.StartTime = newDate.Add(-maxDuration).AddDays(DayOffset);
                                selItemPosition.EndTime = newDate.AddDays(DayOffset);

                                this.RaiseItemMoved(new MonthPlannerItemEventArgs(selItemPosition));
                                
                                // Move mode lasts for one drop; the next drop keeps the time of
                                // day again.
                                IsMoveMode = false;
                                
                            }

                              EndUpdate();
                          }
                        }

                        // Checked after this element has been handled. A "totalX" name ends the
                        // whole handler, skipping the remaining hit elements and the resize and
                        // edit blocks.
                        if (selD.Contains("totalX"))
                        {
                            return;
                        }
                        
                       }
                }
            }

            //resize from the start
            if (isResizingStart)
            {
                // Resize from the start: a drop on a cell whose name holds "totalX" sets a new
                // start. Otherwise the fallback below writes the piece's own start back to the
                // item.
                isResizingStart = false;
                PlannerItem selItem = (PlannerItem)selFE;

                // After the resize drag, ZIndex returns to 0 and opacity to 1.
                selItem.SetValue(Canvas.ZIndexProperty, 0);
                selItem.Opacity = 1;

                selFE.ReleaseMouseCapture();

                this.HitTestAt(e.GetPosition(positionReference));

                bool didResize = false;

                foreach (UIElement selE in hitElements)
                {
                    string selD = GetShortName(selE as FrameworkElement);
                    if (selD.Contains("totalX"))
                    {
                        string selN = (string)selItem.GetValue(FrameworkElement.NameProperty);

                        if (selN.Contains("dragitem"))
                        {
                            BeginUpdate();

                            Rectangle selRec = (Rectangle)selFE.FindName(Name + selD);
                            if (selRec != null)
                            {
                                SetMonthFromCell(selRec);
                            }

                            // Unlike the move cases, DayOffset is not subtracted here.
                            DateTime newDate = GetCellDate(selD, this);

                            // endTime ends up as the latest end among Items entries with this Key,
                            // starting from the piece's own end.
                            DateTime endTime = selItem.EndTime;
                            DateTime startTime = selItem.StartTime;
                            PlannerItemList pil = new PlannerItemList(this);
                            foreach (PlannerItem pi in this.Items)
                            {
                                if (selItem.Key == pi.Key)
                                {
                                    pil.Add(pi);

                                    if (pi.StartTime < startTime)
                                    {
                                        startTime = pi.StartTime;
                                    }
                                    if (pi.EndTime > endTime)
                                    {
                                        endTime = pi.EndTime;
                                    }
                                }
                            }

                            TimeSpan maxDuration = endTime - startTime;

                            //find the actual item
                            PlannerItem origItem = null;
                            foreach (PlannerItem pi in this.Items)
                            {
                                if (pi.Key == selItem.Key)
                                {
                                    origItem = pi;
                                }
                            }

                            // The start moves only when the drop date is not after the item's end.
                            // For an item from the 10th to the 14th, a drop on the 12th sets the
                            // start to the 12th, and a drop on the 16th leaves it unchanged.
                            if (newDate <= origItem.EndTime)
                            {
                                origItem.StartTime = newDate;
                            }

                            int indx = this.Items.IndexOf(origItem);
                            origItem.EndTime = endTime;

                            //now update the item
                            PlannerItem selItemPosition = Items[indx];

                            // onSingleItem is true when the drop date is not after the entry's
                            // end. maxDuration is then replaced by origPosition minus the new
                            // start, and the recurrence branch below uses that value.
                            DateTime origPosition = selItemPosition.StartTime;

                            bool onSingleItem = false;
                            if (newDate <= selItemPosition.EndTime)
                            {
                                onSingleItem = true;
                                selItemPosition.StartTime = newDate;
                                maxDuration = origPosition - selItemPosition.StartTime;
                            }

                            #region recurrency
                            if (selItemPosition.Recurrency.Length > 0 && onSingleItem)
                            {
                                // pis ends as the last Items entry with this Key that starts
                                // before the new start, or as the piece itself when none does.
                                PlannerItem pis = selItem;

                                //recurring item, so manage it
                                foreach (PlannerItem pi in this.Items)
                                {
                                    if (pi.Key == selItem.Key && pi.StartTime < selItemPosition.StartTime)
                                    {
                                        pis = pi;
                                    }
                                }

                                // When the start moved later, the recurrence start shifts by the
                                // day-of-month difference: origPosition on the 5th and a new start
                                // on the 8th give 3 days. Day-of-month values are subtracted, so
                                // moving from the 30th to the 2nd gives -28.
                                if (selItemPosition.StartTime > pis.StartTime && origPosition < selItemPosition.StartTime)
                                {
                                    int daysDiff = selItemPosition.StartTime.Day - origPosition.Day;
                                    selItemPosition.RecurrencyStartTime = pis.StartTime.AddDays(daysDiff);
                                    selItemPosition.RecurrencyStartTimeFirst = pis.StartTime.AddDays(daysDiff);
                                }
                                else
                                {
                                    // Otherwise the recurrence start moves back by the whole days
                                    // in maxDuration.
                                    selItemPosition.RecurrencyStartTime = pis.StartTime.AddDays(maxDuration.Days * -1);
                                    selItemPosition.RecurrencyStartTimeFirst = pis.StartTime.AddDays(maxDuration.Days * -1);
                                }
                            }
                            else
                            {
                                // A non-recurring item, or a drop after the end, gets the latest
                                // end among its Items entries.
                                selItemPosition.EndTime = endTime;
                            }
                            #endregion

                            this.RaiseItemSized(new MonthPlannerItemEventArgs(selItemPosition));

                            // After a resize, selectedIndex holds an Items position.
                            selectedIndex = indx;

                            // Set so that the fallback positioning below is skipped.
                            didResize = true;

                            EndUpdate();
                        }
                    }
                }

                //if we haven't done anything special do a normal positioning
                if(!didResize)
                {
                    // Fallback when no "totalX" cell was hit for a "dragitem" piece. The item
                    // takes the released piece's start and the latest end among its Items entries,
                    // and ItemSized is raised.
                    BeginUpdate();

                    PlannerItemList pil = new PlannerItemList(this);


                    DateTime endTime = selItem.EndTime;

                    //get endtime of all the items
                    foreach (PlannerItem pi in this.Items)
                    {
                        if (selItem.Key == pi.Key)
                        {
                            pil.Add(pi);

                            if (pi.EndTime > endTime)
                            {
                                endTime = pi.EndTime;
                            }
                        }
                    }

                    PlannerItem origItem = null;

                    //find the actual item
                    foreach (PlannerItem pi in this.Items)
                    {
                        if (pi.Key == selItem.Key)
                        {
                            origItem = pi;
                        }
                    }

                    origItem.StartTime = selItem.StartTime;
                    origItem.EndTime = endTime;

                    //now update the item
                    PlannerItem selItemPosition = origItem;

                    selItemPosition.StartTime = selItem.StartTime;
                    selItemPosition.EndTime = endTime;

                    this.RaiseItemSized(new MonthPlannerItemEventArgs(selItemPosition));

                    EndUpdate();

                }
            }


            //resize from the other side
            if (isResizingEnd)
            {
                // Resize from the end, built like the start resize: a "totalX" cell sets a new
                // end, and otherwise the fallback spans the earliest start to the latest end.
                isResizingEnd = false;
                PlannerItem selItem = (PlannerItem)selFE;
                selItem.SetValue(Canvas.ZIndexProperty, 0);
                selItem.Opacity = 1;

                selFE.ReleaseMouseCapture();

                this.HitTestAt(e.GetPosition(positionReference));

                //find source
                bool foundItem2 = false;

                foreach (UIElement selE in hitElements)
                {
                    string selD = GetShortName(selE as FrameworkElement);
                    if (selD.Contains("totalX"))
                    {
                        string selN = (string)selItem.GetValue(FrameworkElement.NameProperty);

                        if (selN.Contains("dragitem"))
                        {
                            BeginUpdate();

                            Rectangle selRec = (Rectangle)selFE.FindName(Name + selD);
                            if (selRec != null)
                            {
                                SetMonthFromCell(selRec);
                            }

                            // The end is placed at the last second of the dropped-on day, so a
                            // cell for the 14th gives the 14th 23:59:59.
                            DateTime newDate = GetCellDate(selD, this);
                            newDate = newDate.AddHours(23);
                            newDate = newDate.AddMinutes(59);
                            newDate = newDate.AddSeconds(59);
                            //now figure out the widths
                            DateTime startTime = selItem.StartTime;
                            PlannerItemList pil = new PlannerItemList(this);
                            // startTime becomes the earliest start among Items entries with this
                            // Key.
                            foreach (PlannerItem pi in this.Items)
                            {
                                if (selItem.Key == pi.Key)
                                {
                                    pil.Add(pi);

                                    if (pi.StartTime < startTime)
                                    {
                                        startTime = pi.StartTime;
                                    }
                                }
                            }

                            //find the actual item
                            PlannerItem origItem = null;
                            foreach (PlannerItem pi in this.Items)
                            {
                                if (pi.Key == selItem.Key)
                                {
                                    origItem = pi;
                                }
                            }

                            //make sure that the mouse up is not on the opposite side of the startdate!

                            bool updated = false;
                            origItem.StartTime = startTime;
                            // The end moves only if it lands at least one full day after the
                            // start. With a start of the 10th 09:00, a drop on the 10th gives
                            // 14:59:59 and is ignored, while a drop on the 11th gives 1 day
                            // 14:59:59 and is kept.
                            if ((newDate - origItem.StartTime).TotalDays >= 1)
                            {
                                origItem.EndTime = newDate;
                                updated = true;
                            }

                            int indx = this.Items.IndexOf(origItem);

                            //now update the item
                            PlannerItem selItemPosition = Items[indx];

                            // This check compares days of the month only. A start on the 10th and
                            // a drop on the 12th pass. A start on the 28th and a drop on the 2nd
                            // of the next month do not pass, and EndTime is left as it is here.
                            DateTime origEndTime = selItemPosition.EndTime;
                            int days = 0;

                            if (newDate.Day >= selItemPosition.StartTime.Day)
                            {
                                selItemPosition.EndTime = newDate;
                                days = origEndTime.Day - selItemPosition.StartTime.Day;
                            }

                            #region recurrency
                            if (selItemPosition.Recurrency.Length > 0 && updated)
                            {
                                // pis ends as the last Items entry with this Key that starts
                                // before the item's start, or as the piece itself. pile is the
                                // entry with the latest end; enddate begins at DateTime.MinValue,
                                // so the first matching entry replaces it.
                                PlannerItem pis = selItem;

                                PlannerItem pile = selItem;
                                DateTime enddate = new DateTime();

                                //recurring item, so manage it
                                foreach (PlannerItem pi in this.Items)
                                {
                                    if (pi.Key == selItem.Key && pi.StartTime < selItemPosition.StartTime)
                                    {
                                        pis = pi;
                                    }
                                    if (pi.Key == selItem.Key && pi.EndTime > enddate)
                                    {
                                        pile = pi;
                                        enddate = pi.EndTime;
                                    }
                                }

                                if (updated)
                                {
                                    // Both recurrence ends are pulled back by the day-of-month gap
                                    // between RecurrencyEndTimeFirst and the end read before this
                                    // update. A gap from the 9th to the 6th is 3 days, so a latest
                                    // end on the 20th gives a RecurrencyEndTime on the 17th.
                                    int daysDiff = selItemPosition.RecurrencyEndTimeFirst.Day - origEndTime.Day;
                                    selItemPosition.RecurrencyEndTime = pile.EndTime.AddDays(-daysDiff);
                                    selItemPosition.RecurrencyEndTimeFirst = pis.EndTime.AddDays(-daysDiff);
                                }
                                else
                                {
                                    selItemPosition.RecurrencyEndTime = selItemPosition.RecurrencyEndTime.AddDays(days);
                                    selItemPosition.RecurrencyEndTimeFirst = selItemPosition.RecurrencyEndTimeFirst.AddDays(days);
                                }
                            }
                            else
                            {
                                // A non-recurring item, or one whose end did not move, keeps its
                                // start at the earliest start among its entries.
                                selItemPosition.StartTime = startTime;
                            }
                            #endregion
                            
                            this.RaiseItemSized(new MonthPlannerItemEventArgs(selItemPosition));
                            
                            foundItem2 = true;

                            EndUpdate();
                        }
                    }
                }

                //if found item is false then try to resize from an item start
                if (!foundItem2)
                {
                    // Fallback when no "totalX" cell was hit: start and end are reset to the
                    // earliest start and the latest end among Items entries with this Key. The end
                    // is written only if it is not before the start.
                    BeginUpdate();


                    PlannerItemList pil = new PlannerItemList(this);


                    DateTime endTime = selItem.EndTime;
                    DateTime startTime = selItem.StartTime;

                    //get endtime and starttime of all the items
                    foreach (PlannerItem pi in this.Items)
                    {
                        if (selItem.Key == pi.Key)
                        {
                            pil.Add(pi);

                            if (pi.EndTime > endTime)
                            {
                                endTime = pi.EndTime;
                            }
                            if (pi.StartTime < startTime)
                            {
                                startTime = pi.StartTime;
                            }
                        }
                    }

                    PlannerItem origItem = null;

                    //find the actual item
                    foreach (PlannerItem pi in this.Items)
                    {
                        if (pi.Key == selItem.Key)
                        {
                            origItem = pi;
                        }
                    }

                    origItem.StartTime = startTime;
                    if (endTime >= origItem.StartTime)
                    {
                        origItem.EndTime = endTime;
                    }

                    //now update the item
                    int indx = this.Items.IndexOf(origItem);

                    PlannerItem selItemPosition = Items[indx];
                    selItemPosition.StartTime = startTime;
                    if (endTime >= selItemPosition.StartTime)
                    {
                        selItemPosition.EndTime = endTime;
                    }

                    this.RaiseItemSized(new MonthPlannerItemEventArgs(selItemPosition));

                    // As after a start resize, selectedIndex is set to an Items position.
                    selectedIndex = indx;

                    EndUpdate();
                }
            }

            //start editing
            if (!IsMovePending && !IsPressed && IsEditRequested)
            {
                // IsPressed is already false at this point. So this block runs when
                // IsEditRequested is set and no move is still pending, after any move or resize
                // above.
                BeginUpdate();
                IsEditRequested = false;
                if (selFE != null)
                {
                    selFE.ReleaseMouseCapture();
                    PlannerItem selItem = (PlannerItem)selFE;
                    // editDisplayIndex is the released piece's DisplayList position, and EditIndex
                    // is the last Items position with the same Key. If no Key matches, EditIndex
                    // keeps its earlier value; DoEditMouseDown reads both.
                    int indx = this.DisplayList.IndexOf(selItem);
                    editDisplayIndex = indx;

                    for (int i = 0; i < Items.Count; i++)
                    {
                        if (Items[i].Key == selItem.Key)
                        {
                            EditIndex = i;
                        }
                    }

                    DoEditMouseDown();
                }
                StopUpdate();
            }

        }

         /// <summary>
         /// Deletes act only when the press was recorded by pi_DeleteButtonMouseDown. The flag is
         /// cleared on every release that reaches this handler, so each delete needs its own press.
         /// </summary>
         private void pi_DeleteButtonMouseUp(object sender, MouseButtonEventArgs e)
         {
            
             if (IsDeleteButtonPressed)
             {
                 
                 FrameworkElement fe = sender as FrameworkElement;
                 PlannerItem item = (PlannerItem)fe;

                 // selectedIndex is a DisplayList position here. DinamicOpacity works on the
                 // clicked piece.
                 selectedIndex = this.DisplayList.IndexOf(item);

                 this.DinamicOpacity(item);
             }
             //allow future deletes
             IsDeleteButtonPressed = false;
         }

        /// <summary>
        /// Marks the press that pi_DeleteButtonMouseUp requires before it acts.
        /// </summary>
        private void pi_DeleteButtonMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsDeleteButtonPressed = true;
        }


#endregion

        #region edit methods
        /// <summary>
        /// Opens the editor for DisplayList[editDisplayIndex] in the style set by EditMode.
        /// Out-of-range indices do nothing.
        /// </summary>
        void DoEditMouseDown()
         {
            if (editDisplayIndex >= 0 && editDisplayIndex < this.DisplayList.Count)
            {
                BeginUpdate();
                PlannerItem pi = this.DisplayList[editDisplayIndex];

                // With data binding, a piece without DataContext has nothing to edit. StopUpdate
                // is called before this return.
                if (Databinding != null && pi.DataContext == null)
                {
                    this.StopUpdate();
                    return;
                }
                // Read-only and background pieces are not edited, but the method still ends with
                // StopUpdate.
                if (!pi.ReadOnly && !pi.BackgroundItem)
                {
                    // Handlers of ItemEditing get the piece's top-left corner in RootVisual
                    // coordinates; the event is raised before the mode-specific work.
                    if (itemEditingHandler != null)
                    {
                        //compute the position
                        GeneralTransform gt = pi.TransformToVisual(Application.Current.RootVisual);
                        Point pt = gt.Transform(new Point(0, 0));

                        this.RaiseItemEditing(new MonthPlannerItemOffsetEventArgs(pi, pt));
                    }

                    // PopupDetail hides the notes text and switches the piece to its edit state.
                    if (this.EditMode == EditModes.PopupDetail)
                    {
                        //show the popup and the values for the current item
                        TextBlock tbNote = pi.GetNotesText();

                        tbNote.Visibility = Visibility.Collapsed;
                        pi.GoToEditState(true);
                       
                    }
                    else if (this.EditMode == EditModes.InPlace)
                    {
                        TextBlock tb = pi.GetNotesText();

                        // In-place editing copies the piece's text into its editor, showing null
                        // as empty, and hides the notes text. Focus is given in timer_Tick after
                        // 200 ms, and the timer stops on its first tick, so it fires once.
                        this.activeEditor = pi.GetEditor();

                        if (activeEditor != null)
                        {
                            if (tb != null)
                            {
                                tb.Visibility = Visibility.Collapsed;
                            }

                            if (pi.Text == null)
                            {
                                activeEditor.Text = string.Empty;
                            }
                            else
                            {
                                activeEditor.Text = pi.Text;
                            }
                            activeEditor.Visibility = Visibility.Visible;

                            pi.GoToEditState(true);
                            IsInPlaceEditActive = true;


                            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                            timer.Interval = TimeSpan.FromMilliseconds(200);
                            timer.Tick += new EventHandler(timer_Tick);
                            timer.Start();
                        }
                        
                    }

                    else if (this.EditMode == EditModes.Detail)
                    {

                        // Detail mode edits the entry's parent when it has one: indx becomes the
                        // parent's Items position, or 0 if the parent is not in Items.
                        int indx = this.EditIndex;

                        pi.GoToEditState(true);

                        PlannerItem selItemParent = Items[indx].ParentItem;
                        if (selItemParent != null)
                        {
                            int posInParent = Items.IndexOf(selItemParent);
                            if (posInParent >= 0)
                            {
                                indx = posInParent;
                            }
                            else
                            {
                                indx = 0;
                            }
                        }

                        // The detail view opens only when none is open (activeEditIndex -1) or a
                        // different entry is chosen. Choosing the entry that is already open only
                        // repeats GoToEditState.
                        if (indx != activeEditIndex || activeEditIndex == -1)
                        {
                            TextBlock tb = pi.GetNotesText();

                            tb.Visibility = Visibility.Collapsed;

                            //give it a higher zindex so it comes closer to the front overlayed on the other dragitems
                            pi.SetValue(Canvas.ZIndexProperty, 9999);

                            // AnimationDetail is called here with true and zero sizes; EndEditing
                            // calls it with false and the sizes saved below.
                            AnimationDetail(pi, true, 0, 0 );

                            pi.Opacity = 1;

                            SavedItemWidth = pi.Width;
                            SavedItemHeight = pi.Height;

                            // EditIndex and activeEditIndex both take the resolved index, so
                            // opening the same entry again is skipped until EndEditing resets
                            // activeEditIndex to -1.
                            this.EditIndex = indx;
                            this.activeEditIndex = indx;

                            if (ItemEditingContent != null)
                            {
                                // The ItemEditingContent template is loaded fresh on each open and
                                // given the piece's DataContext before it fills the piece's edit
                                // template.
                                FrameworkElement fe = this.ItemEditingContent.LoadContent() as FrameworkElement;
                                fe.DataContext = pi.DataContext;
                                pi.GetEditTemplate().Content = fe;

                            }
                        }

                    }
                }
                this.StopUpdate();
            }
            
         }

         /// <summary>
         /// Closes the editor opened for DisplayList[editDisplayIndex], copies in-place text back,
         /// restores the content, resets both edit indices to -1 and raises ItemEdited. An
         /// out-of-range editDisplayIndex returns before BeginUpdate.
         /// </summary>
         public void EndEditing()
         {
             if (editDisplayIndex < 0 || editDisplayIndex >= this.DisplayList.Count)
                 return;

             BeginUpdate();

             PlannerItem pi = this.DisplayList[editDisplayIndex];

             // selItem becomes the last Items entry with the piece's Key, or stays null when none
             // has it.
             PlannerItem selItem = null;

             foreach (PlannerItem pia in Items)
            {
                if (pi.Key == pia.Key)
                {
                    selItem = pia;
                }
            }

             // The piece returns to ZIndex 0 and to its selected state.
             pi.SetValue(Canvas.ZIndexProperty, 0);
             pi.GoToSelectedState(true, true);
             //set the note display back to it's regular properties (back to normal)

             TextBlock tb = DisplayList[editDisplayIndex].GetNotesText();

             TextBox tbedit = DisplayList[editDisplayIndex].GetEditor();

             if (this.EditMode == EditModes.InPlace)
             {
                
                // The edited text goes to every display piece with this Key, since one item may
                // show as several pieces, and to the Items entry. The notes text is shown again
                // and the editor is hidden.
                if (tb != null && tbedit != null)
                {
                    tb.Visibility = Visibility.Visible;

                    tbedit.Visibility = Visibility.Collapsed;

                    //now update all other items (they could have been updated as well)
                    foreach (PlannerItem tdi in this.DisplayList)
                    {
                        if (tdi.Key == pi.Key)
                        {
                            tdi.Text = tbedit.Text;
                        }
                    }

                    selItem.Text = tbedit.Text;
                }
             }
             
             else
             if (this.EditMode == EditModes.Detail)
             {
                 // Resetting activeEditIndex lets the next DoEditMouseDown open a detail view
                 // again. The piece is animated with the width and height saved when it opened.
                 activeEditIndex = -1;

                 AnimationDetail(pi, false, this.SavedItemWidth, this.SavedItemHeight );
             }

             //replace content with content instead of editing template
             if (ItemContent != null)
             {
                 // The ItemContent template is given the DataContext of Items[EditIndex]. Any
                 // exception while loading or assigning it is caught and ignored, leaving the edit
                 // template's content as it was.
                 try
                 {
                     FrameworkElement fe = this.ItemContent.LoadContent() as FrameworkElement;
                     fe.DataContext = Items[EditIndex].DataContext;
                     pi.GetEditTemplate().Content = fe;
                 }
                 catch { }
             }
             else
             {
                 // Without ItemContent, the edit template is emptied.
                 pi.GetEditTemplate().Content = null;
             }

             // Both indices are reset before ItemEdited is raised, so handlers see no edit in
             // progress.
             this.EditIndex = -1;
             this.editDisplayIndex = -1;
             this.StopUpdate();

             // Raised after StopUpdate, and only when an Items entry matched the piece's Key.
             if(selItem != null)
                RaiseItemEdited(new MonthPlannerItemEventArgs(selItem));

             
         }


         /// <summary>
         /// The timer started in DoEditMouseDown is stopped on its first tick, so it runs once.
         /// </summary>
         void timer_Tick(object sender, EventArgs e)
         {
             System.Windows.Threading.DispatcherTimer timer = sender as System.Windows.Threading.DispatcherTimer;
             timer.Stop();
             timer = null;

             // The waiting editor is shown, focused and given a LostFocus handler, with the caret
             // placed after the last character ("Lunch" puts it at 5). activeEditor is then
             // cleared, so later ticks do nothing.
             if (activeEditor != null)
             {
                 activeEditor.Visibility = Visibility.Visible;
                 activeEditor.Focus();
                 activeEditor.LostFocus += new RoutedEventHandler(currentEdit_LostFocus);
                 activeEditor.SelectionStart = activeEditor.Text.Length;
                 activeEditor.SelectionLength = 0;
                 activeEditor = null;
             }
         }


         void currentEdit_LostFocus(object sender, RoutedEventArgs e)
         {
         }


#endregion
}
}
