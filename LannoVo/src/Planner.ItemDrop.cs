/*
 * Finishes mouse gestures on planner items and holds the helpers those gestures rely on: item
 * insertion, naming, size fallbacks and the scale and move animations. On left-button release, the
 * pointer position is hit-tested. Grid cells are picked out by their prefix-stripped names, and
 * the two ordinals encoded in a cell name are parsed. The item's start, end and resource positions
 * are changed, and the overlap check either rolls them back or lets the change be committed and
 * passed to linked items. Gesture flags, originalOpacity, hitElements, namePrefix and
 * savedTop/savedLeft are shared fields written and read across these methods. Model changes are
 * bracketed by BeginUpdate with EndUpdate or StopUpdate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Browser;
using System.Windows.Threading;

namespace LannoVo
{ 
	public partial class Planner: Canvas, IPlanner
	{
        /// <summary>
        /// Releasing the mouse over an item ends whichever gesture is active. Each flag is checked
        /// in turn and cleared, so the branches do not depend on each other. Nothing happens while
        /// isDeleteButtonPressed or isRecurrenceGlyphPressed is set.
        /// </summary>
        private void item_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!isDeleteButtonPressed)
            {
                if (!isRecurrenceGlyphPressed)
                {
                    // Right-edge resize. Any early return inside these resize blocks leaves the
                    // whole method, so the move and reclick steps further down do not run for that
                    // release.
                    if (isResizingRight)
                    {
                        // This BeginUpdate is closed either by the EndUpdate at the end of the
                        // block or by the one before the early return on overlap.
                        BeginUpdate();
                        isResizingRight = false;

                        FrameworkElement dr;

                        dr = sender as FrameworkElement;

                        if (dr != null)
                        {
                            PlannerItem item = sender as PlannerItem;

                            item.Opacity = originalOpacity;

                            dr.ReleaseMouseCapture();

                            dr.SetValue(Canvas.ZIndexProperty, 0);

                            // Hit-tests at the release point. Every element under the pointer
                            // lands in hitElements, and only those whose name passes the filter
                            // below are treated as drop cells.
                            SetHitElements(e.GetPosition(headerElement));

                            foreach (UIElement el in hitElements)
                            {
                                String pname = GetElementName(el as FrameworkElement);

                                // Cells must contain Hrect and not Resh. Every matching element in
                                // hitElements is processed, so each one reapplies the resize to
                                // the item.
                                if (pname.Contains("Hrect") && !pname.Contains("Resh") )
                                {
                                    String name = GetElementName(item);

                                    if (name.Contains("Item"))
                                    {
                                        // The item's index in Items is read as the number after
                                        // the first 11 characters of its prefix-stripped name;
                                        // int.Parse throws if that tail is not numeric.
                                        int index = int.Parse(name.Substring(11, name.Length - 11));

                                        PlannerItem pi = Items[index];

                                        // From index 4 on, a cell name carries two ordinals
                                        // separated by 'X'; the right edge uses the first of them.
                                        String[] st = pname.Substring(4, pname.Length - 4).Split('X');

                                        int hord = int.Parse( st[0].Replace("I","-"));

                                        // Clamped so the new end never falls before the start and
                                        // the item keeps at least one cell. Example: with StartPos
                                        // 2, releasing over ordinal 0 gives hord 2 and EndPos 3,
                                        // while releasing over 5 gives EndPos 6.
                                        if (hord < pi.StartPos)
                                            hord = pi.StartPos;

                                        int poss, pose, posr;

                                        // Snapshot of the three positions so the resize can be
                                        // undone if the overlap check rejects it.
                                        poss = pi.StartPos;
                                        pose = pi.EndPos;
                                        posr = pi.ResPos;

                                        // EndPos is one past the last covered cell, hence hord +
                                        // 1. StartPos is then shifted back by GetStartOffset.
                                        pi.EndPos = hord + 1;
                                        pi.StartPos -= pi.GetStartOffset();

                                        // On an illegal overlap, all three positions are restored,
                                        // the update block is closed and the method returns.
                                        if (IllegalyOverlaps(pi))
                                        {
                                            pi.StartPos = poss;
                                            pi.EndPos = pose;
                                            pi.ResPos = posr;
                                            EndUpdate();
                                            return;
                                        }

                                        PlannerItemEventArgs pe = new PlannerItemEventArgs(pi);
                                        // End-edge resizes pass false as the second argument of
                                        // CommitItemChange; the top and left resizes below pass
                                        // true.
                                        CommitItemChange(pe, false, false);

                                        // Linked items are given the new start and the end the
                                        // item had before the resize.
                                        UpdateLinkedItems(pi, pi.StartPos, pose);
                                    }
                                }
                            }
                        }
                        EndUpdate();
                    }

                    // Bottom-edge resize follows the same steps as the right edge, but it filters
                    // cells by Rect and reads the second ordinal, with E turned into a minus sign.
                    if (isResizingBottom)
                    {
                        BeginUpdate();
                        isResizingBottom = false;

                        FrameworkElement dr;

                        dr = sender as FrameworkElement;

                        if (dr != null)
                        {

                            dr.ReleaseMouseCapture();

                            PlannerItem item = sender as PlannerItem;

                            item.Opacity = originalOpacity;

                            dr.SetValue(Canvas.ZIndexProperty, 0);

                            SetHitElements(e.GetPosition(headerElement));

                            foreach (UIElement el in hitElements)
                            {
                                String pname = GetElementName(el as FrameworkElement);

                                if (pname.Contains("Hrect") && !pname.Contains("Rect"))
                                {
                                    String name = GetElementName(item);

                                    if (name.Contains("Item"))
                                    {
                                        int index = int.Parse(name.Substring(11, name.Length - 11));

                                        PlannerItem pi = Items[index];

                                        String[] st = pname.Substring(4, pname.Length - 4).Split('X');

                                        // A second ordinal reading E2 parses as -2. The clamp
                                        // below keeps the end at or after the start, as in the
                                        // right-edge case.
                                        int hord = int.Parse(st[1].Replace("E", "-"));
  
                                        if (hord < pi.StartPos)
                                            hord = pi.StartPos;

                                        int poss, pose, posr;

                                        poss = pi.StartPos;
                                        pose = pi.EndPos;
                                        posr = pi.ResPos;

                                        pi.EndPos = hord + 1;
                                        pi.StartPos -= pi.GetStartOffset();

                                        if (IllegalyOverlaps(pi))
                                        {
                                            pi.StartPos = poss;
                                            pi.EndPos = pose;
                                            pi.ResPos = posr;
                                            EndUpdate();
                                            return;
                                        }

                                        PlannerItemEventArgs pe = new PlannerItemEventArgs(pi);
                                        CommitItemChange(pe, false, false);

                                        UpdateLinkedItems(pi, pi.StartPos, pose);
                                    }
                                }
                            }
                        }
                        EndUpdate();
                    }

                    // Top-edge resize moves the start instead of the end: the second ordinal
                    // becomes StartPos.
                    if (isResizingTop)
                    {
                        BeginUpdate();
                        isResizingTop = false;

                        FrameworkElement dr;

                        dr = sender as FrameworkElement;

                        if (dr != null)
                        {
                            PlannerItem item = sender as PlannerItem;

                            item.Opacity = originalOpacity;

                            dr.ReleaseMouseCapture();

                            dr.SetValue(Canvas.ZIndexProperty, 0);

                            SetHitElements(e.GetPosition(headerElement));

                            foreach (UIElement el in hitElements)
                            {
                                String pname = GetElementName(el as FrameworkElement);

                                if (pname.Contains("Hrect") && !pname.Contains("Resh"))
                                {
                                    String name = GetElementName(item);

                                    if (name.Contains("Item"))
                                    {
                                        int index = int.Parse(name.Substring(11, name.Length - 11));

                                        PlannerItem pi = Items[index];

                                        String[] st = pname.Substring(4, pname.Length - 4).Split('X');

                                        int hord = int.Parse(st[1].Replace("I","-"));

                                        // Keeps at least one cell. With EndPos 6, releasing over
                                        // ordinal 8 gives hord 5, so StartPos becomes 5.
                                        if (hord >= pi.EndPos)
                                            hord = pi.EndPos - 1;


                                        int poss, pose, posr;

                                        // Snapshot for rollback, as in the end-edge resizes.
                                        poss = pi.StartPos;
                                        pose = pi.EndPos;
                                        posr = pi.ResPos;

                                        pi.StartPos = hord;
                                        // Once the new start is set, EndPos is extended by
                                        // GetEndOffset.
                                        pi.EndPos += pi.GetEndOffset();

                                        if (IllegalyOverlaps(pi))
                                        {
                                            pi.StartPos = poss;
                                            pi.EndPos = pose;
                                            pi.ResPos = posr;
                                            EndUpdate();
                                            return;
                                        }

                                        PlannerItemEventArgs pe = new PlannerItemEventArgs(pi);
                                        CommitItemChange(pe, true, false);

                                        // Linked items receive the pre-resize start and the new
                                        // end, the mirror of the end-edge case.
                                        UpdateLinkedItems(pi, poss, pi.EndPos);
                                    }
                                }
                            }
                        }
                        EndUpdate();
                    }

                    // Left-edge resize works like the top edge, but it reads the first ordinal
                    // with E as a minus sign and filters cells by Rect.
                    if (isResizingLeft)
                    {
                        BeginUpdate();
                        isResizingLeft = false;

                        FrameworkElement dr;

                        dr = sender as FrameworkElement;

                        if (dr != null)
                        {
                            PlannerItem item = sender as PlannerItem;

                            item.Opacity = originalOpacity;

                            dr.ReleaseMouseCapture();

                            dr.SetValue(Canvas.ZIndexProperty, 0);

                            SetHitElements(e.GetPosition(headerElement));

                            foreach (UIElement el in hitElements)
                            {
                                String pname = GetElementName(el as FrameworkElement);

                                if (pname.Contains("Hrect") && !pname.Contains("Rect"))
                                {
                                    String name = GetElementName(item);

                                    if (name.Contains("Item"))
                                    {
                                        int index = int.Parse(name.Substring(11, name.Length - 11));


                                        PlannerItem pi = Items[index];

                                        String[] st = pname.Substring(4, pname.Length - 4).Split('X');

                                        int hord = int.Parse(st[0].Replace("E", "-"));

                                        // Same one-cell minimum as the top edge: the start stays
                                        // below EndPos.
                                        if (hord >= pi.EndPos)
                                            hord = pi.EndPos - 1;

                                        int poss, pose, posr;

                                        poss = pi.StartPos;
                                        pose = pi.EndPos;
                                        posr = pi.ResPos;

                                        pi.StartPos = hord;
                                        pi.EndPos += pi.GetEndOffset();

                                        if (IllegalyOverlaps(pi))
                                        {
                                            pi.StartPos = poss;
                                            pi.EndPos = pose;
                                            pi.ResPos = posr;
                                            EndUpdate();
                                            return;
                                        }

                                        PlannerItemEventArgs pe = new PlannerItemEventArgs(pi);
                                        CommitItemChange(pe, true, false);

                                        UpdateLinkedItems(pi, poss, pi.EndPos);
                                    }
                                }
                            }
                        }
                        EndUpdate();
                    }

                    // Runs for any FrameworkElement sender once the resize blocks above have
                    // finished without returning. Capture is released and the moving state is
                    // cleared on every such release; the drop itself is applied only when
                    // itemWasMoved is set.
                    if (sender is FrameworkElement)
                    {
                        FrameworkElement dr = sender as FrameworkElement;

                        dr.ReleaseMouseCapture();

                        isMovingItem = false;

                        activeItem = null;

                        if (itemWasMoved)
                        {
                            BeginUpdate();
                            itemWasMoved = false;

                            PlannerItem item = sender as PlannerItem;

                            // Puts back the tooltip held in savedToolTip; any exception from the
                            // assignment is swallowed.
                            if (savedToolTip != null)
                            {
                                try
                                {
                                    item.ToolTip = savedToolTip; 
                                }
                                catch
                                {
                                }
                            }
                            dr.Opacity = originalOpacity;
                            // The stored opacity is used once and then reset to 1.
                            originalOpacity = 1;

                            // A dropped item goes to ZIndex -1, whereas the resize blocks use 0.
                            dr.SetValue(Canvas.ZIndexProperty, -1);
                           
                            SetHitElements(e.GetPosition(headerElement));
                        
                            foreach (UIElement el in hitElements)
                            {
                                String pname = GetElementName(el as FrameworkElement);

                                // A drop cell has Hrect in its name and no Rec, which also
                                // excludes any name containing Rect.
                                if (pname.Contains("Hrect") && !pname.Contains("Rect") && !pname.Contains("Rec"))
                                {
                                    // The item snaps to the cell's Canvas position before its
                                    // model positions change.
                                    dr.SetValue(Canvas.TopProperty, el.GetValue(Canvas.TopProperty));
                                    dr.SetValue(Canvas.LeftProperty, el.GetValue(Canvas.LeftProperty));
                                    
                                    String name = GetElementName(item);

                                    if (name.Contains("Item"))
                                    {
                                        bool changed = false;
                                        int index = int.Parse(name.Substring(11, name.Length - 11));

                                        PlannerItem pi = Items[index];


                                        // Everything the drop may change is snapshotted, including
                                        // InHeader and both times, so a rejected drop can be
                                        // undone completely.
                                        int orgstart = pi.StartPos;
                                        int orgend = pi.EndPos;
                                        int orgres = pi.ResPos;
                                        bool orginheader = pi.InHeader;
                                        var orgstarttime = pi.StartTime;
                                        var orgendtime = pi.EndTime;

                                        String[] st = pname.Substring(4, pname.Length - 4).Split('X');

                                        // Both ordinals use E as a minus sign. An ordinal of -1
                                        // sends the item into the header, as the branches below
                                        // handle.
                                        int hord = int.Parse(st[0].Replace("E", "-"));
                                        int resord = int.Parse(st[1].Replace("E", "-"));

                                        // In horizontal mode the first ordinal is the time
                                        // position and the second the resource; vertical mode
                                        // swaps them.
                                        if (selectionMode == SelectionMode.Horizontal)
                                        {
                                            // The resource changes only when FixedResource is not
                                            // set.
                                            if ( ! pi.FixedResource )
                                                pi.ResPos = resord;

                                            if (hord != -1)
                                            {
                                                // An item dropped from the header onto a cell leaves
                                                // the header with a one-cell span. Its times run
                                                // from PosToTimeStamp(hord + 1) to
                                                // PosToTimeStamp(hord + 2) on the new resource, and
                                                // then Update is called.
                                                if (pi.InHeader)
                                                {
                                                    pi.InHeader = false;
                                                   
                                                    pi.StartTime = PosToTimeStamp(hord + 1, resord, null, false);
                                                    pi.EndTime = PosToTimeStamp(hord + 2, resord, null, false);
                                                    pi.Update();
                                                }
                                                else
                                                {
                                                    // A move keeps the item's length: StartPos becomes
                                                    // hord and EndPos shifts by the same amount.
                                                    // Example: start 3 and end 5 dropped at 7 gives 7
                                                    // and 9, and dropped at 1 gives 1 and 3. Items with
                                                    // a fixed start or end time keep their positions.
                                                    if (! pi.FixedStartTime && ! pi.FixedEndTime)
                                                    {
                                                        pi.StartPos = hord;

                                                        if (hord > orgstart)
                                                           pi.EndPos +=  hord - orgstart; 
                                                        else
                                                           pi.EndPos -=  orgstart - hord; 
                                                    }
                                                    // changed is set even when fixed times kept the
                                                    // positions, so linked items are still updated
                                                    // below.
                                                    changed = true;
                                                }
                                            }
                                            else
                                            {
                                                // Dropped on the header, the item spans StartPos -1
                                                // to columnCount + 1. An item already in the header
                                                // is left as it is.
                                                if (!pi.InHeader)
                                                {
                                                    pi.InHeader = true;
                                                    pi.StartPos = -1;
                                                    pi.EndPos = columnCount + 1;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // In vertical mode the first ordinal is the resource
                                            // and the second is the time position.
                                            if (!pi.FixedResource)
                                                pi.ResPos = hord;
                                            if (resord != -1)
                                            {
                                                if (pi.InHeader)
                                                {
                                                    pi.InHeader = false;
                                                   
                                                    pi.StartTime = PosToTimeStamp(resord + 1, hord, null, false);
                                                    pi.EndTime = PosToTimeStamp(resord + 2, hord, null, false);
                                                    pi.Update();
                                                }
                                                else
                                                {
                                                    if (!pi.FixedStartTime && !pi.FixedEndTime)
                                                    {
                                                        // The start offset is subtracted, the shift is
                                                        // measured against orgstart, and then the end offset
                                                        // is added. Example with both offsets 0: start 4 and
                                                        // end 6 dropped at 2 gives 2 and 4.
                                                        pi.StartPos = resord - pi.GetStartOffset();
                                                        if (resord > orgstart)
                                                            pi.EndPos += resord - orgstart;
                                                        else
                                                            pi.EndPos -= orgstart - resord;
                                                        pi.EndPos += pi.GetEndOffset();
                                                    }
                                                    changed = true;
                                                }
                                            }
                                            else
                                            {
                                                // In vertical mode the header span runs from 0 to
                                                // rowCount + 1.
                                                if (!pi.InHeader)
                                                {
                                                    pi.InHeader = true;
                                                    pi.StartPos = 0;
                                                    pi.EndPos = rowCount + 1;
                                                }
                                            }
                                        }

                                        // The overlap check covers all of the changes above. When
                                        // it fails, start, end and resource are rolled back;
                                        // InHeader, StartTime and EndTime are restored as well.
                                        if (IllegalyOverlaps(pi))
                                        {
                                            pi.InHeader = orginheader;
                                            pi.StartTime = orgstarttime;
                                            pi.EndTime = orgendtime;
                                            pi.StartPos = orgstart;
                                            pi.EndPos = orgend;
                                            pi.ResPos = orgres;
                                            EndUpdate();
                                            return;
                                        }

                                        PlannerItemEventArgs pe = new PlannerItemEventArgs(pi);

                                        // ApplyItemMove receives the item only after it passed the
                                        // overlap check.
                                        ApplyItemMove(pe);


                                        // Linked items get the original start and end, and only
                                        // when the item was on the grid before the drop.
                                        if (changed)
                                             UpdateLinkedItems(pi, orgstart, orgend);
                                    }
                                }
                            }
                            EndUpdate();
                        }
                    }

                    // Reclick to edit. For any FrameworkElement sender the move block has already
                    // cleared isMovingItem and itemWasMoved, so in that case only
                    // isReclickOnSelectedItem decides.
                    if (!itemWasMoved && !isMovingItem && isReclickOnSelectedItem)
                    {
                        BeginUpdate();
                        isReclickOnSelectedItem = false;

                        FrameworkElement df;
                        df = sender as FrameworkElement;

                        if (df != null)
                        {
                            df.ReleaseMouseCapture();

                            PlannerItem item = df as PlannerItem;

                            // Background items are never opened. Any other item becomes EditIndex
                            // by its position in Items before BeginEditing runs.
                            if (!item.BackgroundItem)
                            {
                                int itemIndex = Items.IndexOf(item);

                                EditIndex = itemIndex;

                                BeginEditing();
                            }
                        }
                        // This block opens with BeginUpdate and closes with StopUpdate rather than
                        // EndUpdate.
                        StopUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per start of the timer: the timer is stopped first, then editTextBox is shown
        /// and focused with the caret after its last character. Clearing editTextBox afterwards
        /// leaves a later tick with nothing to do.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
            timer = null;

            if (editTextBox != null)
            {
                editTextBox.Visibility = Visibility.Visible;
                editTextBox.Focus();
                editTextBox.SelectionStart = editTextBox.Text.Length;
                editTextBox.SelectionLength = 0;
                editTextBox = null;
            }
        }

        private void Planner_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // The name prefix is re-read from the control's Name on every size change, before
            // EnsureUniqueName and a full Refresh.
            namePrefix = this.Name;
            EnsureUniqueName();
            Refresh();
        }

        private void Planner_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // isLoaded is set before the input handlers below are attached.
            isLoaded = true;

            // namePrefix is what GetElementName strips and SetElementName prepends, so it must be
            // set before child names are read or written.
            namePrefix = this.Name;
            EnsureUniqueName();

            // Keyboard and mouse handlers are attached on Loaded; they are removed first so a
            // second Loaded does not attach them twice.
            this.KeyDown -= new System.Windows.Input.KeyEventHandler(Planner_KeyDown);
            this.KeyUp -= new System.Windows.Input.KeyEventHandler(Planner_KeyUp);
            this.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(Planner_MouseLeftButtonUp);
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(Planner_MouseLeftButtonDown);
            this.KeyDown += new System.Windows.Input.KeyEventHandler(Planner_KeyDown);
            this.KeyUp += new System.Windows.Input.KeyEventHandler(Planner_KeyUp);

            this.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(Planner_MouseLeftButtonUp);
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Planner_MouseLeftButtonDown);
        }

        private void scV_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            // The scrollbar's new value is passed on unchanged; SetScrollPositionHorizontal does
            // the same for the other bar.
            SetScrollPositionVertical(e.NewValue);
        }

        private void scH_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            SetScrollPositionHorizontal(e.NewValue);
        }

        private bool ConfirmAction(String txt)
        {
            bool result = false;

            // Shows the browser's modal confirm dialog with txt and blocks until it closes; true
            // means the user chose OK.
            result = HtmlPage.Window.Confirm(txt);

            return result;
        }

        void SetHitElements(Point p)
        {
            // The point is taken as host coordinates, and callers pass
            // e.GetPosition(headerElement). The result overwrites hitElements on each call and is
            // what the mouse-up branches iterate.
            hitElements = VisualTreeHelper.FindElementsInHostCoordinates(p, this);
        }

        string GetElementName(FrameworkElement element)
        {
            // Undoes SetElementName by removing namePrefix when the name starts with it. With
            // prefix P1, P1Cell becomes Cell; with an empty prefix the name is returned whole.
            String name = element.GetValue(FrameworkElement.NameProperty).ToString();

            if (namePrefix.Length > 0)
                if (name.StartsWith(namePrefix))
                    name = name.Substring(namePrefix.Length);

            return name;

        }

        double GetHeightOrDefault()
        {
            // ActualHeight is 0 until layout has run, so defaultHeight stands in for any value at
            // or below 0.
            double result = base.ActualHeight;
            if (result <= 0)
                result = defaultHeight;
            else
                result = base.ActualHeight;
            return result;
        }

        double GetWidthOrDefault()
        {
            // Same fallback for width, using defaultWidth.
            double result = base.ActualWidth;
            if (result <= 0)
                result = defaultWidth;
            else
                result = base.ActualWidth;
            return result;
        }

        private void SetElementName(FrameworkElement element, String aname)
        {
           // Prepends namePrefix so child names stay distinct per planner; GetElementName strips
           // it again.
           element.SetValue(FrameworkElement.NameProperty, namePrefix + aname);
        }

        /// <summary>
        /// The item's end position is endPos + 1, one past its last cell. Its times are taken from the
        /// grid positions, and the end uses the end-of-cell flag.
        /// </summary>
        private void AddItem(String text, int startPos, int endPos, int resourcePos, bool confirmInsert )
        {
            // Outer update block. It is closed by the EndUpdate on the overlap path or by the
            // EndUpdate at the end, on both the accepted and the refused path.
            BeginUpdate();
           
            // The end passed on is endPos + 1; with startPos 3 and endPos 5 the item is built with
            // end 6.
            PlannerItem item = new PlannerItem(this,text,startPos,endPos+1,resourcePos);
                        
            // The start time comes from StartPos + 1 and the end time from EndPos + 1 with the
            // final flag true.
            item.StartTime = PosToTimeStamp(item.StartPos + 1,
                item.ResPos, null, false);
            item.EndTime = PosToTimeStamp(item.EndPos + 1,
                item.ResPos, null,true);

            // This early return closes the update block opened by the BeginUpdate above.
            if (IllegalyOverlaps(item))
            {
                EndUpdate();
                return;
            }
         
            AllowType at = AllowType.AllowWithoutConfirmation;

            if (confirmInsert)
                at = AllowType.AllowWithConfirmation;

            // The host can refuse the insert, allow it, or require confirmation. Confirmation is
            // requested by default only when confirmInsert is set.
            AllowType result = RaiseItemInserted(new PlannerItemAllowEventArgs(item, at));

            // Any answer other than NotAllowed permits the insert.
            bool res2 = !(result == AllowType.NotAllowed);

            
            // AllowWithConfirmation puts the decision to the user through the browser dialog,
            // using confirmMessage.
            if (result == AllowType.AllowWithConfirmation)
                res2 = ConfirmAction(confirmMessage);


            if (res2)
            {
                // The item joins Items before the edit index and databinding are set, because
                // EditIndex is taken from its position in the list.
                Items.Add(item);

                BeginUpdate();

                // A new item is opened for editing only when AutoEditOnCreate is on and it is not
                // a background item; otherwise EditIndex is -1.
                if ((AutoEditOnCreate) && (!item.BackgroundItem))
                    EditIndex = Items.IndexOf(item);
                else
                    EditIndex = -1;

                // With a Databinding present, the item is flagged DBItem and passed to
                // Databinding.Insert.
                if (Databinding != null)
                {
                    item.DBItem = true;
                    Databinding.Insert(item);
                }
                // Inner block: the BeginUpdate above is closed by StopUpdate, and the outer one by
                // the EndUpdate that follows.
                StopUpdate();
            }

            EndUpdate();

        }

        private void PlayScaleInAnimation(UIElement rectangle, double rectwidth)
        {
            // A width of zero or less plays nothing.
            if (rectwidth > 0)
            {
                // Width is set to 1 and ScaleX is animated from 0 to rectwidth, so the rendered
                // width grows from 0 to rectwidth pixels; for rectwidth 120 it ends at 120 × 1 =
                // 120.
                rectangle.SetValue(FrameworkElement.WidthProperty, (double)1);

                ScaleTransform scaletr = new ScaleTransform();

                TransformGroup trxform = new TransformGroup();

                trxform.Children.Add(scaletr);

                // The existing RenderTransform is replaced, so the property path's Children[0] is
                // this ScaleTransform.
                rectangle.RenderTransform = trxform;

                Storyboard sb = new Storyboard();

                sb.Duration = new TimeSpan(0,0,1);

                DoubleAnimation xformAnimation = new DoubleAnimation();
                xformAnimation.BeginTime = new TimeSpan(0, 0, 0);

                xformAnimation.Duration = new TimeSpan(0, 0, 1);

                xformAnimation.From = 0;
                xformAnimation.To = rectwidth;

                Storyboard.SetTarget(xformAnimation, rectangle);
                Storyboard.SetTargetProperty(xformAnimation,
                        new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));

                sb.Children.Add(xformAnimation);

                // SpeedRatio 2 plays the one-second animation in half a second.
                sb.SpeedRatio = 2;

                sb.Begin();

            }
        }

        private void PlayScaleOutAnimation(UIElement rectangle)
        {
            // Shrinks the element on both axes from scale 1 to 0. SpeedRatio 4 makes this take a
            // quarter second, and Completed then calls Refresh.
            ScaleTransform scaletr = new ScaleTransform();

            TransformGroup trxform = new TransformGroup();

            trxform.Children.Add(scaletr);

            rectangle.RenderTransform = trxform;

            Storyboard sb = new Storyboard();
            sb.Duration = new TimeSpan(0, 0, 1);
            
            DoubleAnimation xformAnimation = new DoubleAnimation();

            sb.Completed += new EventHandler(rectangleScale_Completed);

            xformAnimation.BeginTime = new TimeSpan(0, 0, 0);
            xformAnimation.Duration = new TimeSpan(0, 0, 1);

            xformAnimation.From = 1;
            xformAnimation.To = 0;

            Storyboard.SetTarget(xformAnimation, rectangle);
            Storyboard.SetTargetProperty(xformAnimation,
                    new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));

            sb.Children.Add(xformAnimation);

            xformAnimation = new DoubleAnimation();

            xformAnimation.BeginTime = new TimeSpan(0, 0, 0);
            xformAnimation.Duration = new TimeSpan(0, 0, 1);

            xformAnimation.From = 1;
            xformAnimation.To = 0;

            Storyboard.SetTarget(xformAnimation, rectangle);
            Storyboard.SetTargetProperty(xformAnimation,
                    new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));

            sb.Children.Add(xformAnimation);

            sb.SpeedRatio = 4;

            sb.Begin();
        }

        void rectangleScale_Completed(object sender, System.EventArgs e)
        {
            Refresh();
        }

        private void PlayMoveAnimation(UIElement rectangle, bool expand,
            double oldwidth, double oldheight)
        {
            // Current Width and Height are the denominators of the scale factors below.
            double rectwidth = (double)rectangle.GetValue(FrameworkElement.WidthProperty);
            double rectheight = (double)rectangle.GetValue(FrameworkElement.HeightProperty);

            FrameworkElement parent = rectangle as FrameworkElement;

            
            // Expanding stores the current position in savedTop and savedLeft, then moves the
            // element so a DetailEditWidth by DetailEditHeight box fits inside the TransPanel
            // clip.
            if (expand)
            {
                FrameworkElement clipper = (FrameworkElement)base.FindName(base.Name + "TransPanel");

                double top = double.Parse((parent.GetValue(Canvas.TopProperty)).ToString());
                double left = double.Parse((parent.GetValue(Canvas.LeftProperty)).ToString());
                savedTop = top;
                savedLeft = left;

                // Bottom and right edges of the visible area in content coordinates, adding the
                // scroll offsets to the clip bounds.
                double bottom = clipper.Clip.Bounds.Height + clipper.Clip.Bounds.Top + scrollOffsetVertical;
                double right = clipper.Clip.Bounds.Width + clipper.Clip.Bounds.Left + scrollOffsetHorizontal;

                // Example: clip top 0, clip height 400 and vertical scroll 100 give bottom 500, so
                // a top of 450 with DetailEditHeight 200 is pulled up to 300.
                if (top + DetailEditHeight > bottom)
                        top = bottom - DetailEditHeight;

                if (left + DetailEditWidth > right)
                    left = right - DetailEditWidth;

                // Then the box is pushed down or right so it starts no earlier than the visible
                // top-left; this check runs after the far-edge one, so it wins when the box is
                // larger than the visible area.
                if (top < scrollOffsetVertical + clipper.Clip.Bounds.Top)
                    top = scrollOffsetVertical + clipper.Clip.Bounds.Top;

                if (left < scrollOffsetHorizontal + clipper.Clip.Bounds.Left)
                    left = scrollOffsetHorizontal + clipper.Clip.Bounds.Left;

                // Final floor at 0 on both axes.
                if (top < 0)
                    top = 0;
                if (left < 0)
                    left = 0;

                parent.SetValue(Canvas.TopProperty, top);
                parent.SetValue(Canvas.LeftProperty, left);


            }
            else
            {
                // Collapsing puts back the position stored by an earlier expanding call; it
                // depends on that call having run first.
                parent.SetValue(Canvas.TopProperty, savedTop);
                parent.SetValue(Canvas.LeftProperty, savedLeft);
            }

            TranslateTransform translatetr = new TranslateTransform();

            TransformGroup trxform = new TransformGroup();

            trxform.Children.Add(translatetr);
            // The TranslateTransform sits at index 0, so the ScaleTransform the animations target
            // is Children[1].
            trxform.Children.Add(new ScaleTransform());

            rectangle.RenderTransform = trxform;

            Storyboard sb = new Storyboard();

            sb.Duration = new TimeSpan(0, 0, 1);
            sb.Completed += new EventHandler(rectangleTranslate_Completed);

            DoubleAnimation xformAnimation = new DoubleAnimation();
            xformAnimation.BeginTime = new TimeSpan(0, 0, 0);
            xformAnimation.Duration = new TimeSpan(0, 0, 1);

            // The scale values are the target pixel sizes divided by the element's current size,
            // used as ScaleX and ScaleY factors on the ScaleTransform in the group.
            if (expand)
            {
                xformAnimation.From = 1;
                // Example: for Width 50 and DetailEditWidth 200, ScaleX goes from 1 to 4.
                // Collapsing runs from that ratio to oldwidth / rectwidth.
                xformAnimation.To = DetailEditWidth / rectwidth;
            }
            else
            {
                xformAnimation.From = DetailEditWidth / rectwidth;
                xformAnimation.To = oldwidth / rectwidth;
            }

            Storyboard.SetTarget(xformAnimation, rectangle);
            Storyboard.SetTargetProperty(xformAnimation,
                    new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(ScaleTransform.ScaleX)"));

            sb.Children.Add(xformAnimation);

            xformAnimation = new DoubleAnimation();

            xformAnimation.BeginTime = new TimeSpan(0, 0, 0);
            xformAnimation.Duration = new TimeSpan(0, 0, 1);

            if (expand)
            {
                xformAnimation.From = 1;
                // The height ratio is computed the same way from DetailEditHeight and the current
                // Height.
                xformAnimation.To = DetailEditHeight / rectheight;
            }
            else
            {
                xformAnimation.From = DetailEditHeight / rectheight;
                xformAnimation.To = oldheight / rectheight;
            }

            Storyboard.SetTarget(xformAnimation, rectangle);
            Storyboard.SetTargetProperty(xformAnimation,
                    new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(ScaleTransform.ScaleY)"));

            sb.Children.Add(xformAnimation);

            // SpeedRatio 4 plays both scale animations in a quarter second.
            sb.SpeedRatio = 4;

            sb.Begin();
        }

        /// <summary>
        /// Attached to the move storyboard's Completed event; it takes no action.
        /// </summary>
        void rectangleTranslate_Completed(object sender, System.EventArgs e)
        {
        }
    }
}
