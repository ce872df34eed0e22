/*
 * Paints a date-range selection on the month grid by locating cell elements through names built
 * from decoded fragments plus a column and row. HighlightSelection parses the anchor cell and the
 * target cell out of their element names. It then walks every row between them and hands each cell
 * to HighlightEdgeCell or HighlightInnerCell, or fills it inline when both cells share a row going
 * leftward. Under SmallWeekend, column 5 is drawn as two named parts, which the helpers fill
 * through FillFirstHalf and FillSecondHalf according to an optional third name segment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using App.Text.Decoding;
namespace LannoVo{
public partial class MonthPlanner:Canvas,IPlanner{
/// <summary>
/// Does nothing when container is null. Otherwise it restyles the grid through ApplyCellStyles and
/// repaints the span from anchorName to cellName.
/// </summary>
private void HighlightSelection(FrameworkElement container,string cellName){
if(container!=null){
// VisibleEndDate comes from the target cell first and may be moved one day later at the end of the
// method.
VisibleEndDate=GetCellDate(cellName,container);
ApplyCellStyles(this);
string anchorHalf=StringDecoder.Decode(313114943);
string anchorKey=anchorName.Replace(Name,StringDecoder.Decode(313114910));
// Names hold 13 leading characters, then column, 'X', row and an optional third segment. For
// example, a tail of "3X2" gives column 3 and row 2. int.Parse throws if either piece is not
// numeric.
string[] anchorKeyParts=anchorKey.Substring(13,anchorKey.Length-13).Split('X');
int anchorColumn=int.Parse(anchorKeyParts[0]);
int anchorRow=int.Parse(anchorKeyParts[1]);
// The third segment is read from the unmodified anchorName, and anchorHalf keeps its default when
// the name has only two segments.
string[] rawAnchorParts=anchorName.Substring(13,anchorName.Length-13).Split('X');
if(rawAnchorParts.GetLength(0)>2){
anchorHalf=rawAnchorParts[2];
}
Rectangle anchorRectangle=new Rectangle();
if(SmallWeekend&(anchorColumn!=5)){
anchorRectangle=(Rectangle)container.FindName(string.Concat(Name,StringDecoder.Decode(313114942),anchorColumn,StringDecoder.Decode(313114934),anchorRow));
anchorRectangle.Fill=SelectionBrush;
SyncHighlight(anchorRectangle);
Canvas anchorCanvas=(Canvas)container.FindName(string.Concat(Name,StringDecoder.Decode(313114928),anchorColumn,StringDecoder.Decode(313114934),anchorRow));
anchorCanvas.Background=new SolidColorBrush(Colors.Transparent);
}
anchorRectangle.Stroke=new SolidColorBrush(Colors.Transparent);
string startPosition=anchorName.Replace(Name,StringDecoder.Decode(313114943));
string[] startParts=startPosition.Substring(13,startPosition.Length-13).Split('X');
string endPosition=cellName.Replace(Name,StringDecoder.Decode(313114943));
string[] endParts=endPosition.Substring(13,endPosition.Length-13).Split('X');
int startColumn=int.Parse(startParts[0]);
int startRow=int.Parse(startParts[1]);
int endColumn=int.Parse(endParts[0]);
int endRow=int.Parse(endParts[1]);
string endHalf=StringDecoder.Decode(313114910);
if(endParts.GetLength(0)>2)
{endHalf=endParts[2];
}
// The target row is above the anchor, so the selection runs backward. The target row is filled
// from endColumn to the row end, the anchor row from column 0 up to but not including startColumn,
// and rows between are filled across their full width.
if(startRow>endRow){
for(int row=endRow;row<=startRow;row++){
if(row==endRow){
for(int column=endColumn;column<columnCount;column++){
HighlightEdgeCell(container,column,row,endHalf,true);
}
}else if(row==startRow){
for(int column=0;column<startColumn;column++){
HighlightEdgeCell(container,column,row,endHalf,false);
}
}else{
for(int column=0;column<columnCount;column++){
HighlightInnerCell(container,column,row,endHalf,true);
}
}
}
}else if(startRow==endRow){
// Both cells share a row. A rightward span goes through HighlightInnerCell, with both columns
// included.
if(startColumn<endColumn){
for(int column=startColumn;column<=endColumn;column++){
HighlightInnerCell(container,column,startRow,endHalf,false);
}
}
else{
// A leftward span is painted inline. For column 5 both split-part canvases are cleared, and each
// lookup is retried without the Name prefix when the prefixed name is not found.
for(int column=endColumn;column<=startColumn;column++){
Rectangle rectangle=(Rectangle)container.FindName(string.Concat(Name,StringDecoder.Decode(313114942),column,StringDecoder.Decode(313114934),startRow));
rectangle.Fill=SelectionBrush;
Canvas canvas=(Canvas)container.FindName(string.Concat(Name,StringDecoder.Decode(313114930),column,StringDecoder.Decode(313114934),startRow));
canvas.Background=new SolidColorBrush(Colors.Transparent);
if(SmallWeekend&(column==5)){
canvas=(Canvas)container.FindName(string.Concat(Name,StringDecoder.Decode(313114928),column,StringDecoder.Decode(313114934),startRow,StringDecoder.Decode(313114932)));
if(canvas==null)
{canvas=(Canvas)container.FindName(string.Concat(StringDecoder.Decode(313114928),column,StringDecoder.Decode(313114934),startRow,StringDecoder.Decode(313114932)));
}
canvas.Background=new SolidColorBrush(Colors.Transparent);
canvas=(Canvas)container.FindName(string.Concat(Name,StringDecoder.Decode(313114930),column,StringDecoder.Decode(313114934),startRow,StringDecoder.Decode(313114928)));
if(canvas==null)
{canvas=(Canvas)container.FindName(string.Concat(StringDecoder.Decode(313114930),column,StringDecoder.Decode(313114934),startRow,StringDecoder.Decode(313114928)));
}
canvas.Background=new SolidColorBrush(Colors.Transparent);
}
}
}
}
else{
// Forward span. For example, anchor (4,1) and target (2,3) cover row 1 from column 4 to the end,
// all of row 2, and row 3 from column 0 through column 2.
for(int row=startRow;row<=endRow;row++){
if(row==startRow){
for(int column=startColumn;column<columnCount;column++){
HighlightEdgeCell(container,column,row,endHalf,true);
}
}
else if(row==endRow){
for(int column=0;column<=endColumn;column++){
HighlightEdgeCell(container,column,row,endHalf,false);
}
}
else{
for(int column=0;column<columnCount;column++){
HighlightInnerCell(container,column,row,endHalf,true);
}
}
}
}
cellName=cellName.Replace(Name,StringDecoder.Decode(313114910));
string targetKey=cellName.Substring(13,cellName.Length-13);
string[] targetParts=targetKey.Split('X');
// The target cell's rectangle is synced after the range is painted.
Rectangle targetRectangle=(Rectangle)FindName(string.Concat(Name,StringDecoder.Decode(313114933),targetParts[0],StringDecoder.Decode(313114934),targetParts[1]));
SyncHighlight(targetRectangle);
// Under SmallWeekend, an anchor whose third segment matches this marker pushes the visible end one
// day later.
if(anchorHalf.Equals(StringDecoder.Decode(313114939))&SmallWeekend){
VisibleEndDate=VisibleEndDate.AddDays(1);}}}
/// <summary>
/// Fills one cell's rectangle and clears its canvas. The FindName casts expect both elements to
/// exist, and a missing one throws when its property is set.
/// </summary>
private void HighlightEdgeCell(FrameworkElement container,int column,int row,string half,bool markBothParts){
Rectangle rectangle=(Rectangle)container.FindName(string.Concat(Name,StringDecoder.Decode(313114942),column,StringDecoder.Decode(313114934),row));
Brush previousFill=rectangle.Fill;
rectangle.Fill=SelectionBrush;
Canvas canvas=(Canvas)container.FindName(string.Concat(Name,StringDecoder.Decode(313114928),column,StringDecoder.Decode(313114934),row));
canvas.Background=new SolidColorBrush(Colors.Transparent);
if(SmallWeekend&(column==5)){
// The split column keeps its previous whole-cell fill, so only the half chosen by the marker is
// painted. markBothParts controls whether the second named element is also filled.
rectangle.Fill=previousFill;
if(half.Equals(StringDecoder.Decode(313114938))){
FillFirstHalf(container,column,row,true);
}
else{
FillSecondHalf(container,column,row,markBothParts);
}
}
}
/// <summary>
/// Mirrors HighlightEdgeCell with the other element-name prefix, but tests a different marker and
/// swaps which half receives a forced both-parts fill.
/// </summary>
private void HighlightInnerCell(FrameworkElement container,int column,int row,string half,bool markBothParts){
Rectangle rectangle=(Rectangle)container.FindName(string.Concat(Name,StringDecoder.Decode(313114933),column,StringDecoder.Decode(313114934),row));
Brush previousFill=rectangle.Fill;
rectangle.Fill=SelectionBrush;
Canvas canvas=(Canvas)container.FindName(string.Concat(Name,StringDecoder.Decode(313114930),column,StringDecoder.Decode(313114934),row));
canvas.Background=new SolidColorBrush(Colors.Transparent);
if(SmallWeekend&(column==5)){
rectangle.Fill=previousFill;
if(half.Equals(StringDecoder.Decode(313114939))){
FillSecondHalf(container,column,row,true);
}
else{
FillFirstHalf(container,column,row,markBothParts);
}
}
}
/// <summary>
/// Always fills the first named part, and fills its counterpart under the other prefix only when
/// markBothParts is true.
/// </summary>
private void FillFirstHalf(FrameworkElement container,int column,int row,bool markBothParts){
Rectangle part=(Rectangle)container.FindName(string.Concat(Name,StringDecoder.Decode(313114942),column,StringDecoder.Decode(313114934),row,StringDecoder.Decode(313114929)));
part.Fill=SelectionBrush;
if(markBothParts){
part=(Rectangle)container.FindName(string.Concat(Name,StringDecoder.Decode(313114933),column,StringDecoder.Decode(313114934),row,StringDecoder.Decode(313114929)));
part.Fill=SelectionBrush;
}
}
/// <summary>
/// Always fills the second named part, and fills its counterpart under the other prefix and suffix
/// only when markBothParts is true.
/// </summary>
private void FillSecondHalf(FrameworkElement container,int column,int row,bool markBothParts){
Rectangle part=(Rectangle)container.FindName(string.Concat(Name,StringDecoder.Decode(313114933),column,StringDecoder.Decode(313114934),row,StringDecoder.Decode(313114932)));
part.Fill=SelectionBrush;
if(markBothParts){
part=(Rectangle)container.FindName(string.Concat(Name,StringDecoder.Decode(313114942),column,StringDecoder.Decode(313114934),row,StringDecoder.Decode(313114928)));
part.Fill=SelectionBrush;
}
}}}
