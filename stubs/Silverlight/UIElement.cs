// Stand-in for the Silverlight runtime: UIElement and FrameworkElement. Element trees (Parent, children, FindName),
// stored sizes, events that reach their handlers (with Raise* methods the host or a test calls), a plain position
// computation for hit tests. No drawing, no layout engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public abstract class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register("RenderTransform", typeof(Transform), typeof(UIElement), null);
        public static readonly DependencyProperty ClipProperty = DependencyProperty.Register("Clip", typeof(Geometry), typeof(UIElement), null);

        internal UIElement parent;
        internal bool isLoaded;
        static UIElement captured;

        public Visibility Visibility { get { return (Visibility)GetValue(VisibilityProperty); } set { SetValue(VisibilityProperty, value); } }
        public double Opacity { get { return (double)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
        public Transform RenderTransform { get { return (Transform)GetValue(RenderTransformProperty); } set { SetValue(RenderTransformProperty, value); } }
        public Geometry Clip { get { return (Geometry)GetValue(ClipProperty); } set { SetValue(ClipProperty, value); } }



        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        /// <summary>
        /// Capture always succeeds here and takes over from any element that held it; no
        /// capture-lost notice goes to that element. Silverlight's CaptureMouse can return false,
        /// for example while another element holds the capture.
        /// </summary>
        public bool CaptureMouse() { captured = this; return true; }
        public void ReleaseMouseCapture()
        {
            if (captured == this) captured = null;
        }


        public GeneralTransform TransformToVisual(UIElement visual)
        {
            // Only summed offsets from this stub count: Margin, Canvas, Grid and StackPanel
            // placement and a TranslateTransform. The result is a pure translation. Silverlight's
            // TransformToVisual takes scale, rotation and real layout into account. A null visual
            // measures from the origin of the root.
            Point me = AbsolutePosition(this), other = visual == null ? new Point() : AbsolutePosition(visual);
            return new TranslateTransform { X = me.X - other.X, Y = me.Y - other.Y };
        }

        // ---- tree ----

        /// <summary>The children this element holds in its tree (panel children, content, border child, built template).</summary>
        internal virtual IEnumerable<UIElement> TreeChildren { get { yield break; } }

        internal void AttachChild(UIElement child)
        {
            Dispatcher.Touch();
            if (child == null) return;
            if (child.parent != null && child.parent != this && child.parent is Panel && ((Panel)child.parent).Children.Contains(child))
                throw new InvalidOperationException("Element is already the child of another element.");
            child.parent = this;
            FrameworkElement.RefreshBindings(child);
            if (isLoaded)
                Dispatcher.Current.BeginInvoke(() => { if (child.parent == this && isLoaded) RaiseLoadedTree(child); });
        }

        internal void DetachChild(UIElement child)
        {
            if (child == null || child.parent != this) return;
            child.parent = null;
            MarkUnloaded(child);
        }

        static void MarkUnloaded(UIElement e)
        {
            // Removal only clears the loaded flag through the subtree, so a later attach raises
            // Loaded again. No Unloaded event is raised here, unlike Silverlight, which raises
            // Unloaded on removed elements.
            e.isLoaded = false;
            foreach (var c in e.TreeChildren.ToList()) MarkUnloaded(c);
        }

        /// <summary>Loaded, children first, for every element of the subtree not yet loaded (templates are built on the way).</summary>
        internal static void RaiseLoadedTree(UIElement e)
        {
            var c = e as Control;
            if (c != null) c.ApplyTemplate();
            foreach (var child in e.TreeChildren.ToList()) RaiseLoadedTree(child);
            if (!e.isLoaded)
            {
                e.isLoaded = true;
                var fe = e as FrameworkElement;
                if (fe != null) fe.OnLoaded();
            }
        }

        // ---- positions (no layout engine: Canvas offsets, margins, Grid cells and StackPanel order) ----

        internal static Point AbsolutePosition(UIElement e)
        {
            double x = 0, y = 0;
            for (UIElement u = e; u != null; u = u.parent)
            {
                Point p = u.OffsetInParent();
                x += p.X; y += p.Y;
            }
            return new Point(x, y);
        }

        internal Point OffsetInParent()
        {
            double x = 0, y = 0;
            var fe = this as FrameworkElement;
            if (fe != null) { x += fe.Margin.Left; y += fe.Margin.Top; }
            if (parent is Canvas) { x += Canvas.GetLeft(this); y += Canvas.GetTop(this); }
            else if (parent is Grid) { Point p = ((Grid)parent).CellOffset(this); x += p.X; y += p.Y; }
            else if (parent is StackPanel) { Point p = ((StackPanel)parent).ChildOffset(this); x += p.X; y += p.Y; }
            var tt = RenderTransform as TranslateTransform;
            if (tt != null) { x += tt.X; y += tt.Y; }
            return new Point(x, y);
        }

        internal Rect Bounds()
        {
            Point p = AbsolutePosition(this);
            var fe = this as FrameworkElement;
            return fe == null ? new Rect(p.X, p.Y, 0, 0) : new Rect(p.X, p.Y, fe.ActualWidth, fe.ActualHeight);
        }

        // ---- events: the host or a test raises them; routed ones bubble up the tree until handled ----

        internal virtual void OnMouseLeftButtonDownInternal(MouseButtonEventArgs e) { }
        internal virtual void OnMouseLeftButtonUpInternal(MouseButtonEventArgs e) { }
        internal virtual void OnMouseMoveInternal(MouseEventArgs e) { }
        internal virtual void OnKeyDownInternal(KeyEventArgs e) { }
        internal virtual void OnKeyUpInternal(KeyEventArgs e) { }
        internal virtual void OnGotFocusInternal(RoutedEventArgs e) { }
        internal virtual void OnLostFocusInternal(RoutedEventArgs e) { }

        /// <summary>Raises MouseLeftButtonDown at a point given in host (root) coordinates; it goes to the element that captured the mouse, if any, and bubbles up.</summary>
        public void RaiseMouseLeftButtonDown(Point hostPoint) { Bubble(new MouseButtonEventArgs(hostPoint), (u, e) => { u.OnMouseLeftButtonDownInternal(e); Fire(u.MouseLeftButtonDown, u, e); }); }
        public void RaiseMouseLeftButtonUp(Point hostPoint) { Bubble(new MouseButtonEventArgs(hostPoint), (u, e) => { u.OnMouseLeftButtonUpInternal(e); Fire(u.MouseLeftButtonUp, u, e); }); }
        public void RaiseMouseMove(Point hostPoint) { Bubble(new MouseEventArgs(hostPoint), (u, e) => { u.OnMouseMoveInternal(e); Fire(u.MouseMove, u, e); }); }
        /// <summary>MouseEnter and MouseLeave reach this element only (they do not bubble).</summary>
        public void RaiseMouseEnter(Point hostPoint) { var e = new MouseEventArgs(hostPoint) { OriginalSource = this }; Fire(MouseEnter, this, e); }
        public void RaiseMouseLeave(Point hostPoint) { var e = new MouseEventArgs(hostPoint) { OriginalSource = this }; Fire(MouseLeave, this, e); }
        /// <summary>Raises KeyDown on this element, bubbling up until handled.</summary>
        public void RaiseKeyDown(Key key) { Bubble(new KeyEventArgs(key), (u, e) => { u.OnKeyDownInternal(e); Fire(u.KeyDown, u, e); }); }
        public void RaiseKeyUp(Key key) { Bubble(new KeyEventArgs(key), (u, e) => { u.OnKeyUpInternal(e); Fire(u.KeyUp, u, e); }); }

        internal void RaiseGotFocus() { Bubble(new RoutedEventArgs(), (u, e) => { u.OnGotFocusInternal(e); var h = u.GotFocus; if (h != null) h(u, e); }); }
        internal void RaiseLostFocus() { Bubble(new RoutedEventArgs(), (u, e) => { u.OnLostFocusInternal(e); var h = u.LostFocus; if (h != null) h(u, e); }); }

        static void Fire(MouseButtonEventHandler h, UIElement sender, MouseButtonEventArgs e) { if (h != null) h(sender, e); }
        static void Fire(MouseEventHandler h, UIElement sender, MouseEventArgs e) { if (h != null) h(sender, e); }
        static void Fire(KeyEventHandler h, UIElement sender, KeyEventArgs e) { if (h != null) h(sender, e); }

        void Bubble<T>(T e, Action<UIElement, T> raise) where T : RoutedEventArgs
        {
            // The route starts at this element, or at the captured element for mouse events. The
            // host point never chooses the source: no hit test runs, unlike Silverlight, which
            // routes input to the element under the pointer.
            UIElement source = this;
            if (e is MouseEventArgs && captured != null) source = captured;
            e.OriginalSource = source;
            for (UIElement u = source; u != null; u = u.parent)
            {
                raise(u, e);
                var handled = e as IHandled;
                if (handled != null && handled.Handled) break;
            }
        }
    }

    internal interface IHandled { bool Handled { get; } }

    public abstract partial class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty ActualWidthProperty = DependencyProperty.Register("ActualWidth", typeof(double), typeof(FrameworkElement), null);
        public static readonly DependencyProperty ActualHeightProperty = DependencyProperty.Register("ActualHeight", typeof(double), typeof(FrameworkElement), null);
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null);
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(""));
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), new PropertyMetadata(OnStyleChanged));
        public static readonly DependencyProperty CursorProperty = DependencyProperty.Register("Cursor", typeof(Cursor), typeof(FrameworkElement), null);

        ResourceDictionary resources;
        bool sizeChangedQueued;
        Size lastSize;
        internal Size? hostSize;
        /// <summary>Names registered by XAML in this element's name scope (page root or template root).</summary>
        internal Dictionary<string, object> nameScope;
        internal DependencyObject templatedParent;

        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double Height { get { return (double)GetValue(HeightProperty); } set { SetValue(HeightProperty, value); } }
        public Thickness Margin { get { return (Thickness)GetValue(MarginProperty); } set { SetValue(MarginProperty, value); } }
        public HorizontalAlignment HorizontalAlignment { get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); } set { SetValue(HorizontalAlignmentProperty, value); } }
        public VerticalAlignment VerticalAlignment { get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); } set { SetValue(VerticalAlignmentProperty, value); } }
        public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }
        public Style Style { get { return (Style)GetValue(StyleProperty); } set { SetValue(StyleProperty, value); } }
        public Cursor Cursor { get { return (Cursor)GetValue(CursorProperty); } set { SetValue(CursorProperty, value); } }

        /// <summary>DataContext is inherited from the parent when not set here.</summary>
        public object DataContext
        {
            get
            {
                for (UIElement u = this; u != null; u = u.parent)
                {
                    var fe = u as FrameworkElement;
                    if (fe != null && fe.HasLocalValue(DataContextProperty)) return fe.GetValue(DataContextProperty);
                }
                return null;
            }
            set { SetValue(DataContextProperty, value); }
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        public DependencyObject Parent { get { return parent; } }

        /// <summary>The set size: Width when set, else the size the host gave the root, else the parent's when stretched
        /// (Grid cell, Border, content, a StackPanel's cross axis), else the natural size of the content.</summary>
        public double ActualWidth { get { return Actual(true); } }
        public double ActualHeight { get { return Actual(false); } }

        double Actual(bool horizontal)
        {
            // Silverlight's ActualWidth and ActualHeight stay 0 until a layout pass has run. Here
            // they are computed on every read from Width, the host size, a stretched parent or the
            // content estimate. As a result, they are nonzero even before Loaded and outside any
            // tree.
            double v = horizontal ? Width : Height;
            if (double.IsNaN(v))
            {
                if (hostSize.HasValue) v = horizontal ? hostSize.Value.Width : hostSize.Value.Height;
                else if (Stretched(horizontal)) v = StretchedFromParent(horizontal);
                else v = Natural(horizontal);
            }
            return v;
        }

        bool Stretched(bool horizontal)
        {
            var p = parent as FrameworkElement;
            if (p == null || p is Canvas) return false;
            var sp = p as StackPanel;
            if (sp != null && (sp.Orientation == Orientation.Horizontal) == horizontal) return false;
            return horizontal ? HorizontalAlignment == HorizontalAlignment.Stretch : VerticalAlignment == VerticalAlignment.Stretch;
        }

        double StretchedFromParent(bool horizontal)
        {
            var p = (FrameworkElement)parent;
            double size = horizontal ? p.ActualWidth : p.ActualHeight;
            var g = p as Grid;
            if (g != null) size = g.CellSize(this, horizontal, size);
            double m = horizontal ? Margin.Left + Margin.Right : Margin.Top + Margin.Bottom;
            return Math.Max(0, size - m);
        }

        /// <summary>The size asked for without stretching: Width when set, else the natural size (margins included).</summary>
        internal double Desired(bool horizontal)
        {
            if (Visibility != Visibility.Visible) return 0;
            double v = horizontal ? Width : Height;
            if (double.IsNaN(v)) v = Natural(horizontal);
            return v + (horizontal ? Margin.Left + Margin.Right : Margin.Top + Margin.Bottom);
        }

        /// <summary>No layout engine: children's desired sizes (largest, or summed along a StackPanel), text as about 0.6 em a character.</summary>
        internal virtual double Natural(bool horizontal)
        {
            var kids = TreeChildren.OfType<FrameworkElement>().ToList();
            return kids.Count == 0 ? 0 : kids.Max(k => k.Desired(horizontal));
        }

        internal static double TextSize(string text, double fontSize, bool horizontal)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            var lines = text.Split('\n');
            return horizontal ? Math.Ceiling(lines.Max(l => l.Length) * fontSize * 0.6) : Math.Ceiling(lines.Length * fontSize * 1.3);
        }

        public event RoutedEventHandler Loaded;
        public event SizeChangedEventHandler SizeChanged;

        /// <summary>Loaded, then (as after the first layout pass) a queued SizeChanged.</summary>
        internal void OnLoaded()
        {
            var h = Loaded;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
            QueueSizeChanged();
        }

        /// <summary>The plug-in's part: the root visual is loaded (the whole tree gets Loaded, children first).</summary>
        public void RaiseLoaded() { RaiseLoadedTree(this); }

        /// <summary>The plug-in's part: the host gives the root its size; SizeChanged follows when it differs.</summary>
        public void SetHostSize(double width, double height)
        {
            hostSize = new Size(width, height);
            QueueSizeChanged();
        }

        internal override void OnPropertyChangedInternal(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == WidthProperty || e.Property == HeightProperty) QueueSizeChanged();
            if (e.Property == DataContextProperty) RefreshBindings(this);
        }

        /// <summary>Only elements in the live (loaded) tree get SizeChanged, from the queue, when their size differs.</summary>
        void QueueSizeChanged()
        {
            if (sizeChangedQueued || !isLoaded) return;
            sizeChangedQueued = true;
            Dispatcher.Current.BeginInvoke(() =>
            {
                sizeChangedQueued = false;
                var now = new Size(ActualWidth, ActualHeight);
                if (now.Width == lastSize.Width && now.Height == lastSize.Height) return;
                var old = lastSize;
                lastSize = now;
                var h = SizeChanged;
                if (h != null) h(this, new SizeChangedEventArgs(old, now) { OriginalSource = this });
            });
        }

        public object FindName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            UIElement top = this;
            for (UIElement u = this; u != null; u = u.parent)
            {
                var fe = u as FrameworkElement;
                object found;
                if (fe != null && fe.nameScope != null && fe.nameScope.TryGetValue(name, out found)) return found;
                top = u;
            }
            return FindInTree(top, name);
        }

        static object FindInTree(UIElement e, string name)
        {
            var fe = e as FrameworkElement;
            if (fe != null && fe.Name == name) return fe;
            foreach (var c in e.LogicalChildren())
            {
                var r = FindInTree(c, name);
                if (r != null) return r;
            }
            return null;
        }

        public virtual void OnApplyTemplate() { }

        static void OnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.ClearStyleValues();
            var s = e.NewValue as Style;
            if (s != null) s.ApplyTo(d);
        }
    }

    internal static class TreeExtensions
    {
        /// <summary>Tree children without the parts built from a control template (FindName does not look into templates).</summary>
        internal static IEnumerable<UIElement> LogicalChildren(this UIElement e)
        {
            var c = e as Control;
            return c == null ? e.TreeChildren : e.TreeChildren.Where(x => x != c.templateRoot);
        }
    }
}
