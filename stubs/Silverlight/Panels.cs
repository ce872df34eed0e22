// Stand-in for the Silverlight runtime: panels (Panel, Canvas, Grid, StackPanel) and Border. Children set their
// Parent; Canvas and Grid attached values are stored; positions come from a plain computation, not a layout engine.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement owner;
        internal UIElementCollection(UIElement owner) { this.owner = owner; }
        protected override void InsertItem(int index, UIElement item)
        {
            if (item == null) throw new ArgumentNullException("value");
            owner.AttachChild(item);
            base.InsertItem(index, item);
        }
        protected override void SetItem(int index, UIElement item)
        {
            owner.DetachChild(this[index]);
            owner.AttachChild(item);
            base.SetItem(index, item);
        }
        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            owner.DetachChild(item);
        }
        protected override void ClearItems()
        {
            var old = this.ToList();
            base.ClearItems();
            foreach (var e in old) owner.DetachChild(e);
        }
    }

    [ContentProperty("Children")]
    public abstract class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Panel), null);
        UIElementCollection children;
        public UIElementCollection Children { get { return children ?? (children = new UIElementCollection(this)); } }
        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        internal override IEnumerable<UIElement> TreeChildren { get { return children == null ? Enumerable.Empty<UIElement>() : children; } }
    }

    public class Canvas : Panel
    {
        internal override double Natural(bool horizontal) { return 0; }

        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), new PropertyMetadata(0));

        public static double GetLeft(UIElement element) { return (double)element.GetValue(LeftProperty); }
        public static void SetLeft(UIElement element, double length) { element.SetValue(LeftProperty, length); }
        public static double GetTop(UIElement element) { return (double)element.GetValue(TopProperty); }
        public static void SetTop(UIElement element, double length) { element.SetValue(TopProperty, length); }
        public static int GetZIndex(UIElement element) { return (int)element.GetValue(ZIndexProperty); }
        public static void SetZIndex(UIElement element, int value) { element.SetValue(ZIndexProperty, value); }
    }

    public class StackPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(StackPanel), null);
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }

        internal override double Natural(bool horizontal)
        {
            var kids = Children.OfType<FrameworkElement>().Select(k => k.Desired(horizontal)).DefaultIfEmpty(0);
            return (Orientation == Orientation.Horizontal) == horizontal ? kids.Sum() : kids.Max();
        }

        internal Point ChildOffset(UIElement child)
        {
            double along = 0;
            foreach (var c in Children)
            {
                if (c == child) break;
                if (c.Visibility != Visibility.Visible) continue;
                var fe = c as FrameworkElement;
                if (fe == null) continue;
                along += fe.Desired(Orientation == Orientation.Horizontal);
            }
            return Orientation == Orientation.Vertical ? new Point(0, along) : new Point(along, 0);
        }
    }

    public class RowDefinition : DependencyObject
    {
        public RowDefinition() { Height = new GridLength(1, GridUnitType.Star); MaxHeight = double.PositiveInfinity; }
        public GridLength Height { get; set; }
        public double MinHeight { get; set; }
        public double MaxHeight { get; set; }
        public double ActualHeight { get; internal set; }
    }

    public class ColumnDefinition : DependencyObject
    {
        public ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star); MaxWidth = double.PositiveInfinity; }
        public GridLength Width { get; set; }
        public double MinWidth { get; set; }
        public double MaxWidth { get; set; }
        public double ActualWidth { get; internal set; }
    }

    public sealed class RowDefinitionCollection : Collection<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : Collection<ColumnDefinition> { }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        readonly RowDefinitionCollection rows = new RowDefinitionCollection();
        readonly ColumnDefinitionCollection columns = new ColumnDefinitionCollection();
        public RowDefinitionCollection RowDefinitions { get { return rows; } }
        public ColumnDefinitionCollection ColumnDefinitions { get { return columns; } }

        public static int GetRow(FrameworkElement element) { return (int)element.GetValue(RowProperty); }
        public static void SetRow(FrameworkElement element, int value) { element.SetValue(RowProperty, value); }
        public static int GetColumn(FrameworkElement element) { return (int)element.GetValue(ColumnProperty); }
        public static void SetColumn(FrameworkElement element, int value) { element.SetValue(ColumnProperty, value); }
        public static int GetRowSpan(FrameworkElement element) { return (int)element.GetValue(RowSpanProperty); }
        public static void SetRowSpan(FrameworkElement element, int value) { element.SetValue(RowSpanProperty, value); }
        public static int GetColumnSpan(FrameworkElement element) { return (int)element.GetValue(ColumnSpanProperty); }
        public static void SetColumnSpan(FrameworkElement element, int value) { element.SetValue(ColumnSpanProperty, value); }

        /// <summary>Track sizes: pixels as given, Auto as the largest explicit size of its children, the rest shared by star weight.</summary>
        double[] Tracks(bool horizontal)
        {
            // Track sizes here ignore MinWidth, MaxWidth, MinHeight and MaxHeight. An Auto track
            // takes only the largest explicit Width or Height plus margin, skipping NaN sizes, of
            // the children whose own Column or Row index equals it; spans and content are ignored.
            // Silverlight's Grid clamps each track to its limits and sizes Auto tracks from the
            // measured desired sizes of their children.
            var defs = horizontal ? columns.Select(c => c.Width).ToList() : rows.Select(r => r.Height).ToList();
            if (defs.Count == 0) return new[] { horizontal ? ActualWidth : ActualHeight };
            var sizes = new double[defs.Count];
            double used = 0, stars = 0;
            for (int i = 0; i < defs.Count; i++)
            {
                if (defs[i].IsAbsolute) sizes[i] = defs[i].Value;
                else if (defs[i].IsAuto)
                    sizes[i] = Children.OfType<FrameworkElement>().Where(c => (int)c.GetValue(horizontal ? ColumnProperty : RowProperty) == i)
                        .Select(c => horizontal ? c.Width + c.Margin.Left + c.Margin.Right : c.Height + c.Margin.Top + c.Margin.Bottom)
                        .Where(v => !double.IsNaN(v)).DefaultIfEmpty(0).Max();
                else { stars += defs[i].Value; continue; }
                used += sizes[i];
            }
            double rest = Math.Max(0, (horizontal ? ActualWidth : ActualHeight) - used);
            for (int i = 0; i < defs.Count; i++)
                if (defs[i].IsStar) sizes[i] = stars > 0 ? rest * defs[i].Value / stars : 0;
            for (int i = 0; i < defs.Count; i++)
            {
                if (horizontal) columns[i].ActualWidth = sizes[i]; else rows[i].ActualHeight = sizes[i];
            }
            return sizes;
        }

        static int Clamp(int v, int count) { return Math.Max(0, Math.Min(v, count - 1)); }

        internal Point CellOffset(UIElement child)
        {
            var cols = Tracks(true);
            var rs = Tracks(false);
            int c = Clamp((int)child.GetValue(ColumnProperty), cols.Length), r = Clamp((int)child.GetValue(RowProperty), rs.Length);
            return new Point(cols.Take(c).Sum(), rs.Take(r).Sum());
        }

        internal double CellSize(UIElement child, bool horizontal, double whole)
        {
            var t = Tracks(horizontal);
            int i = Clamp((int)child.GetValue(horizontal ? ColumnProperty : RowProperty), t.Length);
            int span = Math.Max(1, (int)child.GetValue(horizontal ? ColumnSpanProperty : RowSpanProperty));
            return t.Skip(i).Take(span).Sum();
        }
    }

    [ContentProperty("Child")]
    public sealed class Border : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Border), null);
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Border), null);
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Border), null);
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(Border), null);
        UIElement child;
        public UIElement Child { get { return child; } set { DetachChild(child); child = value; AttachChild(value); } }
        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public Brush BorderBrush { get { return (Brush)GetValue(BorderBrushProperty); } set { SetValue(BorderBrushProperty, value); } }
        public Thickness BorderThickness { get { return (Thickness)GetValue(BorderThicknessProperty); } set { SetValue(BorderThicknessProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        internal override IEnumerable<UIElement> TreeChildren { get { if (child != null) yield return child; } }
    }
}
