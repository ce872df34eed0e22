/*
 * Rebuilds the month calendar from scratch inside this canvas. It settles the header and
 * week-number sizes, then nests a wrapper grid with a week-number column beside a main grid. The
 * main grid holds a header row with previous/next links and the month title, a day-name row and a
 * six-row body. The body is filled in order with the current month, the leading days of the
 * previous month and the trailing days of the next month; SmallWeekend merges two days into one
 * column. Cell names recorded during that fill drive the week-number count and the initial
 * selection, so those steps must come after it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Resources;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Browser;

namespace LannoVo
{
    /// <summary>
    /// This control will show the days of a month in a calendar design.
    /// </summary>
    public
partial class MonthPlanner : Canvas, IPlanner
    {
        /// <summary>
        /// Each call replaces the whole view rather than updating it, so it can be called again and
        /// always starts from an empty canvas.
        /// </summary>
        private void BuildMonthView()
        {
            // cellKeys is emptied together with the children so nothing from an earlier build
            // remains in it.
            Children.Clear();
            cellKeys.Clear();

            Canvas root = new Canvas();
            SetElementName(root, "root");
            RectangleGeometry rectClipRoot = new RectangleGeometry();
            // A zero-size clip means nothing placed inside root is drawn, although root is still
            // added and named.
            rectClipRoot.Rect = new Rect(0, 0, 0, 0);
            root.Clip = rectClipRoot;
            Children.Add(root);

            Rectangle BackGroundRect = new Rectangle();
            BackGroundRect.Width = base.Width;
            BackGroundRect.Height = base.Height;
            BackGroundRect.Fill = new SolidColorBrush(Colors.Orange);
            // The rectangle covers the full control size and sits at ZIndex 9999, above siblings
            // with a lower ZIndex, but with opacity 0 it is not seen.
            BackGroundRect.Opacity = 0;
            BackGroundRect.SetValue(Canvas.ZIndexProperty, 9999);
            BackGroundRect.Visibility = Visibility.Visible;
            SetElementName(BackGroundRect, "backgroundrect");
            Children.Add(BackGroundRect);

            Grid grdWrapper = new Grid();

            // A hidden header forces HeaderHeight to 0. A visible header with HeaderHeight 0 falls
            // back to the headerHeight field, or to 30 when that field is also 0. A non-zero
            // HeaderHeight is kept as it is. This must run before the row definitions read
            // HeaderHeight.
            if (!HeaderVisible)
            {
                HeaderHeight = 0;
            }
            else if (HeaderHeight == 0)
            {
                if (headerHeight == 0)
                {
                    HeaderHeight = 30;
                }
                else
                {
                    HeaderHeight = headerHeight;
                }
            }
            // The same pattern applies to the week-number column, with 5 treated as the unset
            // width. Hidden gives 5, and a visible column still at 5 takes colWeekNumbersWidth, or
            // 40 when that is also 5. A hidden column therefore still occupies 5 units of width.
            if (!ColWeeknumbersVisible)
            {
                ColWeekNumbersWidth = 5;
            }
            else if (ColWeekNumbersWidth == 5)
            {
                if (colWeekNumbersWidth == 5)
                {
                    ColWeekNumbersWidth = 40;
                }
                else
                {
                    ColWeekNumbersWidth = colWeekNumbersWidth;
                }
            }

            ColumnDefinition wcd1 = new ColumnDefinition();
            wcd1.Width = new GridLength(ColWeekNumbersWidth);
            ColumnDefinition wcd2 = new ColumnDefinition();
            // Column 1 gets whatever width remains. For example, GetSafeWidth 740 with a 40-wide
            // week column gives tbwidth 700, and that value is reused as the body width of gdMain.
            double tbwidth = GetSafeWidth() - ColWeekNumbersWidth;
            wcd2.Width = new GridLength(tbwidth);
            grdWrapper.ColumnDefinitions.Add(wcd1);
            grdWrapper.ColumnDefinitions.Add(wcd2);

            Grid MainControlGrid = new Grid();
            MainControlGrid.SetValue(Grid.ColumnProperty, 1);
            MainControlGrid.Width = GetSafeWidth() - ColWeekNumbersWidth;
            RowDefinition rd1 = new RowDefinition();
            rd1.Height = new GridLength(HeaderHeight);
            MainControlGrid.RowDefinitions.Add(rd1);
            RowDefinition rd2 = new RowDefinition();
            rd2.Height = new GridLength(DayNamesHeight);
            MainControlGrid.RowDefinitions.Add(rd2);
            RowDefinition rd3 = new RowDefinition();
            // The body row takes the rest of the height. With a safe height of 400, HeaderHeight
            // 30 and DayNamesHeight 20 it is 350, later split into six week rows.
            double theight = GetSafeHeight() - HeaderHeight - DayNamesHeight;
            rd3.Height = new GridLength(theight);
            MainControlGrid.RowDefinitions.Add(rd3);

            Grid grdheader = new Grid();
            if (!HeaderVisible)
            {
                grdheader.Visibility = Visibility.Collapsed;
            }
            // The header is 6 narrower than the main column and split 25 / rest / 25, so with
            // tbwidth 700 the title column is 694 - 50 = 644 wide.
            grdheader.Width = GetSafeWidth() - ColWeekNumbersWidth - 6;
            grdheader.HorizontalAlignment = HorizontalAlignment.Left;
            ColumnDefinition cd1 = new ColumnDefinition();
            cd1.Width = new GridLength(25);
            ColumnDefinition cd2 = new ColumnDefinition();
            cd2.Width = new GridLength(grdheader.Width - 50);
            ColumnDefinition cd3 = new ColumnDefinition();
            cd3.Width = new GridLength(25);
            grdheader.ColumnDefinitions.Add(cd1);
            grdheader.ColumnDefinitions.Add(cd2);
            grdheader.ColumnDefinitions.Add(cd3);

            HyperlinkButton hbPrevious = new HyperlinkButton();
            hbPrevious.Content = "<";
            hbPrevious.SetValue(Grid.ColumnProperty, 0);
            hbPrevious.Width = 20;
            hbPrevious.Height = 14;
            hbPrevious.IsTabStop = false;
            hbPrevious.Click += new RoutedEventHandler(hbPrevious_Click);
            if (!PreviousMonthButtonVisible)
            {
                hbPrevious.Visibility = Visibility.Collapsed;
            }
            TextBlock txtHeader = new TextBlock();
            txtHeader.SetValue(Grid.ColumnProperty, 1);
            txtHeader.TextAlignment = TextAlignment.Center;
            txtHeader.Width = grdheader.Width - 50;
            // StartMonth.Month is 1-based, hence the -1 index into monthNames; the title reads as
            // month name, a space, then the year.
            txtHeader.Text = monthNames[StartMonth.Month - 1].ToString() + " " + StartMonth.Year;
            txtHeader.Foreground = HeaderTextBrush;
            double txtmargin = ((HeaderHeight / 2) - (txtHeader.ActualHeight / 2));
            txtHeader.Margin = new Thickness(0, txtmargin, 0, 0);
            HyperlinkButton hbNext = new HyperlinkButton();
            hbNext.Content = ">";
            hbNext.SetValue(Grid.ColumnProperty, 2);
            hbNext.Width = 20;
            hbNext.Height = 14;
            hbNext.IsTabStop = false;
            hbNext.Click += new RoutedEventHandler(hbNext_Click);
            if (!NextMonthButtonVisible)
            {
                hbNext.Visibility = Visibility.Collapsed;
            }

            // recHead spans all three header columns. It is added before the links and title so
            // those are drawn over its fill.
            Rectangle recHead = new Rectangle();
            recHead.SetValue(Grid.ColumnSpanProperty, 3);
            recHead.Width = grdheader.Width;
            recHead.Height = grdheader.Height;
            recHead.Fill = HeaderBackBrush;
            grdheader.Children.Add(recHead);

            grdheader.Children.Add(hbPrevious);
            grdheader.Children.Add(txtHeader);
            grdheader.Children.Add(hbNext);

            // iFoundIndex is the position of FirstDayOfWeek in dayNames. The loop below walks
            // forward from it and wraps to 0, so the labels begin with the chosen first weekday.
            int iFoundIndex = Array.IndexOf(dayNames, FirstDayOfWeek.ToString());
            // In SmallWeekend mode the grid has six columns instead of seven. Column 5 stands for two
            // days and is labelled "Sa".
            int iamountofDayNames = 7;
            if (SmallWeekend)
            {
                iamountofDayNames = 6;
            }
            Grid dayNameGrid = new Grid();
            // One unit is taken off for each gap between day columns: with 7 columns and tbwidth
            // 700 this is 694.
            dayNameGrid.Width = GetSafeWidth() - ColWeekNumbersWidth - (iamountofDayNames - 1);
            dayNameGrid.SetValue(Grid.RowProperty, 1);
            dayNameGrid.HorizontalAlignment = HorizontalAlignment.Left;

            Rectangle recDayNames = new Rectangle();
            recDayNames.Width = MainControlGrid.Width;
            recDayNames.Height = DayNamesHeight;
            recDayNames.SetValue(Canvas.ZIndexProperty, 0);
            recDayNames.Fill = DayNamesBackBrush;
            recDayNames.SetValue(Grid.ColumnProperty, 0);
            // The background rectangle spans all day columns and is added before the labels so it
            // stays behind them.
            recDayNames.SetValue(Grid.ColumnSpanProperty, iamountofDayNames);
            dayNameGrid.Children.Add(recDayNames);

            for (int i = 0; i < iamountofDayNames; i++)
            {
                ColumnDefinition colDayName = new ColumnDefinition();
                dayNameGrid.ColumnDefinitions.Add(colDayName);

                TextBlock txtDayName = new TextBlock();
                txtDayName.SetValue(Grid.ColumnProperty, i);
                txtDayName.Width = MainControlGrid.Width / iamountofDayNames;
                txtDayName.TextAlignment = TextAlignment.Center;
                txtDayName.Height = DayNamesHeight;
                txtDayName.Foreground = DayNamesTextBrush;
                // When the index reaches the column count it wraps to 0. For example, a start
                // index of 1 with 7 columns gives indexes 1 to 6 and then 0. In SmallWeekend mode
                // the count is 6, so dayNames index 6 is never shown, and whichever column reaches
                // index 5 shows "Sa".
                if (iFoundIndex < iamountofDayNames)
                {
                    if (SmallWeekend && (iFoundIndex == 5))
                    {
                        txtDayName.Text = "Sa";
                        iFoundIndex = iFoundIndex + 1;
                    }
                    else
                    {
                        txtDayName.Text = dayNames.GetValue(iFoundIndex).ToString();
                        iFoundIndex = iFoundIndex + 1;
                    }
                }
                else
                {
                    iFoundIndex = 0;
                    txtDayName.Text = dayNames.GetValue(iFoundIndex).ToString();
                    iFoundIndex = iFoundIndex + 1;
                }
                dayNameGrid.Children.Add(txtDayName);
            }

            Grid gdMain = new Grid();
            SetElementName(gdMain, "gridmain");
            gdMain.VerticalAlignment = VerticalAlignment.Top;
            gdMain.HorizontalAlignment = HorizontalAlignment.Left;
            gdMain.SetValue(Grid.RowProperty, 2);
            gdMain.Height = rd3.Height.Value;
            gdMain.Width = tbwidth;
            DateTime currMonth = new DateTime(StartMonth.Year, StartMonth.Month, 1);
            // FoundIndex becomes the column of day 1: the weekday index of the 1st minus the index
            // of FirstDayOfWeek, moved into 0..6. For example, the 1st at index 3 with first
            // weekday index 1 gives column 2; the 1st at index 0 with first weekday index 1 gives
            // -1 + 7 = 6.
            int FoundIndex = Array.IndexOf(dayNames, currMonth.DayOfWeek.ToString());
            int FDIndex = Array.IndexOf(dayNames, FirstDayOfWeek.ToString());
            FoundIndex = FoundIndex - FDIndex;

            if (FoundIndex >= 7)
            {
                FoundIndex = FoundIndex - 5;
            }
            else if (FoundIndex < 0)
            {
                FoundIndex = FoundIndex + 7;
            }
            // In SmallWeekend mode column 5 is the weekend cell, so a day 1 in column 6 (a Sunday)
            // goes into that cell after its Saturday, day 0, and the days are counted from day 0.
            int firstCellDay = 1;
            if (SmallWeekend && (FoundIndex == 6))
            {
                FoundIndex = 5;
                firstCellDay = 0;
            }

            // firsttext marks whether the first qualifying cell has been seen. The first match
            // becomes firstDayCellName and any later one becomes lastDayCellName.
            int firsttext = 0;
            int tmpColumnIncr = FoundIndex;
            int tmpRow = 0;
            // Days are placed left to right starting at column FoundIndex of row 0. The column
            // wraps to 0 on a new row at the start of each pass, so after the loop tmpRow is the
            // row of the last day and tmpColumnIncr may equal the column count.
            for (int i = firstCellDay; i < DateTime.DaysInMonth(currMonth.Year, currMonth.Month) + 1; i++)
            {
                // Each cell is one column wide and one sixth of the body high, minus 2. A 700 x
                // 350 body with 7 columns gives 98 x about 56.3.
                double rectwidth = gdMain.Width / iamountofDayNames - 2;
                double rectheight = (gdMain.Height / 6) - 2;
                if (tmpColumnIncr >= iamountofDayNames)
                {
                    tmpColumnIncr = 0;
                    tmpRow = tmpRow + 1;
                }

                // In SmallWeekend mode, column 5 takes two consecutive days. The loop counter therefore
                // moves one extra step here, so the next cell starts two days later.
                if (SmallWeekend && (tmpColumnIncr == 5))
                {
                    // This weekend cell is made with CreateDayCell and, unlike single-day cells,
                    // gets no Tag date.
                    Rectangle _rect = CreateDayRectangle(gdMain.Width / iamountofDayNames - 2, gdMain.Height / 6 - 2, tmpColumnIncr, tmpRow, ActiveMonthBackBrush);
                    gdMain.Children.Add(_rect);
                    Canvas _mcc = CreateDayCell(i.ToString(), tmpColumnIncr, tmpRow, ActiveMonthTextBrush, ActiveMonthHeaderBackBrush);
                    gdMain.Children.Add(_mcc);
                    // lastPlacedCellName always ends up holding the name of the last rectangle placed.
                    lastPlacedCellName = _rect.Name;
                    // Because the weekend cell holds days i and i+1, it counts as first when it
                    // contains day 1 (i is 0 or 1). It counts as last when it contains the final
                    // day (i is the month length minus 1 or more).
                    if ((i <= 1) | (i >= (DateTime.DaysInMonth(currMonth.Year, currMonth.Month) - 1)))
                    {
                        if (firsttext == 0)
                        {
                            firstDayCellName = _rect.Name;
                            firsttext = firsttext + 1;
                        }
                        else
                        {
                            lastDayCellName = _rect.Name;
                        }
                    }
                    tmpColumnIncr = tmpColumnIncr + 1;
                    // For example, a weekend cell labelled 6 is followed by a cell for 8, which
                    // starts the next row because column 5 is the last of six.
                    i = i + 1;
                }
                else
                {
                    Rectangle _rect = CreateDayRectangle(rectwidth, rectheight, tmpColumnIncr, tmpRow, ActiveMonthBackBrush);
                    gdMain.Children.Add(_rect);
                    lastPlacedCellName = _rect.Name;

                    // For single-day cells only day 1 and the final day qualify. The first match
                    // becomes firstDayCellName and a later one becomes lastDayCellName.
                    if ((i == 1) | (i == DateTime.DaysInMonth(currMonth.Year, currMonth.Month)))
                    {
                        if (firsttext == 0)
                        {
                            firstDayCellName = _rect.Name;
                            firsttext = firsttext + 1;
                        }
                        else
                        {
                            lastDayCellName = _rect.Name;
                        }
                    }

                    // Tag carries the cell's own date in StartMonth, built from the loop day i.
                    _rect.Tag = new DateTime(StartMonth.Year, StartMonth.Month, i);

                    Canvas _mcc = CreateDateCell(i.ToString(), rectwidth, rectheight, tmpColumnIncr, tmpRow, ActiveMonthTextBrush, ActiveMonthHeaderBackBrush);
                    gdMain.Children.Add(_mcc);

                    tmpColumnIncr = tmpColumnIncr + 1;
                }
            }

            // DisplayDays before the current month 
            DateTime PrevMonth = StartMonth.AddMonths(-1);
            // The previous month's length plus the first day counted is stored so that subtracting
            // FoundIndex gives the first day shown. For example, with 31 days and FoundIndex 3 this
            // is 32 - 3 = 29, followed by 30 and 31.
            int amountofdaysinpreviousmonth = DateTime.DaysInMonth(PrevMonth.Year, PrevMonth.Month) + firstCellDay;
            if (ShowDaysBeforeMonth)
            {
                // Leading days fill row 0, columns 0 to FoundIndex - 1, counting up to the
                // previous month's last day. When SmallWeekend moved a Sunday 1st into column 5,
                // the firstCellDay term lowers every label by one. A 30-day previous month then
                // gives 25 to 29 in front of the weekend cell.
                for (int i = 0; i < FoundIndex; i++)
                {
                    double rectwidth = (gdMain.Width / iamountofDayNames) - 2;
                    double rectheight = (gdMain.Height / 6) - 3;
                    if (SmallWeekend && (i == 5))
                    {
                        Rectangle _prevrect = CreateDayRectangle(gdMain.Width / iamountofDayNames - 2, gdMain.Height / 6 - 2, i, 0, InactiveMonthBackBrush);
                        gdMain.Children.Add(_prevrect);
                        double textprevmonth = amountofdaysinpreviousmonth - FoundIndex;
                        Canvas _iccprevmonth = CreateDayCell(textprevmonth.ToString(), i, 0, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                        gdMain.Children.Add(_iccprevmonth);
                        // In SmallWeekend mode this column stands for two days, so the running total
                        // moves ahead by two.
                        amountofdaysinpreviousmonth = amountofdaysinpreviousmonth + 2;
                    }
                    else
                    {
                        Rectangle _prevrect = CreateDayRectangle(rectwidth, rectheight, i, 0, InactiveMonthBackBrush);
                        gdMain.Children.Add(_prevrect);
                        int textprevmonth = amountofdaysinpreviousmonth - FoundIndex;
                        // The label is also the day of the Tag date, so it has to lie within the
                        // previous month's length. A 31-day month with FoundIndex 3 tags the 29th,
                        // 30th and 31st.
                        _prevrect.Tag = new DateTime(PrevMonth.Year, PrevMonth.Month, textprevmonth);
                        amountofdaysinpreviousmonth = amountofdaysinpreviousmonth + 1;
                        Canvas _tempcanvas = CreateDateCell(textprevmonth.ToString(), rectwidth, rectheight, i, 0, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                        gdMain.Children.Add(_tempcanvas);
                    }
                }
            }
            
            // Display Days after the current month
            if (ShowDaysAfterMonth)
            {
                // Trailing days continue from the column and row where the current month ended,
                // numbering from 1 until six rows are filled. A pass that only wraps the column
                // places no cell. The loop ends when the wrap after row 5 sets tmpRow to 6.
                int textnextmonth = 1;
                while (tmpRow < 6)
                {
                    double rectwidth = gdMain.Width / iamountofDayNames - 2;
                    double rectheight = (gdMain.Height / 6) - 2;
                    if (tmpColumnIncr >= iamountofDayNames)
                    {
                        tmpColumnIncr = 0;
                        tmpRow = tmpRow + 1;
                    }
                    else if (SmallWeekend && (tmpColumnIncr == 5))
                    {
                        if (tmpRow == 5)
                        {
                            // In the sixth row the weekend cell is pulled up 2 units by a negative
                            // top margin.
                            Rectangle _nextrect = CreateDayRectangle(gdMain.Width / iamountofDayNames - 2, gdMain.Height / 6 - 2, tmpColumnIncr, tmpRow, InactiveMonthBackBrush);
                            _nextrect.Margin = new Thickness(0, -2, 0, 0);
                            gdMain.Children.Add(_nextrect);
                            Canvas _iccNextMonth = CreateDayCell(textnextmonth.ToString(), tmpColumnIncr, tmpRow, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                            gdMain.Children.Add(_iccNextMonth);
                        }
                        else
                        {
                            Rectangle _nextrect = CreateDayRectangle(gdMain.Width / iamountofDayNames - 2, gdMain.Height / 6 - 2, tmpColumnIncr, tmpRow, InactiveMonthBackBrush);
                            gdMain.Children.Add(_nextrect);
                            Canvas _iccNextMonth = CreateDayCell(textnextmonth.ToString(), tmpColumnIncr, tmpRow, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                            gdMain.Children.Add(_iccNextMonth);
                        }
                        // A weekend cell covers two trailing days, so the label steps by 2 rather
                        // than 1.
                        textnextmonth = textnextmonth + 2;
                        amountofdaysinpreviousmonth = amountofdaysinpreviousmonth + 2;
                        tmpColumnIncr = tmpColumnIncr + 1;
                    }
                    else
                    {
                        Rectangle _nextrect = CreateDayRectangle(rectwidth, rectheight, tmpColumnIncr, tmpRow, InactiveMonthBackBrush);
                        gdMain.Children.Add(_nextrect);
                        // Tag is the label's day in the month after StartMonth.
                        _nextrect.Tag = new DateTime(StartMonth.AddMonths(1).Year, StartMonth.AddMonths(1).Month, textnextmonth);
                        Canvas _iccNextMonth = CreateDateCell(textnextmonth.ToString(), rectwidth, rectheight, tmpColumnIncr, tmpRow, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                        gdMain.Children.Add(_iccNextMonth);
                        textnextmonth = textnextmonth + 1;
                        tmpColumnIncr = tmpColumnIncr + 1;

                        // lastPlacedCellName follows trailing cells only outside the sixth row.
                        if (tmpRow != 5)
                        {
                            lastPlacedCellName = _nextrect.Name;
                        }
                    }
                }
            }

            // The week-number column sits in wrapper column 0. Its first row is as tall as the
            // header and day-name rows together, so the numbers below line up with the body rows.
            Grid gridweekno = new Grid();
            if (!ColWeeknumbersVisible)
            {
                gridweekno.Visibility = Visibility.Collapsed;
            }
            gridweekno.SetValue(Grid.ColumnProperty, 0);

            RowDefinition rowgridweekno = new RowDefinition();
            rowgridweekno.Height = new GridLength(HeaderHeight + DayNamesHeight);
            gridweekno.RowDefinitions.Add(rowgridweekno);
            RowDefinition rowgridweekno2 = new RowDefinition();
            rowgridweekno2.Height = System.Windows.GridLength.Auto;
            gridweekno.RowDefinitions.Add(rowgridweekno2);

            TextBlock wtxt = new TextBlock();
            wtxt.Text = "week";
            wtxt.SetValue(Grid.RowProperty, 0);
            wtxt.Width = ColWeekNumbersWidth;
            gridweekno.Children.Add(wtxt);

            Grid gdwn = new Grid();
            gdwn.SetValue(Grid.RowProperty, 1);

            // Six rows of body height / 6 each match the day rows of gdMain; the same value is
            // stored in dayRowHeight further down.
            RowDefinition rdwn = new RowDefinition();
            rdwn.Height = new GridLength(gdMain.Height / 6);
            gdwn.RowDefinitions.Add(rdwn);
            RowDefinition rdwn2 = new RowDefinition();
            rdwn2.Height = new GridLength(gdMain.Height / 6);
            gdwn.RowDefinitions.Add(rdwn2);
            RowDefinition rdwn3 = new RowDefinition();
            rdwn3.Height = new GridLength(gdMain.Height / 6);
            gdwn.RowDefinitions.Add(rdwn3);
            RowDefinition rdwn4 = new RowDefinition();
            rdwn4.Height = new GridLength(gdMain.Height / 6);
            gdwn.RowDefinitions.Add(rdwn4);
            RowDefinition rdwn5 = new RowDefinition();
            rdwn5.Height = new GridLength(gdMain.Height / 6);
            gdwn.RowDefinitions.Add(rdwn5);
            RowDefinition rdwn6 = new RowDefinition();
            rdwn6.Height = new GridLength(gdMain.Height / 6);
            gdwn.RowDefinitions.Add(rdwn6);

            // increment2 is the number of week rows to label.
            int increment2 = 0;
            // When trailing days are shown, all six rows are numbered. Otherwise the row count is
            // read from the name stored in lastDayCellName.
            if (ShowDaysAfterMonth)
            {
                increment2 = 6;
            }
            else
            {
                // base.Name is removed from lastDayCellName and the first 13 characters are
                // skipped. The rest is split on 'X', and the second part is read as the row index
                // y. A last day in row 4 therefore gives 5 week labels.
                string replacerootname = lastDayCellName.Replace(base.Name, "");
                string _tmpxy = replacerootname.Substring(13, replacerootname.Length - 13);
                string[] xyused = _tmpxy.Split('X');
                string y = xyused[1];
                increment2 = Int32.Parse(y) + 1;
            }
            for (int i = 0; i < increment2; i++)
            {
                TextBlock wtxt2 = new TextBlock();
                // Day 1 is in row 0 and every row holds one week, so the date 7 * i days after the
                // 1st falls in row i.
                DateTime tmpdt = new DateTime(StartMonth.Year, StartMonth.Month, 1);
                // Each row shows the ISO week of the date i weeks after the 1st, so the count
                // wraps at the real end of the ISO year (week 52 or 53).
                int wn = GetWeekNumber(tmpdt.AddDays(7 * i));
                wtxt2.Text = "week" + wn;
                wtxt2.HorizontalAlignment = HorizontalAlignment.Center;
                wtxt2.VerticalAlignment = VerticalAlignment.Center;
                wtxt2.SetValue(Grid.RowProperty, i);
                wtxt2.Width = ColWeekNumbersWidth;
                wtxt2.Foreground = WeekNumberTextBrush;
                // A 270-degree rotation turns the label to read from bottom to top.
                if (RotateWeekNumbers)
                {
                    RotateTransform rt = new RotateTransform();
                    rt.Angle = 270;
                    rt.CenterX = ((wtxt2.ActualWidth) / 2) + 5;
                    rt.CenterY = 0.5;
                    wtxt2.RenderTransform = rt;
                }
                gdwn.Children.Add(wtxt2);
            }
            // This rectangle spans both rows and is added before gdwn so the week labels draw over
            // it.
            Rectangle recWeekNo = new Rectangle();
            recWeekNo.SetValue(Grid.RowSpanProperty, 2);
            recWeekNo.Width = gdwn.Width;
            recWeekNo.Height = gdwn.Height;
            recWeekNo.Fill = ColWeekNumbersBackBrush;
            gridweekno.Children.Add(recWeekNo);
            gridweekno.Children.Add(gdwn);

            // All cells exist before these grids are attached; grdWrapper is added to this canvas
            // after root and the background rectangle.
            grdWrapper.Children.Add(MainControlGrid);
            grdWrapper.Children.Add(gridweekno);

            MainControlGrid.Children.Add(dayNameGrid);
            MainControlGrid.Children.Add(gdMain);
            MainControlGrid.Children.Add(grdheader);
            Children.Add(grdWrapper);

            // dayRowHeight is the height of one of the six body rows, e.g. 350 / 6 ≈ 58.3 with the
            // sample sizes.
            dayRowHeight = (GetSafeHeight() - HeaderHeight - DayNamesHeight) / 6;

            // firstDayCellName is reduced to its part after base.Name and then looked up again
            // with base.Name in front. If the rectangle is found, it is painted with
            // SelectionBrush as the initial selection.
            firstDayCellName = firstDayCellName.Replace(base.Name, "");
            Rectangle _resetselected = (Rectangle)this.FindName(base.Name + firstDayCellName);
            if (_resetselected != null)
            {
                _resetselected.Fill = SelectionBrush;
            }

            // A single dash value of 1.5 gives equal dashes and gaps for the dashed selection
            // outline.
            DoubleCollection dash = new DoubleCollection();
            dash.Add(1.5);
            Rectangle _rectSelection = new Rectangle();
            SetElementName(_rectSelection, "rectselection");
            _rectSelection.StrokeDashArray = dash;
            _rectSelection.Stroke = new SolidColorBrush(Colors.Black);
            _rectSelection.HorizontalAlignment = HorizontalAlignment.Left;
            _rectSelection.VerticalAlignment = VerticalAlignment.Top;

            if (_resetselected != null)
            {
                // The outline joins the same grid as the selected rectangle. SyncHighlight is
                // called with that rectangle only when it was found.
                Grid PlanningGrid = (Grid)_resetselected.Parent;
                if (PlanningGrid != null)
                {
                    PlanningGrid.Children.Add(_rectSelection);
                }
                SyncHighlight(_resetselected);
            }

            // The matching day canvas name is built from firstDayCellName with the same fixed
            // 13-character prefix. Its background is cleared so the selection fill shows through.
            string ybox = firstDayCellName.Substring(13, firstDayCellName.Length - 13);
            string[] yval = ybox.Split('X');
            Canvas _ccx = (Canvas)this.FindName(base.Name + "gridmainX" + yval[0] + "Y" + yval[1]);
            if (_ccx != null)
            {
                _ccx.Background = new SolidColorBrush(Colors.Transparent);
            }
            // The anchor and the moving end both name the first day cell, so the selection starts
            // as that single cell.
            anchorName = firstDayCellName;
            movingEndCellName = firstDayCellName;
            AddHelpLink();

            // To enable keyboardinput you need a control to recieve keyboard input.
            HtmlPage.Plugin.Focus();
            // The focus box is added last and focused right after the plugin gets focus, so that
            // key presses reach this control.
            ContentControl _ccbox = new ContentControl();
            SetElementName(_ccbox, "monthfocupbox");
            _ccbox.IsTabStop = true;
            Children.Add(_ccbox);
            _ccbox.Focus();
        }
    }
}
