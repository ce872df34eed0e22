/*
 * Builds the cells of a month grid and handles mouse selection and month-to-month navigation. The
 * three factories create the day cells (two stacked halves), the header date cells and the
 * bordered day rectangles. Each element gets a composed name that the handlers later read back by
 * cutting 13 characters after the control's own name and splitting on 'X' into row and column,
 * then pass to FindName. Mouse-down sets the anchor and IsDragging, mouse-move extends the
 * selection only while IsDragging is set, and mouse-up clears it and raises SelectionChanged. All
 * three handlers share anchorName, currentName, movingEndCellName and the
 * VisibleStartDate/VisibleEndDate range.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using App.Text.Decoding;

namespace LannoVo
{
    public partial class MonthPlanner : Canvas, IPlanner
    {
        /// <summary>
        /// Builds one day cell as a Canvas holding two stacked halves, each with a transparent hit
        /// rectangle and a number TextBlock. Column width is (GetSafeWidth() - ColWeekNumbersWidth)
        /// / columnCount, so 800 - 30 over 7 columns gives 110, rectangles of 109 and half-canvases
        /// of 108. Half height is (GetSafeHeight() - HeaderHeight - DayNamesHeight) / 6 / 2: six
        /// week rows split in two, so 600 - 40 - 20 = 540 gives 90 per row and 45 per half.
        /// </summary>
        Canvas CreateDayCell(string dayofmonth, int week, int day, Brush fontcolor, Brush backgroundcolor)
        {
            Canvas create = new Canvas();
            Canvas TopCanvas = new Canvas();
            Canvas Canvas1 = new Canvas();
            TopCanvas.Background = backgroundcolor;
            Canvas1.Background = backgroundcolor;
            TextBlock t1 = new TextBlock();
            t1.Text = dayofmonth;
            // These composed names must keep the layout the mouse handlers parse, because those
            // handlers rebuild the same names for FindName lookups.
            SetElementName(t1, StringDecoder.Decode(313114935) + week + StringDecoder.Decode(313114934) + day);
            t1.Padding = new Thickness(2, 0, 0, 0);
            t1.VerticalAlignment = VerticalAlignment.Top;
            t1.Foreground = fontcolor;
            t1.SetValue(Canvas.ZIndexProperty, 10);
            Rectangle mouserect = new Rectangle();
            mouserect.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount - 1;
            // A Transparent brush, unlike a null fill, still takes part in WPF hit testing, so the
            // empty area of each half receives mouse events.
            mouserect.Fill = new SolidColorBrush(Colors.Transparent);
            mouserect.Height = (GetSafeHeight() - HeaderHeight - DayNamesHeight) / 6 / 2;
            mouserect.Margin = new Thickness(0, 0, 1, 0);
            SetElementName(mouserect, StringDecoder.Decode(313114933) + week + StringDecoder.Decode(313114934) + day + StringDecoder.Decode(313114932));
            TopCanvas.Children.Add(mouserect);            
            TopCanvas.Children.Add(t1);
            TopCanvas.Height = t1.ActualHeight;
            TopCanvas.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount - 2;
            TopCanvas.Margin = new Thickness(1, 1, 1, 0);
            SetElementName(TopCanvas, StringDecoder.Decode(313114930) + week + StringDecoder.Decode(313114934) + day + StringDecoder.Decode(313114929));

            TextBlock t2 = new TextBlock();
            // The lower half shows the number after dayofmonth, so "14" gives "15". dayofmonth
            // must be an integer string or int.Parse throws.
            int i = int.Parse(dayofmonth);
            t2.Text = (i + 1).ToString();
            SetElementName(t2, StringDecoder.Decode(313114935) + week + StringDecoder.Decode(313114934) + day + StringDecoder.Decode(313114928));
            t2.Padding = new Thickness(2, 0, 0, 0);
            t2.VerticalAlignment = VerticalAlignment.Top;
            t2.Foreground = fontcolor;
            t2.SetValue(Canvas.ZIndexProperty, 10);
            Rectangle mouserect2 = new Rectangle();
            mouserect2.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount - 1 ;
            mouserect2.Fill = new SolidColorBrush(Colors.Transparent);
            mouserect2.Height = (GetSafeHeight() - HeaderHeight - DayNamesHeight) / 6 / 2;
            mouserect2.Margin = new Thickness(0, 0, 1, 0);
            SetElementName(mouserect2, StringDecoder.Decode(313114933) + week + StringDecoder.Decode(313114934) + day + StringDecoder.Decode(313114929));
            Canvas1.Children.Add(mouserect2);
            Canvas1.Children.Add(t2);
            Canvas1.Width = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount - 2;
            // A top margin of one half-row height, 45 in the example above, places this half
            // directly below TopCanvas.
            Canvas1.Margin = new Thickness(1, (GetSafeHeight() - HeaderHeight - DayNamesHeight) / 6 / 2, 1, 0);
            Canvas1.Height = t1.ActualHeight;
            SetElementName(Canvas1, StringDecoder.Decode(313114928) + week + StringDecoder.Decode(313114934) + day + StringDecoder.Decode(313114929));
            SetElementName(create, StringDecoder.Decode(313114930) + week + StringDecoder.Decode(313114934) + day);

            // Grid.Column takes the week index and Grid.Row the day index. These attached values
            // only affect layout when the cell sits inside a Grid.
            create.SetValue(Grid.ColumnProperty, week); 
            create.SetValue(Grid.RowProperty, day);
            // The handlers sit on the outer canvas, so a press, move or release on either half
            // arrives with this canvas as sender.
            create.MouseMove += new MouseEventHandler(rect_MouseMove);
            create.MouseLeftButtonDown += new MouseButtonEventHandler(rect_MouseLeftButtonDown);
            create.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);
            create.Children.Add(TopCanvas);
            create.Children.Add(Canvas1);

            return create;
        }

        /// <summary>
        /// Builds a header cell placed absolutely by its margin rather than by grid row and column.
        /// It also records the text height in dayNumberHeight.
        /// </summary>
        Canvas CreateDateCell(string headername, double width, double height, int column, int row, Brush fontcolor, Brush backgroundcolor)
        {
            Canvas create = new Canvas();
            create.Background = backgroundcolor;
            TextBlock t1 = new TextBlock();        
            t1.Text = headername;
            SetElementName(t1, StringDecoder.Decode(313114935) + column + StringDecoder.Decode(313114934) + row);
            t1.Padding = new Thickness(2, 0, 0, 0);
            t1.VerticalAlignment = VerticalAlignment.Top;
            t1.Foreground = fontcolor;
            t1.SetValue(Canvas.ZIndexProperty, 10);
            create.Height = t1.ActualHeight;
            create.Width = width;
            create.Margin = new Thickness(1, 1, 1, 0);
            if(column == 6)
            {
                create.Margin = new Thickness(1, 1, 4, 0);
            }
            // This assignment replaces the margins set above and gives the placement: left =
            // column * width + column + 1 and top = row * height + 1. With width 110, column 2 and
            // row 0, the cell lands at left 223, top 1.
            create.Margin = new Thickness((column * width) + (column+1) , (row * height) + 1, 0, 0);            
            create.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            create.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            create.Children.Add(t1);
            create.MouseMove += new MouseEventHandler(rect_MouseMove);
            create.MouseLeftButtonDown += new MouseButtonEventHandler(rect_MouseLeftButtonDown);
            create.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);
            SetElementName(create, StringDecoder.Decode(313114930) + column + StringDecoder.Decode(313114934) + row);
            // dayNumberHeight holds the height of the last header text created.
            dayNumberHeight = t1.ActualHeight;
            return create;
        }

        /// <summary>
        /// Builds the bordered background rectangle for one day and records a key in cellKeys made
        /// from c, row and the brush's text. Left is c * width + c (one extra pixel per earlier
        /// column) and top is row * height. The +2 on each side lets borders overlap neighbours, so
        /// width 110, height 90, c 3, row 2 gives a 112x92 rectangle at 333, 180.
        /// </summary>
        Rectangle CreateDayRectangle(double width, double height, int c, int row, System.Windows.Media.Brush background)
        {
            Rectangle rect = new Rectangle();            
            rect.Stroke = DayBorderBrush;
            rect.StrokeThickness = 1;
            rect.Width = width + 2;
            rect.Height = (height) + 2;
            rect.Margin = new Thickness(c * width + c, row * height, 0, 0);
            rect.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            rect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            rect.Fill = background;
            rect.SetValue(Canvas.ZIndexProperty, 0);
            rect.MouseLeftButtonDown += new MouseButtonEventHandler(rect_MouseLeftButtonDown);
            rect.MouseMove += new MouseEventHandler(rect_MouseMove);
            rect.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);            
            SetElementName(rect, StringDecoder.Decode(313114942) + c + StringDecoder.Decode(313114934) + row);
            cellKeys.Add(c.ToString() + row.ToString() + background.ToString());
            return rect;
        }        

        /// <summary>
        /// Ends a drag that mouse-down started and reports the final selection with a null
        /// argument. When AutoCreateOnSelect is set, the released element is passed to
        /// ApplyDataSource.
        /// </summary>
        private void rect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsDragging = false;
            RaiseSelectionChanged(null);
            if (AutoCreateOnSelect)
            {
                ApplyDataSource(sender);
            }
        }

        /// <summary>
        /// Acts only while IsDragging is set by mouse-down. It strips the control's own name from
        /// the touched element's name, drops the first 13 characters and splits on 'X' into row and
        /// column; int.Parse throws if the name does not follow that layout.
        /// </summary>
        private void rect_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsDragging)
            {                
                FrameworkElement toucheditem = sender as FrameworkElement;                
                this.currentName = GetShortName(toucheditem);                
                this.currentName = this.currentName.Replace(base.Name, StringDecoder.Decode(313114910));
                string elementname = this.currentName.Substring(13, this.currentName.Length - 13);
                int row = int.Parse(elementname.Split('X')[0]);
                int c = int.Parse(elementname.Split('X')[1]);

                // With SmallWeekend set, row 5 holds split cells, so the element under the pointer
                // is found by hit testing at the position relative to positionReference instead of
                // from sender.
                if (SmallWeekend && row == 5)
                {
                    Rectangle newrect = new Rectangle();
                    TextBlock tb = new TextBlock();
                    
                    HitTestAt(new Point(e.GetPosition(positionReference).X, e.GetPosition(positionReference).Y));                   
                    foreach (UIElement element in hitElements)
                    {
                        if (GetShortName(element as FrameworkElement).Contains(StringDecoder.Decode(313114941)) && GetShortName(element as FrameworkElement).Contains(StringDecoder.Decode(313114941)) && !element.GetType().ToString().Equals(StringDecoder.Decode(313114940)))
                        {                           
                            Canvas settreffer = toucheditem.FindName(GetShortName(element as FrameworkElement)) as Canvas;
                            settreffer.Background = SelectionBrush;
                            // The matched canvas name carries a third 'X'-separated token after
                            // row and index. That token picks which of the two half-rectangle
                            // suffixes to look up, so the selection follows the half under the
                            // pointer.
                            string cspos = settreffer.Name.Substring(base.Name.Length + 13, settreffer.Name.Length - (base.Name.Length + 13));
                            int _row = int.Parse(cspos.Split('X')[0]);
                            int i = int.Parse(cspos.Split('X')[1]);
                            string CSTyp = cspos.Split('X')[2];
                            if (CSTyp.Equals(StringDecoder.Decode(313114939)))
                            {
                                newrect = toucheditem.FindName(base.Name + StringDecoder.Decode(313114933) + _row + StringDecoder.Decode(313114934) + i + StringDecoder.Decode(313114929)) as Rectangle;
                            }
                            else
                            {
                                newrect = toucheditem.FindName(base.Name + StringDecoder.Decode(313114933) + _row + StringDecoder.Decode(313114934) + i + StringDecoder.Decode(313114932)) as Rectangle;
                            }
                        }
                    }
                    // currentName takes the rectangle from the last matching hit element, and the
                    // selection is reported as changed right away rather than as changing.
                    this.currentName = newrect.Name;                    
                    HighlightSelection(toucheditem, newrect.Name);
                    RaiseSelectionChanged(null); 
                }
                else
                {                    
                    // Ordinary cells are looked up directly from the parsed row and column. The
                    // month follows the cell through SetMonthFromCell, and SelectionChanging is
                    // raised because the final SelectionChanged waits for mouse-up.
                    Rectangle rectselected = toucheditem.FindName(base.Name + StringDecoder.Decode(313114933) + row + StringDecoder.Decode(313114934) + c) as Rectangle;
                    SetMonthFromCell(rectselected);
                    this.currentName = GetShortName(toucheditem);
                    HighlightSelection(toucheditem, this.currentName);                    

                    RaiseSelectionChanging(null);

                    // Only the month numbers are compared, with no year. With the current month
                    // March, an anchorDate in February or April qualifies, and StartMonth must
                    // then fall in March. anchorDate is briefly set to now for RenderDayCells and
                    // then restored, so the selection anchor is unchanged afterwards.
                    if ((ShowToday) && (anchorDate.Month == DateTime.Now.AddMonths(-1).Month || anchorDate.Month == DateTime.Now.AddMonths(1).Month))
                    {
                        DateTime h = StartMonth;
                        if (h.Month.Equals(DateTime.Now.Month))
                        {
                            DateTime compare = anchorDate;
                            anchorDate = DateTime.Now;
                            RenderDayCells(this);
                            anchorDate = compare;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Starts a selection. Here isDragging first serves as a flag for whether the split-weekend
        /// path found a half-cell under the pointer; if it did not, the ordinary path at the end
        /// takes the sender as the anchor cell.
        /// </summary>
        private void rect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement Object2Bdragged = sender as FrameworkElement;            
            isDragging = false;
            isKeyboardDragging = false;
            if (Object2Bdragged != null)
            {
                if (SmallWeekend)
                {
                    HitTestAt(new Point(e.GetPosition(positionReference).X,e.GetPosition(positionReference).Y));
                    foreach (UIElement element in hitElements)
                    {
                        // A hit element counts only when its name contains both decoded tokens.
                        // The token in the parsed name then decides which half-rectangle is filled
                        // and becomes the anchor.
                        if (GetShortName(element as FrameworkElement).Contains(StringDecoder.Decode(313114938)) && GetShortName(element as FrameworkElement).Contains(StringDecoder.Decode(313114939)))
                        {
                            Rectangle usched = new Rectangle();
                            isDragging = true;

                            ApplyCellStyles(this);
                            string itemName = GetShortName(element as FrameworkElement).Replace(base.Name, StringDecoder.Decode(313114910));
                            string elementname = itemName.Substring(13, itemName.Length - 13);
                            string[] split = elementname.Split('X');
                            string row = split[0];
                            string i = split[1];
                            string mct = split[2];
                            if (mct.Equals(StringDecoder.Decode(313114938)))
                            {
                                usched = Object2Bdragged.FindName(base.Name + StringDecoder.Decode(313114942) + row + StringDecoder.Decode(313114934) + i + StringDecoder.Decode(313114928)) as Rectangle;
                                usched.Fill = SelectionBrush;
                                SyncHighlight(usched);
                            }
                            else
                            {
                                usched = Object2Bdragged.FindName(base.Name + StringDecoder.Decode(313114933) + row + StringDecoder.Decode(313114934) + i + StringDecoder.Decode(313114932)) as Rectangle;
                                usched.Fill = SelectionBrush;
                                SyncHighlight(usched);
                            }
                            IsDragging = true;
                            
                            anchorName = usched.Name;
                            currentName = anchorName;
                            movingEndCellName = anchorName;
                            VisibleStartDate = GetCellDate(usched.Name, Object2Bdragged);
                            // For one half-cell kind the start date is moved forward one day,
                            // matching the lower half that CreateDayCell labels with the next day
                            // number.
                            if (mct.Equals(StringDecoder.Decode(313114939)))
                            {
                                VisibleStartDate = VisibleStartDate.AddDays(1);
                            }
                        }
                    }                    
                }
                if (!isDragging)
                {
                    IsDragging = true;
                    anchorName = GetShortName(Object2Bdragged);                    
                    currentName = anchorName;
                    movingEndCellName = anchorName;
                    anchorName = anchorName.Replace(base.Name, StringDecoder.Decode(313114943));
                    // Same name layout as in mouse-move: 13 characters are dropped after the
                    // replace, then row and column are split on 'X'.
                    string s = anchorName.Substring(13, anchorName.Length - 13);
                    int row = int.Parse(s.Split('X')[0]);
                    int c = int.Parse(s.Split('X')[1]);

                    Rectangle usched = Object2Bdragged.FindName(base.Name + StringDecoder.Decode(313114942) + row + StringDecoder.Decode(313114934) + c) as Rectangle;
                    Canvas stateseting = Object2Bdragged.FindName(base.Name + StringDecoder.Decode(313114930) + row + StringDecoder.Decode(313114934) + c) as Canvas;
                    stateseting.Background = new SolidColorBrush(Colors.Transparent);
                    usched.Fill = SelectionBrush;
                    SetMonthFromCell(usched);
                    VisibleStartDate = GetCellDate(usched.Name, Object2Bdragged);
                    // A fresh press selects a single day, so the start and end dates are equal
                    // until mouse-move extends the range.
                    VisibleEndDate = VisibleStartDate;
                    ApplyCellStyles(this);

                    HighlightSelection(Object2Bdragged, currentName);
                }
            }
        }

        /// <summary>
        /// Moves StartMonth back and rereads the data binding, without the view rebuild that
        /// PreviousMonth performs.
        /// </summary>
        private void hbPrevious_Click(object sender, RoutedEventArgs e)
        {
            StartMonth = StartMonth.AddMonths(-1);
            if (Databinding != null)
            {
                Databinding.Read();
            }
        }

        /// <summary>
        /// Rebuilds the whole view for the previous month inside BeginUpdate/EndUpdate. AddMonths
        /// clamps the day, so March 31 becomes February 28 or 29. The old children, anchor and
        /// DisplayList are cleared before BuildMonthView so no stale cell names remain. Items are
        /// emptied before Databinding.Read, with the UI disabled around the read, so the new
        /// month's data is loaded into an empty list.
        /// </summary>
        public void PreviousMonth()
        {
            BeginUpdate();
            StartMonth = StartMonth.AddMonths(-1);
            anchorDate = StartMonth;
            RefreshMonth();
            this.Children.Clear();
            anchorName = null;
            DisplayList.Clear();
            BuildMonthView();
            UpdateDateRange();
            if (Databinding != null)
            {
                DisableUI();
                Items.Clear();
                Databinding.Read();
                EnableUI();
                EndUpdate();
            }
            else
            {
                EndUpdate();
            }
            if (ShowToday)
                RenderDayCells(this);
        }

        /// <summary>
        /// Moves StartMonth forward and rereads the data binding, without rebuilding the view.
        /// </summary>
        private void hbNext_Click(object sender, RoutedEventArgs e)
        {
            StartMonth = StartMonth.AddMonths(1);
            if (Databinding != null)
            {
                Databinding.Read();
            }
        }
        /// <summary>
        /// Follows the same rebuild order as PreviousMonth one month forward. When Databinding is
        /// set, it finishes with StopUpdate where PreviousMonth calls EndUpdate.
        /// </summary>
        public void NextMonth()
        {
            BeginUpdate();
            StartMonth = StartMonth.AddMonths(1);
            anchorDate = StartMonth;
            RefreshMonth();
            this.Children.Clear();
            anchorName = null;
            DisplayList.Clear();
            BuildMonthView();
            UpdateDateRange();
            if (Databinding != null)
            {
                DisableUI();
                Items.Clear();
                Databinding.Read();
                EnableUI();
                StopUpdate();
            }
            else
            {
                EndUpdate();
            }
            if (ShowToday)
                RenderDayCells(this);
        }
        /// <summary>
        /// Selects one day by row and cell index. If no rectangle has that name, nothing changes.
        /// ApplyCellStyles runs before SelectionBrush is set, so the highlight is the last fill
        /// applied. Setting both anchorName and movingEndCellName makes later extension start from
        /// this cell.
        /// </summary>
        private void HighlightDay(int newRow, int newCell)
        {
            Rectangle startcheck = new Rectangle();
            Canvas startcanvas = new Canvas();
            startcheck = this.FindName(base.Name + StringDecoder.Decode(313114942) + newRow + StringDecoder.Decode(313114934) + newCell) as Rectangle;

            if (startcheck != null)
            {
                VisibleStartDate = GetCellDate(startcheck.Name, this);
                VisibleEndDate = GetCellDate(startcheck.Name, this);

                ApplyCellStyles(this);
                startcheck.Fill = SelectionBrush;
                SyncHighlight(startcheck);
                startcanvas = this.FindName(base.Name + StringDecoder.Decode(313114930) + newRow + StringDecoder.Decode(313114934) + newCell) as Canvas;
                startcanvas.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                movingEndCellName = startcheck.Name;
                anchorName = startcheck.Name;
            }
        }
    }
}
