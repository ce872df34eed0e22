/*
 * Lays out the planner's visuals on canvases. DrawItem turns one PlannerItem's position index and
 * start and end slots into a pixel rectangle, wires its handlers once, styles it, fills its
 * caption and adds it to the grid or header canvas. AddGroupCell and AddHeaderCell build header
 * cells as Grids, each holding a TextBlock and a bordered Rectangle. Geometry follows one rule
 * throughout: each column or row adds its own Size, or the default width or height when Size is
 * not positive, and then gives back one pixel so neighbouring borders coincide. In the
 * MultiDayResource and MultiResourceDay mappings, column indexes run over Positions.Count times
 * NumberOfDays and are reduced modulo Positions.Count to look up sizes. GoToEditMode and
 * EndEditing share EditIndex, PrevIndex and a saved opacity and size, and both bracket their work
 * with BeginUpdate and StopUpdate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.ComponentModel;
using System.Windows.Resources;


namespace VallaNix
{
    public partial class Planner : Canvas, IPlanner
    {
        #region Planner Drawing

        /// <summary>
        /// Places pi from its ResPos and its StartPos and EndPos slots. ResPos is a column in
        /// vertical mode and a row in horizontal mode. Nothing is drawn when ResPos falls outside
        /// 0..PositionCount-1 or when the viewport canvas is missing.
        /// </summary>
        private void DrawItem(PlannerItem pi)
        {
            //define variables
            Int32 Index = Items.IndexOf(pi);   
            // In vertical mode, i..EndRow is the slot range and Row is the column. In horizontal
            // mode, Row..EndCol is the slot range and i and EndRow both equal ResPos.
            Int32 i = 0;
            Int32 Row = 0;
            Int32 EndCol = 0;
            Int32 EndRow = 0;
            Int32 ResPos = pi.ResPos;
            int PositionCount = Positions.Count;
            // Both stay 0 except for in-header items under the MultiDay or MultiDayResource
            // mapping.
            int SpansDays = 0;
            int ShownDays = 0;
            Canvas vp;

            if (DayMapType.MultiDayResource == DayMapping || DayMapping == DayMapType.MultiResourceDay)
            {
                // The combined mappings have one column per position per day, so 3 positions over
                // 4 days accept ResPos values 0..11.
                PositionCount = Positions.Count * NumberOfDays;
            }

            // determine number of days the item spans if it is an inheader item. If the item spans multiple days
            // then set its size to fit in the headers.
            if (pi.InHeader)
            {
                if (DayMapType.MultiDayResource == DayMapping || DayMapping == DayMapType.MultiDay)
                {
                    TimeSpan span = pi.EndTime - pi.StartTime;
                    // Gives the item's length in whole visible ranges, rounded to the nearest
                    // value. For example, 48 hours over a 24-hour visible range gives 2.
                    SpansDays = Convert.ToInt32(span.TotalMilliseconds / (EndTime-StartTime).TotalMilliseconds);
                    ShownDays = SpansDays;
                    if (DayMapping == DayMapType.MultiDayResource)
                    {
                        // The day index is ResPos modulo NumberOfDays. The clip stops the item at
                        // the last column: start 2, SpansDays 2 and Positions.Count 3 give 4 >= 3,
                        // so ShownDays becomes 2 - (4 - 3) = 1. When the sum equals
                        // Positions.Count, nothing is removed.
                        int tempPos = ResPos % NumberOfDays;
                        int bStartDay = tempPos;
                        if (bStartDay + SpansDays >= Positions.Count )
                        {
                            int startDay = bStartDay + SpansDays;
                            ShownDays = ShownDays - (startDay - Positions.Count);
                        }
                            
                    }
                    else
                    {
                        // Same clip as above, but in MultiDay the position index is ResPos itself.
                        int bSTartDay = ResPos;
                        if (bSTartDay + SpansDays >= Positions.Count)
                        {
                            int startDay = bSTartDay + SpansDays;
                            ShownDays = ShownDays - (startDay - Positions.Count);
                        }
                    }
                    }
            }

            if (ResPos > -1 && ResPos < PositionCount)
            {
                // Items go into the first child canvas of the viewport named after this planner.
                // Returning here leaves pi unattached.
                vp = (Canvas)FindName(Name + "ViewPort");
                if (vp == null) return;
                Canvas Container = (Canvas)vp.Children[0];
                Double ColW = 0.0;
                Double RowH = 0.0;
                Double LeftPos = 0.0;
                Double TopPos = 0.0;

                // In vertical mode, columns are positions and the item runs down through rows
                // StartPos up to EndPos.
                if (_mode == SelectionMode.Vertical)
                {
                    Row = ResPos;
                    EndCol = ResPos;
                    i = pi.StartPos;
                    EndRow = pi.EndPos;

                
                    if (DayMapping == DayMapType.MultiResourceDay || DayMapping == DayMapType.MultiDayResource)
                    {
                        // Only multi-day header items reach this branch. Their width is summed
                        // over ShownDays columns, and the column index wraps modulo
                        // Positions.Count.
                        if (SpansDays > 0 )
                        {
                            ColW = 0;
                            for (int t = 0; t < ShownDays; t++)
                            {
                                if (Positions[((ResPos + t) % Positions.Count)].Size > 0)
                                {
                                    // Each spanned day contributes its own column's width less one
                                    // pixel of shared border.
                                    ColW += Positions[((ResPos + t) % Positions.Count)].Size - 1;
                                }
                                else
                                {
                                    ColW += _colWidth - 1;
                                }
                            }
                            
                        }
                        else
                        {
                            // A single column takes its full Size. The one-pixel overlap is
                            // removed from LeftPos further down, not from the width.
                            if (Positions[(ResPos % Positions.Count)].Size > 0)
                            {
                                ColW = Positions[(ResPos % Positions.Count)].Size;
                            }
                            else
                            {
                                ColW = _colWidth;
                            }
                        }

                        // Sums the widths of all columns left of this one, cycling through
                        // Positions. For example, Sizes 60 and 0 with _colWidth 50 and Row 3 give
                        // 60 + 50 + 60 = 170.
                        for (int k = 0; k < Row; k++)
                        {
                            if (Positions[k % Positions.Count].Size > 0)
                            {
                                LeftPos += Positions[k % Positions.Count].Size;
                            }
                            else
                            {
                                LeftPos += _colWidth;
                            }
                        }
                    }
                    else
                    {
                        // Positions is indexed directly here. In MultiDay the ShownDays clip keeps
                        // ResPos + ShownDays at or below Positions.Count. In other mappings
                        // SpansDays stays 0.
                        if (SpansDays > 0)
                        {
                            ColW = 0;
                            for (int t = 0; t < ShownDays; t++)
                            {
                                if (Positions[(ResPos + t)].Size > 0)
                                {
                                    ColW += Positions[ResPos + t].Size - 1;
                                }
                                else
                                {
                                    ColW += _colWidth - 1;
                                }
                            }
                          
                        }
                        else
                        {
                            if (Positions[ResPos].Size > 0)
                            {
                                ColW = Positions[ResPos].Size;
                            }
                            else
                            {
                                ColW = _colWidth;
                            }
                        }
                        for (int k = 0; k < Row; k++)
                        {
                            if (Positions[k].Size > 0)
                            {
                                LeftPos += Positions[k].Size;
                            }
                            else
                            {
                                LeftPos += _colWidth;
                            }
                        }
                    }
                    // Gives back one pixel per preceding column so adjacent borders overlap; the
                    // example above ends at 170 - 3 = 167.
                    LeftPos = LeftPos - Row;
                }
                else
                {
                    // In horizontal mode, rows are positions and the item runs across columns
                    // StartPos to EndPos. With _colWidth 50, StartPos 2 and EndPos 5: ColW = 150 -
                    // 3 - 1 = 146 and LeftPos = 100 - 2 = 98.
                    Row = pi.StartPos;
                    EndCol = pi.EndPos;
                    i = ResPos;
                    EndRow = ResPos;
                    ColW = (_colWidth * (EndCol - Row)) - (EndCol - Row) - 1;
                    LeftPos = (_colWidth * Row) - Row;
                }
                // Same overlap rule on the vertical axis. With _rowHeight 20, StartPos 3 and
                // EndPos 6: RowH = 60 - 3 - 1 = 56 and TopPos = 60 - 3 = 57. In horizontal mode i
                // equals EndRow, so RowH is -1 until it is widened below.
                RowH = (_rowHeight * (EndRow - i)) - (EndRow - i) - 1;
                TopPos = (_rowHeight * i) - i;

                if (_mode == SelectionMode.Vertical)
                {
                    if (pi.InHeader)
                    {
                        // Header items take one row, placed just above slot 0, and the header
                        // offsets below move them into the header band.
                        RowH = _rowHeight - 2;
                        TopPos = -_rowHeight;
                        if (pi.AllowOverlap && pi.Conflicts > 1)
                        {
                            // Conflicting header items stack within that row. With _rowHeight 20,
                            // RowH is 18; 3 conflicts give 18 / 3 - 1 = 5, and ConflictPos 2 sits
                            // at TopPos + 10 + 2.
                            RowH = (RowH/pi.Conflicts) - 1;
                            TopPos = TopPos + (RowH * pi.ConflictPos) + pi.ConflictPos;
                        }
                        if (SpansDays > 0 && TimeAxisRepeat)
                        {
                            // A spanning item also covers the repeated time axes between its days,
                            // one for each extra day.
                            ColW += TimeAxisSize * (ShownDays - 1);
                        }
                    }
                    else
                    {
                        if (pi.AllowOverlap)
                        {
                            // The gap is removed first, then conflicting items share the column
                            // side by side. ColW 101 with _gap 1 and 2 conflicts gives 49 each,
                            // and ConflictPos 1 starts at LeftPos + 50.
                            ColW = ColW - _gap;
                            if (pi.Conflicts > 1)
                            {
                                ColW = (ColW / pi.Conflicts) - 1;
                                LeftPos = LeftPos + (ColW * pi.ConflictPos) + pi.ConflictPos;
                            }
                        }
                    }


                    if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                    {
                        TopPos = TopPos + FullHeaderSize;
                    }
                    else if (HeaderPosition == Position.Last && pi.InHeader)
                    {
                        // TopPos was -_rowHeight, so a non-conflicting header item lands at
                        // GetHeight() - FullHeaderSize, which is the bottom header band.
                        TopPos = TopPos + GetHeight() - FullHeaderSize + _rowHeight;
                    }
                    if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                    {
                        LeftPos = LeftPos + TimeAxisSize;
                    }

                    if (TimeAxisRepeat)
                    {
                        // With repeated time axes, every column has its own axis to its left, so
                        // ResPos axes precede this column.
                        LeftPos += TimeAxisSize * ResPos;
                    }
                }
                else
                {
                    // RowH was -1 here, so a horizontal item is RowHeight - 1 tall.
                    RowH = RowH + RowHeight;

                    if (pi.InHeader)
                    {
                        ColW = _colWidth - 2;
                        // Horizontal header items sit in the column just left of slot 0.
                        LeftPos = -_colWidth;
                    }
                    if (pi.AllowOverlap)
                    {
                        // Conflicts split the row height with the same gap and one-pixel formula
                        // used for vertical columns.
                        RowH = RowH - _gap;
                        if (pi.Conflicts > 1)
                        {
                            RowH = (RowH / pi.Conflicts) - 1;
                            TopPos = TopPos + (RowH * pi.ConflictPos) + pi.ConflictPos;
                        }
                    }
                    
                    if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                    {
                        LeftPos = LeftPos + FullHeaderSize;
                    }
                    if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                    {
                        TopPos = TopPos + TimeAxisSize;
                    }
                }
             
           
                // Small spans or many conflicts can yield negative sizes. WPF rejects a negative
                // Width or Height, so both are clamped to 0.
                if (ColW < 0)
                {
                    ColW = 0;
                }
                if (RowH < 0)
                {
                    RowH = 0;
                }

                SetNameProperty(pi, "PlannerItem" + Index);
                pi.Width = ColW;
                pi.Height = RowH;
                // The one-pixel offset keeps the item inside the cell border that the overlap rule
                // shares with its neighbour.
                pi.SetValue(Canvas.TopProperty, TopPos + 1);
                pi.SetValue(Canvas.LeftProperty, LeftPos + 1);

                // DrawItem can run again for the same item. The flag keeps each handler from being
                // subscribed twice, which would fire it twice.
                if (pi.EventsAssigned == false)
                {
                    pi.DeleteButtonMouseDown += new EventHandler<MouseButtonEventArgs>(delb_MouseLeftButtonDown);
                    pi.DeleteButtonMouseUp += new EventHandler<MouseButtonEventArgs>(delb_MouseLeftButtonUp);
                    pi.CaptionMouseDown += new EventHandler<MouseButtonEventArgs>(caption_MouseLeftButtonDown);

                    pi.MouseLeftButtonDown += new MouseButtonEventHandler(item_MouseLeftButtonDown);
                    pi.MouseLeftButtonUp += new MouseButtonEventHandler(item_MouseLeftButtonUp);
                    pi.MouseMove += new MouseEventHandler(item_MouseMove);
                    pi.ResizeTop += new EventHandler<MouseButtonEventArgs>(draggerTop_MouseLeftButtonDown);
                    pi.ResizeBottom += new EventHandler<MouseButtonEventArgs>(draggerBottom_MouseLeftButtonDown);
                    pi.ResizeLeft += new EventHandler<MouseButtonEventArgs>(draggerLeft_MouseLeftButtonDown);
                    pi.ResizeRight += new EventHandler<MouseButtonEventArgs>(draggerRight_MouseLeftButtonDown);
                    pi.RecurrencyMouseUp += new EventHandler<MouseButtonEventArgs>(rtb_MouseLeftButtonUp);
                    pi.RecurrencyMouseDown += new EventHandler<MouseButtonEventArgs>(rtb_MouseLeftButtonDown);

                    pi.EditorLostFocus += new EventHandler<RoutedEventArgs>(ed_LostFocus);
                    pi.EventsAssigned = true;
                }
                
                // Set Tool Tip for item
                if (pi.ToolTip != null)
                {
                    // Any failure while attaching the tooltip is ignored so drawing continues.
                    try
                    {
                        ToolTipService.SetToolTip(pi, pi.ToolTip);
                    }
                    catch
                    {
                    }
                }


                // A style set on the item itself wins; ItemStyle only fills in when there is none.
                if (null == pi.Style)
                {
                    if (null != ItemStyle)
                    {
                        pi.Style = ItemStyle;
                    }
                }

                // The template is applied first so that the caption TextBlock exists when it is
                // looked up.
                pi.ApplyTemplate();
                TextBlock dest = pi.GetCaptionText();
                if (null != dest)
                {
                    if (PlannerItem.CaptionTypes.Time == pi.CaptionType)
                    {
                        // Shows start and end time in DisplayFormat, for example "09:00 - 10:30"
                        // with "HH:mm".
                        dest.Text = pi.StartTime.ToString(DisplayFormat) + " - " + pi.EndTime.ToString(DisplayFormat);
                    }
                    if (PlannerItem.CaptionTypes.TimeText == pi.CaptionType)
                    {
                        // Puts the time range in front of whatever caption text is already there.
                        dest.Text = pi.StartTime.ToString(DisplayFormat) + " - " + pi.EndTime.ToString(DisplayFormat) + " " +dest.Text;
                    }

                    
                }

                if (pi.InHeader)
                {
                    // Header items go into the first child of the header viewport canvas instead
                    // of the grid canvas.
                    Canvas hvp = (Canvas)FindName(Name + "HeaderVP");
                    Canvas hc = (Canvas)hvp.Children[0];
                    hc.Children.Add(pi);
                }
                else
                {
                    Container.Children.Add(pi);
                }
            }
        }
        
        #endregion

        #region IPlanner Members

        /// <summary>
        /// Decrements a nesting counter. Only the call that brings it to zero hides the
        /// DisablePlanner overlay, marks the planner enabled and restores the arrow cursor. If the
        /// overlay is not found, _isEnabled is left unchanged.
        /// </summary>
        public void EnableUI()
        {
            _disableCount -= 1;
            if (0 == _disableCount)
            {
                FrameworkElement disablePanel = FindName(Name + "DisablePlanner") as FrameworkElement;

                if (null != disablePanel)
                {
                    _isEnabled = true;
                    disablePanel.Visibility = Visibility.Collapsed;
                    this.Cursor = Cursors.Arrow;
                }

            }

        }

        /// <summary>
        /// Leaves edit mode for the item at EditIndex. It returns early when no valid edit is
        /// active, then raises ItemEdited with that item.
        /// </summary>
        public void EndEditing()
        {

            if (EditIndex < 0)
            {
                return;
            }

            if (EditIndex >= Items.Count)
            {
                return;
            }           

            BeginUpdate();
            PlannerItem editItem = Items[EditIndex];
            // Undoes what GoToEditMode did: it restores the saved opacity, drops the item back to
            // z-index 0 and returns it to the selected state.
            editItem.Opacity = _tempOpacity;
            editItem.SetValue(ZIndexProperty, 0);
            editItem.GoToSelectedState(true);
      
            TextBlock notesText = Items[EditIndex].GetNotesText();

            
            if (EditMode == EditModes.InPlace)
            {
                TextBox txt = Items[EditIndex].GetEditor();
                if (notesText != null && txt != null)
                {
                    notesText.Visibility = Visibility.Visible;
                    txt.Visibility = Visibility.Collapsed;

                    // In-place edits are committed by copying the editor text into the item and
                    // swapping the notes text back in.
                    Items[EditIndex].Text = txt.Text;
                }
            }
            else if (EditMode == EditModes.Detail)
            {
                // Resetting PrevIndex lets the next detail edit run its animation, even for the
                // same item. The animation returns the item to the size saved when editing began.
                PrevIndex = -1;
                if (notesText != null)
                {
                    notesText.Visibility = Visibility.Visible;
                }
                EditAnimation(editItem, false, ItemWidth, ItemHeight);

            }

            if (null != ItemContent)
            {
                try
                {
                    // Reloads the ItemContent template with the item's data context. If the
                    // template root is not a FrameworkElement, or there is no edit presenter, the
                    // exception is swallowed and the content is left as it was.
                    FrameworkElement loadedContent = ItemContent.LoadContent() as FrameworkElement;
                    loadedContent.DataContext = Items[EditIndex].DataContext;
                    editItem.GetEditTemplate().Content = loadedContent;
                }
                catch
                {

                }

            }
            else
            {
                ContentPresenter cp = editItem.GetEditTemplate();
                if(null != cp)
                {
                    // Without ItemContent, the edit presenter is cleared.
                    cp.Content = null;
                }
            }

            // EditIndex is cleared before the update ends and the event fires, so handlers see no
            // active edit.
            EditIndex = -1;
            StopUpdate();
            OnItemEdited(new PlannerItemEventArgs(editItem));


        }

        /// <summary>
        /// Only the outermost call refreshes. Two BeginUpdate calls followed by two EndUpdate calls
        /// refresh once.
        /// </summary>
        public void EndUpdate()
        {
            _updateCount -= 1;
            if (0 == _updateCount)
            {
                _isUpdating = false;
                Refresh();
            }
        }

        /// <summary>
        /// Looks up a header cell by its HEADERF or HEADERL name plus index. It returns null when
        /// no element has that name or the element is not a Grid. GetGroupCell and GetTimeAxisCell
        /// follow the same pattern.
        /// </summary>
        public Grid GetHeaderCell(int index, bool first)
        {
            Grid grd = null;
            if (first)
            {
                grd = FindName(Name + "HEADERF" + index) as Grid;
            }
            else
            {
                grd = FindName(Name + "HEADERL" + index) as Grid;
            }
            return grd;
        }

        public Grid GetGroupCell(int index, bool first)
        {
            Grid grd = null;
            if (first)
            {
                grd = FindName(Name + "GROUPF" + index) as Grid;
            }
            else
            {
                grd = FindName(Name + "GROUPL" + index) as Grid;
            }
            return grd;
        }

        public Grid GetTimeAxisCell(int index, bool first)
        {
            Grid grd = null;
            if (first)
            {
                grd = FindName(Name + "TIMEAXISF" + index) as Grid;
            }
            else
            {
                grd = FindName(Name + "TIMEAXISL" + index) as Grid;
            }
            return grd;
        }

        /// <summary>
        /// Starts editing the item at EditIndex in the current EditMode. Every path after
        /// BeginUpdate passes through StopUpdate, including the early return for unbound items.
        /// </summary>
        private void GoToEditMode()
        {
            if (EditIndex < 0)
            {
                return;
            }

            if (EditIndex >= Items.Count)
            {
                return;
            }
            BeginUpdate();
          
            
            PlannerItem editItem = Items[EditIndex];

            // When the planner is data-bound, an item without a DataContext cannot be edited.
            if (Databinding != null)
            {
                if (null == editItem.DataContext)
                {
                    StopUpdate();
                    return;
                }
            }

            // Read-only and background items get no edit state; only the update bracket runs.
            if (!editItem.ReadOnly )
            {
                if (!editItem.BackgroundItem)
                {

                    editItem.ApplyTemplate();


                    editItem.GoToEditState(true);

                    if (ItemEditing != null)
                    {
                        // ItemEditing handlers receive the item's top-left corner in main-window
                        // coordinates. The transform is computed only when a handler is
                        // subscribed.
                        GeneralTransform lDestTransform = editItem.TransformToVisual(Application.Current.MainWindow);
                        Point posn = lDestTransform.Transform(new Point(0, 0));
                        OnItemEditing(new PlannerItemOffsetEventArgs(editItem, posn));
                    }

                    // In PopupDetail mode, nothing beyond the edit state and the event is shown
                    // here.
                    if (EditMode != EditModes.PopupDetail)
                    {
                        if (EditMode == EditModes.InPlace)
                        {
                            TextBlock notesText = editItem.GetNotesText();
                            currentEdit = editItem.GetEditor();
                            if (currentEdit != null)
                            {
                                if (notesText != null)
                                {
                                    notesText.Visibility = Visibility.Collapsed;
                                }
                                if (editItem.Text == null )
                                {
                                    currentEdit.Text = String.Empty;
                                }
                                else
                                {
                                    currentEdit.Text = editItem.Text;
                                }
                                currentEdit.Visibility = Visibility.Visible;

                                // Each in-place edit creates its own DispatcherTimer, which calls
                                // timer_Tick every 200 ms until it is stopped.
                                System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                                timer.Interval = TimeSpan.FromMilliseconds(200);
                                timer.Tick += new EventHandler(timer_Tick);
                                timer.Start();

                            }
                        }
                        else if (EditMode == EditModes.Detail)
                        {
                            // A child item is edited through its parent's index. A parent that is
                            // missing from Items falls back to index 0.
                            int index = EditIndex;
                            PlannerItem pi = Items[index].ParentItem;

                            if (null != pi)
                            {
                                int parentIndex = Items.IndexOf(pi);
                                if (parentIndex >= 0)
                                {
                                    index = parentIndex;
                                }
                                else
                                {
                                    index = 0;
                                }
                            }

                            // Skips re-entering detail mode when that index is already open.
                            // PrevIndex -1 means no detail edit is open.
                            if (index != PrevIndex || PrevIndex == -1)
                            {
                                TextBlock ed = editItem.GetNotesText();
                                if (ed != null)
                                {
                                    ed.Visibility = Visibility.Collapsed;
                                }                                
                                EditAnimation(editItem, true, 0, 0);
                                // Raises the item above its siblings and makes it opaque. The
                                // previous opacity is kept for EndEditing to restore.
                                editItem.SetValue(Panel.ZIndexProperty, 9999);
                                _tempOpacity = editItem.Opacity;
                                editItem.Opacity = 1;


                                // EndEditing animates back to this saved size.
                                ItemWidth = editItem.Width;
                                ItemHeight = editItem.Height;

                                // EditIndex can move to the parent's index here, so EndEditing
                                // then works on the parent.
                                EditIndex = index;
                                PrevIndex = index;


                                if (null != ItemEditingContent)
                                {
                                    // The editing template is loaded fresh and bound to the item's
                                    // data context.
                                    FrameworkElement loadedContent = ItemEditingContent.LoadContent() as FrameworkElement;
                                    loadedContent.DataContext = editItem.DataContext;
                                    editItem.GetEditTemplate().Content = loadedContent;
                                }                      
                             }

                        }                 

                    }
                }
            }
            StopUpdate();

        }

        #endregion

        #region Headers

        /// <summary>
        /// Builds the header cell for group Pos. The cell spans that group's columns or rows and
        /// sits in the first or last header band.
        /// </summary>
        private void AddGroupCell(Boolean Vertical, Boolean First, int Pos, Canvas Container)
        {
            PlannerGroup pg = Groups[Pos];
            Int32 StartPosition = 0;

            // StartPosition counts the columns before this group. Groups sized 2 and 3 put Pos 2
            // at 5. In the combined day mappings, every preceding group counts as
            // Groups[0].Positions.
            if (DayMapType.MultiDayResource == DayMapping ||
                DayMapType.MultiResourceDay == DayMapping)
            {
                for (int t = 0; t < Pos; t++)
                {
                    StartPosition += Groups[0].Positions;
                }
            }
            else
            {
                for (int t = 0; t < Pos; t++)
                {
                    StartPosition += Groups[t].Positions;
                }
            }
            String cellElementName = String.Empty;
            Double LeftPos = 0;
            Double TopPos = 0;

            if (Vertical)
            {
                if (DayMapType.MultiDayResource == DayMapping ||
                DayMapType.MultiResourceDay == DayMapping)
                {
                    for (Int32 i = 0; i < StartPosition; i++)
                    {
                        if (Positions[i % Positions.Count].Size > 0)
                        {
                            LeftPos = LeftPos + Positions[i % Positions.Count].Size;
                        }
                        else
                        {
                            LeftPos = LeftPos + ColWidth;
                        }
                    }
                }
                else
                {
                    for (Int32 i = 0; i < StartPosition; i++)
                    {
                        if (Positions[i].Size > 0)
                        {
                            LeftPos = LeftPos + Positions[i].Size;
                        }
                        else
                        {
                            LeftPos = LeftPos + ColWidth;
                        }
                    }

                }
                // One pixel is given back per preceding column; for Pos 0, StartPosition is
                // already 0.
                if (Pos > 0)
                    LeftPos = LeftPos - StartPosition;
                if (First)
                {
                    cellElementName = "GROUPF" + Pos;
                }
                else
                {
                    cellElementName = "GROUPL" + Pos;
                    // Last-side group cells sit in the bottom header band.
                    TopPos = GetHeight() - _headerSize;
                }
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    LeftPos = LeftPos + TimeAxisSize;
                }

                if (TimeAxisRepeat)
                {
                    // Each repeated time axis belongs to one column, so StartPosition repeats are
                    // added before this group.
                    LeftPos += TimeAxisSize * StartPosition;
                }
            }
            else
            {
                if (DayMapType.MultiDayResource == DayMapping ||
                DayMapType.MultiResourceDay == DayMapping)
                {
                    for (Int32 i = 0; i < StartPosition; i++)
                    {
                        if (Positions[i % Positions.Count].Size > 0)
                        {
                            TopPos = TopPos + Positions[i % Positions.Count].Size;
                        }
                        else
                        {
                            TopPos = TopPos + RowHeight;
                        }
                    }

                }
                else
                {
                    for (Int32 i = 0; i < StartPosition; i++)
                    {
                        if (Positions[i].Size > 0)
                        {
                            TopPos = TopPos + Positions[i].Size;
                        }
                        else
                        {
                            TopPos = TopPos + RowHeight;
                        }
                    }
                }
                if (Pos > 0)
                    TopPos = TopPos - StartPosition;

                if (HeaderRotate)
                {
                    // A -90 degree rotation about the top-left corner swings the cell upward.
                    // Moving it down by the span it covers puts it back over its rows.
                    TopPos = TopPos + ((pg.Positions - 1) * _rowHeight) - (pg.Positions - 1) + RowHeight;
                }

                if (First)
                {
                    cellElementName = "GROUPF" + Pos;
                }
                else
                {
                    cellElementName = "GROUPL" + Pos;
                    // Last-side group cells sit in the right-hand header band.
                    LeftPos = GetWidth() - _headerSize;
                }

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    TopPos = TopPos + TimeAxisSize;
                }
            }
            Grid pnlPos = new Grid();
            SetNameProperty(pnlPos, cellElementName);

            if (Vertical)
            {
                pnlPos.Width = 0;
                // In the combined day mappings, widths come from the first pg.Positions entries,
                // cycling through Positions; otherwise they come from this group's own columns.
                for (Int32 i = 0; i < pg.Positions; i++)
                {
                    if (DayMapType.MultiDayResource == DayMapping ||
                        DayMapType.MultiResourceDay == DayMapping)
                    {
                        if (Positions[i % Positions.Count].Size > 0)
                        {
                            pnlPos.Width = pnlPos.Width + Positions[i % Positions.Count].Size;
                        }
                        else
                        {
                            pnlPos.Width = pnlPos.Width + _colWidth;
                        }
                    }
                    else
                    {
                        if (Positions[StartPosition + i].Size > 0)
                        {
                            pnlPos.Width = pnlPos.Width + Positions[StartPosition + i].Size;
                        }
                        else
                        {
                            pnlPos.Width = pnlPos.Width + _colWidth;
                        }
                    }
                }
                // Shared borders between the group's columns are removed. Three columns of 50 give
                // 150 - 3 + 1 = 148.
                pnlPos.Width = pnlPos.Width - pg.Positions + 1;

                if (TimeAxisRepeat)
                {
                    // The group also covers one repeated time axis per column.
                    pnlPos.Width += TimeAxisSize * pg.Positions;
                }

                pnlPos.Height = HeaderSize;
            }
            else
            {
                if (!HeaderRotate)
                {
                    pnlPos.Width = HeaderSize;
                    // With _rowHeight 20 and 3 positions: 60 - 3 + 1 = 58.
                    pnlPos.Height = _rowHeight * pg.Positions - pg.Positions + 1;
                }
                else
                {
                    pnlPos.Width = _rowHeight * pg.Positions - pg.Positions + 1;
                    pnlPos.Height = HeaderSize;
                }
            }

            pnlPos.SetValue(Panel.ZIndexProperty, 1);
            pnlPos.Background = _headerBackBrush;
            if (!Vertical)
            {
                if (HeaderRotate)
                {
                    pnlPos.RenderTransform = new RotateTransform() { Angle = -90 };
                }

            }

            pnlPos.SetValue(Canvas.LeftProperty, LeftPos);
            pnlPos.SetValue(Canvas.TopProperty, TopPos);

            TextBlock tb = new TextBlock();
            tb.Text = pg.Text;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            tb.Foreground = _headerBrush;
            pnlPos.Children.Add(tb);

            // A transparent rectangle the size of the cell, behind the text at z-index -1, draws
            // the one-pixel outline with the header border brush without hiding the background.
            Rectangle rec = new Rectangle();
            rec.Width = pnlPos.Width;
            rec.Height = pnlPos.Height;
            rec.Fill = new SolidColorBrush(Colors.Transparent);
            rec.Stroke = _headerBorderBrush;
            rec.StrokeThickness = 1;
            rec.SetValue(Panel.ZIndexProperty, -1);
            pnlPos.Children.Add(rec);

            Container.Children.Add(pnlPos);
        }

        /// <summary>
        /// Builds the header cell for column or row Pos, in the first or last header band, labelled
        /// by the day mapping.
        /// </summary>
        private void AddHeaderCell(Boolean Vertical, Boolean First, Int32 Pos, Canvas Container)
        {
            String cellElementName = String.Empty;
            Double LeftPos = 0;
            Double TopPos = 0;

            if (Vertical)
            {
                // With groups present, position headers sit below the group row and overlap it by
                // one pixel.
                if (Groups.Count > 0)
                    TopPos += HeaderSize - 1;

                for (Int32 i = 0; i < Pos; i++)
                {
                    if (DayMapType.MultiResourceDay == DayMapping ||
                        DayMapType.MultiDayResource == DayMapping)
                    {
                        if (Positions[i % Positions.Count].Size > 0)
                        {
                            LeftPos = LeftPos + Positions[i % Positions.Count].Size;
                        }
                        else
                        {
                            LeftPos = LeftPos + ColWidth;
                        }
                    }
                    else
                    {
                        if (Positions[i].Size > 0)
                        {
                            LeftPos = LeftPos + Positions[i].Size;
                        }
                        else
                        {
                            LeftPos = LeftPos + ColWidth;
                        }
                    }
                }
                // Gives back one pixel per preceding column, the same overlap rule that DrawItem
                // applies to items.
                LeftPos -= Pos;

                if (First)
                {
                    cellElementName = "HEADERF" + Pos;
                }
                else
                {
                    cellElementName = "HEADERL" + Pos;

                    // The bottom band starts FullHeaderSize above the end. It moves down past the
                    // in-header events row and the completion band when those are shown.
                    TopPos = GetHeight() - FullHeaderSize;
                    if (_inHeaderEvents)
                    {
                        TopPos += RowHeight;
                    }
                    if (CompletionPosition == Position.Last || CompletionPosition == Position.Both)
                    {
                        TopPos += _completionSize;
                    }
                }

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    LeftPos = LeftPos + TimeAxisSize;
                }

                if (TimeAxisRepeat)
                {
                    LeftPos += TimeAxisSize * Pos;
                }
            }
            else
            {
                if (Groups.Count > 0)
                    LeftPos += HeaderSize - 1;

                if (First)
                {
                    cellElementName = "HEADERF" + Pos;
                    // Row Pos starts at Pos times _rowHeight, less one pixel per row above it.
                    TopPos = Pos * _rowHeight - Pos;
                }
                else
                {
                    cellElementName = "HEADERL" + Pos;
                    TopPos = Pos * _rowHeight - Pos;
                    // The right-hand band is shifted past the in-header events column and the
                    // completion band when those are shown.
                    LeftPos = GetWidth() - FullHeaderSize;
                    if (_inHeaderEvents)
                    {
                        LeftPos += RowHeight;
                    }
                    if (CompletionPosition == Position.Both || CompletionPosition == Position.Last)
                    {
                        LeftPos += _completionSize - 1;
                    }
                }

                if (HeaderRotate)
                {
                    // A rotated cell extends upward from its Top, so it is moved down by its
                    // rotated length, _rowHeight.
                    TopPos += _rowHeight;
                }

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    TopPos = TopPos + TimeAxisSize;
                }
            }
            Grid headerCell = new Grid();
            SetNameProperty(headerCell, cellElementName);

            if (Vertical)
            {
                if (DayMapType.MultiResourceDay == DayMapping ||
                    DayMapType.MultiDayResource == DayMapping)
                {
                    if (Positions[Pos % Positions.Count].Size > 0)
                    {
                        headerCell.Width = Positions[Pos % Positions.Count].Size;
                    }
                    else
                    {
                        headerCell.Width = _colWidth;
                    }
                }
                else
                {
                    if (Positions[Pos].Size > 0)
                    {
                        headerCell.Width = Positions[Pos].Size;
                    }
                    else
                    {
                        headerCell.Width = _colWidth;
                    }
                }
                headerCell.Height = HeaderSize;
            }
            else
            {
                if (!HeaderRotate)
                {
                    headerCell.Width = HeaderSize;
                    headerCell.Height = _rowHeight;
                }
                else
                {
                    headerCell.Width = _rowHeight;
                    headerCell.Height = HeaderSize;
                }
            }

            headerCell.SetValue(Panel.ZIndexProperty, 1);
            headerCell.Background = _headerBackBrush;
            if (!Vertical)
            {
                if (HeaderRotate)
                {
                    headerCell.RenderTransform = new RotateTransform() { Angle = -90 };
                }

            }

            headerCell.SetValue(Canvas.LeftProperty, LeftPos);
            headerCell.SetValue(Canvas.TopProperty, TopPos);

            TextBlock tb = new TextBlock();
            if (DayMapping == DayMapType.MultiDayResource)
            {
                // MultiDayResource columns cycle through days. With NumberOfDays 3, Pos 4 shows
                // Day plus 1 in HeaderDisplayFormat.
                tb.Text = Day.AddDays((Pos % NumberOfDays)).ToString(HeaderDisplayFormat);
            }
            else if (DayMapping == DayMapType.MultiResourceDay)
            {
                // MultiResourceDay columns cycle through position names.
                tb.Text = Positions[Pos % Positions.Count].Name;
            }
            else
            {
                tb.Text = Positions[Pos].Name;
            }
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            tb.Foreground = _headerBrush;
            headerCell.Children.Add(tb);

            Rectangle rec = new Rectangle();
            rec.Width = headerCell.Width;
            rec.Height = headerCell.Height;
            rec.Fill = new SolidColorBrush(Colors.Transparent);
            rec.Stroke = _headerBorderBrush;
            rec.StrokeThickness = 1;
            rec.SetValue(Panel.ZIndexProperty, -1);
            headerCell.Children.Add(rec);

            Container.Children.Add(headerCell);
        }

        #endregion
    }
}
