/*
 * Defines a templated control for one item on a planner surface: it holds the item's schedule
 * (start and end times, slot positions, resource position), its display flags and brushes, and a
 * link back to the IPlanner that owns it. Most public setters store a field and then call
 * Owner.Refresh, while the internal layout fields and the properties backed by dependency
 * properties change without a refresh. OnApplyTemplate reads the named template parts, sizes the
 * track bar, shows resize handles according to Mode and the Fixed flags, loads the owner's data
 * templates, and wires part mouse events to private handlers that re-raise the public events.
 * Update turns StartTime and EndTime into StartPos and EndPos through Owner.TimeStampToPos, and
 * CanBeDisplayed checks ResPos and the layer mask. Work that touches the owner is bracketed by
 * Owner.BeginUpdate and a closing StopUpdate or EndUpdate call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.ComponentModel;
namespace VallaNix
{
    /// <summary>
    /// An item on the Planner 
    /// </summary>
    [TemplatePart(Name = "RecurrencySymbol", Type = typeof(TextBlock))]
    [TemplatePart(Name = "Border", Type = typeof(Shape))]
    [TemplatePart(Name = "Shadow", Type = typeof(Shape))]
    [TemplatePart(Name = "ResizeLeft", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "ResizeRight", Type = typeof(FrameworkElement))]
    [TemplateVisualState(Name = "EditingItem")]
    [TemplatePart(Name = "RecurrencyImage", Type = typeof(Image))]
    [TemplatePart(Name = "NotesText", Type = typeof(TextBlock))]
    [TemplatePart(Name = "Text", Type = typeof(TextBlock))]
    [TemplatePart(Name = "DeleteButton", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "LayoutRoot", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "Caption", Type = typeof(Grid))]
    [TemplatePart(Name = "CaptionBackground", Type = typeof(Shape))]
    [TemplatePart(Name = "Background", Type = typeof(Shape))]
    [TemplateVisualState(Name = "NormalItem")]
    [TemplatePart(Name = "ResizeTop", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "ResizeBottom", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "Editor", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "TrackBar", Type = typeof(Shape))]
    [TemplatePart(Name = "TrackBarFill", Type = typeof(Shape))]
    [TemplatePart(Name = "ItemDataTemplateContent", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "CaptionDataTemplateContent", Type = typeof(ContentPresenter))]
    [TemplateVisualState(Name = "SelectedItem")]
    public class PlannerItem : ContentControl
    {
        /// <summary>
        /// PlannerItem CaptionTypes
        /// </summary>
        public enum CaptionTypes
        {
            /// <summary>
            /// Use  <see cref="PlannerItem.CaptionText Property"/>.
            /// </summary>
            Text,
            /// <summary>
            ///Use  the StartTime And  EndTime properties.
            /// </summary>
            Time,
            /// <summary>
            /// Use  the StartTime And  EndTime and  CaptionText properties.
            /// </summary>
            TimeText

        };

        /// <summary>
        /// PlannerItem LinkTypes
        /// </summary>
        public enum LinkTypes
        {
            /// <summary>
            /// Use the whole  Item.
            /// </summary>
            StartAndEnd,
            /// <summary>
            ///From The start of the Item  To The start of the Linked Item.
            /// </summary>
            StartStart,
            /// <summary>
            /// From The start of the Item  To The end of the Linked Item.
            /// </summary>
            StartEnd,
            /// <summary>
            /// From The end of the Item To The Start of the Linked Item.
            /// </summary>
            EndStart,
            /// <summary>
            /// From The end of the Item To The end of the Linked Item.
            /// </summary>
            EndEnd,


        };
        //private variables
        private bool _backgroundItem;
        private int _beginExt;
        /// <summary>
        /// Set by Update to the negated position of StartTime when the item starts before the
        /// visible range; Update resets it to zero otherwise.
        /// </summary>
        private int _beginOffset;
        private bool _allowOverlap = true;
        /// <summary>
        /// Default caption colour; InitItem copies it into the CaptionBrush dependency property,
        /// and from then on that property, not this field, holds the value.
        /// </summary>
        private Brush _captionBrush = new SolidColorBrush(Color.FromArgb(255, 154, 186, 225));
        private string _captionText = string.Empty;
        /// <summary>
        /// Defaults to CaptionTypes.Text, the first enum member, so OnApplyTemplate leaves the
        /// caption text unchanged unless the type is switched to Time or TimeText.
        /// </summary>
        private PlannerItem.CaptionTypes _captionType;
        private bool _changed;
        /// <summary>
        /// Number of items sharing this item's slot; when it is greater than 1 and AllowOverlap is
        /// set, the track bar layout divides the available size by it.
        /// </summary>
        private int _conflicts;
        /// <summary>
        /// Zero-based index of this item within its conflicting group; it chooses which share of
        /// the divided size the track bar is offset to.
        /// </summary>
        private int _conflictPos;
        private bool _dbItem;
        private bool _eventsAssigned;
        private int _endExt;
        private int _endOffset;
        private DateTime _endTime;
        /// <summary>
        /// Default tooltip content for the delete button, applied through ToolTipService in
        /// OnApplyTemplate when the button is shown.
        /// </summary>
        private object _deleteButtonTooltip = new TextBlock { Text = "Click to delete this Item." };
        private Brush _editBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 190, 216, 233));
        private Brush _editCaptionBrush = new SolidColorBrush(Colors.Green);
        private TextBox _editor;
        private Brush _editStroke = new SolidColorBrush(Colors.Green);
        /// <summary>
        /// Together with the default StartPos of 0, an item built without explicit positions covers
        /// the one-slot range 0 to 1 until Update or a caller changes it.
        /// </summary>
        private int _endPos = 1;
        private bool _fixedDuration;
        private bool _fixedStartTime;
        private bool _fixedEndTime;
        private bool _fixedResource;
        private Brush _foreColor = new SolidColorBrush(Colors.Black);
        private bool _inHeader;
        private bool _isParent;
        private string _key;
        private Brush _linkBrush = new SolidColorBrush(Colors.Green);
        /// <summary>
        /// Default link rule runs from the end of this item to the start of the linked item.
        /// </summary>
        private PlannerItem.LinkTypes _linkType = PlannerItem.LinkTypes.EndStart;
        /// <summary>
        /// Bit mask tested against Owner.Layer in CanBeDisplayed; 0 shares no bits with any nonzero
        /// owner layer, so such an item is hidden whenever the owner filters by layer.
        /// </summary>
        private long _layer;
        private PlannerItem _linkedItem;
        private IPlanner _owner;
        private PlannerItem _parentItem;
        private bool _readonly;
        private string _recurrency = string.Empty;
        private DateTime _recurrencyEndTimeFirst;
        private DateTime _recurrencyStartTimeFirst;
        private DateTime _recurrencyEndTime;
        private DateTime _recurrencyStartTime;
        private int _resPos;
        /// <summary>
        /// Stays "0" for items made with the default or owner-only constructor; the positional
        /// constructors replace it with the ID of the resource that ResPos maps to.
        /// </summary>
        private string _resourceID = "0";
        private bool _rounded = true;
        private bool _selected;
        private Brush _selectedBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 190, 216, 233));
        private Brush _selectedCaptionBrush = new SolidColorBrush(Colors.Red);
        private Brush _selectedStroke = new SolidColorBrush(Colors.Red);
        private Brush _shadowBrush = new SolidColorBrush(Color.FromArgb(255, 175, 175, 175));
        private bool _showDeleteButton = true;
        private bool _showTrackBar;
        private int _startPos;
        private DateTime _startTime;
        private Brush _stroke = new SolidColorBrush(Color.FromArgb(255, 65, 117, 175));
        /// <summary>
        /// Copied through the StrokeThickness setter in InitItem, so that setter's Owner.Refresh
        /// runs during construction once an owner is set.
        /// </summary>
        private double _strokeThickness = 1;
        private string _text = string.Empty;
        private Brush _trackBarBackBrush = new SolidColorBrush(Colors.White);
        private Brush _trackBarBrush = new SolidColorBrush(Colors.Blue);
        private Brush _trackBarStroke = new SolidColorBrush(Colors.Black);
        private bool _visible = true;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PlannerItem()
        {
            // Sets the default style key, brushes and background gradient; the owner constructors
            // chain here first and then call InitItem again after Owner and Style are set.
            InitItem();
        }

        /// <summary>
        /// Planner constructor
        /// </summary>
        /// <param name="Owner">The Planner the Item belongs to.</param>
        public PlannerItem(IPlanner Owner)
            : this()
        {
            // The field is assigned directly because the Owner property setter would not trigger
            // anything more; the following steps dereference Owner, so a null owner fails here.
            _owner = Owner;
            // Style and InitItem run between BeginUpdate and StopUpdate, so the Refresh raised by
            // the StrokeThickness setter inside InitItem happens within this bracket.
            Owner.BeginUpdate();
            // An owner-wide item style is applied only when present, leaving the default style key
            // from InitItem in effect otherwise.
            if (Owner.ItemStyle != null)
                this.Style = Owner.ItemStyle;
            InitItem();
            Owner.StopUpdate();

        }

        /// <summary>
        /// Planner constructor
        /// </summary>
        /// <param name="Owner">The Planner the Item belongs to.</param>
        /// <param name="Text">The  <see cref="PlannerItem.Text Property"/> and the <see cref="PlannerItem.Caption_Text Property"/> of this Item</param>
        /// <param name="StartTime">Sets the <see cref="PlannerItem.StartTime Property"/> The Planner will determine where the Item should go</param>
        /// <param name="EndTime">Sets the <see cref="PlannerItem.EndTime Property"/>  The Planner will determine where the Item should go</param>
        /// <param name="ResPos">Sets the  <see cref="PlannerItem.ResPos Property"/> The Planner will determine where the Item should go. <see cref="PlannerItem.ResourceID Property"/> is also set based on the <see cref="Planner.Positions">Planner.Position</see> of the  <see cref="PlannerItem.ResPos"/> supplied.</param>
        public PlannerItem(IPlanner Owner, string Text, DateTime StartTime, DateTime EndTime, int ResPos)
            : this()
        {
            _owner = Owner;
            Owner.BeginUpdate();
            // Maps the combined ResPos to a resource. With MultiResourceDay and 3 positions,
            // ResPos 7 gives 7 % 3 = 1. With MultiDayResource and 5 days, ResPos 7 gives 7 / 5 =
            // 1. Any other mapping uses ResPos directly as the index.
            if (Owner.DayMapping == Planner.DayMapType.MultiResourceDay)
                _resourceID = Owner.Positions[ResPos % Owner.Positions.Count].ID;
            else if (Owner.DayMapping == Planner.DayMapType.MultiDayResource)
                _resourceID = Owner.Positions[ResPos / Owner.NumberOfDays].ID;
            else
                _resourceID = Owner.Positions[ResPos].ID;
            // Only the fields and Text are set here, so Owner.Refresh runs for Text alone. StartPos
            // and EndPos keep their defaults until Update converts the times into positions.
            _resPos = ResPos;
            _endTime = EndTime;
            _startTime = StartTime;
            _text = Text;
            // Sets the Text dependency property, which has an empty change callback and so causes
            // no refresh; the _text field keeps its own copy.
            this.Text = Text;
            if (Owner.ItemStyle != null)
                this.Style = Owner.ItemStyle;
            // A null argument leaves the Text dependency property null, while the _text field is
            // replaced with an empty string.
            if (_text == null)
                _text = string.Empty;
            // Second InitItem call; this one runs with Owner set and inside the update bracket.
            InitItem();
            Owner.StopUpdate();
        }

        /// <summary>
        /// Planner constructor
        /// </summary>
        /// <param name="Owner">The Planner the Item belongs to.</param>
        /// <param name="Text">Sets the <see cref="PlannerItem.Text Property"/> and the <see cref="PlannerItem.Caption_Text Property"/> </param>
        /// <param name="StartPos">Sets the <see cref="PlannerItem.StartPos Property"/> </param>
        /// <param name="EndPos">Sets the <see cref="PlannerItem.EndPos Property"/> </param>
        /// <param name="ResPos">Sets the <see cref="PlannerItem.ResPos Property"/> and <see cref="PlannerItem.ResourceID Property"/> is also set based on the <see cref="Planner.Positions">Planner.Position</see> of the  <see cref="ResPos Property"/> supplied.</param>
        public PlannerItem(IPlanner Owner, string Text, int StartPos, int EndPos, int ResPos)
            : this()
        {
            // Same owner and resource setup as the time-based constructor, except that slot
            // positions are stored directly and the time fields keep their default values.
            _owner = Owner;
            Owner.BeginUpdate();
            // Identical resource mapping to the other positional constructor: modulo the position
            // count for MultiResourceDay, integer division by NumberOfDays for MultiDayResource,
            // and a direct index otherwise.
            if (Owner.DayMapping == Planner.DayMapType.MultiResourceDay)
                _resourceID = Owner.Positions[ResPos % Owner.Positions.Count].ID;
            else if (Owner.DayMapping == Planner.DayMapType.MultiDayResource)
                _resourceID = Owner.Positions[ResPos / Owner.NumberOfDays].ID;
            else
                _resourceID = Owner.Positions[ResPos].ID;
            _resPos = ResPos;
            // Positions are written to fields, so no Refresh runs per position; StartTime and
            // EndTime are not derived from them here.
            _endPos = EndPos;
            _startPos = StartPos;
            _text = Text;
            this.Text = Text;
            if (Owner.ItemStyle != null)
                this.Style = Owner.ItemStyle;
            if (_text == null)
                _text = string.Empty;
            InitItem();
            Owner.StopUpdate();
        }

        /// <summary>
        /// Builds the item's visuals from its template parts. Owner is dereferenced at once, so it
        /// must be set before the template is applied, and the whole method runs inside one
        /// BeginUpdate and StopUpdate pair. Parts that are missing or of another type are skipped,
        /// except where a data template is configured on the owner.
        /// </summary>
        public override void OnApplyTemplate()
        {

            Owner.BeginUpdate();
            base.OnApplyTemplate();

            // Because && binds tighter than ||, the item is selected either when its index in
            // Owner.Items equals an in-range SelectedIndex, or whenever its own Selected flag is
            // already true.
            if ((Owner.Items.IndexOf(this) == Owner.SelectedIndex) && (Owner.SelectedIndex >= 0) && (Owner.SelectedIndex < Owner.Items.Count) || Selected)
            {
                // The one-argument overload also returns the other items to the normal state
                // unless Ctrl multi-select is active.
                GoToSelectedState(true);
            }
            // LostFocus is wired for any FrameworkElement named Editor, but _editor is only set
            // when that part is a TextBox.
            FrameworkElement editorTemplate = this.GetTemplateChild("Editor") as FrameworkElement;

            if (editorTemplate != null)
            {
                editorTemplate.LostFocus += new RoutedEventHandler(editor_LostFocus);
                _editor = editorTemplate as TextBox;
            }
            // An item counts as recurring when its Recurrency string is non-empty; a null
            // Recurrency would throw here on Length.
            if (Recurrency.Length > 0)
            {
                Image recImage = this.GetTemplateChild("RecurrencyImage") as Image;
                // The image glyph is used only when the template has the image part and the owner
                // names a glyph; otherwise the text symbol is shown instead, and both paths wire
                // the same two mouse handlers.
                if (recImage != null && Owner.RecurrencyGlyph.Length > 0)
                {
                    // The glyph path is treated as a relative URI, resolved against the
                    // application's base address.
                    Uri resourceUri = new Uri(Owner.RecurrencyGlyph, UriKind.Relative);

                    BitmapImage src = new BitmapImage(resourceUri);

                    recImage.Source = src;
                    recImage.Visibility = Visibility.Visible;
                    recImage.MouseLeftButtonDown += new MouseButtonEventHandler(recSymbol_MouseLeftButtonDown);
                    recImage.MouseLeftButtonUp += new MouseButtonEventHandler(recSymbol_MouseLeftButtonUp);
                }
                else
                {
                    FrameworkElement recSymbol = this.GetTemplateChild("RecurrencySymbol") as FrameworkElement;
                    if (recSymbol != null)
                    {
                        recSymbol.Visibility = Visibility.Visible;
                        recSymbol.MouseLeftButtonDown += new MouseButtonEventHandler(recSymbol_MouseLeftButtonDown);
                        recSymbol.MouseLeftButtonUp += new MouseButtonEventHandler(recSymbol_MouseLeftButtonUp);
                    }

                }
            }


            // The track bar fill is sized in proportion to how much of its slot range the item's
            // times actually cover.
            if (ShowTrackBar)
            {

                FrameworkElement trackBar = this.GetTemplateChild("TrackBar") as FrameworkElement;
                if (trackBar != null)
                    trackBar.Visibility = Visibility.Visible;

                FrameworkElement trackBarFill = this.GetTemplateChild("TrackBarFill") as FrameworkElement;
                if (trackBarFill != null)
                {
                    // In Vertical mode resources lie across and time runs down, so the resource
                    // position feeds iStart and iEnd and the slot positions feed iRes and iResEnd;
                    // Horizontal mode swaps these roles.
                    int rPos = ResPos;
                    double baseSize = 0;
                    double tAxisDiff = 0;
                    int iStart, iEnd, iRes, iResEnd;
                    if (Owner.Mode == Planner.SelectionMode.Vertical)
                    {
                        iStart = rPos;
                        iEnd = rPos;
                        iRes = StartPos;
                        iResEnd = EndPos;
                        // A position whose Size is not positive falls back to the owner's
                        // ColWidth.
                        if (Owner.Positions[rPos].Size > 0)
                            baseSize = Owner.Positions[rPos].Size;
                        else
                            baseSize = Owner.ColWidth;
                        // Offset across the resources is the sum of the widths of all earlier
                        // positions, less one per position. With sizes 100 and 0 and ColWidth 80,
                        // rPos 2 gives 100 + 80 - 2 = 178.
                        for (int i = 0; i < iStart; i++)
                        {
                            if (Owner.Positions[i].Size > 0)
                                tAxisDiff = tAxisDiff + Owner.Positions[i].Size;
                            else
                                tAxisDiff = tAxisDiff + Owner.ColWidth;
                        }
                        tAxisDiff = tAxisDiff - iStart;
                    }
                    else
                    {
                        // In Horizontal mode time runs across: with ColWidth 50 and EndPos -
                        // StartPos = 3, baseSize is 150 - 3 - 1 = 146 and tAxisDiff is 50 *
                        // StartPos - StartPos.
                        iStart = StartPos;
                        iEnd = EndPos;
                        iRes = rPos;
                        iResEnd = rPos;
                        baseSize = (Owner.ColWidth * (iEnd - iStart)) - ((iEnd - iStart)) - 1;
                        tAxisDiff = (Owner.ColWidth * iStart) - iStart;
                    }
                    // Both values subtract one per slot as well. In Vertical mode with RowHeight
                    // 20 and slots 2 to 6, top is 80 - 4 - 1 = 75 and left is 40 - 2 = 38.
                    double top = (Owner.RowHeight * (iResEnd - iRes)) - (iResEnd - iRes) - 1;
                    double left = (Owner.RowHeight * (iRes) - iRes);
                    if (Owner.Mode == Planner.SelectionMode.Vertical)
                    {

                        // Header items get a fixed one-row extent of RowHeight - 2 and are pulled
                        // back by one row height.
                        if (InHeader)
                        {
                            top = Owner.RowHeight - 2;
                            left = 0 - Owner.RowHeight;
                        }
                        // With overlap, Gap is removed first and the rest is split among the
                        // conflicts: 100 minus a Gap of 10 over 3 conflicts gives 90 / 3 - 1 = 29,
                        // and ConflictPos 2 moves the bar by 29 * 2 + 2 = 60.
                        if (AllowOverlap)
                        {
                            baseSize = baseSize - Owner.Gap;
                            if (Conflicts > 1)
                            {
                                baseSize = (baseSize / Conflicts) - 1;
                                tAxisDiff = tAxisDiff + ((baseSize * ConflictPos)) + ConflictPos;
                            }
                        }
                        // The cast to int also catches a header position stored as the enum's zero
                        // value; either way the full header size is added to the row offset.
                        if (Owner.HeaderPosition == Planner.Position.First || (int)Owner.HeaderPosition == 0)
                            left = left + Owner.FullHeaderSize;
                        if (Owner.TimeAxisPosition == Planner.Position.First || (int)Owner.TimeAxisPosition == 0)
                            tAxisDiff = tAxisDiff + Owner.TimeAxisSize;
                        // With a repeated time axis, each preceding resource column carries its
                        // own time axis, so one axis width is added per position before rPos.
                        if (Owner.TimeAxisRepeat)
                            tAxisDiff = tAxisDiff + (Owner.TimeAxisSize * rPos);
                    }
                    else
                    {
                        // In Horizontal mode iRes equals iResEnd, so top starts at -1 and becomes
                        // RowHeight - 1, for example 19 for a RowHeight of 20.
                        top = top + Owner.RowHeight;

                        if (InHeader)
                        {
                            baseSize = Owner.ColWidth - 2;
                            tAxisDiff = 0 - Owner.ColWidth;
                        }
                        // Horizontal overlap splits the row extent (top) instead of the column
                        // extent, shifting left by each earlier conflict's share plus one.
                        if (AllowOverlap)
                        {
                            top = top - Owner.Gap;
                            if (Conflicts > 1)
                            {
                                top = (top / Conflicts) - 1;
                                left = left + ((top * ConflictPos)) + ConflictPos;
                            }
                        }
                        if (Owner.HeaderPosition == Planner.Position.First || (int)Owner.HeaderPosition == 0)
                            tAxisDiff = tAxisDiff + Owner.FullHeaderSize;
                        if (Owner.TimeAxisPosition == Planner.Position.First || (int)Owner.TimeAxisPosition == 0)
                            left = left + Owner.TimeAxisSize;
                    }



                    // Negative sizes from gaps or conflict splits are clamped to zero before they
                    // are used for the fill.
                    if (baseSize < 0)
                        baseSize = 0;
                    if (top < 0)
                        top = 0;
                    if (ShowTrackBar)
                    {
                        double newMargin, newHeight;
                        if (Owner.Mode == Planner.SelectionMode.Vertical)
                        {
                            // ts is the item's duration, and ts2 is how far StartTime lies past
                            // the start of its first slot (Owner.StartTime plus iRes intervals).
                            // The pixel extent top is spread over the seconds of the covered
                            // slots: top 75 over 4 slots of 900 s at 450 s in gives a margin of 75
                            // / 3600 * 450 = 9.375, and 1800 s of duration gives a height of 37.5.
                            TimeSpan ts = EndTime - StartTime;
                            TimeSpan ts2 = StartTime - Owner.StartTime.AddSeconds(iRes * Owner.Interval.TotalSeconds);
                            newMargin = 0;
                            // A start on or before the slot boundary keeps a zero margin, and a
                            // non-positive duration keeps the full extent as the height.
                            if (ts2.TotalSeconds > 0)
                                newMargin = (top / ((iResEnd - iRes) * Owner.Interval.TotalSeconds)) * ts2.TotalSeconds;

                            newHeight = top;
                            if (ts.TotalSeconds > 0)
                                newHeight = (newHeight / ((iResEnd - iRes) * Owner.Interval.TotalSeconds)) * ts.TotalSeconds;
                            trackBarFill.Margin = new Thickness(1, newMargin, 1, 1);
                            trackBarFill.Height = newHeight;
                        }
                        else
                        {
                            // Uses the same proportional formula over the iStart to iEnd slots,
                            // also scaled by top, and assigns the results to the fill's top margin
                            // and Height.
                            TimeSpan ts = EndTime - StartTime;
                            TimeSpan ts2 = StartTime - Owner.StartTime.AddSeconds(iStart * Owner.Interval.TotalSeconds);
                            double newLeft = 0;
                            if (ts2.TotalSeconds > 0)
                                newLeft = (top / ((iEnd - iStart) * Owner.Interval.TotalSeconds)) * ts2.TotalSeconds;
                            double newWidth = top;
                            if (ts.TotalSeconds > 0)
                                newWidth = (newWidth / ((iEnd - iStart) * Owner.Interval.TotalSeconds)) * ts.TotalSeconds;
                            trackBarFill.Margin = new Thickness(1, newLeft, 1, 1);
                            trackBarFill.Height = newWidth;

                        }
                    }
                    trackBarFill.Visibility = Visibility.Visible;
                }
            }

            // All four handles are looked up even though only two are used for a given Mode;
            // handlers are attached each time the template is applied.
            FrameworkElement resizeRight = this.GetTemplateChild("ResizeRight") as FrameworkElement;
            FrameworkElement resizeLeft = this.GetTemplateChild("ResizeLeft") as FrameworkElement;
            FrameworkElement resizeBottom = this.GetTemplateChild("ResizeBottom") as FrameworkElement;
            FrameworkElement resizeTop = this.GetTemplateChild("ResizeTop") as FrameworkElement;
            // Background items, header items and fixed-duration items never get resize handles;
            // for the others, FixedEndTime suppresses the end-side handle and FixedStartTime the
            // start-side one.
            if (BackgroundItem == false && InHeader == false && FixedDuration == false)
            {
                // Horizontal mode resizes with the left and right handles, and every other mode
                // uses the top and bottom handles.
                if ((int)Owner.Mode == (int)(Planner.SelectionMode.Horizontal))
                {
                    if (FixedEndTime == false)
                    {
                        if (resizeRight != null)
                        {
                            resizeRight.Visibility = Visibility.Visible;
                            resizeRight.MouseLeftButtonDown += new MouseButtonEventHandler(sizeRight_MouseLeftButtonDown);
                        }
                    }
                    if (FixedStartTime == false)
                    {
                        if (resizeLeft != null)
                        {
                            resizeLeft.Visibility = Visibility.Visible;
                            resizeLeft.MouseLeftButtonDown += new MouseButtonEventHandler(sizeLeft_MouseLeftButtonDown);
                        }
                    }
                }
                else
                {
                    if (FixedEndTime == false)
                    {
                        if (resizeBottom != null)
                        {
                            resizeBottom.Visibility = Visibility.Visible;
                            resizeBottom.MouseLeftButtonDown += new MouseButtonEventHandler(sizeBottom_MouseLeftButtonDown);
                        }
                    }
                    if (FixedStartTime == false)
                    {
                        if (resizeTop != null)
                        {
                            resizeTop.Visibility = Visibility.Visible;
                            resizeTop.MouseLeftButtonDown += new MouseButtonEventHandler(sizeTop_MouseLeftButtonDown);
                        }
                    }
                }
            }

            // The owner's item DataTemplate is instantiated anew for each item and given the
            // item's DataContext; its root must be a FrameworkElement, because the result is
            // dereferenced without a check.
            ContentPresenter itemContentTemplateContent = this.GetTemplateChild("ItemDataTemplateContent") as ContentPresenter;
            if (itemContentTemplateContent != null && Owner.ItemContent != null)
            {
                FrameworkElement uiElement = Owner.ItemContent.LoadContent() as FrameworkElement;
                uiElement.DataContext = this.DataContext;
                itemContentTemplateContent.Content = uiElement;
            }

            TextBlock notesText = this.GetTemplateChild("NotesText") as TextBlock;
            // The plain notes text is collapsed whenever custom item content replaces it.
            if (notesText != null && Owner.ItemContent != null)
                notesText.Visibility = Visibility.Collapsed;

            TextBlock captionText = this.GetTemplateChild("Text") as TextBlock;
            if (captionText != null)
            {
                // Time replaces the caption with "start - end" in Owner.DisplayFormat, for example
                // "09:00 - 10:30" with a format of "HH:mm".
                if (CaptionType == CaptionTypes.Time)
                {
                    captionText.Text = StartTime.ToString(Owner.DisplayFormat) + " - " + EndTime.ToString(Owner.DisplayFormat);
                }
                // TimeText puts the time range in front of whatever text the caption TextBlock
                // already shows, as in "09:00 - 10:30 Meeting".
                if (CaptionType == CaptionTypes.TimeText)
                    captionText.Text = StartTime.ToString(Owner.DisplayFormat) + " - " + EndTime.ToString(Owner.DisplayFormat) + " " + captionText.Text;
            }

            Shape shadow = this.GetTemplateChild("Shadow") as Shape;
            if (shadow != null)
            {
                // Background items are drawn without a shadow, and all other items get it made
                // visible.
                if (BackgroundItem)
                    shadow.Visibility = Visibility.Collapsed;
                else
                    shadow.Visibility = Visibility.Visible;
            }

            Rectangle captionBackground = this.GetTemplateChild("CaptionBackground") as Rectangle;
            Grid captionTemplate = this.GetTemplateChild("Caption") as Grid;

            if (captionTemplate != null)
            {
                // A background item's caption is collapsed and gets no caption mouse handlers, so
                // it cannot raise the caption events.
                if (BackgroundItem)
                    captionTemplate.Visibility = Visibility.Collapsed;
                else
                {
                    if (Owner.CaptionContent != null)
                    {
                        // When the owner supplies CaptionContent, the template must contain a
                        // CaptionDataTemplateContent presenter, because it is used without a null
                        // check.
                        ContentPresenter captionTemplateContent = this.GetTemplateChild("CaptionDataTemplateContent") as ContentPresenter;
                        FrameworkElement uiElement = Owner.CaptionContent.LoadContent() as FrameworkElement;
                        uiElement.DataContext = this.DataContext;
                        captionTemplateContent.Content = uiElement;
                    }
                    captionTemplate.MouseMove += new MouseEventHandler(caption_MouseMove);
                    captionTemplate.MouseLeftButtonDown += new MouseButtonEventHandler(caption_MouseLeftButtonDown);
                    captionTemplate.MouseLeftButtonUp += new MouseButtonEventHandler(caption_MouseLeftButtonUp);
                }
            }

            FrameworkElement deleteButton = this.GetTemplateChild("DeleteButton") as FrameworkElement;
            if (deleteButton != null)
            {


                // With ShowDeleteButton false the button is collapsed and no delete handlers are
                // attached.
                if (ShowDeleteButton == false)
                    deleteButton.Visibility = Visibility.Collapsed;
                else
                {
                    if (DeletButtonToolTip != null)
                    {
                        // Exceptions from setting the tooltip are swallowed, so a tooltip that
                        // cannot be attached does not stop the rest of the template setup.
                        try
                        {
                            ToolTipService.SetToolTip(deleteButton, DeletButtonToolTip);
                        }
                        catch
                        {
                        }
                    }
                    deleteButton.MouseLeftButtonDown += new MouseButtonEventHandler(deleteButton_MouseLeftButtonDown);
                    deleteButton.MouseLeftButtonUp += new MouseButtonEventHandler(deleteButton_MouseLeftButtonUp);
                }

            }
            Shape background = this.GetTemplateChild("Background") as Shape;
            if (background != null)
            {
                // A background item's shape fills the whole item with no margin.
                if (BackgroundItem)
                    background.Margin = new Thickness(0, 0, 0, 0);

            }

            FrameworkElement layoutRoot = this.GetTemplateChild("LayoutRoot") as FrameworkElement;
            if (layoutRoot != null)
            {
                // Background items are placed behind their siblings on a Canvas and drawn at half
                // opacity; they get no click-to-select handler. This happens only when the
                // LayoutRoot part exists.
                if (BackgroundItem)
                {
                    this.SetValue(Canvas.ZIndexProperty, -1);
                    this.Opacity = 0.5;
                }
                else
                {
                    layoutRoot.MouseLeftButtonDown += new MouseButtonEventHandler(layoutRoot_MouseLeftButtonDown);
                }
            }

            // Closes the BeginUpdate opened at the top of the method.
            Owner.StopUpdate();
        }

        /// <summary>
        /// Shared change callback for the dependency properties; it does nothing, so setting
        /// CaptionBrush, CaptionText, ShadowBrush, Stroke or Text does not call Owner.Refresh the
        /// way the field-backed properties do.
        /// </summary>
        private static void OnDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool AllowOverlap
        {
            get { return _allowOverlap; }
            set
            {
                // As in every public field-backed setter below, there is no equality check, so
                // assigning the same value still calls Owner.Refresh; without an owner the value
                // is only stored.
                _allowOverlap = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool BackgroundItem
        {
            get { return _backgroundItem; }
            set
            {
                // Read by OnApplyTemplate, EnableSizing and GoToEditState; a new value changes the
                // visuals only once the template is applied again.
                _backgroundItem = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public static readonly DependencyProperty CaptionBrushProperty =
            DependencyProperty.Register("CaptionBrush", typeof(Brush), typeof(PlannerItem), new PropertyMetadata(OnDependencyPropertyChanged));

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public Brush CaptionBrush
        {
            get { return (Brush)GetValue(CaptionBrushProperty); }
            set { SetValue(CaptionBrushProperty, value); }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public static DependencyProperty CaptionTextProperty =
          DependencyProperty.Register("CaptionText", typeof(string), typeof(PlannerItem), new PropertyMetadata(OnDependencyPropertyChanged));

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public string CaptionText
        {
            get { return (string)GetValue(CaptionTextProperty); }
            set { SetValue(CaptionTextProperty, value); }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public PlannerItem.CaptionTypes CaptionType
        {
            get { return _captionType; }
            set
            {
                // Affects the caption text only the next time OnApplyTemplate runs.
                _captionType = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool DBItem
        {
            get { return _dbItem; }
            set
            {
                _dbItem = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }
        [DefaultValue(null)]
        public object DeletButtonToolTip
        {
            get { return _deleteButtonTooltip; }
            set
            {
                // Null skips the tooltip assignment in OnApplyTemplate.
                _deleteButtonTooltip = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public int EndPos
        {
            get { return _endPos; }
            set
            {
                // Update writes this property, so each Update call causes Refresh calls that run
                // inside its own BeginUpdate and StopUpdate pair.
                _endPos = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public DateTime EndTime
        {
            // SpecifyKind only relabels the value as UTC without converting it, so a local 09:00
            // is stored and returned as 09:00 UTC; the same rule applies to all the time
            // properties.
            get { return DateTime.SpecifyKind(_endTime, DateTimeKind.Utc); }
            set
            {
                _endTime = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool FixedResource
        {
            get { return _fixedResource; }
            set
            {
                _fixedResource = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool FixedDuration
        {
            get { return _fixedDuration; }
            set
            {
                // Together with BackgroundItem and InHeader, this blocks all resize handles in
                // OnApplyTemplate and EnableSizing.
                _fixedDuration = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool FixedStartTime
        {
            get { return _fixedStartTime; }
            set
            {
                // Hides the start-side handle: left in Horizontal mode, top otherwise.
                _fixedStartTime = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool FixedEndTime
        {
            get { return _fixedEndTime; }
            set
            {
                // Hides the end-side handle: right in Horizontal mode, bottom otherwise.
                _fixedEndTime = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public Brush ForeColor
        {
            get { return _foreColor; }
            set
            {
                _foreColor = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool InHeader
        {
            get { return _inHeader; }
            set
            {
                // Header items get fixed track bar extents and no resize handles.
                _inHeader = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool IsParent
        {
            get { return _isParent; }
            set
            {
                _isParent = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }
        [DefaultValue(0)]
        public long Layer
        {
            get { return _layer; }
            set
            {
                // Compared bitwise with Owner.Layer in CanBeDisplayed.
                _layer = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public Brush LinkBrush
        {
            get { return _linkBrush; }
            set
            {
                _linkBrush = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public PlannerItem LinkedItem
        {
            get { return _linkedItem; }
            set
            {
                _linkedItem = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public PlannerItem.LinkTypes LinkType
        {
            get { return _linkType; }
            set
            {
                _linkType = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }
        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public PlannerItem ParentItem
        {
            get { return _parentItem; }
            set
            {
                _parentItem = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool ReadOnly
        {
            get { return _readonly; }
            set
            {
                _readonly = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public string Recurrency
        {
            get { return _recurrency; }
            set
            {
                // A non-empty string makes OnApplyTemplate show the recurrence glyph or symbol.
                _recurrency = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public DateTime RecurrencyStartTime
        {
            get { return DateTime.SpecifyKind(_recurrencyStartTime, DateTimeKind.Utc); }
            set
            {
                _recurrencyStartTime = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public DateTime RecurrencyEndTime
        {
            get { return DateTime.SpecifyKind(_recurrencyEndTime, DateTimeKind.Utc); }
            set
            {
                _recurrencyEndTime = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public DateTime RecurrencyStartTimeFirst
        {
            get { return DateTime.SpecifyKind(_recurrencyStartTimeFirst, DateTimeKind.Utc); }
            set
            {
                _recurrencyStartTimeFirst = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                if (Owner != null)
                    Owner.Refresh();
            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public DateTime RecurrencyEndTimeFirst
        {
            get { return DateTime.SpecifyKind(_recurrencyEndTimeFirst, DateTimeKind.Utc); }
            set
            {
                _recurrencyEndTimeFirst = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public int ResPos
        {
            get { return _resPos; }
            set
            {
                // Used by Update to choose the day offset and by CanBeDisplayed for the range
                // check; changing it does not update ResourceID.
                _resPos = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public string ResourceID
        {
            get { return _resourceID; }
            set
            {
                // Stored independently of ResPos; only the positional constructors derive it from
                // ResPos.
                _resourceID = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool Rounded
        {
            get { return _rounded; }
            set
            {
                _rounded = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                // Read by OnApplyTemplate to restore the selected visual state; setting it does
                // not change the visual state by itself.
                _selected = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public static readonly DependencyProperty ShadowBrushProperty =
            DependencyProperty.Register("ShadowBrush", typeof(Brush), typeof(PlannerItem), new PropertyMetadata(OnDependencyPropertyChanged));

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public Brush ShadowBrush
        {
            get { return (Brush)GetValue(ShadowBrushProperty); }
            set { SetValue(ShadowBrushProperty, value); }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool ShowDeleteButton
        {
            get { return _showDeleteButton; }
            set
            {
                _showDeleteButton = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool ShowTrackBar
        {
            get { return _showTrackBar; }
            set
            {
                // Enables the track bar layout in OnApplyTemplate.
                _showTrackBar = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public int StartPos
        {
            get { return _startPos; }
            set
            {
                // Read by the track bar layout; Update sets it to 0 when StartTime lies before the
                // visible range.
                _startPos = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public DateTime StartTime
        {
            get { return DateTime.SpecifyKind(_startTime, DateTimeKind.Utc); }
            set
            {
                // Converted into StartPos by Update, and used by the track bar to place the fill
                // within its first slot.
                _startTime = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public static DependencyProperty StrokeProperty =
           DependencyProperty.Register("Stroke", typeof(Brush), typeof(PlannerItem), new PropertyMetadata(OnDependencyPropertyChanged));

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public double StrokeThickness
        {
            get { return _strokeThickness; }
            set
            {
                // InitItem sets this on every construction, so Owner.Refresh runs during
                // construction whenever an owner is set.
                _strokeThickness = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public static DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(PlannerItem), new PropertyMetadata(OnDependencyPropertyChanged));

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public Brush TrackBarBackBrush
        {
            get { return _trackBarBackBrush; }
            set
            {
                _trackBarBackBrush = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public Brush TrackBarBrush
        {
            get { return _trackBarBrush; }
            set
            {
                _trackBarBrush = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public Brush TrackBarStroke
        {
            get { return _trackBarStroke; }
            set
            {
                _trackBarStroke = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (Owner != null)
                    Owner.Refresh();

            }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        internal int BeginExt
        {
            get { return _beginExt; }
            // Like the other internal layout properties below, this setter only stores the value
            // and never triggers Owner.Refresh.
            set { _beginExt = value; }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        internal int BeginOffset
        {
            get { return _beginOffset; }
            set { _beginOffset = value; }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        internal bool Changed
        {
            get { return _changed; }
            set { _changed = value; }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        internal int Conflicts
        {
            get { return _conflicts; }
            // Only values above 1 split the track bar size in OnApplyTemplate.
            set { _conflicts = value; }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        internal int ConflictPos
        {
            get { return _conflictPos; }
            set { _conflictPos = value; }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        internal int EndExt
        {
            get { return _endExt; }
            set { _endExt = value; }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        internal int EndOffset
        {
            get { return _endOffset; }
            // Set by Update to the number of positions by which EndTime extends beyond the visible
            // range.
            set { _endOffset = value; }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        internal bool EventsAssigned
        {
            get { return _eventsAssigned; }
            set { _eventsAssigned = value; }
        }

        /// <summary>
        /// PlannerItem Property
        /// </summary>
        internal IPlanner Owner
        {
            get { return _owner; }
            // Setting Owner does not refresh or restyle the item; the owner constructors assign
            // the field directly instead.
            set { _owner = value; }

        }


        #region Events

        //Resize top event
        private void sizeTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Raised on button-down over the top handle; the handle is only wired in modes other
            // than Horizontal.
            if (ResizeTop != null) OnResizeTop(e);
        }


        //Resize Bottom Event
        private void sizeBottom_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            if (ResizeBottom != null) OnResizeBottom(e);
        }


        //Resize Left Event
        private void sizeLeft_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // The left and right handles are only wired in Horizontal mode.
            if (ResizeLeft != null) OnResizeLeft(e);
        }


        //Resize Right Event
        private void sizeRight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            if (ResizeRight != null) OnResizeRight(e);
        }



        /// <summary>
        /// Occurs when the Item is clicked.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> ItemMouseUp;

        /// <summary>
        /// Executes when the Item is clicked.
        /// </summary>
        /// <param name="e"></param>
        private void OnItemMouseUp(MouseButtonEventArgs e)
        {
            // The delegate is copied to a local first so that an unsubscribe between the null
            // check and the call cannot leave it null; the other raise methods follow the same
            // pattern.
            EventHandler<MouseButtonEventArgs> handler = ItemMouseUp;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        //Selects the item.
        private void layoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking selects the item only when the owner's runtime type name is one of these
            // two; any other IPlanner implementation gets only the ItemMouseUp event.
            string tSharping = Owner.GetType().ToString();
            if (tSharping == "LannoVo.Planner" || tSharping == "VallaNix.Planner")
            {
                Owner.BeginUpdate();
                GoToSelectedState(true);
                Owner.StopUpdate();
            }

            // ItemMouseUp is raised from this button-down handler on LayoutRoot, after any
            // selection change.
            if (ItemMouseUp != null) OnItemMouseUp(e);
        }

        /// <summary>
        /// Occurs when the left mouse button is released within the caption of the PlannerItem. 
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> CaptionMouseUp;

        /// <summary>
        ///  Raises the CaptionMouseUp event.
        /// </summary>
        /// <param name="e"></param>
        private void OnCaptionMouseUp(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = CaptionMouseUp;
            if (handler != null)
            {
                handler(this, e);
            }
        }


        private void caption_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Wired only on the Caption grid of items that are not background items.
            if (CaptionMouseUp != null) OnCaptionMouseUp(e);
        }


        /// <summary>
        /// Occurs when the left mouse button is pressed within the caption of the PlannerItem. 
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> CaptionMouseDown;

        /// <summary>
        ///  Raises the CaptionMouseDown event.
        /// </summary>
        /// <param name="e"></param>
        private void OnCaptionMouseDown(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = CaptionMouseDown;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void caption_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CaptionMouseDown != null) OnCaptionMouseDown(e);
        }



        /// <summary>
        /// Occurs when the mouse moves within the caption of the PlannerItem. 
        /// </summary>
        public event EventHandler<MouseEventArgs> CaptionMouseMove;

        /// <summary>
        ///  Raises the CaptionMouseMove event.
        /// </summary>
        /// <param name="e"></param>
        private void OnCaptionMouseMove(MouseEventArgs e)
        {
            EventHandler<MouseEventArgs> handler = CaptionMouseMove;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void caption_MouseMove(object sender, MouseEventArgs e)
        {
            if (CaptionMouseMove != null) OnCaptionMouseMove(e);
        }

        /// <summary>
        /// Occurs when the recurrency symbol is clicked.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> RecurrencyMouseUp;

        /// <summary>
        /// Executes when the recurrency symbol is clicked.
        /// </summary>
        /// <param name="e"></param>

        private void OnRecurrencyMouseUp(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = RecurrencyMouseUp;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void recSymbol_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // Handles both the glyph image and the text symbol, whichever OnApplyTemplate made
            // visible.
            if (RecurrencyMouseUp != null) OnRecurrencyMouseUp(e);
        }

        /// <summary>
        /// Occurs when the recurrency symbol is clicked.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> RecurrencyMouseDown;

        /// <summary>
        /// Executes when the recurrency symbol is clicked.
        /// </summary>
        /// <param name="e"></param>
        private void OnRecurrencyMouseDown(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = RecurrencyMouseDown;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void recSymbol_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            if (RecurrencyMouseDown != null) OnRecurrencyMouseDown(e);
        }

        //editor lost focus

        /// <summary>
        /// Occurs when the click event remove's focus from the inline editor.
        /// </summary>
        public event EventHandler<RoutedEventArgs> EditorLostFocus;

        /// <summary>
        /// Executes when the click event remove's focus from the inline editor.
        /// </summary>
        /// <param name="e"></param>

        private void OnEditorLostFocus(RoutedEventArgs e)
        {
            EventHandler<RoutedEventArgs> handler = EditorLostFocus;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void editor_LostFocus(object sender, RoutedEventArgs e)
        {
            // Wired to the Editor part whether or not it is a TextBox.
            if (EditorLostFocus != null) OnEditorLostFocus(e);
        }

        #endregion


        /// <summary>
        /// Occurs when the top resize box is clicked.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> ResizeTop;

        /// <summary>
        /// Executes when the top resize box is clicked.
        /// </summary>
        /// <param name="e"></param>
        private void OnResizeTop(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = ResizeTop;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Occurs when the bottom resize box is clicked
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> ResizeBottom;

        /// <summary>
        /// Executes when the bottom resize box is clicked.
        /// </summary>
        /// <param name="e"></param>
        private void OnResizeBottom(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = ResizeBottom;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Occurs when the left resize box clicked.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> ResizeLeft;

        /// <summary>
        /// Executes when the left resize box clicked.
        /// </summary>
        /// <param name="e"></param>
        private void OnResizeLeft(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = ResizeLeft;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Occurs when the right resize box is clicked.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> ResizeRight;

        /// <summary>
        /// Executes when the right resize box is clicked.
        /// </summary>
        /// <param name="e"></param>
        private void OnResizeRight(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = ResizeRight;
            if (handler != null)
            {
                handler(this, e);
            }
        }


        /// <summary>
        /// Occurs when the Delete button is clicked.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> DeleteButtonMouseDown;

        /// <summary>
        /// Executes when the Delete button is clicked.
        /// </summary>
        /// <param name="e"></param>
        private void OnDeleteButtonMouseDown(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = DeleteButtonMouseDown;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void deleteButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Only wired when ShowDeleteButton was true when the template was applied.
            if (DeleteButtonMouseDown != null) OnDeleteButtonMouseDown(e);
        }


        /// <summary>
        /// Occurs When A mouse button is released on the Delete button.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> DeleteButtonMouseUp;

        /// <summary>
        /// Executes when the Delete button Mouse Button is Released On.
        /// </summary>
        /// <param name="e"></param>
        private void OnDeleteButtonMouseUp(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> handler = DeleteButtonMouseUp;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void deleteButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            if (DeleteButtonMouseUp != null) OnDeleteButtonMouseUp(e);
        }




        /// <summary>
        /// Returns the Items data template content element.
        /// </summary>
        public ContentPresenter GetEditTemplate()
        {
            // Returns null before the template is applied, or when the part is absent or is not a
            // ContentPresenter; the getters below behave the same way.
            ContentPresenter editorTemplate = null;

            editorTemplate = this.GetTemplateChild("ItemDataTemplateContent") as ContentPresenter;

            return editorTemplate;
        }

        /// <summary>
        /// Returns the Items inline editing element.
        /// </summary>
        /// <returns></returns>
        public TextBox GetEditor()
        {
            TextBox editorTemplate = null;

            editorTemplate = this.GetTemplateChild("Editor") as TextBox;

            return editorTemplate;

        }

        /// <summary>
        /// Returns the item's notes element.
        /// </summary>
        /// <returns></returns>
        public TextBlock GetNotesText()
        {
            TextBlock notesText = null;

             notesText = this.GetTemplateChild("NotesText") as TextBlock;

            return notesText;

        }


        /// <summary>
        /// Returns the Items caption TextBlock object.
        /// </summary>
        /// <returns></returns>
        public TextBlock GetCaptionText()
        {
            TextBlock caption = null;

            caption = this.GetTemplateChild("Text") as TextBlock;

            return caption;

        }




        /// <summary>
        /// Sets the item to a non selected state.
        /// </summary>
        /// <param name="useTransitions"></param>
        public void GotoNormalState(bool useTransitions, bool isMultiPartItem)
        {
            // A multi-part item clears only its own selection and shows the normal state;
            // otherwise the other overload runs, which clears every item except this one.
            if (isMultiPartItem)
            {
                EnableSizing();
                // Because Selected calls Owner.Refresh, the owner is refreshed once here.
                Selected = false;

                VisualStateManager.GoToState(this, "NormalItem", useTransitions);

            }
            else
                GotoNormalState(useTransitions);
        }

        //Returns all other items to the normal state.

        public void GotoNormalState(bool useTransitions)
        {

            // This overload deselects every item in Owner.Items other than this one; it leaves
            // this item's own state alone.
            for (int i = 0; i < Owner.Items.Count; i++)
            {

                bool changeState = true;

                if (Owner.Items[i] == this)
                    changeState = false;
                else
                    changeState = true;

                if (changeState)
                {

                    // EnableSizing acts on this item's handles, not on Owner.Items[i], so it runs
                    // again for each other item.
                    EnableSizing();
                    // Each deselection goes through the Selected setter and so calls Owner.Refresh
                    // once per item.
                    Owner.Items[i].Selected = false;
                    VisualStateManager.GoToState(Owner.Items[i], "NormalItem", useTransitions);

                }

            }

        }

        //Puts item in edit state--disables sizing.
        public void GoToEditState(bool useTransitions)
        {
            // Background items never enter the editing state; for the others all resize handles
            // are collapsed first.
            if (BackgroundItem == false)
            {

                DisableSizing();

                VisualStateManager.GoToState(this, "EditingItem", useTransitions);

            }
        }


        public void GoToSelectedState(bool useTransitions, bool IsMultiPartItem)
        {

            // A multi-part item is selected without clearing the selection of the others.
            if (IsMultiPartItem)
            {
                EnableSizing();
                Owner.BeginUpdate();
                Selected = true;
                Owner.StopUpdate();
                VisualStateManager.GoToState(this, "SelectedItem", useTransitions);
            }
            else
                GoToSelectedState(useTransitions);
        }

        //Sets the item to a Selected state.
        public void GoToSelectedState(bool useTransitions)
        {

            // Background items cannot be selected; handles are re-enabled first because the
            // editing state may have collapsed them.
            if (BackgroundItem == false)
            {
                EnableSizing();

                // With Ctrl held on a multi-select owner, other selections are kept; otherwise all
                // other items return to the normal state.
                if (Owner.CtrlKeyDown && Owner.MultiSelect)
                {
                }
                else
                {
                    GotoNormalState(useTransitions);
                }
                // This bracket closes with EndUpdate, whereas the rest of the class closes with
                // StopUpdate.
                Owner.BeginUpdate();
                Selected = true;
                Owner.EndUpdate();

                VisualStateManager.GoToState(this, "SelectedItem", useTransitions);
            }

        }



        /// <summary>
        /// Builds a vertical gradient from white at the top to light blue at the bottom; a new
        /// brush is made on each call, so items never share one instance.
        /// </summary>
        private LinearGradientBrush GetBackgroundBrush()
        {
            LinearGradientBrush lgb = new LinearGradientBrush();
            lgb.StartPoint = new Point(0, 0);
            lgb.EndPoint = new Point(0, 1);
            GradientStop gs = new GradientStop();
            gs.Color = Colors.White;
            gs.Offset = 0.0;
            lgb.GradientStops.Add(gs);
            gs = new GradientStop();
            gs.Color = Color.FromArgb(255, 190, 216, 233);
            gs.Offset = 1;
            lgb.GradientStops.Add(gs);
           
            return lgb;
        }

        /// <summary>
        /// Collapses all four handles regardless of Mode or the Fixed flags.
        /// </summary>
        private void DisableSizing()
        {
            FrameworkElement resizeRight = this.GetTemplateChild("ResizeRight") as FrameworkElement;
            FrameworkElement resizeLeft = this.GetTemplateChild("ResizeLeft") as FrameworkElement;
            FrameworkElement resizeTop = this.GetTemplateChild("ResizeTop") as FrameworkElement;
            FrameworkElement resizeBottom = this.GetTemplateChild("ResizeBottom") as FrameworkElement;

            if (resizeRight != null)
                resizeRight.Visibility = Visibility.Collapsed;
            if (resizeLeft != null)
                resizeLeft.Visibility = Visibility.Collapsed;
            if (resizeBottom != null)
                resizeBottom.Visibility = Visibility.Collapsed;
            if (resizeTop != null)
                resizeTop.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Applies the same visibility rules as OnApplyTemplate but only ever makes handles
        /// visible; handles that the rules exclude stay as they were, and no handlers are attached
        /// here.
        /// </summary>
        private void EnableSizing()
        {
            FrameworkElement resizeRight = this.GetTemplateChild("ResizeRight") as FrameworkElement;
            FrameworkElement resizeLeft = this.GetTemplateChild("ResizeLeft") as FrameworkElement;
            FrameworkElement resizeBottom = this.GetTemplateChild("ResizeBottom") as FrameworkElement;
            FrameworkElement resizeTop = this.GetTemplateChild("ResizeTop") as FrameworkElement;
            if (BackgroundItem == false && InHeader == false && FixedDuration == false)
            {
                if ((int)Owner.Mode == (int)(Planner.SelectionMode.Horizontal))
                {
                    if (FixedEndTime == false)
                    {
                        if (resizeRight != null)
                            resizeRight.Visibility = Visibility.Visible;
                    }
                    if (FixedStartTime == false)
                    {
                        if (resizeLeft != null)
                            resizeLeft.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (FixedEndTime == false)
                    {
                        if (resizeBottom != null)
                            resizeBottom.Visibility = Visibility.Visible;
                    }
                    if (FixedStartTime == false)
                    {
                        if (resizeTop != null)
                            resizeTop.Visibility = Visibility.Visible;
                    }
                }

            }
        }


        /// <summary>
        /// Runs once with no owner through the default constructor and again in the owner
        /// constructors; the CaptionBrush, ShadowBrush and Stroke assignments go through dependency
        /// properties and do not refresh.
        /// </summary>
        private void InitItem()
        {
            // Points the control at its default PlannerItem style, which supplies the template
            // parts read in OnApplyTemplate.
            DefaultStyleKey = typeof(PlannerItem);
            CaptionBrush = _captionBrush;
            ShadowBrush = _shadowBrush;
            this.Background = GetBackgroundBrush();
            Stroke = _stroke;
            StrokeThickness = _strokeThickness;
        }

        /// <summary>
        /// Recalculates StartPos and EndPos from StartTime and EndTime against the visible time
        /// range of this item's day. Offsets are reset first, so an item that fits the range keeps
        /// zero offsets.
        /// </summary>
        public void Update()
        {
            Owner.BeginUpdate();
            BeginOffset = 0;
            EndOffset = 0;
            DateTime rangeStart = Owner.StartTime;
            DateTime rangeEnd = Owner.EndTime;
            // With MultiDayResource, the day is ResPos modulo the number of days, so with 5 days
            // ResPos 7 uses the range shifted by 2 days. With MultiResourceDay, the day is ResPos
            // divided by the position count. With MultiDay, the range is shifted by ResPos days
            // directly.
            if (Owner.DayMapping == Planner.DayMapType.MultiDayResource)
            {
                rangeStart = Owner.StartTime.AddDays((int)(ResPos % Owner.NumberOfDays));
                rangeEnd = Owner.EndTime.AddDays((int)(ResPos % Owner.NumberOfDays));
            }
            else if ((Owner.DayMapping == Planner.DayMapType.MultiDay) || (Owner.DayMapping == Planner.DayMapType.MultiResourceDay))
            {
                // Math.Max keeps the division defined when Positions is empty, giving day ResPos /
                // 1.
                int day = (Owner.DayMapping == Planner.DayMapType.MultiResourceDay) ? ResPos / Math.Max(1, Owner.Positions.Count) : ResPos;
                rangeStart = Owner.StartTime.AddDays(day);
                rangeEnd = Owner.EndTime.AddDays(day);
            }
            // An item starting before the range is pinned to position 0, and BeginOffset stores
            // the negated position that StartTime maps to.
            if (StartTime < rangeStart)
            {
                StartPos = 0;
                BeginOffset = -Owner.TimeStampToPos(StartTime, ResPos, false);
            }
            else
                StartPos = Owner.TimeStampToPos(StartTime, ResPos, false);
            // An item ending after the range is clipped to the position of rangeEnd, and EndOffset
            // records the excess: if rangeEnd maps to 40 and EndTime to 46, EndPos is 40 and
            // EndOffset is 6.
            if (EndTime > rangeEnd)
            {
                EndPos = Owner.TimeStampToPos(rangeEnd, ResPos, true);
                EndOffset = (Owner.TimeStampToPos(EndTime, ResPos, true) - EndPos);

            }
            else
                EndPos = Owner.TimeStampToPos(EndTime, ResPos, true);
            Owner.StopUpdate();
        }

        /// <summary>
        /// Without an owner, every item counts as displayable.
        /// </summary>
        public bool CanBeDisplayed()
        {
            if (Owner != null)
            {
                int nPositions = Owner.Positions.Count;
                // In the two multi mappings, ResPos spans resources times days: 4 positions over 7
                // days allow ResPos 0 to 27.
                if (Owner.DayMapping == Planner.DayMapType.MultiDayResource || Owner.DayMapping == Planner.DayMapType.MultiResourceDay)
                {
                    nPositions = Owner.Positions.Count * Owner.NumberOfDays;
                }
                // An owner layer of 0 shows all items; otherwise the masks must share a bit, so
                // item Layer 5 (binary 101) shows under owner layer 4 but not under owner layer 2.
                return ResPos >= 0 && ResPos < nPositions &&
                    _visible && (Owner.Layer == 0 || (Layer & Owner.Layer) > 0);
            }
            else
                return true;
        }
    }
}
