/*
 * Builds the header strip of a canvas-based planner and draws the connector lines between linked
 * items. DrawHeader is the entry point for the header. It creates a clipped viewport canvas with
 * an inner panel. Then, for each column (vertical mode) or each row (horizontal mode), it calls
 * AddHeaderCell, optionally DrawEventHeaderCell, and optionally AddCompletionCell, at the leading
 * edge, the trailing edge, or both. Every cell's position comes from the same shared layout state:
 * _mode, HeaderPosition, TimeAxisPosition, TimeAxisRepeat, DayMapping with its Positions list,
 * HeaderSize, _rowHeight and the column widths. DrawItemLinks finds item visuals and the link
 * panel by name, so it depends on those elements already existing. InsertItem turns the current
 * selection range into a new item.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using System.Windows.Automation.Peers;

namespace VallaNix
{
    public partial class Planner: Canvas, IPlanner
    {
        /// <summary>
        /// Places one completion cell for column or row Pos. The cell shows the CalculateCompletion
        /// percentage as text over a filled bar. Vertical picks the column layout, where cells run
        /// along the top or bottom. Otherwise cells run down the side, one per row. First picks the
        /// leading edge over the trailing one. The cell is added to Container, not to the planner
        /// itself.
        /// </summary>
        private void AddCompletionCell(bool Vertical, bool First, int Pos, Canvas Container)
        {
            string headerName = string.Empty;
            double left = 0.0;
            double top = 0.0;

            if (Vertical == true)
            {
                // Each header band is HeaderSize tall but overlaps its neighbour by one pixel. The
                // completion cell starts below the header row, and below the group row too when
                // any groups exist.
                top += HeaderSize - 1;
                if (Groups.Count > 0)
                {
                    top += HeaderSize - 1;
                }
                // left is the sum of the widths of all columns before Pos. In the two
                // multi-mappings the Positions list repeats across columns, so the index wraps
                // with modulo. For example, with 3 positions and Pos 4, it sums Positions[0], [1],
                // [2] and then [0] again. A Size of zero or less falls back to ColWidth.
                for (int i = 0; i < Pos; i++)
                {
                    if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                    {
                        if (Positions[i % Positions.Count].Size > 0)
                        {
                            left += Positions[i % Positions.Count].Size;
                        }
                        else
                        {
                            left += ColWidth;
                        }
                    }
                    else
                    {
                        if (Positions[i].Size > 0)
                        {
                            left += Positions[i].Size;
                        }
                        else
                        {
                            left += ColWidth;
                        }
                    }
                }
                // Takes one pixel off for each preceding column so adjacent cell borders overlap.
                // For example, three preceding 100-wide columns give 300 - 3 = 297.
                left -= Pos;

                if (First)
                {
                    headerName = "COMPF" + Pos;
                }
                else
                {
                    headerName = "COMPL" + Pos;
                    // A trailing cell replaces the header offset built above with an absolute
                    // position near the bottom of the planner. It moves down one more row when
                    // events are shown in the header.
                    top = GetHeight() - FullHeaderSize;
                    if (_inHeaderEvents == true)
                    {
                        top += _rowHeight;
                    }
                }
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    left += TimeAxisSize;
                }
                // With a repeated time axis, one axis strip sits before every column, so each
                // preceding column pushes this cell right by another TimeAxisSize.
                if (TimeAxisRepeat == true)
                {
                    left += (TimeAxisSize * Pos);
                }
            }
            else
            {
                // Horizontal layout mirrors the vertical one. The cell starts right of the header
                // column, and right of the group column when groups exist.
                left += HeaderSize - 1;
                if (Groups.Count > 0)
                {
                    left += HeaderSize - 1;
                }
                if (First)
                {
                    headerName = "COMPF" + Pos;
                    // Rows stack with a one-pixel overlap. For example, Pos 2 with a 30-high row
                    // gives top 60 - 2 = 58.
                    top = (Pos * _rowHeight) - Pos;
                }
                else
                {
                    headerName = "COMPL" + Pos;
                    top = (Pos * _rowHeight) - Pos;
                    // A trailing cell is pinned at an absolute x near the right edge. This
                    // discards the header and group offsets added above.
                    left = GetWidth() - FullHeaderSize;
                }
                if (HeaderRotate == true)
                {
                    // The -90 degree rotation applied below turns the cell about its top-left
                    // corner. In its rotated form the cell is _rowHeight wide, so it extends
                    // upward by that much. Adding _rowHeight here brings it back into its own row.
                    top += _rowHeight;
                }
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    top += TimeAxisSize;
                }
            }

            Grid header = new Grid();
            // Width follows the same per-column rule as the offset loop above: a positive
            // Positions size wins, and otherwise the default column width applies.
            if (Vertical == true)
            {
                if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                {
                    if (Positions[Pos % Positions.Count].Size > 0)
                    {
                        header.Width = Positions[Pos % Positions.Count].Size;
                    }
                    else
                    {
                        header.Width = _colWidth;
                    }
                }
                else
                {
                    if (Positions[Pos].Size > 0)
                    {
                        header.Width = Positions[Pos].Size;
                    }
                    else
                    {
                        header.Width = _colWidth;
                    }
                }
                header.Height = _completionSize;
            }
            else
            {
                // Unrotated horizontal cells are _completionSize wide and one row high. Rotated
                // ones swap the two, and the rotation then lays the cell back across the row.
                if (HeaderRotate == false)
                {
                    header.Width = _completionSize;
                    header.Height = _rowHeight;
                }
                else
                {
                    header.Width = _rowHeight;
                    header.Height = _completionSize;
                }
            }

            header.SetValue(ZIndexProperty, 1);
            header.Background = _headerBackBrush;
            if (Vertical == false)
            {
                if (HeaderRotate == true)
                {
                    header.RenderTransform = new RotateTransform() { Angle = -90 };
                }
            }
            header.SetValue(Canvas.LeftProperty, left);
            header.SetValue(Canvas.TopProperty, top);

            // The returned value is treated as a whole-number percentage. It drives both the label
            // and the bar length.
            int completion = CalculateCompletion(Pos);

            TextBlock tb = new TextBlock();
            tb.Text = completion + "%";
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            // Layering inside the grid, from bottom to top: border rectangle (-1), solid bar (0),
            // gloss bar (1), label (2).
            tb.Foreground = new SolidColorBrush(Colors.Black);
            tb.SetValue(ZIndexProperty, 2);
            header.Children.Add(tb);

            Rectangle bar1 = new Rectangle();
            bar1.HorizontalAlignment = HorizontalAlignment.Left;
            // The bar spans the inner width, leaving one pixel of border on each side, scaled by
            // the percentage. header.Width is a double, so no integer truncation happens. For
            // example, width 100 at 45% gives (98 * 45) / 100 = 44.1.
            bar1.Width = ((header.Width - 2) * completion) / 100;
            bar1.Height = header.Height - 2;
            bar1.Margin = new Thickness(1, 0, 0, 0);
            bar1.Fill = _completionBrush;
            bar1.SetValue(ZIndexProperty, 0);
            header.Children.Add(bar1);

            // Separate names for leading and trailing bars let both exist for the same Pos when
            // completion is shown on both edges.
            if (First)
            {
                SetNameProperty(bar1, "CompletionBar" + Pos);
            }
            else
            {
                SetNameProperty(bar1, "CompletionBarL" + Pos);
            }

            // Vertical gloss: half-opaque white over the top 40% of the bar. The two stops at
            // offset 0.4 create a hard edge to full transparency, which holds down to the bottom.
            LinearGradientBrush gradientBrush = new LinearGradientBrush();
            gradientBrush.StartPoint = new Point(0, 0);
            gradientBrush.EndPoint = new Point(0, 1);
            GradientStop stop = new GradientStop();
            stop.Color = Color.FromArgb(125, 255, 255, 255);
            stop.Offset = 0.0;
            gradientBrush.GradientStops.Add(stop);
            stop = new GradientStop();
            stop.Color = Color.FromArgb(125, 255, 255, 255);
            stop.Offset = 0.4;
            gradientBrush.GradientStops.Add(stop);
            stop = new GradientStop();
            stop.Color = Color.FromArgb(0, 255, 255, 255);
            stop.Offset = 0.4;
            gradientBrush.GradientStops.Add(stop);
            stop = new GradientStop();
            stop.Color = Color.FromArgb(0, 255, 255, 255);
            stop.Offset = 1.0;
            gradientBrush.GradientStops.Add(stop);

            Rectangle bar2 = new Rectangle();
            bar2.HorizontalAlignment = HorizontalAlignment.Left;
            bar2.VerticalAlignment = VerticalAlignment.Top;
            // The gloss bar matches the solid bar's length, so the highlight only covers the
            // completed part. Its one-pixel top margin keeps it inside the border.
            bar2.Width = ((header.Width - 2) * completion) / 100;
            bar2.Height = header.Height - 2;
            bar2.Margin = new Thickness(1, 1, 0, 0);
            bar2.Fill = gradientBrush;
            bar2.SetValue(ZIndexProperty, 1);
            header.Children.Add(bar2);

            if (First)
            {
                SetNameProperty(bar2, "CompletionBarG" + Pos);
            }
            else
            {
                SetNameProperty(bar2, "CompletionBarGL" + Pos);
            }

            // A full-size transparent rectangle supplies the one-pixel border. Its negative
            // z-index keeps it under the bars and label.
            Rectangle r = new Rectangle();
            r.Width = header.Width;
            r.Height = header.Height;

            r.Fill = new SolidColorBrush(Colors.Transparent);
            r.Stroke = _headerBorderBrush;
            r.StrokeThickness = 1;
            r.SetValue(ZIndexProperty, -1);
            header.Children.Add(r);

            Container.Children.Add(header);
        }

        /// <summary>
        /// Draws the cell for column or row Col in the band that shows events inside the header.
        /// The cell is a named canvas with a bordered rectangle, added to Container. In vertical
        /// mode the canvas is named "CELL" + Col + "X_1", and in horizontal mode "CELL_1X" + Col.
        /// </summary>
        private void DrawEventHeaderCell(int Col, Canvas Container)
        {
            double left = 0.0;
            double top = 0.0;

            string cellName = string.Empty;

            if (_mode == SelectionMode.Vertical)
            {
                cellName = "CELL" + Col + "X_1";
                // Column offset uses the same rules as the completion cell: Positions wraps by
                // modulo in the multi-mappings, a non-positive Size falls back to ColWidth, and
                // one pixel is subtracted per preceding column.
                for (int i = 0; i < Col; i++)
                {
                    if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                    {
                        if (Positions[i % Positions.Count].Size > 0)
                        {
                            left += Positions[i % Positions.Count].Size;
                        }
                        else
                        {
                            left += ColWidth;
                        }
                    }
                    else
                    {
                        if (Positions[i].Size > 0)
                        {
                            left += Positions[i].Size;
                        }
                        else
                        {
                            left += ColWidth;
                        }
                    }
                }
                left -= Col;
                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    top += FullHeaderSize;
                }
                else if (HeaderPosition == Position.Last)
                {
                    // With a trailing header the band starts one row into the trailing header
                    // area. The subtraction below then lifts it to the header's top edge. For
                    // example, height 600, FullHeaderSize 90 and row 30 give 600 - 90 + 30 - 30 =
                    // 510.
                    top = GetHeight() - FullHeaderSize + _rowHeight;
                }
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    left += TimeAxisSize;
                }
                if (TimeAxisRepeat == true)
                {
                    // A repeated time axis adds one axis width for every column before this one,
                    // as in AddCompletionCell.
                    left += (TimeAxisSize * Col);
                }
                // The event row sits one row height above the header cells: above the grid for a
                // leading header, below it for a trailing one.
                top -= _rowHeight;
            }
            else
            {
                cellName = "CELL_1X" + Col;
                // Rows stack with a one-pixel overlap. A leading header shifts the cell right by
                // the full header width minus one column. With a trailing header, left stays at
                // zero.
                top = (Col * _rowHeight) - Col;
                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    left += FullHeaderSize - ColWidth;
                }
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    top += TimeAxisSize;
                }
            }
            // Width defaults to _colWidth and is overridden only by a positive Positions size. The
            // index wraps in the multi-mappings.
            double width = _colWidth;
            if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
            {
                if (Positions[Col % Positions.Count].Size > 0)
                {
                    width = Positions[Col % Positions.Count].Size;
                }
            }
            else
            {
                if (Positions[Col].Size > 0)
                {
                    width = Positions[Col].Size;
                }
            }
            Canvas c = new Canvas();
            SetNameProperty(c, cellName);
            c.Width = width;
            c.Height = _rowHeight;
            // Negative z-index keeps the event cell below other content in the header panel. The
            // border rectangle inside it sits at zero, above the cell's own background.
            c.SetValue(ZIndexProperty, -1);
            c.Background = _eventsInHeaderBackground;
            c.SetValue(Canvas.LeftProperty, left);
            c.SetValue(Canvas.TopProperty, top);

            Rectangle r = new Rectangle();
            SetNameProperty(r, "Rectangle" + cellName);
            r.Width = width;
            r.Height = _rowHeight;
            r.Stroke = _borderBrush;
            r.Fill = new SolidColorBrush(Colors.Transparent); ;
            r.StrokeThickness = 1;
            r.SetValue(ZIndexProperty, 0);
            c.Children.Add(r);
            Container.Children.Add(c);
        }

        /// <summary>
        /// Builds the header in a fresh viewport canvas named "HeaderVP" and appends it to the
        /// planner's children. Each call creates another viewport rather than reusing one. The
        /// viewport's clip keeps header cells out of the time-axis strips and the scrollbar.
        /// </summary>
        private void DrawHeader()
        {
            Canvas viewPort = new Canvas();
            SetNameProperty(viewPort, "HeaderVP");
            viewPort.SetValue(ZIndexProperty, 2);
            Canvas headerPanel = new Canvas();
            viewPort.Children.Add(headerPanel);

            this.Children.Add(viewPort);
            if (_mode == SelectionMode.Vertical)
            {
                double left = 0.0;
                // The clip width is the planner width minus the vertical scrollbar and one
                // time-axis strip per edge that shows one. For example, width 800, scrollbar 17
                // and axis on both sides at 50 give 800 - 17 - 100 = 633, starting at x = 50.
                double width = GetWidth();
                
                if (ScrollBarVertical == true)
                {
                    width -= ScrollBarSize;
                }
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    left = TimeAxisSize;
                    width -= TimeAxisSize;
                    if (TimeAxisPosition == Position.Both)
                    {
                        width -= TimeAxisSize;
                    }
                }
                else if (TimeAxisPosition == Position.Last)
                {
                    width -= TimeAxisSize;
                }

                // Clamped at zero because Rect throws on a negative width, which tiny planner
                // sizes could otherwise produce.
                if (width < 0.0)
                {
                    width = 0.0;
                }
                // The clip height is deliberately larger than the planner, so only the horizontal
                // extent actually clips.
                viewPort.Clip = new RectangleGeometry() { Rect = new Rect(left, 0, width, this.GetHeight() + FullHeaderSize + this.ScrollBarSize) };

                headerPanel.Width = viewPort.Width;
                headerPanel.Height = viewPort.Height;

                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    for (int i = 0; i < Groups.Count; i++)
                    {
                        AddGroupCell(true, true, i, headerPanel);
                    }
                    // For each column, the header cell comes first, then the in-header event cell,
                    // then the completion cell. All are children of the same panel.
                    for (int i = 0; i < _colCount; i++)
                    {
                        AddHeaderCell(true, true, i, headerPanel);
                        if (_inHeaderEvents == true)
                        {
                            DrawEventHeaderCell(i, headerPanel);
                        }
                        if (CompletionPosition == Position.First || CompletionPosition == Position.Both)
                        {
                            AddCompletionCell(true, true, i, headerPanel);
                        }
                    }
                }

                if (HeaderPosition == Position.Last || HeaderPosition == Position.Both)
                {
                    for (int i = 0; i < Groups.Count; i++)
                    {
                        AddGroupCell(true, false, i, headerPanel);
                    }
                    for (int i = 0; i < _colCount; i++)
                    {
                        AddHeaderCell(true, false, i, headerPanel);
                        // Trailing event cells are drawn only when the header is trailing alone.
                        // With both edges, the event band is drawn once, on the leading side.
                        if (_inHeaderEvents == true && HeaderPosition == Position.Last)
                        {
                            DrawEventHeaderCell(i, headerPanel);
                        }
                        if (CompletionPosition == Position.Last || CompletionPosition == Position.Both)
                        {
                            AddCompletionCell(true, false, i, headerPanel);
                        }
                    }
                }
            }
            else
            {
                double top = 0.0;
                double height = GetHeight();

                if (ScrollBarHorizontal == true)
                {
                    height -= ScrollBarSize;
                }
                // Horizontal mode applies the same reductions vertically: the horizontal scrollbar
                // and one time-axis strip per edge that has one.
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    top = TimeAxisSize;
                    height -= TimeAxisSize;
                    if (TimeAxisPosition == Position.Both)
                    {
                        height -= TimeAxisSize;
                    }
                }
                else if (TimeAxisPosition == Position.Last)
                {
                    height -= TimeAxisSize;
                }

                if (height < 0.0)
                {
                    height = 0.0;
                }
                // Here the clip is oversized horizontally and only the vertical extent clips.
                viewPort.Clip = new RectangleGeometry() { Rect = new Rect(0, top, this.GetWidth() + FullHeaderSize + this.ScrollBarSize, height) };

                headerPanel.Width = viewPort.Width;
                headerPanel.Height = viewPort.Height;

                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    for (int i = 0; i < Groups.Count; i++)
                    {
                        AddGroupCell(false, true, i, headerPanel);
                    }
                    // One header cell per row, with its event cell and optional leading completion
                    // cell.
                    for (int i = 0; i < _rowCount; i++)
                    {
                        AddHeaderCell(false, true, i, headerPanel);
                        if (_inHeaderEvents == true)
                        {
                            DrawEventHeaderCell(i, headerPanel);
                        }
                        if (CompletionPosition == Position.First || CompletionPosition == Position.Both)
                        {
                            AddCompletionCell(false, true, i, headerPanel);
                        }
                    }
                }
                if (HeaderPosition == Position.Last || HeaderPosition == Position.Both)
                {
                    for (int i = 0; i < Groups.Count; i++)
                    {
                        AddGroupCell(false, false, i, headerPanel);
                    }
                    for (int i = 0; i < _rowCount; i++)
                    {
                        // The trailing loop draws no event cells, and it adds each completion cell
                        // before its header cell.
                        if (CompletionPosition == Position.Last || CompletionPosition == Position.Both)
                        {
                            AddCompletionCell(false, false, i, headerPanel);
                        }
                        AddHeaderCell(false, false, i, headerPanel);
                    }
                }
            }
        }

        /// <summary>
        /// Creates an item over the current selection when AutoInsDel is on, then clears the
        /// selection. A negative start, end or position means there is no selection, so no item is
        /// added, but the selection is still cleared.
        /// </summary>
        private void InsertItem(bool confirmInsert)
        {
            if (AutoInsDel == true)
            {
                if (_selectionStart >= 0 && _selectionEnd >= 0 && _selectionPosition >= 0)
                {
                    // The selection can be dragged backwards. Swapping the arguments means AddItem
                    // always gets the smaller index first. For example, start 7 and end 3 become
                    // the range 3 to 7.
                    if (_selectionStart > _selectionEnd)
                    {
                        AddItem(string.Empty, _selectionEnd, _selectionStart, _selectionPosition, confirmInsert);
                    }
                    else
                    {
                        AddItem(string.Empty, _selectionStart, _selectionEnd, _selectionPosition, confirmInsert);
                    }
                }
                ClearSelection(true);
            }
        }

        /// <summary>
        /// Draws one connector for each item whose LinkedItem is set, from that item to its target,
        /// with chevron arrowheads. The viewport is looked up by name and its first child is used
        /// as the link panel, so the method does nothing until that viewport exists. The moving
        /// item is read from the itemIsMoving field.
        /// </summary>
        private void DrawItemLinks(bool IsMoving)
        {
            Canvas viewPort = (Canvas)FindName(Name + "ViewPort");
            if (viewPort == null)
            {
                return;
            }

            Canvas linkPanel = (Canvas)viewPort.Children[0];

            int pos = 0;
            foreach (PlannerItem item in Items)
            {
                if (item.LinkedItem != null)
                {
                    PlannerItem LinkedToItem = item.LinkedItem;
                    bool drawLink = true;
                    if (LinkedToItem.LinkedItem != null)
                    {
                        // When two items link to each other, only the one earlier in Items draws
                        // the connector. This keeps a pair from producing two overlapping
                        // connectors.
                        if (item == LinkedToItem.LinkedItem && Items.IndexOf(item) > Items.IndexOf(item.LinkedItem))
                        {
                            drawLink = false;
                        }
                    }
                    if (drawLink == true)
                    {
                        // Item visuals are found by the planner's Name plus "PlannerItem" plus the
                        // item's index in Items.
                        PlannerItem fromItem = (PlannerItem)FindName(Name + "PlannerItem" + Items.IndexOf(item));
                        PlannerItem toItem = (PlannerItem)FindName(Name + "PlannerItem" + Items.IndexOf(LinkedToItem));

                        // This returns from the whole method, not just this item. Any links after
                        // one whose item or target has no named visual are left undrawn on this pass.
                        if (fromItem == null || toItem == null)
                        {
                            return;
                        }

                        // pos counts only drawn connectors, so names run linkline0, linkline1 and
                        // so on. The same names recur on every redraw, which lets the removal
                        // steps below find the previous pass's elements.
                        string uniqueName1 = "linkline" + pos;
                        string uniqueName2 = "linklineB" + pos;

                        Line l = new Line();
                        SetNameProperty(l, uniqueName1);
                        l.Stroke = item.LinkBrush;
                        l.StrokeThickness = 2;
                        l.SetValue(ZIndexProperty, -1);

                        Line l2 = new Line();
                        SetNameProperty(l2, uniqueName2);
                        l2.Stroke = item.LinkBrush;
                        l2.StrokeThickness = 2;
                        l2.SetValue(ZIndexProperty, -1);

                        Polyline p = new Polyline();
                        SetNameProperty(p, uniqueName1 + "arrow");
                        p.Stroke = item.LinkBrush;
                        p.StrokeThickness = 2;
                        p.FillRule = FillRule.EvenOdd;
                        p.SetValue(ZIndexProperty, -1);

                        Polyline p2Arrow = new Polyline();
                        SetNameProperty(p2Arrow, uniqueName2 + "arrow");
                        p2Arrow.Stroke = item.LinkBrush;
                        p2Arrow.StrokeThickness = 2;
                        p2Arrow.FillRule = FillRule.EvenOdd;
                        p2Arrow.SetValue(ZIndexProperty, -1);

                        // Half sizes are kept for later offsets from the centre to an edge. x1,y1
                        // and x2,y2 are the centres of the source and target items.
                        double fromHeight = (double)fromItem.GetValue(HeightProperty) / 2;
                        double fromWidth = (double)fromItem.GetValue(WidthProperty) / 2;
                        double toHeight = (double)toItem.GetValue(HeightProperty) / 2;
                        double toWidth = (double)toItem.GetValue(WidthProperty) / 2;
                        double y1 = (double)fromItem.GetValue(Canvas.TopProperty) + fromHeight;
                        double x1 = (double)fromItem.GetValue(Canvas.LeftProperty) + fromWidth;
                        double y2 = (double)toItem.GetValue(Canvas.TopProperty) + toHeight;
                        double x2 = (double)toItem.GetValue(Canvas.LeftProperty) + toWidth;


                        if (itemIsMoving != null)
                        {
                            // Only the endpoint belonging to the item being dragged gets the
                            // current scroll offsets added.
                            if (Items.IndexOf(itemIsMoving) == Items.IndexOf(item))
                            {
                                y1 += ScrollVertical;
                                x1 += ScrollHorizontal;
                            }
                            else if (Items.IndexOf(itemIsMoving) == Items.IndexOf(LinkedToItem))
                            {
                                y2 += ScrollVertical;
                                x2 += ScrollHorizontal;
                            }
                        }
                        
                        l.X1 = x1;
                        l.X2 = x2;
                        l.Y1 = y1;
                        l.Y2 = y2;

                        // Atan gives -90 to 90 degrees. It is negated because screen y grows
                        // downward, so a target above the source gets a positive angle. Adding 180
                        // when the target lies left gives a range of -90 to 270. For example, a
                        // target straight left gives atan(-0), then 0, then 180. A target straight
                        // above divides by zero, giving -infinity, so atan gives -90 and the
                        // negation gives 90.
                        double at = Math.Atan((y2 - y1)/(x2-x1));
                        double angle = (at * 180) / Math.PI;
                        angle *= -1;
                        if ((x2 - x1) < 0)
                        {
                            angle += 180;
                        }
                        Point fromMiddle = new Point();
                        Point connectHorizontal = new Point();
                        Point connectVertical = new Point();
                        Point q = new Point();
                        Point p1 = new Point();
                        Point p2 = new Point();
                        Point p1n = new Point();
                        Point p2n = new Point();
                        Point p3n = new Point();

                        fromMiddle.X = x1;
                        fromMiddle.Y = y1;

                        connectHorizontal.X = x1;
                        connectHorizontal.Y = y2;

                        connectVertical.X = x2;
                        connectVertical.Y = y2;

                        // Angles are truncated to int, so exact alignments, and angles within one
                        // degree of them, use the straight cases. In those cases l runs edge to
                        // edge, both arrowheads sit on l, and l2 keeps its default zero
                        // coordinates. Any other angle falls to the elbow path.
                        switch ((int)angle)
                        {
                            case 0:
                                l.X1 = fromMiddle.X + fromWidth;
                                l.Y1 = fromMiddle.Y;
                                l.X2 = connectVertical.X - toWidth;
                                l.Y2 = connectVertical.Y;

                                // Arrowhead at the start: a chevron 6 pixels deep whose tip is one
                                // pixel outside l's end and points back at the source. The second
                                // chevron's tip points into the target.
                                p1 = new Point(l.X1 + 6, l.Y1 + 6);
                                p1n = new Point(l.X1 + 1, l.Y1);
                                p2 = new Point(l.X1 + 6, l.Y1 - 6);
                                p2n = new Point(l.X2 - 6, l.Y2 - 6);
                                p3n = new Point(l.X2 - 1, l.Y2);
                                q = new Point(l.X2 - 6, l.Y2 + 6);
                                break;
                            case 180:
                                l.X1 = fromMiddle.X - fromWidth;
                                l.Y1 = fromMiddle.Y;
                                l.X2 = connectVertical.X + toWidth;
                                l.Y2 = connectVertical.Y;

                                p1 = new Point(l.X1 - 6, l.Y1 - 6);
                                p1n = new Point(l.X1 - 1, l.Y1);
                                p2 = new Point(l.X1 - 6, l.Y1 + 6);
                                p2n = new Point(l.X2 + 6, l.Y2 + 6);
                                p3n = new Point(l.X2 + 1, l.Y2);
                                q = new Point(l.X2 + 6, l.Y2 - 6);
                                break;
                            case 90:
                                l.X1 = fromMiddle.X;
                                l.Y1 = fromMiddle.Y - fromHeight;
                                l.X2 = connectVertical.X;
                                l.Y2 = connectVertical.Y + toHeight;
                                p1 = new Point(l.X1 - 6, l.Y1 - 6);
                                p1n = new Point(l.X1, l.Y1 - 1);
                                p2 = new Point(l.X1 + 6, l.Y1 - 6);
                                p2n = new Point(l.X2 - 6, l.Y2 + 6);
                                p3n = new Point(l.X2, l.Y2 + 1);
                                q = new Point(l.X2 + 6, l.Y2 + 6);
                                break;
                            case -90:
                                l.X1 = fromMiddle.X;
                                l.Y1 = fromMiddle.Y + fromHeight;
                                l.X2 = connectVertical.X;
                                l.Y2 = connectVertical.Y - toHeight;
                                p1 = new Point(l.X1 + 6, l.Y1 + 6);
                                p1n = new Point(l.X1, l.Y1 + 1);
                                p2 = new Point(l.X1 - 6, l.Y1 + 6);
                                p2n = new Point(l.X2 + 6, l.Y2 - 6);
                                p3n = new Point(l.X2, l.Y2 - 1);
                                q = new Point(l.X2 - 6, l.Y2 - 6);
                                break;
                            default:
                                // Elbow path: l runs vertically from the centre of the source's
                                // top or bottom edge to the corner (x1, y2). l2 then runs
                                // horizontally to the target's left or right edge. For example, a
                                // target up and to the right gives an angle between 0 and 90: the
                                // source's top edge connects to the target's left edge.
                                if (angle > 0 && angle < 90)
                                {
                                    l.X1 = fromMiddle.X;
                                    l.Y1 = fromMiddle.Y - fromHeight;
                                    l.X2 = connectHorizontal.X;
                                    l.Y2 = connectHorizontal.Y;

                                    l2.X1 = connectHorizontal.X;
                                    l2.Y1 = connectHorizontal.Y;
                                    l2.X2 = connectVertical.X - toWidth;
                                    l2.Y2 = connectVertical.Y;
                                }
                                else if (angle > 90 && angle < 180)
                                {
                                    l.X1 = fromMiddle.X;
                                    l.Y1 = fromMiddle.Y - fromHeight;
                                    l.X2 = connectHorizontal.X;
                                    l.Y2 = connectHorizontal.Y;

                                    l2.X1 = connectHorizontal.X;
                                    l2.Y1 = connectHorizontal.Y;
                                    l2.X2 = connectVertical.X + toWidth;
                                    l2.Y2 = connectVertical.Y;
                                }
                                else if (angle > 180 && angle < 270)
                                {
                                    l.X1 = fromMiddle.X;
                                    l.Y1 = fromMiddle.Y + fromHeight;
                                    l.X2 = connectHorizontal.X;
                                    l.Y2 = connectHorizontal.Y;

                                    l2.X1 = connectHorizontal.X;
                                    l2.Y1 = connectHorizontal.Y;
                                    l2.X2 = connectVertical.X + toWidth;
                                    l2.Y2 = connectVertical.Y;
                                }
                                else if (angle < 0)
                                {
                                    l.X1 = fromMiddle.X;
                                    l.Y1 = fromMiddle.Y + fromHeight;
                                    l.X2 = connectHorizontal.X;
                                    l.Y2 = connectHorizontal.Y;

                                    l2.X1 = connectHorizontal.X;
                                    l2.Y1 = connectHorizontal.Y;
                                    l2.X2 = connectVertical.X - toWidth;
                                    l2.Y2 = connectVertical.Y;
                                }


                                // The start chevron faces back toward the source along the
                                // vertical leg. Its tip points down when the leg runs upward, and
                                // up otherwise.
                                if (l.Y1 > l.Y2)
                                {
                                    p1 = new Point(l.X1 - 6, l.Y1 - 6);
                                    p1n = new Point(l.X1, l.Y1 - 1);
                                    p2 = new Point(l.X1 + 6, l.Y1 - 6);
                                }
                                else
                                {
                                    p1 = new Point(l.X1 + 6, l.Y1 + 6);
                                    p1n = new Point(l.X1, l.Y1 + 1);
                                    p2 = new Point(l.X1 - 6, l.Y1 + 6);
                                }
                                // The end chevron faces along the horizontal leg into the target:
                                // rightward when l2 runs left to right, leftward otherwise.
                                if (l2.X1 < l2.X2)
                                {
                                    p2n = new Point(l2.X2 - 6, l2.Y2 - 6);
                                    p3n = new Point(l2.X2 - 1, l2.Y2);
                                    q = new Point(l2.X2 - 6, l2.Y2 + 6);
                                    break;
                                }
                                else
                                {
                                    p2n = new Point(l2.X2 + 6, l2.Y2 + 6);
                                    p3n = new Point(l2.X2 + 1, l2.Y2);
                                    q = new Point(l2.X2 + 6, l2.Y2 - 6);
                                    break;
                                }
                        }

                        PointCollection myPointCollection = new PointCollection();
                        myPointCollection.Add(p1);
                        myPointCollection.Add(p1n);
                        myPointCollection.Add(p2);
                        p.Points = myPointCollection;

                        myPointCollection = new PointCollection();
                        myPointCollection.Add(p2n);
                        myPointCollection.Add(p3n);
                        myPointCollection.Add(q);
                        p2Arrow.Points = myPointCollection;

                        // Any element already in the panel under this name, from a previous pass,
                        // is removed before the new one is added, so redraws replace connectors
                        // rather than stack them.
                        FrameworkElement lnk = (FrameworkElement)FindName(l.Name);
                        if (lnk != null)
                        {
                            linkPanel.Children.Remove(lnk);
                        }

                        lnk = (FrameworkElement)FindName(l.Name + "arrow");
                        if (lnk != null)
                        {
                            linkPanel.Children.Remove(lnk);
                        }

                        linkPanel.Children.Add(l);
                        // EndStart links omit the start chevron, and StartEnd links omit the end
                        // chevron. Every other link type shows both.
                        if (item.LinkType != PlannerItem.LinkTypes.EndStart)
                        {
                            linkPanel.Children.Add(p);
                        }

                        lnk = (FrameworkElement)FindName(l2.Name);
                        if (lnk != null)
                        {
                            linkPanel.Children.Remove(lnk);
                        }

                        lnk = (FrameworkElement)FindName(l2.Name + "arrow");
                        if (lnk != null)
                        {
                            linkPanel.Children.Remove(lnk);
                        }

                        // l2 is added even in the straight cases, where it is a zero-length line
                        // at the origin.
                        linkPanel.Children.Add(l2);
                        if (item.LinkType != PlannerItem.LinkTypes.StartEnd)
                        {
                            linkPanel.Children.Add(p2Arrow);
                        }

                        // Incremented only after a connector is actually drawn. Skipped mutual
                        // links therefore do not use up a name.
                        pos++;
                    }
                }
            }
        }
    }
}
