/*
 * Builds the planner's grid cells, lays out planner items on its canvases, and runs the begin/end
 * editing cycle for an item. BuildCell and PlaceItem share the same geometry: each position is
 * offset by its index times its size minus the index, per-position widths come from Positions, and
 * header and time-axis sizes are added in. PlaceItem also splits space among overlapping items,
 * attaches mouse handlers once per item, and adds the item to the header canvas or the main item
 * area. BeginEditing and EndEditing each wrap their work in BeginUpdate/StopUpdate and share
 * EditIndex, lastEditIndex, originalOpacity, savedWidth and savedHeight, so EndEditing restores
 * what BeginEditing saved. EnableUI and EndUpdate decrement nesting counters and act only when a
 * counter reaches zero.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using App.Text.Decoding;

namespace LannoVo
{
    #region Planner

    /// <summary>
    /// Represents the Planner control.
    /// </summary>
    public partial class Planner : Canvas, IPlanner
    {
        #region Helpers

        #region Methods

        /// <summary>
        /// Creates the Grid for one cell, colours it, adds a border and a text block, and adds it
        /// to the first child of the named area canvas.
        /// </summary>
        private void BuildCell(int col, int row)
        {
            // Subtracting the index makes neighbouring cells overlap by one pixel, so they share
            // one border line. Example: row 3 with cellHeight 20 gives 3*20-3 = 57.
            double dlgPosY = row * cellHeight - row;
            double dlgPosX = col * DefaultCellWidth - col;
            string sName = "c" + col + "r" + row;
            DateTime dt;
            int stripe;
            // In vertical mode columns can have their own widths, so X is rebuilt as a running sum
            // of the preceding columns' widths instead of col*DefaultCellWidth.
            if (Mode == SelectionMode.Vertical)
            {
                dlgPosX = 0;
                for (int r = 0; r < col; r++)
                {
                    // In the multi-resource/day mappings the column index runs past
                    // Positions.Count because positions repeat, so it wraps with modulo. Example:
                    // with 3 positions, column 4 uses Positions[1].
                    if ((DayMapping == DayMapType.MultiResourceDay) || (DayMapping == DayMapType.MultiDayResource))
                    {
                        // A Size of zero or less means the column uses DefaultCellWidth.
                        if (Positions[r % Positions.Count].Size > 0)
                            dlgPosX += Positions[r % Positions.Count].Size;
                        else
                            dlgPosX += DefaultCellWidth;
                    }
                    else
                    {
                        if (Positions[r].Size > 0)
                            dlgPosX += Positions[r].Size;
                        else
                            dlgPosX += DefaultCellWidth;
                    }

                }
                // Gives the same one-pixel overlap per preceding column as the horizontal formula.
                dlgPosX -= col;
                if ((HeaderPosition == Position.First) || (HeaderPosition == Position.Both))
                    dlgPosY += FullHeaderSize;
                if ((TimeAxisPosition == Position.First) || (TimeAxisPosition == Position.Both))
                {
                    dlgPosX += TimeAxisSize;
                }

                // With a repeated time axis, each preceding column is followed by its own axis
                // strip, so one TimeAxisSize is added per preceding column.
                if (TimeAxisRepeat)
                    dlgPosX += TimeAxisSize * col;

                // The time-slot index is passed first (row in vertical mode, col in horizontal
                // mode), and stripe takes the same index so the brushes alternate along the time
                // direction.
                dt = PosToTimeStamp(row, col, null, false);
                stripe = row;
            }
            else
            {
                if ((HeaderPosition == Position.First) || (HeaderPosition == Position.Both))
                    dlgPosX += FullHeaderSize;
                if ((TimeAxisPosition == Position.First) || (TimeAxisPosition == Position.Both))
                {
                    dlgPosY += TimeAxisSize;
                }

                dt = PosToTimeStamp(col, row, null, false);
                stripe = col;
            }

            // Only vertical mode uses per-position widths; in horizontal mode every cell gets
            // DefaultCellWidth.
            double wi = DefaultCellWidth;
            if (Mode == SelectionMode.Vertical)
            {
                if ((DayMapping == DayMapType.MultiResourceDay) || (DayMapping == DayMapType.MultiDayResource))
                {
                    if (Positions[col % Positions.Count].Size > 0)
                        wi = Positions[col % Positions.Count].Size;
                }
                else
                {
                    if (Positions[col].Size > 0)
                        wi = Positions[col].Size;
                }
            }

            Grid g = new Grid();
            SetElementName(g, sName);
            g.MouseLeftButtonDown += new MouseButtonEventHandler(c_MouseLeftButtonDown);
            g.MouseLeftButtonUp += new MouseButtonEventHandler(c_MouseLeftButtonUp);
            g.MouseMove += new MouseEventHandler(c_MouseMove);
            g.Width = wi;
            g.Height = cellHeight;
            // ZIndex -1 keeps the cell below elements with a ZIndex of 0 or more on the same
            // canvas.
            g.SetValue(ZIndexProperty, -1);
            // The planner's own background stays in place when the brush chosen below is null.
            g.Background = this.Background;

            // A cell counts as active when its timestamp is in [ActiveStartTime - Interval,
            // ActiveEndTime - Interval) on the cell's own date; only the time of day of the active
            // bounds is used. Example: active 08:00-17:00 with a 30-minute Interval marks cells
            // from 07:30 up to but not including 16:30.
            if ((dt >= (new DateTime(dt.Year, dt.Month, dt.Day, ActiveStartTime.Hour, ActiveStartTime.Minute, ActiveStartTime.Second, ActiveStartTime.Millisecond)).Add(-this.Interval)) && (dt < (new DateTime(dt.Year, dt.Month, dt.Day, ActiveEndTime.Hour, ActiveEndTime.Minute, ActiveEndTime.Second, ActiveEndTime.Millisecond)).Add(-this.Interval)))
            {
                // Odd stripes take the secondary brush and even stripes the primary one, which
                // gives alternating bands.
                if (stripe % 2 != 0)
                {
                    if (this.ActiveRowSecondaryBrush != null)
                        g.Background = this.ActiveRowSecondaryBrush;
                }
                else
                {
                    if (this.ActiveRowBrush != null)
                        g.Background = this.ActiveRowBrush;
                }
            }
            else
            {

                if (stripe % 2 != 0)
                {
                    if (this.InactiveRowSecondaryBrush != null)
                        g.Background = this.InactiveRowSecondaryBrush;
                }
                else
                {
                    if (this.InactiveRowBrush != null)
                        g.Background = this.InactiveRowBrush;
                }
            }

            // The CellBackground event receives the brush chosen so far, and its return value
            // replaces it, so a handler can override any single cell.
            g.Background = RaiseCellBackground(new CellBackgroundEventArgs(row, col, g.Background));

            g.SetValue(Canvas.LeftProperty, dlgPosX);
            g.SetValue(Canvas.TopProperty, dlgPosY);

            // The transparent rectangle sits at ZIndex 0 inside the grid and draws the 1-pixel
            // border over the background; its stroke falls on the pixel shared with the
            // neighbouring cell.
            Rectangle rectx = new Rectangle();
            SetElementName(rectx, StringDecoder.Decode(313114939) + sName);
            rectx.Width = wi;
            rectx.Height = cellHeight;
            rectx.Stroke = borderBrush;
            rectx.Fill = new SolidColorBrush(Colors.Transparent);
            rectx.StrokeThickness = 1;
            rectx.SetValue(ZIndexProperty, 0);
            g.Children.Add(rectx);

            TextBlock rtb = new TextBlock();
            rtb.HorizontalAlignment = HorizontalAlignment.Center;
            rtb.VerticalAlignment = VerticalAlignment.Center;

            // The cell text starts empty and comes only from the CellText event.
            rtb.Text = RaiseCellText(new CellTextEventArgs(row, col, string.Empty));

            rtb.Foreground = new SolidColorBrush(Colors.Black);

            g.Children.Add(rtb);

            //Get Area
            Canvas can = (Canvas)FindName(this.Name + StringDecoder.Decode(313114956));
            // If the area canvas is not found, the cell is built but never added to the visual
            // tree.
            if (can != null)
            {
                Canvas candlg = (Canvas)can.Children[0];
                candlg.Children.Add(g);
                // With a repeated time axis, each cell in a column after the first (vertical) or a
                // row after the first (horizontal) also adds a time label; the first column or row
                // gets none here.
                if (this.TimeAxisRepeat)
                {
                    if ((Mode == SelectionMode.Vertical) && (col > 0))
                    {
                        AddRowTimeLabel(Position.First, row, col, candlg);
                    }
                    else if ((Mode == SelectionMode.Horizontal) && (row > 0))
                    {
                        AddColumnTimeLabel(Position.First, row, col, candlg);
                    }
                }
            }
        }

        /// <summary>
        /// Sizes and positions an item from ResPos and its StartPos/EndPos slot range, then adds it
        /// to a canvas. An item whose ResPos is outside 0..rowcnt-1 is not placed.
        /// </summary>
        private void PlaceItem(PlannerItem item)
        {
            int ind = Items.IndexOf(item);
            int row = item.ResPos;
            double wi = 0;
            double dlgPosX = 0;
            int rowcnt = Positions.Count;
            int ShiftPrev = 0;
            int ShiftNext = 0;
            // In these mappings the positions repeat for each day, so valid indexes go up to
            // Positions.Count * NumberOfDays. Example: 4 positions over 3 days give 12.
            if ((DayMapping == DayMapType.MultiResourceDay) || (DayMapping == DayMapType.MultiDayResource))
            {
                rowcnt = Positions.Count * NumberOfDays;
            }
            if (item.InHeader)
            {
                // A header item can span several day columns. ShiftPrev is the item's duration
                // divided by the StartTime..EndTime span, rounded to the nearest integer by
                // Convert.ToInt32. Example: 48 hours over a 24-hour span gives 2. ShiftNext is
                // then reduced so the span does not run past Positions.Count.
                if ((DayMapping == DayMapType.MultiDay) || (DayMapping == DayMapType.MultiDayResource))
                {
                    TimeSpan ts = item.EndTime - item.StartTime;
                    ShiftPrev = System.Convert.ToInt32(ts.TotalMilliseconds / (EndTime - StartTime).TotalMilliseconds);
                    ShiftNext = ShiftPrev;
                    int rnext = 0;
                    if (DayMapping == DayMapType.MultiDayResource)
                    {
                        // In MultiDayResource the span is measured from row % NumberOfDays.
                        // Example: with 5 positions and rnext 6, ShiftNext drops by 1.
                        int rrow = row % NumberOfDays;
                        rnext = rrow + ShiftPrev;
                        if (rnext >= this.Positions.Count)
                            ShiftNext -= (rnext - this.Positions.Count);
                    }
                    else
                    {
                        rnext = row + ShiftPrev;
                        if (rnext >= this.Positions.Count)
                            ShiftNext -= (rnext - this.Positions.Count);
                    }
                }
            }

            if ((row > -1) && (row < rowcnt))
            {
                // If the item area canvas is missing, the method returns without placing the item.
                Canvas cvis = (Canvas)FindName(this.Name + StringDecoder.Decode(313114889));
                if (cvis == null)
                    return;
                Canvas dlgarea = (Canvas)cvis.Children[0];

                int c;
                int d;
                int e;
                int f;
                // c..d is the column range and e..f the row range in grid units. In vertical mode
                // the column is ResPos and the rows are the slots; in horizontal mode it is the
                // other way round.
                if (selectionMode == SelectionMode.Vertical)
                {
                    c = row;
                    d = row;
                    e = item.StartPos;
                    f = item.EndPos;

                    if ((DayMapping == DayMapType.MultiResourceDay) || (DayMapping == DayMapType.MultiDayResource))
                    {
                        // A multi-day header item is as wide as the columns it spans, less one
                        // pixel per column for the shared borders. Example: two default columns of
                        // 100 give 99+99 = 198.
                        if (ShiftPrev > 0)
                        {
                            wi = 0;
                            for (int shft = 0; shft < ShiftNext; shft++)
                            {
                                if (Positions[(row + shft) % Positions.Count].Size > 0)
                                    wi += Positions[(row + shft) % Positions.Count].Size - 1;
                                else
                                    wi += DefaultCellWidth - 1;
                            }
                        }
                        else
                        {
                            if (Positions[row % Positions.Count].Size > 0)
                                wi = Positions[row % Positions.Count].Size;
                            else
                                wi = DefaultCellWidth;
                        }
                        // The left offset is the sum of the preceding columns' widths, the same as
                        // in BuildCell, so items line up with their cells.
                        for (int cc = 0; cc < c; cc++)
                        {
                            if (Positions[cc % Positions.Count].Size > 0)
                                dlgPosX += Positions[cc % Positions.Count].Size;
                            else
                                dlgPosX += DefaultCellWidth;
                        }
                    }
                    else
                    {
                        if (ShiftPrev > 0)
                        {
                            wi = 0;
                            for (int shft = 0; shft < ShiftNext; shft++)
                            {
                                // The Size test and the added width both use Positions[row + shft].
                                if (Positions[row + shft].Size > 0)
                                    wi += Positions[row + shft].Size - 1;
                                else
                                    wi += DefaultCellWidth - 1;
                            }
                        }
                        else
                        {
                            if (Positions[row].Size > 0)
                                wi = Positions[row].Size;
                            else
                                wi = DefaultCellWidth;
                        }
                        for (int cc = 0; cc < c; cc++)
                        {
                            if (Positions[cc].Size > 0)
                                dlgPosX += Positions[cc].Size;
                            else
                                dlgPosX += DefaultCellWidth;
                        }
                    }
                    dlgPosX -= c;
                }
                else
                {
                    c = item.StartPos;
                    d = item.EndPos;
                    e = row;
                    f = row;
                    // Width covers d-c slot columns, less one pixel per shared border and one more
                    // so the item fits inside the borders. Example: slots 2..5 at width 50 give
                    // 50*3-3-1 = 146 wide and 50*2-2 = 98 left.
                    wi = DefaultCellWidth * (d - c) - (d - c) - 1;
                    dlgPosX = DefaultCellWidth * c - c;
                }
                // Height and top follow the same pattern over rows e..f. Example: rows 4..6 at
                // cellHeight 20 give 20*2-2-1 = 37 high and 20*4-4 = 76 top.
                double h = (cellHeight * (f - e) - (f - e) - 1);
                double g = cellHeight * e - e;


                if (selectionMode == SelectionMode.Vertical)
                {
                    // A vertical header item is one cell high and starts at -cellHeight, before
                    // the header offsets below are added.
                    if (item.InHeader)
                    {
                        h = cellHeight - 2;
                        g = 0 - cellHeight;

                        // Overlapping items divide the available space equally. GetOverlapOffset picks
                        // the slot, and the +GetOverlapOffset term adds one pixel of gap per preceding
                        // slot. Example: height 38 with 2 items gives 18 each, and slot 1 starts
                        // at 19.
                        if ((item.AllowOverlap) && (item.GetOverlapCount() > 1))
                        {
                            h = h / item.GetOverlapCount() - 1;
                            g = g + (h * item.GetOverlapOffset() + item.GetOverlapOffset());
                        }
                        // With a repeated time axis, each column boundary inside the span has an
                        // axis strip, so the width grows by TimeAxisSize for each column after the
                        // first.
                        if ((ShiftPrev > 0) && (TimeAxisRepeat))
                            wi = wi + TimeAxisSize * (ShiftNext - 1);
                    }
                    else
                    {
                        if (item.AllowOverlap)
                        {
                            // Subtracting gap leaves a strip free in the cell so that the
                            // cell can still be clicked when items overlap.
                            wi = wi - gap;
                            // Non-header overlapping items split the reduced width the same way
                            // header items split height, so each slot is offset by its width plus
                            // one pixel.
                            if (item.GetOverlapCount() > 1)
                            {
                                wi = wi / item.GetOverlapCount() - 1;
                                dlgPosX = dlgPosX + (wi * item.GetOverlapOffset() + item.GetOverlapOffset());
                            }
                        }
                    }

                    // With the header first or on both sides, every item moves down by
                    // FullHeaderSize. With the header last, only header items move; the
                    // +cellHeight cancels the -cellHeight start, so they land at
                    // GetHeightOrDefault() - FullHeaderSize.
                    if ((HeaderPosition == Position.First) || (HeaderPosition == Position.Both))
                        g += FullHeaderSize;
                    else if ((HeaderPosition == Position.Last) && item.InHeader)
                        g += GetHeightOrDefault() - FullHeaderSize + cellHeight;

                    if ((TimeAxisPosition == Position.First) || (TimeAxisPosition == Position.Both))
                    {
                        dlgPosX += TimeAxisSize;
                    }

                    // The item moves right past the repeated time axes of all preceding columns,
                    // as the cells do in BuildCell.
                    if (TimeAxisRepeat)
                        dlgPosX += TimeAxisSize * row;
                }
                else
                {
                    // Here e equals f, so h starts at -1 and adding RowHeight gives the row height
                    // less one. Example: RowHeight 40 gives 39.
                    h += this.RowHeight;
                    if (item.InHeader)
                    {
                        // A horizontal header item is one default column wide and starts one
                        // DefaultCellWidth left of the origin.
                        wi = DefaultCellWidth - 2;
                        dlgPosX = 0 - DefaultCellWidth;
                    }

                    // Overlap handling mirrors the vertical case but splits height, again keeping
                    // a gap strip free.
                    if (item.AllowOverlap)
                    {
                        h = h - gap;
                        if (item.GetOverlapCount() > 1)
                        {
                            h = h / item.GetOverlapCount() - 1;
                            g = g + (h * item.GetOverlapOffset() + item.GetOverlapOffset());
                        }
                    }

                    // The header and time-axis offsets match BuildCell's horizontal branch.
                    if ((HeaderPosition == Position.First) || (HeaderPosition == Position.Both))
                        dlgPosX += FullHeaderSize;

                    if ((TimeAxisPosition == Position.First) || (TimeAxisPosition == Position.Both))
                    {
                        g += TimeAxisSize;
                    }
                }

                // Subtracting gap or splitting among many overlaps can give negative sizes, and an
                // element's Width and Height cannot be negative, so they are clamped to zero.
                if (wi < 0)
                    wi = 0;
                if (h < 0)
                    h = 0;



                // Each item is named after its index in Items.
                SetElementName(item, StringDecoder.Decode(313114937) + ind);
                item.Width = wi;
                item.Height = h;
                // The +1 moves the item inside the cell's 1-pixel border, matching the -1 in the
                // size formulas.
                item.SetValue(Canvas.TopProperty, g + 1);
                item.SetValue(Canvas.LeftProperty, dlgPosX + 1);
                // The suppress-refresh flag marks an item whose handlers are already attached, so
                // the handlers are attached at most once while the flag stays set.
                if (!item.GetSuppressRefresh())
                {
                    item.DeleteButtonMouseDown += new EventHandler<System.Windows.Input.MouseButtonEventArgs>(delb_MouseLeftButtonDown);
                    item.DeleteButtonMouseUp += new EventHandler<System.Windows.Input.MouseButtonEventArgs>(delb_MouseLeftButtonUp);
                    item.CaptionMouseDown += new EventHandler<System.Windows.Input.MouseButtonEventArgs>(caption_MouseLeftButtonDown);
                    item.MouseLeftButtonDown += new MouseButtonEventHandler(item_MouseLeftButtonDown);
                    item.MouseLeftButtonUp += new MouseButtonEventHandler(item_MouseLeftButtonUp);
                    item.MouseMove += new MouseEventHandler(item_MouseMove);

                    item.ResizeTop += new EventHandler<System.Windows.Input.MouseButtonEventArgs>(draggerTop_MouseLeftButtonDown);
                    item.ResizeBottom += new EventHandler<System.Windows.Input.MouseButtonEventArgs>(draggerBottom_MouseLeftButtonDown);
                    item.ResizeLeft += new EventHandler<System.Windows.Input.MouseButtonEventArgs>(draggerLeft_MouseLeftButtonDown);
                    item.ResizeRight += new EventHandler<System.Windows.Input.MouseButtonEventArgs>(draggerRight_MouseLeftButtonDown);

                    item.RecurrencyMouseUp += new EventHandler<System.Windows.Input.MouseButtonEventArgs>(rtb_MouseLeftButtonUp);
                    item.RecurrencyMouseDown += new EventHandler<System.Windows.Input.MouseButtonEventArgs>(rtb_MouseLeftButtonDown);

                    item.EditorLostFocus += new EventHandler<RoutedEventArgs>(ed_LostFocus);

                    item.SetSuppressRefresh(true);
                }

                if (item.ToolTip != null)
                {
                    // Any exception from setting the tooltip is swallowed, so placement still goes
                    // on.
                    try
                    {
                        ToolTipService.SetToolTip(item, item.ToolTip);
                    }
                    catch
                    {
                    }
                }

                // A style set on the item takes precedence; ItemStyle is only a default.
                if ((item.Style == null) && (ItemStyle != null))
                {
                    item.Style = ItemStyle;
                }

                // Applying the template first creates its parts, so GetCaptionText can find the
                // caption.
                item.ApplyTemplate();
                TextBlock tb = item.GetCaptionText();

                if (tb != null)
                {
                    // Time replaces the caption with "start - end"; TimeText puts the start and
                    // end before the existing caption text.
                    if (item.CaptionType == PlannerItem.CaptionTypes.Time)
                    {
                        tb.Text = item.StartTime.ToString(DisplayFormat) + " - " + item.EndTime.ToString(DisplayFormat);
                    }
                    if (item.CaptionType == PlannerItem.CaptionTypes.TimeText)
                    {
                        tb.Text = item.StartTime.ToString(DisplayFormat) + " " + item.EndTime.ToString(DisplayFormat) + " " + tb.Text;
                    }
                }


                // Header items go into the first child of the header canvas; all others go into
                // the item area.
                if (item.InHeader)
                {
                    Canvas candlg = (Canvas)FindName(this.Name + StringDecoder.Decode(313114954));
                    Canvas cvisdlg = (Canvas)candlg.Children[0];
                    cvisdlg.Children.Add(item);
                }
                else
                    dlgarea.Children.Add(item);
            }
        }

        /// <summary>
        /// Re-enables the user interface after it was disabled.
        /// </summary>
        public void EnableUI()
        {
            // disableDepth counts nested disables. Only the call that brings it to zero hides the
            // named element, marks the UI enabled and restores the arrow cursor; if that element
            // is not found, nothing changes.
            disableDepth--;
            if (disableDepth == 0)
            {
                FrameworkElement el = FindName(this.Name + StringDecoder.Decode(313114918)) as FrameworkElement;
                if (el != null)
                {
                    isUIEnabled = true;
                    el.Visibility = Visibility.Collapsed;
                    Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Ends the editing of a PlannerItem.
        /// </summary>
        public void EndEditing()
        {
            // Returns without doing anything when no item is being edited (EditIndex -1) or the
            // index is out of range.
            if ((EditIndex < 0) || (EditIndex >= Items.Count))
                return;

            BeginUpdate();

            PlannerItem ctl = Items[EditIndex];
            // Undoes the opacity and the ZIndex of 9999 that Detail-mode BeginEditing set.
            ctl.Opacity = originalOpacity;
            ctl.SetValue(ZIndexProperty, 0);
            ctl.GoToSelectedState(true);
            TextBlock tb = Items[EditIndex].GetNotesText();

            if (EditMode == EditModes.InPlace)
            {
                TextBox ed = Items[EditIndex].GetEditor();
                // The editor text is copied back to the item's Text only when both the notes text
                // block and the editor exist.
                if ((tb != null) && (ed != null))
                {
                    tb.Visibility = Visibility.Visible;
                    ed.Visibility = Visibility.Collapsed;
                    Items[EditIndex].Text = ed.Text;
                }

            }
            else if (EditMode == EditModes.Detail)
            {
                // Clearing lastEditIndex lets the next BeginEditing on the same item animate
                // again. The item animates back to the size recorded when editing began.
                lastEditIndex = -1;
                if (tb != null)
                    tb.Visibility = Visibility.Visible;

                PlayMoveAnimation(ctl, false, savedWidth, savedHeight);
            }

            // The edit template gets a fresh instance of ItemContent bound to the item's
            // DataContext, or is cleared when there is no ItemContent; load failures are
            // swallowed.
            if (ItemContent != null)
            {
                try
                {
                    FrameworkElement fe = ItemContent.LoadContent() as FrameworkElement;
                    fe.DataContext = Items[EditIndex].DataContext;
                    ctl.GetEditTemplate().Content = fe;
                }
                catch
                {
                }
            }
            else
            {
                ContentPresenter cp = ctl.GetEditTemplate();
                if (cp != null)
                {
                    cp.Content = null;
                }
            }
            // EditIndex is reset before ItemEdited is raised, so handlers see that no item is in
            // edit.
            EditIndex = -1;

            StopUpdate();
            RaiseItemEdited(new PlannerItemEventArgs(ctl));
        }

        /// <summary>
        /// Ends a BeginUpdate call.
        /// </summary>
        public void EndUpdate()
        {
            // updateDepth counts nested BeginUpdate calls; only the outermost EndUpdate clears
            // isUpdating and refreshes, once.
            updateDepth--;
            if (updateDepth == 0)
            {
                isUpdating = false;
                Refresh();
            }
        }

        #region GetCell

        /// <summary>
        /// Returns a specific header cell.
        /// </summary>
        /// <param name="index">Index of the header cell.</param>
        /// <param name="first">Indicates wheter the cell is the first or second header row/column.</param>
        /// <returns>The requested header cell.</returns>
        public Grid GetHeaderCell(int index, bool first)
        {
            Grid gr;
            // Looks up the cell by name: the planner name plus "hc1r" or "hc2r" plus the index.
            // Returns null when no Grid has that name.
            if (first)
                gr = FindName(this.Name + "hc1r" + index) as Grid;
            else
                gr = FindName(this.Name + "hc2r" + index) as Grid;
            return gr;
        }

        /// <summary>
        /// Returns a specific group cell.
        /// </summary>
        /// <param name="index">Index of the group cell.</param>
        /// <param name="first">Indicates wheter the cell is the first or second group row/column.</param>
        /// <returns>The requested group cell.</returns>
        public Grid GetGroupCell(int index, bool first)
        {
            Grid gr;
            if (first)
                gr = FindName(this.Name + "gc1r" + index) as Grid;
            else
                gr = FindName(this.Name + "gc2r" + index) as Grid;
            return gr;
        }

        /// <summary>
        /// Returns a specific time axis cell.
        /// </summary>
        /// <param name="index">Index of the time axis cell.</param>
        /// <param name="first">Indicates wheter the cell is the first or second time axis row/column.</param>
        /// <returns>The requested time axis cell.</returns>
        public Grid GetTimeAxisCell(int index, bool first)
        {
            Grid gr;
            if (first)
                gr = FindName(this.Name + "ta1r" + index) as Grid;
            else
                gr = FindName(this.Name + "ta2r" + index) as Grid;
            return gr;
        }

        #endregion

        #region BeginEditing

        /// <summary>
        /// Starts editing Items[EditIndex] in the current EditMode and does nothing when the index
        /// is out of range. Read-only and background items get no edit state, but updates are still
        /// resumed.
        /// </summary>
        private void BeginEditing()
        {
            if ((EditIndex >= 0) && (EditIndex < Items.Count))
            {
                BeginUpdate();

                PlannerItem ctl = Items[EditIndex];
                if (Databinding != null)
                {
                    // When data binding is active, an item without a DataContext cannot be edited.
                    // Updates are resumed before this early return.
                    if ((ctl as FrameworkElement).DataContext == null)
                    {
                        StopUpdate();
                        return;
                    }
                }


                if ((!ctl.ReadOnly) && (!ctl.BackgroundItem))
                {

                    ctl.ApplyTemplate();
                    ctl.GoToEditState(true);

                    // The ItemEditing event gets the item's top-left corner in root-visual
                    // coordinates, worked out only when a handler is attached.
                    if (this.itemEditingHandler != null)
                    {
                        GeneralTransform gt = ctl.TransformToVisual(Application.Current.RootVisual);
                        Point p = gt.Transform(new Point(0, 0));
                        this.RaiseItemEditing(new PlannerItemOffsetEventArgs(ctl, p));
                    }

                    // In PopupDetail mode only the edit state and the ItemEditing event happen
                    // here.
                    if (EditMode != EditModes.PopupDetail)
                    {
                        if (EditMode == EditModes.InPlace)
                        {
                            TextBlock tb = ctl.GetNotesText();

                            editTextBox = ctl.GetEditor();
                            if (editTextBox != null)
                            {
                                if (tb != null)
                                    tb.Visibility = Visibility.Collapsed;
                                if (ctl.Text == null)
                                    editTextBox.Text = "";
                                else
                                    editTextBox.Text = ctl.Text;
                                editTextBox.Visibility = Visibility.Visible;
                                // Each call starts a new 200 ms DispatcherTimer whose ticks go to
                                // timer_Tick.
                                DispatcherTimer dt = new DispatcherTimer();
                                dt.Interval = TimeSpan.FromMilliseconds(200);
                                dt.Tick += new EventHandler(timer_Tick);
                                dt.Start();
                            }
                        }
                        else if (EditMode == EditModes.Detail)
                        {
                            // A child item is redirected to its parent's index, or to 0 if the
                            // parent is not in Items. Example: a child at 7 whose parent is at 2
                            // makes EditIndex 2.
                            int i = EditIndex;
                            PlannerItem parent = Items[i].ParentItem;
                            if (parent != null)
                            {
                                int j = Items.IndexOf(parent);
                                if (j >= 0)
                                    i = j;
                                else
                                    i = 0;
                            }


                            // The detail animation runs only for a new target or when none is
                            // recorded, so calling this again on the open item does not animate
                            // again.
                            if ((i != lastEditIndex) || (lastEditIndex == -1))
                            {
                                TextBlock tb = ctl.GetNotesText();

                                if (tb != null)
                                    tb.Visibility = Visibility.Collapsed;

                                // The width, height and opacity saved here are what EndEditing
                                // restores; ZIndex 9999 lifts the item above the others.
                                PlayMoveAnimation(ctl, true, 0, 0);
                                ctl.SetValue(ZIndexProperty, 9999);
                                originalOpacity = ctl.Opacity;
                                ctl.Opacity = 1;
                                savedWidth = ctl.Width;
                                savedHeight = ctl.Height;

                                EditIndex = i;
                                lastEditIndex = i;

                                // The editing content is loaded fresh and bound to the item's
                                // DataContext; EndEditing replaces it.
                                if (ItemEditingContent != null)
                                {
                                    FrameworkElement fe = ItemEditingContent.LoadContent() as FrameworkElement;
                                    fe.DataContext = ctl.DataContext;
                                    ctl.GetEditTemplate().Content = fe;
                                }
                            }
                        }
                    }
                }
                // Updates are resumed on every path that passed the range check.
                StopUpdate();
            }
        }
        #endregion

        #endregion
        #endregion
    }
    #endregion
}
