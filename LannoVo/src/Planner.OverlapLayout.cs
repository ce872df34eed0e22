/*
 * Lays out the planner's items into side-by-side overlap columns for either the body or the header
 * band, and derives a per-resource completion percentage from the same occupancy grid. It also
 * moves and repaints the keyboard cell selection, sizes the grid and header from the time span,
 * interval, day mapping and positions, and handles item clearing, overlap checks, confirmed
 * deletion and UI locking. State is shared through fields: rowCount and columnCount come from
 * RecalculateGridSize and bound MoveSelection, ResetCellFills and LayoutItems.
 * completionPercentages is written by LayoutItems and read back by ReadPackedValue. In vertical
 * mode rows are time positions and columns are resources; horizontal mode swaps the two.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using App.Text.Decoding;

namespace LannoVo
{
    public partial class Planner : Canvas, IPlanner
    {
        /// <summary>
        /// Begins an update of the planner.
        /// </summary>
        public void BeginUpdate()
        {
            // Updates nest through a depth counter. isUpdating is set for the duration.
            this.updateDepth++;
            // The flag stays set however deep the nesting goes; only the counter records how many
            // BeginUpdate calls are outstanding.
            this.isUpdating = true;
        }

        /// <summary>
        /// Paints every named grid cell transparent and can also drop the selection. Selection
        /// fields at -1 mean "no selection", which MoveSelection checks before doing anything.
        /// </summary>
        private void ResetCellFills(bool clearSelection)
        {
            if (clearSelection)
            {
                this.selectionStart = -1;
                this.selectionEnd = -1;
                this.selectionResource = -1;
                this.DisplaySelectedCell();
                this.isDragging = false;
            }
            // Both bounds are inclusive, so one row and one column past the counts are also looked
            // up; names that resolve to nothing are skipped by the null check.
            for (int row = 0; row <= this.rowCount; row++)
            {
                for (int col = 0; col <= this.columnCount; col++)
                {
                    // Cells are looked up by a name built from the planner's own Name, the column
                    // and the row, so they must have been registered under that scheme to be
                    // found.
                    Shape cell = (Shape)base.FindName(base.Name + StringDecoder.Decode(313114933) + col + StringDecoder.Decode(313114934) + row);
                    if (cell != null)
                    {
                        cell.Fill = new SolidColorBrush(Colors.Transparent);
                    }
                }
            }
        }

        /// <summary>
        /// Clears all items that were loaded by the databinding class
        /// </summary>
        public void ClearDBItems()
        {
            // A new list is filled and assigned rather than removing items in place, because
            // removing from Items inside the foreach would invalidate the enumerator.
            PlannerItemList result = new PlannerItemList();
            foreach (PlannerItem item in this.Items)
            {
                if (!item.DBItem)
                {
                    result.Add(item);
                }
            }
            this.Items = result;
        }

        /// <summary>
        /// Clears all items that were not loaded by the databinding class
        /// </summary>
        public void ClearNonDBItems()
        {
            // Mirror of ClearDBItems: keeps only items whose DBItem flag is set, again by building
            // a new list and assigning it to Items.
            PlannerItemList result = new PlannerItemList();
            foreach (PlannerItem plannerItem in this.Items)
            {
                if (plannerItem.DBItem)
                {
                    result.Add(plannerItem);
                }
            }
            this.Items = result;
        }

        /// <summary>
        /// Moves or extends the keyboard selection by one cell, clamps it to the grid, scrolls to
        /// keep the moving edge in view, repaints the selected cells and raises SelectionChanged
        /// only if start, end or resource actually changed. Start/end run along the time axis and
        /// resource across it. CursorDirection.None moves nothing but still clamps, repaints and
        /// can raise the event; it never scrolls.
        /// </summary>
        private void MoveSelection(Planner.CursorDirection direction)
        {
            this.ResetCellFills(false);
            // Every fill is cleared first, so the repaint below shows only the new selection;
            // without a full selection there is nothing to move and the grid stays blank.
            if (this.selectionStart < 0 || this.selectionEnd < 0 || this.selectionResource < 0)
            {
                return;
            }
            ScrollBar verticalScrollBar = (this.FindName(base.Name + StringDecoder.Decode(313114946)) as ScrollBar);
            ScrollBar horizontalScrollBar = (this.FindName(base.Name + StringDecoder.Decode(313114958)) as ScrollBar);
            int first = -1;
            int last = -1;
            // Old values are kept only to decide at the end whether SelectionChanged must be
            // raised.
            int oldStart = this.selectionStart;
            int oldEnd = this.selectionEnd;
            int oldResource = this.selectionResource;
            // Vertical mode: Up/Down move along rows (time) and Left/Right change the resource
            // column.
            if (this.selectionMode == Planner.SelectionMode.Vertical)
            {
                if (direction != Planner.CursorDirection.Left)
                {
                    if (direction != Planner.CursorDirection.Right)
                    {
                        if (direction != Planner.CursorDirection.Up)
                        {
                            if (direction == Planner.CursorDirection.Down)
                            {
                                // With extending on and MultiCellSelect allowed, only the end
                                // moves so the start stays anchored; otherwise the start moves and
                                // the end is collapsed onto it further down.
                                if (this.extendingSelection && this.MultiCellSelect)
                                {
                                    this.selectionEnd++;
                                }
                                else
                                {
                                    this.selectionStart++;
                                }
                            }
                        }
                        else if (this.extendingSelection && this.MultiCellSelect)
                        {
                            this.selectionEnd--;
                        }
                        else
                        {
                            this.selectionStart--;
                        }
                    }
                    else
                    {
                        this.selectionResource++;
                    }
                }
                else
                {
                    this.selectionResource--;
                }
                // Clamping keeps all three indices inside 0..count-1. With a count of 0 the upper
                // clamp gives -1, which the later loops and FindName simply find nothing for.
                if (this.selectionStart < 0)
                {
                    this.selectionStart = 0;
                }
                if (this.selectionStart >= this.rowCount)
                {
                    this.selectionStart = this.rowCount - 1;
                }
                if (this.selectionEnd < 0)
                {
                    this.selectionEnd = 0;
                }
                if (this.selectionEnd >= this.rowCount)
                {
                    this.selectionEnd = this.rowCount - 1;
                }
                if (this.selectionResource < 0)
                {
                    this.selectionResource = 0;
                }
                if (this.selectionResource >= this.columnCount)
                {
                    this.selectionResource = this.columnCount - 1;
                }
                // A single-cell selection is forced whenever extending is off or multi-cell
                // selection is disabled.
                if (!this.extendingSelection || !this.MultiCellSelect)
                {
                    this.selectionEnd = this.selectionStart;
                }
                // first/last are the ordered range used for painting, since an extended selection
                // may have its end above its start.
                first = this.selectionStart;
                last = this.selectionEnd;
                if (this.selectionEnd < this.selectionStart)
                {
                    first = this.selectionEnd;
                    last = this.selectionStart;
                }
                // The scroll check follows the edge that is moving: the lower end normally, the
                // upper end when extending upwards past the anchor.
                int edge = last;
                if (this.extendingSelection && this.selectionEnd < this.selectionStart)
                {
                    edge = first;
                }
                if (verticalScrollBar != null && direction != Planner.CursorDirection.None)
                {
                    // Scrolls one row at a time. Example with RowHeight 20, viewport 200, offset
                    // 0: edge 8 gives (8+2)*20 = 200 >= 200, so it scrolls down to 20; with offset
                    // 80 and edge 3, 3*20 = 60 <= 80, so it scrolls up to 60.
                    if ((int)((edge + 2) * this.RowHeight) >= verticalScrollBar.ViewportSize + this.scrollOffsetVertical)
                    {
                        this.SetScrollPositionVertical(this.scrollOffsetVertical + this.RowHeight);
                    }
                    else if (edge * this.RowHeight <= this.scrollOffsetVertical)
                    {
                        this.SetScrollPositionVertical(this.scrollOffsetVertical - this.RowHeight);
                    }
                }
                for (int index = first; index <= last; index++)
                {
                    // In vertical mode the name takes the resource as column and the row index as
                    // row, matching the col-then-row order used in ResetCellFills.
                    Rectangle cell = (Rectangle)base.FindName(base.Name + StringDecoder.Decode(313114942) + this.selectionResource + StringDecoder.Decode(313114934) + index);
                    if (cell != null)
                    {
                        cell.Fill = this.selectionBrush;
                    }
                }
            }
            else
            {
                // Horizontal mode swaps the axes: Left/Right move along columns (time) and Up/Down
                // change the resource row.
                if (direction != Planner.CursorDirection.Left)
                {
                    if (direction != Planner.CursorDirection.Right)
                    {
                        if (direction != Planner.CursorDirection.Up)
                        {
                            if (direction == Planner.CursorDirection.Down)
                            {
                                this.selectionResource++;
                            }
                        }
                        else
                        {
                            this.selectionResource--;
                        }
                    }
                    else if (this.extendingSelection && this.MultiCellSelect)
                    {
                        this.selectionEnd++;
                    }
                    else
                    {
                        this.selectionStart++;
                    }
                }
                else if (this.extendingSelection && this.MultiCellSelect)
                {
                    this.selectionEnd--;
                }
                else
                {
                    this.selectionStart--;
                }
                // Same clamping as the vertical branch, but positions are bounded by columnCount
                // and the resource by rowCount.
                if (this.selectionStart < 0)
                {
                    this.selectionStart = 0;
                }
                if (this.selectionStart >= this.columnCount)
                {
                    this.selectionStart = this.columnCount - 1;
                }
                if (this.selectionEnd < 0)
                {
                    this.selectionEnd = 0;
                }
                if (this.selectionEnd >= this.columnCount)
                {
                    this.selectionEnd = this.columnCount - 1;
                }
                if (this.selectionResource < 0)
                {
                    this.selectionResource = 0;
                }
                if (this.selectionResource >= this.rowCount)
                {
                    this.selectionResource = this.rowCount - 1;
                }
                if (!this.extendingSelection || !this.MultiCellSelect)
                {
                    this.selectionEnd = this.selectionStart;
                }
                first = this.selectionStart;
                last = this.selectionEnd;
                if (this.selectionEnd < this.selectionStart)
                {
                    first = this.selectionEnd;
                    last = this.selectionStart;
                }
                int edge = last;
                if (this.extendingSelection && this.selectionEnd < this.selectionStart)
                {
                    edge = first;
                }
                if (horizontalScrollBar != null && direction != Planner.CursorDirection.None)
                {
                    // Same one-step scrolling rule as the vertical branch, using ColWidth and the
                    // horizontal scroll bar.
                    if ((int)((edge + 2) * this.ColWidth) >= horizontalScrollBar.ViewportSize + this.scrollOffsetHorizontal)
                    {
                        this.SetScrollPositionHorizontal(this.scrollOffsetHorizontal + this.ColWidth);
                    }
                    else if (edge * this.ColWidth <= this.scrollOffsetHorizontal)
                    {
                        this.SetScrollPositionHorizontal(this.scrollOffsetHorizontal - this.ColWidth);
                    }
                }
                for (int index = first; index <= last; index++)
                {
                    // Here the position is the column and the resource the row, so the name parts
                    // are the reverse of the vertical branch.
                    Rectangle cell = (Rectangle)base.FindName(base.Name + StringDecoder.Decode(313114942) + index + StringDecoder.Decode(313114934) + this.selectionResource);
                    if (cell != null)
                    {
                        cell.Fill = this.selectionBrush;
                    }
                }
            }
            this.DisplaySelectedCell();
            // The event fires only on a real change, so pressing an arrow at a clamped edge raises
            // nothing.
            if (oldStart != this.selectionStart || oldEnd != this.selectionEnd || oldResource != this.selectionResource)
            {
                this.RaiseSelectionChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Reads the percentage stored for one resource in completionPercentages. It returns 0 when the
        /// text has no separator. An index beyond the stored count throws.
        /// </summary>
        private int ReadPackedValue(int index)
        {
            int result = 0;
            if (this.completionPercentages.Contains(StringDecoder.Decode(313114944)))
            {
                // Split returns the text before the first separator as element 0, which is why the
                // value for resource index sits at index + 1.
                string[] array = this.completionPercentages.Split(new char[]
                {
                    '|'
                });
                result = int.Parse(array[index + 1]);
            }
            return result;
        }

        /// <summary>
        /// Computes the total header depth from the header size, an optional group band and an
        /// optional completion band, plus one row or column when a visible header item exists.
        /// Example: headerSize 30, groups present, completionSize 10, RowHeight 20 in vertical mode
        /// gives 30 + 29 + 9 + 20 = 88.
        /// </summary>
        private void RecalculateHeaderExtent()
        {
            this.fullHeaderSize = 0.0;
            this.hasVisibleHeaderItem = false;
            if (this.HeaderPosition != Planner.Position.None)
            {
                this.fullHeaderSize = this.headerSize;
                if (this.Groups.Count > 0)
                {
                    // Each extra band adds its size minus one.
                    this.fullHeaderSize += this.headerSize - 1.0;
                }
                if (this.CompletionPosition != Planner.Position.None)
                {
                    this.fullHeaderSize += (double)(this.completionSize - 1);
                }
            }
            // Header items add at most one row or column: the loop stops at the first visible one,
            // no matter how many exist.
            foreach (PlannerItem item in this.Items)
            {
                if (item.InHeader && item.Visible)
                {
                    if (this.Mode == Planner.SelectionMode.Vertical)
                    {
                        this.fullHeaderSize += this.RowHeight;
                    }
                    else
                    {
                        this.fullHeaderSize += this.ColWidth;
                    }
                    this.hasVisibleHeaderItem = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Derives rowCount and columnCount from how many whole intervals fit in the span and how
        /// many resource columns the day mapping produces, rebuilding Groups for the two
        /// multi-day-and-resource mappings. Example: an 8-hour span with 30-minute intervals gives
        /// 16 positions.
        /// </summary>
        private void RecalculateGridSize()
        {
            TimeSpan timeSpan = this.spanEnd - this.spanStart;
            // Integer division truncates, so a trailing partial interval is not counted.
            int intervalCount = int.Parse(((long)timeSpan.TotalMilliseconds / (long)this.intervalSpan.TotalMilliseconds).ToString());
            int resourceColumns;
            switch (this.DayMapping)
            {
                // Position-major grouping: one group per position, each NumberOfDays wide and
                // titled with the position's name.
                case Planner.DayMapType.MultiDayResource:
                    {
                        resourceColumns = this.Positions.Count * this.NumberOfDays;
                        this.Groups.Clear();
                        for (int i = 0; i < this.Positions.Count; i++)
                        {
                            PlannerGroup plannerGroup = new PlannerGroup(this);
                            plannerGroup.Text = this.Positions[i].Name;
                            plannerGroup.Positions = this.NumberOfDays;
                            this.Groups.Add(plannerGroup);
                        }
                        break;
                    }
                // Day-major grouping: one group per day, each Positions.Count wide and titled with
                // Day plus that many days in HeaderDisplayFormat.
                case Planner.DayMapType.MultiResourceDay:
                    {
                        resourceColumns = this.Positions.Count * this.NumberOfDays;
                        this.Groups.Clear();
                        for (int day = 0; day < this.NumberOfDays; day++)
                        {
                            PlannerGroup plannerGroup2 = new PlannerGroup(this);
                            plannerGroup2.Text = this.Day.AddDays((double)day).ToString(this.HeaderDisplayFormat);
                            plannerGroup2.Positions = this.Positions.Count;
                            this.Groups.Add(plannerGroup2);
                        }
                        break;
                    }
                // MultiDay uses one column per day and leaves Groups as they are.
                case Planner.DayMapType.MultiDay:
                    {
                        resourceColumns = this.NumberOfDays;
                        break;
                    }
                default:
                    {
                        int positionCount = this.Positions.Count;
                        resourceColumns = positionCount;
                        break;
                    }
            }
            // The resource count lies across the time axis: columns in vertical mode, rows in
            // horizontal mode.
            if (this.Mode == Planner.SelectionMode.Vertical)
            {
                this.rowCount = intervalCount;
                this.columnCount = resourceColumns;
                return;
            }
            this.rowCount = resourceColumns;
            this.columnCount = intervalCount;
        }

        /// <summary>
        /// Checks if an item overlaps with an item that isn't allow to overlap
        /// </summary>
        /// <remarks>See AllowOverlap in PlannerItem. This method will first get all items with canoverlapsother=false and get all items that illegal overlap with these items. This method is useful when you change the time of an item and want to know if it illegaly overlaps with another item.</remarks>
        public bool IllegalyOverlaps(PlannerItem plannerItem)
        {
            // Reports whether the item shares any position with a visible item on the same
            // resource, where at least one of the two disallows overlap. The scan does not stop at
            // the first hit; the result only ever changes from false to true.
            bool result = false;
            foreach (PlannerItem current in this.Items)
            {
                // Two items that both allow overlap never count, whatever their positions.
                if (current.AllowOverlap && plannerItem.AllowOverlap)
                {
                    continue;
                }
                if (current != plannerItem && current.ResPos == plannerItem.ResPos && current.Visible)
                {
                    // The four tests together detect any intersection of the half-open ranges
                    // [StartPos, EndPos). Example: current 2..5 and item 4..8 match the first test
                    // (2 <= 4 and 5 > 4); ranges 2..4 and 4..8 only touch and match none.
                    if (current.StartPos <= plannerItem.StartPos && current.EndPos > plannerItem.StartPos || (current.StartPos < plannerItem.EndPos && current.EndPos >= plannerItem.EndPos || (plannerItem.StartPos < current.EndPos && plannerItem.EndPos >= current.EndPos || plannerItem.StartPos <= current.StartPos && plannerItem.EndPos > current.StartPos)))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Used by the body pass of LayoutItems: a position counts as covered only by displayable,
        /// overlap-allowing, non-background items.
        /// </summary>
        private bool CoversPosition(PlannerItem item, int position)
        {
            return item.StartPos <= position && item.EndPos > position && item.CanBeDisplayed() && item.AllowOverlap && !item.BackgroundItem;
        }

        /// <summary>
        /// True when the item belongs to the band being laid out: header items for a header pass,
        /// all others for a body pass.
        /// </summary>
        private bool IsInRequestedBand(PlannerItem item, bool headerItems)
        {
            if (headerItems)
            {
                if (item.InHeader)
                {
                    return true;
                }
                return false;
            }
            if (item.InHeader)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs in stages. Display ranges are seeded, then widened so overlapping items share a
        /// range and count their overlaps. A resource-by-position grid then records the highest
        /// overlap count (Red), stacked levels (Green) and reused slots (Blue), from which each
        /// item gets its overlap offset and a capped overlap count. A body pass ends by rebuilding
        /// completionPercentages. Items whose layout values change are flagged refresh-pending. The
        /// grid is sized from rowCount and columnCount, so those must match the current items.
        /// </summary>
        private void LayoutItems(bool headerItems)
        {
            // With no items the percentages are cleared so ReadPackedValue finds no separator and
            // returns 0.
            if (this.Items.Count == 0)
            {
                this.completionPercentages = string.Empty;
                return;
            }
            // Every item is reseeded, whichever band is requested, and its refresh flag cleared;
            // later stages only set it back to true.
            foreach (PlannerItem current in this.Items)
            {
                // A header item's range starts at its ResPos and covers as many positions as its
                // duration divided by the planner's visible duration, rounded. Example: a 2-day
                // item in a 1-day window at ResPos 3 gets 3..5.
                if (headerItems && current.InHeader)
                {
                    TimeSpan timeSpan = current.EndTime - current.StartTime;
                    int span = Convert.ToInt32(timeSpan.TotalMilliseconds / (this.EndTime - this.StartTime).TotalMilliseconds);
                    current.SetDisplayStart(current.ResPos);
                    current.SetResourceIndex(current.ResPos + span);
                }
                else
                {
                    current.SetDisplayStart(current.StartPos);
                    current.SetResourceIndex(current.EndPos);
                }
                current.SetRefreshPending(false);
            }
            // Only items in the band that can be displayed, allow overlap and are not background
            // items are counted; the inner loop can still widen other items' ranges.
            for (int i = 0; i < this.Items.Count; i++)
            {
                int overlapCount = 0;
                PlannerItem item = this.Items[i];
                if (this.IsInRequestedBand(item, headerItems) && item.CanBeDisplayed() && item.AllowOverlap && !item.BackgroundItem)
                {
                    for (int j = 0; j < this.Items.Count; j++)
                    {
                        PlannerItem other = this.Items[j];
                        // Header items are compared against every other header item through their
                        // already widened display ranges, without checking the other's visibility
                        // or overlap flags.
                        if (headerItems)
                        {
                            if (other.InHeader)
                            {
                                int first = item.GetDisplayStart();
                                int last = item.GetResourceIndex();
                                if (i != j)
                                {
                                    for (int position = first; position < last; position++)
                                    {
                                        if (other.GetDisplayStart() <= position && other.GetResourceIndex() > position)
                                        {
                                            // On the first shared position both ranges are widened
                                            // to their union, with each side only ever growing. In
                                            // a chain of overlaps, ranges can therefore spread to
                                            // items that do not touch directly.
                                            if (other.GetDisplayStart() < item.GetDisplayStart())
                                            {
                                                item.SetDisplayStart(other.GetDisplayStart());
                                            }
                                            else
                                            {
                                                other.SetDisplayStart(item.GetDisplayStart());
                                            }
                                            if (other.GetResourceIndex() > item.GetResourceIndex())
                                            {
                                                item.SetResourceIndex(other.GetResourceIndex());
                                            }
                                            else
                                            {
                                                other.SetResourceIndex(item.GetResourceIndex());
                                            }
                                            overlapCount++;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (!other.InHeader && i != j && item.ResPos == other.ResPos)
                        {
                            // Body items are compared only on the same resource, scanning the
                            // item's own StartPos..EndPos against the other's eligibility and raw
                            // positions via CoversPosition.
                            for (int position = item.StartPos; position < item.EndPos; position++)
                            {
                                if (this.CoversPosition(other, position))
                                {
                                    if (other.GetDisplayStart() < item.GetDisplayStart())
                                    {
                                        item.SetDisplayStart(other.GetDisplayStart());
                                    }
                                    else
                                    {
                                        other.SetDisplayStart(item.GetDisplayStart());
                                    }
                                    if (other.GetResourceIndex() > item.GetResourceIndex())
                                    {
                                        item.SetResourceIndex(other.GetResourceIndex());
                                    }
                                    else
                                    {
                                        other.SetResourceIndex(item.GetResourceIndex());
                                    }
                                    overlapCount++;
                                    break;
                                }
                            }
                        }
                    }
                    // The stored count includes the item itself, so an item touching two others
                    // gets 3; refresh is flagged only if that differs from before.
                    item.SetRefreshPending(item.GetOverlapCount() != overlapCount + 1);
                    item.SetOverlapCount(overlapCount + 1);
                }
            }
            // Positions run along the time axis and resources across it, so the grid dimensions
            // swap with the selection mode.
            int positionCount;
            int resourceCount;
            if (this.selectionMode == Planner.SelectionMode.Horizontal)
            {
                positionCount = this.columnCount;
                resourceCount = this.rowCount;
            }
            else
            {
                positionCount = this.rowCount;
                resourceCount = this.columnCount;
            }
            // All three channels start at 0 for every cell; they are used as small counters, not
            // as colours.
            Planner.ColorChannels[,] cells = new Planner.ColorChannels[resourceCount, positionCount];
            for (int resource = 0; resource < resourceCount; resource++)
            {
                for (int position = 0; position < positionCount; position++)
                {
                    cells[resource, position] = new Planner.ColorChannels();
                    cells[resource, position].Red(0);
                    cells[resource, position].Green(0);
                    cells[resource, position].Blue(0);
                }
            }
            // Red pass: each cell keeps the highest overlap count of any eligible item whose
            // clamped display range covers it. Header items all share grid row 0.
            foreach (PlannerItem current in this.Items)
            {
                if (this.IsInRequestedBand(current, headerItems) && current.CanBeDisplayed() && (current.AllowOverlap && !current.BackgroundItem))
                {
                    int from = current.GetDisplayStart();
                    if (current.GetDisplayStart() < 0)
                    {
                        from = 0;
                    }
                    int to = current.GetResourceIndex();
                    if (current.GetResourceIndex() > positionCount)
                    {
                        to = positionCount;
                    }
                    int resource = current.ResPos;
                    if (headerItems)
                    {
                        resource = 0;
                    }
                    // The range is clamped to 0..positionCount and a resource beyond the grid is
                    // skipped, so out-of-range items do not index past the array.
                    for (int position = from; position < to; position++)
                    {
                        if (resource < resourceCount && current.GetOverlapCount() > (int)cells[resource, position].Red())
                        {
                            cells[resource, position].Red((byte)current.GetOverlapCount());
                        }
                    }
                }
            }
            // Offset pass, in list order: each item takes the next free level under its overlap
            // count, or reuses a slot once all levels are taken. Example: A, B, C all count 3 get
            // offsets 0, 1, 2 and raise Green to 3; a later D with count 3 sees level 3 and slot
            // 0, so it takes offset 0 and sets Blue to 1.
            foreach (PlannerItem current2 in this.Items)
            {
                if (this.IsInRequestedBand(current2, headerItems) && current2.CanBeDisplayed() && (current2.AllowOverlap && !current2.BackgroundItem))
                {
                    int resource = current2.ResPos;
                    if (headerItems)
                    {
                        resource = 0;
                    }
                    int level = 0;
                    int slot = 0;
                    // Levels and slots are read over the item's own StartPos..EndPos, not its
                    // widened display range.
                    int from = current2.StartPos;
                    if (current2.StartPos < 0)
                    {
                        from = 0;
                    }
                    int to = current2.EndPos;
                    if (current2.EndPos > positionCount)
                    {
                        to = positionCount;
                    }
                    for (int position = from; position < to; position++)
                    {
                        if (resource < resourceCount)
                        {
                            if ((int)cells[resource, position].Green() > level)
                            {
                                level = (int)cells[resource, position].Green();
                            }
                            if ((int)cells[resource, position].Blue() > slot)
                            {
                                slot = (int)cells[resource, position].Blue();
                            }
                        }
                    }
                    // Once slots catch up with levels, slot numbering starts again from 0.
                    if (slot == level)
                    {
                        slot = 0;
                    }
                    // The count is replaced by the highest Red over the display range, so every
                    // item in a widened group uses the group's maximum.
                    int maxOverlap = 0;
                    from = current2.GetDisplayStart();
                    if (current2.GetDisplayStart() < 0)
                    {
                        from = 0;
                    }
                    to = current2.GetResourceIndex();
                    if (current2.GetResourceIndex() > positionCount)
                    {
                        to = positionCount;
                    }
                    for (int position = from; position < to; position++)
                    {
                        if (resource < resourceCount && (int)cells[resource, position].Red() > maxOverlap)
                        {
                            maxOverlap = (int)cells[resource, position].Red();
                        }
                    }
                    current2.SetOverlapCount(maxOverlap);
                    // The offset is the level while levels remain below the count, otherwise the
                    // slot; refresh stays flagged if it was already set.
                    if (level < current2.GetOverlapCount())
                    {
                        current2.SetRefreshPending(current2.GetRefreshPending() || current2.GetOverlapOffset() != level);
                        current2.SetOverlapOffset(level);
                    }
                    else
                    {
                        current2.SetRefreshPending(current2.GetRefreshPending() || current2.GetOverlapOffset() != slot);
                        current2.SetOverlapOffset(slot);
                    }
                    from = current2.StartPos;
                    if (current2.StartPos < 0)
                    {
                        from = 0;
                    }
                    to = current2.EndPos;
                    if (current2.EndPos > positionCount)
                    {
                        to = positionCount;
                    }
                    // When the item reused a slot, the slot is advanced and stored in Blue over
                    // its own range so the next item picks the following slot.
                    if (level >= current2.GetOverlapCount())
                    {
                        slot++;
                        for (int position = from; position < to; position++)
                        {
                            if (resource < resourceCount)
                            {
                                cells[resource, position].Blue((byte)slot);
                            }
                        }
                    }
                    // Level only advances when the item consumed a level; Green is written either
                    // way, so an item that reused a slot writes back the unchanged level.
                    if (level < current2.GetOverlapCount())
                    {
                        level++;
                    }
                    for (int position = from; position < to; position++)
                    {
                        if (resource < resourceCount)
                        {
                            cells[resource, position].Green((byte)level);
                        }
                    }
                }
            }
            // Cap pass: an item's count is lowered to the highest level stacked anywhere in its
            // resource row. Example: a count of 3 where only 2 levels were ever stacked becomes 2.
            foreach (PlannerItem current3 in this.Items)
            {
                if (this.IsInRequestedBand(current3, headerItems) && current3.CanBeDisplayed() && (current3.AllowOverlap && !current3.BackgroundItem))
                {
                    int resource = current3.ResPos;
                    if (headerItems)
                    {
                        resource = 0;
                    }
                    int maxLevel = 0;
                    // The whole row is scanned, not just the item's range, so levels from any part
                    // of the resource count toward the cap.
                    for (int position = 0; position < positionCount; position++)
                    {
                        if (resource < resourceCount && resource >= 0 && (int)cells[resource, position].Green() > maxLevel)
                        {
                            maxLevel = (int)cells[resource, position].Green();
                        }
                    }
                    if (current3.GetOverlapCount() > maxLevel)
                    {
                        current3.SetRefreshPending(current3.GetRefreshPending() || current3.GetOverlapCount() != maxLevel);
                        current3.SetOverlapCount(maxLevel);
                    }
                }
            }
            // Percentages are only computed for the body band. A header pass leaves completionPercentages
            // as it was.
            if (headerItems)
            {
                return;
            }
            // One entry per resource is appended in order, which is the index order
            // ReadPackedValue relies on.
            this.completionPercentages = string.Empty;
            for (int resource = 0; resource < resourceCount; resource++)
            {
                int first = 0;
                int last = positionCount;
                // With the Active range, positions before ActiveStartTime plus one interval and
                // after ActiveEndTime are left out. Example: StartTime 8:00, ActiveStartTime 9:00,
                // Interval 30 min gives first = 90/30 = 3; EndTime 18:00 and ActiveEndTime 17:00
                // give last = positionCount - 2.
                if (this.CompletionRange == Planner.Range.Active)
                {
                    DateTime activeStartTime = this.ActiveStartTime;
                    if (activeStartTime.Add(this.Interval) > this.StartTime)
                    {
                        DateTime d = this.ActiveStartTime.Add(this.Interval);
                        TimeSpan timeSpan2 = d - this.StartTime;
                        first = Convert.ToInt32(timeSpan2.TotalMilliseconds / this.Interval.TotalMilliseconds);
                    }
                    if (this.ActiveEndTime < this.EndTime)
                    {
                        DateTime endTime = this.EndTime;
                        TimeSpan timeSpan2 = endTime - this.ActiveEndTime;
                        last -= Convert.ToInt32(timeSpan2.TotalMilliseconds / this.Interval.TotalMilliseconds);
                    }
                }
                // A position counts as occupied when any eligible item's display range covered it
                // in the Red pass.
                int occupied = 0;
                for (int position = first; position < last; position++)
                {
                    if ((int)cells[resource, position].Red() != 0)
                    {
                        occupied++;
                    }
                }
                // Integer percentage, rounded down. Example: 4 occupied of 16 positions gives 25.
                int percentage = occupied * 100 / (last - first);
                // A visible header item forces 100. With Standard mapping this applies to every
                // resource in its span ResPos..ResPos+span-1; with other mappings only to the
                // resource equal to its ResPos.
                for (int index = 0; index < this.Items.Count; index++)
                {
                    PlannerItem headerItem = this.Items[index];
                    if (headerItem.InHeader && headerItem.Visible)
                    {
                        if (this.DayMapping == Planner.DayMapType.Standard)
                        {
                            if (headerItem.ResPos <= resource)
                            {
                                TimeSpan timeSpan2 = headerItem.EndTime - headerItem.StartTime;
                                int span = Convert.ToInt32(timeSpan2.TotalMilliseconds / (this.EndTime - this.StartTime).TotalMilliseconds);
                                if (resource <= headerItem.ResPos + span - 1)
                                {
                                    percentage = 100;
                                }
                            }
                        }
                        else if (headerItem.ResPos == resource)
                        {
                            percentage = 100;
                            break;
                        }
                    }
                }
                // Each percentage is appended after a separator, so the text begins with one;
                // ReadPackedValue splits it back into one entry per resource.
                this.completionPercentages = this.completionPercentages + StringDecoder.Decode(313114957) + percentage;
            }
        }

        /// <summary>
        /// Returns the first non-header, displayable item in list order whose StartPos..EndPos
        /// covers the position, matching on position alone without a resource. Returns null when
        /// none does.
        /// </summary>
        private PlannerItem FindItemAt(int position)
        {
            PlannerItem result = null;
            for (int i = 0; i < this.Items.Count; i++)
            {
                PlannerItem plannerItem = this.Items[i];
                if (!plannerItem.InHeader && plannerItem.StartPos <= position && plannerItem.EndPos > position && plannerItem.CanBeDisplayed())
                {
                    result = plannerItem;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// When ever you want to lock the planner, e.g. because you have opened an modal dialog you MUST call EnableUI
        /// </summary>
        /// <remarks>When you call this method the planner will be locked and the waiting cursor is displayed. You MUST call EnableUI if you locked the planner!</remarks>
        public void DisableUI()
        {
            // The counter goes up on every call, even when the overlay element cannot be found by
            // name.
            this.disableDepth++;
            FrameworkElement frameworkElement = this.FindName(base.Name + StringDecoder.Decode(313114888)) as FrameworkElement;
            if (frameworkElement != null)
            {
                // The flag, the overlay's visibility and the wait cursor change only when the
                // overlay element exists.
                this.isUIEnabled = false;
                frameworkElement.Visibility = Visibility.Visible;
                base.Cursor = Cursors.Wait;
            }
        }

        private void DeleteItemWithConfirmation(PlannerItem item)
        {
            // Deletion is considered only when AutoInsDel is on and the item is not ReadOnly;
            // otherwise nothing happens and no event is raised.
            if (this.AutoInsDel && !item.ReadOnly)
            {
                // The ItemDeleted handlers receive AllowWithConfirmation as the default and their
                // returned AllowType decides what follows: NotAllowed stops, AllowWithConfirmation
                // asks the user, anything else deletes directly.
                Planner.AllowType allowType = this.RaiseItemDeleted(new Planner.PlannerItemAllowEventArgs(item, Planner.AllowType.AllowWithConfirmation));
                if (allowType != Planner.AllowType.NotAllowed)
                {
                    bool flag = true;
                    if (allowType == Planner.AllowType.AllowWithConfirmation)
                    {
                        // If ConfirmAction returns false the item is left untouched.
                        flag = this.ConfirmAction(this.confirmationText);
                    }
                    if (flag)
                    {
                        // Items loaded through databinding are deleted through Databinding before
                        // leaving the planner; other items are only removed from Items.
                        if (this.Databinding != null && item.DBItem)
                        {
                            this.Databinding.Delete(item);
                        }
                        // The scale-out animation is started while the item is still in Items,
                        // immediately before it is removed.
                        this.PlayScaleOutAnimation(item);
                        this.Items.Remove(item);
                    }
                }
            }
        }
    }
}
