/*
 * Keeps the Planner canvas in step with its items and settings, and converts between interval
 * slots and times. Refresh is the central rebuild: guarded by an update counter, it runs
 * SetPositions, sizes columns and rows, clears and redraws the grid, items, links and completion
 * bars, restores scroll offsets and restarts the multi-user polling timer. Most property setters
 * store a value and then call Refresh, so each change rebuilds the whole view unless an update is
 * already in progress. PosToTimeStamp and TimeStampToPos map slot numbers to times, with
 * DayMapping deciding how a column index adds whole days, matching the ResPos values SetPositions
 * assigns. UpdateLinkedItems shifts items linked to a changed item by the slot difference between
 * the passed positions and that item's StartPos and EndPos.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Threading;
using System.ComponentModel;
using System.Data;
using System.Windows.Resources;
using System.Diagnostics;
using System.ComponentModel.Design;

namespace VallaNix
{
	public partial class Planner : Canvas, IPlanner
	{
        /// <summary>
        /// The shift is the negated difference between the passed positions and pi's
        /// StartPos/EndPos, times Interval. For example, StartPos 5 against pi.StartPos 7 gives 2
        /// slots, so with a 30-minute Interval linked start times move 60 minutes later.
        /// </summary>
        private void UpdateLinkedItems(PlannerItem pi, int StartPos, int EndPos)
        {
            #region links          
           
            double Delta;
            PlannerItem nextitem;
            PlannerItem piLoopStart;
            // piLoopStart stays fixed on pi as the reference for every delta, while piLoopNext
            // steps back one predecessor per outer iteration.
            piLoopStart = pi;
            PlannerItem piLoopNext;
            piLoopNext = pi;
            bool KeepLooping = true;

            // The forward chain is collected once. The first pass leaves its items to the second,
            // so a cycle through the dragged item is shifted once and ends.
            List<PlannerItem> forward = new List<PlannerItem>();
            // Contains is a linear search, so collecting the chain costs time quadratic in its
            // length.
            for (PlannerItem q = pi; q.LinkedItem != null && q.LinkedItem != pi && q.LinkedItem.Key != q.Key && !forward.Contains(q.LinkedItem); q = q.LinkedItem)
                forward.Add(q.LinkedItem);

            //go to start item
            while (KeepLooping == true)
            {
                // Cleared before each scan so the while loop stops as soon as no further
                // predecessor is found.
                KeepLooping = false;
                foreach (PlannerItem pItem in Items)
                {
					// Predecessors are matched by Key, not by reference. Items in the forward
					// chain are skipped here because the second pass shifts them, so no item is
					// shifted twice.
					if ((pItem.LinkedItem != null) && ((pItem.LinkedItem) as PlannerItem).Key == piLoopNext.Key && pItem != piLoopNext && pItem.Key != piLoopNext.Key && pItem != piLoopStart && !forward.Contains(pItem))
					{
						KeepLooping = true;
						piLoopNext = pItem;

						// The dragged item's LinkType decides the shift for every predecessor,
						// whatever link type that predecessor has.
						switch (piLoopStart.LinkType)
						{
							case PlannerItem.LinkTypes.StartStart:
								// Only StartTime moves, so the predecessor's length changes along
								// with its start.
								pItem.StartTime = pItem.StartTime.AddMilliseconds(-(StartPos - piLoopStart.StartPos) * Interval.TotalMilliseconds);
								pItem.Update();
								OnItemSized(new PlannerItemEventArgs(pItem), true, true);
								break;
							case PlannerItem.LinkTypes.StartEnd:
								// Both positions changed means a move, so the whole item shifts by
								// the start delta.
								if ((StartPos != piLoopStart.StartPos) && (EndPos != piLoopStart.EndPos))
								{
									Delta = -(StartPos - piLoopStart.StartPos);
									pItem.StartTime = pItem.StartTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
									pItem.EndTime = pItem.EndTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
									pItem.Update();
									OnItemMoved(new PlannerItemEventArgs(pItem)); //move element
								}
								else if ((StartPos == piLoopStart.StartPos) && (EndPos != piLoopStart.EndPos))
								{
									Delta = -(EndPos - piLoopStart.EndPos);
									pItem.StartTime = pItem.StartTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
									pItem.EndTime = pItem.EndTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
									pItem.Update();
									OnItemSized(new PlannerItemEventArgs(pItem), false, true);
								}
								break;
							case PlannerItem.LinkTypes.EndStart:
								// Mirrors StartEnd, but a full move shifts by the end delta and a
								// start-only change shifts by the start delta.
								if ((StartPos != piLoopStart.StartPos) && (EndPos != piLoopStart.EndPos))
								{
									Delta = -(EndPos - piLoopStart.EndPos);
									pItem.StartTime = pItem.StartTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
									pItem.EndTime = pItem.EndTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
									pItem.Update();
									OnItemMoved(new PlannerItemEventArgs(pItem)); //move element
								}
								else if ((StartPos != piLoopStart.StartPos) && (EndPos == piLoopStart.EndPos))
								{
									Delta = -(StartPos - piLoopStart.StartPos);
									pItem.StartTime = pItem.StartTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
									pItem.EndTime = pItem.EndTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
									pItem.Update();
									OnItemSized(new PlannerItemEventArgs(pItem), true, true);
								}
								break;
							case PlannerItem.LinkTypes.EndEnd:
								// Only EndTime moves, so the predecessor's length changes with its
								// end.
								pItem.EndTime = pItem.EndTime.AddMilliseconds(-(EndPos - piLoopStart.EndPos) * Interval.TotalMilliseconds);
									pItem.Update();

								OnItemSized(new PlannerItemEventArgs(pItem), false, true);
								break;
							default:
								// Start and end shift by separate deltas, so a resize of pi also
								// resizes the linked item.
								Delta = -(StartPos - piLoopStart.StartPos);
								pItem.StartTime = pItem.StartTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
								Delta = -(EndPos - piLoopStart.EndPos);
								pItem.EndTime = pItem.EndTime.AddMilliseconds(Delta * Interval.TotalMilliseconds);
								pItem.Update();
								OnItemMoved(new PlannerItemEventArgs(pItem)); //move element
								break;
						}
						// Leaves the scan after the first match so the next scan starts over from
						// the first item and looks for the new piLoopNext's predecessor.
						break;
					}
                }
                
            }

            //handle links
            // Second pass walks the chain collected above. It stops at a null link, when the chain
            // comes back to the dragged item or to an item already in it, or when an item links
            // to its own key.
            foreach (PlannerItem plLoopNext in forward)
            {
                // Unlike the first pass, StartEnd and EndStart shift the successor whether or not
                // both positions changed. Delta here is already in milliseconds.
                switch (piLoopStart.LinkType)
                {
                    case PlannerItem.LinkTypes.StartStart:
                        Delta = -(StartPos - piLoopStart.StartPos) * Interval.TotalMilliseconds;
                        plLoopNext.StartTime = plLoopNext.StartTime.AddMilliseconds(Delta);
                        plLoopNext.Update();
                        OnItemSized(new PlannerItemEventArgs(plLoopNext), true, true);
                        break;
                    case PlannerItem.LinkTypes.StartEnd:
                        Delta = -(StartPos - piLoopStart.StartPos) * Interval.TotalMilliseconds;
                        plLoopNext.StartTime = plLoopNext.StartTime.AddMilliseconds(Delta);
                        plLoopNext.EndTime = plLoopNext.EndTime.AddMilliseconds(Delta);
                        plLoopNext.Update();
                        OnItemMoved(new PlannerItemEventArgs(plLoopNext)); //move element
                        break;

                    case PlannerItem.LinkTypes.EndStart:
                        // Example: Interval 15 minutes, EndPos 10 and piLoopStart.EndPos 12 give
                        // Delta 2 × 900000 = 1800000 ms, so the item moves 30 minutes later.
                        Delta = -(EndPos - piLoopStart.EndPos) * Interval.TotalMilliseconds;
                        plLoopNext.StartTime = plLoopNext.StartTime.AddMilliseconds(Delta);
                        plLoopNext.EndTime = plLoopNext.EndTime.AddMilliseconds(Delta);
                        plLoopNext.Update();
                        OnItemMoved(new PlannerItemEventArgs(plLoopNext)); //move element
                        break;
                    case PlannerItem.LinkTypes.EndEnd:
                        Delta = -(EndPos - piLoopStart.EndPos) * Interval.TotalMilliseconds;
                        plLoopNext.EndTime = plLoopNext.EndTime.AddMilliseconds(Delta);
                        plLoopNext.Update();
                        OnItemSized(new PlannerItemEventArgs(plLoopNext), false, true);
                        break;
                     default:
                        Delta = -(StartPos - piLoopStart.StartPos) * Interval.TotalMilliseconds;
                        plLoopNext.StartTime = plLoopNext.StartTime.AddMilliseconds(Delta);
                        Delta = -(EndPos - piLoopStart.EndPos) * Interval.TotalMilliseconds;
                        plLoopNext.EndTime = plLoopNext.EndTime.AddMilliseconds(Delta);
                        plLoopNext.Update();
                        OnItemMoved(new PlannerItemEventArgs(plLoopNext)); //move element
                        break;
                }

                // The deltas are still measured against piLoopStart, so every item downstream gets
                // the same shift.
            }
            #endregion
        }

		/// <summary>
		/// Position is 1-based here: position 1 maps to StartTime. Example: StartTime 08:00,
		/// Interval 30 minutes, Position 3 gives 09:00 before any item offset or day is added.
		/// </summary>
		public DateTime PosToTimeStamp(int Position, int Resource, PlannerItem plannerItem, bool isEndTime)
		{
			DateTime TimeStamp = StartTime;
            // The interval is cast to whole milliseconds before multiplying, so any fraction of a
            // millisecond is dropped.
            TimeStamp = TimeStamp.AddMilliseconds((long)Interval.TotalMilliseconds * (Position - 1));
            // With an item given, its offset inside a slot is kept, so snapping to a slot does not
            // drop minutes that fall off the grid.
            if (plannerItem != null)
            {
                TimeSpan ts = new TimeSpan();
                double MS = 0;

                if (!isEndTime)
                {
                    // The remainder past the slot boundary is added. Example: item start 08:10,
                    // Interval 30 minutes, gives 10 minutes, so Position 3 yields 09:10.
                    ts = plannerItem.StartTime - StartTime;
                    MS = ts.TotalMilliseconds % Interval.TotalMilliseconds;
                    if (MS < Interval.TotalMilliseconds)
                    {
                        TimeStamp = TimeStamp.AddMilliseconds(MS);
                    }
                }
                else
                {
                    ts = plannerItem.EndTime - StartTime;
                    // The distance from the item's end to the next slot boundary is subtracted.
                    // Example: end 09:50 with a 30-minute Interval gives remainder 20 and MS 10,
                    // so the result moves 10 minutes earlier.
                    MS = Interval.TotalMilliseconds - (ts.TotalMilliseconds % Interval.TotalMilliseconds);
                    // An end that lies on a boundary gives MS equal to Interval, and then nothing
                    // is subtracted.
                    if (MS < Interval.TotalMilliseconds)
                    {
                        TimeStamp = TimeStamp.AddMilliseconds(-MS);
                    }
                }
            }

			// Columns are grouped per resource with NumberOfDays days each: NumberOfDays 5 and
			// Resource 7 add 2 days. This undoes ResPos = offset + NumberOfDays × index from
			// SetPositions.
			switch (DayMapping)
			{
				case Planner.DayMapType.MultiDayResource:
					TimeStamp = TimeStamp.AddDays(Resource % NumberOfDays);
					break;
				case Planner.DayMapType.MultiResourceDay:
                    // Columns are grouped per day with Positions.Count resources each: 3 positions
                    // and Resource 7 add 2 days. cnt stays 1 when Positions is empty, which keeps
                    // the division away from zero.
                    int cnt = 1;
                    if (Positions.Count > 1)
                        cnt = Positions.Count;
                    TimeStamp = TimeStamp.AddDays(Resource / cnt);
					break;
				case Planner.DayMapType.MultiDay:
					// One column per day, so the column index is the day count itself. Mappings
					// not listed add no days.
					TimeStamp = TimeStamp.AddDays(Resource);
					break;
			}
			return TimeStamp;
		}

		public void Refresh()
		{
			// A call made while an update is in progress, such as from a setter during the
			// rebuild, returns at once without redrawing.
			if (_isUpdating)
				return;
			// Paired with StopUpdate at the end; the counter keeps nested update sections from
			// ending the guard early.
			BeginUpdate();
			// Read before DisableUI runs; it later decides whether GoToEditMode is called.
			bool IsEnabled = _isEnabled;
			DisableUI();
			// An empty or reversed range becomes exactly one interval long.
			if (DateTime.Compare(StartTime, EndTime) >= 0)
			{
				EndTime = StartTime.Add(Interval);
			}
			// Runs first so Positions (rebuilt for MultiDay) and each item's ResPos are current
			// before the column count is taken.
			SetPositions();
			int c = 1;
			// Example: 4 positions with NumberOfDays 5 under MultiDayResource give 20 columns.
			// With no positions, c stays 1.
			if (Positions.Count >= 1)
			{
				c = Positions.Count;
				if ((DayMapping == Planner.DayMapType.MultiDayResource) || ((DayMapping == Planner.DayMapType.MultiResourceDay)))
					c =  Positions.Count * NumberOfDays;
			}

            // The free width is split evenly and truncated: width 1000, scrollbar 20 and time axis
            // 60 over 20 columns give 46. Skipped once the ColWidth setter has fixed the width.
            if (!_colWidthSet)
					_colWidth = ((int)((this.GetWidth()-ScrollBarSize - TimeAxisSize) / c));

            CalculateRowCount();

			foreach (PlannerItem pitem in Items)
			{
				pitem.Update();
			}
			SetConflicts(false);
			SetConflicts(true);
			// The viewports keep their content in an inner canvas at Children[0]; that content is
			// cleared here, and the planner's own children are cleared after it.
			Canvas hvp = (Canvas)FindName(this.Name + "HeaderVP");
			if (hvp != null)
			{
				Canvas vhp = (Canvas)hvp.Children[0];
				if (vhp != null)
					vhp.Children.Clear();
			}

			Canvas vp = (Canvas)FindName(this.Name + "ViewPort");
			if (vp != null)
			{
				Canvas vps = (Canvas)vp.Children[0];
				if (vps != null)
					vps.Children.Clear();
			}
			this.Children.Clear();
			// The header size is computed before DrawGrid, which lays out the grid beneath the
			// header.
			CalculateFullHeaderSize();
			DrawGrid();
			// Restores the stored offsets after the grid is rebuilt; both setters clamp them to
			// the new scrollbar Maximum.
			SetScrollPositionHorizontal(ScrollHorizontal);
			SetScrollPositionVertical(ScrollVertical);
			foreach (PlannerItem pi in Items)
			{
				if (pi.CanBeDisplayed())
				{
					DrawItem(pi);
				}
			}
			if (AutoEditOnCreate)
			{
				if (IsEnabled)
				{
					GoToEditMode();
				}
			}
			// Links are drawn after all items so they can refer to items already on the canvas.
			DrawItemLinks(false);
			// Completion bars are animated only when both the completion bar and the header sit at
			// the first position.
			if (CompletionPosition == Position.First)
			{
				if (HeaderPosition == Position.First || HeaderPosition == 0)
				{
					UIElement element = null;
					for (int i = 0; i < Positions.Count; i++)
					{
						// The bars are found by the planner's Name plus a fixed part and the
						// position index, so each Planner only finds its own bars.
						element = (UIElement)FindName(this.Name + "CompletionBar" + i);
						if (element != null)
							CompletionAnimation(element, (double)element.GetValue(WidthProperty));
						element = (UIElement)FindName(this.Name + "CompletionBarG" + i);
						if (element != null)
							CompletionAnimation(element, (double)element.GetValue(WidthProperty));
						if (CompletionPosition == 0 || CompletionPosition == Position.Last)
						{
							element = (UIElement)FindName(this.Name + "CompletionBarL" + i);
							if (element != null)
								CompletionAnimation(element, (double)element.GetValue(WidthProperty));
							element = (UIElement)FindName(this.Name + "CompletionBarGL" + i);
							if (element != null)
								CompletionAnimation(element, (double)element.GetValue(WidthProperty));
						}
					}

				}
			}
			CellSelectionChange(Direction.None);
			// A full-size rectangle at ZIndex 9999 sits above the drawn content. With Opacity 0 it
			// cannot be seen, but while Visible WPF still hit-tests it; its name lets other code
			// find it.
			Rectangle rect = new Rectangle();
			rect.Width = this.GetWidth();
			rect.Height = this.GetHeight();
			rect.Fill = new SolidColorBrush(Colors.Orange);
			rect.Opacity = 0;
			rect.SetValue(Panel.ZIndexProperty, 9999);
			rect.Visibility = Visibility.Visible;
			SetNameProperty(rect, "DisablePlanner");
			Children.Add(rect);

			
			// The old timer is stopped and dropped so repeated refreshes never leave several
			// timers ticking.
			if (checkIfDirtyTimer != null)
			{
				checkIfDirtyTimer.Stop();
				checkIfDirtyTimer = null;
			}
			if (MultiUser)
			{
				checkIfDirtyTimer = new DispatcherTimer();
				// MultiUserInterval is in seconds: a value of 30 gives a 30000 ms tick.
				checkIfDirtyTimer.Interval = TimeSpan.FromMilliseconds(MultiUserInterval * 1000);
				checkIfDirtyTimer.Tick+=new EventHandler(checkIfDirtyTimer_Tick);
				checkIfDirtyTimer.Start();
			}
			EnableUI();
			StopUpdate();
			// Refreshed is raised only after loading, so rebuilds during start-up raise no event.
			if (_isLoaded)
				this.OnRefreshed(new EventArgs());
		}

		/// <summary>
		/// Adds a borderless clickable text button 35 pixels above the bottom edge.
		/// </summary>
		private void SetDemoMsg()
		{
			Button b = new Button();
			b.Background = null;
			b.BorderBrush = null;
			b.Cursor = System.Windows.Input.Cursors.Hand;
			b.Click += new RoutedEventHandler(demoMsg_Click);
			b.Content = "BRIRENEX Software WPF Planner Demo";
			b.IsTabStop = false;
			b.Foreground = new SolidColorBrush(Colors.Black);

            double h = 0;
			Grid g = new Grid();
			// The left offset skips the time axis in Vertical mode, or the header otherwise, when
			// that part sits at the first position.
			g.SetValue(Canvas.TopProperty, GetHeight() - 35);
			if (Mode == Planner.SelectionMode.Vertical)
			{
				if (TimeAxisPosition == Planner.Position.First || TimeAxisPosition == 0)
				{
					h = TimeAxisSize;
				}
			}
			else
			{
				if (HeaderPosition == Planner.Position.First || HeaderPosition == 0)
				{
					h = HeaderSize;
				}
			}
			g.SetValue(Canvas.LeftProperty, h);
			// ZIndex 99999 places it above the 9999 overlay that Refresh adds.
			g.SetValue(Panel.ZIndexProperty, 99999);
			g.Margin = new Thickness(1);
			g.Children.Add(b);
			this.Children.Add(g);
		}

		private void demoMsg_Click(object sender, RoutedEventArgs e)
		{
			string url = @"http://www.plannervendor.example/site/planner.asp";
			// The address string is handed to Process.Start, which opens it outside the
			// application.
			Process.Start(url);
		}

		private void SetFocusRectangle()
		{
			// _focusRectangle holds the name suffix of the focused cell grid; the old dashed
			// rectangle is removed from that grid first. If the grid is gone, the suffix is
			// cleared.
			if (_focusRectangle.Length > 0)
			{
				Grid g = (Grid)(FindName(this.Name + _focusRectangle));
				if (g != null)
					g.Children.Remove((FrameworkElement)FindName(this.Name + "Focus" + _focusRectangle)); //remove focus rectangle;
				else
					_focusRectangle = string.Empty;
			}


			// A new focus mark is drawn only when the planner has focus and a selection end
			// exists.
			if (_hasFocus == true && _selectionEnd >= 0)
			{
				// The two indices swap with Mode: position 2 and end 5 give CELL2X5 in Vertical
				// mode and CELL5X2 otherwise.
				if (Mode == Planner.SelectionMode.Vertical)
					_focusRectangle = "CELL" + _selectionPosition + "X" + (_selectionEnd);
				else
					_focusRectangle = "CELL" + _selectionEnd + "X" + (_selectionPosition);

				// Dash and gap are both 2 stroke widths long.
				DoubleCollection dashes = new DoubleCollection();
				dashes.Add(2);
				dashes.Add(2); //dashes collection = ---   ---   ---   --- 

				Rectangle r = new Rectangle();
				SetNameProperty(r, "Focus" + _focusRectangle);
				r.VerticalAlignment = VerticalAlignment.Stretch;
				r.HorizontalAlignment = HorizontalAlignment.Stretch;
				r.Margin = new Thickness(2);
				r.Stroke = new SolidColorBrush(Colors.Gray);
				r.Fill = new SolidColorBrush(Colors.Transparent);
				r.StrokeThickness = 1;
				r.StrokeDashArray = dashes;
				r.SetValue(Panel.ZIndexProperty, 0);

				// If no cell grid has that name, nothing is added and the suffix is cleared so the
				// next call skips the removal.
				Grid g = (Grid)(FindName(this.Name + _focusRectangle));
				if (g != null)
					((Grid)(FindName(this.Name + _focusRectangle))).Children.Add(r); //add focus rectangle
				else
					_focusRectangle = string.Empty;
			}
		}

		/// <summary>
		/// Sets the period bounds from Day and the clock times of StartTime and EndTime, then gives
		/// each item its column index ResPos for the current DayMapping.
		/// </summary>
		public void SetPositions()
		{
			switch (DayMapping)
			{
				case Planner.DayMapType.MultiDayResource:
					// The period starts on Day's date at StartTime's clock time, and ends
					// NumberOfDays after StartTime's date at EndTime's clock time.
					_periodStartDate = new DateTime(Day.Year, Day.Month, Day.Day, this.StartTime.Hour, StartTime.Minute, StartTime.Second);
					DateTime dt = StartTime.AddDays(NumberOfDays);
					_periodEndDate = new DateTime(dt.Year, dt.Month, dt.Day, this.EndTime.Hour, EndTime.Minute, EndTime.Second);
					break;

				case Planner.DayMapType.MultiResourceDay:
					_periodStartDate = new DateTime(Day.Year, Day.Month, Day.Day, this.StartTime.Hour, StartTime.Minute, StartTime.Second);
					dt = StartTime.AddDays(NumberOfDays);
					_periodEndDate = new DateTime(dt.Year, dt.Month, dt.Day, this.EndTime.Hour, EndTime.Minute, EndTime.Second);
					break;

				case Planner.DayMapType.MultiDay:
					_periodStartDate = new DateTime(Day.Year, Day.Month, Day.Day, this.StartTime.Hour, StartTime.Minute, StartTime.Second);
					dt = StartTime.AddDays(NumberOfDays);
					_periodEndDate = new DateTime(dt.Year, dt.Month, dt.Day, this.EndTime.Hour, EndTime.Minute, EndTime.Second);
					// MultiDay replaces Positions with one entry per day, IDs 0 up to NumberOfDays
					// − 1 and names formatted with HeaderDisplayFormat.
					this.Positions.Clear();
					for (int i = 0; i < NumberOfDays; i++)
					{
						PlannerPosition p = new PlannerPosition(this);
						p.ID = i.ToString();
						p.Name = Day.AddDays(i).ToString(HeaderDisplayFormat);
						this.Positions.Add(p);
					}
					break;

				default:
					_periodStartDate = StartTime;
					_periodEndDate = EndTime;
					break;

			}
			// Makes the end inclusive: a period ending at 17:00 now ends at 16:59:59.
			_periodEndDate = _periodEndDate.AddSeconds(-1);
			foreach (PlannerItem pi in Items)
			{
				// TimeSpan.Days truncates toward zero, so whole days only count; an item starting
				// 30 hours after StartTime gets offset 1.
				int offset = (pi.StartTime - StartTime).Days;
				// An item that overlaps StartTime is placed on the first day.
				if (pi.StartTime < StartTime && pi.EndTime >= StartTime) //item starts before start time but ends after start time
					offset = 0;
				switch (DayMapping)
				{
					case Planner.DayMapType.MultiDayResource:
						// If no position ID matches ResourceID, ResPos keeps whatever value it had
						// before.
						foreach (PlannerPosition p in Positions)
						{
							if (p.ID == pi.ResourceID)
							{
								pi.ResPos = Positions.IndexOf(p);
								break;
							}
						}
						// Example: NumberOfDays 5, resource index 2, offset 1 gives column 11;
						// PosToTimeStamp maps 11 back to 11 % 5 = 1 day.
						pi.ResPos = offset + NumberOfDays * (pi.ResPos);
						break;

					case Planner.DayMapType.MultiResourceDay:
						foreach (PlannerPosition p in Positions)
						{
							if (p.ID == pi.ResourceID)
							{
								pi.ResPos = Positions.IndexOf(p);
								break;
							}
						}
						// Example: 3 positions, resource index 2, offset 1 gives column 5;
						// PosToTimeStamp maps 5 back to 5 / 3 = 1 day.
						pi.ResPos = pi.ResPos + Positions.Count * (offset);
						break;

					case Planner.DayMapType.MultiDay:
						pi.ResPos = offset;
						break;

					default:
						foreach (PlannerPosition p in Positions)
						{
							if (p.ID == pi.ResourceID)
							{
								pi.ResPos = Positions.IndexOf(p);
								break;
							}
						}
						break;

				}
			}
		}

		/// <summary>
		/// Clamps Value to the scrollbar's range, with 0 winning when Maximum is negative, and
		/// shifts the content up by it. Nothing happens when the scrollbar is missing.
		/// </summary>
		public void SetScrollPositionVertical(double Value)
		{
			ScrollBar vsb = (ScrollBar)(FindName(this.Name + "PlannerScrollBarVertical"));
			if (vsb != null)
			{
				if (vsb.Maximum < Value)
					Value = vsb.Maximum;
				if (Value < 0)
					Value = 0;
				vsb.Value = Value;
				Canvas vp = (Canvas)FindName(this.Name + "ViewPort");
				Canvas vvp = (Canvas)vp.Children[0];
				vvp.SetValue(Canvas.TopProperty, (double)(0 - Value));
				// Rows also scroll the time axis in Vertical mode and the header otherwise, so
				// that part stays lined up with the cells.
				if (Mode == Planner.SelectionMode.Vertical)
				{
					vp = (Canvas)FindName(this.Name + "TimeAxisVP");
					vvp = (Canvas)vp.Children[0];
					vvp.SetValue(Canvas.TopProperty, (double)(0 - Value));
				}
				else
				{
					vp = (Canvas)FindName(this.Name + "HeaderVP");
					vvp = (Canvas)vp.Children[0];
					vvp.SetValue(Canvas.TopProperty, (double)(0 - Value));
				}
				// Stored so Refresh can restore the offset after a rebuild.
				ScrollVertical = Value;
			}
		}

		/// <summary>
		/// Mirrors SetScrollPositionVertical for the horizontal axis. The header follows in
		/// Vertical mode and the time axis otherwise.
		/// </summary>
		public void SetScrollPositionHorizontal(double Value)
		{
			ScrollBar hsb = (ScrollBar)(FindName(this.Name + "PlannerScrollBarHorizontal"));
			
			if (hsb != null)
			{
				if (hsb.Maximum < Value)
					Value = hsb.Maximum;
				if (Value < 0)
					Value = 0;
				hsb.Value = Value;
				Canvas vp = (Canvas)FindName(this.Name + "ViewPort");
				Canvas vvp = (Canvas)vp.Children[0];
				vvp.SetValue(Canvas.LeftProperty, (double)(0 - Value));
				if (Mode == Planner.SelectionMode.Vertical)
				{
					vp = (Canvas)FindName(this.Name + "HeaderVP");
					vvp = (Canvas)vp.Children[0];
					vvp.SetValue(Canvas.LeftProperty, (double)(0 - Value));
				}
				else
				{
					 vp = (Canvas)FindName(this.Name + "TimeAxisVP");
					 vvp = (Canvas)vp.Children[0];
					vvp.SetValue(Canvas.LeftProperty, (double)(0 - Value));
				}
				ScrollHorizontal = Value;
			}
		}

		/// <summary>
		/// The Name becomes a fixed prefix plus k. Every FindName lookup in this file prefixes part
		/// names with this.Name, so part names stay distinct per Planner within one parent.
		/// </summary>
		private void SetUniqueID()
		{
			// A name is given only once. k becomes the index of this Planner among the parent's
			// children, or 0 when it is not found.
			if (_uniqueID.Length == 0)
			{
				int k = 0;
				if (this.Parent.GetType().ToString().ToUpper().Contains(".GRID"))
				{
					Grid g = this.Parent as Grid;
					for (int i = 0; i < g.Children.Count; i++)
					{
                        // Only children whose runtime type name is one of the two listed strings
                        // are compared. k is the index among all the parent's children: a planner
                        // that is the third child gets 2.
                        if (g.Children[i].GetType().ToString() == "LannoVo.Planner" || g.Children[i].GetType().ToString() == "VallaNix.Planner")
						{
							if (g.Children[i] == this)
							{
								k = i;
							}
						}
					}
				}
				else if (this.Parent.GetType().ToString().ToUpper().Contains(".CANVAS"))
				{
					Canvas c = this.Parent as Canvas;
					for (int i = 0; i < c.Children.Count; i++)
					{
                        if (c.Children[i].GetType().ToString() == "LannoVo.Planner" || c.Children[i].GetType().ToString() == "VallaNix.Planner")
						{
							if (c.Children[i] == this)
							{
								k = i;
							}
						}
					}
				}
                this.Name = "BRIRENEXPlanner" + k.ToString();
                _uniqueID = this.Name;
			}
		}

		/// <summary>
		/// _isUpdating clears only when the count reaches zero, so every BeginUpdate needs exactly
		/// one StopUpdate.
		/// </summary>
		public void StopUpdate()
		{
			_updateCount--;
			if (_updateCount == 0)
				_isUpdating = false;
		}

		/// <summary>
		/// Counts whole intervals from a base date, 0-based. Example: base 08:00, Interval 30
		/// minutes, 09:10 gives 2; with isEndTime the 10-minute remainder rounds up to 3.
		/// </summary>
		public int TimeStampToPos(DateTime TimeStamp, int Resource, bool isEndTime)
		{
			int Position = 0;
			DateTime BaseDate = StartTime;
			switch (DayMapping)
			{
				case Planner.DayMapType.MultiDayResource:
					BaseDate = StartTime.AddDays(Resource % NumberOfDays);
					break;

				case Planner.DayMapType.MultiResourceDay:
					// The base is the timestamp's own date at StartTime's clock time, so Resource
					// is not used in this mapping.
					BaseDate = new DateTime(TimeStamp.Year, TimeStamp.Month, TimeStamp.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
					break;

				case Planner.DayMapType.MultiDay:
					BaseDate = StartTime.AddDays(Resource);
					break;
			}
			TimeSpan ts = TimeStamp - BaseDate;
			// Both values are cast to long, so a time before the base gives a value truncated
			// toward zero, and its negative remainder never rounds up.
			Position = (int)((long)ts.TotalMilliseconds / (long)(Interval.TotalMilliseconds));
			if ((long)ts.TotalMilliseconds % (long)Interval.TotalMilliseconds > 0)
				if (isEndTime == true)
					Position++;
			return Position;
		}

        public PlannerGroupList Groups
        {
            get { return (PlannerGroupList)GetValue(GroupsProperty);  }
            set { SetValue(GroupsProperty, value); }
        }

        /// <summary>
        /// Property-changed callback for the Groups property; any new value rebuilds the view.
        /// </summary>
        private static void OnGroupAdded(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Planner pr = d as Planner;
            pr.Refresh();
        }

        #region Properties
        #region Get only
        public double FullHeaderSize
		{
			get
			{
				return _fullHeaderSize;
			}
		}

		public bool CtrlKeyDown
		{
			get
			{
				return _ctrlKeyDown;
			}
		}
		#endregion

		#region Get/Set
		/// <summary>
		/// Most setters below store the value and call Refresh, so each assignment rebuilds the
		/// view unless an update is already running.
		/// </summary>
		public bool AutoInsDel
		{
			get
			{
				return _autoInsDel;
			}
			set
			{
				_autoInsDel = value;
                Refresh();
			}
		}

		public bool AutoEditOnCreate
		{
			get
			{
				return _autoEditOnCreate;
			}
			set
			{
				_autoEditOnCreate = value;
                Refresh();
			}
		}

		public bool AutoCreateOnSelect
		{
			get
			{
				return _autoCreateOnSelect;
			}
			set
			{
				_autoCreateOnSelect = value;
                Refresh();
			}
		}

		[TypeConverter(typeof(DateTypeConverter))]
		public DateTime ActiveStartTime
		{
			get
			{
				return _activeStartTime;
			}
			set
			{
				_activeStartTime = value;
				Refresh();
			}
		}

		[TypeConverter(typeof(DateTypeConverter))]
		public DateTime ActiveEndTime
		{
			get
			{
				return _activeEndTime;
			}
			set
			{
				_activeEndTime = value;
				Refresh();
			}
		}

		public System.Windows.Media.Brush BorderBrush
		{
			get
			{
				return _borderBrush;
			}
			set
			{
				_borderBrush = value;
				Refresh();
			}
		}

		public DataTemplate CaptionContent
		{
			get
			{
				return _captionContent;
			}
			set
			{
				_captionContent = value;
				Refresh();
			}
		}

		/// <summary>
		/// Setting a width marks it as fixed, and Refresh then stops deriving the column width from
		/// the control's width.
		/// </summary>
		public double ColWidth
		{
			get
			{
				return _colWidth;
			}
			set
			{
				_colWidth = value;
				_colWidthSet = true;
				Refresh();
			}
		}

		public double ColCount
		{
			get
			{
				return _colCount;
			}
		}

		public Planner.Position CompletionPosition
		{
			get
			{
				return _completionPosition;
			}
			set
			{
				_completionPosition = value;
				Refresh();
			}
		}

		public Planner.Range CompletionRange
		{
			get
			{
				return _completionRange;
			}
			set
			{
				_completionRange = value;
				Refresh();
			}
		}

		public string ConfirmDeleteText
		{
			get
			{
                return MsgConfirmDelete;
			}
			set
			{
                MsgConfirmDelete = value;
				Refresh();
			}
		}

		public string ConfirmInsertText
		{
			get
			{
                return MsgConfirmInsert;
			}
			set
			{
                MsgConfirmInsert = value;
				Refresh();
			}
		}

		/// <summary>
		/// A non-null binding reads its data while the UI is disabled and then refreshes. Null only
		/// clears the reference and does not refresh.
		/// </summary>
		public PlannerDatabinding Databinding
		{
			get
			{
				return _databinding;
			}
			set
			{
				_databinding = value;
				if (Databinding != null)
				{
					DisableUI();
					Databinding.Read();
					EnableUI();
					Refresh();
				}
			}
		}

		/// <summary>
		/// Supplies the start date for the day mappings in SetPositions and the MultiDay header
		/// names.
		/// </summary>
		[TypeConverter(typeof(DateTypeConverter))]
		public DateTime Day
		{
			get
			{
				return _day;
			}
			set
			{
				_day = value;
				Refresh();
			}
		}

		/// <summary>
		/// Changes how SetPositions, PosToTimeStamp and TimeStampToPos turn column indexes into
		/// days.
		/// </summary>
		public Planner.DayMapType DayMapping
		{
			get
			{
				return _dayMapping;
			}
			set
			{
				_dayMapping = value;
				Refresh();
			}
		}

		public int DetailEditHeight
		{
			get
			{
				return _detailEditHeight;
			}
			set
			{
				_detailEditHeight = value;
				Refresh();
			}
		}

		public int DetailEditWidth
		{
			get
			{
				return _detailEditWidth;
			}
			set
			{
				_detailEditWidth = value;
				Refresh();
			}
		}

		public int EditIndex
		{
			get
			{
				return _editIndex;
			}
			set
			{
				// Leaving edit mode selects the item that was being edited. The assignment runs
				// inside an update section, so any Refresh reached during it returns at once.
				if (value == -1 && _editIndex > -1)
				{
					BeginUpdate();
					SelectedIndex = _editIndex;
					StopUpdate();
                }
                _editIndex = value;
				Refresh();
			}
		}

		public Planner.EditModes EditMode
		{
			get
			{
				return _editMode;
			}
			set
			{
				_editMode = value;
				Refresh();
			}
		}


		[TypeConverter(typeof(DateTypeConverter))]
		public DateTime EndTime
		{
			get
			{
				return _endTime;
			}
			set
			{
				_endTime = value;
                // Data-bound items are cleared before the rows are recomputed, since the time
                // range they were read for has changed.
                if (Databinding != null)
                {
                    ClearDBItems();
                }
                CalculateRowCount();
				Refresh();
			}
		}

		public string FieldFirstEndTime
		{
			get
			{
				return _fieldFirstEndTime;
			}
			set
			{
				_fieldFirstEndTime = value;
				Refresh();
			}
		}

		public string FieldFirstStartTime
		{
			get
			{
				return _fieldFirstStartTime;
			}
			set
			{
				_fieldFirstStartTime = value;
				Refresh();
			}
		}

		public string FieldEndTime
		{
			get
			{
				return _fieldEndTime;
			}
			set
			{
				_fieldEndTime = value;
				Refresh();
			}
		}

		public string FieldKey
		{
			get
			{
				return _fieldKey;
			}
			set
			{
				_fieldKey = value;
				Refresh();
			}
		}

		public string FieldNotes
		{
			get
			{
				return _fieldNotes;
			}
			set
			{
				_fieldNotes = value;
				Refresh();
			}
		}

		public string FieldRecurrency
		{
			get
			{
				return _fieldRecurrency;
			}
			set
			{
				_fieldRecurrency = value;
				Refresh();
			}
		}

		public string FieldResource
		{
			get
			{
				return _fieldResource;
			}
			set
			{
				_fieldResource = value;
				Refresh();
			}
		}

		public string FieldStartTime
		{
			get
			{
				return _fieldStartTime;
			}
			set
			{
				_fieldStartTime = value;
				Refresh();
			}
		}

		public string FieldSubject
		{
			get
			{
				return _fieldSubject;
			}
			set
			{
				_fieldSubject = value;
				Refresh();
			}
		}

		public double Gap
		{
			get
			{
				return _gap;
			}
			set
			{
				_gap = value;
				Refresh();
			}
		}

		#endregion
        #endregion
	}
}
