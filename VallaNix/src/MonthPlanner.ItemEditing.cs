/*
 * Finishes mouse gestures on month-planner items and runs their edit lifecycle. On left button
 * release, pi_MouseLeftButtonUp checks the move, left-resize and right-resize flags set while
 * dragging. It hit-tests the release point for a day cell, derives new dates from that cell's name
 * through CalculateDate, writes them to the matching Items entry found by Key, and raises
 * ItemMoved or ItemSized. A release with none of those gestures and isItemEdit set records the
 * item's indexes and calls GoToEditMode, which opens popup, in-place or detail editing. EndEditing
 * reverses that and raises ItemEdited; several DisplayList entries can share one Key, and their
 * times are combined to get an item's full span.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace VallaNix
{
	public partial class MonthPlanner : System.Windows.Controls.Canvas, IPlanner
	{
		/// <summary>
		/// The move branch returns after the first hit whose name contains RectangleCELL, so a move
		/// that lands on a cell skips the resize and edit branches below.
		/// </summary>
		void pi_MouseLeftButtonUp (object sender, MouseButtonEventArgs e)
		{
			FrameworkElement pi = sender as FrameworkElement;
			pi.ReleaseMouseCapture();
			this.isTrackingMouse = false;
			this._trackingMouseMove = false;

			if (this.itemMoveStarted)
			{
				this.itemMoveStarted = false;
				if (pi != null)
				{
					PlannerItem item = (PlannerItem)pi;
					pi.ReleaseMouseCapture();
					pi.Opacity = 1;
					pi.SetValue(Panel.ZIndexProperty, 10);
					this.isTrackingMouse = false;

					// GetHitTest fills hitsResultList with the elements under the release point,
					// and both loops below read that list.
					GetHitTest(e.GetPosition(GetPositionElement));

					// A cell counts as all-day when its name holds both Day and RectangleCELL; if
					// any hit qualifies, the timed-cell branch further down is skipped for every
					// hit.
					bool overAllDayContainer = false;
					foreach(UIElement uiElement in hitsResultList)
					{
						string itemName = GetNameProperty(uiElement as FrameworkElement);

						if (itemName.Contains("Day") && itemName.Contains("RectangleCELL"))
							overAllDayContainer = true;
					}

					foreach (UIElement el in hitsResultList)
					{
						string rectCellName = this.GetNameProperty(el as FrameworkElement);
						// The dragged piece and every other DisplayList piece with the same Key go
						// back to the canvas origin at full opacity; this runs for each hit
						// element, before any date changes.
						pi.SetValue(System.Windows.Controls.Canvas.TopProperty, (double)(0));
						pi.SetValue(System.Windows.Controls.Canvas.LeftProperty, (double)(0));

						foreach (PlannerItem elem in DisplayList)
						{
							if ((elem.Key == item.Key) && (elem != item))
							{
								elem.SetValue(System.Windows.Controls.Canvas.TopProperty, (double)(0));
								elem.SetValue(System.Windows.Controls.Canvas.LeftProperty, (double)(0));
								elem.Opacity = 1;
							}
						}

						if (overAllDayContainer && rectCellName.Contains("Day") && rectCellName.Contains("RectangleCELL"))
						{
							BeginUpdate();

							Rectangle r = (Rectangle)pi.FindName(this.Name + rectCellName);
							// activeMonth is saved before CheckNextMonth and CalculateDate run and
							// restored afterwards, so after the drop it holds the value it had
							// before.
							DateTime oldMonth = activeMonth;
							if (r != null)
								CheckNextMonth(r);

							DateTime newStartDay = CalculateDate(rectCellName, this);
							// The start moves back by iDragExtraDays from the dropped cell; for
							// example a cell on the 12th with iDragExtraDays 2 gives a start on
							// the 10th.
							newStartDay = newStartDay.AddDays(-iDragExtraDays);
							rectCellName = rectCellName.Replace(this.Name, "");

							// Substring(13) drops the first 13 characters, the length of
							// RectangleCELL, from the name left after this.Name is removed; a
							// third X-separated part equal to DayTwo moves the start one more day.
							String s = rectCellName.Substring(13, rectCellName.Length - 13);
							string[] a = s.Split('X');
							if (a[2].Equals("DayTwo"))
								newStartDay = newStartDay.AddDays(1.0);
							activeMonth = oldMonth;

							DateTime ed = item.EndTime;
							DateTime sd = item.StartTime;

							// The span runs from the earliest start to the latest end over all
							// DisplayList pieces sharing the Key, so an item drawn as several
							// pieces keeps its full length. Example: pieces 3rd 09:00 to 4th 00:00
							// and 4th 00:00 to 5th 17:00 give 2 days 8 hours.
							PlannerItemList edis = new PlannerItemList(this);
							foreach (PlannerItem edi in DisplayList)
							{
								if (item.Key == edi.Key)
								{
									edis.Add(edi);
									if (edi.StartTime < sd)
										sd = edi.StartTime;
									if (edi.EndTime > ed)
										ed = edi.EndTime;
								}
							}

							TimeSpan extendedTimeSpan = ed - sd;

							PlannerItem sourceItem = null;

							// When several Items share the Key, the last one wins, because the
							// loop never breaks.
							foreach (PlannerItem edI in this.Items)
							{
								if (edI.Key == item.Key)
								{
									sourceItem = edI;
								}
							}

							// The index is taken from Items, the same list it is used in.
							int curTarget = this.Items.IndexOf(sourceItem);

							// Only the date comes from the drop; the old start's hour, minute,
							// second and millisecond are kept, and the end is the new start plus
							// the combined span.
							PlannerItem target = this.Items[curTarget];
							target.StartTime = new DateTime(
									newStartDay.Year,
									newStartDay.Month,
									newStartDay.Day,
									target.StartTime.Hour,
									target.StartTime.Minute,
									target.StartTime.Second,
									target.StartTime.Millisecond);
							target.EndTime = target.StartTime.Add(extendedTimeSpan);

							// OnItemMoved is raised while the update begun above is still open,
							// before EndUpdate.
							OnItemMoved(new MonthPlannerItemEventArgs(target));
							this.EndUpdate();
						}
						else if (rectCellName.Contains("RectangleCELL") && !overAllDayContainer)
						{
							// Only elements whose Name contains PlannerItem are moved into a timed
							// cell.
							string plannerName = (string)item.GetValue(FrameworkElement.NameProperty);

							if (plannerName != null && plannerName.Contains("PlannerItem"))
							{
								BeginUpdate();

								string replace = rectCellName.Replace(this.Name, "");
								// The cell is looked up by its name with this.Name prefixed and,
								// if that finds nothing, by the bare name.
								Rectangle r = (Rectangle)pi.FindName(this.Name + replace);
								DateTime oldMonth = activeMonth;
								if (r == null)
									r = (Rectangle)pi.FindName(replace);
								if (r != null)
									CheckNextMonth(r);

								DateTime newStartDay = CalculateDate(rectCellName, this);
								newStartDay = newStartDay.AddDays(-iDragExtraDays);

								PlannerItem sourceItem = null;

								// isLastItem chooses the rule: when false the item keeps its time
								// of day and its start goes to the drop day; when true the dropped
								// cell becomes the end day.
								if (!isLastItem)
								{
									activeMonth = oldMonth;
									DateTime ed = item.EndTime;
									DateTime sd = item.StartTime;

									PlannerItemList edis = new PlannerItemList(this);
									foreach (PlannerItem edi in DisplayList)
									{
										if (item.Key == edi.Key)
										{
											edis.Add(edi);
											if (edi.StartTime < sd)
												sd = edi.StartTime;
											if (edi.EndTime > ed)
												ed = edi.EndTime;
										}
									}

									foreach (PlannerItem edI in this.Items)
									{
										if (edI.Key == item.Key)
										{
											sourceItem = edI;
										}
									}

									// If no Items entry shares the Key, the handler returns here
									// with no date changed.
									if (sourceItem == null)
										return;

									// sourceItem's own end also widens the span, so an end lying
									// past every displayed piece still counts.
									if (sourceItem.EndTime > ed)
										ed = sourceItem.EndTime;
									TimeSpan extendedTimeSpan = ed - sd;

									// newDaySpan is read before target's times are overwritten
									// below; for example 3rd 22:00 to 5th 01:00 gives 2, and an
									// item whose start equals its end keeps 0.
									int newDaySpan = 0;
									// The day count comes from the calendar dates, so it also holds
									// across a month end.
									if (sourceItem.StartTime != sourceItem.EndTime)
										newDaySpan = (sourceItem.EndTime.Date - sourceItem.StartTime.Date).Days;

									int curTarget = this.Items.IndexOf(sourceItem);

									PlannerItem target = this.Items[curTarget];
									target.StartTime = new DateTime(
											newStartDay.Year,
											newStartDay.Month,
											newStartDay.Day,
											target.StartTime.Hour,
											target.StartTime.Minute,
											target.StartTime.Second,
											target.StartTime.Millisecond);
									target.EndTime = target.StartTime.Add(extendedTimeSpan);

									// For a recurring item the recurrence start fields follow the
									// new start, RecurrencyEndTime moves by newDaySpan days (20th
									// becomes 22nd for a span of 2), and RecurrencyEndTimeFirst
									// takes the new end.
									if (target.Recurrency.Length > 0)
									{
										target.RecurrencyStartTime = target.StartTime;
										target.RecurrencyStartTimeFirst = target.StartTime;

										target.RecurrencyEndTime = target.RecurrencyEndTime.AddDays(newDaySpan);
										target.RecurrencyEndTimeFirst = target.EndTime;
									}

									OnItemMoved(new MonthPlannerItemEventArgs(target));
								}
								else
								{
									DateTime ed = item.EndTime;
									DateTime sd = item.StartTime;

									PlannerItemList edis = new PlannerItemList(this);
									// In this rule the span is collected from Items, not
									// DisplayList.
									foreach (PlannerItem edi in Items)
									{
										if (item.Key == edi.Key)
										{
											edis.Add(edi);
											if (edi.StartTime < sd)
												sd = edi.StartTime;
											if (edi.EndTime > ed)
												ed = edi.EndTime;
										}
									}

									TimeSpan extendedTimeSpan = ed - sd;

									foreach (PlannerItem edI in this.Items)
									{
										if (edI.Key == item.Key)
										{
											sourceItem = edI;
										}
									}

									int curTarget = this.Items.IndexOf(sourceItem);
									// newStartDay already had iDragExtraDays taken off, so adding
									// it back makes the end fall on the dropped cell's date, with
									// the start one span earlier. Example: a 2-day span dropped on
									// the 10th ends on the 10th and starts two days before.
									sourceItem.StartTime = newStartDay.Add(-extendedTimeSpan).AddDays(this.iDragExtraDays);
									sourceItem.EndTime = newStartDay.AddDays(this.iDragExtraDays);
									PlannerItem target = this.Items[curTarget];

									target.StartTime = newStartDay.Add(-extendedTimeSpan).AddDays(this.iDragExtraDays);
									target.EndTime = newStartDay.AddDays(this.iDragExtraDays);
									OnItemMoved(new MonthPlannerItemEventArgs(target));
									// isLastItem is cleared after use, so the next drop uses the
									// first rule unless something sets it again.
									this.isLastItem = false;
								}

								this.EndUpdate();
							}
						}

						if (rectCellName.Contains("RectangleCELL"))
							return;
					}
				}
			}

			// Left-edge resize: the dropped cell supplies a new start date, with no iDragExtraDays
			// offset, unlike a move.
			if (this.isTrackingSizeLeft)
			{
				this.isTrackingSizeLeft = false;

				PlannerItem pi2 = (PlannerItem)pi;

				pi2.SetValue(Panel.ZIndexProperty, 0);
				pi2.Opacity = 1;
				pi.ReleaseMouseCapture();

				GetHitTest(e.GetPosition(GetPositionElement));

				bool resizeApplied = false;

				foreach (UIElement el in hitsResultList)
				{
					string rectCellName = GetNameProperty(el as FrameworkElement);
					if (rectCellName.Contains("RectangleCELL"))
					{
						string plannerName = pi2.GetValue(FrameworkElement.NameProperty) as string;

						if (plannerName != null && plannerName.Contains("PlannerItem"))
						{
							BeginUpdate();

							Rectangle r = (Rectangle)pi.FindName(this.Name + rectCellName);

							if (r != null)
								CheckNextMonth(r);

							DateTime newStartDay = CalculateDate(rectCellName, this);

							DateTime ed = pi2.EndTime;
							DateTime sd = pi2.StartTime;

							PlannerItemList edis = new PlannerItemList(this);
							foreach (PlannerItem edi in Items)
							{
								if (pi2.Key == edi.Key)
								{
									edis.Add(edi);
									if (edi.StartTime < sd)
										sd = edi.StartTime;
									if (edi.EndTime > ed)
										ed = edi.EndTime;
								}
							}

							TimeSpan extendedTimeSpan = ed - sd;

							PlannerItem sourceItem = null;
							foreach (PlannerItem edI in this.Items)
							{
								if (edI.Key == pi2.Key)
								{
									sourceItem = edI;
								}
							}

							// A new start later than sourceItem's end is ignored, so the start
							// never passes the end; the end is then set to the latest end in the
							// Key group.
							if (newStartDay <= sourceItem.EndTime)
								sourceItem.StartTime = newStartDay;

							int curTarget = this.Items.IndexOf(sourceItem);
							sourceItem.EndTime = ed;

							// The target is the entry found by the key search, and its index is
							// kept as the selected index.
							PlannerItem target = this.Items[curTarget];
							DateTime old = target.StartTime;
							bool changed = false;

							// changed records whether the start was written, and extendedTimeSpan
							// is reused as old start minus new start.
							if (newStartDay <= target.EndTime)
							{
								changed = true;
								target.StartTime = newStartDay;
								extendedTimeSpan = old - target.StartTime;
							}

							if (target.Recurrency.Length > 0 && changed)
							{
								// earliestDay defaults to the dragged piece and ends as the last
								// Items entry with the Key that starts before the new start.
								PlannerItem earliestDay = pi2;
								foreach (PlannerItem plannerItem in this.Items)
								{
									if (plannerItem.Key == pi2.Key && plannerItem.StartTime < target.StartTime)
									{
										earliestDay = plannerItem;
									}
								}

								// When the start moved later than old and past earliestDay, the
								// recurrence start is earliestDay's start plus the day-of-month
								// difference (old on the 5th, new on the 8th gives 3); otherwise
								// it goes back by extendedTimeSpan's whole days.
								if (target.StartTime > earliestDay.StartTime && old < target.StartTime)
								{
									int dayShift = target.StartTime.Day - (old).Day;
									target.RecurrencyStartTime = earliestDay.StartTime.AddDays(dayShift);
									target.RecurrencyStartTimeFirst = earliestDay.StartTime.AddDays(dayShift);
								}
								else
								{
									target.RecurrencyStartTime = earliestDay.StartTime.AddDays(-extendedTimeSpan.Days);
									target.RecurrencyStartTimeFirst = earliestDay.StartTime.AddDays(-extendedTimeSpan.Days);
								}
							}
							else
							{
								// Without recurrence, or with no start change, only the end is
								// reset to the group's latest end.
								target.EndTime = ed;
							}
							OnItemSized(new MonthPlannerItemEventArgs(target));
							this._selectedIndexDL = curTarget;

							resizeApplied = true;
							this.EndUpdate();
						}
					}
				}

				// With no cell under the pointer, the start comes from the dragged piece and the
				// end from the latest end in the Key group, and ItemSized is still raised.
				if (!resizeApplied)
				{
					this.BeginUpdate();

					//compute again
					PlannerItemList edis = new PlannerItemList(this);
					DateTime ed = pi2.EndTime;
					foreach (PlannerItem edi in Items)
					{
						if (pi2.Key == edi.Key)
						{
							edis.Add(edi);
							if (edi.EndTime > ed)
								ed = edi.EndTime;
						}
					}

					PlannerItem sourceItem = null;
					foreach (PlannerItem edI in this.Items)
					{
						if (edI.Key == pi2.Key)
						{
							sourceItem = edI;
						}
					}

					sourceItem.StartTime = pi2.StartTime;
					sourceItem.EndTime = ed;

					PlannerItem target = sourceItem;
					target.StartTime = pi2.StartTime;
					target.EndTime = ed;

					OnItemSized(new MonthPlannerItemEventArgs(target));
					this.EndUpdate();
				}
			}

			// Right-edge resize: the dropped cell supplies a new end day, pushed to 23:59:59 so
			// the whole day is covered.
			if (this.isTrackingSizeRight)
			{
				this.isTrackingSizeRight = false;

				PlannerItem pi2 = (PlannerItem)pi;

				pi2.SetValue(Panel.ZIndexProperty, 0);
				pi2.Opacity = 1;

				pi.ReleaseMouseCapture();
				GetHitTest(e.GetPosition(GetPositionElement));

				bool resizeApplied = false;

				foreach (UIElement el in hitsResultList)
				{
					string rectCellName = GetNameProperty(el as FrameworkElement);
					if (rectCellName.Contains("RectangleCELL"))
					{
						string plannerName = pi2.GetValue(FrameworkElement.NameProperty) as string;

						if (plannerName != null && plannerName.Contains("PlannerItem"))
						{
							BeginUpdate();

							Rectangle r = (Rectangle)pi.FindName(this.Name + rectCellName);

							if (r != null)
								CheckNextMonth(r);

							DateTime newEndDay = CalculateDate(rectCellName, this);
							newEndDay = newEndDay.AddHours(23).AddMinutes(59).AddSeconds(59);

							DateTime sd = pi2.StartTime;

							PlannerItemList edis = new PlannerItemList(this);
							foreach (PlannerItem edi in Items)
							{
								if (pi2.Key == edi.Key)
								{
									edis.Add(edi);
									if (edi.StartTime < sd)
									{
										sd = edi.StartTime;
									}
								}
							}

							PlannerItem sourceItem = null;

							foreach (PlannerItem edI in this.Items)
							{
								if (edI.Key == pi2.Key)
								{
									sourceItem = edI;
								}
							}

							bool changedEndDate = false;

							sourceItem.StartTime = sd;

							// The end moves only when it is at least a full day after the group's
							// earliest start. Example: with start 3rd 10:00, an end of 3rd
							// 23:59:59 is 13:59:59 away and is rejected, while 4th 23:59:59 is 1
							// day 13:59:59 away and is kept.
							if ((newEndDay - sourceItem.StartTime).TotalDays >= 1)
							{
								sourceItem.EndTime = newEndDay;
								changedEndDate = true;
							}

							int curTarget = this.Items.IndexOf(sourceItem);

							PlannerItem target = this.Items[curTarget];
							DateTime old = target.EndTime;
							int dayShift = 0;

							// Only day-of-month numbers are compared here, not months.
							if (newEndDay.Day >= target.StartTime.Day)
							{
								target.EndTime = newEndDay;

								dayShift = old.Day - target.StartTime.Day;
							}

							if (target.Recurrency.Length > 0 && changedEndDate)
							{
								PlannerItem earliestDay = pi2;
								PlannerItem latestDay = pi2;
								// temp starts at DateTime's default, its earliest value, so the
								// first Key match always becomes latestDay.
								DateTime temp = new DateTime();

								foreach (PlannerItem plannerItem in this.Items)
								{
									if (plannerItem.Key == pi2.Key && plannerItem.StartTime < target.StartTime)
									{
										earliestDay = plannerItem;
									}
									if (plannerItem.Key == pi2.Key && plannerItem.EndTime > temp)
									{
										latestDay = plannerItem;
										temp = plannerItem.EndTime;
									}
								}

								if (changedEndDate)
								{
									// dayShift becomes RecurrencyEndTimeFirst's day minus the old
									// end's day (9th and 6th give 3); RecurrencyEndTime is
									// latestDay's end less that many days, and
									// RecurrencyEndTimeFirst is earliestDay's end less the same.
									dayShift = target.RecurrencyEndTimeFirst.Day - old.Day;
									target.RecurrencyEndTime = latestDay.EndTime.AddDays(-dayShift);
									target.RecurrencyEndTimeFirst = earliestDay.EndTime.AddDays(-dayShift);
								}
							}
							else
							{
								// Without recurrence or an accepted end, only the start is set to
								// the group's earliest start.
								target.StartTime = sd;
							}

							OnItemSized(new MonthPlannerItemEventArgs(target));
							resizeApplied = true;
							this.EndUpdate();
						}
					}
				}

				// With no cell under the pointer, the group's earliest start and latest end are
				// recomputed, and the end is written only when it is not before the start.
				if (!resizeApplied)
				{
					BeginUpdate();

					//compute again
					PlannerItemList edis = new PlannerItemList(this);
					DateTime ed = pi2.EndTime;
					DateTime sd = pi2.StartTime;
					foreach (PlannerItem edi in Items)
					{
						if (pi2.Key == edi.Key)
						{
							edis.Add(edi);
							if (edi.EndTime > ed)
								ed = edi.EndTime;
							if (edi.StartTime < sd)
								sd = edi.StartTime;
						}
					}

					PlannerItem sourceItem = null;
					foreach (PlannerItem edI in this.Items)
					{
						if (edI.Key == pi2.Key)
						{
							sourceItem = edI;
						}
					}
					sourceItem.StartTime = sd;

					if (ed >= sourceItem.StartTime)
						sourceItem.EndTime = ed;

					int curTarget = this.Items.IndexOf(sourceItem);

					PlannerItem target = this.Items[curTarget];
					target.StartTime = sd;
					if (ed >= target.StartTime)
						target.EndTime = ed;

					OnItemSized(new MonthPlannerItemEventArgs(target));
					this._selectedIndexDL = curTarget;
					this.EndUpdate();
				}
			}

			// A plain release opens editing: _editIndexDL is the piece's DisplayList index and
			// EditIndex the last Items index with the same Key, both of which GoToEditMode reads.
			if (!this.itemMoveStarted && !this.isTrackingMouse && this.isItemEdit)
			{
				BeginUpdate();
				this.isItemEdit = false;

				if (pi != null)
				{
					pi.ReleaseMouseCapture();
					PlannerItem item = (PlannerItem)pi;

					int index = this.DisplayList.IndexOf(item);
					this._editIndexDL = index;

					for (int i = 0; (i < Items.Count); i++)
					{
						if (Items[i].Key == item.Key)
						{
							this.EditIndex = i;
						}
					}

					GoToEditMode();
				}
				StopUpdate();
			}

		}

		/// <summary>
		/// Opens the editor for DisplayList[_editIndexDL] and does nothing for an out-of-range
		/// index; read-only and background items get no editor. PopupDetail only hides the notes
		/// and switches state, InPlace fills a text editor, and Detail enlarges the item and loads
		/// ItemEditingContent.
		/// </summary>
		void GoToEditMode()
		{
			if (_editIndexDL >= 0 && _editIndexDL < this.DisplayList.Count)
			{
				BeginUpdate();
				PlannerItem item = this.DisplayList[_editIndexDL];

				// With data binding on, an item that has no data context cannot be edited and is
				// skipped. The update begun above is finished before returning.
				if (this.Databinding != null && item.DataContext == null)
				{
					StopUpdate();
					return;
				}

				if (!item.ReadOnly)
				{
					if (!item.BackgroundItem)
					{
						if (this.ItemEditing != null)
						{
							// The offset is the item's top-left corner in main window coordinates,
							// computed only when ItemEditing has handlers.
							GeneralTransform gt = item.TransformToVisual(Application.Current.MainWindow);
							Point p = gt.Transform(new Point(0, 0));
							OnItemEditing(new MonthPlannerItemOffsetEventArgs(item, p));
						}

						if (EditMode == MonthPlanner.EditModes.PopupDetail)
						{
							TextBlock notesText = item.GetNotesText();
							notesText.Visibility = Visibility.Hidden;
							item.GoToEditState(true);
						}

						else if (EditMode == MonthPlanner.EditModes.InPlace)
						{
						TextBlock notesText = item.GetNotesText();
						this.currentEdit = item.GetEditor();
						if (this.currentEdit != null)
						{
							if (notesText != null)
							{
								notesText.Visibility = Visibility.Hidden;
							}
							// A null item text is shown as an empty editor.
							if (item.Text == null)
							{
								this.currentEdit.Text = string.Empty;
							}
							else
							{
								this.currentEdit.Text = item.Text;
							}
							this.currentEdit.Visibility = Visibility.Visible;
							item.GoToEditState(true);
							this.isEditMode = true;
							// A new one-shot 200 ms DispatcherTimer is started per edit;
							// timer_Tick then focuses the editor.
							DispatcherTimer timer = new DispatcherTimer();
							timer.Interval = TimeSpan.FromMilliseconds(200.0);
							timer.Tick += new EventHandler(this.timer_Tick);
							timer.Start();
						}
						}
						else if (this.EditMode == MonthPlanner.EditModes.Detail)
						{
							int curIndex = this.EditIndex;
							item.GoToEditState(true);

							// When the edited Items entry has a ParentItem, the parent's index is
							// used, or 0 if the parent is not in Items.
							PlannerItem rootItem = this.Items[curIndex].ParentItem;
							if (rootItem != null)
							{
								int rootIndex = this.Items.IndexOf(rootItem);
								if (rootIndex >= 0)
								{
									curIndex = rootIndex;
								}
								else
								{
									curIndex = 0;
								}
							}

							// The animation and content load run only when the index differs from
							// PrevIndex or PrevIndex is -1, which EndEditing sets; opening the
							// same item again without EndEditing changes nothing more.
							if (curIndex != this.PrevIndex || this.PrevIndex == -1)
							{
								TextBlock notesText = item.GetNotesText();
								notesText.Visibility = Visibility.Hidden;
								// ZIndex 9999 draws the enlarged item above pieces left at ZIndex
								// 10 or 0 by the mouse handler.
								item.SetValue(Panel.ZIndexProperty, 9999);
								EditAnimation(item, true, 0, 0);
								item.Opacity = 1;

								// The pre-edit size is kept so EndEditing can animate back to it.
								ItemWidth = item.Width;
								ItemHeight = item.Height;

								this.EditIndex = curIndex;
								PrevIndex = curIndex;
								if (ItemEditingContent != null)
								{
									// A fresh copy of ItemEditingContent, bound to the item's
									// DataContext, replaces the edit template's content.
									FrameworkElement content = (FrameworkElement)this.ItemEditingContent.LoadContent();
									content.DataContext = item.DataContext;
									item.GetEditTemplate().Content = content;
								}

							}
						}
					}

				}
				StopUpdate();
			}
		}

		/// <summary>
		/// Closes editing for DisplayList[_editIndexDL]; out-of-range indexes return at once.
		/// thatItem is the last Items entry with the same Key.
		/// </summary>
		public void EndEditing()
		{
			if (_editIndexDL < 0 || _editIndexDL >= this.DisplayList.Count)
				return;
			BeginUpdate();
			PlannerItem thatItemDL = this.DisplayList[_editIndexDL];
			PlannerItem thatItem = null;
			foreach (PlannerItem edi in Items)
			{
				if (thatItemDL.Key == edi.Key)
				{
					thatItem = edi;
				}
			}
			thatItemDL.SetValue(Panel.ZIndexProperty, 0);
			thatItemDL.GoToSelectedState(true, true);
{

			TextBlock notesText = this.DisplayList[_editIndexDL].GetNotesText();
			TextBox valueText = this.DisplayList[_editIndexDL].GetEditor();
			if (EditMode == MonthPlanner.EditModes.InPlace)
			{
				if (notesText != null && valueText != null)
				{
					notesText.Visibility = Visibility.Visible;
					valueText.Visibility = Visibility.Hidden;

					// The edited text is copied to every DisplayList piece sharing the Key and to
					// the Items entry.
					foreach (PlannerItem plIt in DisplayList)
					{
						if (plIt.Key == thatItemDL.Key)
							plIt.Text = valueText.Text;
					}

					thatItem.Text = valueText.Text;
				}
			}
			else if (EditMode == EditModes.Detail)
			{
				// Resetting PrevIndex lets GoToEditMode animate again next time, and the reverse
				// animation uses the size saved there.
				PrevIndex = -1;
				EditAnimation(thatItemDL, false, this.ItemWidth, this.ItemHeight);
			}

			if (ItemContent != null)
			{
				// Any exception while loading or binding ItemContent is swallowed before the
				// assignment, so the template keeps its previous content.
				try
				{
				FrameworkElement normalContent = (FrameworkElement)this.ItemContent.LoadContent();
				normalContent.DataContext = Items[EditIndex].DataContext;
				thatItemDL.GetEditTemplate().Content = normalContent;
				}
				catch
				{
				}
			}
			else
			{
				thatItemDL.GetEditTemplate().Content = null;
			}

			// Both indexes go to -1, which GoToEditMode and EndEditing treat as out of range.
			this.EditIndex = -1;
			this._editIndexDL = -1;

			StopUpdate();

			// ItemEdited is raised after StopUpdate, and only when an Items entry with the Key was
			// found.
			if (thatItem != null)
				OnItemEdited(new MonthPlannerItemEventArgs(thatItem));
}
		}

		/// <summary>
		/// Runs once, since the timer stops on its first tick; it focuses the editor, puts the
		/// caret after the last character with nothing selected, and clears currentEdit.
		/// </summary>
		private void timer_Tick (object sender, EventArgs e)
		{
			DispatcherTimer timer = sender as DispatcherTimer;
			timer.Stop();
			timer = null;
			if (this.currentEdit != null)
			{
				this.currentEdit.Visibility = Visibility.Visible;
				this.currentEdit.Focus();
				this.currentEdit.LostFocus += new RoutedEventHandler(this.currentEdit_LostFocus);
				this.currentEdit.SelectionStart = this.currentEdit.Text.Length;
				this.currentEdit.SelectionLength = 0;
				this.currentEdit = null;
			}
		}

		private void currentEdit_LostFocus (object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// A delete completes only when the press also started on the delete button, as
		/// pi_DeleteButtonMouseDown sets the flag; the flag is cleared on every release.
		/// </summary>
		void pi_DeleteButtonMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (isDeleteButtonDown)
			{
				FrameworkElement pi = sender as FrameworkElement;
				PlannerItem item = (PlannerItem)pi;
				_selectedIndexDL = DisplayList.IndexOf(item);
				DeleteAnimation(item);
			}
			isDeleteButtonDown = false;
		}

		void pi_DeleteButtonMouseDown(object sender, MouseButtonEventArgs e)
		{
			isDeleteButtonDown = true;
		}

	}
}
