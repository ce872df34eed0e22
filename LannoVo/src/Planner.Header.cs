/*
 * Builds the header pieces of a planner layout on a Canvas: group header bands, one header cell
 * per position, progress cells that show a percentage bar, and selection cells. Each method works
 * out a left and top offset by adding up the sizes of the positions before it. A size of zero or
 * less falls back to a default column width or row height. One pixel per earlier cell is taken off
 * so that neighbouring borders overlap, and the time axis strip is allowed for. It then builds a
 * Grid or Canvas of the computed size, names it with SetElementName and adds it to the given
 * parent. The vertical flag chooses whether positions run across as columns or down as rows. The
 * first flag chooses the leading placement or a trailing one measured back from the far edge
 * through GetHeightOrDefault or GetWidthOrDefault.
 */
using System.Linq;
using System.Windows;
using System.Windows.Printing;
using System.Windows.Shapes;

namespace LannoVo
{
    public partial class Planner
    {
        /// <summary>
        /// Adds the band for Groups[i]. It first finds firstPositionIndex, the flat index of the
        /// group's first position, and adds up the sizes of all earlier positions to get the band's
        /// offset along the position axis. The band's length is the sum of the group's own position
        /// sizes. When vertical is true the band lies across the top of columns; when false it runs
        /// beside rows.
        /// </summary>
        void AddGroupHeader(bool vertical, bool first, int i, System.Windows.Controls.Canvas parent)
        {
            PlannerGroup group;
            group = Groups[i];

            // For i = 0 both loops below are skipped, so the first group starts at index 0 and at
            // offset 0 along the position axis.
            int firstPositionIndex = 0;
            int count;
            if (DayMapping == DayMapType.MultiDayResource || DayMapping == DayMapType.MultiResourceDay)
            {
                for (count = 0; count < i; count++)
                {
                    // In the multi-day mappings every group is counted as the size of the first
                    // group, so the offset is i * Groups[0].Positions. For example, 3 positions
                    // per group and i = 2 gives firstPositionIndex = 6.
                    firstPositionIndex += Groups[0].Positions;
                }
            }
            else
            {
                // Each group here has its own size, so the sizes are added one by one. For
                // example, groups of 2, 3 and 4 positions with i = 2 give 2 + 3 = 5.
                for (count = 0; count < i; count++)
                {
                    firstPositionIndex += Groups[count].Positions;
                }
            }

            string canvasname = string.Empty;
            double defaultleft = 0;
            double defaulttop = 0;

            // Columns layout: earlier position widths are added into defaultleft, with ColWidth
            // used when a position has no positive Size.
            if (vertical == true)
            {
                int j;
                if (DayMapping == DayMapType.MultiDayResource || DayMapping == DayMapType.MultiResourceDay)
                {
                    for (j = 0; j < firstPositionIndex; j++)
                    {
                        // In the multi-day mappings firstPositionIndex can run past Positions.Count, so the index
                        // wraps with modulo. For example, 4 positions and j = 5 reads
                        // Positions[1].
                        if (Positions[j % Positions.Count].Size > 0)
                            defaultleft += Positions[j % Positions.Count].Size;
                        else
                            defaultleft += ColWidth;
                    }
                }
                else
                {
                    for (j = 0; j < firstPositionIndex; j++)
                    {
                        // Here firstPositionIndex is the sum of earlier group sizes, so Positions must hold at
                        // least that many entries or this throws.
                        if (Positions[j].Size > 0)
                            defaultleft += Positions[j].Size;
                        else
                            defaultleft += ColWidth;
                    }
                }

                // For example, firstPositionIndex = 5 with widths of 100 gives 500 - 5 = 495, so
                // this band's left border sits on the previous band's right border. At i = 0 the
                // index is 0, so the guard does not change the result.
                if (i > 0)
                {
                    //one pixel for each column is added outside
                    defaultleft = defaultleft - firstPositionIndex;
                }

                // The leading band keeps top 0. The trailing band gets a separate name and is
                // pushed to the canvas height minus headerSize, so it lies along the bottom edge.
                if (first == true)
                {
                    canvasname = "divhorheadersecond" + i;
                }
                else
                {
                    canvasname = "divhorheader" + i;
                    defaulttop = GetHeightOrDefault() - headerSize;
                }

                // When TimeAxisPosition is First or None, a TimeAxisSize strip comes before the
                // columns, so the band moves right by that amount.
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.None)
                {
                    defaultleft += TimeAxisSize;
                }

                if (TimeAxisRepeat == true)
                {
                    // With a repeated time axis, one axis strip sits before each position, so every
                    // earlier position shifts this header by one TimeAxisSize.
                    defaultleft += TimeAxisSize * firstPositionIndex;
                }
            }
            else
            {
                // Rows layout: this mirrors the columns branch, adding earlier position heights
                // into defaulttop with RowHeight as the fallback.
                int j;

                if (DayMapping == DayMapType.MultiDayResource || DayMapping == DayMapType.MultiResourceDay)
                {
                    for (j = 0; j < firstPositionIndex; j++)
                    {
                        if (Positions[j % Positions.Count].Size > 0)
                            defaulttop += Positions[j % Positions.Count].Size;
                        else
                            defaulttop += RowHeight;
                    }
                }
                else
                {
                    for (j = 0; j < firstPositionIndex; j++)
                    {
                        if (Positions[j].Size > 0)
                            defaulttop += Positions[j].Size;
                        else
                            defaulttop += RowHeight;
                    }
                }

                if (i > 0)
                {
                    //one pixel for each column is added outside
                    defaulttop = defaulttop - firstPositionIndex;
                }

                // The rotated band turns -90 degrees about its top-left corner, so it is drawn
                // upward from Canvas.Top. Top is moved down by its rotated length. For example, 3
                // positions with cellHeight and RowHeight both 30 give 2*30 - 2 + 30 = 88, which
                // equals the band width 3*30 - 3 + 1 set below, so the band covers the group's
                // rows.
                if (HeaderRotate)
                {
                    defaulttop += ((group.Positions - 1) * cellHeight) - (group.Positions - 1) + RowHeight;
                }

                if (first == true)
                {
                    canvasname = "divhorheadersecond" + i;
                }
                else
                {
                    // The trailing band in rows layout sits against the right edge, at the canvas
                    // width minus headerSize.
                    canvasname = "divhorheader" + i;
                    defaultleft = GetWidthOrDefault() - headerSize;
                }

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.None)
                {
                    defaulttop += TimeAxisSize;
                }
            }


            // A Grid holds the centered text and the border rectangle on top of each other in the
            // same cell.
            System.Windows.Controls.Grid divhorheader = new System.Windows.Controls.Grid();
            SetElementName(divhorheader, canvasname);

            if (vertical == true)
            {

                // Width is built up from zero. In the multi-day mappings every group reads
                // Positions from index 0 onward. This matches the offset loop, which treats each
                // group as a repeat of the first group's size.
                divhorheader.Width = 0;
                for (int j = 0; j < group.Positions; j++)
                {
                    if (DayMapping == DayMapType.MultiDayResource || DayMapping == DayMapType.MultiResourceDay)
                    {
                        if (Positions[j % Positions.Count].Size > 0)
                            divhorheader.Width += Positions[j % Positions.Count].Size;
                        else
                            divhorheader.Width += DefaultCellWidth;
                    }
                    else
                    {
                        // Positions are indexed from firstPositionIndex, the first position of this group in the
                        // flat list.
                        if (Positions[firstPositionIndex + j].Size > 0)
                            divhorheader.Width += Positions[firstPositionIndex + j].Size;
                        else
                            divhorheader.Width += DefaultCellWidth;
                    }
                }

                // One pixel is taken off per position and one is added back. For example, three
                // positions of 100 give 300 - 3 + 1 = 298. The next band starts 297 past this one,
                // so the two borders overlap by one pixel.
                divhorheader.Width = divhorheader.Width - group.Positions + 1;

                if (TimeAxisRepeat == true)
                {
                    // This grows by one axis strip for each position of the group, while the left
                    // offset grows by one strip per earlier position. The two use the same unit.
                    divhorheader.Width += TimeAxisSize * group.Positions;
                }

                divhorheader.Height = HeaderSize;
            }
            else
            {
                // In rows layout the length comes from the fixed cellHeight per row, not from
                // Positions sizes. When rotated, Width and Height swap before the -90 degree turn,
                // so after rotation the long side still runs down the rows.
                if (!HeaderRotate)
                {
                    divhorheader.Width = HeaderSize;
                    divhorheader.Height = (cellHeight * group.Positions) - group.Positions + 1;
                }
                else
                {
                    divhorheader.Width = (cellHeight * group.Positions) - group.Positions + 1;
                    divhorheader.Height = HeaderSize;
                }
            }

            // ZIndex 1 lifts the band above parent children left at the default 0.
            divhorheader.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, 1);
            divhorheader.Background = headerBackBrush;

            // Rotation is applied only in rows layout, matching the swapped size and the top shift
            // computed above.
            if (vertical == false && HeaderRotate == true)
            {
                divhorheader.RenderTransform = new System.Windows.Media.RotateTransform() { Angle = -90 };
            }

            divhorheader.SetValue(System.Windows.Controls.Canvas.LeftProperty, defaultleft);
            divhorheader.SetValue(System.Windows.Controls.Canvas.TopProperty, defaulttop);

            System.Windows.Controls.TextBlock pltext = new System.Windows.Controls.TextBlock();
            pltext.Text = group.Text;
            pltext.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            pltext.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            pltext.Foreground = headerBrush;
            divhorheader.Children.Add(pltext);

            // The border is sized from the Grid's size as set above. It has a transparent fill and
            // ZIndex -1 inside the Grid, so the stroke is drawn behind the text.
            Rectangle rect = new Rectangle();
            rect.Width = divhorheader.Width;
            rect.Height = divhorheader.Height;
            rect.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            rect.Stroke = headerBorderBrush;
            rect.StrokeThickness = 1;
            rect.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, -1);
            divhorheader.Children.Add(rect);

            parent.Children.Add(divhorheader);
        }

        /// <summary>
        /// Adds the header cell for position index i, where i is a flat index across all groups.
        /// The offset comes from the sizes of the i earlier positions. The text is a date or a
        /// position name, depending on DayMapping.
        /// </summary>
        void AddPositionHeader(bool vertical, bool first, int i, System.Windows.Controls.Canvas parent)
        {
            string canvasname = string.Empty;
            double defaultleft = 0;
            double defaulttop = 0;

            if (vertical == true)
            {
                // If groups exist, the group band takes the first header row. This cell moves down
                // by HeaderSize - 1 so the two share one border line.
                if (Groups.Count > 0)
                {
                    //rectangle height properly sized
                    defaulttop += (HeaderSize - 1);
                }

                int j;
                // In the multi-day mappings j wraps with modulo, because i can exceed
                // Positions.Count when the position list is repeated per day.
                for (j = 0; j < i; j++)
                {
                    if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                    {
                        if (Positions[j % Positions.Count].Size > 0)
                            defaultleft += Positions[j % Positions.Count].Size;
                        else
                            defaultleft += ColWidth;
                    }
                    else
                    {
                        if (Positions[j].Size > 0)
                            defaultleft += Positions[j].Size;
                        else
                            defaultleft += ColWidth;
                    }
                }

                //one pixel for each column is added outside
                defaultleft -= i;

                // For the trailing cell the top is assigned rather than added to, so the group
                // offset above is discarded. The top is then measured back from the canvas height
                // by FullHeaderSize.
                if (first == true)
                {
                    canvasname = "divverheadersecond" + i;
                }
                else
                {
                    canvasname = "divverheader" + i;
                    defaulttop = GetHeightOrDefault() - FullHeaderSize;
                    // A visible header item adds one RowHeight. A completion strip placed Last or
                    // None adds completionSize, which keeps this cell clear of the progress strip.
                    if (hasVisibleHeaderItem == true)
                        defaulttop += RowHeight;

                    //compensation
                    if (CompletionPosition == Position.Last || CompletionPosition == Position.None)
                        defaulttop += completionSize;
                }

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.None)
                {
                    defaultleft += TimeAxisSize;
                }

                // With a repeated time axis one strip sits before each earlier position. For
                // example, i = 3 adds 3 * TimeAxisSize.
                if (TimeAxisRepeat == true)
                {
                    defaultleft += TimeAxisSize * i;
                }

            }
            else
            {
                // Rows layout: the group band takes the leftmost header column, so this cell moves
                // right by HeaderSize - 1.
                if (Groups.Count > 0)
                {
                    //rectangle height properly sized
                    defaultleft += (HeaderSize - 1);
                }

                // Rows are spaced by cellHeight less one shared border pixel. For example, i = 3
                // and cellHeight = 30 give top 87.
                if (first == true)
                {
                    canvasname = "divverheadersecond" + i;
                    defaulttop = (i * cellHeight) - i;
                }
                else
                {
                    canvasname = "divverheader" + i;
                    defaulttop = (i * cellHeight) - i;
                    // The trailing cell overwrites the group offset and is measured back from the
                    // canvas width. Here the completion adjustment is completionSize - 1.
                    defaultleft = GetWidthOrDefault() - FullHeaderSize;

                    if (hasVisibleHeaderItem == true)
                        defaultleft += RowHeight;

                    //compensation
                    if (CompletionPosition == Position.None || CompletionPosition == Position.Last)
                        defaultleft += completionSize - 1;
                }

                // A cell rotated -90 degrees about its top-left corner is drawn upward by its
                // width, cellHeight. Adding cellHeight brings it back onto row i.
                if (HeaderRotate)
                {
                    defaulttop += cellHeight;
                }

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.None)
                {
                    defaulttop += TimeAxisSize;
                }
            }

            System.Windows.Controls.Grid divverheader = new System.Windows.Controls.Grid();
            SetElementName(divverheader, canvasname);

            if (vertical == false)
            {
                if (!HeaderRotate)
                {
                    divverheader.Width = HeaderSize;
                    divverheader.Height = cellHeight;
                }
                else
                {
                    divverheader.Width = cellHeight;
                    divverheader.Height = HeaderSize;
                }
            }
            else
            {
                // In columns layout the cell width is the position's own Size, with
                // DefaultCellWidth when Size is zero or less.
                if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                {
                    if (Positions[i % Positions.Count].Size > 0)
                        divverheader.Width = Positions[i % Positions.Count].Size;
                    else
                        divverheader.Width = DefaultCellWidth;
                }
                else
                {
                    if (Positions[i].Size > 0)
                        divverheader.Width = Positions[i].Size;
                    else
                        divverheader.Width = DefaultCellWidth;
                }

                divverheader.Height = HeaderSize;
            }

            divverheader.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, 1);
            divverheader.Background = headerBackBrush;

            if (vertical == false && HeaderRotate == true)
            {
                divverheader.RenderTransform = new System.Windows.Media.RotateTransform() { Angle = -90 };
            }

            divverheader.SetValue(System.Windows.Controls.Canvas.LeftProperty, defaultleft);
            divverheader.SetValue(System.Windows.Controls.Canvas.TopProperty, defaulttop);

            System.Windows.Controls.TextBlock pltext = new System.Windows.Controls.TextBlock();
            // MultiDayResource labels the cell with a date: Day plus i % NumberOfDays days. For
            // example, NumberOfDays 3 and i = 4 show Day + 1. MultiResourceDay cycles through
            // position names. Any other mapping reads Positions[i] directly, so i must be within
            // range.
            if (DayMapping == DayMapType.MultiDayResource)
            {
                pltext.Text = Day.AddDays(i % NumberOfDays).ToString(HeaderDisplayFormat);
            }
            else if (DayMapping == DayMapType.MultiResourceDay)
            {
                pltext.Text = Positions[i % Positions.Count].Name;
            }
            else
            {
                pltext.Text = Positions[i].Name;
            }
            pltext.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            pltext.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            pltext.Foreground = headerBrush;
            divverheader.Children.Add(pltext);

            // The border matches the cell size and sits behind the text at ZIndex -1.
            Rectangle rect = new Rectangle();
            rect.Width = divverheader.Width;
            rect.Height = divverheader.Height;
            rect.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            rect.Stroke = headerBorderBrush;
            rect.StrokeThickness = 1;
            rect.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, -1);
            divverheader.Children.Add(rect);

            parent.Children.Add(divverheader);
        }

        /// <summary>
        /// Adds the progress cell for position i. Its label and bar width come from the percentage
        /// that ReadPackedValue returns for i. It is placed like a position header, but one header
        /// row further in: past the position header and, if groups exist, past the group band too.
        /// </summary>
        void AddProgressCell(bool vertical, bool first, int i, System.Windows.Controls.Canvas parent)
        {
            double defaultleft = 0;
            double defaulttop = 0;

            // Columns layout: top starts below the position header row, and below the group band
            // as well when groups exist. Each step takes HeaderSize - 1 to share a border.
            if (vertical == true)
            {
                defaulttop += (HeaderSize - 1);
                if (Groups.Count > 0)
                {
                    defaulttop += (HeaderSize - 1);
                }

                int j;
                for (j = 0; j < i; j++)
                {
                    if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                    {
                        if (Positions[j % Positions.Count].Size > 0)
                            defaultleft += Positions[j % Positions.Count].Size;
                        else
                            defaultleft += ColWidth;
                    }
                    else
                    {
                        if (Positions[j].Size > 0)
                            defaultleft += Positions[j].Size;
                        else
                            defaultleft += ColWidth;
                    }
                }

                //one pixel for each column is added outside
                defaultleft = defaultleft - i;

                // The trailing cell replaces that top with the canvas height minus FullHeaderSize,
                // plus cellHeight when a header item is visible.
                if (first == false)
                {
                    defaulttop = GetHeightOrDefault() - FullHeaderSize;
                    if (hasVisibleHeaderItem)
                        defaulttop += cellHeight;
                }

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.None)
                {
                    defaultleft += TimeAxisSize;
                }

                if (TimeAxisRepeat == true)
                {
                    defaultleft += TimeAxisSize * i;
                }
            }
            else
            {
                // Rows layout mirrors this on the x axis: past the position header column and the
                // group column.
                defaultleft += (HeaderSize - 1);
                if (Groups.Count > 0)
                {
                    defaultleft += (HeaderSize - 1);
                }

                if (first == true)
                {
                    defaulttop = (i * cellHeight) - i;
                }
                else
                {
                    defaulttop = (i * cellHeight) - i;
                    // The trailing cell keeps its row-based top but is placed back from the right
                    // edge at the canvas width minus FullHeaderSize.
                    defaultleft = GetWidthOrDefault() - FullHeaderSize;
                }

                // As with the position header, a rotated cell is drawn upward from its top-left
                // corner, so it is moved down by its length.
                if (HeaderRotate)
                {
                    defaulttop += cellHeight; // group header compensation
                }

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.None)
                {
                    defaulttop += TimeAxisSize;
                }
            }

            System.Windows.Controls.Grid divcompheader = new System.Windows.Controls.Grid();
            if (vertical == false)
            {
                if (!HeaderRotate)
                {
                    // completionSize is the thickness of the progress strip across the cell
                    // axis.
                    divcompheader.Width = completionSize;
                    divcompheader.Height = cellHeight;
                }
                else
                {
                    divcompheader.Width = cellHeight;
                    divcompheader.Height = completionSize;
                }
            }
            else
            {
                // In columns layout the cell is as wide as its position and completionSize thick.
                if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                {
                    if (Positions[i % Positions.Count].Size > 0)
                        divcompheader.Width = Positions[i % Positions.Count].Size;
                    else
                        divcompheader.Width = DefaultCellWidth;
                }
                else
                {
                    if (Positions[i].Size > 0)
                        divcompheader.Width = Positions[i].Size;
                    else
                        divcompheader.Width = DefaultCellWidth;
                }

                divcompheader.Height = completionSize;
            }

            divcompheader.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, 1);
            divcompheader.Background = headerBackBrush;

            if (vertical == false && HeaderRotate == true)
            {
                divcompheader.RenderTransform = new System.Windows.Media.RotateTransform() { Angle = -90 };
            }

            divcompheader.SetValue(System.Windows.Controls.Canvas.LeftProperty, defaultleft);
            divcompheader.SetValue(System.Windows.Controls.Canvas.TopProperty, defaulttop);

            // The same percent drives the label and both bar widths below.
            int percent = ReadPackedValue(i);

            System.Windows.Controls.TextBlock pltext = new System.Windows.Controls.TextBlock();
            pltext.Text = percent + "%";
            pltext.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            pltext.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            pltext.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            // Layering inside the cell: the text at 2 is drawn over the shine at 1, the bar at 0
            // and the border at -1.
            pltext.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, 2);
            divcompheader.Children.Add(pltext);

            Rectangle completed = new Rectangle();
            completed.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            // The bar is inset by one pixel on the left and scaled over the remaining width. For
            // example, a cell width of 100 and percent 45 give 98 * 45 / 100 = 44.1. Left
            // alignment makes the bar grow from the left edge.
            completed.Width = (divcompheader.Width - 2) * percent / 100;
            completed.Height = divcompheader.Height - 2;
            completed.Margin = new Thickness(1, 0, 0, 0);
            completed.Fill = barBrush;
            completed.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, 0);
            divcompheader.Children.Add(completed);

            // The bar gets a name per index: divcomplete0, divcomplete1 and so on.
            SetElementName(completed, "divcomplete" + i);

            // The shine overlay has the same size as the bar, with a top margin of one pixel.
            Rectangle complrect = new Rectangle();
            complrect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            complrect.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            complrect.Width = (divcompheader.Width - 2) * percent / 100;
            complrect.Height = divcompheader.Height - 2;
            complrect.Margin = new Thickness(1, 1, 0, 0);
            // This vertical gradient is half-transparent white (alpha 125 of 255) over the top 40
            // percent and clear below. Two stops share offset 0.4, so the edge is sharp rather
            // than a fade.
            complrect.Fill = new System.Windows.Media.LinearGradientBrush()
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(0, 1),
                GradientStops = new System.Windows.Media.GradientStopCollection()
                {
                    new System.Windows.Media.GradientStop()
                    {
                        Color = System.Windows.Media.Color.FromArgb(125, 255, 255, 255),
                        Offset = 0
                    },
                    new System.Windows.Media.GradientStop()
                    {
                        Color = System.Windows.Media.Color.FromArgb(125, 255, 255, 255),
                        Offset = 0.4
                    },
                    new System.Windows.Media.GradientStop()
                    {
                        Color = System.Windows.Media.Color.FromArgb(0, 255, 255, 255),
                        Offset = 0.4
                    },
                    new System.Windows.Media.GradientStop()
                    {
                        Color = System.Windows.Media.Color.FromArgb(0, 255, 255, 255),
                        Offset = 1
                    }
                }
            };
            complrect.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, 1);
            divcompheader.Children.Add(complrect);

            SetElementName(complrect, "divrgcomplete" + i);

            // A full-size transparent rectangle draws the cell's border behind everything else in
            // it.
            Rectangle borderRect = new Rectangle();
            borderRect.Width = divcompheader.Width;
            borderRect.Height = divcompheader.Height;
            borderRect.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            borderRect.Stroke = headerBorderBrush;
            borderRect.StrokeThickness = 1;
            borderRect.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, -1);
            divcompheader.Children.Add(borderRect);

            parent.Children.Add(divcompheader);
        }

        /// <summary>
        /// Adds one bordered cell for position i. Its layout follows the selectionMode field, not a
        /// vertical parameter, and it is filled with eventsInHeaderBackground.
        /// </summary>
        void AddSelectionLine(int i, System.Windows.Controls.Canvas parent)
        {
            double defaultleft = 0;
            double defaulttop = 0;
            string canvasname = string.Empty;

            // Columns mode gives names such as divcol2divrow. The left offset follows the same
            // column sum, border overlap and time axis shifts as the other columns-layout
            // elements.
            if (selectionMode == SelectionMode.Vertical)
            {
                canvasname = "divcol" + i + "divrow";

                int j;
                for (j = 0; j < i; j++)
                {
                    if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                    {
                        if (Positions[j % Positions.Count].Size > 0)
                            defaultleft += Positions[j % Positions.Count].Size;
                        else
                            defaultleft += ColWidth;
                    }
                    else
                    {
                        if (Positions[j].Size > 0)
                            defaultleft += Positions[j].Size;
                        else
                            defaultleft += ColWidth;
                    }
                }

                //one pixel for each column is added outside
                defaultleft -= i;

                // After the cellHeight taken off below, First or None gives a top of
                // FullHeaderSize - cellHeight. For example, 90 and 30 give 60, the last header
                // row. Last gives the canvas height minus FullHeaderSize. Any other value leaves
                // the top at -cellHeight.
                if (HeaderPosition == Position.First || HeaderPosition == Position.None)
                {
                    defaulttop += FullHeaderSize;
                }
                else if (HeaderPosition == Position.Last)
                {
                    defaulttop = GetHeightOrDefault() - FullHeaderSize + cellHeight;
                }
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.None)
                {
                    defaultleft += TimeAxisSize;
                }
                if (TimeAxisRepeat == true)
                {
                    defaultleft += TimeAxisSize * i;
                }

                defaulttop -= cellHeight;
            }
            else
            {
                // Rows mode uses the shared row spacing, for example divrow3 at 3 * cellHeight -
                // 3. It moves right to FullHeaderSize - ColWidth only when the header comes first
                // or has no position. A repeated time axis is not added here.
                canvasname = "divrow" + i;
                defaulttop = (i * cellHeight) - i;

                if (HeaderPosition == Position.First || HeaderPosition == Position.None)
                {
                    defaultleft += FullHeaderSize - ColWidth;
                }
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.None)
                {
                    defaulttop += TimeAxisSize;
                }
            }

            // DefaultCellWidth is kept unless the position has a positive Size. The cell takes
            // this width in both modes, while its height is always cellHeight.
            double colwidth = DefaultCellWidth;

            if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
            {
                if (Positions[i % Positions.Count].Size > 0)
                    colwidth = Positions[i % Positions.Count].Size;
            }
            else
            {
                if (Positions[i].Size > 0)
                    colwidth = Positions[i].Size;
            }

            // ZIndex -1 places the cell behind parent children at 0 or above.
            System.Windows.Controls.Canvas divcol = new System.Windows.Controls.Canvas();
            SetElementName(divcol, canvasname);
            divcol.Width = colwidth;
            divcol.Height = cellHeight;
            divcol.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, -1);
            divcol.Background = eventsInHeaderBackground;

            divcol.SetValue(System.Windows.Controls.Canvas.LeftProperty, defaultleft);
            divcol.SetValue(System.Windows.Controls.Canvas.TopProperty, defaulttop);

            // The inner border rectangle is named from the cell, for example rectangledivrow3. Its
            // transparent fill leaves the cell background showing through.
            Rectangle rect = new Rectangle();
            SetElementName(rect, "rectangle" + canvasname);
            rect.Width = colwidth;
            rect.Height = cellHeight;
            rect.Stroke = borderBrush;
            rect.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            rect.StrokeThickness = 1;
            rect.SetValue(System.Windows.Controls.Canvas.ZIndexProperty, 0);
            divcol.Children.Add(rect);

            parent.Children.Add(divcol);
        }
    }
}
