/*
 * Builds, on each call, the whole visual tree of a month calendar on this Canvas. The tree has a
 * header bar with previous and next arrows around the month title, a row of weekday names, a
 * six-row grid of day cells for StartMonth with optional cells for the neighbouring months' days,
 * and a column of week numbers. DrawMonthPlanner computes sizes from GetWidth, GetHeight and the
 * header, weekday and week-number settings, then walks the days cell by cell, left to right and
 * row by row. Each cell goes to MakeRectangle and MakeHeaderCanvas, or to MakeSmallWeekendCanvas
 * for a combined Saturday/Sunday cell. While drawing, it records the first and last day cells in
 * firstDayOfMonthID and lastDayOfMonthID; these then decide the number of week rows, the selected
 * and focused first day and the start ids for dragging and keyboard moves. Later lookups find
 * elements by the names given here, so the naming patterns and the parsing of those names must
 * stay in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;

namespace VallaNix
{
    public partial class MonthPlanner : Canvas, IPlanner
    {
        //
        // Zeichnet das MonthPlanner-Control
        //
        private void DrawMonthPlanner()
        {
            //Controls löschen
            this.Children.Clear();
            //Liste der Elemente im Month-Kalender leeren
            liRectangles.Clear();

            //Canvas für Kalender anlegen (ViewPort)
            Canvas ViewPort = new Canvas();
            // Each call rebuilds the control from nothing after Children and liRectangles have
            // been emptied, so every element and event handler below is new on each redraw.
            // Elements named through SetNameProperty are found again with FindName, and the
            // lookups near the end of this method prepend this.Name to the stored cell id.
            SetNameProperty(ViewPort, "ViewPort");

            //Clip Region für das Anzeigefenster = Control-Breite
            RectangleGeometry rgViewportClip = new RectangleGeometry();
            rgViewportClip.Rect = new Rect(0, 0, 0, 0);
            ViewPort.Clip = rgViewportClip;

            //Canvas für den gesamten Kalender (inkl. nicht aktiver Zellen) auf das Control legen
            this.Children.Add(ViewPort);

            //Rechteck für die Fläche, die den MonthPlanner deaktiviert (IsEnabled erzeugt Fehler in den MouseOvers und ist geändert)
            Rectangle DisablePlanner = new Rectangle();
            // DisablePlanner covers the full control size and, with ZIndex 9999, sits above the
            // other children of this Canvas; an Opacity of 0 keeps it invisible while it stays in
            // the tree under its name.
            DisablePlanner.Width = this.Width;
            DisablePlanner.Height = this.Height;
            DisablePlanner.Fill = new SolidColorBrush(Colors.Orange);
            DisablePlanner.Opacity = 0;
            DisablePlanner.SetValue(Panel.ZIndexProperty, 9999);
            DisablePlanner.Visibility = Visibility.Visible;
            SetNameProperty(DisablePlanner, "DisablePlanner");
            //Control der Seite zuweisen
            this.Children.Add(DisablePlanner);

            //Grid für Monatsleiste, Monatskalender anlegen
            Grid gTotal = new Grid();
            //Headerhöhe berechnen
            if (HeaderVisible == false)
            {
                // A hidden header collapses its grid row to a height of 0.
                HeaderHeight = 0;
            }
            else if (HeaderHeight == 0 && _headerHeight == 0)
            {
                // With a visible header and HeaderHeight 0, the default of 30 is used when
                // _headerHeight is also 0, and the next branch restores _headerHeight otherwise; a
                // nonzero HeaderHeight is kept as it is.
                HeaderHeight = 30;
            }
            else if (HeaderHeight == 0 && _headerHeight != 0)
            {
                HeaderHeight = _headerHeight;
            }

            //Breite KWs berechnen
            if (ColWeeknumbersVisible == false)
            {
                // Hidden week numbers still leave a 5-pixel first column, and 5 is also the value
                // the next branches treat as unset: 40 is the default, or _colWeekNumbersWidth
                // when that differs from 5.
                ColWeekNumbersWidth = 5;
            }
            else if (ColWeekNumbersWidth == 5 && _colWeekNumbersWidth == 5)
            {
                ColWeekNumbersWidth = 40;
            }
            else if (ColWeekNumbersWidth == 5 && _colWeekNumbersWidth != 5)
            {
                ColWeekNumbersWidth = _colWeekNumbersWidth;
            }
          
            //KC für Column_1 ist Breite=KW,Spalte_2 Breite = Control-Breite-KW
            ColumnDefinition ccol1 = new ColumnDefinition();
            // gTotal splits the width into the week-number column and the remaining content width;
            // with GetWidth() at 600 and the default 40, ccol2 is 560 wide.
            ccol1.Width = new GridLength(ColWeekNumbersWidth);

            ColumnDefinition ccol2 = new ColumnDefinition();
            double ccol2width = GetWidth() - ColWeekNumbersWidth;
            ccol2.Width = new GridLength(ccol2width);

            gTotal.ColumnDefinitions.Add(ccol1);
            gTotal.ColumnDefinitions.Add(ccol2);

            //Haupt-Grid erstellen
            Grid gGrid = new Grid();
            // gGrid sits in the content column and stacks the header, the weekday names and the
            // month area in three rows.
            gGrid.SetValue(Grid.ColumnProperty, 1);
            gGrid.Width = GetWidth() - ColWeekNumbersWidth;

            RowDefinition row1 = new RowDefinition();
            row1.Height = new GridLength(HeaderHeight);
            gGrid.RowDefinitions.Add(row1);

            RowDefinition row2 = new RowDefinition();
            row2.Height = new GridLength(DayNamesHeight);
            gGrid.RowDefinitions.Add(row2);

            RowDefinition row3 = new RowDefinition();
            // The month area gets the height that is left. With GetHeight() at 400, a 30-pixel
            // header and a DayNamesHeight of 20 it is 350, later cut into six week rows of about
            // 58.3 each.
            double row3height = GetHeight() - HeaderHeight - DayNamesHeight;
            row3.Height = new GridLength(row3height);
            gGrid.RowDefinitions.Add(row3);

            //Grid für Monatsleiste erstellen
            Grid gHead = new Grid();
            if (HeaderVisible == false)
            {
                gHead.Visibility = Visibility.Collapsed;
            }
            // The header is 6 pixels narrower than the content column, and its middle column takes
            // that width less the two 25-pixel arrow columns: for example 560 - 6 = 554, and 554 -
            // 50 = 504 for the title.
            gHead.Width = GetWidth() - ColWeekNumbersWidth - 6;
            gHead.HorizontalAlignment = HorizontalAlignment.Left;
 
            ColumnDefinition ccolHead1 = new ColumnDefinition();
            ccolHead1.Width = new GridLength(25);

            ColumnDefinition ccolHead2 = new ColumnDefinition();
            ccolHead2.Width = new GridLength(gHead.Width - 50);

            ColumnDefinition ccolHead3 = new ColumnDefinition();
            ccolHead3.Width = new GridLength(25);

            gHead.ColumnDefinitions.Add(ccolHead1);
            gHead.ColumnDefinitions.Add(ccolHead2);
            gHead.ColumnDefinitions.Add(ccolHead3);

            //<< Button linker Pfeil Monatsleiste
            Button hbPrevious = new Button();
            // The negative TextBlock margin and the null background and border make the button
            // show only the arrow text; IsTabStop false keeps Tab from stopping on it.
            hbPrevious.VerticalContentAlignment = VerticalAlignment.Top;
            TextBlock tbPrevious = new TextBlock();
            tbPrevious.Text = "<<";
            tbPrevious.Margin = new Thickness(-5);
            hbPrevious.Content = tbPrevious;
            hbPrevious.Background = null;
            hbPrevious.BorderBrush = null;
            hbPrevious.Cursor = Cursors.Hand;
            hbPrevious.SetValue(Grid.ColumnProperty, 0);
            hbPrevious.Width = 20;
            hbPrevious.Height = 14;
            hbPrevious.IsTabStop = false;
            hbPrevious.Click += new RoutedEventHandler(hbPrevious_Click);
            //Wenn false linken Pfeil deaktivieren
            if (PreviousMonthButtonVisible == false)
            {
                hbPrevious.Visibility = Visibility.Collapsed;
            }

            //TextBlock für Monatsanzeige oben
            TextBlock tbMonthTitle = new TextBlock();
            tbMonthTitle.SetValue(Grid.ColumnProperty, 1);
            tbMonthTitle.TextAlignment = TextAlignment.Center;
            tbMonthTitle.Width = gHead.Width - 50;
            // months is indexed from 0, hence Month - 1: March (3) reads element 2.
            tbMonthTitle.Text = months.GetValue(this.StartMonth.Month -1) + " " + this.StartMonth.Year;
            // The margin set next centres by ActualHeight, which is still 0 on a TextBlock that
            // has not been laid out, so here the top offset comes to HeaderHeight / 2, 15 for a
            // 30-pixel header.
            tbMonthTitle.Foreground = HeaderTextBrush;

            //Berechnung der y-Position des TB
            double ypos = HeaderHeight / 2 - tbMonthTitle.ActualHeight / 2;
            //Monatsanzeige an y-Position verschieben
            tbMonthTitle.Margin = new Thickness(0, ypos, 0, 0);

            //>> Button rechter Pfeil Monatsleiste
            Button hbNext = new Button();
            // Built like hbPrevious, but placed in the right-hand header column and wired to
            // hbNext_Click.
            hbNext.VerticalContentAlignment = VerticalAlignment.Top;
            TextBlock tbNext = new TextBlock();
            tbNext.Text = ">>";
            tbNext.Margin = new Thickness(-5);
            hbNext.Content = tbNext;
            hbNext.Background = null;
            hbNext.BorderBrush = null;
            hbNext.Cursor = Cursors.Hand;
            hbNext.SetValue(Grid.ColumnProperty, 2);
            hbNext.Width = 20;
            hbNext.Height = 14;
            hbNext.IsTabStop = false;
            hbNext.Click += new RoutedEventHandler(hbNext_Click);
            //Wenn false rechten Pfeil deaktivieren
            if (NextMonthButtonVisible == false)
            {
                hbNext.Visibility = Visibility.Collapsed;
            }

            //Rechteck für den gesamten Infobereich
            Rectangle headerBackground = new Rectangle();
            // The background spans all three header columns and is added to gHead first, so the
            // buttons and title added after it draw on top.
            headerBackground.SetValue(Grid.ColumnSpanProperty, 3);
            headerBackground.Width = gHead.Width;
            headerBackground.Height = gHead.Height;
            headerBackground.Fill = HeaderBackBrush;

            //Monatsleiste hinzufügen
            gHead.Children.Add(headerBackground);
            gHead.Children.Add(hbPrevious);
            gHead.Children.Add(tbMonthTitle);
            gHead.Children.Add(hbNext);

            //Suchindex für den Start des Datums des in der Woche)
            int startIndex = Array.IndexOf(days, FirstDayOfWeek.ToString());
            //Za. dargestellten Zellen in der Breite
            int numberOfDays = 7;
            // numberOfDays is the number of weekday columns: 7, or 6 when Saturday and Sunday
            // share one. This local hides the class member of the same name that
            // MakeSmallWeekendCanvas reads.
            if (SmallWeekend == true)
            {
                numberOfDays = 6;
            }
            //Grid für die Wochentaganzeige definieren
            Grid gDates = new Grid();
            // gDates is narrowed by one pixel for each gap between columns, 6 pixels for seven
            // columns.
            gDates.Width = GetWidth() - ColWeekNumbersWidth - (numberOfDays -1);
            gDates.SetValue(Grid.RowProperty, 1);
            gDates.HorizontalAlignment = HorizontalAlignment.Left;
            //Rechteck für den Hintergund der Wochentage
            Rectangle rDayBackground = new Rectangle();
            rDayBackground.Width = gGrid.Width;
            rDayBackground.Height = DayNamesHeight;
            rDayBackground.SetValue(Panel.ZIndexProperty, 0);
            rDayBackground.Fill = DayNamesBackBrush;
            rDayBackground.SetValue(Grid.ColumnProperty, 0);
            // One background rectangle spans every weekday column and stays behind the names at
            // ZIndex 0.
            rDayBackground.SetValue(Grid.ColumnSpanProperty, numberOfDays);
            gDates.Children.Add(rDayBackground);
            for (int i = 0; i < numberOfDays; i++)
            {

                //Wocheidetage-Spalten anlegen
                ColumnDefinition cCol1 = new ColumnDefinition();
                gDates.ColumnDefinitions.Add(cCol1);

                //TBs für die Wochenanzeige erstellen
                TextBlock tbDays = new TextBlock();
                tbDays.SetValue(Grid.ColumnProperty, i);
                tbDays.Width = gGrid.Width / numberOfDays;
                tbDays.TextAlignment = TextAlignment.Center;
                tbDays.Height = DayNamesHeight;
                tbDays.Foreground = DayNamesTextBrush;
                // startIndex walks forward from FirstDayOfWeek's position in days and wraps to 0
                // once it reaches numberOfDays, not the length of days; with SmallWeekend the
                // entry at index 5 becomes the combined label. Example with FirstDayOfWeek at
                // index 2 and six columns: the labels come from indices 2, 3 and 4, then Sat/Sun,
                // then indices 0 and 1.
                if (startIndex < numberOfDays)
                {
                    if (SmallWeekend == true && startIndex == 5)
                    {//neues TB einfügen
                        tbDays.Text = "Sat/Sun";
                        startIndex++;
                    }
                    else
                    {
                        tbDays.Text = days.GetValue(startIndex).ToString();
                        startIndex++;
                    }
                }
                else
                {
                    startIndex = 0;
                    tbDays.Text = days.GetValue(startIndex).ToString();
                    startIndex++;
                }
                gDates.Children.Add(tbDays);
            }

            //Grid für die Monatstage erstellen
            Grid gMonth = new Grid();
            // DaysGrid holds one rectangle and one header canvas per cell, placed by column and
            // row. Its height and width are copied from row3 and ccol2, so they are known before
            // layout.
            SetNameProperty(gMonth, "DaysGrid");
            gMonth.VerticalAlignment = VerticalAlignment.Top;
            gMonth.HorizontalAlignment = HorizontalAlignment.Left;

            gMonth.SetValue(Grid.RowProperty, 2);
            gMonth.Height = row3.Height.Value;
            gMonth.Width = ccol2.Width.Value;

            DateTime calendarDate = new DateTime(this.StartMonth.Year, this.StartMonth.Month, 1);
            // offsetDays is the column of the 1st: the position of its weekday in days minus that
            // of FirstDayOfWeek, brought into range by adding 7 when negative. Example: the 1st at
            // index 1 and FirstDayOfWeek at index 3 give -2 + 7 = 5, the sixth column.
            int offsetDays = Array.IndexOf(days, calendarDate.DayOfWeek.ToString());
            int indexFirstDayofWeek = Array.IndexOf(days, FirstDayOfWeek.ToString());
            offsetDays = offsetDays - indexFirstDayofWeek;
            if (offsetDays >= 7)
            {
                offsetDays = offsetDays - 5;
            }
            else if (offsetDays < 0)
            {
                offsetDays = offsetDays + 7;
            }
            // With SmallWeekend, column 5 is the Sat/Sun cell, so a 1st in column 6 (a Sunday) goes
            // into that cell after its Saturday, day 0, and the month's cells start from day 0.
            int firstCellDay = 1;
            if (SmallWeekend == true && offsetDays == 6)
            {
                offsetDays = 5;
                firstCellDay = 0;
            }

            // iRowCN and iColumnCN point at the next free cell and carry over into the
            // trailing-days loop further down; iActiveDayOfMonth only records whether
            // firstDayOfMonthID has been set yet.
            int iRowCN = 0;
            int iColumnCN = offsetDays;
            int iActiveDayOfMonth = 0;
            // f runs up to DaysInMonth inclusive. Each single cell is the column or row share less
            // 2 pixels, e.g. 560 / 7 - 2 = 78 wide and 350 / 6 - 2 ≈ 56.3 high.
            for (int f = firstCellDay; f < System.DateTime.DaysInMonth(calendarDate.Year, calendarDate.Month) + 1; f++)
            {
                //Breite der Rechtecke berechnen
                double wBreite = gMonth.Width / numberOfDays - 2;
                double whoehe = gMonth.Height / 6 - 2;

                // The wrap is checked before drawing, so a cell is never placed beyond column
                // numberOfDays - 1; passing the last column starts the next row at column 0.
                if (iColumnCN >= numberOfDays)
                {
                    iColumnCN = 0;
                    iRowCN++;
                }
                
                // A combined Sat/Sun cell holds two days: the extra f++ below plus the loop's own
                // step advances f by two, and the canvas shows f and f + 1. Only single-day cells
                // receive a DateTime Tag in this loop.
                if (SmallWeekend == true && iColumnCN == 5)
                {   //dreifach Rechteck hinzufügen
                    Rectangle rSmallDay2 = MakeRectangle((double)gMonth.Width / numberOfDays - 2, (double)gMonth.Height / 6 - 2, iColumnCN, iRowCN, ActiveMonthBackBrush);
                    gMonth.Children.Add(rSmallDay2);
                    Canvas cvSmallDay2 = MakeSmallWeekendCanvas(f.ToString(), iColumnCN, iRowCN, ActiveMonthTextBrush, ActiveMonthHeaderBackBrush);
                    gMonth.Children.Add(cvSmallDay2);
                    lastDrawnCellName = rSmallDay2.Name;     
                    // In a combined cell f is the first of two days, so the month's first day falls
                    // into this cell when f is 0 or 1, and its last day when f equals DaysInMonth - 1
                    // or DaysInMonth. The first match sets firstDayOfMonthID and later matches set
                    // lastDayOfMonthID.
                    if (f <= 1 | f >= System.DateTime.DaysInMonth(calendarDate.Year, calendarDate.Month) - 1)
                    {
                        if (iActiveDayOfMonth == 0)
                        {
                            firstDayOfMonthID = rSmallDay2.Name;
                            iActiveDayOfMonth++;
                        }
                        else
                        {
                            lastDayOfMonthID = rSmallDay2.Name;
                        }
                    }
                    iColumnCN++;
                    f++;
                }
                else
                {   //neues Rechteck hinzufügen
                    Rectangle rDay = MakeRectangle(wBreite, whoehe, iColumnCN, iRowCN, ActiveMonthBackBrush);
                    gMonth.Children.Add(rDay);
                    lastDrawnCellName = rDay.Name;
                    // Only the 1st and the last day match; whichever match comes first, here or in
                    // the combined branch, fills firstDayOfMonthID, and the later one fills
                    // lastDayOfMonthID.
                    if (f == 1 | f == System.DateTime.DaysInMonth(calendarDate.Year, calendarDate.Month))
                    {
                        if (iActiveDayOfMonth == 0)
                        {
                            firstDayOfMonthID = rDay.Name;
                            iActiveDayOfMonth++;
                        }
                        else
                        {
                            lastDayOfMonthID = rDay.Name;
                        }
                    }
                    // The Tag holds the calendar date of the cell, so f must be a real day here; f
                    // is 0 only for the first combined cell, which takes the other branch.
                    rDay.Tag = new DateTime(this.StartMonth.Year, this.StartMonth.Month, f);

                    Canvas cvDay = MakeHeaderCanvas(f.ToString(), wBreite, whoehe, iColumnCN, iRowCN, ActiveMonthTextBrush, ActiveMonthHeaderBackBrush);
                    gMonth.Children.Add(cvDay);
                    iColumnCN++;
                }
            }


            //Wie viele Zellen vor Monatsanfang zeichnen
            DateTime previousMonth = StartMonth.AddMonths(-1);
            //Wieviele Tage der Vormonat hat
            int iDaysInMonth = System.DateTime.DaysInMonth(previousMonth.Year, previousMonth.Month) + firstCellDay;
            // Leading cells fill columns 0 to offsetDays - 1 of row 0. iDaysInMonth starts at the
            // previous month's length plus firstCellDay and rises by one per cell, so for a 30-day
            // month and offsetDays 3 the cells read 28, 29 and 30. When firstCellDay is 0 they
            // stop one day earlier, because the combined cell holds that day.
            if (ShowDaysBeforeMonth == true)
            {
                for (int f = 0; f < offsetDays; f++)
                {
                    double wBreite2 = gMonth.Width / numberOfDays - 2;
                    double whoehe2 = gMonth.Height / 6 - 3;

                    if (SmallWeekend == true && f == 5)
                    {   //dreifach Rechteck hinzufügen
                        Rectangle rSmallDay = MakeRectangle((double)gMonth.Width / numberOfDays - 2, (double)gMonth.Height / 6 - 2, f, 0, InactiveMonthBackBrush);
                        gMonth.Children.Add(rSmallDay);
                        double dtDay1 = iDaysInMonth - offsetDays;
                        Canvas cvSmallDay = MakeSmallWeekendCanvas(dtDay1.ToString().ToString(), f, 0, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                        gMonth.Children.Add(cvSmallDay);
                        iDaysInMonth += 2;
                    }
                    else
                    {    //ein Rechteck hinzufügen
                        Rectangle rDay2 = MakeRectangle(wBreite2, whoehe2, f, 0, InactiveMonthBackBrush);
                        gMonth.Children.Add(rDay2);
                        int dtDay = iDaysInMonth - offsetDays;
                        // Leading cells carry dates of the previous month in their Tag.
                        rDay2.Tag = new DateTime(previousMonth.Year, previousMonth.Month, dtDay);
                        iDaysInMonth++;
                        Canvas cvDay = MakeHeaderCanvas(dtDay.ToString(), wBreite2, whoehe2, f, 0, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                        gMonth.Children.Add(cvDay);
                    }
                }
            }

            if (ShowDaysAfterMonth == true)
            {//Zeichnet die Zellen nach dem Monatsende
                // Trailing cells continue from where the month loop stopped and number the next
                // month's days from 1 until row 5 is full. An iteration that wraps the column
                // draws nothing and only advances the row, so the loop ends once iRowCN reaches 6.
                // Example with seven columns: after a last day in column 3 of row 4, days 1 to 3
                // fill columns 4 to 6 and days 4 to 10 fill row 5.
                int iDtDay = 1;
                int iRow = 0;
                while (iRowCN < 6 )
                {
                    double dBreite2 = gMonth.Width / numberOfDays - 2;
                    double dHoehe2 = gMonth.Height / 6 - 2;
                    if (iColumnCN >= numberOfDays)
                    {
                        iColumnCN = 0;
                        iRowCN++;
                    }
                    else if (SmallWeekend == true && iColumnCN == 5)
                    {   
                        //dreifach Rechteck hinzufügen
                        if (iRowCN == 5)
                        {
                            // A combined cell in the last row is shifted up 2 pixels; in either
                            // branch it takes two days, so iDtDay steps by 2.
                            Rectangle rSmallDay4 = MakeRectangle((double)gMonth.Width / numberOfDays - 2, (double)gMonth.Height / 6 - 2, iColumnCN, iRowCN, InactiveMonthBackBrush);
                            rSmallDay4.Margin = new Thickness(0, -2, 0, 0);
                            gMonth.Children.Add(rSmallDay4);
                            Canvas cvSmallDay3 = MakeSmallWeekendCanvas(iDtDay.ToString(), iColumnCN, iRowCN, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                            gMonth.Children.Add(cvSmallDay3);

                        }
                        else
                        {
                            Rectangle rSmallDay3 = MakeRectangle((double)gMonth.Width / numberOfDays - 2, (double)gMonth.Height / 6 - 2, iColumnCN, iRowCN, InactiveMonthBackBrush);
                            gMonth.Children.Add(rSmallDay3);
                            Canvas cvSmallDay2 = MakeSmallWeekendCanvas(iDtDay.ToString(), iColumnCN, iRowCN, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                            gMonth.Children.Add(cvSmallDay2);
                        }
                        iDtDay = iDtDay + 2;
                        iDaysInMonth = iDaysInMonth + 2;
                        iColumnCN++;
                    }
                    else
                    {   //ein Rechteck hinzufügen
                        Rectangle rDay2 = MakeRectangle(dBreite2, dHoehe2, iColumnCN, iRowCN, InactiveMonthBackBrush);
                        gMonth.Children.Add(rDay2);

                        // Trailing cells carry dates of the following month, counted from its 1st.
                        rDay2.Tag = new DateTime(this.StartMonth.AddMonths(1).Year, this.StartMonth.AddMonths(1).Month, iDtDay);

                        Canvas cvDay = MakeHeaderCanvas(iDtDay.ToString(), dBreite2, dHoehe2, iColumnCN, iRowCN, InactiveMonthTextBrush, InactiveMonthHeaderBackBrush);
                        gMonth.Children.Add(cvDay);

                        iDtDay++;
                        iColumnCN++;
                        // lastDrawnCellName stops following trailing cells once they reach row 5.
                        if (iRowCN != 5)
                        {
                            lastDrawnCellName = rDay2.Name;
                        }
                    }
                    iRow++;
                }
            }
            //KW-Grid anlegen
            Grid gKW2 = new Grid();
            // Row 0 of the week-number grid is a spacer as tall as the header plus the weekday
            // row, so the week rows below line up with the month area.
            if (ColWeeknumbersVisible == false)
            {
                gKW2.Visibility = Visibility.Collapsed;
            }
            gKW2.SetValue(Grid.ColumnProperty, 0);

            RowDefinition rdKWEmpty = new RowDefinition();
            rdKWEmpty.Height = new GridLength(HeaderHeight + DayNamesHeight);
            gKW2.RowDefinitions.Add(rdKWEmpty);

            RowDefinition rdKW = new RowDefinition();
            rdKW.Height = GridLength.Auto;
            gKW2.RowDefinitions.Add(rdKW);

            TextBlock tbWK = new TextBlock();
            tbWK.Text = "";
            tbWK.SetValue(Grid.RowProperty, 0);
            tbWK.Width = ColWeekNumbersWidth;
            gKW2.Children.Add(tbWK);

            Grid gKW = new Grid();
            gKW.SetValue(Grid.RowProperty, 1);
            RowDefinition rKW01 = new RowDefinition();
            // Six week rows, each a sixth of the month area, the same pitch as the day cells.
            rKW01.Height = new GridLength(gMonth.Height / 6);
            gKW.RowDefinitions.Add(rKW01);

            RowDefinition rKW02 = new RowDefinition();
            rKW02.Height = new GridLength(gMonth.Height / 6);
            gKW.RowDefinitions.Add(rKW02);

            RowDefinition rKW03 = new RowDefinition();
            rKW03.Height = new GridLength(gMonth.Height / 6);
            gKW.RowDefinitions.Add(rKW03);

            RowDefinition rKW04 = new RowDefinition();
            rKW04.Height = new GridLength(gMonth.Height / 6);
            gKW.RowDefinitions.Add(rKW04);

            RowDefinition rKW05 = new RowDefinition();
            rKW05.Height = new GridLength(gMonth.Height / 6);
            gKW.RowDefinitions.Add(rKW05);

            RowDefinition rKW06 = new RowDefinition();
            rKW06.Height = new GridLength(gMonth.Height / 6);
            gKW.RowDefinitions.Add(rKW06);
            int iMaxRow =0;
            //Maximale Zeilenanzahl
            char[] spltID;
            // With trailing days all six rows are filled; otherwise the row count comes from the
            // last day's cell name. With this.Name removed, that name is read as a 13-character
            // prefix followed by column, 'X' and row, so a remainder of 3X4 gives row 4 and
            // therefore 5 week numbers.
            if (ShowDaysAfterMonth == true)
            {
                iMaxRow = 6;
            }
            else
            {
                string sZellenID = lastDayOfMonthID.Replace(this.Name, "");
                string sLDMI = sZellenID.Substring(13, sZellenID.Length - 13);
                spltID = new char[]{'X'};
                string[] sCellNRID = (sLDMI.Split(spltID));
                string sCellNR = sCellNRID[1];
                iMaxRow = Int32.Parse(sCellNR) + 1;
            }
            //KWs anzeigen
            for (int f = 0; f < iMaxRow; f++)
            {
                TextBlock tbWeekNumber = new TextBlock();
                DateTime calendarDate2 = new DateTime(this.StartMonth.Year, this.StartMonth.Month, 1);
    
                // Each row shows the ISO week of the date f weeks after the 1st, so the count
                // wraps at the real end of the ISO year (week 52 or 53).
                int iWeekNumber = weekNumber(calendarDate2.AddDays(7 * f));
                
                tbWeekNumber.Text = "wk." + iWeekNumber;
                tbWeekNumber.HorizontalAlignment = HorizontalAlignment.Center;
                tbWeekNumber.VerticalAlignment = VerticalAlignment.Center;
                tbWeekNumber.SetValue(Grid.RowProperty, f);
                tbWeekNumber.Width = ColWeekNumbersWidth;
                tbWeekNumber.Foreground = WeekNumberTextBrush;
                // The 270-degree turn stands the text upright along the column; ActualWidth is
                // still 0 before layout, so CenterX comes to 5.
                if (RotateWeekNumbers == true)
                {
                    RotateTransform rt = new RotateTransform();
                    rt.Angle = 270;
                    rt.CenterX = tbWeekNumber.ActualWidth / 2 + 5;
                    rt.CenterY = 0.5;
                    tbWeekNumber.RenderTransform = rt;
                }
                gKW.Children.Add(tbWeekNumber);
            }
            //KW-Hintergrund
            Rectangle weekBackground = new Rectangle();
            // The background spans both rows and is added before gKW, so the week numbers draw
            // over it.
            weekBackground.SetValue(Grid.RowSpanProperty, 2);
            weekBackground.Width = gKW.Width;
            weekBackground.Height = gKW.Height;
            weekBackground.Fill = ColWeekNumbersBackBrush;

            //Zeilen in KWs einfügen
            gKW2.Children.Add(weekBackground);
            gKW2.Children.Add(gKW);

            //Hauptgrid aufbauen
            //KWs einfügen
            gTotal.Children.Add(gGrid);
            // gGrid and gKW2 take columns 1 and 0 of gTotal from their attached Column values.
            // Inside gGrid, gHead has no Row set and so falls in row 0, above gDates in row 1 and
            // gMonth in row 2.
            gTotal.Children.Add(gKW2);

            //Wochentage und Monatsraster einfügen
            gGrid.Children.Add(gDates);
            gGrid.Children.Add(gMonth);
            gGrid.Children.Add(gHead);

            //Hauptraster auf Control einfügen, Control-Content zuweisen
            this.Children.Add(gTotal);

            //Zeilenhöhe berechnen
            dRowHeight = (GetHeight() - HeaderHeight - DayNamesHeight) / 6;
            // Adjust the displayed wrong name 
            firstDayOfMonthID = firstDayOfMonthID.Replace(this.Name, "");
            //Erstes Rechteck des Monats in Grundfarbe setzen
            Rectangle rFirstDay = (Rectangle)this.FindName(this.Name + firstDayOfMonthID);
            // The first-day id was stored without this.Name, so the lookup adds it back. Filling
            // the rectangle with SelectionBrush makes the planner open with the 1st selected,
            // while dRowHeight keeps the same week-row height as the grid above.
            if (rFirstDay != null)
            {
                rFirstDay.Fill = SelectionBrush;
            }

            //Fokusrahmen zeichnen
            DoubleCollection doubleCol = new DoubleCollection();
            // A single dash value of 1.5 gives dashes and gaps of equal length, which draws a
            // dotted outline.
            doubleCol.Add(1.5);
            //Fokusrahmen-Rechteck anlegen und Eigenschaften festlegen
            Rectangle focusIndicator = new Rectangle();
            SetNameProperty(focusIndicator, "FocusIndicator");
            focusIndicator.StrokeDashArray = doubleCol;
            focusIndicator.Stroke = new SolidColorBrush(Colors.Black);
            focusIndicator.HorizontalAlignment = HorizontalAlignment.Left;
            focusIndicator.VerticalAlignment = VerticalAlignment.Top;
            // The focus outline goes into the first day's parent panel and is positioned by
            // SetFocusIndicator; when the first day is not found, no indicator is added at all.
            if (rFirstDay != null)
            {
                //Fokusrahmen auf Rechteck positionieren
                Grid firstDay = (Grid)rFirstDay.Parent;
                if (firstDay != null)
                {
                    // Focusindikator auf erstem Tag im Planer positionieren
                    firstDay.Children.Add(focusIndicator);
                }
                //Erste Zelle für den Fokus zuweisen
                SetFocusIndicator(rFirstDay);
            }
            //Cutoff the "Rectangle" string from the control name.
            string xyzZellenID = firstDayOfMonthID.Substring(13, firstDayOfMonthID.Length - 13);
            //Split the control name in X and Y
            spltID = new char[] { 'X' };
            // The stripped id is read as a 13-character prefix followed by column, 'X' and row.
            // The two parts rebuild the RectangleCANV<column>X<row> name that
            // MakeSmallWeekendCanvas also gives its outer canvas. That canvas was added after the
            // cell's rectangle and so lies over it, and a transparent background lets the
            // selection fill underneath show through.
            string[] sxyz = (xyzZellenID.Split(spltID));
            // Adjust the control name (search existing control name)
            Canvas rZell = (Canvas)this.FindName(this.Name + "RectangleCANV" + sxyz[0] + "X" + sxyz[1]);
            if (rZell != null)
            {// Control found then set transparent.
                rZell.Background = new SolidColorBrush(Colors.Transparent);
            }

            //DragID zuweisen
            startDragID = firstDayOfMonthID;
            // Dragging and keyboard moves both start from the first day, using the id without
            // this.Name.
            startKeyBID = firstDayOfMonthID;
            //Meldung bei aktivem Demomode anzeigen
            SetDemoMsg();
            
            //Start-Focus
            ContentControl FOCUS = new ContentControl();
            // An empty ContentControl that is a tab stop is added last and takes keyboard focus
            // after each rebuild.
            SetNameProperty(FOCUS, "FOCUS");
            FOCUS.IsTabStop = true;
            this.Children.Add(FOCUS);
            FOCUS.Focus(); 
        }

        //
        // TextBlock für bestimmte Position im Grid erstellen
        //
        private TextBlock MakeTextBlock(string text, int iColumn, int iRow, Brush foreground)
        {
            //TB für die Monatstage erstellen
            TextBlock tb = new TextBlock();
            // The name follows the TextBlockCELL<column>X<row> pattern also used in
            // MakeSmallWeekendCanvas. The 15-pixel height and top alignment keep the number in the
            // top strip of its cell, and ZIndex 10 raises it above siblings with a lower ZIndex in
            // the same panel.
            tb.Text = text;
            SetNameProperty(tb, "TextBlockCELL" + iColumn + "X" + iRow);
            tb.Padding = new Thickness(2, 2, 0, 0);
            tb.SetValue(Grid.ColumnProperty, iColumn);
            tb.SetValue(Grid.RowProperty, iRow);
            tb.Height = 15;
            tb.VerticalAlignment = VerticalAlignment.Top;
            tb.Foreground = foreground;
            tb.SetValue(Panel.ZIndexProperty, 10);

            return tb;
        }

        //
        //Gibt Canvas mit der Kombination Überschrift/Kalender-Eintrag = Wochenenden
        //
        private Canvas MakeSmallWeekendCanvas(string text, int iColumn, int iRow, Brush bTxtForeground, Brush bCBackground)
        {
            // Builds a cell split into two halves stacked vertically: cvHeader at the top for day
            // one and cvInner pushed down by half a week row for day two. Both sit inside cvOuter,
            // which takes the grid position and the mouse handlers.
            Canvas cvOuter = new Canvas();            

            Canvas cvHeader = new Canvas();
            Canvas cvInner = new Canvas();

            cvHeader.Background = bCBackground;
            cvInner.Background = bCBackground;

            TextBlock tb = new TextBlock();
            tb.Text = text;
            SetNameProperty(tb, "TextBlockCELL" + iColumn + "X" + iRow);

            tb.Padding = new Thickness(2, 0, 0, 0);
            tb.VerticalAlignment = VerticalAlignment.Top;
            tb.Foreground = bTxtForeground;
            tb.SetValue(Panel.ZIndexProperty, 10);

            Rectangle rSmallRectHead = new Rectangle();
            // numberOfDays here is the class member, not the local of DrawMonthPlanner. Each half
            // is the content width divided by that count less 1, and half a week row high: with
            // 560 and 7 that is 79 wide, and with a 350-pixel month area 350 / 6 / 2 ≈ 29.2 high.
            rSmallRectHead.Width = ((double)GetWidth() - ColWeekNumbersWidth) / (double)numberOfDays - 1;
            // A Transparent fill is hit-testable in WPF, unlike a null one, so the empty halves
            // still take part in mouse hit testing and pass events up to cvOuter's handlers.
            rSmallRectHead.Fill = new SolidColorBrush(Colors.Transparent);
            rSmallRectHead.Height = ((double)GetHeight() - HeaderHeight - DayNamesHeight) / 6 / 2;
            rSmallRectHead.Margin = new Thickness(0, 0, 1, 0);
            // The XDayOne and XDayTwo suffixes keep the two halves' names apart from each other
            // and from the outer RectangleCANV<column>X<row> canvas.
            SetNameProperty(rSmallRectHead, "RectangleCELL" + iColumn + "X" + iRow + "XDayOne");

            cvHeader.Children.Add(rSmallRectHead);
            cvHeader.Children.Add(tb);
            // tb.ActualHeight is still 0 until layout, but a Canvas does not clip its children by
            // default, so the text still shows.
            cvHeader.Height = tb.ActualHeight;
            cvHeader.Width = ((double)GetWidth() - ColWeekNumbersWidth) / (double)numberOfDays - 2;
            cvHeader.Margin = new Thickness(1, 1, 1, 0);
            SetNameProperty(cvHeader, "RectangleCANV" + iColumn + "X" + iRow + "XDayOne");

            TextBlock tb2 = new TextBlock();
            // Day two is the parsed day one plus 1, so text must be a plain integer or Int32.Parse
            // throws; "0" yields 0 and 1, and "6" yields 6 and 7.
            int dayOne = Int32.Parse(text);
            tb2.Text = (++dayOne).ToString();
            SetNameProperty(tb2, "TextBlockCELL" + iColumn + "X" + iRow + "XDayTwo");

            tb2.Padding = new Thickness(2, 0, 0, 0);
            tb2.VerticalAlignment = VerticalAlignment.Top;
            tb2.Foreground = bTxtForeground;
            tb2.SetValue(Panel.ZIndexProperty, 10);

            Rectangle rSmallRect = new Rectangle();
            rSmallRect.Width = ((double)GetWidth() - ColWeekNumbersWidth) / (double)numberOfDays-1;
            rSmallRect.Fill = new SolidColorBrush(Colors.Transparent);
            rSmallRect.Height = ((double)GetHeight() - HeaderHeight - DayNamesHeight) / 6 / 2;
            rSmallRect.Margin = new Thickness(0, 0, 1, 0);
            SetNameProperty(rSmallRect, "RectangleCELL" + iColumn + "X" + iRow + "XDayTwo");

            cvInner.Children.Add(rSmallRect);
            cvInner.Children.Add(tb2);
            cvInner.Width = ((double)GetWidth() - ColWeekNumbersWidth) / (double)numberOfDays - 2;
            // A top margin of half a week row places cvInner directly under cvHeader inside
            // cvOuter.
            cvInner.Margin = new Thickness(1, (((double)GetHeight() - HeaderHeight - DayNamesHeight)) / 6 / 2, 1, 0);
            cvInner.Height = tb.ActualHeight;
            SetNameProperty(cvInner, "RectangleCANV" + iColumn + "X" + iRow + "XDayTwo");

            SetNameProperty(cvOuter, "RectangleCANV" + iColumn + "X" + iRow);
            cvOuter.SetValue(Grid.ColumnProperty, iColumn);
            cvOuter.SetValue(Grid.RowProperty, iRow);
            // Only cvOuter gets the mouse handlers; events raised on the inner canvases,
            // rectangles and text bubble up to it.
            cvOuter.MouseMove += new MouseEventHandler(rect_MouseMove);
            cvOuter.MouseLeftButtonDown += new MouseButtonEventHandler(rect_MouseLeftButtonDown);
            cvOuter.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);

            cvOuter.Children.Add(cvHeader);
            cvOuter.Children.Add(cvInner);


            return cvOuter;
        }
    }
}
