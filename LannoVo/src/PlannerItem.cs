/*
 * Represents one appointment on a planner grid owned by an IPlanner and draws it from a control
 * template. Changing any public property calls the owner's Refresh once an owner is set, while the
 * constructors that take an owner write fields directly between the owner's BeginUpdate and
 * StopUpdate. OnApplyTemplate sizes the track bar, shows resize handles and caption parts, and
 * forwards mouse events from template parts to public events. Update maps StartTime and EndTime to
 * grid positions through owner.TimeStampToPos, and CanBeDisplayed filters by position range,
 * visibility and layer. The state methods move items between the NormalItem, SelectedItem and
 * EditingItem visual states.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.ComponentModel;

namespace LannoVo
{
    /// <summary>
    /// scheduler item
    /// </summary>
    [TemplatePart(Name = "ResizeLeft", Type = typeof(FrameworkElement))] 
    [TemplatePart(Name = "DeleteButton", Type = typeof(FrameworkElement))] 
    [TemplatePart(Name = "CaptionBackground", Type = typeof(Shape))] 
    [TemplatePart(Name = "Caption", Type = typeof(Grid))] 
    [TemplatePart(Name = "ResizeBottom", Type = typeof(FrameworkElement))] 
    [TemplatePart(Name = "RecurrencyImage", Type = typeof(Image))] 
    [TemplatePart(Name = "RecurrencySymbol", Type = typeof(TextBlock))] 
    [TemplatePart(Name = "LayoutRoot", Type = typeof(FrameworkElement))] 
    [TemplatePart(Name = "ResizeTop", Type = typeof(FrameworkElement))] 
    [TemplatePart(Name = "Shadow", Type = typeof(Shape))] 
    [TemplatePart(Name = "Background", Type = typeof(Shape))] 
    [TemplatePart(Name = "CaptionDataTemplateContent", Type = typeof(ContentPresenter))] 
    [TemplatePart(Name = "ItemDataTemplateContent", Type = typeof(ContentPresenter))] 
    [TemplatePart(Name = "Editor", Type = typeof(FrameworkElement))] 
    [TemplatePart(Name = "NotesText", Type = typeof(TextBlock))] 
    [TemplatePart(Name = "TrackBar", Type = typeof(Shape))] 
    [TemplatePart(Name = "Border", Type = typeof(Shape))] 
    [TemplatePart(Name = "TrackBarFill", Type = typeof(Shape))] 
    [TemplatePart(Name = "ResizeRight", Type = typeof(FrameworkElement))] 
    [TemplatePart(Name = "Text", Type = typeof(TextBlock))] 
    [TemplateVisualState(Name="EditingItem")]
    [TemplateVisualState(Name="NormalItem")]
    [TemplateVisualState(Name="SelectedItem")]
    public class PlannerItem : ContentControl
    {
        #region Variables
        /// <summary>
        /// Enumeration which defines the possible caption types
        /// </summary>
        public enum CaptionTypes { Text, Time, TimeText };
        /// <summary>
        /// Enumeration which defines the possible link types
        /// </summary>
        public enum LinkTypes { StartAndEnd, StartStart, StartEnd, EndStart, EndEnd };
        // When true, OnApplyTemplate collapses the caption, removes the border margin, puts the
        // item behind others at ZIndex -1 with half opacity, and attaches no click handler, so the
        // item can't be selected by clicking it.
        private bool backgroundItem = false;
        private int resourceIndex = 0;
        private bool suppressRefresh = false;
        private bool refreshPending = false;
        // Number of items that share this item's slot. OnApplyTemplate divides the track bar width
        // (vertical mode) or height (horizontal mode) by it when it is above 1.
        private int overlapCount = 0;
        // Stored and returned through the internal accessor pair only; this class does not compute
        // it.
        private int displayStart = 0;
        // Set by Update to the number of positions by which EndTime runs past the end of the
        // visible window, and reset to 0 at the start of each Update.
        int endOffset = 0;
        // Set by Update to the negated position of StartTime when the item starts before the
        // visible window, and 0 otherwise.
        int startOffset = 0;
        private CaptionTypes captionType = CaptionTypes.Text;
        private bool dbItem = false;
        // Defaults one position past the default startPos of 0, so an item that is never updated
        // spans one column or row in the track bar geometry.
        int endPos = 1;
        private bool fixedDuration = false;
        private bool fixedStartTime = false;
        private bool fixedEndTime = false;
        private bool fixedResource = false;
        // Zero-based index of this item among the overlapping items. OnApplyTemplate shifts the
        // track bar by this many slices plus one pixel per slice.
        int overlapOffset = 0;
        private bool inHeader = false;
        private bool isParent = false;
        private string key;
        private PlannerItem linkedItem;
        private PlannerItem parentItem;
        private bool readOnly = false;
        // Every write goes through DateTime.SpecifyKind with Local, as do the other time fields
        // below.
        DateTime m_EndTime;
        DateTime m_RecurrencyEndTime;
        DateTime m_RecurrencyEndTimeFirst;
        DateTime m_RecurrencyStartTime;
        DateTime m_RecurrencyStartTimeFirst;
        // Grid column or row index. Under the multi-day mappings it encodes both a day and a
        // resource, which the constructors and Update pull apart with % and /.
        int m_ResPos = 0;
        private bool selected = false;
        private bool showTrackBar = false;
        int startPos = 0;
        DateTime m_StartTime;
        private bool allowOverlap = true;
        private string captionText = string.Empty;
        // The default brushes below are assigned to the dependency properties in
        // CommonConstructor.
        private Brush defaultCaptionBrush = new SolidColorBrush(Color.FromArgb(255, 154, 186, 225));
        private object deleteButtonToolTip = new TextBlock { Text = "Delete Appointment" };
        private Brush editBackBrush = new SolidColorBrush(Color.FromArgb(255, 190, 216, 233));
        private Brush linkBrush = new SolidColorBrush(Colors.Green);
        private Brush linkSelectedBrush = new SolidColorBrush(Colors.Green);
        private Brush foreColor = new SolidColorBrush(Colors.Black);
        private Brush linkselStartBrush = new SolidColorBrush(Colors.Green);
        // Bit mask that CanBeDisplayed ANDs with owner.Layer.
        private long layer = 0;
        private LinkTypes linkType = LinkTypes.EndStart;
        private string recurrency = string.Empty;
        // Replaced in the constructors that take a ResPos by the ID of the matching entry in
        // owner.Positions.
        private string resourceId = "0";
        private bool rounded = true;
        private Brush highlightBackBrush = new SolidColorBrush(Color.FromArgb(255, 190, 216, 233));
        private Brush warningBrush = new SolidColorBrush(Colors.Red);
        private Brush warningStroke = new SolidColorBrush(Colors.Red);
        private Brush defaultShadowBrush = new SolidColorBrush(Color.FromArgb(255, 175, 175, 175));
        private bool showDeleteButton = true;
        private Brush defaultStroke = new SolidColorBrush(Color.FromArgb(255, 65, 117, 175));
        private double strokeThickness = 1;
        private string text = string.Empty;
        private Brush trackBarBackBrush = new SolidColorBrush(Colors.White);
        private Brush trackBarBrush = new SolidColorBrush(Colors.Blue);
        private Brush trackBarStroke = new SolidColorBrush(Colors.Black);
        private bool visible = true;
        private object tooltip = null;
        // Cached only when the Editor template part is a TextBox. GetEditor looks the part up
        // again instead of reading this field.
        private TextBox editor;
        #endregion
        #region Properties

        // Read in the track bar geometry of OnApplyTemplate, where true subtracts owner.Gap and
        // splits the space among overlapping items.
        public bool AllowOverlap
        {
            get { return allowOverlap; }
            set
            {
                allowOverlap = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// background item parameter
        /// </summary>
        public bool BackgroundItem
        {
            get { return backgroundItem; }
            set
            {
                backgroundItem = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        // The UpdatePlannerItem callback runs only when the effective value changes, so assigning
        // the same brush again causes no Refresh.
        public static readonly DependencyProperty CaptionBrushProperty = DependencyProperty.Register("CaptionBrush", typeof(Brush), typeof(PlannerItem), new PropertyMetadata(UpdatePlannerItem));
        public Brush CaptionBrush
        {
            get
            {
                return (Brush)GetValue(CaptionBrushProperty);
            }
            set
            {
                SetValue(CaptionBrushProperty, value);
            }
        }
        // Shared change callback for the CaptionBrush, CaptionText, ShadowBrush, Stroke and Text
        // dependency properties. It refreshes the owner when one is set and does nothing while the
        // item has no owner, as during the parameterless constructor.
        static void UpdatePlannerItem(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var x = element as PlannerItem;
            if (x.GetOwner() != null)
            {
                x.GetOwner().Refresh();
            }
        }
        public static DependencyProperty CaptionTextProperty = DependencyProperty.Register("CaptionText", typeof(string), typeof(PlannerItem), new PropertyMetadata(UpdatePlannerItem));
        public string CaptionText
        {
            get
            {
                return (string)GetValue(CaptionTextProperty);
            }
            set
            {
                SetValue(CaptionTextProperty, value);
            }
        }
        /// <summary>
        /// caption type parameter. determines the displayed data in the caption area
        /// </summary>
        public CaptionTypes CaptionType
        {
            get { return captionType; }
            set
            {
                captionType = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        public bool DBItem
        {
            get { return dbItem; }
            set
            {
                dbItem = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        // Applied to the DeleteButton part through ToolTipService in OnApplyTemplate. The field
        // starts as a TextBlock, so a tooltip is set unless this is assigned null.
        [System.ComponentModel.DefaultValue(null)]public object DeletButtonToolTip
        {
            get { return deleteButtonToolTip; }
            set
            {
                deleteButtonToolTip = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        // Grid position where the item ends. In the track bar geometry the item spans EndPos minus
        // StartPos positions, so for example StartPos 2 and EndPos 5 cover three columns. Update
        // overwrites it from EndTime.
        public int EndPos
        {
            get { return endPos; }
            set
            {
                endPos = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// end time property
        /// </summary>
        public DateTime EndTime
        {
            // SpecifyKind only relabels the Kind as Local and does not convert the ticks, so a UTC
            // value keeps its clock time. The same holds for every time property in this class.
            get { return DateTime.SpecifyKind(m_EndTime, DateTimeKind.Local); }
            set
            {
                m_EndTime = DateTime.SpecifyKind(value, DateTimeKind.Local);
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        public bool FixedResource
        {
            get { return fixedResource; }
            set
            {
                fixedResource = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// fixed duration parameter. determines if the size of item is allowed to change
        /// </summary>
        public bool FixedDuration
        {
            get { return fixedDuration; }
            set
            {
                fixedDuration = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        // fixed start time parameter. determines if the item is allowed to change its start time.
        public bool FixedStartTime
        {
            get { return fixedStartTime; }
            set
            {
                fixedStartTime = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        // fixed end time parameter. determines if the item is allowed to change its end time.
        public bool FixedEndTime
        {
            get { return fixedEndTime; }
            set
            {
                fixedEndTime = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        public Brush ForeColor
        {
            get { return foreColor; }
            set
            {
                foreColor = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        // When true, OnApplyTemplate places the track bar one row (vertical mode) or one column
        // (horizontal mode) before the grid, and no resize handles are shown.
        public bool InHeader
        {
            get { return inHeader; }
            set
            {
                inHeader = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        public bool IsParent
        {
            get { return isParent; }
            set
            {
                isParent = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        public string Key
        {
            get { return key; }
            set
            {
                key = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// layer property
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public long Layer
        {
            // Compared bitwise with owner.Layer in CanBeDisplayed. An item whose Layer is 0 is
            // hidden whenever owner.Layer is nonzero.
            get { return layer; }
            set
            {
                layer = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        public Brush LinkBrush
        {
            get { return linkBrush; }
            set
            {
                linkBrush = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// link chained related item property. This item becomes a member of another items selected using this property.
        /// This is unrelated to a parent - related structure using IsParent and ParentItem property.
        /// </summary>
        public PlannerItem LinkedItem
        {
            get { return linkedItem; }
            set
            {
                linkedItem = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        /// <summary>
        /// Planner item link type property.
        /// </summary>
        public LinkTypes LinkType
        {
            get { return linkType; }
            set
            {
                linkType = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// parent item property. This item works as a parent of the currently edited item.
        /// Setting the IsParent property to true and selecting an item using ParentItem property creates a parent-childitem structure.
        /// </summary>
        public PlannerItem ParentItem
        {
            get { return parentItem; }
            set
            {
                parentItem = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        /// <summary>
        /// read only parameter
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        // A non-empty value makes OnApplyTemplate show the recurrency image or symbol. Its content
        // is not parsed here.
        public string Recurrency
        {
            get { return recurrency; }
            set
            {
                recurrency = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// recurrency start time property. defines the recurrency entries starttime
        /// </summary>
        public DateTime RecurrencyStartTime
        {
            get { return DateTime.SpecifyKind(m_RecurrencyStartTime, DateTimeKind.Local); }
            set
            {
                m_RecurrencyStartTime = DateTime.SpecifyKind(value, DateTimeKind.Local);
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// recurrency end time property. defines the recurrency entries endtime
        /// </summary>
        public DateTime RecurrencyEndTime
        {
            get { return DateTime.SpecifyKind(m_RecurrencyEndTime, DateTimeKind.Local); }
            set
            {
                m_RecurrencyEndTime = DateTime.SpecifyKind(value, DateTimeKind.Local);
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// recurrency start time first property. defines the recurrency first entry starttime
        /// </summary>
        public DateTime RecurrencyStartTimeFirst
        {
            get { return DateTime.SpecifyKind(m_RecurrencyStartTimeFirst, DateTimeKind.Local); }
            set
            {
                m_RecurrencyStartTimeFirst = DateTime.SpecifyKind(value, DateTimeKind.Local);
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        /// <summary>
        /// recurrency end time property. defines the recurrency first entry end time
        /// </summary>
        public DateTime RecurrencyEndTimeFirst
        {
            get { return DateTime.SpecifyKind(m_RecurrencyEndTimeFirst, DateTimeKind.Local); }
            set
            {
                m_RecurrencyEndTimeFirst = DateTime.SpecifyKind(value, DateTimeKind.Local);
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// resource position where the item belongs to. this propert contains the position index in the positions collection of the scheduler control.
        /// </summary>
        public int ResPos
        {
            // Set by the constructors and read by Update, CanBeDisplayed and the track bar
            // geometry. Under MultiDayResource and MultiResourceDay its valid range is
            // Positions.Count times NumberOfDays.
            get { return m_ResPos; }
            set
            {
                m_ResPos = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// resource identifier parameter. this is the identifier which is assigned to the scheduler item.
        /// </summary>
        public string ResourceID
        {
            get { return resourceId; }
            set
            {
                resourceId = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        public bool Rounded
        {
            get { return rounded; }
            set
            {
                rounded = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        // selected parameter. determines if the item is selected.
        public bool Selected
        {
            // The state methods write this between BeginUpdate and a closing call on the owner.
            // GotoNormalState(bool) writes it on each other item without such a bracket.
            get { return selected; }
            set
            {
                selected = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        public static readonly DependencyProperty ShadowBrushProperty = DependencyProperty.Register("ShadowBrush", typeof(Brush), typeof(PlannerItem), new PropertyMetadata(UpdatePlannerItem));
        public Brush ShadowBrush
        {
            get
            {
                return (Brush)GetValue(ShadowBrushProperty);
            }
            set
            {
                SetValue(ShadowBrushProperty, value);
            }
        }
        /// <summary>
        /// showDeleteButton parameter. Set this parameter to false if you want to hide the delete button in the item caption area
        /// </summary>
        public bool ShowDeleteButton
        {
            get { return showDeleteButton; }
            set
            {
                showDeleteButton = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// show trakbar parameter
        /// </summary>
        public bool ShowTrackBar
        {
            get { return showTrackBar; }
            set
            {
                showTrackBar = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// position in timeaxis, where an item starts. this property is an equivalent to StartTime
        /// </summary>
        public int StartPos
        {
            // Written by Update from StartTime, or set to 0 when StartTime lies before the visible
            // window.
            get { return startPos; }
            set
            {
                startPos = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }

        /// <summary>
        /// sets or returns the start time associated with the item.
        /// </summary>
        public DateTime StartTime
        {
            get { return DateTime.SpecifyKind(m_StartTime, DateTimeKind.Local); }
            set
            {
                m_StartTime = DateTime.SpecifyKind(value, DateTimeKind.Local);
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        public static DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(PlannerItem), new PropertyMetadata(UpdatePlannerItem));
        public Brush Stroke
        {
            get
            {
                return (Brush)GetValue(StrokeProperty);
            }
            set
            {
                SetValue(StrokeProperty, value);
            }
        }
        // Reassigned to its own value in CommonConstructor. When an owner is set, that assignment
        // still runs Refresh, because this setter does not compare values.
        public double StrokeThickness
        {
            get { return strokeThickness; }
            set
            {
                strokeThickness = value;
                if (GetOwner() != null)
                {
                    GetOwner().Refresh();
                }
            }
        }
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(PlannerItem), new PropertyMetadata(UpdatePlannerItem));
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        [System.ComponentModel.DefaultValue(null)] public object ToolTip
        {
            get { return tooltip; }
            set { tooltip = value; if (GetOwner() != null) GetOwner().Refresh(); }
        }
        public Brush TrackBarBackBrush
        {
            get { return trackBarBackBrush; }
            set { trackBarBackBrush = value; if (GetOwner() != null) GetOwner().Refresh(); }
        }
        public Brush TrackBarBrush
        {
            get { return trackBarBrush; }
            set { trackBarBrush = value; if (GetOwner() != null) GetOwner().Refresh(); }
        }
        public Brush TrackBarStroke
        {
            get { return trackBarStroke; }
            set { trackBarStroke = value; if (GetOwner() != null) GetOwner().Refresh(); }
        }
        public bool Visible
        {
            get { return visible; }
            set { visible = value; if (GetOwner() != null) GetOwner().Refresh(); }
        }
        #endregion

        #region Internal state

        // Layout bookkeeping that the owner reads and writes. Unlike the public properties, none
        // of these setters calls Refresh.
        internal int GetResourceIndex()
        {
            return resourceIndex;
        }
        internal void SetResourceIndex(int value)
        {
            resourceIndex = value;
        }
        internal int GetStartOffset()
        {
            return startOffset;
        }
        internal void SetStartOffset(int value)
        {
            startOffset = value;
        }
        internal bool GetSuppressRefresh()
        {
            return suppressRefresh;
        }
        internal void SetSuppressRefresh(bool value)
        {
            suppressRefresh = value;
        }
        internal int GetOverlapCount()
        {
            return overlapCount;
        }
        internal void SetOverlapCount(int value)
        {
            overlapCount = value;
        }
        internal int GetOverlapOffset()
        {
            return overlapOffset;
        }
        internal void SetOverlapOffset(int value)
        {
            overlapOffset = value;
        }
        internal int GetDisplayStart()
        {
            return displayStart;
        }
        internal void SetDisplayStart(int value)
        {
            displayStart = value;
        }
        internal int GetEndOffset()
        {
            return endOffset;
        }
        internal void SetEndOffset(int value)
        {
            endOffset = value;
        }
        internal bool GetRefreshPending()
        {
            return refreshPending;
        }
        internal void SetRefreshPending(bool value)
        {
            refreshPending = value;
        }
        // Returns null until an owner constructor or SetOwner has run. Every public property
        // setter checks for this before refreshing.
        internal IPlanner GetOwner()
        {
            return owner;
        }
        internal void SetOwner(IPlanner value)
        {
            owner = value;
        }
        #endregion

        #region Methods

        // Runs CommonConstructor while owner is still null. None of the refresh calls in the
        // property setters or in UpdatePlannerItem fire at this point.
        public PlannerItem() : base()
        {
         
            CommonConstructor();
        }
        // The chained parameterless constructor runs before owner is set, so its property
        // writes call no Refresh.
        public PlannerItem(IPlanner Owner) : this()
        {
            // The owner is assigned before BeginUpdate, so the property writes in
            // CommonConstructor below reach this owner. CommonConstructor runs a second time here,
            // after the one in the chained constructor.
            owner = Owner;
            Owner.BeginUpdate();
            if (Owner.ItemStyle != null)
            {
                this.Style = Owner.ItemStyle;
            }
            CommonConstructor();
            Owner.StopUpdate();
        }
        // Builds an item from times. ResPos must be a valid index for the owner's day mapping, or
        // the Positions lookup below throws.
        public PlannerItem(IPlanner Owner, string Text, DateTime StartTime, DateTime EndTime, int ResPos) : this()
        {
            owner = Owner;
            Owner.BeginUpdate();
            // MultiResourceDay cycles through resources within each day: with 3 positions, ResPos
            // 7 gives 7 % 3 = 1, so Positions[1]. MultiDayResource groups days under each
            // resource: with NumberOfDays 5, ResPos 7 gives 7 / 5 = 1, also Positions[1].
            if (Owner.DayMapping == Planner.DayMapType.MultiResourceDay)
            {
                resourceId = Owner.Positions[ResPos % Owner.Positions.Count].ID;
            }
            else 
                if (Owner.DayMapping == Planner.DayMapType.MultiDayResource)
            {
                resourceId = Owner.Positions[(ResPos / Owner.NumberOfDays)].ID;
            }
            else
            {
                resourceId = Owner.Positions[ResPos].ID;
            }
            // Fields are written directly rather than through the properties, so no Refresh runs
            // per value during construction; only Text goes through its property, to be shown.
            m_ResPos = ResPos;
            m_EndTime = EndTime;
            m_StartTime = StartTime;
            text = Text;
            // The text field and the Text dependency property are both set. For a null argument
            // the field is reset to empty below, but the dependency property stays null.
            this.Text = Text;
            // The owner's ItemStyle is applied before CommonConstructor. CommonConstructor sets
            // DefaultStyleKey and brushes but does not replace Style.
            if (Owner.ItemStyle != null)
            {
                this.Style = Owner.ItemStyle;
            }
            if (text == null)
            {
                text = string.Empty;
            }
            CommonConstructor();
            Owner.StopUpdate();
        }
        // Builds an item from grid positions instead of times. StartTime and EndTime keep their
        // default value, and the resource is chosen with the same mapping as the time-based
        // constructor.
        public PlannerItem(IPlanner Owner, string Text, int StartPos, int EndPos, int ResPos)
            : this()
        {
            owner = Owner;
            Owner.BeginUpdate();
            if (Owner.DayMapping == Planner.DayMapType.MultiResourceDay)
            {
                resourceId = Owner.Positions[ResPos % Owner.Positions.Count].ID;
            }
            else
                if (Owner.DayMapping == Planner.DayMapType.MultiDayResource)
                {
                    resourceId = Owner.Positions[(ResPos / Owner.NumberOfDays)].ID;
                }
                else
                {
                    resourceId = Owner.Positions[(ResPos)].ID;
                }
            m_ResPos = ResPos;
            endPos = EndPos;
            startPos = StartPos;
            text = Text;
            this.Text = Text;
            if (Owner.ItemStyle != null)
            {
                this.Style = Owner.ItemStyle;
            }
            if (text == null)
            {
                text = string.Empty;
            }
            CommonConstructor();
            Owner.StopUpdate();
        }

        // Requires owner to be set. Every template part is optional; a missing part only
        // skips its step. Handlers are attached to the parts of the template being applied.
        public override void OnApplyTemplate()
        {
            // The whole template setup runs between BeginUpdate and StopUpdate on the owner.
            owner.BeginUpdate();
            base.OnApplyTemplate();
            // && binds tighter than ||, so the item is selected when its index equals an in-range
            // owner.SelectedIndex, or when Selected is already true. With SelectedIndex -1 and
            // Selected false it stays in its current state.
            if ((owner.Items.IndexOf(this) == owner.SelectedIndex) && (owner.SelectedIndex >= 0) && (owner.SelectedIndex < owner.Items.Count) || (Selected))
            {
                GoToSelectedState(true);
            }
            FrameworkElement data = GetTemplateChild("Editor") as FrameworkElement;
            if (data != null)
            {
                data.LostFocus += new RoutedEventHandler(editor_LostFocus);
                // editor stays null when the Editor part is not a TextBox. The LostFocus
                // handler is attached either way.
                editor = data as TextBox;
            }
            // The image is used only when both the RecurrencyImage part exists and
            // owner.RecurrencyGlyph is non-empty. Otherwise the RecurrencySymbol part, if present,
            // is shown instead. Both routes attach the same two recurrency handlers.
            if (this.Recurrency.Length > 0)
            {
                var recurrencyImage = GetTemplateChild("RecurrencyImage") as Image;
                if ((recurrencyImage != null) && (owner.RecurrencyGlyph.Length > 0))
                {
                    // The glyph path is treated as a relative URI, so it resolves against the
                    // application's base location.
                    var uri = new Uri(owner.RecurrencyGlyph, UriKind.Relative);
                    var bitmap = new BitmapImage(uri);
                    recurrencyImage.Source = bitmap;
                    recurrencyImage.Visibility = Visibility.Visible;
                    recurrencyImage.MouseLeftButtonDown += new MouseButtonEventHandler(recSymbol_MouseLeftButtonDown);
                    recurrencyImage.MouseLeftButtonUp += new MouseButtonEventHandler(recSymbol_MouseLeftButtonUp);
                }
                else
                {
                    FrameworkElement recsym = GetTemplateChild("RecurrencySymbol") as FrameworkElement;
                    if (recsym != null)
                    {
                        recsym.Visibility = Visibility.Visible;
                        recsym.MouseLeftButtonDown += new MouseButtonEventHandler(recSymbol_MouseLeftButtonDown);
                        recsym.MouseLeftButtonUp += new MouseButtonEventHandler(recSymbol_MouseLeftButtonUp);
                    }
                }
            }
            if (ShowTrackBar)
            {
                var trackBar = GetTemplateChild("TrackBar") as FrameworkElement;

                if (trackBar != null)
                {
                    trackBar.Visibility = Visibility.Visible;
                }
                var trackBarFill = GetTemplateChild("TrackBarFill") as FrameworkElement;
                if (trackBarFill != null)
                {
                    // In Vertical mode resources are columns and time slots are rows. In the other
                    // mode time slots are columns and the resource is a row.
                    int nStart, nEnd, nRes, rowStart, rowEnd, index;
                    double height;
                    double width;
                    double left;
                    double top;
                    nRes = ResPos;
                    width = 0.0;
                    left = 0.0;
                    if (owner.Mode == Planner.SelectionMode.Vertical)
                    {
                        nStart = nRes;
                        nEnd = nRes;
                        rowStart = StartPos;
                        rowEnd = EndPos;
                        // A position with Size 0 or less falls back to owner.ColWidth, both for
                        // this column's width and for the columns summed before it.
                        if (owner.Positions[nRes].Size > 0)
                        {
                            width = (owner.Positions[nRes].Size);
                        }
                        else
                        {
                            width = owner.ColWidth;
                        }
                        for (index = 0; index < nStart; index++)
                        {
                            if (owner.Positions[index].Size > 0)
                            {
                                left += owner.Positions[index].Size;
                            }
                            else
                            {
                                left += owner.ColWidth;
                            }
                        }
                        // One pixel per preceding column is subtracted so that adjacent borders
                        // overlap. With sizes [100, 0, 80], ColWidth 120 and ResPos 2, left is 100
                        // + 120 = 220, minus 2 gives 218.
                        left = left - nStart;

                    }
                    else
                    {
                        nStart = StartPos;
                        nEnd = EndPos;
                        rowStart = nRes;
                        rowEnd = nRes;
                        // With ColWidth 50, StartPos 2 and EndPos 5, width is 150 - 3 - 1 = 146
                        // and left is 100 - 2 = 98.
                        width = owner.ColWidth * (nEnd - nStart) - (nEnd - nStart) - 1; // determine width
                        left = owner.ColWidth * nStart - nStart;
                    }
                    // In Vertical mode with RowHeight 20, StartPos 4 and EndPos 8, height is 80 -
                    // 4 - 1 = 75 and top is 80 - 4 = 76. In horizontal mode rowStart equals
                    // rowEnd, so height starts at -1 here.
                    height = owner.RowHeight * (rowEnd - rowStart) - (rowEnd - rowStart) - 1;

                    top = owner.RowHeight * rowStart - rowStart;
                    if (owner.Mode == Planner.SelectionMode.Vertical)
                    {
                       
                        // A header item takes one row above the grid, at a negative top, with a
                        // two-pixel smaller height.
                        if (inHeader)
                        {
                            height = owner.RowHeight - 2;
                            top = 0 - owner.RowHeight;
                        }
                        // owner.Gap is taken off first, and the rest is then split. For example,
                        // width 118 with OverlapCount 2 gives 118 / 2 - 1 = 58 per item, and
                        // offset 1 moves left by 58 + 1 = 59.
                        if (AllowOverlap)
                        {
                            width = width - owner.Gap;
                            if (GetOverlapCount() > 1)
                            {
                                width = width / GetOverlapCount() - 1;
                                left = left + width * GetOverlapOffset() + GetOverlapOffset();
                            }
                        }
                        // When the header or time axis comes first, or its enum value is 0, its
                        // size is added so the bar is offset past it.
                        if ((owner.HeaderPosition == Planner.Position.First) || ((int)owner.HeaderPosition == 0))
                        {
                            top = top + owner.FullHeaderSize;
                        }
                        if ((owner.TimeAxisPosition == Planner.Position.First) || ((int)owner.TimeAxisPosition == 0))
                        {
                            left = left + owner.TimeAxisSize;
                        }
                        // With a repeated time axis, one axis width sits before each resource
                        // column, so ResPos axes are added.
                        if (owner.TimeAxisRepeat)
                        {
                            left = left + owner.TimeAxisSize * nRes;
                        }
                    }
                    else
                    {
                        // Adds one row to the -1 computed above, so with RowHeight 20 the bar is
                        // 19 high before the gap and overlap split.
                        height = height + owner.RowHeight;
                        if (inHeader)
                        {
                            width = owner.ColWidth - 2;
                            left = 0 - owner.ColWidth;
                        }
                        if (AllowOverlap)
                        {
                            height = height - owner.Gap;
                            if (GetOverlapCount() > 1)
                            {
                                height = height / GetOverlapCount() - 1;
                                top = top + height * GetOverlapOffset() + GetOverlapOffset();
                            }
                        }
                        if ((owner.HeaderPosition == Planner.Position.First) || ((int)owner.HeaderPosition == 0))
                        {
                            left = left + owner.FullHeaderSize;
                        }
                        if ((owner.TimeAxisPosition == Planner.Position.First) || ((int)owner.TimeAxisPosition == 0))
                            top = top + owner.TimeAxisSize;


                    }
                    // Gap and overlap subtraction can push a size below zero, which the clamp
                    // turns into 0.
                    if (width < 0)
                    {
                        width = 0;
                    }
                    if (height < 0)
                    {
                        height = 0;
                    }

                    // prePx is the share of the item's slots that elapsed before StartTime, and
                    // pxt is the share its duration fills. With Interval 30 minutes, rowStart 4, a
                    // start 10 minutes after that slot, a 60-minute duration and height 75, the
                    // slots cover 7200 s, so prePx = 75 / 7200 * 600 = 6.25 and pxt = 75 / 7200 *
                    // 3600 = 37.5.
                    if (owner.Mode == Planner.SelectionMode.Vertical)
                    {
                        TimeSpan HiddenTotalTime = (EndTime - StartTime);
                        TimeSpan myTimeStamp = (StartTime - owner.StartTime.AddSeconds(rowStart * owner.Interval.TotalSeconds));
                        double prePx = 0;
                        if (myTimeStamp.TotalSeconds > 0)
                        {
                            prePx = height / ((rowEnd - rowStart) * owner.Interval.TotalSeconds) * myTimeStamp.TotalSeconds;
                        }
                        // A duration of zero or less leaves pxt at the full height.
                        double pxt = height;
                        if (HiddenTotalTime.TotalSeconds > 0)
                        {
                            pxt = pxt / ((rowEnd - rowStart) * owner.Interval.TotalSeconds) * HiddenTotalTime.TotalSeconds;
                        }

                        trackBarFill.Margin = new Thickness(1, prePx, 1, 1);
                        trackBarFill.Height = pxt;
                    }
                    else
                    {
                        // Uses the same calculation with the column range nStart to nEnd as the
                        // time span. The result is still applied as the fill's top margin and
                        // Height.
                        TimeSpan HiddenTotalTime = (EndTime - StartTime);
                        TimeSpan myTimeStamp = (StartTime - owner.StartTime.AddSeconds(nStart * owner.Interval.TotalSeconds));
                        double prePx = 0;
                        if (myTimeStamp.TotalSeconds > 0)
                        {
                            prePx = height / ((nEnd - nStart) * owner.Interval.TotalSeconds) * myTimeStamp.TotalSeconds;
                        }
                        double pxt = height;
                        if (HiddenTotalTime.TotalSeconds > 0)
                        {
                            pxt = pxt / ((nEnd - nStart) * owner.Interval.TotalSeconds) * HiddenTotalTime.TotalSeconds;
                        }

                        trackBarFill.Margin = new Thickness(1, prePx, 1, 1);
                        trackBarFill.Height = pxt;
                    }
                    trackBarFill.Visibility = Visibility.Visible;
                }
            }
            var resizeLeft = GetTemplateChild("ResizeLeft") as FrameworkElement;
            var resizeRight = GetTemplateChild("ResizeRight") as FrameworkElement;
            var resizeBottom = GetTemplateChild("ResizeBottom") as FrameworkElement;
            var resizeTop = GetTemplateChild("ResizeTop") as FrameworkElement;
            // Handles are shown only for movable foreground items. In Vertical mode ResizeLeft
            // controls the start and ResizeRight the end. Otherwise ResizeTop controls the start
            // and ResizeBottom the end. The Fixed flags hide the matching handle, and each
            // application of the template attaches the handlers to that template's parts.
            if (!BackgroundItem && !InHeader && !FixedDuration)
            {
                if (owner.Mode == Planner.SelectionMode.Vertical)
                {
                    if (!FixedStartTime && (resizeLeft != null))
                    {
                        resizeLeft.Visibility = Visibility.Visible;
                        resizeLeft.MouseLeftButtonDown += new MouseButtonEventHandler(sizeLeft_MouseLeftButtonDown);
                    }
                    if (!FixedEndTime && (resizeRight != null))
                    {
                        resizeRight.Visibility = Visibility.Visible;
                        resizeRight.MouseLeftButtonDown += new MouseButtonEventHandler(sizeRight_MouseLeftButtonDown);
                    }
                }
                else
                {
                    if (!FixedEndTime && (resizeBottom != null))
                    {
                        resizeBottom.Visibility = Visibility.Visible;
                        resizeBottom.MouseLeftButtonDown += new MouseButtonEventHandler(sizeBottom_MouseLeftButtonDown);
                    }
                    if (!FixedStartTime && (resizeTop != null))
                    {
                        resizeTop.Visibility = Visibility.Visible;
                        resizeTop.MouseLeftButtonDown += new MouseButtonEventHandler(sizeTop_MouseLeftButtonDown);
                    }
                }
            }

            var itemPresenter = GetTemplateChild("ItemDataTemplateContent") as ContentPresenter;
            if (itemPresenter != null && owner.ItemContent != null)
            {
                // LoadContent creates a new element tree for each item. It takes the item's
                // DataContext, so bindings in the owner's ItemContent template resolve against the
                // same data as the item.
                var dpc = owner.ItemContent.LoadContent() as FrameworkElement;
                dpc.DataContext = this.DataContext;
                itemPresenter.Content = dpc;
            }


            // The plain Text part is collapsed when an ItemContent template replaces it.
            var textBlock = GetTemplateChild("Text") as TextBlock;
            if ((textBlock != null) && (owner.ItemContent != null))
            {
                textBlock.Visibility = Visibility.Collapsed;
            }
            var captionTextBlock = GetTemplateChild("Text") as TextBlock;

            if (captionTextBlock != null)
            {
                // Time replaces the caption with the time range, for example "09:00 - 10:30" with
                // a DisplayFormat of HH:mm. TimeText puts "09:00 / 10:30" and a line break in
                // front of the text the part already holds. Plain Text leaves the part untouched.
                if (this.CaptionType == CaptionTypes.Time)
                {
                    captionTextBlock.Text = StartTime.ToString(owner.DisplayFormat) + " - " + EndTime.ToString(owner.DisplayFormat);
                }
                if (this.CaptionType == CaptionTypes.TimeText)
                {
                    captionTextBlock.Text = StartTime.ToString(owner.DisplayFormat) + " / " + EndTime.ToString(owner.DisplayFormat) + "\n" + captionTextBlock.Text;
                }

            }
            var captionBackground = GetTemplateChild("CaptionBackground") as Shape;
            if (captionBackground != null)
            {
                if (BackgroundItem)
                {
                    captionBackground.Visibility = Visibility.Collapsed;
                }
                else
                {
                    captionBackground.Visibility = Visibility.Visible;
                }
            }
            var shadow = GetTemplateChild("Shadow") as Rectangle;

            var caption = GetTemplateChild("Caption") as Grid;
            if (caption != null)
            {
                if (BackgroundItem)
                {
                    caption.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // The caption template follows the same pattern as ItemContent: a new element
                    // per item with the item's DataContext.
                    if (owner.CaptionContent != null)
                    {
                        var captionPresenter = GetTemplateChild("CaptionDataTemplateContent") as ContentPresenter;
                        var cc = owner.CaptionContent.LoadContent() as FrameworkElement;
                        cc.DataContext = this.DataContext;
                        captionPresenter.Content = cc;
                    }

                    // The caption handlers are attached only for foreground items whose Caption
                    // part exists.
                    caption.MouseMove += new MouseEventHandler(caption_MouseMove);
                    caption.MouseLeftButtonDown += new MouseButtonEventHandler(caption_MouseLeftButtonDown);
                    caption.MouseLeftButtonUp += new MouseButtonEventHandler(caption_MouseLeftButtonUp);
                }
            }
            var deleteButton = GetTemplateChild("DeleteButton") as FrameworkElement;
            if (deleteButton != null)
            {
                if (!ShowDeleteButton)
                {
                    deleteButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (DeletButtonToolTip != null)
                    {
                        // Any exception from assigning the tooltip is swallowed, so the rest of
                        // the template setup still runs.
                        try
                        {
                            System.Windows.Controls.ToolTipService.SetToolTip(deleteButton, DeletButtonToolTip);
                        }
                        catch { }
                    }
                    deleteButton.MouseLeftButtonDown += new MouseButtonEventHandler(deleteButton_MouseLeftButtonDown);
                    deleteButton.MouseLeftButtonUp += new MouseButtonEventHandler(deleteButton_MouseLeftButtonUp);
                }
            }
            var border = GetTemplateChild("Border") as Shape;
            if (((border != null) && (BackgroundItem)))
            {
                border.Margin = new Thickness(0, 0, 0, 0);
            }
            var layoutRoot = GetTemplateChild("LayoutRoot") as FrameworkElement;
            if (layoutRoot != null)
            {
                // Background items get no LayoutRoot click handler, so
                // layoutRoot_MouseLeftButtonDown never runs for them.
                if (BackgroundItem)
                {
                    SetValue(System.Windows.Controls.Canvas.ZIndexProperty, -1);
                    this.Opacity = 0.5;
                }
                else
                {
                    layoutRoot.MouseLeftButtonDown += new MouseButtonEventHandler(layoutRoot_MouseLeftButtonDown);
                }
            }
            owner.StopUpdate();
        }
        // the event is fired when the user clicks on the recurrency symbol
        public event EventHandler<MouseButtonEventArgs> RecurrencyMouseUp;
        // Each Raise method copies the delegate to a local before the null check. If the last
        // handler is removed between the check and the call, the invocation still uses the copied
        // list.
        void RaiseRecurrencyMouseUpEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = RecurrencyMouseUp;
            if (h != null)
                h(this, e);
        }
        // Attached to whichever of the RecurrencyImage or RecurrencySymbol parts OnApplyTemplate
        // made visible.
        private void recSymbol_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (RecurrencyMouseUp != null)
            {
                RaiseRecurrencyMouseUpEvent(e);
            }
        }
        // the event is fired when the user holds down the mouse button on the recurrency symbol
        public event EventHandler<MouseButtonEventArgs> RecurrencyMouseDown;
        void RaiseRecurrencyMouseDownEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = RecurrencyMouseDown;
            if (h != null)
                h(this, e);
        }
        private void recSymbol_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (RecurrencyMouseDown != null)
                RaiseRecurrencyMouseDownEvent(e);
        }
        // the event is fired when the user leaves the editing area
        public event EventHandler<RoutedEventArgs> EditorLostFocus;
        void RaiseEditorLostFocusEvent(RoutedEventArgs e)
        {
            EventHandler<RoutedEventArgs> h = EditorLostFocus;
            if (h != null)
                h(this, e);
        }
        // Attached to the Editor part whatever its type, so the event fires even when the editor
        // field stayed null.
        private void editor_LostFocus(object sender, RoutedEventArgs e)
        {
            if (EditorLostFocus != null)
                RaiseEditorLostFocusEvent(e);
        }
        // the event is fired when the user holds down the mouse button on the resize top thumb
        public event EventHandler<MouseButtonEventArgs> ResizeTop;
        void RaiseResizeTopEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = ResizeTop;
            if (h != null)
                h(this, e);
        }
        // Attached only when the ResizeTop handle was made visible in OnApplyTemplate. The other
        // three resize handlers follow the same rule.
        private void sizeTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ResizeTop != null)
                RaiseResizeTopEvent(e);
        }
        // the event is fired when the user holds down the mouse button on the resize bottom thumb
        public event EventHandler<MouseButtonEventArgs> ResizeBottom;
        void RaiseResizeBottomEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = ResizeBottom;
            if (h != null)
                h(this, e);
        }
        private void sizeBottom_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ResizeBottom != null)
                RaiseResizeBottomEvent(e);
        }
        // the event is fired when the user holds down the mouse button on the resize left thumb
        public event EventHandler<MouseButtonEventArgs> ResizeLeft;
        void RaiseResizeLeftEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = ResizeLeft;
            if (h != null)
                h(this, e);
        }
        private void sizeLeft_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ResizeLeft != null)
                RaiseResizeLeftEvent(e);
        }
        // the event is fired when the user holds down the mouse button on the resize right thumb
        public event EventHandler<MouseButtonEventArgs> ResizeRight;
        void RaiseResizeRightEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = ResizeRight;
            if (h != null)
                h(this, e);
        }
        private void sizeRight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ResizeRight != null)
                RaiseResizeRightEvent(e);
        }
        // the event is fired when the user presses the mouse button on the item
        public event EventHandler<MouseButtonEventArgs> ItemMouseUp;
        void RaiseItemMouseUpEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = ItemMouseUp;
            if (h != null)
                h(this, e);
        }
        // Attached to the LayoutRoot part for foreground items. It fires on the left button press,
        // and ItemMouseUp subscribers are called from that press.
        private void layoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selection runs only when the owner's runtime type has one of the two fully qualified
            // names. Other IPlanner implementations get only the event.
            string tt = (this.owner.GetType()).ToString();
            if ((tt == "LannoVo.Planner") || (tt == "Telerik.Windows.Controls.RadPlanner"))
            {
                owner.BeginUpdate();
                GoToSelectedState(true);
                owner.StopUpdate();
            }
            if (ItemMouseUp != null)
            {
                RaiseItemMouseUpEvent(e);
            }
        }
        // the event is fired when the user releases the mouse button on the item caption area
        public event EventHandler<MouseButtonEventArgs> CaptionMouseUp;
        void RaiseCaptionMouseUpEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = CaptionMouseUp;
            if (h != null)
                h(this, e);
        }
        private void caption_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (CaptionMouseUp != null)
                RaiseCaptionMouseUpEvent(e);
        }
        // the event is fired when the user holds down the mouse button on the item caption area
        public event EventHandler<MouseButtonEventArgs> CaptionMouseDown;
        void RaiseCaptionMouseDownEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = CaptionMouseDown;
            if (h != null)
                h(this, e);
        }
        private void caption_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CaptionMouseDown != null)
                RaiseCaptionMouseDownEvent(e);
        }
        // the event is fired when the user moves the mouse over the item caption area
        public event EventHandler<MouseEventArgs> CaptionMouseMove;
        void RaiseCaptionMouseMoveEvent(MouseEventArgs e)
        {
            EventHandler<MouseEventArgs> h = CaptionMouseMove;
            if (h != null)
                h(this, e);
        }
        private void caption_MouseMove(object sender, MouseEventArgs e)
        {
            if (CaptionMouseMove != null)
                RaiseCaptionMouseMoveEvent(e);
        }
        // the event is fired when the user hold the mouse button down over the delete button area
        public event EventHandler<MouseButtonEventArgs> DeleteButtonMouseDown;
        void RaiseDeleteButtonMouseDownEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = DeleteButtonMouseDown;
            if (h != null)
                h(this, e);
        }
        private void deleteButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DeleteButtonMouseDown != null)
                RaiseDeleteButtonMouseDownEvent(e);
        }
        // the event is fired when the user releases the mouse button over the delete button area
        public event EventHandler<MouseButtonEventArgs> DeleteButtonMouseUp;
        void RaiseDeleteButtonMouseUpEvent(MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = DeleteButtonMouseUp;
            if (h != null)
                h(this, e);
        }
        private void deleteButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DeleteButtonMouseUp != null)
                RaiseDeleteButtonMouseUpEvent(e);
        }

        // Runs once from the parameterless constructor with no owner, and again from each owner
        // constructor. DefaultStyleKey makes the platform look up the default style for
        // PlannerItem. Background gets a new gradient brush on every call.
        private void CommonConstructor()
        {
            DefaultStyleKey = typeof(PlannerItem);
            CaptionBrush = defaultCaptionBrush;
            ShadowBrush = defaultShadowBrush;
            Background = GetDefaultBackground();
            Stroke = defaultStroke;
            StrokeThickness = strokeThickness;
        }
        // StartPoint (0,0) and EndPoint (0,1) are relative to the item, so the gradient runs top
        // to bottom, from white to the same light blue as editBackBrush.
        private LinearGradientBrush GetDefaultBackground()
        {
            LinearGradientBrush newBrush = new LinearGradientBrush();
            newBrush.StartPoint = new Point(0, 0);
            newBrush.EndPoint = new Point(0, 1);
            GradientStop newStop = new GradientStop();
            newStop.Color = Colors.White;
            newStop.Offset = 0;
            newBrush.GradientStops.Add(newStop);
            newStop = new GradientStop();
            newStop.Color = Color.FromArgb(255, 190, 216, 233);
            newStop.Offset = 1;
            newBrush.GradientStops.Add(newStop);
            return newBrush;
        }
        // Recomputes StartPos and EndPos from the times and owner.TimeStampToPos. Both are written
        // through their properties, so each write calls the owner's Refresh inside the BeginUpdate
        // and StopUpdate bracket. Requires an owner.
        public void Update()
        {
            owner.BeginUpdate();
            startOffset = 0;
            endOffset = 0;
            // The visible window starts as the owner's StartTime to EndTime and is then moved to
            // the day that ResPos stands for.
            DateTime ss = owner.StartTime;
            DateTime se = owner.EndTime;
            switch (owner.DayMapping)
            {
                case LannoVo.Planner.DayMapType.MultiDayResource:
                    // Under MultiDayResource, days cycle within each resource: with NumberOfDays
                    // 5, ResPos 7 is day 7 % 5 = 2 of resource 1, so the window moves two days.
                    ss = owner.StartTime.AddDays(ResPos % owner.NumberOfDays);
                    se = owner.EndTime.AddDays(ResPos % owner.NumberOfDays);
                    break;
                case LannoVo.Planner.DayMapType.MultiDay:
                    // Under MultiDay the window is shifted by ResPos whole days.
                    ss = owner.StartTime.AddDays(ResPos);
                    se = owner.EndTime.AddDays(ResPos);
                    break;
                case LannoVo.Planner.DayMapType.MultiResourceDay:
                    // Under MultiResourceDay each day holds Positions.Count columns, so the day is
                    // ResPos divided by that count.
                    ss = owner.StartTime.AddDays(ResPos / Math.Max(1, owner.Positions.Count));
                    se = owner.EndTime.AddDays(ResPos / Math.Max(1, owner.Positions.Count));
                    break;
            }
            // An item that starts before the window is pinned to position 0. The negated position
            // of its real start is kept in startOffset and read back through GetStartOffset.
            if (StartTime < ss)
            {
                StartPos = 0;
                startOffset = -owner.TimeStampToPos(StartTime, ResPos, false);
            }
            else
            {
                StartPos = owner.TimeStampToPos(StartTime, ResPos, false);;
            }

            // An end past the window is clamped to the window end, and the extra positions go into
            // endOffset. For example, if se maps to 20 and EndTime to 26, EndPos is 20 and
            // endOffset is 6.
            if (EndTime > se)
            {
                EndPos = owner.TimeStampToPos(se, ResPos, true);
                endOffset = (owner.TimeStampToPos(EndTime, ResPos, true) - EndPos);
            }
            else
            {
                EndPos = owner.TimeStampToPos(EndTime, ResPos, true); ;
            }
          
            owner.StopUpdate();
        }
        // Returns true when there is no owner. Otherwise ResPos must lie in the grid, Visible must
        // be true, and the layer mask must match. With 3 positions and 5 days under a
        // multi-day-resource mapping, ResPos 0 to 14 pass. With owner.Layer 6, item Layer 2 passes
        // (2 & 6 = 2) and item Layer 1 fails.
        public bool CanBeDisplayed()
        {
            if (owner != null)
            {
                int maxp = owner.Positions.Count;
                if ((owner.DayMapping == Planner.DayMapType.MultiDayResource) || (owner.DayMapping == Planner.DayMapType.MultiResourceDay))
                {
                    maxp = owner.Positions.Count * owner.NumberOfDays;
                }
                return ((ResPos >= 0) && (ResPos < maxp) && (visible) && ((owner.Layer == 0) || ((Layer & (long)owner.Layer) > 0)));
            }
            return true;
        }
        // Set by the owner constructors and SetOwner. Most methods below dereference it without a
        // null check.
        IPlanner owner = null;
        // These getters look the part up on each call. They return null before the template is
        // applied or when the part is missing or of another type.
        public ContentPresenter GetEditTemplate()
        {
            ContentPresenter el = null;
            el = GetTemplateChild("ItemDataTemplateContent") as System.Windows.Controls.ContentPresenter;
            return el;
        }
        public TextBox GetEditor()
        {
            TextBox ed = null;
            ed = GetTemplateChild("Editor") as System.Windows.Controls.TextBox;
            return ed;
        }
        public TextBlock GetNotesText()
        {
            TextBlock ed = null;

            ed = GetTemplateChild("NotesText") as System.Windows.Controls.TextBlock;
            return ed;
        }
        public TextBlock GetCaptionText()
        {
            TextBlock ed = null;

            ed = GetTemplateChild("Text") as System.Windows.Controls.TextBlock;
            return ed;
        }
        // For a multi-part item only this item changes: its handles are shown again, Selected is
        // cleared, and it goes to NormalItem. Other items keep their state.
        public void GotoNormalState(bool useTransitions, bool isMultiPartItem)
        {
            if (isMultiPartItem)
            {
                EnableSizing();
                Selected = false;
                VisualStateManager.GoToState(this, "NormalItem", useTransitions);
            }
            else
            {
                GotoNormalState(useTransitions);
            }
        }
        // Returns every other item to the normal state and clears its Selected flag, leaving this
        // item as it is. EnableSizing acts on this item's handles on every pass, not on the other
        // items.
        public void GotoNormalState(bool useTransitions)
        {
            for (int i = 0; i < owner.Items.Count; i++)
            {
                bool ss = true;
                if (owner.Items[i] != this)
                {
                    ss = true;
                }
                else
                {
                    ss = false;
                }
                if (ss)
                {
                    EnableSizing();
                    // Each Selected = false runs the owner's Refresh through the property setter.
                    owner.Items[i].Selected = false;
                    VisualStateManager.GoToState(owner.Items[i], "NormalItem", useTransitions);
                }

            }
        }
        // Shows the resize handles that DisableSizing hid, under the same rules as OnApplyTemplate.
        // It never hides a handle.
        private void EnableSizing()
        {
            FrameworkElement resizeLeft = GetTemplateChild("ResizeLeft") as FrameworkElement;
            FrameworkElement resizeRight = GetTemplateChild("ResizeRight") as FrameworkElement;
            FrameworkElement resizeBottom = GetTemplateChild("ResizeBottom") as FrameworkElement;
            FrameworkElement resizeTop = GetTemplateChild("ResizeTop") as FrameworkElement;
            if (!BackgroundItem && !InHeader && !FixedDuration)
            {
                if (owner.Mode == Planner.SelectionMode.Vertical)
                {
                    if (!FixedStartTime && (resizeLeft != null))
                    {
                        resizeLeft.Visibility = Visibility.Visible;
                    }
                    if (!FixedEndTime && (resizeRight != null))
                    {
                        resizeRight.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (!FixedEndTime && (resizeBottom != null))
                    {
                        resizeBottom.Visibility = Visibility.Visible;
                    }
                    if (!FixedStartTime && (resizeTop != null))
                    {
                        resizeTop.Visibility = Visibility.Visible;
                    }
                }
            }

        }
        // Background items are ignored. The handles stay collapsed while editing, and EnableSizing
        // in the normal or selected methods shows them again.
        public void GoToEditState(bool useTransitions)
        {
            if (!BackgroundItem)
            {
                DisableSizing();
                VisualStateManager.GoToState(this, "EditingItem", useTransitions);
            }
        }
        // Collapses all four handles whatever the Fixed flags. It detaches no handlers, so showing
        // a handle again makes it active again.
        private void DisableSizing()
        {
            FrameworkElement resizeLeft = GetTemplateChild("ResizeLeft") as FrameworkElement;
            FrameworkElement resizeRight = GetTemplateChild("ResizeRight") as FrameworkElement;
            FrameworkElement resizeBottom = GetTemplateChild("ResizeBottom") as FrameworkElement;
            FrameworkElement resizeTop = GetTemplateChild("ResizeTop") as FrameworkElement;
            if (resizeLeft != null)
            {
                resizeLeft.Visibility = Visibility.Collapsed;
            }
            if (resizeRight != null)
            {
                resizeRight.Visibility = Visibility.Collapsed;
            }
            if (resizeBottom != null)
            {
                resizeBottom.Visibility = Visibility.Collapsed;
            }

            if (resizeTop != null)
            {
                resizeTop.Visibility = Visibility.Collapsed;
            }

        }
        // For a multi-part item only this item is selected and no other item is cleared, so
        // several parts can be selected together.
        public void GoToSelectedState(bool useTransitions, bool IsMultiPartItem)
        {
            if (IsMultiPartItem)
            {
                EnableSizing();

                this.owner.BeginUpdate();
                Selected = true;
                this.owner.StopUpdate();
                VisualStateManager.GoToState(this, "SelectedItem", useTransitions);
                return;
            }
            else
                GoToSelectedState(useTransitions);
        }
        // Background items are ignored. Other items are deselected unless the owner reports Ctrl
        // held and MultiSelect is on. With MultiSelect off, a Ctrl-click still clears the others.
        public void GoToSelectedState(bool useTransitions)
        {
            if (!BackgroundItem)
            {
                EnableSizing();
                if (!owner.CtrlKeyDown || !owner.MultiSelect)
                {
                    GotoNormalState(useTransitions);
                }
                this.owner.BeginUpdate();
                Selected = true;
                this.owner.EndUpdate();
                VisualStateManager.GoToState(this, "SelectedItem", useTransitions);
            }
        }
        #endregion
    }
}
