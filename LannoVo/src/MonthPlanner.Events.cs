/*
 * Handles mouse dragging and resizing of planner items in the month grid, exposes the control's
 * public events over private handler fields, and holds helpers for hit testing, element naming,
 * the shown date range and today's cell style. A drag starts in pi_CaptionMouseDown, which records
 * lastMouseX/lastMouseY, sets IsPressed, captures the mouse, selects the item with every same-Key
 * part and computes DayOffset. pi_MouseMove then shifts the item by each mouse delta and turns the
 * cell under the pointer into new start and end times. The resize grips set isResizingStart or
 * isResizingEnd before dragger_MouseLeftButtonDown records the position, so pi_MouseMove changes
 * only width and left edge. Cell names carry two numbers that are read by skipping 13 characters
 * and splitting on 'X'.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Browser;

namespace LannoVo
{    
    /// <summary>
    /// Control for the month view of the scheduler.
    /// </summary>
    public partial class MonthPlanner : Canvas, IPlanner
    {
        /// <summary>
        /// Handles both dragging and resizing. All moves are relative: lastMouseX and
        /// lastMouseY hold the mouse position from the previous event, not a fixed origin.
        /// </summary>
        void pi_MouseMove(object sender, MouseEventArgs e)
        {
            // get mouse position
            FrameworkElement element = sender as FrameworkElement;
            // Positions are taken against positionReference, the same frame used when
            // lastMouseX/lastMouseY were stored on mouse down, so the differences below are true
            // pointer deltas.
            double posX = e.GetPosition(positionReference).X;
            double posY = e.GetPosition(positionReference).Y;

            // IsPressed is set only by pi_CaptionMouseDown, so this branch runs for whole-item
            // drags and not for the resize grips, which enter through dragger_MouseLeftButtonDown.
            if (IsPressed)
            {
                // Marks that at least one move happened after the press.
                IsMovePending = true;

                if (element != null)
                {
                    PlannerItem item = element as PlannerItem;
                    if (item != null)
                    {
                        // Raises the dragged item above the other items while it moves.
                        element.SetValue(Canvas.ZIndexProperty, 999);

                        // change position of mouse, but store the old one
                        double left = Convert.ToDouble(element.GetValue(Canvas.LeftProperty));
                        double top = Convert.ToDouble(element.GetValue(Canvas.TopProperty));

                        // Example: left 100, posX 250, lastMouseX 240 gives newleft 110, so the
                        // item follows the pointer by the 10 pixel step.
                        double newleft = left + posX - lastMouseX;
                        double newtop = top + posY - lastMouseY;

                        element.SetValue(Canvas.LeftProperty, newleft);
                        element.SetValue(Canvas.TopProperty, newtop);
                        // The reduced opacity shows the item is being dragged.
                        element.Opacity = 0.4;

                        // when multiple items are selected who have the same name, move it also at once
                        foreach (PlannerItem other in DisplayList)
                        {
                            // Every other display entry with the same Key gets the same position
                            // and opacity, so all parts of one item move as one block.
                            if ((other.Key == item.Key) && (other != item))
                            {
                                other.SetValue(Canvas.LeftProperty, newleft);
                                other.SetValue(Canvas.TopProperty, newtop);
                                other.Opacity = 0.4;
                            }
                        }

                        // store new values
                        lastMouseX = posX;
                        lastMouseY = posY;

                        // Refreshes hitElements with everything under the pointer so the cell
                        // being hovered can be found.
                        HitTestAt(new Point(e.GetPosition(positionReference).X, e.GetPosition(positionReference).Y));

                        // A default DateTime serves as "no cell found"; it stays so when no hit
                        // element has "Planner" in its short name.
                        DateTime newStart = new DateTime();
                        DateTime newEnd = new DateTime();

                        DateTime oldStart = item.StartTime;

                        // Each hit whose short name has "Planner" overwrites newStart, so the last
                        // such element in hit order decides the result.
                        foreach (UIElement hit in hitElements)
                        {
                            string hitName = GetShortName(hit as FrameworkElement);

                            if (hitName.Contains("Planner"))
                            {
                                newStart = GetCellDate(hitName, this);

                                // Example: hovered cell date the 10th, DayOffset 2, duration 3
                                // days gives newStart the 8th and newEnd the 11th, so the part of
                                // the item under the pointer stays under it.
                                TimeSpan duration = (item.EndTime - item.StartTime);
                                newStart = newStart.AddDays(-DayOffset);
                                newEnd = newStart.Add(duration);
                            }
                        }
                        // A non-default start or end means a cell was hit; only then are the times
                        // recomputed and the preview checked.
                        if ((newStart != new DateTime()) | (newEnd != new DateTime()))
                        {
                            // For each same-Key item, newEnd becomes that item's EndTime shifted
                            // by newStart - oldStart. Example: oldStart 5th, newStart 8th, source
                            // end 7th gives newEnd 10th. When the starts are equal the shift is
                            // zero and the old end is kept. With several same-Key items, the last
                            // one in Items sets newEnd.
                            foreach (PlannerItem source in Items)
                            {
                                // replace old time
                                if (source.Key == item.Key)
                                {
                                    // new item is before old one
                                    if (oldStart > newStart)
                                    {
                                        TimeSpan shift = newStart - oldStart;
                                        newEnd = source.EndTime.Add(shift);
                                    }
                                    if (oldStart < newStart) // new item is after old one
                                    {
                                        TimeSpan shift = newStart - oldStart;
                                        newEnd = source.EndTime.Add(shift);
                                    }
                                    if (oldStart == newStart) // prevent from changing times whne there's no movement
                                    {
                                        newEnd = (source.EndTime);
                                    }
                                }
                            }

                            // If a same-Key item starts before oldStart, the same shift is applied
                            // from that earlier start and IsMoveMode is set. Example: dragged part
                            // starts 12th, earlier part starts 10th, newStart 15th: shift 3 days,
                            // newStart becomes 13th. oldStart is updated, so later entries are
                            // compared with the earlier start.
                            foreach (PlannerItem source in Items)
                            {
                                if (source.Key == item.Key)
                                {
                                    if (oldStart > source.StartTime)
                                    {
                                        TimeSpan shift = newStart - oldStart;
                                        oldStart = source.StartTime;
                                        newStart = oldStart.Add(shift);
                                        IsMoveMode = true;
                                    }
                                }
                            }

                            // The shown period is checked against the new times only when
                            // ShowSelectionPreview is on.
                            if (ShowSelectionPreview)
                            {
                                CheckShownPeriod(newStart, newEnd);
                            }
                        }
                    }
                }
            }

            // The left-edge resize runs whenever isResizingStart is set, even without IsPressed,
            // because the grip handler sets the flag without pressing the caption.
            if (isResizingStart && element != null)
            {
                element.SetValue(Canvas.ZIndexProperty, 99999);
                PlannerItem resized = (PlannerItem)element;
                // The left edge moves by the pointer delta and the width changes by the opposite
                // amount, so the right edge stays fixed. Example: left 100, width 80, posX 90,
                // lastMouseX 100 gives left 90 and width 90.
                double left = Convert.ToDouble(((string)(resized.GetValue(Canvas.LeftProperty)).ToString())) + posX - lastMouseX;
                double width = element.Width - posX + lastMouseX;

                // minItemWidth is used as the minimum width. Once the width reaches it, both the
                // width and the left edge stay where they were.
                if (width < minItemWidth)
                {
                    width = minItemWidth;
                    // At the minimum width, the left edge is read back from its current value so
                    // the item neither shrinks further nor slides.
                    left = Convert.ToDouble(((string)(resized.GetValue(Canvas.LeftProperty)).ToString()));
                }
                element.Width = width;
                resized.SetValue(Canvas.LeftProperty, left);
                resized.Opacity = 0.4;
                // The position is stored even when clamped, so the next step is measured from
                // here.
                lastMouseX = posX;
                lastMouseY = posY;
            }

            // The right-edge resize changes only the width. Example: width 80 and a 15 pixel move
            // right give 95. The result never drops below minItemWidth, and the left edge is
            // untouched.
            if (isResizingEnd && element != null)
            {
                element.SetValue(Canvas.ZIndexProperty, 99999);
                double width = element.Width + posX - lastMouseX;
                if (width < minItemWidth)
                {
                    width = minItemWidth;
                }
                element.Width = width;
                PlannerItem resized = (PlannerItem)element;
                resized.Opacity = 0.4;
                lastMouseX = posX;
                lastMouseY = posY;
            }
        }

        /// <summary>
        /// Caption presses are ignored while the delete button or a resize grip is active, so a
        /// resize never also starts a drag.
        /// </summary>
        void pi_CaptionMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsDeleteButtonPressed && !isResizingStart && !isResizingEnd)
            {
                // The selection changes below are wrapped in BeginUpdate, which is paired with the
                // StopUpdate at the end of this block.
                BeginUpdate();

                int offset = 0, eStartIndex = 0;
                // This starting position is the base of the first delta in pi_MouseMove.
                lastMouseX = e.GetPosition(positionReference).X;
                lastMouseY = e.GetPosition(positionReference).Y;
                IsPressed = true;

                FrameworkElement element = sender as FrameworkElement;
                if (element != null)
                {
                    // Capturing the mouse keeps move events coming to this item even when the
                    // pointer leaves it during the drag.
                    element.CaptureMouse();
                }

                if (element != null)
                {
                    PlannerItem item = sender as PlannerItem;
                    // Index of the clicked item in DisplayList, which becomes the new
                    // selectedIndex.
                    int selItemIndex = DisplayList.IndexOf((PlannerItem)element);
                    // The previous selection is only looked up when selectedIndex is a valid
                    // DisplayList position.
                    if (selectedIndex >= 0 && selectedIndex < DisplayList.Count)
                    {
                        PlannerItem selPreviousItem = DisplayList[selectedIndex];

                        if (selectedIndex != selItemIndex)
                        {
                            // The previously selected item goes back to normal when another item
                            // was clicked.
                            selPreviousItem.GotoNormalState(true, true);
                        }

                        BeginUpdate();
                        // Returns every item other than the clicked one to the normal state,
                        // including the other parts of the previously selected item.
                        foreach (PlannerItem other in DisplayList)
                        {
                            if (other != item)
                            {
                                other.GotoNormalState(true, true);
                            }

                            if ((selPreviousItem.Key == other.Key) && (other != selPreviousItem))
                            {
                                other.GotoNormalState(true, true);
                            }

                        }
                        StopUpdate();
                    }

                    // The clicked item is selected first; then every other part with the same Key
                    // is selected so all its parts show as one selection.
                    item.GoToSelectedState(true, true);
                    selectedIndex = selItemIndex;

                    BeginUpdate();
                    // when multiple items are selected who have the same name, select them also at once
                    foreach (PlannerItem other in DisplayList)
                    {
                        if ((other.Key == item.Key) && (other != item))
                        {
                            other.GoToSelectedState(true, true);
                        }

                    }
                    StopUpdate();

                    // fire events
                    if (itemSelectedHandler != null)
                    {
                        RaiseItemSelected(new MonthPlannerItemEventArgs((PlannerItem)element));
                    }
                }

                // DayOffset is computed from hit-tested cells: eStartIndex is the first number of
                // the cell holding the item's StartTime, offset is the first number of the clicked
                // cell. Example: the item starts in column 1 and the press lands in column 4, so
                // DayOffset is 3. With no hits both stay 0.
                PlannerItem clicked = sender as PlannerItem;
                HitTestAt(new Point(e.GetPosition(positionReference).X, e.GetPosition(positionReference).Y));
                foreach (UIElement rect in hitElements)
                {
                    String rectname = GetShortName(rect as FrameworkElement);
                    string pname = (string)clicked.GetValue(FrameworkElement.NameProperty);

                    if (pname.Contains("PlannerItem"))
                    {
                        string counter = FindCellForDate(clicked.StartTime);
                        counter = counter.Replace(Name, "");
                        string cnt = counter.Substring(13, counter.Length - 13);

                        string[] def = cnt.Split(new char[] { 'X' });
                        eStartIndex = Int32.Parse(def[0]);
                    }

                    if (rectname.Contains("Planner"))
                    {
                        rectname = rectname.Replace(Name, "");
                        string cnt = rectname.Substring(13, rectname.Length - 13);

                        string[] def = cnt.Split(new char[] { 'X' });

                        offset = Int32.Parse(def[0]);
                    }
                }
                // pi_MouseMove subtracts this many days from the hovered cell's date, which keeps
                // the grabbed day under the pointer.
                DayOffset = offset - eStartIndex;

                StopUpdate();
            }
        }

        /// <summary>Will fire when an item has been selected in the control.</summary>
        public event EventHandler<MonthPlannerItemEventArgs> ItemSelected
        {
            // The add and remove accessors combine and remove delegates on the private
            // itemSelectedHandler field that RaiseItemSelected invokes.
            add { itemSelectedHandler += value; }
            remove { itemSelectedHandler -= value; }
        }
        void RaiseItemSelected(MonthPlannerItemEventArgs e)
        {
            // The delegate is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null to invoke.
            EventHandler<MonthPlannerItemEventArgs> handler = itemSelectedHandler;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// The right grip sets isResizingEnd, the flag that pi_MouseMove uses for width-only
        /// resizing.
        /// </summary>
        void pi_ResizeRight(object sender, MouseButtonEventArgs e)
        {
            isResizingEnd = true;
            // Shares the position recording and mouse capture with the left grip; the flag set
            // just before decides which resize branch pi_MouseMove runs.
            dragger_MouseLeftButtonDown(sender, e);
        }

        /// <summary>
        /// Records the pointer position, captures the mouse and sets selectedIndex. It does not set
        /// IsPressed, so the whole-item drag branch of pi_MouseMove stays off during a resize.
        /// </summary>
        void dragger_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lastMouseX = e.GetPosition(positionReference).X;
            lastMouseY = e.GetPosition(positionReference).Y;
            FrameworkElement drag = sender as FrameworkElement;
            if (drag != null)
            {
                drag.CaptureMouse();
            }

            PlannerItem dragged = sender as PlannerItem;
            selectedIndex = DisplayList.IndexOf(dragged);
        }

        /// <summary>
        /// The left grip sets isResizingStart, the flag that pi_MouseMove uses for moving the left
        /// edge.
        /// </summary>
        void pi_ResizeLeft(object sender, MouseButtonEventArgs e)
        {
            isResizingStart = true;
            dragger_MouseLeftButtonDown(sender, e);
        }

        void pi_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        void MonthPlanner_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// A size change copies Name into generatedName, reassigns element names from it and calls
        /// Refresh. GetShortName and SetElementName both depend on generatedName being current.
        /// </summary>
        void MonthPlanner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            generatedName = Name;

            AssignGeneratedName();

            isInitialized = true;
            Refresh();
        }

        void MonthPlanner_Loaded(object sender, RoutedEventArgs e)
        {
            isCalendarLoaded = true;
            generatedName = Name;

            AssignGeneratedName();

            // Each handler is removed before it is added, so a repeated Loaded event still leaves
            // one subscription per handler.
            KeyDown -= new KeyEventHandler(MonthPlanner_KeyDown);
            KeyUp -= new KeyEventHandler(MonthPlanner_KeyUp);
            MouseLeftButtonDown -= new MouseButtonEventHandler(gMonthPlanner_MouseLeftButtonDown);
            KeyDown += new KeyEventHandler(MonthPlanner_KeyDown);
            KeyUp += new KeyEventHandler(MonthPlanner_KeyUp);
            MouseLeftButtonDown += new MouseButtonEventHandler(gMonthPlanner_MouseLeftButtonDown);
        }

        void MonthPlanner_LostFocus(object sender, RoutedEventArgs e)
        {
            // Reapplies the cell styles when the planner loses focus.
            ApplyCellStyles(this);
        }

        void gMonthPlanner_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the planner moves focus to the ContentControl named Name + "Control" and
            // then ends any editing in progress.
            ContentControl host = (ContentControl)FindName(Name + "Control");
            host.Focus();
            EndEditing();
        }

        /// <summary>Will fire when an item has been inserted in the control.</summary>
        public event EventHandler<MonthPlannerItemEventArgs> ItemInserted
        {
            add { itemAddedHandler += value; }
            remove { itemAddedHandler -= value; }
        }
        void RaiseItemInserted(MonthPlannerItemEventArgs e)
        {
            // After an insert, the month is refreshed. With a Databinding, the item is flagged as
            // a DBItem and inserted into the binding, so ClearDBItems will remove it later.
            // Subscribers are notified last.
            RefreshMonth();

            if (Databinding != null)
            {
                e.Item.DBItem = true;
                Databinding.Insert(e.Item);
            }

            if (itemAddedHandler != null)
            {
                EventHandler<MonthPlannerItemEventArgs> handler = itemAddedHandler;
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>Will fire when an item has been deleted from the control.</summary>
        public event EventHandler<MonthPlannerItemEventArgs> ItemDeleted
        {
            add { itemDeletedHandler += value; }
            remove { itemDeletedHandler -= value; }
        }
        void RaiseItemDeleted(MonthPlannerItemEventArgs e)
        {
            RefreshMonth();

            if (Databinding != null)
            {
                // Only items flagged as DBItem are deleted through the binding; other items are
                // removed from the view alone.
                if (e.Item.DBItem == true)
                {
                    Databinding.Delete(e.Item);
                }
            }

            if (itemDeletedHandler != null)
            {
                EventHandler<MonthPlannerItemEventArgs> handler = itemDeletedHandler;
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>Will fire when an item has been moved in the control.</summary>
        public event EventHandler<MonthPlannerItemEventArgs> ItemMoved
        {
            add { itemMovedHandler += value; }
            remove { itemMovedHandler -= value; }
        }
        void RaiseItemMoved(MonthPlannerItemEventArgs e)
        {
            RefreshMonth();

            if (Databinding != null)
            {
                if (e.Item.DBItem == true)
                {
                    // Moved items that came from the binding are written back through
                    // Databinding.Update after the month is refreshed.
                    Databinding.Update(e.Item);
                }
            }

            if (itemMovedHandler != null)
            {
                EventHandler<MonthPlannerItemEventArgs> handler = itemMovedHandler;
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>Will fire when an item has been sized in the control.</summary>
        public event EventHandler<MonthPlannerItemEventArgs> ItemSized
        {
            add { itemResizedHandler += value; }
            remove { itemResizedHandler -= value; }
        }
        void RaiseItemSized(MonthPlannerItemEventArgs e)
        {
            RefreshMonth();

            if (Databinding != null)
            {
                if (e.Item.DBItem == true)
                {
                    // Resized items are written back the same way as moved ones: refresh first,
                    // then Update for DBItem items, then the event.
                    Databinding.Update(e.Item);
                }
            }

            if (itemResizedHandler != null)
            {
                EventHandler<MonthPlannerItemEventArgs> handler = itemResizedHandler;
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>Will fire when an item is being edited in the control.</summary>
        public event EventHandler<MonthPlannerItemOffsetEventArgs> ItemEditing
        {
            add { itemEditingHandler += value; }
            remove { itemEditingHandler -= value; }
        }
        void RaiseItemEditing(MonthPlannerItemOffsetEventArgs e)
        {
            if (itemEditingHandler != null)
            {
                EventHandler<MonthPlannerItemOffsetEventArgs> handler = itemEditingHandler;
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>Will fire when an item is edited in the control.</summary>
        public event EventHandler<MonthPlannerItemEventArgs> ItemEdited
        {
            add { itemEditedHandler += value; }
            remove { itemEditedHandler -= value; }
        }
        void RaiseItemEdited(MonthPlannerItemEventArgs e)
        {
            // An edited item is written to the binding only when EditMode is not None and the item
            // is a DBItem. No month refresh happens here.
            if ((Databinding != null) && (EditMode != EditModes.None))
            {
                if (e.Item.DBItem == true)
                {
                    Databinding.Update(e.Item);
                }
            }

            if (itemEditedHandler != null)
            {
                EventHandler<MonthPlannerItemEventArgs> handler = itemEditedHandler;
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>Will fire when the controls is refreshed.</summary>
        public event EventHandler<EventArgs> Refreshed
        {
            add { refreshedHandler += value; }
            remove { refreshedHandler -= value; }
        }
        void RaiseRefreshed(EventArgs e)
        {
            if (refreshedHandler != null)
            {
                EventHandler<EventArgs> handler = refreshedHandler;
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>Will fire when the selection is about to change.</summary>
        public event EventHandler<MonthPlannerItemEventArgs> SelectionChanging
        {
            add { selectionChangingHandler += value; }
            remove { selectionChangingHandler -= value; }
        }
        void RaiseSelectionChanging(MonthPlannerItemEventArgs e)
        {
            if (selectionChangingHandler != null)
            {
                EventHandler<MonthPlannerItemEventArgs> handler = selectionChangingHandler;
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>Will fire when the selection has been changed.</summary>
        public event EventHandler<MonthPlannerItemEventArgs> SelectionChanged
        {
            add { selectionChangedHandler += value; }
            remove { selectionChangedHandler -= value; }
        }
        void RaiseSelectionChanged(MonthPlannerItemEventArgs e)
        {
            if (selectionChangedHandler != null)
            {
                EventHandler<MonthPlannerItemEventArgs> handler = selectionChangedHandler;
                if (handler != null)
                    handler(this, e);
            }
        }

        /// <summary>Will fire when the recurrency button on the item has been clicked.</summary>
        public event EventHandler<MonthPlannerItemEventArgs> ItemRecurrencyClick
        {
            add { itemRecurrencyClickHandler += value; }
            remove { itemRecurrencyClickHandler -= value; }
        }
        void RaiseItemRecurrencyClick(MonthPlannerItemEventArgs e)
        {
            EventHandler<MonthPlannerItemEventArgs> handler = itemRecurrencyClickHandler;
            if (handler != null)
                handler(this, e);
        }

        void pi_RecurrencyMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The press sets a flag that pi_RecurrencyMouseUp needs, so a mouse up with no press
            // before it raises nothing.
            isRecurrencyPressed = true;
        }

        void pi_RecurrencyMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isRecurrencyPressed)
            {
                isRecurrencyPressed = false;

                FrameworkElement pi = sender as FrameworkElement;
                if (pi != null)
                {
                    // Looks up the clicked item's position in DisplayList and raises
                    // ItemRecurrencyClick with the entry found there.
                    int pindx = DisplayList.IndexOf((PlannerItem)pi);

                    if (itemRecurrencyClickHandler != null)
                    {
                        RaiseItemRecurrencyClick(new MonthPlannerItemEventArgs(DisplayList[pindx]));
                    }
                }
            }
        }

        bool AskConfirmation(string message)
        {
            bool confirmed = false;
            // Shows the browser's confirm dialog through the HTML bridge; the result is true when
            // the user accepts.
            confirmed = HtmlPage.Window.Confirm(message);
            return confirmed;
        }


        /// <summary>
        /// Stores all elements under the point, topmost first, in hitElements for the callers to
        /// scan.
        /// </summary>
        void HitTestAt(Point pc)
        {
            // make list
            hitElements = VisualTreeHelper.FindElementsInHostCoordinates(pc, this);
        }

        /// <summary>
        /// Removes the generatedName prefix. Example: generatedName "Cal1" and element name
        /// "Cal1Planner3X2" give "Planner3X2". When generatedName is empty or is not a prefix, the
        /// name is returned as is.
        /// </summary>
        string GetShortName(FrameworkElement element)
        {
            string nm = ((string)element.GetValue(FrameworkElement.NameProperty)).ToString();
            if ((generatedName.Length > 0) && (nm.StartsWith(generatedName)))
            {
                nm = nm.Substring(generatedName.Length);
            }

            return nm;
        }

        /// <summary>
        /// The reverse of GetShortName: it prefixes generatedName so that GetShortName can later
        /// strip it again.
        /// </summary>
        void SetElementName(FrameworkElement fw, string NewName)
        {
            fw.SetValue(FrameworkElement.NameProperty, generatedName + NewName);
        }

        /// <summary>Will remove all items that come from the databinding from the planner.</summary>
        public void ClearDBItems()
        {
            // Builds a new list holding only the items that are not DBItems and assigns it to
            // Items as a whole, in place of removing entries while the loop runs.
            PlannerItemList remaining = new PlannerItemList();
            foreach (PlannerItem item in Items)
            {
                if (!item.DBItem)
                {
                    remaining.Add(item);
                }
            }

            Items = remaining;
        }
        /// <summary>Will remove all items that don't come from the databinding from the planner.</summary>
        public void ClearNonDBItems()
        {
            // The complement of ClearDBItems: only DBItem entries are kept in the new list.
            PlannerItemList remaining = new PlannerItemList();
            foreach (PlannerItem item in Items)
            {
                if (item.DBItem)
                {
                    remaining.Add(item);
                }
            }

            Items = remaining;
        }

        void AddHelpLink()
        {
            // The link target and caption come from TMSSLCtrlStr. The link sits in a Grid that is
            // 35 pixels above the height returned by GetSafeHeight, right of the week-number
            // column, and at ZIndex 99999 above the cells.
            string url = TMSSLCtrlStr.AdvSchedURLDefinitions;
            HyperlinkButton link = new HyperlinkButton();
            link.NavigateUri = new Uri(url);
            link.Content = TMSSLCtrlStr.AdvSchedURLTitle;
            link.Foreground = new SolidColorBrush(Colors.Black);

            double left = ColWeekNumbersWidth;

            Grid panel = new Grid();
            panel.SetValue(Canvas.TopProperty, GetSafeHeight() - 35);
            panel.SetValue(Canvas.LeftProperty, left);
            panel.SetValue(Canvas.ZIndexProperty, 99999);
            panel.Margin = new Thickness(1);
            panel.Children.Add(link);
            Children.Add(panel);
        }

        void UpdateDateRange()
        {
            // The first and last day cell names, with Name removed, give their two numbers by
            // skipping 13 characters and splitting on 'X'.
            string sEndTime = lastDayCellName.Replace(Name, "");
            string sStartTime = firstDayCellName.Replace(Name, "");

            string cnt = sEndTime.Substring(13, sEndTime.Length - 13);
            string[] lastDayParts = cnt.Split(new char[] { 'X' });
            string cnt2 = sStartTime.Substring(13, sStartTime.Length - 13);
            string[] dDef = cnt2.Split(new char[] { 'X' });

            int leadingDayCount = Int32.Parse(dDef[0]);
            Int32.Parse(dDef[1]);
            int eOnMonth = Int32.Parse(lastDayParts[0]);
            int lastDayRow = Int32.Parse(lastDayParts[1]);

            int fLeftToRect = leadingDayCount;

            int exStartRow = 0;
            if (lastDayRow < 5)
            {
                // Example with columnCount 7 and lastDayRow 3: exStartRow = (5-3)*7 = 14. With
                // eOnMonth 4, exEndRow = 14 + (7-4) - 1 = 16.
                exStartRow = (5 - lastDayRow) * columnCount;
            }

            // The days of the next month shown after the month follow from exStartRow and how far
            // eOnMonth is from the end of the row.
            int exEndRow = exStartRow + (columnCount - eOnMonth) - 1;

            // StartTime is the 1st of StartMonth, and EndTime is one hour before the 1st of the
            // next month. Example: March gives March 1 00:00 to March 31 23:00.
            StartTime = new DateTime(StartMonth.Year, StartMonth.Month, 1);

            EndTime = StartTime.AddMonths(1).AddHours(-1);

            if (ShowDaysBeforeMonth)
            {
                // Moves the start back by the number of leading cells. Example: leadingDayCount 3
                // gives February 26 for March.
                StartTime = StartTime.AddDays(-fLeftToRect);
            }

            if (ShowDaysAfterMonth)
            {
                // add the days of the next month shown after the month
                EndTime = EndTime.AddDays(exEndRow);
            }
        }

        void SyncHighlight(Rectangle rect) // place the highlight over a rectangle
        {
            // The rectangle named Name + "Touch" is laid over the given cell with a 1 pixel inset.
            // Example: a 50x30 cell with left margin 10 gives a highlight at left 11 of size
            // 48x28.
            Rectangle IsTouchable = (Rectangle)FindName(Name + "Touch");
            if (IsTouchable != null)
            {
                IsTouchable.Margin = new Thickness(rect.Margin.Left + 1, rect.Margin.Top + 1, rect.Margin.Right, rect.Margin.Bottom);
                IsTouchable.Width = rect.Width - 2;
                IsTouchable.Height = rect.Height - 2;
                IsTouchable.Visibility = Visibility.Visible;
            }
        }
        void HideHighlight(Rectangle rect)
        {
            // Hides the rectangle named Name + "Untouch" when it exists.
            Rectangle IsNotInUse = (Rectangle)FindName(Name + "Untouch");
            if (IsNotInUse != null)
            {
                IsNotInUse.Visibility = Visibility.Collapsed;
            }
        }

        bool ApplyTodayStyle(int wcols, int wrows, bool IsInItems)
        {
            // Builds the cell name from column and row, reads its date, and applies the Today
            // fill, stroke and thickness only when that date is today and IsInItems is false.
            string RectName = "Planner" + wcols + "X" + wrows;
            DateTime RectDate = GetCellDate(RectName, this);

            DateTime Now = DateTime.Now;

            Rectangle rect = (Rectangle)FindName(Name + RectName);
            if ((rect != null) && (RectDate.Year == Now.Year) && (RectDate.Month == Now.Month) && (RectDate.Day == Now.Day) && (!IsInItems))
            {
                rect.Fill = TodayFillBrush;
                rect.Stroke = TodayStrokeBrush;
                rect.StrokeThickness = TodayStrokeThickness;
                // Returns true only when this cell was styled; the callers feed that result into
                // the next call.
                return true;
            }
            return false;
        }

        void RenderDayCells(FrameworkElement v) // marks the cell of today
        {
            // Cell styling goes on only when today lies outside VisibleStartDate..VisibleEndDate.
            if ((VisibleStartDate <= DateTime.Today) && (VisibleEndDate >= DateTime.Today))
            {
                return;
            }

            bool IsInItems = false;

            string sEndTime = lastDayCellName.Replace(Name, TMSSLCtrlStr.AdvTagDateTime);
            string sStartTime = firstDayCellName.Replace(Name, TMSSLCtrlStr.AdvTagDateTime);

            string cnt = sStartTime.Substring(13, sStartTime.Length - 13);
            string[] dStart = cnt.Split(new char[] { 'X' });
            string cnt2 = sEndTime.Substring(13, sEndTime.Length - 13);
            string[] dEnd = cnt2.Split(new char[] { 'X' });

            // The first number of each cell name is the column and the second is the row, the same
            // order ApplyTodayStyle uses to build names.
            int firstDayCol = Int32.Parse(dStart[0]);
            int firstDayRow = Int32.Parse(dStart[1]);
            int lastDayCol = Int32.Parse(dEnd[0]);
            int lastDayRow = Int32.Parse(dEnd[1]);

            // Without next-month days, the walk covers rows firstDayRow..lastDayRow. The first row
            // runs from firstDayCol to the row end, middle rows are full, and the last row stops
            // before lastDayCol. Example: firstDayCol 3 with 7 columns checks columns 3 to 6.
            if (!ShowDaysAfterMonth)
            {
                for (int i = firstDayRow; i <= lastDayRow; i = i + 1)
                {
                    if (i == firstDayRow)
                    {
                        for (int j = firstDayCol; j < columnCount; j = j + 1)
                        {
                            IsInItems = ApplyTodayStyle(j, i, IsInItems);
                        }
                    }
                    else
                    {
                        int k = columnCount;
                        if (i == lastDayRow)
                        {
                            k = lastDayCol;
                        }
                        for (int j = 0; j < k; j = j + 1)
                        {
                            IsInItems = ApplyTodayStyle(j, i, IsInItems);
                        }
                    }
                }
            }
            else
            {
                // With next-month days, all 6 rows are scanned but only cells between the first
                // and last day are checked. Here the last row includes lastDayCol.
                for (int i = 0; i < 6; i = i + 1)
                {
                    for (int j = 0; j < columnCount; j = j + 1)
                    {
                        if ((i >= firstDayRow) && (i <= lastDayRow))
                        {
                            if (i == firstDayRow)
                            {
                                if (j >= firstDayCol)
                                {
                                    IsInItems = ApplyTodayStyle(j, i, IsInItems);
                                }
                            }
                            else if (i == lastDayRow)
                            {
                                if (j <= lastDayCol)
                                {
                                    IsInItems = ApplyTodayStyle(j, i, IsInItems);
                                }
                            }
                            else
                            {
                                IsInItems = ApplyTodayStyle(j, i, IsInItems);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Will enable the visual UI of the control.</summary>
        public void EnableUI()
        {
            // Hides the overlay named Name + "backgroundrect" and restores the arrow cursor; the
            // cursor changes only when the overlay exists.
            FrameworkElement ctl = FindName(Name + "backgroundrect") as FrameworkElement;
            if (ctl != null)
            {
                ctl.Visibility = Visibility.Collapsed;
                Cursor = Cursors.Arrow;
            }
        }
        /// <summary>Will disable the visual UI of the control.</summary>
        public void DisableUI()
        {
            // Shows the same overlay with a wait cursor to block the view.
            FrameworkElement ctl = FindName(Name + "backgroundrect") as FrameworkElement;
            if (ctl != null)
            {
                ctl.Visibility = Visibility.Visible;
                Cursor = Cursors.Wait;
            }
        }

        void ApplyDataSource(object sender)
        {
            BeginUpdate();

            FrameworkElement o = sender as FrameworkElement;
            // The sender becomes contentHost before its filled cells are collected.
            this.contentHost = o;
            CollectFilledCells(sender);

            // A reversed visible range is swapped. Example: start the 20th and end the 5th become
            // start the 5th and end the 20th.
            if (VisibleEndDate < VisibleStartDate)
            {
                DateTime wStartDateTime = VisibleStartDate;
                VisibleStartDate = VisibleEndDate;
                VisibleEndDate = wStartDateTime;
            }

            ApplyCellStyles(this);
            CreateItem(o);

            BeginUpdate();

            // Drag and keyboard state go back to defaults: the anchor date is StartMonth and both
            // cell names hold the AdvTagRectDef tag.
            IsDragging = false;
            anchorDate = StartMonth;
            anchorName = TMSSLCtrlStr.AdvTagRectDef;
            movingEndCellName = TMSSLCtrlStr.AdvTagRectDef;
            isKeyboardDragging = false;

            StopUpdate();

            EndUpdate();
        }
    }
}
