/*
 * Implements range selection and keyboard movement for a month grid. Each day cell is a named
 * Rectangle paired with a named Canvas, found through FindName by joining this.Name, a prefix, the
 * column, a separator and the row. SelectRange turns two such cell names back into column and row
 * numbers. It paints every cell between them in row-major order with SelectionBrush and makes each
 * paired Canvas transparent. MoveSelection steps movingEndCellName by a NavigationKey, repaints
 * through HighlightSelection and refreshes VisibleEndDate through GetCellDate, switching month
 * with NextMonth or PreviousMonth when the move requires it. Both methods rely on the same
 * 13-character prefix and column-'X'-row layout of cell names.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using System.Reflection.Emit;
using System.Windows.Browser;
using App.Text.Decoding;

namespace LannoVo
{
    public partial class MonthPlanner : Canvas, IPlanner
    {
        /// <summary>
        /// nameSelection is the cell just reached and nameSelectionOld is the other end of the
        /// range, both as full names that include this.Name. The method only sets fills and
        /// backgrounds, so cells outside the new range keep whatever fill they already had. Every
        /// cell between the two ends must resolve to both a Rectangle and a Canvas in this
        /// namescope, because the loops set properties on each lookup without a null check.
        /// </summary>
        private void SelectRange(string nameSelection, string nameSelectionOld)
        {
            // This lookup uses the full, unmodified name and is null-checked. The new cell is
            // therefore painted even in the forward case, where the last-row loop stops one column
            // short of it.
            Rectangle selectionBecomingSelected = this.FindName(nameSelection) as Rectangle;
            if (selectionBecomingSelected != null)
            {
                selectionBecomingSelected.Fill = SelectionBrush;
            }
            // Both names lose this.Name before parsing. The digits are then read from character 13
            // onward, so whatever prefix remains after the replacement must be exactly 13
            // characters long.
            nameSelectionOld = nameSelectionOld.Replace(this.Name, StringDecoder.Decode(313114943));
            nameSelection = nameSelection.Replace(this.Name, StringDecoder.Decode(313114910));
            // For example, a remaining tail of "4X2" splits into ["4","2"], giving column 4 and
            // row 2. A name shorter than 13 characters makes Substring throw
            // ArgumentOutOfRangeException, and a non-numeric part makes int.Parse throw
            // FormatException.
            string[] fullIndexNameSelectionString = nameSelection.Substring(13, nameSelection.Length - 13).Split('X') ;
            string[] fullIndexNameSelectionOld = nameSelectionOld.Substring(13, nameSelectionOld.Length - 13).Split('X');
            // X is the column, checked against columnCount, and Y is the row. Any parts after the
            // second are ignored.
            int indexDateX = int.Parse(fullIndexNameSelectionString[0]);
            int indexDateY = int.Parse(fullIndexNameSelectionString[1]);
            int indexDateXOld = int.Parse(fullIndexNameSelectionOld[0]);
            int indexDateYOld = int.Parse(fullIndexNameSelectionOld[1]);
            // This clears the Canvas under the new cell, which is null-checked like the Rectangle
            // above.
            Canvas c2 = this.FindName(this.Name + StringDecoder.Decode(313114930) + indexDateX + StringDecoder.Decode(313114934) + indexDateY) as Canvas;
            if (c2 != null)
                c2.Background = new SolidColorBrush(Colors.Transparent);

            // The new end lies on a later row, so the range runs forward from the old cell to the
            // new one.
            if (indexDateY > indexDateYOld)
            {
                for (int yOld = indexDateYOld; yOld <= indexDateY; yOld++)
                {
                    if (yOld == indexDateYOld)
                    {
                        // On the old row, painting runs from the old column to the last column.
                        for (int xOld = indexDateXOld; xOld < this.columnCount; xOld++)
                        {
                            Rectangle rectangle = this.FindName(this.Name + StringDecoder.Decode(313114942) + xOld + StringDecoder.Decode(313114934) + yOld) as Rectangle;
                            rectangle.Fill = this.SelectionBrush;
                            Canvas c = this.FindName(this.Name + StringDecoder.Decode(313114930) + xOld + StringDecoder.Decode(313114934) + yOld) as Canvas;
                            c.Background = new SolidColorBrush(Colors.Transparent);
                        }
                    }
                    else if (yOld == indexDateY)
                    {
                        // On the new row, painting covers only the columns before indexDateX,
                        // since the new cell was filled at the top.
                        for (int x = 0; x < indexDateX; x++)
                        {
                            Rectangle rectangle = this.FindName(this.Name + StringDecoder.Decode(313114933) + x + StringDecoder.Decode(313114934) + yOld) as Rectangle;
                            rectangle.Fill = this.SelectionBrush;
                            Canvas c = this.FindName(this.Name + StringDecoder.Decode(313114928) + x + StringDecoder.Decode(313114934) + yOld) as Canvas;
                            c.Background = new SolidColorBrush(Colors.Transparent);
                        }
                    }
                    else
                    {
                        // Rows strictly between the two ends are painted across every column.
                        for (int x = 0; x < this.columnCount; x++)
                        {
                            Rectangle rectangle = this.FindName(this.Name + StringDecoder.Decode(313114942) + x + StringDecoder.Decode(313114934) + yOld) as Rectangle;
                            rectangle.Fill = this.SelectionBrush;
                            Canvas c = this.FindName(this.Name + StringDecoder.Decode(313114930) + x + StringDecoder.Decode(313114934) + yOld) as Canvas;
                            c.Background = new SolidColorBrush(Colors.Transparent);
                        }
                    }

                }
            }
            else if (indexDateYOld == indexDateY)
            {
                // On a single row, painting runs from the smaller column to the larger, both ends
                // included. For example, new column 2 and old column 5 paint 2, 3, 4 and 5.
                if (indexDateX < indexDateXOld)
                    for (int xOld = indexDateX; xOld <= indexDateXOld; xOld++)
                    {
                        Rectangle rectangle = this.FindName(this.Name + StringDecoder.Decode(313114933) + xOld + StringDecoder.Decode(313114934) + indexDateY) as Rectangle;
                        rectangle.Fill = this.SelectionBrush;
                        Canvas c = this.FindName(this.Name + StringDecoder.Decode(313114928) + xOld + StringDecoder.Decode(313114934) + indexDateY) as Canvas;
                        c.Background = new SolidColorBrush(Colors.Transparent);
                    }
                else
                {
                    // This also handles equal columns, where the loop paints just that one cell.
                    for (int x = indexDateXOld; x <= indexDateX; x++)
                    {
                        Rectangle rectangle = this.FindName(this.Name + StringDecoder.Decode(313114942) + x + StringDecoder.Decode(313114934) + indexDateY) as Rectangle;
                        rectangle.Fill = this.SelectionBrush;
                        Canvas c = this.FindName(this.Name + StringDecoder.Decode(313114930) + x + StringDecoder.Decode(313114934) + indexDateY) as Canvas;
                        c.Background = new SolidColorBrush(Colors.Transparent);
                    }

                }
            }
            else
            {
                // The new end lies on an earlier row, so rows are walked from the new row down to
                // the old row.
                for (int yOld = indexDateY; yOld <= indexDateYOld; yOld++)
                {
                    if (yOld == indexDateY)
                    {
                        // On the new row, painting runs from the new column to the last column.
                        for (int xOld = indexDateX; xOld < this.columnCount; xOld++)
                        {
                            Rectangle rectangle = this.FindName(this.Name + StringDecoder.Decode(313114933) + xOld + StringDecoder.Decode(313114934) + yOld) as Rectangle;
                            rectangle.Fill = this.SelectionBrush;
                            Canvas c = this.FindName(this.Name + StringDecoder.Decode(313114928) + xOld + StringDecoder.Decode(313114934) + yOld) as Canvas;
                            c.Background = new SolidColorBrush(Colors.Transparent);
                        }
                    }
                    else if (yOld == indexDateYOld)
                    {
                        // On the old row, columns 0 through indexDateXOld are painted, with the
                        // old cell included.
                        for (int x = 0; x <= indexDateXOld; x++)
                        {
                            Rectangle rectangle = this.FindName(this.Name + StringDecoder.Decode(313114942) + x + StringDecoder.Decode(313114934) + yOld) as Rectangle;
                            rectangle.Fill = this.SelectionBrush;
                            Canvas c = this.FindName(this.Name + StringDecoder.Decode(313114930) + x + StringDecoder.Decode(313114934) + yOld) as Canvas;
                            c.Background = new SolidColorBrush(Colors.Transparent);
                        }
                    }
                    else
                    {
                        // Intermediate rows are painted in full.
                        for (int x = 0; x < this.columnCount; x++)
                        {
                            Rectangle rectangle = this.FindName(this.Name + StringDecoder.Decode(313114933) + x + StringDecoder.Decode(313114934) + yOld) as Rectangle;
                            rectangle.Fill = this.SelectionBrush;
                            Canvas c = this.FindName(this.Name + StringDecoder.Decode(313114928) + x + StringDecoder.Decode(313114934) + yOld) as Canvas;
                            c.Background = new SolidColorBrush(Colors.Transparent);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Moves the moving end of the selection (movingEndCellName) one step for the given key. When the
        /// step leaves the grid vertically, or on PageUp and PageDown, it switches month and
        /// rebuilds the highlight on the edge row. element must be a FrameworkElement whose
        /// namescope holds the cell names.
        /// </summary>
        private void MoveSelection(NavigationKey direction, object element)
        {
            FrameworkElement pickedElement = element as FrameworkElement;
            Rectangle selectedRect = pickedElement.FindName(this.Name + anchorName) as Rectangle;
            movingEndCellName = movingEndCellName.Replace(this.Name, StringDecoder.Decode(313114943));
            // movingEndCellName is parsed like the names in SelectRange: a 13-character prefix, then
            // column 'X' row.
            string[] statesSelection = movingEndCellName.Substring(13, movingEndCellName.Length - 13).Split('X');
            // The column comes first and the row second, the same layout SelectRange reads.
            int movingEndCol = int.Parse(statesSelection[0]);
            int movingEndRow = int.Parse(statesSelection[1]);
            switch (direction)
            {
                case NavigationKey.Right:
                    // IsValidCell gates the step. When it rejects the cell to the right, nothing
                    // moves: Right has no else branch, so there is no wrap to the next row or
                    // month.
                    if (this.IsValidCell(movingEndCol + 1, movingEndRow))
                    {
                        selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114933) + (movingEndCol + 1) + StringDecoder.Decode(313114934) + movingEndRow) as Rectangle;
                        // Every in-grid branch updates movingEndCellName before deriving VisibleEndDate
                        // from it. Reversing those two steps would take the date from the previous
                        // cell.
                        SetMonthFromCell(selectedRect);
                        HighlightSelection(pickedElement, selectedRect.Name);
                        movingEndCellName = selectedRect.Name;
                        VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                        currentName = movingEndCellName;
                    }
                    break;
                case NavigationKey.Left:

                    // Left mirrors Right with the column reduced by one. A rejected cell also
                    // leaves everything unchanged here.
                    if (this.IsValidCell(movingEndCol - 1, movingEndRow))
                    {
                        selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + (movingEndCol - 1) + StringDecoder.Decode(313114934) + movingEndRow) as Rectangle;
                        SetMonthFromCell(selectedRect);
                        HighlightSelection(pickedElement, selectedRect.Name);
                        movingEndCellName = selectedRect.Name;
                        VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                        currentName = movingEndCellName;
                    }
                    break;
                case NavigationKey.Down:

                    // Down and Up differ from Right and Left in that a rejected cell falls through
                    // to a month switch instead of doing nothing.
                    if (this.IsValidCell(movingEndCol, movingEndRow + 1))
                    {
                        selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + movingEndCol + StringDecoder.Decode(313114934) + (movingEndRow + 1)) as Rectangle;
                        SetMonthFromCell(selectedRect);
                        HighlightSelection(pickedElement, selectedRect.Name);
                        movingEndCellName = selectedRect.Name;
                        VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                        currentName = movingEndCellName;
                    }
                    else
                    {
                        // The month switches first, and only afterwards are the moving end and the
                        // anchor reassigned and the highlight rebuilt.
                        NextMonth();
                        // The moving end keeps its column and lands on row 0 of the new month.
                        selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + movingEndCol + StringDecoder.Decode(313114934) + 0) as Rectangle;
                        movingEndCellName = selectedRect.Name;
                        // anchorName is placed on cell (0,0) before the highlight loop, so it
                        // already points at the first cell while HighlightSelection runs.
                        selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + 0 + StringDecoder.Decode(313114934) + 0) as Rectangle;
                        anchorName = selectedRect.Name;
                        // This highlights row 0 from column 0 through movingEndCol. For example,
                        // with movingEndCol 3 and columnCount 7, columns 0 to 3 are highlighted
                        // and 4 to 6 are skipped.
                        for (int i = 0; i < this.columnCount; i++)
                        {
                            if (i <= movingEndCol)
                            {
                                selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + i + StringDecoder.Decode(313114934) + 0) as Rectangle;
                                HighlightSelection(pickedElement, selectedRect.Name);
                            }
                        }
                        // After the loop, the anchor is reassigned to cell (0,0) through the other
                        // name prefix.
                        selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114933) + 0 + StringDecoder.Decode(313114934) + 0) as Rectangle;
                        anchorName = selectedRect.Name;
                        // This branch does not call SetMonthFromCell; VisibleEndDate is taken
                        // straight from the new moving-end cell.
                        VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                    }
                    break;
                case NavigationKey.Up:

                    // An in-grid step up uses the same sequence as Right, apart from the
                    // currentName assignment.
                    if (this.IsValidCell(movingEndCol, movingEndRow - 1))
                    {
                        selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + movingEndCol + StringDecoder.Decode(313114934) + (movingEndRow - 1)) as Rectangle;
                        SetMonthFromCell(selectedRect);
                        HighlightSelection(pickedElement, selectedRect.Name);
                        movingEndCellName = selectedRect.Name;
                        VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                    }
                    else
                    {
                        // Leaving the top of the grid switches to the previous month. The moving
                        // end keeps its column and is placed on row 5.
                        PreviousMonth();
                        selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + movingEndCol + StringDecoder.Decode(313114934) + 5) as Rectangle;
                        movingEndCellName = selectedRect.Name;
                        anchorName = selectedRect.Name;
                        // This highlights row 5 from movingEndCol to the last column. For example,
                        // with movingEndCol 4 and columnCount 7, columns 4, 5 and 6 are
                        // highlighted.
                        for (int i = 0; i < this.columnCount; i++)
                        {
                            if (i >= movingEndCol)
                            {
                                selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + i + StringDecoder.Decode(313114934) + 5) as Rectangle;
                                HighlightSelection(pickedElement, selectedRect.Name);
                            }
                        }
                        // The anchor ends on the last column of row 5, which is column 6 when
                        // columnCount is 7. The range therefore runs from the moving end forward
                        // to the end of that row.
                        selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114933) + (this.columnCount - 1) + StringDecoder.Decode(313114934) + 5) as Rectangle;
                        anchorName = selectedRect.Name;
                        VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                    }
                    break;
                case NavigationKey.Home:
                    // Home and End jump to fixed cells named by firstDayCellName and lastDayCellName. They
                    // do not switch month and they leave anchorName unchanged.
                    selectedRect = pickedElement.FindName(this.Name + firstDayCellName) as Rectangle;
                    HighlightSelection(pickedElement, selectedRect.Name);
                    movingEndCellName = selectedRect.Name;
                    VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                    break;
                case NavigationKey.End:
                    selectedRect = pickedElement.FindName(this.Name + lastDayCellName) as Rectangle;
                    HighlightSelection(pickedElement, selectedRect.Name);
                    movingEndCellName = selectedRect.Name;
                    VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                    break;
                // PageUp always switches month. The moving end keeps both its column and its row,
                // but the highlight loop and the final anchor both use row 5.
                case NavigationKey.PageUp:
                    PreviousMonth();
                    selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + movingEndCol + StringDecoder.Decode(313114934) + movingEndRow) as Rectangle;
                    movingEndCellName = selectedRect.Name;
                    anchorName = selectedRect.Name;
                    for (int i = 0; i < this.columnCount; i++)
                    {
                        // The highlight covers columns movingEndCol through columnCount - 1 on row
                        // 5.
                        if (i >= movingEndCol)
                        {
                            selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + i + StringDecoder.Decode(313114934) + 5) as Rectangle;
                            HighlightSelection(pickedElement, selectedRect.Name);
                        }
                    }
                    selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114933) + (this.columnCount - 1) + StringDecoder.Decode(313114934) + 5) as Rectangle;
                    anchorName = selectedRect.Name;
                    VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                    break;
                // PageDown always switches month. The moving end keeps its column and row, and the
                // anchor is placed on (0,0) before the loop.
                case NavigationKey.PageDown:
                    NextMonth();
                    selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + movingEndCol + StringDecoder.Decode(313114934) + movingEndRow) as Rectangle;
                    movingEndCellName = selectedRect.Name;
                    selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + 0 + StringDecoder.Decode(313114934) + 0) as Rectangle;
                    anchorName = selectedRect.Name;
                    // The highlight covers columns 0 through movingEndCol on movingEndRow. For
                    // example, a moving end at column 2, row 3 highlights (0,3), (1,3) and (2,3).
                    for (int i = 0; i < this.columnCount; i++)
                    {
                        if (i <= movingEndCol)
                        {
                            selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114942) + i + StringDecoder.Decode(313114934) + movingEndRow) as Rectangle;
                            HighlightSelection(pickedElement, selectedRect.Name);
                        }
                    }
                    // The anchor is reassigned to (0,0) through the other prefix, matching the
                    // off-grid Down branch.
                    selectedRect = pickedElement.FindName(this.Name + StringDecoder.Decode(313114933) + 0 + StringDecoder.Decode(313114934) + 0) as Rectangle;
                    anchorName = selectedRect.Name;
                    VisibleEndDate = GetCellDate(movingEndCellName, pickedElement);
                    break;

            }
        }
    }
}
