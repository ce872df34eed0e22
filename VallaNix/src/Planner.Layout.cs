/*
 * Lays out the Planner's visuals in code and handles item deletion. DrawGrid drives the layout: it
 * calls DrawHeader and DrawTimeAxis, then sizes two scroll bars, a clipped viewport canvas and one
 * Grid per cell, all placed by absolute Canvas coordinates. The methods share the layout fields
 * (_rowHeight, _colWidth, _rowCount, _colCount) and the Mode, HeaderPosition and TimeAxisPosition
 * settings. These settings decide whether time runs down rows (Vertical) or across columns
 * (Horizontal), and which edges carry header and axis strips. Adjacent rows and columns overlap by
 * one pixel throughout. Event hooks let handlers override cell text, backgrounds and time-axis
 * values.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;

namespace VallaNix
{
    /// <summary>
    /// A complete scheduling component to visualize appointments and resource bookings.
    /// </summary>
    public partial class Planner : Canvas, IPlanner 
    {
        /// <summary>
        /// Deletion goes ahead only when AutoInsDel is on and the item is not ReadOnly; otherwise
        /// the method returns without effect. OnItemDeleted handlers receive AllowWithConfirmation
        /// as the proposed answer. They may return NotAllowed to veto the deletion. Any value other
        /// than NotAllowed or AllowWithConfirmation deletes without the confirmation box.
        /// </summary>
        private void DeleteItem(PlannerItem plannerItem)
        {
            if (AutoInsDel && !plannerItem.ReadOnly)
            {
                AllowType _allow = OnItemDeleted(new PlannerItemAllowEventArgs(plannerItem, AllowType.AllowWithConfirmation));
                if (_allow != AllowType.NotAllowed)
                {
                    bool doDelete = true;
                    if (_allow == AllowType.AllowWithConfirmation)
                        doDelete = ShowMessageBox(MsgConfirmDelete);

                    if (doDelete)
                    {
                        // The data source is asked to delete only items flagged DBItem, and only
                        // when Databinding is set. Other items only leave the planner's Items
                        // list.
                        if (Databinding != null && plannerItem.DBItem)
                            Databinding.Delete(plannerItem);

                        DeleteAnimation(plannerItem);
                        Items.Remove(plannerItem);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the layout in a fixed order: header and time axis, vertical and horizontal
        /// scroll bars, the clipped cell viewport, every cell, then a focus element. Cells must
        /// come after the "ViewPort" canvas is added, because DrawCell finds its container by name
        /// and adds nothing when the lookup fails. A scroll bar joins Children only when its
        /// Maximum is positive. ScrollBarVertical and ScrollBarHorizontal record that choice for
        /// the later sizing and clip.
        /// </summary>
        private void DrawGrid()
        {
             DrawHeader();
             DrawTimeAxis();

            //Scroll Bar vertical
            ScrollBar scV = new ScrollBar();
            SetNameProperty(scV, "PlannerScrollBarVertical");
            scV.Orientation = Orientation.Vertical;
            scV.Scroll += new ScrollEventHandler(scV_Scroll);
            scV.Width = ScrollBarSize;
            // The bar starts as tall as the planner. The branches below shorten it by the header
            // or time-axis strips at either end, and move its top below the first strip.
            scV.Height = this.GetHeight();
                        
            //Set the position on mode horizontal
            if (Mode == SelectionMode.Horizontal)
            {
                // In Horizontal mode the header runs down a side. The bar therefore sits at the
                // right edge, just left of the header strip when the header is at Last or Both.
                if (HeaderPosition == Position.Both)
                    scV.SetValue(Canvas.LeftProperty, GetWidth() - FullHeaderSize - scV.Width);
                else if (HeaderPosition == Position.First)
                    scV.SetValue(Canvas.LeftProperty, GetWidth() - scV.Width);
                else if (HeaderPosition == Position.Last)
                    scV.SetValue(Canvas.LeftProperty, GetWidth() - FullHeaderSize - scV.Width);
                else
                    scV.SetValue(Canvas.LeftProperty, GetWidth() - scV.Width);

                // Here the time axis takes the top and/or bottom strip. For example, GetHeight
                // 400, TimeAxisSize 30 and Position.Both give top 30 and height 340.
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    scV.SetValue(Canvas.TopProperty, TimeAxisSize);
                    scV.Height -= TimeAxisSize; 

                    if (TimeAxisPosition == Position.Both)
                        scV.Height -= TimeAxisSize;
                }
                else if (TimeAxisPosition == Position.Last)
                    scV.Height -= TimeAxisSize;
            }
            else
            {
                // In Vertical mode the roles swap: time-axis columns sit at the sides, and header
                // strips at the top and bottom.
                if (TimeAxisPosition == Position.Both)
                    scV.SetValue(Canvas.LeftProperty, GetWidth() - TimeAxisSize - scV.Width);
                else if (TimeAxisPosition == Position.First)
                    scV.SetValue(Canvas.LeftProperty, GetWidth() - scV.Width);
                else if (TimeAxisPosition == Position.Last)
                    scV.SetValue(Canvas.LeftProperty, GetWidth() - TimeAxisSize - scV.Width);
                else
                    scV.SetValue(Canvas.LeftProperty, GetWidth() - scV.Width);

                // With Position.Both, GetHeight 400 and FullHeaderSize 60, the bar gets top 60 and
                // height 280. One _rowHeight is then added back when _inHeaderEvents is set, and
                // _completionSize when CompletionPosition is First.
                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    scV.SetValue(Canvas.TopProperty, FullHeaderSize);
                    scV.Height -= FullHeaderSize;

                    if (HeaderPosition == Position.Both)
                    {
                        scV.Height -= FullHeaderSize;

                        if (_inHeaderEvents)
                            scV.Height += _rowHeight;

                        if (CompletionPosition == Position.First)
                            scV.Height += _completionSize;
                    }
                }
                else if (HeaderPosition == Position.Last)
                {
                    scV.Height -= FullHeaderSize;

                    if (_inHeaderEvents)
                        scV.Height += _rowHeight;
                }
            }

            // ViewportSize is the full control height, not the shortened bar height, and it sets
            // the thumb's share of the track.
            scV.ViewportSize = this.GetHeight();
            // The range is the total row height minus the visible bar height, less one pixel per
            // row boundary because rows overlap. For example, 20 rows of 25 with a 300-high bar
            // give 500 - 300 - 19 = 181. Zero or less means all rows fit.
            scV.Maximum = _rowHeight * _rowCount - scV.Height - (_rowCount - 1);
            scV.Minimum = 0;
            // A page step moves one row, which is _rowHeight - 1 because of the overlap; a small
            // step moves one pixel.
            scV.LargeChange = _rowHeight - 1;
            scV.SmallChange = 1;
            scV.SetValue(Panel.ZIndexProperty, 1);

            // The bar is shown and flagged only when there is something to scroll. The flag feeds
            // the horizontal bar sizing and the viewport clip below.
            if (scV.Maximum > 0)
            {
                ScrollBarVertical = true;
                this.Children.Add(scV);
            }
            else
                ScrollBarVertical = false;

            //Scroll Bar horizontal
            ScrollBar scH = new ScrollBar();
            SetNameProperty(scH, "PlannerScrollBarHorizontal");
            scH.Orientation = Orientation.Horizontal;
            scH.Scroll += new ScrollEventHandler(scH_Scroll);
            // The bar starts as wide as the planner and is narrowed by the side strips, mirroring
            // the vertical bar.
            scH.Width = GetWidth();
            scH.Height = ScrollBarSize;

            double top = 0;
            double left = 0;

            //Set the position on mode horizontal
            if (Mode == SelectionMode.Horizontal)
            {
                // In Horizontal mode the bar sits at the bottom, above a bottom time-axis strip,
                // and starts past a leading header strip.
                if (TimeAxisPosition == Position.Both)
                    top = GetHeight() - TimeAxisSize - scH.Height;
                else if (TimeAxisPosition == Position.First)
                    top = GetHeight() - scH.Height;
                else if (TimeAxisPosition == Position.Last)
                    top = GetHeight() - TimeAxisSize - scH.Height;
                else
                    top = GetHeight() - scH.Height;

                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    left = FullHeaderSize;
                        scH.Width -= FullHeaderSize;

                        if (HeaderPosition == Position.Both)
                            scH.Width -= FullHeaderSize;
                    }
                else if (HeaderPosition == Position.Last)
                        scH.Width -= FullHeaderSize;
                }
            else
                {
                // In Vertical mode the bar sits above the bottom header strip. For example,
                // GetHeight 400, FullHeaderSize 60, ScrollBarSize 18 and Position.Both, with no
                // in-header events and no completion, give top = 400 - 60 - 18 + 2 = 324.
                if (HeaderPosition == Position.Both)
                {
                    top = GetHeight() - FullHeaderSize - scH.Height;

                    if (_inHeaderEvents)
                        top += _rowHeight;

                    top += 2;

                    if (CompletionPosition == Position.First)
                        top += _completionSize;
                }
                else if (HeaderPosition == Position.First)
                    top = GetHeight() - scH.Height;
                else if (HeaderPosition == Position.Last)
                {
                    top = GetHeight() - FullHeaderSize - scH.Height;

                    if (_inHeaderEvents)
                        top += _rowHeight;
                }
                else
                    top = GetHeight() - scH.Height;
                
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    left = TimeAxisSize;
                        scH.Width -= TimeAxisSize;

                        if (TimeAxisPosition == Position.Both)
                            scH.Width -= TimeAxisSize;
                    }
                    else if (TimeAxisPosition == Position.Last)
                        scH.Width -= TimeAxisSize;
                }
            scH.SetValue(Canvas.TopProperty, top);
            scH.SetValue(Canvas.LeftProperty, left);

            scH.ViewportSize = this.GetWidth();
            // In Horizontal mode the content width is the column total. In Vertical mode it is the
            // sum of the position widths, using _colWidth where Size is zero or less. That sum is
            // repeated NumberOfDays times for the multi-day mappings. Each repeated time axis
            // after the first position adds TimeAxisSize.
            if (this.Mode == SelectionMode.Horizontal)
                scH.Maximum = this.ColWidth * _colCount;
            else
            {
                foreach (PlannerPosition pp in Positions)
                {
                    if (pp.Size > 0)
                    {
                        if (DayMapping == DayMapType.MultiDayResource || DayMapping == DayMapType.MultiResourceDay)
                            scH.Maximum += pp.Size * NumberOfDays;
                        else
                            scH.Maximum += pp.Size;
                    }
                    else
                    {
                        if (DayMapping == DayMapType.MultiDayResource || DayMapping == DayMapType.MultiResourceDay)
                            scH.Maximum += _colWidth * NumberOfDays;
                        else
                            scH.Maximum += _colWidth;
                    }

                    // Only positions after the first get a repeated axis, matching the axes
                    // DrawCell inserts for columns above zero.
                    if (TimeAxisRepeat && Positions.IndexOf(pp) > 0)
                        scH.Maximum += TimeAxisSize;
                }
            }

            // The visible width and one pixel per column boundary are subtracted, as for rows. For
            // example, Horizontal mode with 10 columns of 100 and a 600-wide bar gives 1000 - 600
            // - 9 = 391.
            scH.Maximum -= (scH.Width + (_colCount - 1));
            scH.Minimum = 0;
            scH.LargeChange = this.ColWidth - 1D;
            scH.SmallChange = 1D;
            scH.SetValue(Panel.ZIndexProperty, 1);

            if (scH.Maximum > 0)
                {
                ScrollBarHorizontal = true;
                this.Children.Add(scH);
                }
            else
                ScrollBarHorizontal = false;

            // When both bars show, each one covers a ScrollBarSize strip of the other's content,
            // so both ranges grow by that much.
            if (ScrollBarHorizontal && ScrollBarVertical)
            {
                scH.Maximum += ScrollBarSize;
                scV.Maximum += ScrollBarSize;
            }

            // Each bar is shortened by the other's thickness so they do not overlap at the
            // bottom-right corner; the length is clamped at zero.
            if (ScrollBarVertical)
            {
                if (scH.Width >= ScrollBarSize)
                    scH.Width -= ScrollBarSize;
                else
                    scH.Width = 0;
            }

            if (ScrollBarHorizontal)
            {
                if (scV.Height >= ScrollBarSize)
                    scV.Height -= ScrollBarSize;
                else
                    scV.Height = 0;
            }

            // The cell viewport is a canvas clipped to the area left after removing the scroll
            // bars, the time-axis strips and the header strips. Cells outside that rectangle are
            // not drawn.
            Canvas ViewPort = new Canvas();
            SetNameProperty(ViewPort, "ViewPort");
            RectangleGeometry vpRect = new RectangleGeometry();
            double vpTop = 0;
            double vpLeft = 0;
            double vpWidth = GetWidth();
            double vpHeight = GetHeight();

            if (ScrollBarHorizontal)
            {
                if (vpHeight >= ScrollBarSize)
                    vpHeight -= ScrollBarSize;
                else
                    vpHeight = 0;
            }

            if (ScrollBarVertical)
            {
                if (vpWidth >= ScrollBarSize)
                    vpWidth -= ScrollBarSize;
                else
                    vpWidth = 0;
            }


            // In Vertical mode the top edge comes from the vertical bar's Canvas.Top. That value
            // is NaN, treated as 0, when no top header strip moved the bar.
            if (Mode == SelectionMode.Vertical)
            {
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                    vpLeft = TimeAxisSize;

                if (TimeAxisPosition == Position.Last || TimeAxisPosition == Position.Both)
                    vpWidth -= TimeAxisSize;

                double scVTop = (double)scV.GetValue(Canvas.TopProperty);
                vpTop = double.IsNaN(scVTop) ? 0 : scVTop;
            }
            else
            {
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                    vpTop = TimeAxisSize;

                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                    vpLeft = FullHeaderSize;

                if (HeaderPosition == Position.Last || HeaderPosition == Position.Both)
                    vpWidth -= FullHeaderSize;

                if (TimeAxisPosition == Position.Last || TimeAxisPosition == Position.Both)
                    vpHeight -= TimeAxisSize;
            }

            // vpWidth and vpHeight were measured from the control's origin, so the offsets are
            // subtracted to get the clip size. For example, with the header at First only, 400 -
            // 18 - 60 = 322.
            vpHeight -= vpTop;

            if (vpHeight < 0)
                vpHeight = 0;

            vpWidth -= vpLeft;

            if (vpWidth < 0)
                vpWidth = 0;

            vpRect.Rect = new Rect(vpLeft, vpTop, vpWidth, vpHeight);
            ViewPort.Clip = vpRect;

            // Cells and repeated time-axis cells go into this inner canvas. It is ViewPort's first
            // child, which DrawCell reaches as Children[0].
            Canvas vp = new Canvas();
            vp.Width = ViewPort.Width;
            vp.Height = ViewPort.Height;
            ViewPort.Children.Add(vp);
            this.Children.Add(ViewPort);

            SetDemoMsg();

            // Every row and column pair gets one cell, so R rows and C columns create R * C Grids.
            for (int r = 0; r < _rowCount; r++)
                {
                for (int c = 0; c < _colCount; c++)
                        DrawCell(c, r);
                }

            // A content-less tab stop named FOCUS gives the planner a focusable element; its focus
            // events run Planner_GotFocus and Planner_LostFocus.
            ContentControl fc = new ContentControl();
            SetNameProperty(fc , "FOCUS");
            fc.IsTabStop = true;
            this.Children.Add(fc);
            fc.LostFocus += new RoutedEventHandler(Planner_LostFocus);
            fc.GotFocus += new RoutedEventHandler(Planner_GotFocus);
        }

        /// <summary>
        /// Builds one Vertical-mode time-axis label for a row and adds it to container.
        /// Position.Last places it at the right edge. Position.First with Col above zero places a
        /// repeated axis just left of cell column Col, one pixel narrower. Example: TimeAxisSize
        /// 50, Col 2 and positions 100 and 80 wide give left 100 - 1 + 180 = 279 and width 49. That
        /// ends at 328, where DrawCell starts column 2 when the main axis is at First.
        /// </summary>
        private void DrawTimeAxisCell(Position position, int Row, int Col, Canvas container)
                {
            string name = "TIMEAXISF" + Row.ToString();

            // Rows overlap by one pixel, as in DrawCell; for example, _rowHeight 20 and Row 3 give
            // top 57.
            double top = (Row * _rowHeight) - (Row);
            double left = 0;
            // The row's time and its label both pass through OnGetTimeAxisTime and
            // OnGetTimeAxisText, so handlers can replace the computed time and the DisplayFormat
            // text.
            DateTime timeStamp = OnGetTimeAxisTime(new TimeAxisTimeEventArgs(Row, -1, PosToTimeStamp(Row + 1, 0, null, false) ));
            string text = OnGetTimeAxisText(new TimeAxisTextEventArgs(Row, -1, timeStamp.ToString(this.DisplayFormat)));
            double size = TimeAxisSize;
            if (position == Position.Last)
            {
                name = "TIMEAXISL" + Row.ToString();
                left = GetWidth() - TimeAxisSize;
            }
            else
                if (Col > 0)
                {
                    name = "TIMEAXISF" + Row.ToString() + "C" + Col.ToString();
                    left += TimeAxisSize * Col;
                    left -= (Col - 1);

                    for (int i = 0; i < Col; i++)
                    {
                        if (this.Positions[i].Size > 0)
                            left += Positions[i].Size;
                        else
                            left += ColWidth;
                    }
                    size -= 1;
                }

            if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                top += FullHeaderSize;

            Grid cell = new Grid();
            SetNameProperty(cell, name);


            // RotateTransform turns the cell about its top-left corner, so -90 degrees swings it
            // up above its origin. Moving top down one _rowHeight puts it back on its row. Width
            // and height are swapped to fit after rotation.
            if (TimeAxisRotate)
                {
                top += _rowHeight;
                cell.Width = _rowHeight;
                cell.Height = size;
                cell.RenderTransform = new RotateTransform(-90);
                }
                else
                {
                cell.Width = size;
                cell.Height = _rowHeight;
            }

            cell.SetValue(Panel.ZIndexProperty, 1);

            // Colours follow a precedence. First comes the interval containing DateTime.Now when
            // _showCurrent is on. Next come rows where FindItemAtBegin finds an item, then the
            // plain axis brushes. The text colour below repeats the same test.
            if ((_showCurrent) && ( timeStamp <= DateTime.Now) && (DateTime.Now < (timeStamp.Add(this.Interval))))
                cell.Background = _currentBackBrush;
            else if (FindItemAtBegin(Row) != null)
                cell.Background = _occupiedBackBrush;
            else
                cell.Background = _timeAxisBackBrush;

            cell.SetValue(Canvas.LeftProperty, left);
            cell.SetValue(Canvas.TopProperty, top);

            TextBlock txt = new TextBlock();
            txt.Text = text;
            txt.VerticalAlignment = VerticalAlignment.Center;
            txt.HorizontalAlignment = HorizontalAlignment.Center;

            if ((_showCurrent) && (timeStamp <= DateTime.Now) && (DateTime.Now < (timeStamp.Add(this.Interval))))
                txt.Foreground = _currentBrush;
            else if (FindItemAtBegin(Row) != null)
                txt.Foreground = _occupiedBrush;
            else
                txt.Foreground = _timeAxisBrush;

            cell.Children.Add(txt);

            // A one-pixel separator runs along the row edge; rows after the first draw it 5 pixels
            // shorter.
            Rectangle rec = new Rectangle();
            if (TimeAxisRotate)
            {
                rec.Width = 1;
                if (Row != 0)
                    rec.Height = cell.Height - 5;
                else
                    rec.Height = cell.Height;

                rec.VerticalAlignment = VerticalAlignment.Bottom;
                rec.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else
            {
                rec.Height = 1;
                if (Row != 0)
                    rec.Width = cell.Width - 5;
                else
                    rec.Width = cell.Width;

                rec.VerticalAlignment = VerticalAlignment.Top;
                rec.HorizontalAlignment = HorizontalAlignment.Left;
            }
            rec.Fill = _timeAxisBorderBrush;
            rec.SetValue(Panel.ZIndexProperty, 2);
            cell.Children.Add(rec);

            container.Children.Add(cell);
        }

        /// <summary>
        /// Horizontal-mode twin of DrawTimeAxisCell: one cell per column, along the top edge or,
        /// for Position.Last, the bottom edge.
        /// </summary>
        private void DrawTimeAxisCellH(Position position, int Row, int Col, Canvas container)
        {
            string name = "TIMEAXISF" + Col.ToString();
            double left  = (Col * _colWidth) - (Col);
            double top = 0;
            DateTime timeStamp = OnGetTimeAxisTime(new TimeAxisTimeEventArgs(Col, -1, PosToTimeStamp(Col + 1, -1, null, false)));
            string text = OnGetTimeAxisText(new TimeAxisTextEventArgs(Col, -1, timeStamp.ToString(this.DisplayFormat)));
            double size = TimeAxisSize;

            if (position == Position.Last)
            {
                name = "TIMEAXISL" + Col.ToString();
                top = GetHeight() - size;
            }
            else
                if (Row > 0)
                {
                    name = "TIMEAXISF" + Row.ToString() + "C" + Col.ToString();
                    // A Row above zero stacks a repeated axis below the preceding positions, using
                    // the arithmetic of DrawTimeAxisCell with top in place of left.
                    top += size * Row;
                    top -= Row - 1;

                    for (int i = 0; i < Row; i++)
                    {
                        if (this.Positions[i].Size > 0)
                            top += Positions[i].Size;
                        else
                            top += ColWidth;
                    }
                    size -= 1;
                }

            if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                left += FullHeaderSize;

            Grid cell = new Grid();
            SetNameProperty(cell, name);
            cell.Width = _colWidth;
            cell.Height = size;
            // Unlike the Vertical-mode label, this cell sits at z-index -1, and its separator is
            // always a vertical line at the left edge.
            cell.SetValue(Panel.ZIndexProperty, -1);
            if ((_showCurrent) && (timeStamp <= DateTime.Now) && (DateTime.Now < (timeStamp.Add(this.Interval))))
                cell.Background = _currentBackBrush;
            else if (FindItemAtBegin(Col) != null)
                cell.Background = _occupiedBackBrush;
            else
                cell.Background = _timeAxisBackBrush;

            cell.SetValue(Canvas.LeftProperty, left);
            cell.SetValue(Canvas.TopProperty, top);

            TextBlock txt = new TextBlock();
            txt.Text = text;
            txt.VerticalAlignment = VerticalAlignment.Center;
            txt.HorizontalAlignment = HorizontalAlignment.Center;

            if ((_showCurrent) && (timeStamp <= DateTime.Now) && (DateTime.Now < (timeStamp.Add(this.Interval))))
                txt.Foreground = _currentBrush;
            else if (FindItemAtBegin(Col) != null)
                txt.Foreground = _occupiedBrush;
            else
                txt.Foreground = _timeAxisBrush;

            cell.Children.Add(txt);

            Rectangle rec = new Rectangle();
                if (Col != 0)
                rec.Height = cell.Height - 5;
                else
                rec.Height = cell.Height;

            rec.Width = 1;
                rec.VerticalAlignment = VerticalAlignment.Top;
                rec.HorizontalAlignment = HorizontalAlignment.Left;
            rec.Fill = _timeAxisBorderBrush;
                rec.SetValue(Panel.ZIndexProperty, 2);
                cell.Children.Add(rec);

            container.Children.Add(cell);
        }

        /// <summary>
        /// Creates the TimeAxisVP canvas, clips it to the span between the header strips, and fills
        /// its inner canvas with the First and/or Last axis cells. There is one cell per row in
        /// Vertical mode and one per column in Horizontal mode; DrawCell draws the repeated axes.
        /// DrawGrid calls this before it sets ScrollBarHorizontal and ScrollBarVertical, so the
        /// flags read here hold their values from before that call.
        /// </summary>
        private void DrawTimeAxis()
        { 
            Canvas ViewPort = new Canvas();
            SetNameProperty(ViewPort, "TimeAxisVP");
            ViewPort.SetValue(Panel.ZIndexProperty, 1);
            Canvas containerTimeAxis = new Canvas();
            ViewPort.Children.Add(containerTimeAxis);
            this.Children.Add(ViewPort);

            if (_mode == SelectionMode.Vertical)
            {
                double top = 0;
                double height = GetHeight();
                if (ScrollBarHorizontal)
                    height -= 20;

                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    top = FullHeaderSize;
                    height -= FullHeaderSize;

                    if (HeaderPosition == Position.Both)
                    {
                        height -= FullHeaderSize;

                        if (_inHeaderEvents)
                            height += _rowHeight;
                    }

                    if (HeaderPosition == Position.Both && CompletionPosition == Position.First)
                        height += _completionSize;
                }
                else if (HeaderPosition == Position.Last)
                {
                    height -= FullHeaderSize;

                    if (_inHeaderEvents)
                        height += _rowHeight;
                }

                if (height < 0)
                    height = 0;

                RectangleGeometry timeAxisVPRect = new RectangleGeometry();

                // The clip is wider than the control, so only its vertical extent limits what
                // shows. For example, GetHeight 400 and a First header of 60 give a clip from y 60
                // with height 340, or 320 when the horizontal bar flag is set.
                timeAxisVPRect.Rect = new Rect(0, top, GetWidth() + TimeAxisSize + 20, height);
                ViewPort.Clip = timeAxisVPRect;

                containerTimeAxis.Width = ViewPort.Width;
                containerTimeAxis.Height = ViewPort.Height;

                for (int c = 0; c < _rowCount; c++)
                {
                    if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                        DrawTimeAxisCell(Position.First, c, 0, containerTimeAxis);

                    if (TimeAxisPosition == Position.Last || TimeAxisPosition == Position.Both)
                        DrawTimeAxisCell(Position.Last, c, 0, containerTimeAxis);
                }
            }
            else
            {
                double left = 0;
                double width = this.GetWidth();

                if (ScrollBarVertical)
                    width -= 20;

                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    left = FullHeaderSize;
                    width -= FullHeaderSize;

                    if (HeaderPosition == Position.Both)
                        width -= FullHeaderSize;
                }
                else if (HeaderPosition == Position.Last)
                    width -= FullHeaderSize;

                if (width < 0)
                    width = 0;

                RectangleGeometry timeAxisVPRect = new RectangleGeometry();
                // Horizontal mode mirrors this: the clip spans the width between header strips and
                // is taller than the control.
                timeAxisVPRect.Rect = new Rect(left, 0, width, this.GetHeight() + TimeAxisSize + 20);
                ViewPort.Clip = timeAxisVPRect;

                containerTimeAxis.Width = ViewPort.Width;
                containerTimeAxis.Height = ViewPort.Height;

                for (int c = 0; c < _colCount; c++)
                {
                    if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                        DrawTimeAxisCellH(Position.First, 0, c, containerTimeAxis);

                    if (TimeAxisPosition == Position.Last || TimeAxisPosition == Position.Both)
                        DrawTimeAxisCellH(Position.Last, 0, c, containerTimeAxis);
                }
            }
        }

        /// <summary>
        /// Creates the Grid for one cell, colours it, and adds it to the inner canvas of the
        /// ViewPort found by this.Name + "ViewPort". When that lookup fails, the cell is built but
        /// never added. In Vertical mode Col indexes positions and Row indexes time slots;
        /// Horizontal mode swaps them for the timestamp and the striping.
        /// </summary>
        private void DrawCell(int Col, int Row)
        {
            double top = (Row * _rowHeight) - (Row);
            double left = Col * _colWidth - Col;
            string name = "CELL" + Col.ToString() + "X" + Row.ToString();
            DateTime timeStamp;
            int r;
            int c;

            if (Mode == SelectionMode.Vertical)
            {
                left = 0;
                // The Vertical-mode left edge is the sum of the widths of all earlier columns,
                // minus one pixel per boundary. With the multi-day mappings the columns repeat the
                // positions list once per day, so the index wraps: with 3 positions, column 4 uses
                // Positions[1].
                for (c = 0; c < Col; c++)
                {
                    if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                    {
                        if (this.Positions[(c % this.Positions.Count)].Size > 0)
                            left += this.Positions[(c % this.Positions.Count)].Size;
                        else
                            left += _colWidth;
                    }
                    else
                        if (this.Positions[c].Size > 0)
                            left += this.Positions[c].Size;
                        else
                            left += _colWidth;
                }
                left -= Col;

                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                    top += FullHeaderSize;

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                    left += TimeAxisSize;

                // Each earlier repeated time axis pushes the cell right by TimeAxisSize, matching
                // the offset DrawTimeAxisCell uses.
                if (TimeAxisRepeat)
                    left += TimeAxisSize * Col;

                timeStamp = PosToTimeStamp(Row, Col, null, false);
                r = Row;
            }
            else
            {
                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                    left += FullHeaderSize;

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                    top += TimeAxisSize;

                // Horizontal mode passes Col first so the time slot follows the column, and r
                // takes the column index so striping alternates across columns.
                timeStamp = PosToTimeStamp(Col, Row, null, false);
                r = Col;
            }

            // Only Vertical mode uses per-position widths; a Size of zero or less falls back to
            // _colWidth.
            double colWidth = _colWidth;

            if (Mode == SelectionMode.Vertical)
            {
                if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                {
                    if (this.Positions[(Col % this.Positions.Count)].Size > 0)
                        colWidth = this.Positions[(Col % this.Positions.Count)].Size;
                }
                else
                    if (this.Positions[Col].Size > 0)
                        colWidth = this.Positions[Col].Size;
            }

            Grid cell = new Grid();
            SetNameProperty(cell, name);
            cell.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(c_MouseLeftButtonDown);
            cell.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(c_MouseLeftButtonUp);
            cell.MouseMove += new MouseEventHandler(c_MouseMove);
            cell.Width = colWidth;
            cell.Height = _rowHeight;
            cell.SetValue(Panel.ZIndexProperty, -1);
            cell.Background = this.Background;

            // The active window runs from ActiveStartTime to ActiveEndTime on the cell's own date,
            // both shifted back one Interval. For example, with Interval 30 minutes and 08:00 to
            // 17:00, a 07:30 slot is active. A 07:00 slot and a 16:30 slot are inactive.
            if ((timeStamp < new DateTime(timeStamp.Year, timeStamp.Month, timeStamp.Day, this.ActiveStartTime.Hour, this.ActiveStartTime.Minute, this.ActiveStartTime.Second, this.ActiveStartTime.Millisecond).Add(-this.Interval)) ||
                (timeStamp >= new DateTime(timeStamp.Year, timeStamp.Month, timeStamp.Day, this.ActiveEndTime.Hour, this.ActiveEndTime.Minute, this.ActiveEndTime.Second, this.ActiveEndTime.Millisecond).Add(-this.Interval)))
            {
                // Odd time-slot indices use the secondary brush. A null brush keeps the earlier
                // value, which starts as the planner's Background.
                if (r % 2 != 0)
                {
                    if (this.InactiveRowSecondaryBrush != null)
                        cell.Background = this.InactiveRowSecondaryBrush;
                }
                else
                    if (this.InactiveRowBrush != null)
                        cell.Background = this.InactiveRowBrush;
            }
            else
                if (r % 2 != 0)
                {
                    if (this.ActiveRowSecondaryBrush != null)
                        cell.Background = this.ActiveRowSecondaryBrush;
            }
            else
                    if (this.ActiveRowBrush != null)
                        cell.Background = this.ActiveRowBrush;

            // OnGetCellBackground handlers receive the chosen brush and have the final say.
            cell.Background = OnGetCellBackground(new CellBackgroundEventArgs(Row, Col, cell.Background));

            cell.SetValue(Canvas.LeftProperty, left);
            cell.SetValue(Canvas.TopProperty, top);

            // The border is a 1-pixel stroke over a transparent fill, so the background shows
            // through. With the one-pixel overlap, neighbouring borders coincide.
            Rectangle rec = new Rectangle();
            SetNameProperty(rec, "Rectangle" + name);
            rec.Width = colWidth;
            rec.Height = _rowHeight;
            rec.Stroke = _borderBrush;
            rec.Fill = new SolidColorBrush(Colors.Transparent);
            rec.StrokeThickness = 1;
            rec.SetValue(Panel.ZIndexProperty, 0);
            cell.Children.Add(rec);
        

                TextBlock txt = new TextBlock();
                txt.HorizontalAlignment = HorizontalAlignment.Center;
                txt.VerticalAlignment = VerticalAlignment.Center;
                // The text starts empty; any content comes from OnGetCellText handlers.
                txt.Text = OnGetCellText(new CellTextEventArgs(Row, Col, String.Empty));
                txt.Foreground = new SolidColorBrush(Colors.Black);
                cell.Children.Add(txt);

            // This lookup depends on DrawGrid having added the ViewPort canvas first; its first
            // child is the inner canvas created there.
            Canvas ViewPort = (Canvas)this.FindName(this.Name + "ViewPort");

            if (ViewPort != null)
            {
                Canvas c1 = (Canvas)ViewPort.Children[0];
                c1.Children.Add(cell);

                // A repeated axis label is drawn for every cell past the first column (Vertical)
                // or past the first row (Horizontal), into the same canvas as the cells. A
                // Vertical planner with 3 columns and 10 rows adds 20 such labels.
                if (TimeAxisRepeat)
                {
                    if ((Mode == SelectionMode.Vertical) && (Col > 0))
                        DrawTimeAxisCell(Position.First, Row, Col, c1);
                    else if ((Mode == SelectionMode.Horizontal) && (Row > 0))
                        DrawTimeAxisCellH(Position.First, Row, Col, c1);
                }
            }
        }
    }
}
