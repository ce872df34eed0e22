/*
 * Adds planner items after overlap and permission checks, runs the storyboard animations for
 * completion bars, deletion and the detail editor, moves the keyboard cell selection, sizes the
 * grid and header, and lays overlapping items out side by side. CalculateRowCount sets _rowCount
 * and _colCount, which ClearSelection, CellSelectionChange and SetConflicts all read, so it has to
 * run before them whenever the time range, interval, day mapping or mode changes. SetConflicts
 * fills each item's Conflicts and ConflictPos and writes the "|"-separated percentage string
 * _completions, which CalculateCompletion later splits. AddItem nests BeginUpdate calls and closes
 * them with StopUpdate and EndUpdate, including on its early return.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;


using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;
using System.Windows.Ink;
using System.Windows.Annotations;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Annotations.Storage;
using System.Windows.Documents.Serialization;
using System.Windows.Automation;
using System.Security;



namespace VallaNix
{
    public partial class Planner : Canvas, IPlanner
    {
        #region privates

        /// <summary>
        /// The end is passed to the constructor as EndPos + 1, and the checks below treat an item's
        /// range as half-open, StartPos &lt;= k &lt; EndPos. The new item then passes three gates
        /// in order: the overlap test, the AllowType returned by the OnItemInserted handler, and an
        /// optional confirmation box. Only when all three pass is it added to Items, made the edit
        /// target and sent to Databinding.
        /// </summary>
        void AddItem(string Text, int StartPos, int EndPos, int ResPos, bool confirmInsert)
        {
            // Opens the update block that both exits below close with EndUpdate.
            BeginUpdate();
            PlannerItem pItem = new PlannerItem(this, Text, StartPos, EndPos + 1, ResPos);

            // Both times come from the positions stored on the new item, each shifted by one; the
            // final true argument is passed only for the end time.
            pItem.StartTime = PosToTimeStamp(pItem.StartPos + 1, pItem.ResPos, null, false);
            pItem.EndTime = PosToTimeStamp(pItem.EndPos + 1, pItem.ResPos, null, true);

            // An illegal overlap returns without raising OnItemInserted, and EndUpdate is called
            // first so the BeginUpdate above stays balanced.
            if (IllegalyOverlaps(pItem))
            {
                EndUpdate();
                return;
            }

            // confirmInsert only chooses the AllowType suggested to the handler; the handler's
            // return value decides, so it can turn a plain insert into a confirmed one or refuse
            // it.
            AllowType ct = AllowType.AllowWithoutConfirmation;
            if (confirmInsert)
            {
                ct = AllowType.AllowWithConfirmation;
            }

            AllowType t = OnItemInserted(new PlannerItemAllowEventArgs(pItem, ct));
            bool doInsert = (t != AllowType.NotAllowed);

            // With confirmation, a false result from ShowMessageBox cancels the insert.
            if (t == AllowType.AllowWithConfirmation)
            {
                doInsert = ShowMessageBox(MsgConfirmInsert);
            }

            if (doInsert)
            {
                Items.Add(pItem);
                // A second, nested update block around the list changes; StopUpdate closes it
                // below, while EndUpdate closes the outer one opened at the start of the method.
                BeginUpdate();
                if (AutoEditOnCreate && (!pItem.BackgroundItem))
                {
                    // The index is looked up after Add so EditIndex names the new item's slot;
                    // background items never open for editing, and every other case sets -1.
                    EditIndex = Items.IndexOf(pItem);
                }
                else
                {
                    EditIndex = -1;
                }
                if (Databinding != null)
                {
                    // Setting DBItem lets ClearDBItems and ClearNonDBItems tell items inserted
                    // while a data binding is attached apart from the rest.
                    pItem.DBItem = true;
                    Databinding.Insert(pItem);
                }
                StopUpdate();
            }
            EndUpdate();
        }

        /// <summary>
        /// Grows an element from nothing to its width: Width is fixed at 1 and ScaleX animates from
        /// 0 to width, so the drawn width ends equal to width. Example: width 40 ends with a 1-unit
        /// element scaled 40 times. SpeedRatio 2 plays the one-second timeline in half a second. A
        /// width of zero or less leaves the element untouched.
        /// </summary>
        void CompletionAnimation(UIElement el, double width)
        {
            if (width > 0)
            {
                el.SetValue(FrameworkElement.WidthProperty, 1.0);

                ScaleTransform s = new ScaleTransform();

                TransformGroup tg = new TransformGroup();
                tg.Children.Add(s);
                // Assigning a new group replaces any earlier RenderTransform; the property path
                // addresses Children[0], so the ScaleTransform must stay the group's first child.
                el.RenderTransform = tg;

                Storyboard storyboard = new Storyboard();
                storyboard.Duration = new TimeSpan(0, 0, 1);

                DoubleAnimation doubleAnimation1 = new DoubleAnimation();
                doubleAnimation1.BeginTime = new TimeSpan(0, 0, 0);
                doubleAnimation1.Duration = new TimeSpan(0, 0, 1);
                doubleAnimation1.From = 0;
                doubleAnimation1.To = width;

                Storyboard.SetTarget(doubleAnimation1, el);
                Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));

                storyboard.Children.Add(doubleAnimation1);

                storyboard.SpeedRatio = 2;
                storyboard.Begin();
            }
        }

        /// <summary>
        /// Shrinks an element on both axes at once, ScaleX and ScaleY from 1 to 0, with SpeedRatio
        /// 4 making it a quarter second. The element is not removed here; when the storyboard
        /// completes, rectangleScale_Completed calls Refresh.
        /// </summary>
        void DeleteAnimation(UIElement el)
        {
            ScaleTransform s = new ScaleTransform();

            TransformGroup tg = new TransformGroup();
            tg.Children.Add(s);
            el.RenderTransform = tg;

            Storyboard storyboard = new Storyboard();
            storyboard.Duration = new TimeSpan(0, 0, 1);
            // The Completed handler is attached before Begin so it is in place when the storyboard
            // finishes.
            storyboard.Completed += new EventHandler(rectangleScale_Completed);

            DoubleAnimation doubleAnimation1 = new DoubleAnimation();
            doubleAnimation1.BeginTime = new TimeSpan(0, 0, 0);
            doubleAnimation1.Duration = new TimeSpan(0, 0, 1);
            doubleAnimation1.From = 1;
            doubleAnimation1.To = 0;

            Storyboard.SetTarget(doubleAnimation1, el);
            Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));

            storyboard.Children.Add(doubleAnimation1);

            doubleAnimation1 = new DoubleAnimation();
            doubleAnimation1.BeginTime = new TimeSpan(0, 0, 0);
            doubleAnimation1.Duration = new TimeSpan(0, 0, 1);
            doubleAnimation1.From = 1;
            doubleAnimation1.To = 0;

            Storyboard.SetTarget(doubleAnimation1, el);
            Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));

            storyboard.Children.Add(doubleAnimation1);

            storyboard.SpeedRatio = 4;
            storyboard.Begin();
        }

        /// <summary>
        /// Refresh runs only after the shrink has played, so the planner is redrawn once the item
        /// has visibly gone.
        /// </summary>
        void rectangleScale_Completed(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Opens or closes the detail editor on an element. With startEdit true it saves the Canvas
        /// position in originalTop and originalLeft, moves the element so a DetailEditWidth by
        /// DetailEditHeight box fits the visible viewport, and animates Width and Height up to
        /// those sizes. With startEdit false it puts the saved position back and animates from the
        /// editor size to newWidth and newHeight, so an opening call must come first for the
        /// restored position to belong to this element.
        /// </summary>
        void EditAnimation(UIElement el, bool startEdit, double newWidth, double newHeight)
        {
            // Start sizes are read before anything changes, as the From values of the opening
            // animation.
            double startWidth = (double)el.GetValue(FrameworkElement.WidthProperty);
            double startHeight = (double)el.GetValue(FrameworkElement.HeightProperty);
            FrameworkElement fe = el as FrameworkElement;

            if (startEdit)
            {
                // The clip bounds of the element named Name + "ViewPort" give the visible area;
                // viewport.Clip.Bounds is read directly, so that element and its Clip must exist
                // when editing starts.
                FrameworkElement viewport = (FrameworkElement)FindName(Name + "ViewPort");
                double newTop = double.Parse(fe.GetValue(Canvas.TopProperty).ToString());
                double newLeft = double.Parse(fe.GetValue(Canvas.LeftProperty).ToString());

                originalTop = newTop;
                originalLeft = newLeft;

                // The scroll offsets are added to the clip bounds to get the far visible edge in
                // canvas coordinates. Example: clip Top 0, Height 300 and ScrollVertical 100 give
                // maxTop 400; an element at 350 with DetailEditHeight 120 would reach 470, so it
                // moves up to 280.
                double maxTop = viewport.Clip.Bounds.Height + viewport.Clip.Bounds.Top + ScrollVertical;
                double maxLeft = viewport.Clip.Bounds.Width + viewport.Clip.Bounds.Left + ScrollHorizontal;

                if (newTop + DetailEditHeight > maxTop)
                {
                    newTop = maxTop - DetailEditHeight;
                }

                if (newLeft + DetailEditWidth > maxLeft)
                {
                    newLeft = maxLeft - DetailEditWidth;
                }

                // These clamps run after the far-edge ones, so when the editor is larger than the
                // viewport the near edge wins and the box aligns with the visible top or left,
                // then is kept from going negative.
                if (newTop < (ScrollVertical + viewport.Clip.Bounds.Top))
                {
                    newTop = (ScrollVertical + viewport.Clip.Bounds.Top);
                }

                if (newLeft < (ScrollHorizontal + viewport.Clip.Bounds.Left))
                {
                    newLeft = (ScrollHorizontal + viewport.Clip.Bounds.Left);
                }

                if (newTop < 0)
                {
                    newTop = 0;
                }

                if (newLeft < 0)
                {
                    newLeft = 0;
                }

                fe.SetValue(Canvas.TopProperty, newTop);
                fe.SetValue(Canvas.LeftProperty, newLeft);
            }
            else
            {
                // The closing call restores whatever position the last opening call saved.
                fe.SetValue(Canvas.TopProperty, originalTop);
                fe.SetValue(Canvas.LeftProperty, originalLeft);
            }

            TranslateTransform s = new TranslateTransform();

            TransformGroup tg = new TransformGroup();
            tg.Children.Add(s);
            // Replacing the RenderTransform also drops any scale left on this element by
            // CompletionAnimation or DeleteAnimation.
            el.RenderTransform = tg;

            Storyboard storyboard = new Storyboard();
            storyboard.Duration = new TimeSpan(0, 0, 1);
            storyboard.Completed += new EventHandler(rectangleTranslate_Completed);

            DoubleAnimation doubleAnimation1 = new DoubleAnimation();
            doubleAnimation1.BeginTime = new TimeSpan(0, 0, 0);
            doubleAnimation1.Duration = new TimeSpan(0, 0, 1);
            if (startEdit)
            {
                doubleAnimation1.From = startWidth;
                doubleAnimation1.To = DetailEditWidth;
            }
            else
            {
                doubleAnimation1.From = DetailEditWidth;
                doubleAnimation1.To = newWidth;
            }

            Storyboard.SetTarget(doubleAnimation1, el);
            // Width and Height themselves are animated here, not a transform; SpeedRatio 4 plays
            // the one-second timeline in a quarter second.
            Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(FrameworkElement.Width)"));

            storyboard.Children.Add(doubleAnimation1);

            doubleAnimation1 = new DoubleAnimation();
            doubleAnimation1.BeginTime = new TimeSpan(0, 0, 0);
            doubleAnimation1.Duration = new TimeSpan(0, 0, 1);
            if (startEdit)
            {
                doubleAnimation1.From = startHeight;
                doubleAnimation1.To = DetailEditHeight;
            }
            else
            {
                doubleAnimation1.From = DetailEditHeight;
                doubleAnimation1.To = newHeight;
            }

            Storyboard.SetTarget(doubleAnimation1, el);
            Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(FrameworkElement.Height)"));

            storyboard.Children.Add(doubleAnimation1);

            storyboard.SpeedRatio = 4;
            storyboard.Begin();
        }

        void rectangleTranslate_Completed(object sender, EventArgs e)
        {
        }

        #endregion

        #region public

        /// <summary>
        /// Update blocks nest: each call adds one to _updateCount and sets _isUpdating, so every
        /// call needs its own closing call, as AddItem shows.
        /// </summary>
        public void BeginUpdate()
        {
            _updateCount++;
            _isUpdating = true;
        }

        /// <summary>
        /// Removes the highlight from every cell, and with resetCoords true also sets start, end
        /// and position to -1, the state CellSelectionChange treats as no selection. Cells are
        /// found by the name Name + "RectangleCELL" + column + "X" + row; the loops run up to and
        /// including _rowCount and _colCount, and any name that finds nothing is skipped.
        /// </summary>
        private void ClearSelection(bool resetCoords)
        {
            if (resetCoords)
            {
                _selectionStart = -1;
                _selectionEnd = -1;
                _selectionPosition = -1;

                SetFocusRectangle();
                trackingMouseMove = false;
            }

            for (int r = 0; r <= _rowCount; r++)
            {
                for (int c = 0; c <= _colCount; c++)
                {
                    Rectangle rectangle = (Rectangle)FindName(Name + "RectangleCELL" + c + "X" + r);

                    if (rectangle != null)
                    {
                        rectangle.Fill = new SolidColorBrush(Colors.Transparent);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only items whose DBItem is false by building a new list and assigning it to Items;
        /// the old list object is left as it was for anything still holding it.
        /// </summary>
        public void ClearDBItems()
        {
            PlannerItemList l = new PlannerItemList();
            foreach (PlannerItem pi in Items)
            {
                if (!pi.DBItem)
                {
                    l.Add(pi);
                }
            }
            Items = l;
        }

        /// <summary>
        /// The mirror of ClearDBItems: keeps only DBItem entries, again in a new list assigned to
        /// Items.
        /// </summary>
        public void ClearNonDBItems()
        {
            PlannerItemList l = new PlannerItemList();
            foreach (PlannerItem pi in Items)
            {
                if (pi.DBItem)
                {
                    l.Add(pi);
                }
            }
            Items = l;
        }

        /// <summary>
        /// Moves the keyboard cell selection one step. _selectionStart and _selectionEnd index the
        /// time axis and _selectionPosition the resource axis: rows and columns in Vertical mode,
        /// swapped in Horizontal mode, which is why the two branches map the arrow keys the other
        /// way round. With Shift and MultiCellSelect the end moves and the range grows; otherwise
        /// the start moves and the end collapses onto it. Indices are clamped, the view scrolls by
        /// one row or column when needed, and cells are repainted.
        /// </summary>
        private void CellSelectionChange(Direction direction)
        {
            // Clears the old highlight but keeps the indices, which the steps below move and
            // repaint.
            ClearSelection(false);

            // Any negative index means there is no selection, the state ClearSelection(true)
            // leaves, so nothing moves.
            if ((_selectionStart < 0) || (_selectionEnd < 0) || (_selectionPosition < 0))
            {
                return;
            }

            ScrollBar sbV = FindName(Name + "PlannerScrollBarVertical") as ScrollBar;
            ScrollBar sbH = FindName(Name + "PlannerScrollBarHorizontal") as ScrollBar;

            int SelBegin = -1;
            int SelEnd = -1;

            // These saved values are compared at the end to decide whether SelectionChanged is
            // raised.
            int oldStart = _selectionStart;
            int oldEnd = _selectionEnd;
            int oldPosition = _selectionPosition;

            if (_mode == SelectionMode.Vertical)
            {
                switch (direction)
                {
                    case Direction.Down:
                        if (ShiftKeyDown && MultiCellSelect)
                        {
                            _selectionEnd++;
                        }
                        else
                        {
                            _selectionStart++;
                        }
                        break;

                    case Direction.Left:
                        _selectionPosition--;
                        break;

                    case Direction.Right:
                        _selectionPosition++;
                        break;

                    case Direction.Up:
                        if (ShiftKeyDown && MultiCellSelect)
                        {
                            _selectionEnd--;
                        }
                        else
                        {
                            _selectionStart--;
                        }
                        break;
                }

                // Clamping keeps start and end within 0 to _rowCount - 1 and the position within 0
                // to _colCount - 1, so an arrow pressed at an edge leaves the selection where it
                // is.
                if (_selectionStart < 0)
                {
                    _selectionStart = 0;
                }

                if (_selectionStart >= _rowCount)
                {
                    _selectionStart = _rowCount - 1;
                }

                if (_selectionEnd < 0)
                {
                    _selectionEnd = 0;
                }

                if (_selectionEnd >= _rowCount)
                {
                    _selectionEnd = _rowCount - 1;
                }

                if (_selectionPosition < 0)
                {
                    _selectionPosition = 0;
                }

                if (_selectionPosition >= _colCount)
                {
                    _selectionPosition = _colCount - 1;
                }

                // Without the multi-cell gesture the selection is a single cell.
                if (!ShiftKeyDown || !MultiCellSelect)
                {
                    _selectionEnd = _selectionStart;
                }

                SelBegin = _selectionStart;
                SelEnd = _selectionEnd;

                // SelBegin and SelEnd hold the range in ascending order, since the end may have
                // moved above the start.
                if (_selectionEnd < _selectionStart)
                {
                    SelBegin = _selectionEnd;
                    SelEnd = _selectionStart;
                }

                // testEnd comes out as _selectionEnd in every case, which is the moving edge with
                // Shift and the single cell without it, so scrolling follows the edge being moved.
                int testEnd = SelEnd;
                if (ShiftKeyDown && (_selectionEnd < _selectionStart))
                {
                    testEnd = SelBegin;
                }

                if ((sbV != null) && direction != Direction.None)
                {
                    // Scrolls down one row when the cell after the moved one reaches the bottom of
                    // the viewport, and up one row when the moved cell's top is at or above the
                    // scroll offset. Example: RowHeight 20, ViewportSize 200, ScrollVertical 0 and
                    // testEnd 8 give (8 + 2) * 20 = 200 >= 200, so the view scrolls to 20.
                    // Direction.None repaints without scrolling.
                    if (((testEnd + 2) * RowHeight) >= (sbV.ViewportSize + ScrollVertical))
                    {
                        SetScrollPositionVertical(ScrollVertical + RowHeight);
                    }
                    else
                        if ((testEnd * RowHeight) <= ScrollVertical)
                        {
                            SetScrollPositionVertical(ScrollVertical - RowHeight);
                        }
                }

                for (int i = SelBegin; i <= SelEnd; i++)
                {
                    // In Vertical mode the column is the position and the rows run over the range.
                    Rectangle rectangle = (Rectangle)FindName(Name + "RectangleCELL" + _selectionPosition + "X" + i);

                    if (rectangle != null)
                    {
                        rectangle.Fill = _selectionBrush;
                    }
                }
            }
            else
            {
                // In Horizontal mode Left and Right move along the time columns, while Up and Down
                // change the resource row.
                switch (direction)
                {
                    case Direction.Right:
                        if (ShiftKeyDown && MultiCellSelect)
                        {
                            _selectionEnd++;
                        }
                        else
                        {
                            _selectionStart++;
                        }
                        break;

                    case Direction.Up:
                        _selectionPosition--;
                        break;

                    case Direction.Down:
                        _selectionPosition++;
                        break;

                    case Direction.Left:
                        if (ShiftKeyDown && MultiCellSelect)
                        {
                            _selectionEnd--;
                        }
                        else
                        {
                            _selectionStart--;
                        }
                        break;
                }

                if (_selectionStart < 0)
                {
                    _selectionStart = 0;
                }

                if (_selectionStart >= _colCount)
                {
                    _selectionStart = _colCount - 1;
                }

                if (_selectionEnd < 0)
                {
                    _selectionEnd = 0;
                }

                if (_selectionEnd >= _colCount)
                {
                    _selectionEnd = _colCount - 1;
                }


                if (_selectionPosition < 0)
                {
                    _selectionPosition = 0;
                }

                if (_selectionPosition >= _rowCount)
                {
                    _selectionPosition = _rowCount - 1;
                }

                if (!ShiftKeyDown || !MultiCellSelect)
                {
                    _selectionEnd = _selectionStart;
                }

                SelBegin = _selectionStart;
                SelEnd = _selectionEnd;

                if (_selectionEnd < _selectionStart)
                {
                    SelBegin = _selectionEnd;
                    SelEnd = _selectionStart;
                }

                int testEnd = SelEnd;
                if (ShiftKeyDown && (_selectionEnd < _selectionStart))
                {
                    testEnd = SelBegin;
                }

                if ((sbH != null) && direction != Direction.None)
                {
                    // Same scroll rule as the vertical branch, measured in ColWidth against the
                    // horizontal scroll bar.
                    if (((testEnd + 2) * ColWidth) >= (sbH.ViewportSize + ScrollHorizontal))
                    {
                        SetScrollPositionHorizontal(ScrollHorizontal + ColWidth);
                    }
                    else
                        if ((testEnd * ColWidth) <= ScrollHorizontal)
                        {
                            SetScrollPositionHorizontal(ScrollHorizontal - ColWidth);
                        }
                }

                for (int i = SelBegin; i <= SelEnd; i++)
                {
                    // Here the row is the position and the columns run over the range.
                    Rectangle rectangle = (Rectangle)FindName(Name + "RectangleCELL" + i + "X" + _selectionPosition);

                    if (rectangle != null)
                    {
                        rectangle.Fill = _selectionBrush;
                    }
                }
            }

            SetFocusRectangle();

            // Only a real move raises the event; an arrow at the grid's edge, clamped back onto
            // the same cell, does not.
            if ((oldStart != _selectionStart) || (oldEnd != _selectionEnd) || (oldPosition != _selectionPosition))
            {
                OnSelectionChanged(new System.EventArgs());
            }
        }

        /// <summary>
        /// Reads the percentage for one resource from _completions, which SetConflicts builds as
        /// "|a|b|c". The leading separator makes the first split element empty, hence Position + 1:
        /// for "|50|100", Position 1 reads 100. A string without "|", such as the empty one set
        /// when there are no items, gives 0.
        /// </summary>
        private int CalculateCompletion(int Position)
        {
            int compl = 0;
            if (_completions.Contains("|"))
            {
                string[] completions = _completions.Split('|');
                compl = int.Parse(completions[Position + 1]);
            }

            return compl;
        }

        /// <summary>
        /// Adds up the header thickness: the base _headerSize, another _headerSize - 1 when groups
        /// exist, and _completionSize - 1 when the completion row is shown. Example: 30, with
        /// groups and a completion size of 10, gives 30 + 29 + 9 = 68. Independently of
        /// HeaderPosition, a visible in-header item adds one row height in Vertical mode or one
        /// column width otherwise, and sets _inHeaderEvents.
        /// </summary>
        private void CalculateFullHeaderSize()
        {
            _fullHeaderSize = 0;
            _inHeaderEvents = false;

            if (HeaderPosition != Position.None)
            {
                _fullHeaderSize = _headerSize;
                if (Groups.Count > 0)
                {
                    _fullHeaderSize += _headerSize - 1;
                }
                if (CompletionPosition != Position.None)
                {
                    _fullHeaderSize += _completionSize - 1;
                }
            }

            foreach (PlannerItem pi in Items)
            {
                if (pi.InHeader && pi.Visible)
                {
                    if (Mode == SelectionMode.Vertical)
                    {
                        _fullHeaderSize += RowHeight;
                    }
                    else
                    {
                        _fullHeaderSize += ColWidth;
                    }
                    _inHeaderEvents = true;
                    // One band is added however many header items are visible, so the loop stops
                    // at the first.
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the grid size from the time range and the resource or day layout. Time slots are
        /// the range divided by the interval in whole milliseconds, truncated: 8:00 to 18:00 at 30
        /// minutes gives 20. The other axis and the groups depend on DayMapping; Vertical mode puts
        /// time slots in rows, Horizontal mode in columns.
        /// </summary>
        private void CalculateRowCount()
        {
            TimeSpan TP = _endTime - _startTime;
            int r = 0;
            int c = 0;

            // The long quotient becomes an int through its string form, which throws if it does
            // not fit; a zero interval throws on the division.
            r = int.Parse(((long)TP.TotalMilliseconds / (long)_interval.TotalMilliseconds).ToString());
            switch (DayMapping)
            {
                // One group per resource, each spanning NumberOfDays columns: 3 resources over 2
                // days give 6 columns in 3 groups of 2.
                case DayMapType.MultiDayResource:
                    c = (Positions.Count * NumberOfDays);
                    Groups.Clear();
                    for (int i = 0; i < Positions.Count; i++)
                    {
                        PlannerGroup g = new PlannerGroup(this);
                        g.Text = Positions[i].Name;
                        g.Positions = NumberOfDays;
                        Groups.Add(g);
                    }
                    break;

                // One group per day, labelled with that day's date in HeaderDisplayFormat and
                // spanning all resources: 3 resources over 2 days give 6 columns in 2 groups of 3.
                case DayMapType.MultiResourceDay:
                    c = (Positions.Count * NumberOfDays);
                    Groups.Clear();
                    for (int i = 0; i < NumberOfDays; i++)
                    {
                        PlannerGroup g = new PlannerGroup(this);
                        g.Text = Day.AddDays(i).ToString(HeaderDisplayFormat);
                        g.Positions = Positions.Count;
                        Groups.Add(g);
                    }
                    break;
                // MultiDay and the default case leave Groups as they are.
                case DayMapType.MultiDay:
                    c = NumberOfDays;
                    break;
                default:
                    c = Positions.Count;
                    break;
            }

            if (Mode == SelectionMode.Vertical)
            {
                _rowCount = r;
                _colCount = c;
            }
            else
            {
                _rowCount = c;
                _colCount = r;
            }
        }

        /// <summary>
        /// Reports whether the item shares a half-open range with any other visible item on the
        /// same ResPos; a pair is exempt only when both sides allow overlap. The four tests cover
        /// the other item holding the new start or the new end, and the new item holding the
        /// other's end or start. Example: [2,5) against [4,7) hits the first test; [2,5) against
        /// [5,8) only touch and pass all four. The loop keeps going after a hit, but the result
        /// stays true.
        /// </summary>
        public bool IllegalyOverlaps(PlannerItem plannerItem)
        {
            bool result = false;
            foreach (PlannerItem pi in Items)
            {
                if (pi.AllowOverlap && plannerItem.AllowOverlap)
                {
                    continue;
                }

                // Only the other item's Visible flag is checked, not that of the item being
                // tested.
                if ((pi != plannerItem) && (pi.ResPos == plannerItem.ResPos) && pi.Visible)
                {
                    if (((pi.StartPos <= plannerItem.StartPos) && (pi.EndPos > plannerItem.StartPos))
                        || ((pi.StartPos < plannerItem.EndPos) && (pi.EndPos >= plannerItem.EndPos))
                        || ((plannerItem.StartPos < pi.EndPos) && (plannerItem.EndPos >= pi.EndPos))
                        || ((plannerItem.StartPos <= pi.StartPos) && (plannerItem.EndPos > pi.StartPos))
                        )
                    {
                        result = true;
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// True when position eventBegin lies in the item's half-open range and the item takes part
        /// in side-by-side layout: displayable, allowing overlap and not a background item.
        /// SetConflicts applies it to every position of another item.
        /// </summary>
        private bool IsOverlapping(PlannerItem plannerEvent, int eventBegin)
        {
            return (plannerEvent.StartPos <= eventBegin) && (plannerEvent.EndPos > eventBegin) && plannerEvent.CanBeDisplayed() && plannerEvent.AllowOverlap && !plannerEvent.BackgroundItem;
        }

        /// <summary>
        /// Returns whether the item's InHeader flag equals the requested band, so SetConflicts lays
        /// out header items and body items in separate calls.
        /// </summary>
        private bool GetCheckInHeader(PlannerItem pi, bool InHeader)
        {
            if (InHeader)
            {
                if (pi.InHeader)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (pi.InHeader)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Arranges overlapping items on one band, the header when InHeader is true or the body
        /// otherwise. It widens each item's BeginExt and EndExt to the span of the items it
        /// overlaps and counts them, builds a matrix per resource and position, gives each item a
        /// slot in ConflictPos and caps Conflicts at the slots used on its resource. A body pass
        /// ends by writing each resource's occupancy into _completions. Changed is set on items
        /// whose count or slot moved.
        /// </summary>
        private void SetConflicts(bool InHeader)
        {
            // number of conflicts for each appointment
            if (Items.Count == 0)
            {
                // With no items the completions become empty, so CalculateCompletion returns 0 for
                // every resource.
                _completions = string.Empty;
                return;
            }

            int i;
            int k;
            int _maxVisRes;
            int _maxVisPos;

            // In a header pass, header items are measured in whole planner spans: Cols is the
            // item's duration over EndTime - StartTime, rounded, and the extent runs from ResPos
            // to ResPos + Cols. Example: a 10-hour planner and a 20-hour item give ResPos to
            // ResPos + 2. All other items start from their own StartPos and EndPos. Every item's
            // Changed flag is cleared here.
            foreach (PlannerItem pi in Items)
            {
                if (InHeader && pi.InHeader)
                {
                    TimeSpan ts = pi.EndTime - pi.StartTime;
                    int Cols = Convert.ToInt32(ts.TotalMilliseconds / (EndTime - StartTime).TotalMilliseconds);
                    pi.BeginExt = pi.ResPos;
                    pi.EndExt = pi.ResPos + Cols;
                }
                else
                {
                    pi.BeginExt = pi.StartPos;
                    pi.EndExt = pi.EndPos;
                }
                
                pi.Changed = false;
            }

            // Each eligible item is compared with every other: at the first shared position both
            // extents widen to their union and one conflict is counted, and Conflicts becomes that
            // count plus one for the item itself. Example: A [0,4) and B [2,6) on one resource
            // both end with extents [0,6) and Conflicts 2. Extents grow while the loop runs, so
            // later comparisons in the header branch see spans that have already merged.
            for (int itemIndex = 0; itemIndex < Items.Count; itemIndex++)  // appointment
            {
                int conflicts = 0; 
                PlannerItem item = Items[itemIndex];

                if (GetCheckInHeader(item, InHeader) && item.CanBeDisplayed() && item.AllowOverlap && !item.BackgroundItem)
                {
                    for (int otherIndex = 0; otherIndex < Items.Count; otherIndex++)
                    {
                        PlannerItem anotherItem = Items[otherIndex];
                        // In the header branch the other item needs only InHeader; its display
                        // flags are not checked, and all header items share one band whatever
                        // their ResPos.
                        if (InHeader)
                        {
                            if (anotherItem.InHeader)
                            {
                                i = item.BeginExt;
                                int end = item.EndExt;

                                if (itemIndex != otherIndex)
                                {
                                    for (k = i; k < end; k++)
                                    {
                                        if ((anotherItem.BeginExt <= k) && (anotherItem.EndExt > k))
                                        {
                                            if (anotherItem.BeginExt < item.BeginExt)
                                            {
                                                item.BeginExt = anotherItem.BeginExt;
                                            }
                                            else
                                            {
                                                anotherItem.BeginExt = item.BeginExt;
                                            }

                                            if (anotherItem.EndExt > item.EndExt)
                                            {
                                                item.EndExt = anotherItem.EndExt;
                                            }
                                            else
                                            {
                                                anotherItem.EndExt = item.EndExt;
                                            }
                                            conflicts++;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if ((!anotherItem.InHeader) && (itemIndex != otherIndex) && (item.ResPos == anotherItem.ResPos))  // another planner events for the same resource
                            {
                                // calculate conflicts
                                for (k = item.StartPos; k < item.EndPos; k++)  // for each planner event position
                                {
                                    // The body test uses the original StartPos and EndPos, so only
                                    // direct overlaps are counted, even though the extents still
                                    // merge.
                                    if (IsOverlapping(anotherItem, k))  // planner event conflicts another planner event
                                    {
                                        if (anotherItem.BeginExt < item.BeginExt)
                                        {
                                            item.BeginExt = anotherItem.BeginExt;
                                        }
                                        else
                                        {
                                            anotherItem.BeginExt = item.BeginExt;
                                        }

                                        if (anotherItem.EndExt > item.EndExt)
                                        {
                                            item.EndExt = anotherItem.EndExt;
                                        }
                                        else
                                        {
                                            anotherItem.EndExt = item.EndExt;
                                        }

                                        conflicts++;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Changed records whether the count differs from the value left by the
                    // previous layout.
                    item.Changed = item.Conflicts != conflicts + 1;
                    item.Conflicts = conflicts + 1;
                }
            }

            // The matrix has one row per resource and one column per time position in either mode.
            // X holds the largest conflict count covering a cell, Y the number of slots already
            // taken there, and Z a second counter written only when an item finds no free slot.
            // Values are stored as bytes, so counts above 255 wrap.
            if (_mode == SelectionMode.Vertical)
            {
                _maxVisRes = _colCount;
                _maxVisPos = _rowCount;
            }
            else
            {
                _maxVisRes = _rowCount;
                _maxVisPos = _colCount;
            }

            ConflictsMatrixItem[,] conflictsMatrix = new ConflictsMatrixItem[_maxVisRes, _maxVisPos];
            for (int row = 0; row < _maxVisRes; row++)
            {
                for (int col = 0; col < _maxVisPos; col++)
                {
                    conflictsMatrix[row, col] = new ConflictsMatrixItem();
                    conflictsMatrix[row, col].X = 0;
                    conflictsMatrix[row, col].Y = 0;
                    conflictsMatrix[row, col].Z = 0;
                }
            }

            foreach (PlannerItem item in Items)
            {
                if (GetCheckInHeader(item, InHeader) && item.CanBeDisplayed() && item.AllowOverlap && !item.BackgroundItem)
                {
                    // Extents are clipped to the visible positions, a resource index beyond the
                    // matrix is skipped, and header items all use row 0.
                    int begin = item.BeginExt;
                    if (item.BeginExt < 0)
                    {
                        begin = 0;
                    }

                    int end = item.EndExt;
                    if (item.EndExt > _maxVisPos)
                    {
                        end = _maxVisPos;
                    }

                    int res = item.ResPos;
                    if (InHeader)
                    {
                        res = 0;
                    }


                    for (k = begin; k < end; k++)
                    {
                        if ((res < _maxVisRes) && ((item.Conflicts > conflictsMatrix[res, k].X)))
                        {
                            conflictsMatrix[res, k].X = (byte)(item.Conflicts);
                        }
                    }
                }
            }

            // Placement follows list order, so earlier items take the lower slots. Over the item's
            // own range, highest is the most slots taken in any cell and conflContext the largest
            // Z; when the two are equal, conflContext resets to 0.
            foreach (PlannerItem item in Items)
            {
                if (GetCheckInHeader(item, InHeader) && item.CanBeDisplayed() && item.AllowOverlap && !item.BackgroundItem)
                {
                    int res = item.ResPos;
                    if (InHeader)
                    {
                        res = 0;
                    }

                    int highest = 0;
                    int conflContext = 0;
                    int begin = item.StartPos;
                    if (item.StartPos < 0)
                    {
                        begin = 0;
                    }

                    int end = item.EndPos;
                    if (item.EndPos > _maxVisPos)
                    {
                        end = _maxVisPos;
                    }

                    for (k = begin; k < end; k++)
                    {
                        if (res < _maxVisRes)
                        {
                            if (conflictsMatrix[res, k].Y > highest)
                            {
                                highest = conflictsMatrix[res, k].Y;
                            }
                            if (conflictsMatrix[res, k].Z > conflContext)
                            {
                                conflContext = conflictsMatrix[res, k].Z;  // curr max subconflicts
                            }
                        }
                    }

                    if (conflContext == highest)
                    {
                        conflContext = 0;
                    }

                    i = 0;
                    begin = item.BeginExt;
                    if (item.BeginExt < 0)
                    {
                        begin = 0;
                    }

                    end = item.EndExt;
                    if (item.EndExt > _maxVisPos)
                    {
                        end = _maxVisPos;
                    }

                    // Conflicts becomes the largest X over the widened extent, so every item in a
                    // merged group uses the group's widest count.
                    for (k = begin; k < end; k++)
                    {
                        if ((res < _maxVisRes) && (conflictsMatrix[res, k].X > i))
                        {
                            i = conflictsMatrix[res, k].X;
                        }
                    }

                    item.Conflicts = i;

                    // While a slot is free the item takes slot highest, and the slot count grows
                    // by one over its range. Example: with A and B as above, A sees 0 taken, gets
                    // slot 0 and sets Y to 1 over [0,4); B then sees 1 taken in [2,6), gets slot 1
                    // and sets Y to 2, so the two sit side by side.
                    if (highest < item.Conflicts)
                    {
                        item.Changed = item.Changed || (item.ConflictPos != highest);

                        item.ConflictPos = highest;  // current pi's position from left to right of the cell where this pi heads
                    }
                    else
                    {
                        // When every slot is taken the item reuses conflContext as its slot and
                        // then raises Z over its range, so the next such item takes the following
                        // one.
                        item.Changed = item.Changed || (item.ConflictPos != conflContext);

                        item.ConflictPos = conflContext;
                    }

                    begin = item.StartPos;
                    if (item.StartPos < 0)
                    {
                        begin = 0;
                    }

                    end = item.EndPos;
                    if (item.EndPos > _maxVisPos)
                    {
                        end = _maxVisPos;
                    }

                    if (highest >= item.Conflicts)
                    {
                        conflContext++;

                        for (k = begin; k < end; k++)
                        {
                            if (res < _maxVisRes)
                            {
                                conflictsMatrix[res, k].Z = (byte)conflContext;
                            }
                        }
                    }

                    if (highest < item.Conflicts)
                    {
                        highest++;
                    }

                    // Y is written over the range in both cases, with highest unchanged when no
                    // slot was free.
                    for (k = begin; k < end; k++)
                    {
                        if (res < _maxVisRes)
                        {
                            conflictsMatrix[res, k].Y = (byte)highest;
                        }
                    }
                }
            }

            foreach (PlannerItem item in Items)  // calc maximum conflicts for each appointment positioning and set the resulting value
            {
                if (GetCheckInHeader(item, InHeader) && item.CanBeDisplayed() && item.AllowOverlap && !item.BackgroundItem)
                {
                    int res = item.ResPos;
                    if (InHeader)
                    {
                        res = 0;
                    }

                    // conmax scans the whole resource row, not only the item's range, and
                    // Conflicts is only ever lowered to it, never raised.
                    int conmax = 0;

                    for (k = 0; k < _maxVisPos; k++)
                    {
                        if ((res < _maxVisRes) && (res >= 0) && (conflictsMatrix[res, k].Y > conmax))
                        {
                            conmax = conflictsMatrix[res, k].Y;
                        }
                    }

                    if (item.Conflicts > conmax)
                    {
                        item.Changed = item.Changed || (item.Conflicts != conmax);
                        item.Conflicts = conmax;
                    }
                }
            }

            // Header passes end here; only a body pass rewrites _completions.
            if (InHeader)
            {
                return;
            }

            // Builds one "|" + percentage entry per resource row, in row order, the format
            // CalculateCompletion splits.
            _completions = string.Empty;
            for (int res = 0; res < _maxVisRes; res++)
            {
                int startPos = 0;
                int endPos = _maxVisPos;
                // With Range.Active, only positions between the active start and end
                // times count. Example: StartTime 8:00, ActiveStartTime 9:00, Interval 0:30 gives
                // startPos (9:30−8:00)/0:30 = 3.
                if (CompletionRange == Range.Active)
                {
                    if ((ActiveStartTime.Add(Interval)) > StartTime)
                    {
                        TimeSpan ts = ActiveStartTime.Add(Interval) - StartTime;
                        startPos = Convert.ToInt32(ts.TotalMilliseconds / Interval.TotalMilliseconds);
                    }

                    if (ActiveEndTime < EndTime)
                    {
                        TimeSpan ts = EndTime - ActiveEndTime;
                        endPos = endPos - Convert.ToInt32(ts.TotalMilliseconds / Interval.TotalMilliseconds);
                    }
                }

                // x counts the positions in the range covered by any laid-out item, and the
                // percentage is truncated: 5 covered out of 20 gives 25.
                int x = 0;
                for (k = startPos; k < endPos; k++)
                {
                    if (conflictsMatrix[res, k].X != 0)
                    {
                        x++;
                    }
                }

                int compl = (x * 100) / (endPos - startPos);  // whole day completions
                for (int s = 0; s < Items.Count; s++)
                {
                    PlannerItem pi = Items[s];

                    // A visible header item sets its resource's percentage to 100. With a day
                    // mapping it must sit exactly on that row, and the search stops at the first
                    // match; without one its span of Cols rows from ResPos, computed as in the
                    // extent step, is checked and the loop goes on.
                    if (pi.InHeader && pi.Visible)
                    {
                        if (DayMapping != DayMapType.None)
                        {
                            if (pi.ResPos == res)
                            {
                                compl = 100;
                                break;
                            }
                        }
                        else
                        {
                            if (pi.ResPos <= res)
                            {
                                TimeSpan ts = pi.EndTime - pi.StartTime;
                                int Cols = Convert.ToInt32(ts.TotalMilliseconds / (EndTime - StartTime).TotalMilliseconds);

                                if (res <= (pi.ResPos + Cols - 1))
                                {
                                    compl = 100;
                                }
                            }
                        }
                    }
                }
                _completions = _completions + "|" + compl;
            }
        }

        /// <summary>
        /// Returns the first body item in list order that can be displayed and whose half-open
        /// range contains itemBegin, or null. ResPos is not checked, so a match can come from any
        /// resource.
        /// </summary>
        private PlannerItem FindItemAtBegin(int itemBegin)
        {
            PlannerItem found = null;
            for (int i = 0; i < Items.Count; i++)
            {
                PlannerItem pi = Items[i];
                if (!pi.InHeader)
                {
                    if ((pi.StartPos <= itemBegin) && (pi.EndPos > itemBegin) && (pi.CanBeDisplayed()))
                    {
                        found = pi;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Each call adds one to _disableCount, even when the overlay named Name + "DisablePlanner"
        /// is missing; only when that element is found are _isEnabled cleared, the overlay shown
        /// and the wait cursor set.
        /// </summary>
        public void DisableUI()
        {
            _disableCount++;
            FrameworkElement fe = FindName(Name + "DisablePlanner") as FrameworkElement;
            if (fe != null)
            {
                _isEnabled = false;
                fe.Visibility = Visibility.Visible;
                this.Cursor = Cursors.Wait;
            }
        }



        #endregion
    }
}
