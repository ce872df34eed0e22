/*
 * Moves and resizes planner items on the month canvas with the mouse, and raises the item events
 * that also write changes through `Databinding`. A caption mouse-down records the start point,
 * captures the mouse and selects every display piece that shares the item's Key. It also derives
 * `iDragExtraDays` by hit-testing and parsing cell rectangle names. `pi_MouseMove` then shifts all
 * those pieces by the pointer delta and works out a new date range for preview. The resize handles
 * set `isTrackingSizeLeft` or `isTrackingSizeRight` and go through `dragger_MouseLeftButtonDown`.
 * All handlers share `beginX` and `beginY`, and `GetHitTest` fills the shared `hitsResultList`
 * that the date lookups read.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace VallaNix
{
    #region "Planner"
    public partial class MonthPlanner : Canvas, IPlanner
    {

        #region "Delegates and Handlers"

        /// <summary>
        /// Dragging and both kinds of resizing run in this one handler. Which branch runs depends
        /// on which tracking flags the mouse-down handlers set.
        /// </summary>
        private void pi_MouseMove(object sender, MouseEventArgs e)
        {
            //This function handles displacing the item by the x and y positions supplied.

            var frameworkElement = sender as FrameworkElement;

		    var x1 = e.GetPosition(GetPositionElement).X;
		    var y1 = e.GetPosition(GetPositionElement).Y;
            // Nothing happens until the pointer leaves a box of plus or minus 2 around the last
            // recorded point. For example, with beginX 100, an x1 of 102 is ignored and an x1 of
            // 103 is processed. The start point is reset after each processed step, so the
            // threshold applies to every step.
            if (y1 > beginY + 2 || x1 > beginX + 2 || x1 < beginX - 2 || y1 < beginY - 2)
            {
		        // `isTrackingMouse` is set only by `pi_CaptionMouseDown`. `itemMoveStarted`
		        // records that a real drag, beyond the threshold, took place.
		        if (isTrackingMouse)
                {
                    itemMoveStarted = true;
                    if (frameworkElement != null)
                    {
                        var plannerItem = frameworkElement as PlannerItem;
                        if (plannerItem != null)
                        {
                            // ZIndex 999 draws the dragged piece above its neighbours. The resize
                            // branches use 99999 instead.
                            frameworkElement.SetValue(Panel.ZIndexProperty, 999);
                            var item = (Thickness)frameworkElement.GetValue(FrameworkElement.MarginProperty);
                            var left = item.Left;
                            var top = item.Top;
                            // The new margin is the old margin plus the pointer delta. For
                            // example, Left 50 with beginX 100 and x1 110 gives Left 60.
                            var nx = left + (x1 - beginX);
                            var ny = top + (y1 - beginY);
                            var m2 = new Thickness(nx, ny, item.Right, item.Bottom);
                            frameworkElement.SetValue(FrameworkElement.MarginProperty, m2);
                            frameworkElement.Opacity = 0.4;

                            // One item can be shown as several display pieces with the same Key.
                            // Each piece is shifted by the same delta, so they move and fade
                            // together.
                            foreach (var pitem in DisplayList)
                            {
                                if (pitem.Key == plannerItem.Key & pitem != plannerItem)
                                {
                                    item = (Thickness)pitem.GetValue(FrameworkElement.MarginProperty);
                                    left = item.Left;
                                    top = item.Top;
                                    nx = left + (x1 - beginX);
                                    ny = top + (y1 - beginY);
                                    m2 = new Thickness(nx, ny, item.Right, item.Bottom);
                                    pitem.SetValue(FrameworkElement.MarginProperty, m2);
                                    pitem.Opacity = 0.4;
                                }
                            }

                            // The start point is reset so the next move measures only its own
                            // increment. Without this the deltas would add up and the item would
                            // run ahead of the pointer.
                            beginX = x1;
                            beginY = y1;

                            GetHitTest(new Point(e.GetPosition(GetPositionElement).X, e.GetPosition(GetPositionElement).Y));
                            // Default DateTime values mean no cell was found under the pointer.
                            // The test before the preview checks for this.
                            var newDate = new DateTime();
                            var newEndDate = new DateTime();

                            var newStartDate = plannerItem.StartTime;

                            //To get the start and end dates for an item we hit the Rectangle - whose name contains its datetime.

                            foreach (UIElement hit in hitsResultList)
                            {
                                var rect = GetNameProperty(hit as FrameworkElement);
                                var recName = (string)plannerItem.GetValue(FrameworkElement.NameProperty);
                                // Only cell rectangles carry a date in their name, and
                                // `CalculateDate` turns that name into a date. Going back
                                // `iDragExtraDays` keeps the grab offset. If the item was grabbed
                                // two cells after its start, pointing at the 15th gives a start of
                                // the 13th.
                                if (rect.Contains("RectangleCELL"))
                                {
                                    newDate = CalculateDate(rect, this);
                                    // The preview end keeps the item's current length: the new
                                    // start plus EndTime minus StartTime.
                                    var duration = plannerItem.EndTime - plannerItem.StartTime;

                                    newDate = newDate.AddDays(-iDragExtraDays);
                                    newEndDate = newDate.Add(duration);

                                }
                            }

                            // The preview runs if either date was set by the hit test loop.
                            if (newDate != new DateTime() | newEndDate != new DateTime())
                            {

                                // In each branch the end is the stored EndTime of the matching
                                // entry in Items, shifted by newDate minus newStartDate; the shift
                                // is zero when they are equal. For example, start 10th, end 12th
                                // and newDate 14th give a shift of 4 days and an end of 16th.
                                foreach (var item1 in Items)
                                {
                                    if (item1.Key == plannerItem.Key)
                                    {
                                        if (newStartDate > newDate)
                                        {
                                            var days = (newDate - newStartDate);
                                            newEndDate = item1.EndTime + days;
                                        }
                                        if (newStartDate < newDate)
                                        {
                                            var days = (newDate - newStartDate);
                                            newEndDate = item1.EndTime + days;
                                        }
                                        if (newStartDate == newDate)
                                        {
                                            newEndDate = item1.EndTime;
                                        }
                                    }

                                }

                                // If an entry with the same Key starts before this piece's
                                // StartTime, the start is moved back to that earlier StartTime and
                                // the same shift is kept. For example, a piece starting the 8th,
                                // an entry starting the 3rd and newDate the 10th give a shift of 2
                                // and a newDate of the 5th. It then sets `isLastItem`.
                                foreach (var item2 in Items)
                                {
                                    if (item2.Key == plannerItem.Key & newStartDate > item2.StartTime)
                                    {
                                        var days = (newDate - newStartDate);
                                        newStartDate = item2.StartTime;
                                        newDate = newStartDate.Add(days);
                                        isLastItem = true;
                                    }

                                }

                                // The computed range is passed to `ApplyDragHinting` only when
                                // `ShowSelectionPreview` is on.
                                if (ShowSelectionPreview)
                                {
                                    ApplyDragHinting(newDate, newEndDate);
                                }

                            }

                        }
                    }

                }

                // A left resize shrinks the width by the delta and grows the left margin by the
                // same delta, so the right edge stays put. For example, Width 200, Left 50, beginX
                // 100 and x1 120 give Width 180 and Left 70.
                if (isTrackingSizeLeft)
                {
                    if (frameworkElement != null)
                    {
                        frameworkElement.SetValue(Panel.ZIndexProperty, 99999);
                        var item = (PlannerItem)frameworkElement;
                        var pInfo = item.GetValue(FrameworkElement.MarginProperty);
                        var z1 = ((Thickness)(pInfo));
                        var l = z1.Left + (x1 - beginX);
                        var nx = frameworkElement.Width - x1 + beginX;

                        // dayCellWidth is the minimum width. When it is reached, the left margin
                        // is also held, so the item cannot slide right once it is at minimum
                        // width.
                        if (nx < dayCellWidth)
                        {
                            nx = dayCellWidth;
                            l = z1.Left;
                        }
                        frameworkElement.Width = nx;
                        item.SetValue(FrameworkElement.MarginProperty, new Thickness(l, z1.Top, z1.Right, z1.Bottom));
                        item.Opacity = 0.4;
                        beginX = x1;
                        beginY = y1;
                    }
                }
                if (isTrackingSizeRight)
                {
                    if (frameworkElement != null)
                    {
                        frameworkElement.SetValue(Panel.ZIndexProperty, 99999);
                        
	                    // A right resize changes only Width by the delta and leaves the margin
	                    // alone, so the left edge stays fixed. For example, Width 200 with x1 90
	                    // and beginX 100 gives 190, clamped at `dayCellWidth`.
	                    var nx = frameworkElement.Width + ( x1 - beginX);
                        if (nx < dayCellWidth)
                        {
                            nx = dayCellWidth;
                        }
                        frameworkElement.Width = nx;
                        var itemp = (PlannerItem)frameworkElement;
                        itemp.Opacity = 0.4;
                        beginX = x1;
                        beginY = y1;
                    }

                }
            }
        }

        private void pi_CaptionMouseDown(object sender, MouseButtonEventArgs e)
        {
            //This event handler enables the participant to pinpoint where on the item the control was clicked - the same position will be used when the control
            // is placed on the completed Planner.

            var relY = 0;
            var relPosRectangle = 0;

            // A move does not start while a delete button or a resize is in progress, so two
            // gestures never drive the same item at once.
            if (!isDeleteButtonDown & !isTrackingSizeLeft & !isTrackingSizeRight)
            {
                BeginUpdate();
                beginX = e.GetPosition(GetPositionElement).X;
                beginY = e.GetPosition(GetPositionElement).Y;
                isTrackingMouse = true;

                var frameworkElement = sender as FrameworkElement;
                if (frameworkElement != null)
                {
                    // Capturing the mouse keeps MouseMove events coming to this item after the
                    // pointer leaves its bounds, which `pi_MouseMove` depends on.
                    frameworkElement.CaptureMouse();
                }

                //Style plannerItem and clear all others

                if (frameworkElement != null)
                {
                    var plannerItem = sender as PlannerItem;
                    var index = DisplayList.IndexOf((PlannerItem)frameworkElement);

                    // The stored index is range-checked before use. The previous selection and
                    // every other piece are reset to normal state.
                    if (_selectedIndexDL >= 0 && _selectedIndexDL < DisplayList.Count)
                    {
                        var item = DisplayList[_selectedIndexDL];
                        if (_selectedIndexDL != index)
                        {
                            item.GotoNormalState(true, true);
                        }

                        BeginUpdate();
                        foreach (var pitem in DisplayList)
                        {
                            if (pitem != plannerItem) pitem.GotoNormalState(true, true);
                            if (item.Key == pitem.Key & pitem != item)
                            {
                                pitem.GotoNormalState(true, true);
                            }
                        }
                        StopUpdate();
                    }
                    // The clicked piece and every piece with its Key are selected, so an item
                    // split into several pieces highlights as a whole. The index is kept for later
                    // handlers.
                    plannerItem.GoToSelectedState(true, true);
                    _selectedIndexDL = index;

                    BeginUpdate();
                    foreach (var pitem in DisplayList)
                    {
                        if (pitem.Key == plannerItem.Key & pitem != plannerItem) pitem.GoToSelectedState(true, true);
                    }
                    StopUpdate();

                    if (ItemSelected != null)
                    {
                        OnItemSelected(new MonthPlannerItemEventArgs((PlannerItem)frameworkElement));
                    }

                }

                {
                    //Calculate the position of the mousedown within the item.

                    var plannerItem = sender as PlannerItem;

                    // This is a fresh hit test at the click point. Its results give the two
                    // numbers whose difference becomes the drag offset.
                    GetHitTest(new Point(e.GetPosition(GetPositionElement).X, e.GetPosition(GetPositionElement).Y));
                    foreach (UIElement hit in hitsResultList)
                    {
                        var rect = GetNameProperty(hit as FrameworkElement);
                        var recName = (string)plannerItem.GetValue(FrameworkElement.NameProperty);
                        // The test is on the item's own Name, not the hit's. The start date's
                        // rectangle ID has the planner Name removed, the first 13 characters
                        // skipped, and the text before the first 'X' parsed. `int.Parse` throws if
                        // that text is not numeric.
                        if (recName.Contains("PlannerItem"))
                        {
                            var ruId = CalculateRectangleIDFromDate(plannerItem.StartTime);
                            ruId = ruId.Replace(Name, "");
                            var parts = ruId.Substring(13, ruId.Length - 13).Split('X');
                            relY = int.Parse(parts[0]);
                        }

                        // The cell under the pointer is parsed the same way, giving the number to
                        // compare with the start's.
                        if (rect.Contains("RectangleCELL"))
                        {
                            rect = rect.Replace(Name, "");
                            var parts = rect.Substring(13, rect.Length - 13).Split('X');
                            relPosRectangle = int.Parse(parts[0]);
                        }
                    }
                    // For `pi_MouseMove` this offset says how far into the item the click landed.
                    // If no matching name was hit, that side stays 0.
                    iDragExtraDays = relPosRectangle - relY;
                    StopUpdate();
                }
            }
        }

        public event EventHandler<MonthPlannerItemEventArgs> ItemSelected;

        /// <summary>
        /// The delegate is copied to a local before the null test, so it cannot become null between
        /// the test and the call.
        /// </summary>
        private void OnItemSelected(MonthPlannerItemEventArgs e)
        {
            var handler = ItemSelected;
            if (handler != null)
            {
                handler(this, e);
            }

        }

        /// <summary>
        /// The right resize handle sets its flag and then shares the common start logic.
        /// </summary>
        private void pi_ResizeRight(object sender, MouseButtonEventArgs e)
        {
            isTrackingSizeRight = true;
            dragger_MouseLeftButtonDown(sender, e);
        }

        /// <summary>
        /// Stores the start position of a resize drag, captures the mouse and selects the item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dragger_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This records the same start point and mouse capture that the resize branches of
            // `pi_MouseMove` measure from.
            beginX = e.GetPosition(GetPositionElement).X;
            beginY = e.GetPosition(GetPositionElement).Y;
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                frameworkElement.CaptureMouse();
            }

	        var i = sender as PlannerItem;
	        _selectedIndexDL = DisplayList.IndexOf(i);
        }
        
        /// <summary>
        /// The left resize handle works like the right one but sets `isTrackingSizeLeft`.
        /// </summary>
        private void pi_ResizeLeft(object sender, MouseButtonEventArgs e)
        {
            //This event handler fires when a resizing button is pushed.
            isTrackingSizeLeft = true;

            dragger_MouseLeftButtonDown(sender, e);
        }

        private void pi_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void MonthPlanner_GotFocus(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// `_isSizeChanged` is set before `Refresh`, so the refresh can see that it was caused by a
        /// resize.
        /// </summary>
        private void MonthPlanner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _uniqueID = Name;
            SetUniqueID();
            _isSizeChanged = true;

            //Refresh every time the window is resized
            Refresh();
        }

        #endregion

        private void MonthPlanner_Loaded(object sender, RoutedEventArgs e)
        {
            _isLoaded = true;
			_uniqueID = Name;
            SetUniqueID();
            // Handlers are removed before they are added, so a second Loaded event does not attach
            // them twice. Then the data binding is refreshed.
            KeyDown -= MonthPlanner_KeyDown;
            KeyUp -= MonthPlanner_KeyUp;
            MouseLeftButtonDown -= gMonthPlanner_MouseLeftButtonDown;
            KeyDown += MonthPlanner_KeyDown;
            KeyUp += MonthPlanner_KeyUp;
	        MouseLeftButtonDown += gMonthPlanner_MouseLeftButtonDown;

	        RefreshSQLPlannerDataBinding();
        }

        /// <summary>
        /// Losing focus recolors the cell rectangles.
        /// </summary>
        private void MonthPlanner_LostFocus(object sender, RoutedEventArgs e)
        {
            RecolorRectangles(this);
        }

		/// <summary>
		/// Clicking the planner itself moves focus to a ContentControl named after the planner's
		/// Name plus "FOCUS" and then ends any edit. This requires that control to exist.
		/// </summary>
		private void gMonthPlanner_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
            var frm = (ContentControl)FindName(Name + "FOCUS");

			frm.Focus();

			EndEditing();
		}

        public event EventHandler<MonthPlannerItemEventArgs> ItemInserted;

        /// <summary>
        /// `DBItem` is set before the insert. Later delete, move and size events call the data
        /// binding only for items that have this flag.
        /// </summary>
        private void OnItemInserted(MonthPlannerItemEventArgs e)
        {
            ResetSelection();
			if (Databinding != null)
			{
				e.Item.DBItem = true;
				Databinding.Insert(e.Item);
			}

            if (ItemInserted != null)
            {
                var handler = ItemInserted;
                if (handler != null)
                {
                    handler(this, e);
                }

            }
        }

        public event EventHandler<MonthPlannerItemEventArgs> ItemDeleted;

        /// <summary>
        /// A deleted item is removed from the data binding only if it was stored there. Subscribers
        /// are notified either way.
        /// </summary>
        private void OnItemDeleted(MonthPlannerItemEventArgs e)
        {
            ResetSelection();
            if (Databinding != null && e.Item.DBItem)
            {
                //Remove item from the database
                Databinding.Delete(e.Item);
            }

            if (ItemDeleted != null)
            {
                var handler = ItemDeleted;
                if (handler != null)
                {
                    handler(this, e);
                }

            }

        }

        public event EventHandler<MonthPlannerItemEventArgs> ItemMoved;

        /// <summary>
        /// A moved item is written back through `Databinding.Update` when it is a database item.
        /// </summary>
        private void OnItemMoved(MonthPlannerItemEventArgs e)
        {
            ResetSelection();
            if (Databinding != null && e.Item.DBItem)
            {
                //Update the item into the database
                Databinding.Update(e.Item);
            }

            if (ItemMoved != null)
            {
                var handler = ItemMoved;
                if (handler != null)
                {
                    handler(this, e);
                }

            }

        }
        public event EventHandler<MonthPlannerItemEventArgs> ItemSized;

        /// <summary>
        /// A resized item is saved the same way as a moved one.
        /// </summary>
        private void OnItemSized(MonthPlannerItemEventArgs e)
        {
            ResetSelection();
            if (Databinding != null && e.Item.DBItem)
            {
                //Update the item into the database
                Databinding.Update(e.Item);
            }

            if (ItemSized != null)
            {
                var handler = ItemSized;
                if (handler != null)
                {
                    handler(this, e);
                }

            }

        }

	    public event EventHandler<MonthPlannerItemOffsetEventArgs> ItemEditing;

	    /// <summary>
	    /// This event only notifies subscribers and writes nothing to the data binding.
	    /// </summary>
	    private void OnItemEditing(MonthPlannerItemOffsetEventArgs e)
	    {
			if (ItemEditing != null)
			{
				var handler = ItemEditing;
				if (handler != null)
				{
				    handler(this, e);
				}

			}
	    }

        public event EventHandler<MonthPlannerItemEventArgs> ItemEdited;

        /// <summary>
        /// An edited item is saved only when `EditMode` is not None and the item is a database
        /// item.
        /// </summary>
        private void OnItemEdited(MonthPlannerItemEventArgs e)
        {
            if (Databinding != null && EditMode != EditModes.None && e.Item.DBItem)
            {
                //Update the item into the database
                Databinding.Update(e.Item);
            }

            if (ItemEdited != null)
            {
                var handler = ItemEdited;
                if (handler != null)
                {
                    handler(this, e);
                }

            }

        }

        public event EventHandler<EventArgs> Refreshed;

        private void OnRefreshed(EventArgs e)
        {
            if (Refreshed != null)
            {
                var handler = Refreshed;
                if (handler != null) handler(this, e);
            }
        }

        public event EventHandler<MonthPlannerItemEventArgs> SelectionChanging;

        private void OnSelectionChanging(MonthPlannerItemEventArgs e)
        {

            if (SelectionChanging != null)
            {
                var handler = SelectionChanging;
                if (handler != null)
                {
                    handler(this, e);
                }

            }

        }


        public event EventHandler<MonthPlannerItemEventArgs> SelectionChanged;

        private void OnSelectionChanged(MonthPlannerItemEventArgs e)
        {

            if (SelectionChanged != null)
            {
                var handler = SelectionChanged;
                if (handler != null)
                {
                    handler(this, e);
                }

            }

        }


        public event EventHandler<MonthPlannerItemEventArgs> ItemRecurrencyClick;

        private void OnItemRecurrencyClick(MonthPlannerItemEventArgs e)
        {
            var handler = ItemRecurrencyClick;
            if (handler != null)
            {
                handler(this, e);
            }

        }

        private void pi_RecurrencyMouseDown(object sender, MouseButtonEventArgs e)
        {
            RecButtonDown = true;

        }

        /// <summary>
        /// The recurrency event fires only on a release that follows a press recorded by
        /// `pi_RecurrencyMouseDown`. The flag is cleared first, so one press gives at most one
        /// event.
        /// </summary>
        private void pi_RecurrencyMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (RecButtonDown)
            {
                RecButtonDown = false;
                var frameworkElement = sender as FrameworkElement;
                if (frameworkElement != null)
                {
                    // The sender's position in `DisplayList` is used to pass the matching piece to
                    // subscribers.
                    var index = DisplayList.IndexOf((PlannerItem)frameworkElement);
                    if (ItemRecurrencyClick != null)
                    {
                        OnItemRecurrencyClick(new MonthPlannerItemEventArgs(DisplayList[index]));
                    }
                }

            }
        }

        private Cursor GetCursor()
        {
            return Cursors.SizeAll;
        }

        /// <summary>
        /// The result is true only when the user chooses OK; Cancel or closing the box gives false.
        /// </summary>
        private bool ShowMessageBox(string text)
        {
            var returnValue = false;

            const MessageBoxButton button = MessageBoxButton.OKCancel;
            const MessageBoxImage icon = MessageBoxImage.Question;
            var result = MessageBox.Show(text, "Please Confirm", button, icon);

            returnValue = result == MessageBoxResult.OK;

            return returnValue;
        }

        /// <summary>
        /// The shared list is cleared first so results from earlier tests do not carry over. WPF
        /// reports the visuals under the point topmost first.
        /// </summary>
        private void GetHitTest(Point pt)
        {
            hitsResultList.Clear();

            VisualTreeHelper.HitTest(this, null, MyHitTestResult, new PointHitTestParameters(pt));
        }
        private HitTestResultBehavior MyHitTestResult(HitTestResult result)
        {
            // Returning Continue makes the hit test collect every visual under the point, not just
            // the topmost one.
            hitsResultList.Add(result.VisualHit);

            return HitTestResultBehavior.Continue;
        }    


    }
    #endregion
}
