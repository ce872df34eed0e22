/*
 * Lays out the planner canvas. BuildLayout first adds an overlay of time-axis labels through
 * BuildGridLines. It then creates a vertical and a horizontal scroll bar whose place, length and
 * range depend on Mode, HeaderPosition, TimeAxisPosition and the cell sizes, and ends with a
 * clipped interior canvas, the cells and a focusable element for key strokes. Each bar is added
 * only when its range is positive, and verticalScrollVisible and horizontalScrollVisible carry
 * that result into the corner adjustment and the two clips. Row and column offsets subtract one
 * pixel per preceding row or column, so neighbouring cells share a border line.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using App.Text.Decoding;

namespace LannoVo {
    public partial class Planner : Canvas, IPlanner
    {
        /// <summary>
        /// Builds the time axis overlay, the scroll bars, the clipped interior and the cells of the planner
        /// </summary>
        void BuildLayout()
        {
            // BuildGridLines reads horizontalScrollVisible and verticalScrollVisible, which are only
            // assigned further down in this method, so it sees the values left by any earlier
            // call.
            DrawLayout();
            BuildGridLines();

            #region The vertical scroll bar
            // In horizontal mode the header bands lie at the left and right edges and the time
            // axis at the top and bottom; in vertical mode the two swap, so the bar's left edge
            // and height are cut by whichever band lies on each side.
            System.Windows.Controls.Primitives.ScrollBar sbV = new System.Windows.Controls.Primitives.ScrollBar();
            SetElementName(sbV, StringDecoder.Decode(313114946));

            sbV.Orientation = System.Windows.Controls.Orientation.Vertical;
            sbV.Scroll += new System.Windows.Controls.Primitives.ScrollEventHandler(scV_Scroll);

            sbV.Width = scrollBarThickness;
            sbV.Height = this.GetHeightOrDefault();

            // The bar hugs the right edge, inside a right-hand header band when there is one. For
            // example, width 600, FullHeaderSize 100 and a thickness of 20 with Both give a left
            // of 600 - 100 - 20 = 480.
            if (Mode == SelectionMode.Horizontal) {
                if (HeaderPosition == Position.Both)
                    sbV.SetValue(Canvas.LeftProperty, (GetWidthOrDefault() - FullHeaderSize - sbV.Width));
                else if (HeaderPosition == Position.First)
                    sbV.SetValue(Canvas.LeftProperty, (GetWidthOrDefault() - sbV.Width));
                else if (HeaderPosition == Position.Last)
                    sbV.SetValue(Canvas.LeftProperty, (GetWidthOrDefault() - FullHeaderSize - sbV.Width));
                else
                    sbV.SetValue(Canvas.LeftProperty, GetWidthOrDefault() - sbV.Width);

                // A top time axis pushes the bar down and shortens it, and with Both the bottom
                // axis shortens it again: height 400 and TimeAxisSize 30 give top 30 and height
                // 340.
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both) {
                    sbV.SetValue(Canvas.TopProperty, TimeAxisSize);
                    sbV.Height -= TimeAxisSize;

                    if (TimeAxisPosition == Position.Both)
                        sbV.Height -= TimeAxisSize;
                }
                else if (TimeAxisPosition == Position.Last) {
                    sbV.Height -= TimeAxisSize;
                }
            }
            else {
                if (TimeAxisPosition == Position.Both)
                    sbV.SetValue(Canvas.LeftProperty, (GetWidthOrDefault() - TimeAxisSize - sbV.Width));
                else if (TimeAxisPosition == Position.First)
                    sbV.SetValue(Canvas.LeftProperty, (GetWidthOrDefault() - sbV.Width));
                else if (TimeAxisPosition == Position.Last)
                    sbV.SetValue(Canvas.LeftProperty, (GetWidthOrDefault() - TimeAxisSize - sbV.Width));
                else
                    sbV.SetValue(Canvas.LeftProperty, GetWidthOrDefault() - sbV.Width);

                // The same cut is made for header bands in vertical mode, with Canvas.Top taken
                // from a top header band.
                if (HeaderPosition == Position.First || HeaderPosition == Position.Both) {
                    sbV.SetValue(Canvas.TopProperty, FullHeaderSize);
                    sbV.Height -= FullHeaderSize;

                    // With headers at both ends the bar loses two header sizes but gets back one
                    // cellHeight when a header item is visible, and completionSize when the
                    // completion band is first. BuildGridLines computes the overlay clip height
                    // with the same rule.
                    if (HeaderPosition == Position.Both) {
                        sbV.Height -= FullHeaderSize;

                        if (hasVisibleHeaderItem)
                            sbV.Height += cellHeight;

                        if (CompletionPosition == Position.First)
                            sbV.Height += completionSize;
                    }
                }
                else if (HeaderPosition == Position.Last) {
                    // A bottom-only header shortens the bar without moving its top, again giving
                    // back one cellHeight when a header item is visible.
                    sbV.Height -= FullHeaderSize;

                    if (hasVisibleHeaderItem)
                        sbV.Height += cellHeight;
                }
            }

            // Maximum is the content height less the bar length, less one pixel per shared row
            // border. For example, cellHeight 20, rowCount 10 and bar height 150 give 200 - 150 -
            // 9 = 41 pixels of scroll.
            sbV.ViewportSize = this.GetHeightOrDefault();
            ((System.Windows.Controls.Primitives.RangeBase)sbV).Maximum = this.cellHeight * this.rowCount - sbV.Height - (this.rowCount - 1);
            ((System.Windows.Controls.Primitives.RangeBase)sbV).Minimum = 0;
            ((System.Windows.Controls.Primitives.RangeBase)sbV).LargeChange = this.cellHeight - 1;
            ((System.Windows.Controls.Primitives.RangeBase)sbV).SmallChange = 1;

           // Z order 1 lifts the bar above the planner's children left at the default of 0.
           sbV.SetValue(Canvas.ZIndexProperty, 1);

            // The bar is only added when the content is taller than the bar. verticalScrollVisible
            // records this so the horizontal bar and the clip can give up the corner.
            if (((System.Windows.Controls.Primitives.RangeBase)sbV).Maximum > 0) {
                verticalScrollVisible = true;

                //put it on the Canvas
                base.Children.Add(sbV);
            }
            else {
                verticalScrollVisible = false;
            }
            #endregion

            #region The horizontal scroll bar
            // Built like the vertical bar, with the header and time-axis roles swapped between the
            // two modes.
            System.Windows.Controls.Primitives.ScrollBar sbH = new System.Windows.Controls.Primitives.ScrollBar();
            SetElementName(sbH, StringDecoder.Decode(313114958));

            sbH.Orientation = System.Windows.Controls.Orientation.Horizontal;
            sbH.Scroll += new System.Windows.Controls.Primitives.ScrollEventHandler(this.scH_Scroll);

            // The bar starts at full width and is narrowed by each band at its left or right edge.
            sbH.Width = this.GetWidthOrDefault();
            sbH.Height = scrollBarThickness;

            double top = 0, left = 0;

            // In horizontal mode the time axis decides the top, and the header bands decide the
            // left edge and the width.
            if (Mode == SelectionMode.Horizontal) {
                //work out where it has to go
                if (TimeAxisPosition == Position.Both)
                    top = this.GetHeightOrDefault() - TimeAxisSize - sbH.Height;
                else if (TimeAxisPosition == Position.First)
                    top = this.GetHeightOrDefault() - sbH.Height;
                else if (TimeAxisPosition == Position.Last)
                    top = this.GetHeightOrDefault() - TimeAxisSize - sbH.Height;
                else
                    top = this.GetHeightOrDefault() - sbH.Height;

                //do we need space for the heading?
                if (HeaderPosition == Position.First || HeaderPosition == Position.Both) {
                    left = FullHeaderSize;
                    sbH.Width -= FullHeaderSize;

                    //do we need space for the repeater?
                    if (HeaderPosition == Position.Both)
                        sbH.Width -= FullHeaderSize;
                }
                else if (HeaderPosition == Position.Last) {
                    sbH.Width -= FullHeaderSize;
                }
            }
            else {
                // In vertical mode the header bands decide the top. With Both, height 400,
                // FullHeaderSize 60, a thickness of 20, a visible header item and cellHeight 25
                // give 400 - 60 - 20 + 25 + 2 = 347.
                if (HeaderPosition == Position.Both) {
                    top = this.GetHeightOrDefault() - FullHeaderSize - sbH.Height;

                    if (hasVisibleHeaderItem)
                        top += cellHeight;

                    top += 2;

                    if (CompletionPosition == Position.First)
                        top += completionSize;
                }
                else if (HeaderPosition == Position.First)
                    top = this.GetHeightOrDefault() - sbH.Height;
                else if (HeaderPosition == Position.Last) {
                    top = this.GetHeightOrDefault() - FullHeaderSize - sbH.Height;

                    if (hasVisibleHeaderItem)
                        top += cellHeight;
                }
                else
                    top = this.GetHeightOrDefault() - sbH.Height;

                //do we need space for the time axis?
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both) {
                    // A left time axis shifts the bar right and narrows it; with Both the right
                    // axis narrows it again.
                    left = TimeAxisSize;
                    sbH.Width -= TimeAxisSize;

                    //do we need space for the duplicate?
                    if (TimeAxisPosition == Position.Both)
                        sbH.Width -= TimeAxisSize;
                }
                else if (TimeAxisPosition == Position.Last) {
                    sbH.Width -= TimeAxisSize;
                }
            }

            sbH.SetValue(Canvas.TopProperty, top);
            sbH.SetValue(Canvas.LeftProperty, left);

            sbH.ViewportSize = this.GetWidthOrDefault();

            // Maximum first holds the content width. After that, the visible bar width and one
            // pixel per shared column border are subtracted, so a positive result is the overflow
            // to scroll through.
            if (Mode == SelectionMode.Horizontal) {
                ((System.Windows.Controls.Primitives.RangeBase)sbH).Maximum = this.ColWidth * this.columnCount;
            }
            else {
                // Each position counts its own Size, or DefaultCellWidth when Size is not
                // positive. The two multi-day mappings repeat it NumberOfDays times: sizes 120 and
                // 0, DefaultCellWidth 100 and three days give 360 + 300 = 660.
                foreach (PlannerPosition p in this.Positions) {
                    if (p.Size > 0) {
                        if (DayMapping == DayMapType.MultiDayResource || DayMapping == DayMapType.MultiResourceDay)
                            ((System.Windows.Controls.Primitives.RangeBase)sbH).Maximum += (p.Size * this.NumberOfDays);
                        else
                            ((System.Windows.Controls.Primitives.RangeBase)sbH).Maximum += (p.Size);
                    }
                    else {
                        if (DayMapping == DayMapType.MultiDayResource || DayMapping == DayMapType.MultiResourceDay)
                            ((System.Windows.Controls.Primitives.RangeBase)sbH).Maximum += (this.DefaultCellWidth * this.NumberOfDays);
                        else
                            ((System.Windows.Controls.Primitives.RangeBase)sbH).Maximum += this.DefaultCellWidth;
                    }

                    // With TimeAxisRepeat, every position whose index is past the first adds room
                    // for one more time-axis band.
                    if (this.TimeAxisRepeat && this.Positions.IndexOf(p) > 0)
                        ((System.Windows.Controls.Primitives.RangeBase)sbH).Maximum += TimeAxisSize;
                }
            }

            ((System.Windows.Controls.Primitives.RangeBase)sbH).Maximum -= sbH.Width + (this.columnCount - 1);
            ((System.Windows.Controls.Primitives.RangeBase)sbH).Minimum = 0;
            ((System.Windows.Controls.Primitives.RangeBase)sbH).LargeChange = this.ColWidth - 1;
            ((System.Windows.Controls.Primitives.RangeBase)sbH).SmallChange = 1;

            // Uses the same z order as the vertical bar.
            sbH.SetValue(Canvas.ZIndexProperty, 1);

            // As with the vertical bar, the flag records whether the content overflows and the bar
            // was added.
            if (((System.Windows.Controls.Primitives.RangeBase)sbH).Maximum > 0) {
                horizontalScrollVisible = true;

                base.Children.Add(sbH);
            }
            else {
                horizontalScrollVisible = false;
            }
            #endregion

            //adjust sizes by the corner if necessary
            if (horizontalScrollVisible && verticalScrollVisible) {
                ((System.Windows.Controls.Primitives.RangeBase)sbH).Maximum += scrollBarThickness;
                ((System.Windows.Controls.Primitives.RangeBase)sbV).Maximum += scrollBarThickness;
            }

            // Both flags are known here. When both bars show, each Maximum has just grown by
            // scrollBarThickness so the strip under the corner stays reachable, and each bar is
            // shortened by the thickness so the two do not overlap in the corner. A bar is clamped
            // to zero rather than given a negative size.
            if (verticalScrollVisible) {
                if (sbH.Width >= scrollBarThickness)
                    sbH.Width -= scrollBarThickness;
                else
                    sbH.Width = 0;
            }

            if (horizontalScrollVisible) {
                if (sbV.Height >= scrollBarThickness)
                    sbV.Height -= scrollBarThickness;
                else
                    sbV.Height = 0;
            }

            #region The interior bit
            //the interior bit.
            Canvas cnvsInterior = new Canvas();
            // The interior canvas is clipped to the area between the bands and the visible bars,
            // so cells scrolled past an edge are hidden.
            SetElementName(cnvsInterior, StringDecoder.Decode(313114889));
            {
                //calculate where to clip the interior bit
                double clipLeft = 0, clipTop = 0, clipWidth = this.GetWidthOrDefault(), clipHeight = this.GetHeightOrDefault();

                //if the scrollbars are here then remove the corner
                if (horizontalScrollVisible) {
                    // Each visible bar takes its strip off the bottom or right of the clip,
                    // clamped at zero.
                    if (clipHeight >= scrollBarThickness)
                        clipHeight -= scrollBarThickness;
                    else
                        clipHeight = 0;
                }

                if (verticalScrollVisible) {
                    if (clipWidth >= scrollBarThickness)
                        clipWidth -= scrollBarThickness;
                    else
                        clipWidth = 0;
                }

                //now subtract the header and time axis
                if (Mode == SelectionMode.Vertical) {
                    // In vertical mode the time axis occupies the left and right edges.
                    if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                        clipLeft = TimeAxisSize;

                    if (TimeAxisPosition == Position.Last || TimeAxisPosition == Position.Both)
                        clipWidth -= TimeAxisSize;

                    // The clip top reuses the Canvas.Top the vertical bar got above, so the clip
                    // starts below a top header band.
                    clipTop = (double)sbV.GetValue(Canvas.TopProperty);
                }
                else {
                    // In horizontal mode the time axis occupies the top and bottom, and the
                    // headers occupy the left and right.
                    if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                        clipTop = TimeAxisSize;

                    if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                        clipLeft = FullHeaderSize;

                    if (HeaderPosition == Position.Last || HeaderPosition == Position.Both)
                        clipWidth -= FullHeaderSize;

                    if (TimeAxisPosition == Position.Last || TimeAxisPosition == Position.Both)
                        clipHeight -= TimeAxisSize;
                }

                // clipWidth held the right edge until here and becomes a width. For example, width
                // 500, a visible vertical bar of 20 and a left axis of 50 give a left of 50 and a
                // width of 500 - 20 - 50 = 430.
                clipWidth -= clipLeft;

                if (clipWidth < 0)
                    clipWidth = 0;

                clipHeight -= clipTop;

                if (clipHeight < 0)
                    clipHeight = 0;

                //canvas
                cnvsInterior.Clip = new RectangleGeometry() { Rect = new Rect(clipLeft, clipTop, clipWidth, clipHeight) };

                // A plain child canvas is placed inside the clipped one.
                Canvas interior = new Canvas();
                interior.Width = cnvsInterior.Width;
                interior.Height = cnvsInterior.Height;

                cnvsInterior.Children.Add(interior);
                base.Children.Add(cnvsInterior);

                // Called after the interior canvas is on the planner and before any cell is built.
                DisplayReferenceData();

                // Rows form the outer loop, so BuildCell is called once for each column and row
                // pair, one row at a time.
                for (int j = 0; j < rowCount; j++) {
                    for (int i = 0; i < columnCount; i++) {
                        BuildCell(i, j);
                    }
                }

                //and to pick up key strokes
                ContentControl keys = new ContentControl();
                // This element is a tab stop and is added to the planner, so key strokes can reach
                // it. Its focus handlers are the planner's own focus handlers.
                SetElementName(keys, StringDecoder.Decode(313114936));
                keys.IsTabStop = true;

                base.Children.Add(keys);
                keys.LostFocus += new RoutedEventHandler(Planner_LostFocus);
                keys.GotFocus += new RoutedEventHandler(Planner_GotFocus);
            }
            #endregion
        }

        /// <summary>
        /// Draws the time axis label of the given row at the given location
        /// </summary>
        void AddRowTimeLabel(Position type, int row, int numDays, Canvas interior)
        {
            // Each label gets a decoded prefix plus the row index as its element name. The Last
            // and day-offset variants use other prefixes, so the labels are told apart by name.
            string name = StringDecoder.Decode(313114956) + row;
            // Rows overlap by one border pixel: row 3 with cellHeight 20 starts at 60 - 3 = 57.
            double top = row * cellHeight - row;
            // The stamp for row + 1 is passed through RaiseTimeAxisTime, and the value returned is
            // formatted with DisplayFormat and passed through RaiseTimeAxisText. The returned text
            // is the label, and the returned stamp decides the highlight.
            DateTime timeStamp = RaiseTimeAxisTime(new TimeAxisTimeEventArgs(row, -1, PosToTimeStamp(row + 1, 0, null, false)));
            string text = RaiseTimeAxisText(new TimeAxisTextEventArgs(row, -1, timeStamp.ToString(DisplayFormat)));

            double height = TimeAxisSize;
            double left = 0;

            // A Last label sits against the right edge. A positive numDays moves the label right
            // past numDays time-axis bands and numDays positions, and makes it one pixel shorter.
            if (type == Position.Last) {
                name = StringDecoder.Decode(313114959) + row;
                left = GetWidthOrDefault() - TimeAxisSize;
            }
            else if (numDays > 0) {
                name = StringDecoder.Decode(313114956) + row + StringDecoder.Decode(313114955) + numDays;
                // For example, TimeAxisSize 50, numDays 2 and position sizes 100 and 0 with
                // ColWidth 80 give 100 - 1 + 100 + 80 = 279. BuildGridLines always passes 0 for
                // numDays.
                left += (TimeAxisSize * numDays) - (numDays - 1);

                //convert the number of days into pixel widths using the column widths
                for (int i = 0; i < numDays; i++) {
                    if (Positions[i].Size > 0)
                        left += Positions[i].Size;
                    else
                        left += ColWidth;
                }

                //ignore the border width
                height--;
            }

            //take the header offset into account
            if (HeaderPosition == Position.First || HeaderPosition == Position.Both) {
                // A top header band pushes every row label down by its size.
                top += FullHeaderSize;
            }

            #region The time axis 
            Grid g = new Grid();
            SetElementName(g, name);

            // RotateTransform turns around the element's top-left corner, so a -90 degree turn
            // swings the label above its top. Adding cellHeight to top brings it back into the
            // row's slot, with width and height swapped before the turn.
            if (TimeAxisRotate) {
                top += cellHeight;

                g.Width = cellHeight;
                g.Height = height;
                g.RenderTransform = new RotateTransform() { Angle = -90 };
            }
            else {
                g.Width = height;
                g.Height = cellHeight;
            }

            g.SetValue(Canvas.ZIndexProperty, 1);

            //highlight the cell based on the time
            if (highlightCurrentTime && timeStamp <= DateTime.Now && DateTime.Now < timeStamp.Add(Interval)) {
                g.Background = currentBackBrushValue;
            }
            else if (this.FindItemAt(row) != null) {
                g.Background = occupiedBackBrush;
            }
            else {
                g.Background = timeAxisBackBrush;
            }

            g.SetValue(Canvas.LeftProperty, left);
            g.SetValue(Canvas.TopProperty, top);

            TextBlock timeLabel = new TextBlock();
            timeLabel.Text = text;

            timeLabel.VerticalAlignment = VerticalAlignment.Center;
            timeLabel.HorizontalAlignment = HorizontalAlignment.Center;

            // Applies the same three-way test to the text colour so it matches the background
            // chosen above.
            if (highlightCurrentTime && timeStamp <= DateTime.Now && DateTime.Now < timeStamp.Add(Interval)) {
                timeLabel.Foreground = currentTimeForeground;
            }
            else if (this.FindItemAt(row) != null) {
                timeLabel.Foreground = occupiedBrushValue;
            }
            else {
                timeLabel.Foreground = timeAxisBrush;
            }

            g.Children.Add(timeLabel);

            // A one-pixel border line is drawn at the row's start edge. Row 0 gets the full length
            // and every later row is 5 pixels shorter.
            Rectangle r = new Rectangle();

            if (TimeAxisRotate) {
                r.Width = 1;

                // In the rotated case the line is vertical and is aligned bottom right inside the
                // unrotated grid.
                if (row != 0) {
                    r.Height = g.Height - 5;
                }
                else {
                    r.Height = g.Height;
                }

                r.VerticalAlignment = VerticalAlignment.Bottom;
                r.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else {
                // In the unrotated case the line is horizontal along the top-left edge.
                r.Height = 1;

                if (row != 0) {
                    r.Width = g.Width - 5;
                }
                else {
                    r.Width = g.Width;
                }

                r.VerticalAlignment = VerticalAlignment.Top;
                r.HorizontalAlignment = HorizontalAlignment.Left;
            }

            r.Fill = timeAxisBorderBrush;

            r.SetValue(Canvas.ZIndexProperty, 2);
            g.Children.Add(r);

            interior.Children.Add(g);
            #endregion
        }

        /// <summary>
        /// Draws the time axis label of the given column at the given location
        /// </summary>
        void AddColumnTimeLabel(Position type, int row, int numDays, Canvas interior)
        {
            // Here numDays serves as the column index, and row is the number of positions to skip
            // before the label.
            string name = StringDecoder.Decode(313114957) + numDays;
            // Columns overlap by one border pixel: column 4 with DefaultCellWidth 100 starts at
            // 400 - 4 = 396.
            double left = numDays * DefaultCellWidth - numDays;

            double top = 0;
            DateTime timeStamp = RaiseTimeAxisTime(new TimeAxisTimeEventArgs(numDays, -1, PosToTimeStamp(numDays + 1, -1, null, false)));
            string text = RaiseTimeAxisText(new TimeAxisTextEventArgs(numDays, -1, timeStamp.ToString(DisplayFormat)));

            double width = TimeAxisSize;

            // A Last label sits against the bottom edge. A positive row moves it down past that
            // many bands and positions and makes it one pixel thinner.
            if (type == Position.Last) {
                name = StringDecoder.Decode(313114954) + numDays;
                top = this.GetHeightOrDefault() - width;
            }
            else if (row > 0) {
                name = StringDecoder.Decode(313114956) + row + StringDecoder.Decode(313114955) + numDays;
                // For example, width 30, row 2 and position sizes 100 and 0 with ColWidth 80 give
                // 60 - 1 + 100 + 80 = 239. BuildGridLines always passes 0 for row.
                top += width * row;
                top -= (row - 1);

                for (int i = 0; i < row; i++) {
                    if (Positions[i].Size > 0)
                        top += Positions[i].Size;
                    else
                        top += ColWidth;
                }

                //ignore the border width
                width--;
            }

            //take the header offset into account
            if (HeaderPosition == Position.First || HeaderPosition == Position.Both) {
                left += FullHeaderSize;
            }

            #region The resource axis
            Grid g = new Grid();
            SetElementName(g, name);

            g.Width = DefaultCellWidth;
            g.Height = width;

            // Column labels use a z order of -1, while row labels use 1.
            g.SetValue(Canvas.ZIndexProperty, -1);

            //highlight the cell based on the time
            if (highlightCurrentTime && timeStamp <= DateTime.Now && DateTime.Now < timeStamp.Add(Interval)) {
                g.Background = currentBackBrushValue;
            }
            else if (this.FindItemAt(numDays) != null) {
                g.Background = occupiedBackBrush;
            }
            else {
                g.Background = timeAxisBackBrush;
            }

            g.SetValue(Canvas.LeftProperty, left);
            g.SetValue(Canvas.TopProperty, top);

            TextBlock timeLabel = new TextBlock();
            timeLabel.Text = text;

            timeLabel.VerticalAlignment = VerticalAlignment.Center;
            timeLabel.HorizontalAlignment = HorizontalAlignment.Center;

            if (highlightCurrentTime && timeStamp <= DateTime.Now && DateTime.Now < timeStamp.Add(Interval)) {
                timeLabel.Foreground = currentTimeForeground;
            }
            else if (this.FindItemAt(numDays) != null) {
                timeLabel.Foreground = occupiedBrushValue;
            }
            else {
                timeLabel.Foreground = timeAxisBrush;
            }

            g.Children.Add(timeLabel);

            Rectangle r = new Rectangle();

            if (numDays != 0) {
                r.Height = g.Height - 5;
            }
            else {
                r.Height = g.Height;
            }

            r.Width = 1;

            r.VerticalAlignment = VerticalAlignment.Top;
            r.HorizontalAlignment = HorizontalAlignment.Left;

            r.Fill = timeAxisBorderBrush;

            r.SetValue(Canvas.ZIndexProperty, 2);
            g.Children.Add(r);

            interior.Children.Add(g);
            #endregion
        }

        /// <summary>
        /// Adds an overlay holding the time axis labels
        /// </summary>
        void BuildGridLines()
        {
            // The overlay canvas sits at z order 1 on the planner, and the labels go into a child
            // canvas inside it.
            Canvas cnvsHighlight = new Canvas();
            SetElementName(cnvsHighlight, StringDecoder.Decode(313114953));
            cnvsHighlight.SetValue(Canvas.ZIndexProperty, 1);

            Canvas interior = new Canvas();
            cnvsHighlight.Children.Add(interior);
            base.Children.Add(cnvsHighlight);

            #region Time axis for Highlight Overlay
            // When selectionMode is Vertical the labels run down the side, one per row, and the
            // clip limits them vertically only.
            if (selectionMode == SelectionMode.Vertical) {
                //calculate top and height
                double clipTop = 0, clipHeight = this.GetHeightOrDefault();

                // Subtracts 20 pixels at the bottom when the horizontal bar flag is set.
                if (horizontalScrollVisible)
                    clipHeight -= 20;

                // The header offsets follow the same rule as the vertical bar's top and height, so
                // the labels line up with the scrolled rows.
                if (HeaderPosition == Position.First || HeaderPosition == Position.Both) {
                    clipTop = FullHeaderSize;
                    clipHeight -= FullHeaderSize;

                    //do we need space for the repeater?
                    if (HeaderPosition == Position.Both) {
                        clipHeight -= FullHeaderSize;

                        if (hasVisibleHeaderItem)
                            clipHeight += cellHeight;

                        if (CompletionPosition == Position.First)
                            clipHeight += completionSize;
                    }
                }
                else if (HeaderPosition == Position.Last) {
                    clipHeight -= FullHeaderSize;

                    if (hasVisibleHeaderItem)
                        clipHeight += cellHeight;
                }

                //canvas
                if (clipHeight < 0)
                    clipHeight = 0;

                // The clip's width reaches past the control by TimeAxisSize plus 20, so only its
                // top and height limit the labels.
                cnvsHighlight.Clip = new RectangleGeometry() { Rect = new Rect(0, clipTop, this.GetWidthOrDefault() + TimeAxisSize + 20, clipHeight) };

                interior.Width = cnvsHighlight.Width;
                interior.Height = cnvsHighlight.Height;

                // A row gets a left label, a right label, or both, depending on TimeAxisPosition.
                for (int i = 0; i < rowCount; i++) {
                    if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                        this.AddRowTimeLabel(Position.First, i, 0, interior);

                    if (TimeAxisPosition == Position.Last || TimeAxisPosition == Position.Both)
                        this.AddRowTimeLabel(Position.Last, i, 0, interior);
                }

                // Returns early so the column branch below runs only when selectionMode is not
                // Vertical.
                return;
            }

            //calculate left and width
            double clipLeft = 0, clipWidth = this.GetWidthOrDefault();

            // In the column case the clip narrows by 20 when the vertical bar flag is set, and by
            // each header band.
            if (verticalScrollVisible)
                clipWidth -= 20;

            if (HeaderPosition == Position.First || HeaderPosition == Position.Both) {
                clipLeft = FullHeaderSize;
                clipWidth -= FullHeaderSize;

                //do we need space for the repeater?
                if (HeaderPosition == Position.Both)
                    clipWidth -= FullHeaderSize;
            }
            else if (HeaderPosition == Position.Last) {
                clipWidth -= FullHeaderSize;
            }

            //canvas
            if (clipWidth < 0)
                clipWidth = 0;

            // The clip's height reaches past the control by TimeAxisSize plus 20, so only its left
            // edge and width limit the labels.
            cnvsHighlight.Clip = new RectangleGeometry() { Rect = new Rect(clipLeft, 0, clipWidth, this.GetHeightOrDefault() + TimeAxisSize + 20) };

            interior.Width = cnvsHighlight.Width;
            interior.Height = cnvsHighlight.Height;

            // A column gets a top label, a bottom label, or both, depending on TimeAxisPosition.
            for (int i = 0; i < columnCount; i++) {
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                    this.AddColumnTimeLabel(Position.First, 0, i, interior);

                if (TimeAxisPosition == Position.Last || TimeAxisPosition == Position.Both)
                    this.AddColumnTimeLabel(Position.Last, 0, i, interior);
            }
            #endregion
        }
    }
}
