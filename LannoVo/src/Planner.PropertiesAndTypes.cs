using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;

namespace LannoVo
{
    /// <summary>
    /// the Planner Control
    /// </summary>
    public partial class Planner : Canvas, IPlanner
    {
        /// <summary>
        /// Every assignment forces a full redraw.
        /// </summary>
        [DefaultValue(0)]
        [DescriptionAttribute("The layer displayed in the Planner. The value 0 means all layers are displayed.")]
        public long Layer
        {
            get { return layer; }
            set
            {
                // 0 is not special-cased here; displaying all layers when Layer is 0 depends on
                // how the refresh reads layer.
                layer = value;

                this.Refresh();
            }
        }
        /// <summary>
        /// The height of each line in the planner
        /// </summary>
        public double RowHeight
        {
            get { return cellHeight; }
            set
            {
                // A zero or negative height is accepted unchecked and passed straight to the
                // redraw.
                cellHeight = value;

                this.Refresh();
            }
        }
        /// <summary>
        /// The number of lines in the planner
        /// </summary>
        public double RowCount
        {
            get { return rowCount; }
        }

        /// <summary>
        /// The index is stored without a range check, so -1 or a value past the item count reaches
        /// the refresh unchanged.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The color of the selection
        /// </summary>
        public Brush SelectionBrush
        {
            get { return selectionBrush; }
            set
            {
                selectionBrush = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The end position of the selection
        /// </summary>
        public int SelectionEnd
        {
            // SelectionEnd, SelectionPosition and SelectionStart are read-only here; the drag
            // fields behind them are set only by the control itself.
            get { return selectionEnd; }
        }
        /// <summary>
        /// The indicator position in the selection.
        /// </summary>
        public int SelectionPosition
        {
            get { return selectionResource; }
        }
        /// <summary>
        /// The start position of the selection
        /// </summary>
        public int SelectionStart
        {
            get { return selectionStart; }
        }
        /// <summary>
        /// The position to display after a refresh
        /// </summary>
        public double ScrollPositionHorizontal
        {
            // The value is kept for the next refresh rather than scrolling at once, which is why
            // the setter triggers a redraw.
            get { return scrollOffsetHorizontal; }
            set
            {
                scrollOffsetHorizontal = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The position to display after a refresh
        /// </summary>
        public double ScrollPositionVertical
        {
            get { return scrollOffsetVertical; }
            set
            {
                scrollOffsetVertical = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The start time of the planner
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(DateTypeConverter))]
        public DateTime StartTime
        {
            // Changing the start moves the visible period, so items loaded for the old period are
            // dropped before the grid size is recalculated.
            get { return spanStart; }
            set
            {
                spanStart = value;
                // The clear must come before RecalculateGridSize so that the rebuilt grid is not
                // populated with items from the old period.
                if (this.Databinding != null)
                { this.ClearDBItems(); }
                this.RecalculateGridSize();
                this.Refresh();
            }
        }
        /// <summary>
        /// The color that should be used to color the ActiveRows lines
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush ActiveRowBrush
        {
            get { return activeRowBrushValue; }
            set
            {
                activeRowBrushValue = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The color that should be used to color the ActiveRowsSecondary lines
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush ActiveRowSecondaryBrush
        {
            get { return activeRowSecondaryBrushValue; }
            set
            {
                activeRowSecondaryBrushValue = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The Brush that should be used to paint the TimeAxis
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush TimeAxisBrush
        {
            get { return timeAxisBrush; }
            set
            {
                timeAxisBrush = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The Back Brush that should be used to paint the TimeAxisBackground
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush TimeAxisBackBrush
        {
            get { return timeAxisBackBrush; }
            set
            {
                timeAxisBackBrush = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The Brush that should be used to paint the TimeAxisBorder
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush TimeAxisBorderBrush
        {
            get { return timeAxisBorderBrush; }
            set
            {
                timeAxisBorderBrush = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The Color of the current time
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush TimeAxisCurrentBrush
        {
            get { return currentTimeForeground; }
            set
            {
                currentTimeForeground = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The Color of the Back of the current time
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush CurrentBackBrush
        {
            get { return currentBackBrushValue; }
            set
            {
                currentBackBrushValue = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The format the times should be displayed in
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        [DefaultValue("HH:mm")]
        public string DisplayFormat
        {
            get { return displayFormatValue; }
            set
            {
                displayFormatValue = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The color that should be used to color the InactiveRows lines
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush InactiveRowBrush
        {
            get { return inactiveRowBrushValue; }
            set
            {
                inactiveRowBrushValue = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The color that should be used to color the InactiveRowsSecondary lines
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush InactiveRowSecondaryBrush
        {
            get { return inactiveRowSecondaryBrushValue; }
            set
            {
                inactiveRowSecondaryBrushValue = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The Brush that should be used to paint the Occupied rows
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush OccupiedBrush
        {
            get { return occupiedBrushValue; }
            set
            {
                occupiedBrushValue = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The Brush that should be used to paint the OccupiedBackground
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Brush OccupiedBackBrush
        {
            get { return occupiedBackBrush; }
            set
            {
                occupiedBackBrush = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The position of the time axis
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public Position TimeAxisPosition
        {
            // Both, First, Last and None are the Position values; the setter accepts any of them
            // without validation.
            get { return timeAxisPosition; }
            set
            {
                timeAxisPosition = value;
                this.Refresh();
            }
        }

        public bool TimeAxisRepeat
        {
            get { return timeAxisRepeat; }
            set
            {
                timeAxisRepeat = value;
                this.Refresh();
            }
        }
        [CategoryAttribute("TimeAxis")]
        public bool TimeAxisRotate
        {
            get { return timeAxisRotate; }
            set
            {
                timeAxisRotate = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Show the current time
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public bool ShowCurrent
        {
            get { return highlightCurrentTime; }
            set
            {
                highlightCurrentTime = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The width of the time axis
        /// </summary>
        [CategoryAttribute("TimeAxis")]
        public double TimeAxisSize
        {
            get { return timeAxisSize; }
            set
            {
                timeAxisSize = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The content of the tooltip
        /// </summary>
        public object ToolTip
        {
            // The tooltip is kept by ToolTipService on the control itself rather than in a field,
            // so it survives a refresh without being stored again.
            get { return ToolTipService.GetToolTip(this); }
            set
            {
                ToolTipService.SetToolTip(this, value);
                this.Refresh();

            }
        }
        /// <summary>
        /// Gets or sets a value indicating that whether multi cells could be selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if multi cells could be selected; otherwise, <c>false</c>.
        /// </value>
        public bool MultiCellSelect
        {
            get { return multiCellSelect; }
            set { multiCellSelect = value; this.Refresh(); }
        }
        /// <summary>
        /// The max number of days displayed in one planner page.
        /// E.g. set it to 1 just to display hours when one day.
        /// </summary>
        /// <value>The max number of days.</value>
        public int NumberOfDays
        {
            get { return dayCount; }
            // Values below 1 are clamped to 1, so at least one day is always shown; for example 0
            // or -3 becomes 1.
            set { dayCount = (value < 1) ? 1 : value; this.Refresh(); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [multi select] is enabled.
        /// </summary>
        /// <value><c>true</c> if [multi select]; otherwise, <c>false</c>.</value>
        public bool MultiSelect
        {
            get { return multiSelect; }
            set { multiSelect = value; this.Refresh(); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [multi user].
        /// </summary>
        /// <value><c>true</c> if [multi user]; otherwise, <c>false</c>.</value>
        public bool MultiUser
        {
            get { return multiUser; }
            set { multiUser = value; this.Refresh(); }
        }
        /// <summary>
        /// Gets or sets the multi user interval.
        /// </summary>
        /// <value>The multi user interval.</value>
        public int MultiUserInterval
        {
            get { return multiUserInterval; }
            set
            {
                // The interval is clamped to a minimum of 1, so a zero or negative value never
                // reaches the periodic refresh; for example 0 becomes 1.
                if (value < 1)
                {
                    this.multiUserInterval = 1;
                }
                else
                {
                    this.multiUserInterval = value;
                }
                this.Refresh();
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="SelectionMode"/> of the planner.
        /// </summary>
        /// <value>The mode.</value>
        public SelectionMode Mode
        {
            get
            {
                return this.selectionMode;
            }
            set
            {
                // Switching between horizontal and vertical selection changes the grid layout, so
                // the grid size is recalculated before the redraw.
                this.selectionMode = value;
                this.RecalculateGridSize();
                this.Refresh();
            }
        }
        /// <summary>
        /// Gets the period start date.
        /// </summary>
        /// <value>The period start date.</value>
        public DateTime PeriodStartDate
        {
            // PeriodStartDate and PeriodEndDate are read-only; they expose periodStartDate and
            // periodEndDate, which only the control updates.
            get { return periodStartDate; }

        }
        /// <summary>
        /// Gets the period end date.
        /// </summary>
        /// <value>The period end date.</value>
        public DateTime PeriodEndDate
        {
            get { return periodEndDate; }

        }
        /// <summary>
        /// Gets or sets the recurrency glyph of item.
        /// </summary>
        /// <value>The recurrency glyph.</value>
        public string RecurrencyGlyph
        {
            get { return recurrencyGlyph; }
            set { recurrencyGlyph = value; this.Refresh(); }
        }
        /// <summary>
        /// The datatemplate which should be shown if the item is edited
        /// </summary>
        public DataTemplate ItemEditingContent
        {
            get { return itemEditingContent; }
            set { itemEditingContent = value; this.Refresh(); }
        }
        /// <summary>
        /// The <see cref="PlannerPositionList"/> with all <see cref="PlannerPosition"/>
        /// </summary>
        public PlannerPositionList Positions
        {
            get { return (PlannerPositionList)GetValue(PositionsProperty); }
            set { SetValue(PositionsProperty, value); }
        }

        /// <summary>
        /// This is the change callback for PositionsProperty; the positions define the rows, so the
        /// grid is resized before the redraw.
        /// </summary>
        private static void OnPositionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered on Planner, so the cast is expected to succeed; it would
            // throw if this callback were attached to another type.
            Planner p = d as Planner;
            p.RecalculateGridSize();
            p.Refresh();
        }

        /// <summary>
        /// This is a mutable red, green and blue triple with no alpha channel; each channel ranges
        /// from 0 to 255.
        /// </summary>
        internal class ColorChannels
        {
            byte redValue;
            byte greenValue;
            byte blueValue;

            public ColorChannels()
            {
            }

            public byte Red()
            {
                return redValue;
            }
            public void Red(byte value)
            {
                redValue = value;
            }

            public byte Green()
            {
                return greenValue;
            }
            public void Green(byte value)
            {
                greenValue = value;
            }

            public byte Blue()
            {
                return blueValue;
            }
            public void Blue(byte value)
            {
                blueValue = value;
            }
        }

        /// <summary>
        /// Event argument class for the CellPaint event
        /// </summary>
        public class CellBackgroundEventArgs : RoutedEventArgs
        {
            int rowValue;
            int colValue;
            Brush backgroundValue;

            internal CellBackgroundEventArgs(int row, int col, Brush background)
            {
                this.Row = row;
                this.Col = col;
                this.Background = background;
            }
            /// <summary>
            /// The row number of the cell
            /// </summary>
            public int Row
            {
                get { return rowValue; }
                private set { rowValue = value; }
            }
            /// <summary>
            /// The col number of the cell
            /// </summary>
            public int Col
            {
                get { return colValue; }
                private set { colValue = value; }
            }
            /// <summary>
            /// The Background Brush for the cell
            /// </summary>
            public Brush Background
            {
                get { return backgroundValue; }
                set { backgroundValue = value; }
            }
        }
        /// <summary>
        /// Event argument class for the CellClick and CellDoubleClick event
        /// </summary>
        public class CellEventArgs : RoutedEventArgs
        {
            int rowValue;
            int colValue;

            internal CellEventArgs(int row, int col)
            {
                this.Row = row;
                this.Col = col;
            }
            /// <summary>
            /// The row number of the clicked cell
            /// </summary>
            public int Row
            {
                get { return rowValue; }
                private set { rowValue = value; }
            }
            /// <summary>
            /// The col number of the clicked cell
            /// </summary>
            public int Col
            {
                get { return colValue; }
                private set { colValue = value; }
            }
        }
        /// <summary>
        /// Event argument class for the CellPaint event
        /// </summary>
        public class CellTextEventArgs : RoutedEventArgs
        {
            int rowValue;
            int colValue;
            string textValue;

            internal CellTextEventArgs(int row, int col, string text)
            {
                this.Row = row;
                this.Col = col;
                this.Text = text;
            }
            /// <summary>
            /// The row number of the cell
            /// </summary>
            public int Row
            {
                get { return rowValue; }
                private set { rowValue = value; }
            }
            /// <summary>
            /// The col number of the cell
            /// </summary>
            public int Col
            {
                get { return colValue; }
                private set { colValue = value; }
            }
            /// <summary>
            /// The text of the cell
            /// </summary>
            public string Text
            {
                get { return textValue; }
                set { textValue = value; }
            }
        }
        /// <summary>
        /// Event argument class for the PlannerItemAllowMove and PlannerItemAllowSize Events
        /// </summary>
        public class PlannerItemAllowEventArgs : RoutedEventArgs
        {
            PlannerItem itemValue;
            AllowType allowValue;

            internal PlannerItemAllowEventArgs(PlannerItem item, AllowType allow)
            {
                this.Item = item;
                this.Allow = allow;
            }
            /// <summary>
            /// The PlannerItem to confirm
            /// </summary>
            public PlannerItem Item
            {
                get { return itemValue; }
                private set { itemValue = value; }
            }
            /// <summary>
            /// The AllowType to confirm the PlannerItem
            /// </summary>
            public AllowType Allow
            {
                get { return allowValue; }
                set { allowValue = value; }
            }
        }
        /// <summary>
        /// Event argument class for the PlannerItemResize, PlannerItemMoved, PlannerItemClicked, PlannerItemCreated, PlannerItemDeleted and PlannerItemChanged events
        /// </summary>
        public class PlannerItemEventArgs : RoutedEventArgs
        {
            PlannerItem itemValue;

            internal PlannerItemEventArgs(PlannerItem item)
            {
                this.Item = item;
            }
            /// <summary>
            /// The PlannerItem that was resized, moved, clicked, created, deleted or changed
            /// </summary>
            public PlannerItem Item
            {
                get { return itemValue; }
                private set { itemValue = value; }
            }
        }
        /// <summary>
        /// Event argument class for the PlannerItemStartPaint and PlannerItemFinishedPaint events
        /// </summary>
        public class PlannerItemOffsetEventArgs : RoutedEventArgs
        {
            PlannerItem itemValue;
            Point offsetValue;

            internal PlannerItemOffsetEventArgs(PlannerItem item, Point offset)
            {
                this.Item = item;
                this.Offset = offset;
            }
            /// <summary>
            /// The PlannerItem that was resized or moved
            /// </summary>
            public PlannerItem Item
            {
                get { return itemValue; }
                private set { itemValue = value; }
            }
            /// <summary>
            /// The Offset for a mouse move or the StopPosition for a Paint
            /// </summary>
            public Point Offset
            {
                get { return offsetValue; }
                private set { offsetValue = value; }
            }
        }
        /// <summary>
        /// Event argument class for the time axis text event
        /// </summary>
        public class TimeAxisTextEventArgs : RoutedEventArgs
        {
            int indexValue;
            int posValue;
            string textValue;
            internal TimeAxisTextEventArgs(int index, int pos, string text)
            {
                this.Index = index;
                this.Pos = pos;
                this.Text = text;
            }
            /// <summary>
            /// The current index of the timeaxis
            /// </summary>
            public int Index
            {
                get { return indexValue; }
                private set { indexValue = value; }
            }
            /// <summary>
            /// The current position of the time axis
            /// </summary>
            public int Pos
            {
                get { return posValue; }
                private set { posValue = value; }
            }
            /// <summary>
            /// The text that display inside the time axis cell
            /// </summary>
            public string Text
            {
                get { return textValue; }
                set { textValue = value; }
            }
        }
        /// <summary>
        /// Event argument class for the TimeAxisUpdate event
        /// </summary>
        public class TimeAxisTimeEventArgs : RoutedEventArgs
        {
            int indexValue;
            int posValue;
            DateTime timeStampValue;
            internal TimeAxisTimeEventArgs(int index, int pos, DateTime timeStamp)
            {
                this.Index = index;
                this.Pos = pos;
                this.TimeStamp = timeStamp;
            }
            /// <summary>
            /// The current index of the timeaxis
            /// </summary>
            public int Index
            {
                get { return indexValue; }
                private set { indexValue = value; }
            }
            /// <summary>
            /// The current position of the time axis
            /// </summary>
            public int Pos
            {
                get { return posValue; }
                private set { posValue = value; }
            }
            /// <summary>
            /// The time stamp of the current cell
            /// </summary>
            public DateTime TimeStamp
            {
                get { return timeStampValue; }
                set { timeStampValue = value; }
            }
        }

        /// <summary>
        /// This enum is the set of answers a handler can give through
        /// PlannerItemAllowEventArgs.Allow.
        /// </summary>
        public enum AllowType
        {
            AllowWithConfirmation,
            AllowWithoutConfirmation,
            NotAllowed
        }

        public enum DayMapType
        {
            MultiDay,
            MultiResource,
            MultiDayResource,
            MultiResourceDay,
            Standard
        }

        public enum EditModes
        {
            Detail,
            InPlace,
            PopupDetail,
            None
        }

        public enum HeaderType
        {
            Header,
            Group
        }

        public enum Position
        {
            Both,
            First,
            Last,
            None
        }

        public enum Range
        {
            Active,
            Full
        }

        public enum SelectionMode
        {
            Horizontal,
            Vertical
        }

        private enum CursorDirection
        {
            Down,
            Left,
            Right,
            Up,
            None
        }
    }
}
