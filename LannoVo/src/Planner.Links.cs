/*
 * Draws the planner's header grid, auto-creates an item from the current cell selection, draws
 * connector lines between linked items, shifts items that are linked to a moved item, and converts
 * a grid position into a timestamp. DrawLayout creates a canvas named "_GridPanel" whose first
 * child is an inner canvas. DrawLinks later finds that panel by name and adds its lines to the
 * inner canvas, so DrawLayout has to run first; if the panel is missing, DrawLinks draws nothing.
 * Item elements are found through names built from "_Item" plus their index in Items.
 * UpdateLinkedItems works in whole Interval steps on StartTime and EndTime, the same unit
 * PosToTimeStamp uses to turn a 1-based position into a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace LannoVo
{
    public partial class Planner : Canvas, IPlanner
    {
        #region Private Methods

        /// <summary>
        /// Builds the header layer. Vertical selection mode lays headers out along columnCount and
        /// clips the width; any other mode lays them out along rowCount and clips the height. The
        /// first bool passed to the Add* helpers is true in vertical mode and false otherwise. The
        /// second bool is true for the leading-side pass (First/Both) and false for the
        /// trailing-side pass (Last/Both), so Position.Both runs both passes.
        /// </summary>
        private void DrawLayout()
        {            
            // ZIndex 2 lifts this panel above children with a lower ZIndex. Its only child,
            // innerGridPanel, is the canvas that DrawLinks reaches as Children[0], so no other
            // child may be inserted before it.
            Canvas gridPanel = new Canvas();
            SetElementName(gridPanel, "_GridPanel");
            gridPanel.SetValue(ZIndexProperty, 2);
            Canvas innerGridPanel = new Canvas();
            gridPanel.Children.Add(innerGridPanel);
            Children.Add(gridPanel);

            if (selectionMode == SelectionMode.Vertical)
            {
                double x1 = 0;
                // The usable width is the control width minus the vertical scroll bar (when shown)
                // and minus one TimeAxisSize for each side that carries a time axis. Example:
                // width 800, scroll bar 17, TimeAxisSize 60, TimeAxisPosition Both gives 800 - 17
                // - 60 - 60 = 663, and the clip starts at x1 = 60.
                double w = GetWidthOrDefault();

                if (verticalScrollVisible)
                    w -= scrollBarThickness;

                // A leading axis both moves the clip start past the axis and narrows it; a
                // trailing-only axis narrows it without moving the start.
                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    x1 =  TimeAxisSize;
                    w -= TimeAxisSize;

                    if (TimeAxisPosition == Position.Both)
                        w -= TimeAxisSize;
                }
                else if (TimeAxisPosition == Position.Last)
                {
                    w -= TimeAxisSize;
                }

                // Clamped so that a control narrower than its axes and scroll bar yields an empty
                // clip instead of a negative Rect width, which Rect rejects.
                if (w < 0)
                    w = 0;
                // Only the width is constrained horizontally. The clip height adds the header and
                // scroll bar thickness to the control height, so headers stacked in that direction
                // are not cut off.
                gridPanel.Clip = new RectangleGeometry() { Rect = new Rect(x1, 0d, w, GetHeightOrDefault() + FullHeaderSize + scrollBarThickness) };
                innerGridPanel.Width = gridPanel.Width;
                innerGridPanel.Height = gridPanel.Height;

                // Leading-side pass: group headers first, then one position header per column,
                // each followed by its selection line and, if completion sits on the leading side,
                // its progress cell.
                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    //Draw Header
                    for (int g = 0; g < Groups.Count; g++)
                    {
                        AddGroupHeader(true, true, g, innerGridPanel);
                    }

                    for (int r = 0; r < columnCount; r++)
                    {
                        AddPositionHeader(true, true, r, innerGridPanel);

                        // With Position.Both, selection lines come only from this leading pass;
                        // the trailing pass adds them only when HeaderPosition is Last. Each index
                        // therefore gets at most one line.
                        if (hasVisibleHeaderItem)
                            AddSelectionLine(r, innerGridPanel);

                        if (CompletionPosition == Position.First || CompletionPosition == Position.Both)
                        {
                            AddProgressCell(true, true, r, innerGridPanel);
                        }

                    }
                }
                //Draw the Header and any following items at the end
                if (HeaderPosition == Position.Last || HeaderPosition == Position.Both)
                {
                    //Draw Header
                    for (int g = 0; g < Groups.Count; g++)
                    {
                        AddGroupHeader(true, false, g, innerGridPanel);
                    }

                    for (int r = 0; r < columnCount; r++)
                    {
                        AddPositionHeader(true, false, r, innerGridPanel);

                        // The extra HeaderPosition check stops a second selection line from being
                        // added when HeaderPosition is Both.
                        if (hasVisibleHeaderItem && HeaderPosition == Position.Last)
                            AddSelectionLine(r, innerGridPanel);

                        if (CompletionPosition == Position.Last || CompletionPosition == Position.Both)
                        {
                            AddProgressCell(true, false, r, innerGridPanel);
                        }
                    }
                }
            }
            else
            {
                // Horizontal layout mirrors the vertical branch with the axes swapped: height is
                // reduced by the horizontal scroll bar and time axis sizes, and y1 moves past a
                // leading axis.
                double y1 = 0;
                double h = GetHeightOrDefault();

                if (horizontalScrollVisible)
                    h -= scrollBarThickness;

                if (TimeAxisPosition == Position.First || TimeAxisPosition == Position.Both)
                {
                    y1 = TimeAxisSize;
                    h -= TimeAxisSize;

                    if (TimeAxisPosition == Position.Both)
                        h -= TimeAxisSize;
                }
                else if (TimeAxisPosition == Position.Last)
                {
                    h -= TimeAxisSize;
                }

                // Clamped for the same reason as w: a negative Rect height is not accepted.
                if (h < 0)
                    h = 0;
                // Here the height is constrained and the width is widened by the header size and
                // scroll bar thickness.
                gridPanel.Clip = new RectangleGeometry() { Rect = new Rect(0d, y1, GetWidthOrDefault() + FullHeaderSize + scrollBarThickness, h) };
                innerGridPanel.Width = gridPanel.Width;
                innerGridPanel.Height = gridPanel.Height;

                if (HeaderPosition == Position.First || HeaderPosition == Position.Both)
                {
                    //Draw Header
                    for (int g = 0; g < Groups.Count; g++)
                    {
                        AddGroupHeader(false, true, g, innerGridPanel);
                    }

                    for (int c = 0; c < rowCount; c++)
                    {
                        AddPositionHeader(false, true, c, innerGridPanel);

                        // In horizontal mode, selection lines come only from the leading pass; the
                        // trailing pass below adds none.
                        if (hasVisibleHeaderItem)
                            AddSelectionLine(c, innerGridPanel);

                        if (CompletionPosition == Position.First || CompletionPosition == Position.Both)
                        {
                            AddProgressCell(false, true, c, innerGridPanel);
                        }
                    }
                }
                if (HeaderPosition == Position.Last || HeaderPosition == Position.Both)
                {
                    //Draw Header
                    for (int g = 0; g < Groups.Count; g++)
                    {
                        AddGroupHeader(false, false, g, innerGridPanel);
                    }

                    for (int c = 0; c < rowCount; c++)
                    {
                        // In this trailing horizontal pass the progress cell is added before the
                        // position header, unlike the other three passes. Among children with
                        // equal ZIndex, later ones render on top, so changing this order can
                        // change which element overlaps the other.
                        if (CompletionPosition == Position.Last || CompletionPosition == Position.Both)
                        {
                            AddProgressCell(false, false, c, innerGridPanel);
                        }


                        AddPositionHeader(false, false, c, innerGridPanel);
                    }
                }                                
            }
        }

        /// <summary>
        /// Only when AutoInsDel is set: turns the current selection into a new item with empty
        /// text, then resets cell fills. Nothing is added if any of selectionStart, selectionEnd or
        /// selectionResource is negative, but the fills are still reset.
        /// </summary>
        private void ProcessAutoInsertDelete(bool confirmInsert)
        {
            if (AutoInsDel)
            {
                if (selectionStart >= 0 && selectionEnd >= 0 && selectionResource >= 0)
                {
                    // Selection may run either way, so the smaller index is passed as the start.
                    // Example: start 7 and end 3 give AddItem(String.Empty, 3, 7,
                    // selectionResource, confirmInsert).
                    if (selectionStart > selectionEnd)
                        AddItem(String.Empty, selectionEnd, selectionStart, selectionResource, confirmInsert);
                    else
                        AddItem(String.Empty, selectionStart, selectionEnd, selectionResource, confirmInsert);
                }

                // Runs whether or not an item was added, so a selection that was too incomplete to
                // insert is still cleared visually.
                ResetCellFills(true);
            }
        }

        /// <summary>
        /// For every item with a LinkedItem, draws a connector from the item's element to the
        /// linked item's element on the inner grid canvas. Depending on the relative positions, the
        /// connector is either one straight line or an elbow of two lines. A chevron is added at
        /// the start, at the end, or at both, depending on LinkType.
        /// </summary>
        private void DrawLinks(bool recursive)
        {
            // The panel is looked up under the name that DrawLayout registers. Without it there is
            // nowhere to draw, so the method does nothing.
            Canvas starterCanvas = (Canvas)this.FindName(this.Name + "_GridPanel");
            if (starterCanvas == null)
                return;

            // Children[0] is the inner canvas that DrawLayout added first.
            Canvas lineCanvas = (Canvas)starterCanvas.Children[0];

            // Counts only the links actually drawn. It gives each link its
            // "LineLink1_n"/"LineLink2_n" names, so the names shift whenever the set of drawn
            // links changes.
            int linkIndex = 0;
            foreach (PlannerItem item in Items)
            {
                if (item.LinkedItem != null)
                {
                    PlannerItem LinkedItem = item.LinkedItem;

                    bool renderLink = true;

                    // When two items link to each other, only the one earlier in Items draws the
                    // connector; the later one skips it.
                    if (LinkedItem.LinkedItem != null && item == LinkedItem.LinkedItem && Items.IndexOf(item) > Items.IndexOf(item.LinkedItem))
                    {
                        renderLink = false;
                    }
                    //just so we don't have duplicate lines
                    if (renderLink)
                    {
                        // Item elements are found by their index in Items, so the element names
                        // must follow the current order of Items. If either element is not
                        // found, nothing more is drawn on this pass.
                        PlannerItem tmpItem = (PlannerItem)this.FindName(this.Name + "_Item" + Items.IndexOf(item));
                        PlannerItem linkTmpItem = (PlannerItem)this.FindName(this.Name + "_Item" + Items.IndexOf(LinkedItem));

                        if (tmpItem == null || linkTmpItem == null)
                            return;

                        string _lineName1 = "LineLink1_" + linkIndex;
                        string _lineName2 = "LineLink2_" + linkIndex;

                        // ZIndex -1 keeps connectors below inner-canvas children with a higher
                        // ZIndex. The same brush and thickness are used for both segments and both
                        // arrows.
                        Line tmpLink1 = new Line();
                        SetElementName(tmpLink1, _lineName1);
                        tmpLink1.Stroke = item.LinkBrush;
                        tmpLink1.StrokeThickness = 2;                        
                        tmpLink1.SetValue(ZIndexProperty, -1);

                        Line tmpLink2 = new Line();
                        SetElementName(tmpLink2, _lineName2);
                        tmpLink2.Stroke = item.LinkBrush;
                        tmpLink2.StrokeThickness = 2;
                        tmpLink2.SetValue(ZIndexProperty, -1);

                        // Each arrow is an open three-point chevron. arrowLine1 marks the source
                        // end of the link and arrowLine2 the target end.
                        Polyline arrowLine1 = new Polyline();
                        SetElementName(arrowLine1, _lineName1 + "_arrow");
                        arrowLine1.Stroke = item.LinkBrush;
                        arrowLine1.StrokeThickness = 2;
                        arrowLine1.FillRule = FillRule.EvenOdd;
                        arrowLine1.SetValue(ZIndexProperty, -1);

                        Polyline arrowLine2 = new Polyline();
                        SetElementName(arrowLine2, _lineName2 + "_arrow");
                        arrowLine2.Stroke = item.LinkBrush;
                        arrowLine2.StrokeThickness = 2;
                        arrowLine2.FillRule = FillRule.EvenOdd;
                        arrowLine2.SetValue(ZIndexProperty, -1);

                        // Half the element size is used to move from the element's center to one
                        // of its edges.
                        double h1 = (double)tmpItem.GetValue(FrameworkElement.HeightProperty) / 2;
                        double w1 = (double)tmpItem.GetValue(FrameworkElement.WidthProperty) / 2;
                        double h2 = (double)linkTmpItem.GetValue(FrameworkElement.HeightProperty) / 2;
                        double w2 = (double)linkTmpItem.GetValue(FrameworkElement.WidthProperty) / 2;

                        // x1,y1 is the center of the source element and x2,y2 the center of the
                        // target element, taken from their Canvas.Left/Top plus half their size.
                        double y1 = (double)tmpItem.GetValue(Canvas.TopProperty) + h1;
                        double x1 = (double)tmpItem.GetValue(Canvas.LeftProperty) + w1;
                        double y2 = (double)linkTmpItem.GetValue(Canvas.TopProperty) + h2;
                        double x2 = (double)linkTmpItem.GetValue(Canvas.LeftProperty) + w2;



                        // Only one end receives the scroll offsets: the source end when activeItem
                        // is the source, otherwise the target end when activeItem is the target.
                        if (activeItem != null)
                        {
                            if (Items.IndexOf(activeItem) == Items.IndexOf(item))
                            {
                                y1 += scrollOffsetVertical;
                                x1 += scrollOffsetHorizontal;
                            }
                            else if (Items.IndexOf(activeItem) == Items.IndexOf(LinkedItem))
                            {
                                y2 += scrollOffsetVertical;
                                x2 += scrollOffsetHorizontal;
                            }
                        }
                        tmpLink1.X1 = x1;
                        tmpLink1.X2 = x2;
                        tmpLink1.Y1 = y1;
                        tmpLink1.Y2 = y2;


                        // Gives the screen angle from source to target in degrees. Screen y grows
                        // downward, so the sign is flipped to make "up" positive. Example: dx =
                        // 200 and dy = 100 (target below and right) give atan(0.5) = 26.565°, so
                        // angle = -26.565.
                        double slopeAngle = Math.Atan(((y2) - (y1)) / ((x2) - (x1)));
                        double angle = (slopeAngle * 180 / 3.141592653589793);

                        angle *= -1;

                        // Atan only covers -90..90, so targets to the left are moved into 90..270.
                        // Overall, angle ranges over roughly -90..270, with 0 meaning right, 90
                        // up, 180 left and -90 down.
                        if (x2 - x1 < 0)
                        {
                            angle += 180;
                        }

                        // pntN1 is the source center. pntN2 is the elbow corner, directly above or
                        // below the source at the target's height. pntN3 is the target center.
                        // pntN4 is the last point of the end arrow.
                        Point pntN1 = new Point();
                        Point pntN2 = new Point();
                        Point pntN3 = new Point();
                        Point pntN4 = new Point();
                        Point p1 = new Point();
                        Point p2 = new Point();
                        Point p3 = new Point();
                        Point p4 = new Point();
                        Point p5 = new Point();





                        // Every elbow path goes vertically from the source first and then
                        // horizontally into the target.
                        pntN1.X = x1;
                        pntN1.Y = y1;

                        pntN2.X = x1;
                        pntN2.Y = y2;

                        pntN3.X = x2;
                        pntN3.Y = y2;

                        // The cast truncates toward zero, so any angle within one degree of 0, 90,
                        // -90 or 180 takes the straight-line case. Example: -0.7 becomes 0 and
                        // 90.4 becomes 90. Only the remaining angles fall to the elbow path. In
                        // the straight cases tmpLink2 keeps its default coordinates.
                        switch ((int)angle)
                        {
                            // Target to the right at almost the same height: the line runs from
                            // the source's right edge to the target's left edge.
                            case 0:
                                {
                                    tmpLink1.X1 = pntN1.X + w1;
                                    tmpLink1.Y1 = pntN1.Y;
                                    tmpLink1.X2 = pntN3.X - w2;
                                    tmpLink1.Y2 = pntN3.Y;
                                    // The start chevron's tip sits 1 unit outside the line start
                                    // and its arms go 6 units along and 6 units across the line.
                                    // The end chevron mirrors this at the line's end.
                                    p1 = new Point(tmpLink1.X1 + 6, tmpLink1.Y1 + 6);
                                    p2 = new Point(tmpLink1.X1 + 1, tmpLink1.Y1);
                                    p3 = new Point(tmpLink1.X1 + 6, tmpLink1.Y1 - 6);
                                    p4 = new Point(tmpLink1.X2 - 6, tmpLink1.Y2 - 6);
                                    p5 = new Point(tmpLink1.X2 - 1, tmpLink1.Y2);
                                    pntN4 = new Point(tmpLink1.X2 - 6, tmpLink1.Y2 + 6);
                                    break;
                                }
                            // Target to the left: the line runs from the source's left edge to the
                            // target's right edge, with the chevron offsets mirrored.
                            case 180:
                                {

                                    tmpLink1.X1 = pntN1.X - w1;
                                    tmpLink1.Y1 = pntN1.Y;
                                    tmpLink1.X2 = pntN3.X + w2;
                                    tmpLink1.Y2 = pntN3.Y;
                                    p1 = new Point(tmpLink1.X1 - 6, tmpLink1.Y1 - 6);
                                    p2 = new Point(tmpLink1.X1 - 1, tmpLink1.Y1);
                                    p3 = new Point(tmpLink1.X1 - 6, tmpLink1.Y1 + 6);
                                    p4 = new Point(tmpLink1.X2 + 6, tmpLink1.Y2 + 6);
                                    p5 = new Point(tmpLink1.X2 + 1, tmpLink1.Y2);
                                    pntN4 = new Point(tmpLink1.X2 + 6, tmpLink1.Y2 - 6);
                                    break;
                                }
                            // Target straight above: the line runs from the source's top edge to
                            // the target's bottom edge.
                            case 90:
                                {

                                    tmpLink1.X1 = pntN1.X;
                                    tmpLink1.Y1 = pntN1.Y - h1;
                                    tmpLink1.X2 = pntN3.X;
                                    tmpLink1.Y2 = pntN3.Y + h2;
                                    p1 = new Point(tmpLink1.X1 - 6, tmpLink1.Y1 - 6);
                                    p2 = new Point(tmpLink1.X1, tmpLink1.Y1 - 1);
                                    p3 = new Point(tmpLink1.X1 + 6, tmpLink1.Y1 - 6);
                                    p4 = new Point(tmpLink1.X2 - 6, tmpLink1.Y2 + 6);
                                    p5 = new Point(tmpLink1.X2, tmpLink1.Y2 + 1);
                                    pntN4 = new Point(tmpLink1.X2 + 6, tmpLink1.Y2 + 6);
                                    break;
                                }

                            // Target straight below: the line runs from the source's bottom edge
                            // to the target's top edge.
                            case -90:
                                {
                                    tmpLink1.X1 = pntN1.X;
                                    tmpLink1.Y1 = pntN1.Y + h1;
                                    tmpLink1.X2 = pntN3.X;
                                    tmpLink1.Y2 = pntN3.Y - h2;
                                    p1 = new Point(tmpLink1.X1 + 6, tmpLink1.Y1 + 6);
                                    p2 = new Point(tmpLink1.X1, tmpLink1.Y1 + 1);
                                    p3 = new Point(tmpLink1.X1 - 6, tmpLink1.Y1 + 6);
                                    p4 = new Point(tmpLink1.X2 + 6, tmpLink1.Y2 - 6);
                                    p5 = new Point(tmpLink1.X2, tmpLink1.Y2 - 1);
                                    pntN4 = new Point(tmpLink1.X2 - 6, tmpLink1.Y2 - 6);
                                    break;
                                }
                            // Elbow path. tmpLink1 leaves the top or bottom edge of the source and
                            // runs to the corner pntN2. tmpLink2 runs from pntN2 to the near side
                            // edge of the target. Example: source center (100,50) and target
                            // center (300,150) give angle -26.565, so link1 runs from (100, 50+h1)
                            // to (100,150) and link2 from (100,150) to (300-w2, 150).
                            default:
                                {

                                    // Target up and to the right: leave from the top and enter the
                                    // target's left edge.
                                    if (angle > 0 && angle < 90)
                                    {
                                        tmpLink1.X1 = pntN1.X;
                                        tmpLink1.Y1 = pntN1.Y - h1;
                                        tmpLink1.X2 = pntN2.X;
                                        tmpLink1.Y2 = pntN2.Y;

                                        tmpLink2.X1 = pntN2.X;
                                        tmpLink2.Y1 = pntN2.Y;
                                        tmpLink2.X2 = pntN3.X - w2;
                                        tmpLink2.Y2 = pntN3.Y;
                                    }
                                    else if (angle > 90 && angle < 180)
                                    {
                                        tmpLink1.X1 = pntN1.X;
                                        tmpLink1.Y1 = pntN1.Y - h1;
                                        tmpLink1.X2 = pntN2.X;
                                        tmpLink1.Y2 = pntN2.Y;

                                        tmpLink2.X1 = pntN2.X;
                                        tmpLink2.Y1 = pntN2.Y;
                                        tmpLink2.X2 = pntN3.X + w2;
                                        tmpLink2.Y2 = pntN3.Y;
                                    }
                                    else if (angle > 180 && angle < 270)
                                    {
                                        tmpLink1.X1 = pntN1.X;
                                        tmpLink1.Y1 = pntN1.Y + h1;
                                        tmpLink1.X2 = pntN2.X;
                                        tmpLink1.Y2 = pntN2.Y;

                                        tmpLink2.X1 = pntN2.X;
                                        tmpLink2.Y1 = pntN2.Y;
                                        tmpLink2.X2 = pntN3.X + w2;
                                        tmpLink2.Y2 = pntN3.Y;


                                    }
                                    else if (angle < 0)
                                    {
                                        tmpLink1.X1 = pntN1.X;
                                        tmpLink1.Y1 = pntN1.Y + h1;
                                        tmpLink1.X2 = pntN2.X;
                                        tmpLink1.Y2 = pntN2.Y;

                                        tmpLink2.X1 = pntN2.X;
                                        tmpLink2.Y1 = pntN2.Y;
                                        tmpLink2.X2 = pntN3.X - w2;
                                        tmpLink2.Y2 = pntN3.Y;
                                    }

                                    // The start chevron points back toward the source edge: upward
                                    // when the first segment runs upward (Y1 > Y2), downward
                                    // otherwise.
                                    if (tmpLink1.Y1 > tmpLink1.Y2)
                                    {
                                        p1 = new Point(tmpLink1.X1 - 6, tmpLink1.Y1 - 6);
                                        p2 = new Point(tmpLink1.X1, tmpLink1.Y1 - 1);
                                        p3 = new Point(tmpLink1.X1 + 6, tmpLink1.Y1 - 6);
                                    }
                                    else
                                    {
                                        p1 = new Point(tmpLink1.X1 + 6, tmpLink1.Y1 + 6);
                                        p2 = new Point(tmpLink1.X1, tmpLink1.Y1 + 1);
                                        p3 = new Point(tmpLink1.X1 - 6, tmpLink1.Y1 + 6);
                                    }

                                    // The end chevron points in the direction tmpLink2 travels,
                                    // right when X1 < X2 and left otherwise, so it faces the
                                    // target edge.
                                    if (tmpLink2.X1 < tmpLink2.X2)
                                    {
                                        p4 = new Point(tmpLink2.X2 - 6, tmpLink2.Y2 - 6);
                                        p5 = new Point(tmpLink2.X2 - 1, tmpLink2.Y2);
                                        pntN4 = new Point(tmpLink2.X2 - 6, tmpLink2.Y2 + 6);
                                    }
                                    else
                                    {
                                        p4 = new Point(tmpLink2.X2 + 6, tmpLink2.Y2 + 6);
                                        p5 = new Point(tmpLink2.X2 + 1, tmpLink2.Y2);
                                        pntN4 = new Point(tmpLink2.X2 + 6, tmpLink2.Y2 - 6);
                                    }

                                    break;
                                }

                        }



                        
                        // The three points of each chevron become its Polyline: p1-p2-p3 at the
                        // source end and p4-p5-pntN4 at the target end.
                        PointCollection linePoints1 = new PointCollection();
                        linePoints1.Add(p1);
                        linePoints1.Add(p2);
                        linePoints1.Add(p3);
                        arrowLine1.Points = linePoints1;

                        PointCollection linePoints2 = new PointCollection();
                        linePoints2.Add(p4);
                        linePoints2.Add(p5);
                        linePoints2.Add(pntN4);
                        arrowLine2.Points = linePoints2;


                        // Removing any element already found under this name before adding the new
                        // one keeps repeated passes from stacking lines with the same linkIndex.
                        FrameworkElement fe = (FrameworkElement)this.FindName(tmpLink1.Name);
                        if (fe != null)
                            lineCanvas.Children.Remove(fe);

                        fe = (FrameworkElement)this.FindName(tmpLink1.Name + "_arrow");
                        if (fe != null)
                            lineCanvas.Children.Remove(fe);

                        lineCanvas.Children.Add(tmpLink1);
                        // EndStart links show no arrow at the source end; every other LinkType
                        // shows one.
                        if (item.LinkType != PlannerItem.LinkTypes.EndStart)
                        {
                            lineCanvas.Children.Add(arrowLine1);
                        }

                        fe = (FrameworkElement)this.FindName(tmpLink2.Name);
                        if (fe != null)
                            lineCanvas.Children.Remove(fe);

                        fe = (FrameworkElement)this.FindName(tmpLink2.Name + "_arrow");
                        if (fe != null)
                            lineCanvas.Children.Remove(fe);


                        lineCanvas.Children.Add(tmpLink2);
                        // StartEnd links show no arrow at the target end, so only EndStart and
                        // StartEnd draw a single arrow.
                        if (item.LinkType != PlannerItem.LinkTypes.StartEnd)
                        {
                            lineCanvas.Children.Add(arrowLine2);
                        }

                        // Incremented only for links drawn in this pass, which keeps the names
                        // gap-free across one pass.
                        linkIndex++;
                    }//end if //renderLink
                }//end item.linkedItem != null
            }//end PlannerItem Loop
         
        }



        /// <summary>
        /// Shifts items linked to the moved item. pos and nPos are compared with item.StartPos and
        /// item.EndPos, and each difference counts whole Intervals. Items that link into the moved
        /// item are walked backward one at a time; then the forward chain collected below is
        /// shifted. Both switches follow the moved item's LinkType (p1.LinkType), not the LinkType
        /// of the item being shifted.
        /// </summary>
        private void UpdateLinkedItems(PlannerItem item, int pos, int nPos)
        {
            PlannerItem p1 = item;
            PlannerItem p2 = item;
            bool repeat = true;

            // The forward chain is collected once. The backward pass leaves its items to the
            // forward pass, so a cycle through the moved item is shifted once and ends.
            List<PlannerItem> forward = new List<PlannerItem>();
            for (PlannerItem q = p1; q.LinkedItem != null && q.LinkedItem != p1 && q.LinkedItem.Key != q.Key && !forward.Contains(q.LinkedItem); q = q.LinkedItem)
                forward.Add(q.LinkedItem);

            // Each round scans Items from the top for one item whose link points at p2, shifts it,
            // makes it the new p2 and restarts. The loop ends once a scan finds no such item.
            while (repeat)
            {
                repeat = false;
                foreach (PlannerItem subItem in Items)
                {
                    if (subItem.LinkedItem != null)
                    {

                        // The candidate must link to p2 by Key and must not be p2, an item sharing
                        // p2's Key, the moved item, or a member of the forward chain. Only the
                        // first match in Items order is followed, so other items linking to the
                        // same p2 are not reached by this walk.
                        if (subItem.LinkedItem.Key == p2.Key && subItem != p2 && subItem.Key != p2.Key && subItem != p1 && !forward.Contains(subItem))
                        {
                            repeat = true;
                            p2 = subItem;
                            // repeat and p2 are already advanced above, so the walk continues even
                            // when the branch below shifts nothing.
                            switch (p1.LinkType)
                            {
                                case PlannerItem.LinkTypes.StartStart:
                                    {
                                        // Shift is -(pos - StartPos) Intervals. Example: Interval
                                        // 30 min, pos 3, StartPos 5 gives -(3-5) = 2, so StartTime
                                        // moves by 2 × 1,800,000 ms = 60 minutes. Only the start
                                        // moves, so the item's length changes.
                                        subItem.StartTime = subItem.StartTime.AddMilliseconds((-(pos - p1.StartPos)) * Interval.TotalMilliseconds);
                                        subItem.Update();
                                        CommitItemChange(new PlannerItemEventArgs(subItem), true, true);

                                    }

                                    break;
                                case PlannerItem.LinkTypes.StartEnd:
                                    {
                                        // If both ends differ, the whole item moves by the start
                                        // delta. If only the end differs, it moves by the end
                                        // delta and is committed instead of moved. If the end is
                                        // unchanged, nothing is shifted.
                                        if ((pos != p1.StartPos) && (nPos != p1.EndPos))
                                        {
                                            double _tmpDbl = -(pos - p1.StartPos);
                                            subItem.StartTime = subItem.StartTime.AddMilliseconds(_tmpDbl * Interval.TotalMilliseconds);
                                            subItem.EndTime = subItem.EndTime.AddMilliseconds(_tmpDbl * Interval.TotalMilliseconds);
                                            subItem.Update();
                                            ApplyItemMove(new PlannerItemEventArgs(subItem));
                                        }
                                        else if ((pos == p1.StartPos) && (nPos != p1.EndPos))
                                        {
                                            double _tmpDbl = -(nPos - p1.EndPos);
                                            subItem.StartTime = subItem.StartTime.AddMilliseconds(_tmpDbl * Interval.TotalMilliseconds);
                                            subItem.EndTime = subItem.EndTime.AddMilliseconds(_tmpDbl * Interval.TotalMilliseconds);
                                            subItem.Update();

                                            CommitItemChange(new PlannerItemEventArgs(subItem), false, true);

                                        }

                                    }

                                    break;

                                case PlannerItem.LinkTypes.EndStart:
                                    {

                                        // If both ends differ, the whole item moves by the end
                                        // delta. If only the start differs, it moves by the start
                                        // delta and is committed. If the start is unchanged,
                                        // nothing is shifted.
                                        if ((pos != p1.StartPos) && (nPos != p1.EndPos))
                                        {
                                            double _tmpDbl = -(nPos - p1.EndPos);
                                            subItem.StartTime = subItem.StartTime.AddMilliseconds(_tmpDbl * Interval.TotalMilliseconds);
                                            subItem.EndTime = subItem.EndTime.AddMilliseconds(_tmpDbl * Interval.TotalMilliseconds);
                                            subItem.Update();
                                            ApplyItemMove(new PlannerItemEventArgs(subItem));
                                        }
                                        else if ((pos != p1.StartPos) && (nPos == p1.EndPos))
                                        {
                                            double _tmpDbl = -(pos - p1.StartPos);
                                            subItem.StartTime = subItem.StartTime.AddMilliseconds(_tmpDbl * Interval.TotalMilliseconds);
                                            subItem.EndTime = subItem.EndTime.AddMilliseconds(_tmpDbl * Interval.TotalMilliseconds);
                                            subItem.Update();

                                            CommitItemChange(new PlannerItemEventArgs(subItem), true, true);

                                        }

                                    }

                                    break;
                                case PlannerItem.LinkTypes.EndEnd:
                                    {
                                        // Only EndTime moves, by the end delta, so the item's
                                        // length changes.
                                        subItem.EndTime = subItem.EndTime.AddMilliseconds((-(nPos - p1.EndPos)) * Interval.TotalMilliseconds);
                                        subItem.Update();
                                        CommitItemChange(new PlannerItemEventArgs(subItem), false,true);
                                    }

                                    break;
                                default:
                                    {
                                        // Any other LinkType shifts each end by its own delta, so
                                        // the item can both move and change length.
                                        double _tmpDbl1 = -(pos - p1.StartPos);
                                        subItem.StartTime = subItem.StartTime.AddMilliseconds(_tmpDbl1 * Interval.TotalMilliseconds);

                                        double _tmpDbl2 = -(nPos - p1.EndPos);
                                        subItem.EndTime = subItem.EndTime.AddMilliseconds(_tmpDbl2 * Interval.TotalMilliseconds);
                                        subItem.Update();

                                        ApplyItemMove(new PlannerItemEventArgs(subItem));
                                    }

                                    break;
                            }//switch end
                        }
                    }

                    // Leaves the foreach right after one match, because p2 has changed and Items
                    // must be rescanned from the top.
                    if (repeat)
                        break;

                }
            }

            // Forward pass: shift each item of the chain collected above. The chain stops at a
            // missing link, when it returns to the moved item or to an item already in it, or at
            // an item whose link has the same Key as itself.
            foreach (PlannerItem linkItem in forward)
            {
                // Unlike the backward pass, the forward pass applies its shifts without checking
                // which of pos and nPos differ from StartPos and EndPos.
                switch (p1.LinkType)
                {
                    case PlannerItem.LinkTypes.StartStart:
                        {
                            // StartStart here shifts by the start delta, as in the backward pass.
                            linkItem.StartTime = linkItem.StartTime.AddMilliseconds((-(pos - p1.StartPos)) * Interval.TotalMilliseconds);
                            linkItem.Update();
                            CommitItemChange(new PlannerItemEventArgs(linkItem), true, true);
                        }
                        break;
                    case PlannerItem.LinkTypes.StartEnd:
                        {
                            // StartEnd shifts the whole forward item by the start delta, even when
                            // only the end changed.
                            linkItem.StartTime = linkItem.StartTime.AddMilliseconds((-(pos - p1.StartPos)) * Interval.TotalMilliseconds);
                            linkItem.EndTime = linkItem.EndTime.AddMilliseconds((-(pos - p1.StartPos)) * Interval.TotalMilliseconds);
                            linkItem.Update();

                            ApplyItemMove(new PlannerItemEventArgs(linkItem));
                        }
                        break;

                    case PlannerItem.LinkTypes.EndStart:
                        {
                            // EndStart shifts the whole forward item by the end delta.
                            linkItem.StartTime = linkItem.StartTime.AddMilliseconds((-(nPos - p1.EndPos)) * Interval.TotalMilliseconds);
                            linkItem.EndTime = linkItem.EndTime.AddMilliseconds((-(nPos - p1.EndPos)) * Interval.TotalMilliseconds);
                            linkItem.Update();

                            ApplyItemMove(new PlannerItemEventArgs(linkItem));
                        }
                        break;
                    case PlannerItem.LinkTypes.EndEnd:
                        {
                            // EndEnd moves only EndTime by the end delta, as in the backward pass.
                            linkItem.EndTime = linkItem.EndTime.AddMilliseconds((-(nPos - p1.EndPos)) * Interval.TotalMilliseconds);
                            linkItem.Update();

                            CommitItemChange(new PlannerItemEventArgs(linkItem), false, true);
                        }
                        break;
                        default:
                        {
                            // As in the backward pass, the start and end shift by separate deltas.
                            linkItem.StartTime = linkItem.StartTime.AddMilliseconds((-(pos - p1.StartPos)) * Interval.TotalMilliseconds);
                            linkItem.EndTime = linkItem.EndTime.AddMilliseconds((-(nPos - p1.EndPos)) * Interval.TotalMilliseconds);
                            linkItem.Update();
                            ApplyItemMove(new PlannerItemEventArgs(linkItem));
                        }
                        break;
                }
            }


        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Converts a 1-based grid position to a time. It adds (Position - 1) Intervals to
        /// StartTime; optionally keeps the item's offset within its interval; then adds whole days
        /// according to DayMapping and Resource.
        /// </summary>
        public DateTime PosToTimeStamp(int Position, int Resource, PlannerItem plannerItem, bool isEndTime)
        {
            DateTime ret = StartTime;
            // The Interval is truncated to whole milliseconds before multiplying. Example:
            // StartTime 08:00, Interval 15 min, Position 3 gives 08:00 + 2 × 900,000 ms = 08:30.
            ret = ret.AddMilliseconds(((long)Interval.TotalMilliseconds * (Position - 1)));

            if (plannerItem != null)
            {
                TimeSpan ts = new TimeSpan();
                double tmp = 0;

                if (!isEndTime)
                {
                    // For a start time, the item's offset within its interval is added back.
                    // Example: an item starting at 08:40 is 40 minutes past StartTime, 40 % 15 =
                    // 10, so Position 3 gives 08:40.
                    ts = plannerItem.StartTime - StartTime;
                    tmp = ts.TotalMilliseconds % Interval.TotalMilliseconds;
                    if (tmp < Interval.TotalMilliseconds)
                    {
                        ret = ret.AddMilliseconds(tmp);
                    }
                }
                else
                {
                    // For an end time, the distance to the next interval boundary is subtracted.
                    // Example: end at 09:05 is 65 minutes past StartTime, 65 % 15 = 5, tmp = 10,
                    // so Position 5 (09:00) becomes 08:50. An end exactly on a boundary gives tmp
                    // = Interval, which fails the test, so no change is made.
                    ts = plannerItem.EndTime - StartTime;
                    tmp = Interval.TotalMilliseconds - (ts.TotalMilliseconds % Interval.TotalMilliseconds);
                    if (tmp < Interval.TotalMilliseconds)
                    {
                        ret = ret.AddMilliseconds(-tmp);
                    }
                }
            }

            // Resource can also stand for a day offset. Only the three mapped types add days; any
            // other DayMapping returns the time unchanged.
            switch (DayMapping)
            {
                case DayMapType.MultiDayResource:
                    {
                        // Resources cycle through the days: with NumberOfDays 3, Resource 4 adds 1
                        // day. NumberOfDays must be non-zero, since integer % by zero throws
                        // DivideByZeroException.
                        ret = ret.AddDays(Resource % NumberOfDays);
                        break;
                    }
                case DayMapType.MultiResourceDay:
                    {
                        // Resources are grouped per day, Positions.Count resources to a day.
                        // Example: Positions.Count 3 and Resource 7 give 7 / 3 = 2 days. With
                        // fewer than two positions the divisor stays 1, which also avoids dividing
                        // by zero.
                        int divisor = 1;

                        if (Positions.Count > 1)
                            divisor = Positions.Count;

                        ret = ret.AddDays(Resource / divisor);
                        break;
                    }
                case DayMapType.MultiDay:
                    {
                        // Each resource is one day, so Resource 5 adds 5 days.
                        ret = ret.AddDays(Resource);
                        break;
                    }
                default:
                    {
                        break;
                    }

            }
            return ret;
        }
        #endregion
    }
}
