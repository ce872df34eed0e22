// Stand-in for the Silverlight runtime: Control (default style from the assembly's Themes/generic.xaml, template
// built on ApplyTemplate, GetTemplateChild), content controls, text, buttons, lists, calendar, image, tool tips.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public abstract class Control : FrameworkElement
    {
        public static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), new PropertyMetadata(OnTemplateChanged));
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Control), null);
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Control), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(Control), new PropertyMetadata(11.0));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(Control), new PropertyMetadata(new FontFamily("Portable User Interface")));
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(Control), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty FontStretchProperty = DependencyProperty.Register("FontStretch", typeof(FontStretch), typeof(Control), new PropertyMetadata(FontStretches.Normal));
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(Control), null);
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));
        public static readonly DependencyProperty IsTabStopProperty = DependencyProperty.Register("IsTabStop", typeof(bool), typeof(Control), new PropertyMetadata(true));

        internal UIElement templateRoot;
        bool defaultStyleApplied;

        public ControlTemplate Template { get { return (ControlTemplate)GetValue(TemplateProperty); } set { SetValue(TemplateProperty, value); } }
        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public Brush BorderBrush { get { return (Brush)GetValue(BorderBrushProperty); } set { SetValue(BorderBrushProperty, value); } }
        public Thickness BorderThickness { get { return (Thickness)GetValue(BorderThicknessProperty); } set { SetValue(BorderThicknessProperty, value); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public FontStretch FontStretch { get { return (FontStretch)GetValue(FontStretchProperty); } set { SetValue(FontStretchProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        public bool IsTabStop { get { return (bool)GetValue(IsTabStopProperty); } set { SetValue(IsTabStopProperty, value); } }

        /// <summary>A new template replaces the built one; a control in the live tree builds it from the queue (as at the next layout pass).</summary>
        static void OnTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (Control)d;
            if (c.templateRoot == null) return;
            c.DetachChild(c.templateRoot);
            c.templateRoot = null;
            if (c.isLoaded) c.Dispatcher.BeginInvoke(() => { if (c.templateRoot == null && c.ApplyTemplate()) RaiseLoadedTree(c); });
        }

        protected object DefaultStyleKey { get; set; }

        internal override IEnumerable<UIElement> TreeChildren { get { if (templateRoot != null) yield return templateRoot; } }

        /// <summary>Finds the default Style (by DefaultStyleKey in the key type's assembly Themes/generic.xaml) and builds the template once.</summary>
        public bool ApplyTemplate()
        {
            if (!defaultStyleApplied)
            {
                defaultStyleApplied = true;
                var key = DefaultStyleKey as Type;
                if (key != null)
                {
                    var style = XamlLoader.FindDefaultStyle(key);
                    if (style != null) style.ApplyTo(this);
                }
            }
            if (templateRoot != null || Template == null) return false;
            var root = Template.Build(this);
            if (root == null) return false;
            templateRoot = root;
            AttachChild(root);
            OnApplyTemplate();
            return true;
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            var fe = templateRoot as FrameworkElement;
            object found = null;
            if (fe != null && fe.nameScope != null) fe.nameScope.TryGetValue(childName, out found);
            return found as DependencyObject;
        }

        public bool Focus()
        {
            // Only IsEnabled and IsTabStop are checked; Silverlight also refuses focus to a
            // control that is not in the live tree or not visible.
            if (!IsEnabled || !IsTabStop) return false;
            FocusManager.SetFocus(this);
            return true;
        }

        protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e) { }
        protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e) { }
        protected virtual void OnMouseMove(MouseEventArgs e) { }
        protected virtual void OnKeyDown(KeyEventArgs e) { }
        protected virtual void OnKeyUp(KeyEventArgs e) { }
        protected virtual void OnGotFocus(RoutedEventArgs e) { }
        protected virtual void OnLostFocus(RoutedEventArgs e) { }
        internal override void OnMouseLeftButtonDownInternal(MouseButtonEventArgs e) { OnMouseLeftButtonDown(e); }
        internal override void OnMouseLeftButtonUpInternal(MouseButtonEventArgs e) { OnMouseLeftButtonUp(e); }
        internal override void OnMouseMoveInternal(MouseEventArgs e) { OnMouseMove(e); }
        internal override void OnKeyDownInternal(KeyEventArgs e) { OnKeyDown(e); }
        internal override void OnKeyUpInternal(KeyEventArgs e) { OnKeyUp(e); }
        internal override void OnGotFocusInternal(RoutedEventArgs e) { OnGotFocus(e); }
        internal override void OnLostFocusInternal(RoutedEventArgs e) { OnLostFocus(e); }
    }

    [ContentProperty("VisualTree")]
    public sealed class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
        internal UIElement Build(Control templatedParent) { return content == null ? null : content.Build(templatedParent) as UIElement; }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(OnContentPropertyChanged));
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentControl), null);
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }

        static void OnContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (ContentControl)d;
            c.DetachChild(e.OldValue as UIElement);
            c.AttachChild(e.NewValue as UIElement);
            c.OnContentChanged(e.OldValue, e.NewValue);
        }

        protected virtual void OnContentChanged(object oldContent, object newContent) { }

        internal override double Natural(bool horizontal)
        {
            if (Content == null || Content is UIElement) return base.Natural(horizontal);
            double pad = horizontal ? Padding.Left + Padding.Right + 8 : Padding.Top + Padding.Bottom + 6;
            return Math.Max(base.Natural(horizontal), TextSize(Content.ToString(), FontSize, horizontal) + pad + (horizontal && this is ToggleButton ? 18 : 0));
        }

        internal override IEnumerable<UIElement> TreeChildren
        {
            get
            {
                foreach (var t in base.TreeChildren) yield return t;
                var u = Content as UIElement;
                if (u != null) yield return u;
            }
        }
    }

    [ContentProperty("Content")]
    public class ContentPresenter : FrameworkElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter), new PropertyMetadata(OnContentPropertyChanged));
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentPresenter), null);
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }

        static void OnContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (ContentPresenter)d;
            c.DetachChild(e.OldValue as UIElement);
            c.AttachChild(e.NewValue as UIElement);
        }

        /// <summary>
        /// Only UIElement content is attached and ContentTemplate is never used, whereas
        /// Silverlight's ContentPresenter builds the ContentTemplate for other content, or a
        /// TextBlock that shows its text.
        /// </summary>
        internal override IEnumerable<UIElement> TreeChildren { get { var u = Content as UIElement; if (u != null) yield return u; } }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), new PropertyMetadata(OnContentPropertyChanged));
        public UIElement Content { get { return (UIElement)GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        static void OnContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (UserControl)d;
            c.DetachChild(e.OldValue as UIElement);
            c.AttachChild(e.NewValue as UIElement);
        }

        internal override IEnumerable<UIElement> TreeChildren { get { var u = Content; if (u != null) yield return u; } }
    }

    [ContentProperty("Text")]
    public sealed class TextBlock : FrameworkElement
    {
        internal override double Natural(bool horizontal) { return TextSize(Text, FontSize, horizontal) + (horizontal ? Padding.Left + Padding.Right : Padding.Top + Padding.Bottom); }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(TextBlock), new PropertyMetadata(11.0));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(TextBlock), new PropertyMetadata(new FontFamily("Portable User Interface")));
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TextBlock), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextBlock), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBlock), new PropertyMetadata(TextWrapping.NoWrap));
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TextBlock), new PropertyMetadata(TextAlignment.Left));
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(TextBlock), null);

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value ?? ""); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
    }

    public class TextChangedEventArgs : RoutedEventArgs { }
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata("", OnTextPropertyChanged));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBox), new PropertyMetadata(TextWrapping.NoWrap));
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TextBox), new PropertyMetadata(TextAlignment.Left));
        public static readonly DependencyProperty AcceptsReturnProperty = DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(TextBox), null);
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TextBox), null);

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value ?? ""); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
        public bool AcceptsReturn { get { return (bool)GetValue(AcceptsReturnProperty); } set { SetValue(AcceptsReturnProperty, value); } }
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }

        public event TextChangedEventHandler TextChanged;

        internal override double Natural(bool horizontal) { return Math.Max(horizontal ? 20 : 22, TextSize(Text, FontSize, horizontal) + 8); }

        static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var h = ((TextBox)d).TextChanged;
            if (h != null) h(d, new TextChangedEventArgs { OriginalSource = d });
        }
    }

    public sealed class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), null);
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register("Stretch", typeof(Stretch), typeof(Image), new PropertyMetadata(Stretch.Uniform));
        public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public Stretch Stretch { get { return (Stretch)GetValue(StretchProperty); } set { SetValue(StretchProperty, value); } }
    }

    public class Button : ButtonBase { }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }
        public string TargetName { get; set; }
        protected override void OnClick()
        {
            base.OnClick();
            if (NavigateUri != null) System.Windows.Browser.HtmlPage.Window.Navigate(NavigateUri, TargetName);
        }
    }

    public class CheckBox : ToggleButton { }

    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        protected override void OnToggle()
        {
            if (IsChecked == true) return;
            IsChecked = true;
            UIElement top = this;
            while (top.parent != null && (GroupName != null || top == this)) top = top.parent;
            foreach (var other in Descendants(top).OfType<RadioButton>())
                if (other != this && other.GroupName == GroupName && (GroupName != null || other.parent == parent) && other.IsChecked == true)
                    other.IsChecked = false;
        }

        static IEnumerable<UIElement> Descendants(UIElement e)
        {
            yield return e;
            foreach (var c in e.TreeChildren)
                foreach (var d in Descendants(c)) yield return d;
        }
    }

    public class ItemCollection : ObservableCollection<object> { }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), null);
        readonly ItemCollection items = new ItemCollection();
        public ItemCollection Items { get { return items; } }
        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        /// <summary>
        /// When ItemsSource is set, Items is silently ignored, whereas Silverlight throws
        /// InvalidOperationException if ItemsSource is set while Items still holds entries.
        /// </summary>
        internal IList<object> EffectiveItems { get { return ItemsSource != null ? ItemsSource.Cast<object>().ToList() : (IList<object>)items; } }
    }

    public class ComboBoxItem : ContentControl
    {
        public bool IsSelected { get; set; }
    }

    public class ComboBox : Selector { }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems) { RemovedItems = removedItems; AddedItems = addedItems; }
        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Calendar : Control
    {
        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(Calendar), new PropertyMetadata(OnSelectedDatePropertyChanged));
        public static readonly DependencyProperty DisplayDateProperty = DependencyProperty.Register("DisplayDate", typeof(DateTime), typeof(Calendar), new PropertyMetadata(DateTime.Today));
        public DateTime? SelectedDate { get { return (DateTime?)GetValue(SelectedDateProperty); } set { SetValue(SelectedDateProperty, value); } }
        public DateTime DisplayDate { get { return (DateTime)GetValue(DisplayDateProperty); } set { SetValue(DisplayDateProperty, value); } }
        public event EventHandler<SelectionChangedEventArgs> SelectedDatesChanged;

        static void OnSelectedDatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var h = ((Calendar)d).SelectedDatesChanged;
            if (h != null) h(d, new SelectionChangedEventArgs(e.OldValue == null ? new object[0] : new[] { e.OldValue }, e.NewValue == null ? new object[0] : new[] { e.NewValue }) { OriginalSource = d });
        }
    }

    public class DatePicker : Control
    {
        /// <summary>
        /// The date is only held: there is no change callback and no SelectedDateChanged event,
        /// unlike Silverlight's DatePicker.
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(DatePicker), null);
        public DateTime? SelectedDate { get { return (DateTime?)GetValue(SelectedDateProperty); } set { SetValue(SelectedDateProperty, value); } }
    }

    public static class ToolTipService
    {
        /// <summary>
        /// The tool tip is only stored; Silverlight shows it in a popup when the pointer rests on
        /// the element.
        /// </summary>
        public static readonly DependencyProperty ToolTipProperty = DependencyProperty.RegisterAttached("ToolTip", typeof(object), typeof(ToolTipService), null);
        public static object GetToolTip(DependencyObject element) { return element.GetValue(ToolTipProperty); }
        public static void SetToolTip(DependencyObject element, object value) { element.SetValue(ToolTipProperty, value); }
    }
}
