/*
 * Handles mouse work on planner items: moving them by the caption, resizing them from four edge
 * draggers, deleting them with a delete button, and opening edit mode when an already selected
 * item is clicked again. It also holds the helpers for hit testing and element naming, and the
 * code that loads items from a DataView. Mouse-down handlers record beginX/beginY, set a tracking
 * flag and capture the mouse. item_MouseMove then moves or resizes the element on screen while a
 * flag is set. item_MouseLeftButtonUp hit-tests the drop point, reads grid coordinates from the
 * names of the cell elements found there, writes StartPos/EndPos/ResPos back to the item in Items,
 * and restores the saved values when IllegalyOverlaps reports a conflict. Each BeginUpdate is
 * closed by StopUpdate after selection-only changes and by EndUpdate after model changes,
 * including on early returns.
 */
#pragma warning disable
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;

namespace VallaNix
{
    public partial class Planner : Canvas, IPlanner
    {
        /// <summary>
        /// Shared by the four edge draggers. It stores the pointer position relative to
        /// GetPositionElement as the reference point for the deltas and the 2-pixel threshold in
        /// item_MouseMove, and captures the mouse so the sender keeps getting move and up events
        /// after the pointer leaves it.
        /// </summary>
        private void dragger_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            beginX = e.GetPosition(GetPositionElement).X;
            beginY = e.GetPosition(GetPositionElement).Y;
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
                fe.CaptureMouse();
        }

        private void draggerTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each edge handler sets only its own flag before calling the shared helper; the move
            // and up handlers branch on these flags, and item_MouseLeftButtonUp clears them.
            trackingSizeTop = true;
            this.dragger_MouseLeftButtonDown(sender, e);
        }

        private void draggerBottom_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Bottom edge: resizes along the second cell coordinate when the button is released.
            trackingSizeBottom = true;
            this.dragger_MouseLeftButtonDown(sender, e);
        }

        private void draggerLeft_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Left edge: moves the start along the first cell coordinate when the button is
            // released.
            trackingSizeLeft = true;
            this.dragger_MouseLeftButtonDown(sender, e);
        }

        private void draggerRight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Right edge: moves the end along the first cell coordinate when the button is
            // released.
            trackingSizeRight = true;
            this.dragger_MouseLeftButtonDown(sender, e);
        }

        private void delb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Deletion needs both a press and a release through the delete button handlers: the
            // press sets DelButtonDown, and this handler acts only if the flag is still set, then
            // clears it in every case.
            if (this.DelButtonDown)
            {
                FrameworkElement fe = sender as FrameworkElement;
                // The sender is cast directly, so this handler works only when attached to
                // PlannerItem elements; any other sender type throws here.
                PlannerItem item = (PlannerItem)fe;
                string strCheck = (string)item.GetValue(FrameworkElement.NameProperty);
                // Names are built by SetNameProperty as _uniqueID plus the element name, so
                // Contains matches the item part whatever the prefix is.
                if (strCheck.Contains("PlannerItem"))
                    this.DeleteItem(item);
            }
            this.DelButtonDown = false;
        }

        private void delb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only raises the flag; the caption and body handlers check it and ignore presses
            // while it is set.
            this.DelButtonDown = true;
        }

        private void caption_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selection is cleared before the guard, so a press that is then ignored still clears
            // the selection.
            this.ClearSelection(true);

            // A press during a delete, a recurrence-button action or an edge resize must not start
            // a move; the resize and move branches in item_MouseMove are separate ifs, so both
            // would act on the same drag.
            if (DelButtonDown || this.RecButtonDown || trackingSizeTop || trackingSizeBottom || trackingSizeLeft || trackingSizeRight)
                return;

            // The early return above comes before this call, so every BeginUpdate here is matched
            // by the StopUpdate at the end.
            this.BeginUpdate();

            beginX = e.GetPosition(this.GetPositionElement).X;
            beginY = e.GetPosition(this.GetPositionElement).Y;
            // trackingItemMove marks this drag as a move. useScrollPos makes the first move step
            // that passes the threshold subtract the scroll offsets once.
            trackingItemMove = true;
            useScrollPos = true;

            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
                fe.CaptureMouse();

            if (fe != null)        // Set the selected item
            {
                PlannerItem item = (PlannerItem)fe;

                // Background items are captured but never selected, and no events are raised for
                // them.
                if (!item.BackgroundItem)
                {
                    // SelectedIndex is the item's position in Items. The caption-click and
                    // selected events are raised only when they have subscribers.
                    int index = Items.IndexOf(item);
                    SelectedIndex = index;
                    if (ItemCaptionClick != null)
                        this.OnItemCaptionClick(new PlannerItemEventArgs(item));
                    if (ItemSelected != null)
                        this.OnItemSelected(new PlannerItemEventArgs(item));

                }
            }
            this.StopUpdate();
        }

        private void item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Unlike a caption press, a press on the item body never starts a move. It also
            // refuses to act while a move is in progress, because trackingItemMove is part of the
            // guard.
            this.ClearSelection(true);

            if (DelButtonDown || this.RecButtonDown || trackingSizeTop || trackingSizeBottom || trackingSizeLeft || trackingSizeRight || trackingItemMove)
                return;

            this.BeginUpdate();

            beginX = e.GetPosition(this.GetPositionElement).X;
            beginY = e.GetPosition(this.GetPositionElement).Y;
            // The flag stays false after a body press, so item_MouseMove ignores drags that start
            // on the body and item_MouseLeftButtonUp can reach the edit branch.
            trackingItemMove = false;
            useScrollPos = true;

            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
                fe.CaptureMouse();

            if (fe != null)        // Set the selected item
            {
                PlannerItem item = (PlannerItem)fe;

                if (!item.BackgroundItem)
                {
                    int index = Items.IndexOf(item);
                    // Comparing before reassigning detects a second click: if SelectedIndex is 4
                    // and item 4 is pressed, trackingItemEdit becomes true and the release opens
                    // the editor; pressing item 2 sets it false and selects 2.
                    this.trackingItemEdit = (SelectedIndex == index); // If item is already selected, initiate tracking mode for Editing mode
                    SelectedIndex = index;
                    if (ItemSelected != null)
                        this.OnItemSelected(new PlannerItemEventArgs(Items[index]));
                }
            }
            this.StopUpdate();
        }

        private void item_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves and resizes are shown live only while one of these flags is set; the model
            // positions change later in item_MouseLeftButtonUp.
            if (trackingSizeRight || trackingSizeBottom || trackingSizeTop || trackingSizeLeft || trackingItemMove)
            {
                double x, y;
                Point pt = e.GetPosition(GetPositionElement);
                x = pt.X;
                y = e.GetPosition(GetPositionElement).Y;

                // A step is applied only when the pointer is more than 2 pixels from the reference
                // point on some axis, which filters out jitter. With beginX 100, x 102 does
                // nothing and x 103 applies. Each applied step resets beginX/beginY, so later
                // deltas are incremental.
                if (x > (beginX + 2) || y > (beginY + 2) || x < (beginX - 2) || y < (beginY - 2))
                {
                    this.BeginUpdate();
                    FrameworkElement fe = sender as FrameworkElement;

                    // Right edge: the width grows by the horizontal delta and is clamped to at
                    // least one column. With width 80 and a delta of +30 the result is 110; a
                    // delta of -90 gives -10, which becomes _colWidth. The item is raised in
                    // z-order and made translucent while dragged.
                    if (trackingSizeRight && fe != null)
                    {
                        fe.SetValue(Canvas.ZIndexProperty, 99999);
                        double width = fe.Width + (x - beginX);

                        if (width < this._colWidth)
                            width = this._colWidth;

                        fe.Width = width;
                        PlannerItem item = (PlannerItem)fe;
                        item.Opacity = 0.4;
                        beginX = x;
                        beginY = y;
                    }

                    // Bottom edge: same as the right edge, but vertical and clamped to one row
                    // height.
                    if (trackingSizeBottom && fe != null)
                    {
                        fe.SetValue(Canvas.ZIndexProperty, 9999);
                        double height = fe.Height + (y - beginY);

                        if (height < this._rowHeight)
                            height = this._rowHeight;

                        fe.Height = height;
                        PlannerItem item = (PlannerItem)fe;
                        item.Opacity = 0.4;
                        beginX = x;
                        beginY = y;
                    }

                    if (trackingSizeTop && fe != null)
                    {
                        fe.SetValue(Canvas.ZIndexProperty, 9999);
                        PlannerItem item = (PlannerItem)fe;
                        // The top is read by converting the property's string form to double, then
                        // moved by the vertical delta while the height shrinks by the same amount,
                        // so the bottom edge stays fixed. With top 50 and height 60, dragging up
                        // 10 gives top 40 and height 70.
                        double top = System.Convert.ToDouble(item.GetValue(Canvas.TopProperty).ToString()) + (y - beginY);
                        double height = fe.Height - (y - beginY);

                        // When the height would drop below one row, it is clamped and the top is
                        // left where it was, so the item stops shrinking instead of sliding.
                        if (height < this._rowHeight)
                        {
                            height = this._rowHeight;
                            top = System.Convert.ToDouble(item.GetValue(Canvas.TopProperty).ToString());
                        }

                        fe.Height = height;
                        item.SetValue(Canvas.TopProperty, top);
                        item.Opacity = 0.4;
                        beginX = x;
                        beginY = y;
                    }

                    if (trackingSizeLeft && fe != null)
                    {
                        fe.SetValue(Canvas.ZIndexProperty, 99999);
                        PlannerItem item = (PlannerItem)fe;
                        // Left edge: mirrors the top edge horizontally. The left side moves with
                        // the delta, the width shrinks by the same amount, and both freeze at one
                        // column width.
                        double left = System.Convert.ToDouble(item.GetValue(Canvas.LeftProperty).ToString()) + (x - beginX);
                        double width = fe.Width - (x - beginX);

                        if (width < this._colWidth)
                        {
                            width = this._colWidth;
                            left = System.Convert.ToDouble(item.GetValue(Canvas.LeftProperty).ToString());

                        }

                        fe.Width = width;
                        item.SetValue(Canvas.LeftProperty, left);
                        item.Opacity = 0.4;
                        beginX = x;
                        beginY = y;
                    }

                    if (trackingItemMove)
                    {
                        // Tells item_MouseLeftButtonUp that the item really moved, so the drop is
                        // snapped to a cell; a press and release with no move skips that.
                        this.itemMoveStarted = true;
                        if (fe != null)
                        {
                            PlannerItem item = fe as PlannerItem;

                            if (item != null)
                            {
                                // If a different item is already recorded as moving, the whole
                                // move is abandoned: the move state is cleared, and StopUpdate
                                // runs before the return so the BeginUpdate above stays balanced.
                                if (itemIsMoving != null && itemIsMoving != item)
                                {
                                    this.itemIsMoving = null;
                                    this.itemMoveStarted = false;
                                    this.trackingItemMove = false;
                                    this.StopUpdate();
                                    return;
                                }
                                // The tooltip is saved only on the first step for this item. Later
                                // steps see itemIsMoving == item, so the saved value is not
                                // overwritten by the null set next; the up handler restores it.
                                if (this.itemIsMoving != item)
                                    this._tempToolTip = item.ToolTip;
                                item.ToolTip = null;

                                this.itemIsMoving = item;
                                fe.SetValue(Canvas.ZIndexProperty, 999);
                                double left = Convert.ToDouble(fe.GetValue(Canvas.LeftProperty));
                                double top = Convert.ToDouble(fe.GetValue(Canvas.TopProperty));
                                double newLeft = left + (x - beginX);
                                double newTop = top + (y - beginY);

                                // Applied only on the first step after the press, because
                                // useScrollPos is cleared here; later steps use plain deltas.
                                if (useScrollPos)
                                {
                                    useScrollPos = false;
                                    newLeft -= ScrollHorizontal;
                                    newTop -= ScrollVertical;
                                }

                                fe.SetValue(Canvas.LeftProperty, newLeft);
                                fe.SetValue(Canvas.TopProperty, newTop);
                                item.Opacity = 0.4;
                                beginX = x;
                                beginY = y;

                                // The element is taken out of its parent Canvas and added to the
                                // planner's own Children. The cast throws if the parent is some
                                // other panel type. If the parent is already this planner, the
                                // element is removed and added back to the same collection.
                                System.Windows.Controls.Canvas c = (System.Windows.Controls.Canvas)fe.Parent;
                                if (c != null)
                                {
                                    c.Children.Remove(fe);
                                    this.Children.Add(fe);
                                }
                                // Link lines are redrawn on every step so they follow the dragged
                                // item.
                                this.DrawItemLinks(true);
                            }
                        }
                    }
                    this.StopUpdate();
                }
            }
        }

        private void item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releases during a delete or recurrence-button action return at once; no tracking
            // flag is cleared and no capture is released here.
            if (DelButtonDown || RecButtonDown)
                return;

            FrameworkElement fe = sender as FrameworkElement;

            // Each resize branch clears its flag, restores the opacity saved in _tempOpacity,
            // releases capture, resets the z-order and hit-tests the release point; only then are
            // the item's model positions changed.
            if (trackingSizeRight)
            {
                this.BeginUpdate();
                trackingSizeRight = false;

                if (fe != null)
                {
                    PlannerItem item = (PlannerItem)fe;
                    item.Opacity = this._tempOpacity;
                    fe.ReleaseMouseCapture();
                    fe.SetValue(Canvas.ZIndexProperty, 0);
                    // GetHitTest refills hitsResultList with every visual under the point at all z
                    // levels, so cells under the dragged item are found too.
                    this.GetHitTest(new Point(e.GetPosition(GetPositionElement).X, e.GetPosition(GetPositionElement).Y));

                    foreach (UIElement el in this.hitsResultList)
                    {
                        string tmpS = GetNameProperty(el as FrameworkElement);
                        // Only elements whose name contains CELL but not Rectangle count as grid
                        // cells. If several match, each is applied in turn, and the last one
                        // decides the final values.
                        if (tmpS.Contains("CELL") && !tmpS.Contains("Rectangle"))
                        {
                            string s = GetNameProperty(item);
                            if (s.Contains("PlannerItem"))
                            {
                                // "PlannerItem" has 11 characters, so the rest of the stripped
                                // name is the index into Items: "PlannerItem7" gives Items[7]. A
                                // name that has no number after the prefix throws during
                                // conversion.
                                int index = Convert.ToInt32(s.Substring(11, s.Length - 11));
                                PlannerItem itemm = Items[index];
                                // After the four-character "CELL" prefix, the name holds two
                                // numbers split by 'X', with '_' standing for a minus sign:
                                // "CELL5X2" gives 5 and 2, and "CELL_1X3" gives -1 and 3. The
                                // right edge uses the first number.
                                string[] str2 = tmpS.Substring(4, tmpS.Length - 4).Split('X');
                                int pos = Convert.ToInt32(str2[0].Replace("_", "-"));

                                // prevent the width to be changed before the start time
                                if (pos < itemm.StartPos)
                                    pos = itemm.StartPos;

                                // These values are saved so the item can be restored when the new
                                // span overlaps illegally.
                                int tmpStartPos = itemm.StartPos;
                                int tmpEndPos = itemm.EndPos;
                                int tmpResPos = itemm.ResPos;

                                // The end is set one past the cell under the pointer and the start
                                // is moved back by BeginOffset. A release over column 5 with
                                // StartPos 2 gives EndPos 6. The clamp above keeps pos at or after
                                // StartPos, so at least one slot remains.
                                itemm.EndPos = pos + 1;
                                itemm.StartPos -= itemm.BeginOffset;

                                // On a conflict the three saved positions are restored, EndUpdate
                                // closes this branch's BeginUpdate, and the handler returns
                                // without running the move or edit steps below.
                                if (IllegalyOverlaps(itemm))
                                {
                                    itemm.StartPos = tmpStartPos;
                                    itemm.EndPos = tmpEndPos;
                                    itemm.ResPos = tmpResPos;
                                    this.EndUpdate();
                                    return;
                                }

                                // The second argument is false for end-edge resizes and true for
                                // start-edge resizes.
                                this.OnItemSized(new PlannerItemEventArgs(itemm), false, false);

                                // Linked items get the current start and the end from before the
                                // resize.
                                this.UpdateLinkedItems(itemm, itemm.StartPos, tmpEndPos);
                                
                            }
                        }
                    }
                }
                this.EndUpdate();
            }

            // Mirrors the right-edge branch, but reads the second number of the cell name, so it
            // resizes along the other grid axis.
            if (trackingSizeBottom)
            {
                this.BeginUpdate();
                trackingSizeBottom = false;
                if (fe != null)
                {
                    fe.ReleaseMouseCapture();
                    PlannerItem item = (PlannerItem)fe;
                    item.Opacity = this._tempOpacity;
                    fe.SetValue(Canvas.ZIndexProperty, 0);
                    this.GetHitTest(new Point(e.GetPosition(GetPositionElement).X, e.GetPosition(GetPositionElement).Y));

                    foreach (UIElement el in this.hitsResultList)
                    {
                        string tmpS = GetNameProperty(el as FrameworkElement);

                        if (tmpS.Contains("CELL") && !tmpS.Contains("Rectangle"))
                        {
                            string s = GetNameProperty(item);
                            if (s.Contains("PlannerItem"))
                            {
                                // The same name parsing as in the right-edge branch.
                                int index = System.Convert.ToInt32(s.Substring(11, s.Length - 11));
                                PlannerItem itemm = Items[index];
                                string[] str2 = tmpS.Substring(4, tmpS.Length - 4).Split('X');
                                int pos = Convert.ToInt32(str2[1].Replace("_", "-"));

                                // prevent the height to be changed before the start time
                                if (pos < itemm.StartPos)
                                    pos = itemm.StartPos;

                                int tmpStartPos = itemm.StartPos;
                                int tmpEndPos = itemm.EndPos;
                                int tmpResPos = itemm.ResPos;

                                itemm.EndPos = pos + 1;
                                itemm.StartPos -= itemm.BeginOffset;

                                if (IllegalyOverlaps(itemm))
                                {
                                    itemm.StartPos = tmpStartPos;
                                    itemm.EndPos = tmpEndPos;
                                    itemm.ResPos = tmpResPos;
                                    this.EndUpdate();
                                    return;
                                }

                                this.OnItemSized(new PlannerItemEventArgs(itemm), false, false);

                                this.UpdateLinkedItems(itemm, itemm.StartPos, tmpEndPos);
                            }
                        }
                    }
                }
                this.EndUpdate();
            }

            // The top edge moves the start along the second cell coordinate; the end is extended
            // by EndOffset instead of the start being reduced by BeginOffset.
            if (trackingSizeTop)
            {
                this.BeginUpdate();
                trackingSizeTop = false;
                if (fe != null)
                {
                    PlannerItem item = (PlannerItem)fe;
                    item.Opacity = this._tempOpacity;
                    fe.ReleaseMouseCapture();
                    fe.SetValue(Canvas.ZIndexProperty, 0);
                    this.GetHitTest(new Point(e.GetPosition(GetPositionElement).X, e.GetPosition(GetPositionElement).Y));

                    foreach (UIElement el in this.hitsResultList)
                    {
                        string tmpS = GetNameProperty(el as FrameworkElement);

                        if (tmpS.Contains("CELL") && !tmpS.Contains("Rectangle"))
                        {
                            string s = GetNameProperty(item);
                            if (s.Contains("PlannerItem"))
                            {
                                int index = Convert.ToInt32(s.Substring(11, s.Length - 11));
                                PlannerItem itemm = Items[index];
                                string[] str2 = tmpS.Substring(4, tmpS.Length - 4).Split('X');
                                int pos = Convert.ToInt32(str2[1].Replace("_", "-"));

                                // prevent the start to be moved past the end time
                                if (pos >= itemm.EndPos)
                                    pos = itemm.EndPos - 1;

                                int tmpStartPos = itemm.StartPos;
                                int tmpEndPos = itemm.EndPos;
                                int tmpResPos = itemm.ResPos;

                                itemm.StartPos = pos;
                                // EndPos is changed after the save above, so a rollback restores
                                // it without EndOffset.
                                itemm.EndPos += itemm.EndOffset;

                                if (IllegalyOverlaps(itemm))
                                {
                                    itemm.StartPos = tmpStartPos;
                                    itemm.EndPos = tmpEndPos;
                                    itemm.ResPos = tmpResPos;
                                    this.EndUpdate();
                                    return;
                                }

                                // true marks this as a start-edge resize.
                                this.OnItemSized(new PlannerItemEventArgs(itemm), true, false);

                                // Linked items get the start from before the resize and the new
                                // end.
                                this.UpdateLinkedItems(itemm, tmpStartPos, itemm.EndPos);
                                
                            }
                        }
                    }
                }
                this.EndUpdate();
            }

            // Mirrors the top-edge branch horizontally, using the first number of the cell name.
            if (trackingSizeLeft)
            {
                this.BeginUpdate();
                trackingSizeLeft = false;
                if (fe != null)
                {
                    PlannerItem item = (PlannerItem)fe;
                    item.Opacity = this._tempOpacity;
                    fe.ReleaseMouseCapture();
                    fe.SetValue(Canvas.ZIndexProperty, 0);
                    this.GetHitTest(new Point(e.GetPosition(GetPositionElement).X, e.GetPosition(GetPositionElement).Y));

                    foreach (UIElement el in this.hitsResultList)
                    {
                        string tmpS = GetNameProperty(el as FrameworkElement);

                        if (tmpS.Contains("CELL") && !tmpS.Contains("Rectangle"))
                        {
                            string s = GetNameProperty(item);
                            if (s.Contains("PlannerItem"))
                            {
                                int index = Convert.ToInt32(s.Substring(11, s.Length - 11));
                                PlannerItem itemm = Items[index];
                                string[] str2 = tmpS.Substring(4, tmpS.Length - 4).Split('X');
                                int pos = Convert.ToInt32(str2[0].Replace("_", "-"));

                                // prevent the start to be moved past the end time
                                if (pos >= itemm.EndPos)
                                    pos = itemm.EndPos - 1;

                                int tmpStartPos = itemm.StartPos;
                                int tmpEndPos = itemm.EndPos;
                                int tmpResPos = itemm.ResPos;

                                itemm.StartPos = pos;
                                itemm.EndPos += itemm.EndOffset;

                                if (IllegalyOverlaps(itemm))
                                {
                                    itemm.StartPos = tmpStartPos;
                                    itemm.EndPos = tmpEndPos;
                                    itemm.ResPos = tmpResPos;
                                    this.EndUpdate();
                                    return;
                                }

                                this.OnItemSized(new PlannerItemEventArgs(itemm), true, false);

                                this.UpdateLinkedItems(itemm, tmpStartPos, itemm.EndPos);

                            }
                        }
                    }
                }
                this.EndUpdate();
            }

            // Runs after the resize branches whenever the sender is a FrameworkElement. It
            // releases capture and clears the move state even for a click that never moved; only a
            // real move (itemMoveStarted) is snapped to a cell.
            if (fe != null)
            {
                fe.ReleaseMouseCapture();
                this.trackingItemMove = false;
                this.itemIsMoving = null;
                if (itemMoveStarted)
                {
                    this.BeginUpdate();
                    itemMoveStarted = false;
                    PlannerItem item = (PlannerItem)fe;

                    // The saved tooltip is put back with any exception ignored.
                    if (this._tempToolTip != null)
                        try
                        {
                            item.ToolTip = this._tempToolTip;
                        }
                        catch
                        {
                        }

                    fe.Opacity = this._tempOpacity;
                    // _tempOpacity goes back to 1 after use, so the next drag restores full
                    // opacity unless something sets it again.
                    this._tempOpacity = 1;
                    // The dropped item is sent to z-index -1, below the cells' default of 0.
                    fe.SetValue(Canvas.ZIndexProperty, -1);

                    this.GetHitTest(new Point(e.GetPosition(GetPositionElement).X, e.GetPosition(GetPositionElement).Y));

                    foreach (UIElement el in this.hitsResultList)
                    {
                        string tmpS = GetNameProperty(el as FrameworkElement);
                        // A cell whose name contains Focus is skipped as well, unlike in the
                        // resize branches.
                        if (tmpS.Contains("CELL") && !tmpS.Contains("Rectangle") && !tmpS.Contains("Focus"))
                        {
                            // The element snaps to the cell's Canvas position before the model
                            // positions are updated.
                            fe.SetValue(Canvas.TopProperty, el.GetValue(Canvas.TopProperty));
                            fe.SetValue(Canvas.LeftProperty, el.GetValue(Canvas.LeftProperty));

                            string s = GetNameProperty(item);
                            if (s.Contains("PlannerItem"))
                            {
                                bool updateLinkedItems = false;

                                int index = System.Convert.ToInt32(s.Substring(11, s.Length - 11));

                                PlannerItem itemm = Items[index];
                                // The state that a move may change, header placement and times
                                // included, is saved for rollback.
                                int tmpStartPos = itemm.StartPos;
                                int tmpEndPos = itemm.EndPos;
                                int tmpResPos = itemm.ResPos;
                                bool tmpInHeader = itemm.InHeader;
                                DateTime tmpStartTime = itemm.StartTime;
                                DateTime tmpEndTime = itemm.EndTime;

                                string[] numberArray = tmpS.Substring(4, tmpS.Length - 4).Split('X');
                                // In Horizontal mode the first number is the time slot and the
                                // second is the resource; in the other mode they swap. A time
                                // coordinate of -1 marks the header area. For example, "CELL_1X2"
                                // in Horizontal mode gives x = -1 and y = 2, a drop into the
                                // header with ResPos 2 unless the resource is fixed.
                                int x = Convert.ToInt32(numberArray[0].Replace("_", "-"));
                                int y = Convert.ToInt32(numberArray[1].Replace("_", "-"));

                                if (_mode == SelectionMode.Horizontal)
                                {
                                    if (!itemm.FixedResource)
                                        itemm.ResPos = y;

                                    if (x != -1)
                                    {
                                        if (itemm.InHeader)
                                        {
                                            // Drop from 'header area' to a Time Slot
                                            itemm.InHeader = false;
                                            // A drop from the header into a slot gets a one-slot
                                            // span from PosToTimeStamp at x + 1 and x + 2; its
                                            // positions are not set here.
                                            itemm.StartTime = PosToTimeStamp(x + 1, y, null, false);
                                            itemm.EndTime = PosToTimeStamp(x + 2, y, null, true);
                                            itemm.Update();
                                        }
                                        else
                                        {
                                            // The length is kept by shifting EndPos by the same
                                            // amount as StartPos: with StartPos 3 and EndPos 6, a
                                            // drop at 5 gives 5 and 8. A fixed start or end time
                                            // leaves the positions as they are, but linked items
                                            // are still updated.
                                            if (!itemm.FixedStartTime && !itemm.FixedEndTime)
                                            {
                                                itemm.StartPos = x;

                                                if (x > tmpStartPos)
                                                    itemm.EndPos += (x - tmpStartPos);
                                                else
                                                    itemm.EndPos -= (tmpStartPos - x);
                                            }

                                            updateLinkedItems = true;
                                        }
                                    }
                                    else
                                    {
                                        // Drag to 'header area'.
                                        if (!itemm.InHeader)
                                        {
                                            itemm.InHeader = true;
                                            // A header item spans past every column, from -1 to
                                            // _colCount + 1; in the other mode it spans 0 to
                                            // _rowCount + 1.
                                            itemm.StartPos = -1;
                                            itemm.EndPos = this._colCount + 1;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!itemm.FixedResource)
                                        itemm.ResPos = x;

                                    if (y != -1)
                                    {
                                        if (itemm.InHeader)
                                        {
                                            // Drop from 'header area' to a Time Slot
                                            itemm.InHeader = false;
                                            itemm.StartTime = PosToTimeStamp(y + 1, x, null, false); ;
                                            itemm.EndTime = PosToTimeStamp(y + 2, x, null, true); ;
                                            itemm.Update();
                                        }
                                        else
                                        {
                                            if (!itemm.FixedStartTime && !itemm.FixedEndTime)
                                            {
                                                // The other mode also subtracts BeginOffset from the
                                                // start and adds EndOffset to the end. With offsets
                                                // of 0, StartPos 3 and EndPos 6, a drop at row 5
                                                // gives 5 and 8.
                                                itemm.StartPos = y - itemm.BeginOffset;

                                                if (y > tmpStartPos)
                                                    itemm.EndPos += (y - tmpStartPos);
                                                else
                                                    itemm.EndPos -= (tmpStartPos - y);

                                                itemm.EndPos += itemm.EndOffset;
                                            }

                                            updateLinkedItems = true;
                                        }
                                    }
                                    else
                                    {
                                        // Drag to "header area"
                                        if (!itemm.InHeader)
                                        {
                                            itemm.InHeader = true;
                                            itemm.StartPos = 0;
                                            itemm.EndPos = this._rowCount + 1;
                                        }
                                    }
                                }

                                // On a conflict all six saved fields are restored and the handler
                                // returns after EndUpdate, so OnItemMoved is not raised and the
                                // edit check below does not run.
                                if (IllegalyOverlaps(itemm))
                                {
                                    itemm.StartTime = tmpStartTime;
                                    itemm.EndTime = tmpEndTime;
                                    itemm.InHeader = tmpInHeader;
                                    itemm.StartPos = tmpStartPos;
                                    itemm.EndPos = tmpEndPos;
                                    itemm.ResPos = tmpResPos;
                                    this.EndUpdate();
                                    return;
                                }
                                // OnItemMoved fires only after the overlap check passes. Linked
                                // items are updated with the pre-move positions, and only for
                                // moves between slots, not into or out of the header.
                                this.OnItemMoved(new PlannerItemEventArgs(itemm));

                                if (updateLinkedItems)
                                    this.UpdateLinkedItems(itemm, tmpStartPos, tmpEndPos);
                            }
                        }
                    }
                    this.EndUpdate();
                }
            }

            // Edit mode opens only for a click with no move, on an item that was already selected,
            // so trackingItemEdit was set on the press. The move block above has already cleared
            // trackingItemMove for any FrameworkElement sender.
            if (!itemMoveStarted && !trackingItemMove && trackingItemEdit)
            {
                this.BeginUpdate();
                trackingItemEdit = false;

                if (fe != null)
                {
                    fe.ReleaseMouseCapture();
                    PlannerItem item = (PlannerItem)fe;

                    // Background items never enter edit mode.
                    if (!item.BackgroundItem)
                    {
                        int index = Items.IndexOf(item);
                        this.EditIndex = index;
                        this.GoToEditMode();    // Start editing
                    }
                }
                this.StopUpdate();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // One-shot timer: it stops itself on its first tick, shows and focuses currentEdit
            // with the caret at the end of its text, then clears currentEdit so later ticks do
            // nothing.
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
            timer = null;

            if (currentEdit != null)
            {
                currentEdit.Visibility = System.Windows.Visibility.Visible;
                currentEdit.Focus();
                currentEdit.SelectionStart = currentEdit.Text.Length;
                currentEdit.SelectionLength = 0;
                currentEdit = null;
            }
        }

        void Planner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The unique ID is taken from Name again on every size change before the layout is
            // refreshed.
            this._uniqueID = this.Name;
            this.SetUniqueID();
            this.Refresh();
        }

        void Planner_Loaded(object sender, RoutedEventArgs e)
        {
            this._isLoaded = true;
            this._uniqueID = this.Name;
            this.SetUniqueID();
            // Loaded can fire more than once in WPF. Removing each handler before adding it keeps
            // each one attached only once.
            this.KeyDown -= Planner_KeyDown;
            this.KeyUp -= Planner_KeyUp;
            this.MouseLeftButtonUp -= Planner_MouseLeftButtonUp;
            this.MouseLeftButtonDown -= Planner_MouseLeftButtonDown;
            this.KeyDown +=Planner_KeyDown;
            this.KeyUp +=Planner_KeyUp;
            this.MouseLeftButtonUp += Planner_MouseLeftButtonUp;
            this.MouseLeftButtonDown += Planner_MouseLeftButtonDown;

            // Items from the DataContext are loaded once the control is in the tree.
            this.RefreshSQLPlannerDataBinding();
        }

        private void scV_Scroll(object sender, ScrollEventArgs e)
        {
            // The scrollbar's new value is passed straight to the planner's scroll position.
            this.SetScrollPositionVertical(e.NewValue);
        }

        private void scH_Scroll(object sender, ScrollEventArgs e)
        {
            this.SetScrollPositionHorizontal(e.NewValue);
        }

        private Cursor GetCursor()
        {
            // Returns the four-way move cursor in every case.
            return Cursors.SizeAll;
        }

        private bool ShowMessageBox(string text)
        {
            // Returns true only when OK is chosen; Cancel or closing the box gives false.
            bool res = false;
            MessageBoxButton btn = MessageBoxButton.OKCancel;
            MessageBoxImage img = MessageBoxImage.Question;
            MessageBoxResult result;
            result = MessageBox.Show(text, "Please Confirm", btn, img);
            res = (result == MessageBoxResult.OK);
            return res;
        }

        private void GetHitTest(Point pt)
        {
            // The list is cleared first so it holds only the hits for this point; the callback
            // continues through every visual at the point.
            this.hitsResultList.Clear();
            VisualTreeHelper.HitTest(this, null, new HitTestResultCallback(this.MyHitTestResult), new PointHitTestParameters(pt));
        }

        private HitTestResultBehavior MyHitTestResult(HitTestResult result)
        {
            this.hitsResultList.Add(result.VisualHit);        // Add the hit test result to the list of hits.
            return HitTestResultBehavior.Continue;            // Set the behavior to return visuals at all z-order levels.            
        }

        private string GetNameProperty(FrameworkElement fe)
        {
            // The _uniqueID prefix is stripped so names compare without it. With ID "Planner1",
            // "Planner1PlannerItem3" becomes "PlannerItem3". An empty ID leaves the name
            // unchanged.
            string s = fe.GetValue(FrameworkElement.NameProperty).ToString();
            if (_uniqueID.Length > 0 && s.StartsWith(_uniqueID))
            {
                s = s.Substring(_uniqueID.Length);
            }
            return s;
        }

        private double GetHeight()
        {
            // Before layout ActualHeight is 0, so _defaultHeight is used instead.
            double dHeight = this.ActualHeight;
            if (dHeight <= 0)
                dHeight = this._defaultHeight;
            else
                dHeight = this.ActualHeight;

            return dHeight;
        }

        private double GetWidth()
        {
            // Same fallback for width, using _defaultWidth.
            double dWidth = this.ActualWidth;
            if (dWidth <= 0)
                dWidth = this._defaultWidth;
            else
                dWidth = this.ActualWidth;

            return dWidth;
        }

        private void SetNameProperty(FrameworkElement fe, string ElementName)
        {
            // The name carries the _uniqueID prefix that GetNameProperty strips. Any element
            // already registered under that name is unregistered first, so the name scope points
            // to this element; a registration that still fails is ignored.
            fe.SetValue(FrameworkElement.NameProperty, _uniqueID + ElementName);
            if (this.FindName(fe.Name) != null)
                this.UnregisterName(fe.Name);
            try
            {
                this.RegisterName(fe.Name, fe);
            }
            catch
            {
                {/* Do nothing on error - registered name already exists */ }
            }
        }

        public void RefreshSQLPlannerDataBinding()
        {
            // ClearDBItems runs before the DataView check, so a non-null context of another type
            // removes the database items and adds none. In that case the handler returns before
            // BeginUpdate, and PlannerItemsRetrieved is not raised.
            if (this.DataContext != null)
            {
                this.ClearDBItems();
                PlannerItem item;
                DataView dt = this.DataContext as DataView;
                if (dt == null)
                    return;
                this.BeginUpdate();
                for (int i = 0; i < dt.Count; i++)
                {
                    item = new PlannerItem(this);
                    DataRowView drv = dt[i];
                    // Each row is processed in its own try block with every exception swallowed. A
                    // row whose fields fail to convert is dropped from that point, while later
                    // rows still load.
                    try
                    {
                        item.DBItem = true;
                        item.StartTime = (DateTime)drv[this.FieldStartTime];
                        item.EndTime = (DateTime)drv[this.FieldEndTime];
                        item.CaptionText = drv[this.FieldSubject].ToString();
                        item.Text = drv[this.FieldNotes].ToString();
                        item.Key = drv[this.FieldKey].ToString();
                        // The direct cast unboxes the field, so the resource column must hold
                        // Int32 values exactly; other numeric types throw and the row is skipped.
                        item.ResPos = (Int32)drv[this.FieldResource];
                        item.ResourceID = drv[this.FieldResource].ToString();                       
                        item.DataContext = dt[i];
                        item.Recurrency = drv[this.FieldRecurrency].ToString();

                        // A row with a recurrence rule is expanded into occurrences instead of
                        // being added itself. The first-occurrence times override
                        // StartTime/EndTime when their fields are not empty.
                        if (item.Recurrency.Length > 0)
                        {
                            if (drv[this.FieldFirstStartTime].ToString().Length > 0)
                                item.StartTime = (DateTime)drv[this.FieldFirstStartTime];
                            if (drv[this.FieldFirstEndTime].ToString().Length > 0)
                                item.EndTime = (DateTime)drv[this.FieldFirstEndTime];
                            PlanRecurr rec = new PlanRecurr();
                            // Occurrences are generated up to the end of the visible period,
                            // starting from the row's first start and end.
                            rec.TimeSpan = this.PeriodEndDate;
                            rec.StartTime = item.StartTime;
                            rec.EndTime = item.EndTime;
                            rec.Generate(item.Recurrency);
                            bool firstRecurr = true;
                            PlannerItem firstRecurrItem = null;
                            foreach (SEDate date in rec.Dates)
                            {
                                DateTime newStart = date.StartDate;
                                DateTime newEnd = date.EndDate;
                                // An occurrence is kept when it overlaps the visible period. With
                                // a period from day 1 to day 7, an occurrence from day 6 to day 9
                                // passes the last test; one from day 8 to day 9 passes none and is
                                // skipped.
                                if ((newStart <= this.PeriodStartDate && newEnd >= this.PeriodStartDate)
                                    || (newStart <= this.PeriodStartDate && newEnd >= this.PeriodEndDate)
                                    || (newStart >= this.PeriodStartDate && newEnd < this.PeriodEndDate)
                                    || (newStart < this.PeriodEndDate && newEnd >= this.PeriodEndDate))
                                {
                                    PlannerItem item2 = new PlannerItem(this);
                                    // The first kept occurrence becomes the parent, and later ones
                                    // point to it. If no occurrence falls in the period, nothing
                                    // is added for the row.
                                    if (firstRecurr)
                                    {
                                        item2.IsParent = true;
                                        firstRecurrItem = item2;
                                        firstRecurr = false;
                                    }
                                    else
                                        item2.ParentItem = firstRecurrItem;

                                    item2.DBItem = true;
                                    item2.Key = item.Key;
                                    item2.StartTime = date.StartDate;
                                    item2.EndTime = date.EndDate;
                                    item2.RecurrencyStartTimeFirst = rec.StartTime;
                                    item2.RecurrencyEndTimeFirst = rec.EndTime;
                                    item2.RecurrencyEndTime = rec.MaxTime;
                                    item2.RecurrencyStartTime = rec.MinTime;
                                    item2.Recurrency = item.Recurrency;
                                    item2.CaptionText = item.CaptionText;
                                    item2.Text = item.Text;
                                    item2.ResourceID = item.ResourceID;
                                    item2.DataContext = dt[i];
                                    // Occurrences whose template is longer than the planner's own
                                    // time range go to the header area; the template item's
                                    // duration is used, not the occurrence's.
                                    if (item.EndTime - item.StartTime > this.EndTime - this.StartTime)
                                        item2.InHeader = true;
                                    this.Items.Add(item2);
                                    this.PlannerItemRetrieved(item2);
                                    item2.Update();
                                }
                            }
                        }
                        else
                        {
                            // Non-recurring rows use the same rule to decide header placement.
                            if (item.EndTime - item.StartTime > this.EndTime - this.StartTime)
                                item.InHeader = true;
                            this.Items.Add(item);
                            this.PlannerItemRetrieved(item);
                            item.Update();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Raised once after all rows, followed by EndUpdate to close the BeginUpdate
                // above.
                this.PlannerItemsRetrieved();
                this.EndUpdate();
            };
        }

    }
}
#pragma warning restore
