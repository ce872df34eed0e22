// Stand-in for the Silverlight runtime: System.Windows.Media (colours, brushes, transforms, geometries, fonts,
// hit testing over the plain element positions) and System.Windows.Media.Imaging. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
        public override string ToString() { return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B); }
        public static bool operator ==(Color a, Color b) { return a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object o) { return o is Color && (Color)o == this; }
        public override int GetHashCode() { return (A << 24) | (R << 16) | (G << 8) | B; }

        /// <summary>A XAML colour: a name ("Red"), "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB".</summary>
        internal static Color Parse(string s)
        {
            s = s.Trim();
            if (s.StartsWith("#"))
            {
                string h = s.Substring(1);
                if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(ch => new string(ch, 2)));
                if (h.Length == 6) h = "FF" + h;
                uint v = uint.Parse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            var c = System.Drawing.Color.FromName(s);
            if (!c.IsKnownColor) throw new FormatException("Unknown colour '" + s + "'.");
            return FromArgb(c.A, c.R, c.G, c.B);
        }
    }

    public sealed class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Brown { get { return Color.FromArgb(255, 165, 42, 42); } }
        public static Color Cyan { get { return Color.FromArgb(255, 0, 255, 255); } }
        public static Color DarkGray { get { return Color.FromArgb(255, 169, 169, 169); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color LightGray { get { return Color.FromArgb(255, 211, 211, 211); } }
        public static Color Magenta { get { return Color.FromArgb(255, 255, 0, 255); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Purple { get { return Color.FromArgb(255, 128, 0, 128); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Yellow { get { return Color.FromArgb(255, 255, 255, 0); } }
    }

    public abstract class Brush : DependencyObject
    {
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(Brush), new PropertyMetadata(1.0));
        public double Opacity { get { return (double)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
    }

    public sealed class SolidColorBrush : Brush
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(SolidColorBrush), null);
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public override string ToString() { return Color.ToString(); }
    }


    public sealed class GradientStop : DependencyObject
    {
        public GradientStop() { }
        /// <summary>
        /// Color and Offset are plain properties here, not dependency properties as in Silverlight,
        /// so SetValue, bindings and animations cannot reach them.
        /// </summary>
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public sealed class GradientStopCollection : Collection<GradientStop> { }

    [ContentProperty("GradientStops")]
    public abstract class GradientBrush : Brush
    {
        GradientStopCollection stops = new GradientStopCollection();
        public GradientStopCollection GradientStops { get { return stops; } set { stops = value; } }
    }

    public sealed class LinearGradientBrush : GradientBrush
    {
        public LinearGradientBrush() { EndPoint = new Point(1, 1); }
        public LinearGradientBrush(GradientStopCollection gradientStopCollection, double angle) : this()
        {
            GradientStops = gradientStopCollection;
            double r = angle * Math.PI / 180;
            EndPoint = new Point(Math.Cos(r), Math.Sin(r));
        }
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
    }

    public abstract class ImageSource : DependencyObject { }

    public sealed class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; private set; }
        public override string ToString() { return Source; }
        public override bool Equals(object o) { var f = o as FontFamily; return f != null && f.Source == Source; }
        public override int GetHashCode() { return (Source ?? "").GetHashCode(); }
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }
    public enum FillRule { EvenOdd, Nonzero }

    public sealed class PointCollection : Collection<Point> { }
    public sealed class DoubleCollection : Collection<double> { }

    public abstract class GeneralTransform : DependencyObject
    {
        public Point Transform(Point point)
        {
            Point r;
            if (!TryTransform(point, out r)) throw new InvalidOperationException("The transform cannot be applied.");
            return r;
        }
        public abstract bool TryTransform(Point inPoint, out Point outPoint);
    }

    public abstract class Transform : GeneralTransform
    {
        internal abstract Point Apply(Point p);
        public override bool TryTransform(Point inPoint, out Point outPoint) { outPoint = Apply(inPoint); return true; }
    }

    public sealed class TranslateTransform : Transform
    {
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double), typeof(TranslateTransform), null);
        public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(double), typeof(TranslateTransform), null);
        public double X { get { return (double)GetValue(XProperty); } set { SetValue(XProperty, value); } }
        public double Y { get { return (double)GetValue(YProperty); } set { SetValue(YProperty, value); } }
        internal override Point Apply(Point p) { return new Point(p.X + X, p.Y + Y); }
    }

    public sealed class ScaleTransform : Transform
    {
        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register("ScaleX", typeof(double), typeof(ScaleTransform), new PropertyMetadata(1.0));
        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register("ScaleY", typeof(double), typeof(ScaleTransform), new PropertyMetadata(1.0));
        public double ScaleX { get { return (double)GetValue(ScaleXProperty); } set { SetValue(ScaleXProperty, value); } }
        public double ScaleY { get { return (double)GetValue(ScaleYProperty); } set { SetValue(ScaleYProperty, value); } }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        internal override Point Apply(Point p) { return new Point(CenterX + (p.X - CenterX) * ScaleX, CenterY + (p.Y - CenterY) * ScaleY); }
    }

    public sealed class RotateTransform : Transform
    {
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(RotateTransform), null);
        public double Angle { get { return (double)GetValue(AngleProperty); } set { SetValue(AngleProperty, value); } }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        internal override Point Apply(Point p)
        {
            double r = Angle * Math.PI / 180, dx = p.X - CenterX, dy = p.Y - CenterY;
            return new Point(CenterX + dx * Math.Cos(r) - dy * Math.Sin(r), CenterY + dx * Math.Sin(r) + dy * Math.Cos(r));
        }
    }

    public sealed class TransformCollection : Collection<Transform> { }

    [ContentProperty("Children")]
    public sealed class TransformGroup : Transform
    {
        TransformCollection children = new TransformCollection();
        public TransformCollection Children { get { return children; } set { children = value; } }
        internal override Point Apply(Point p) { foreach (var t in children) p = t.Apply(p); return p; }
    }

    public abstract class Geometry : DependencyObject
    {
        public abstract Rect Bounds { get; }
    }

    public sealed class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
        public override Rect Bounds { get { return Rect; } }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) { var u = reference as UIElement; return u == null ? null : u.parent; }
        public static int GetChildrenCount(DependencyObject reference) { var u = reference as UIElement; return u == null ? 0 : u.TreeChildren.Count(); }
        public static DependencyObject GetChild(DependencyObject reference, int childIndex) { return ((UIElement)reference).TreeChildren.ElementAt(childIndex); }

        /// <summary>The visible, hit-test-visible elements of the subtree whose plain bounds hold the point, topmost first.</summary>
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            var hits = new List<UIElement>();
            Collect(subtree, intersectingPoint, hits);
            hits.Reverse();
            return hits;
        }

        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Rect intersectingRect, UIElement subtree)
        {
            // Only the rectangle's top-left corner is tested, so this gives what the point
            // overload gives for that corner; Silverlight returns every element whose area
            // intersects the rectangle.
            return FindElementsInHostCoordinates(new Point(intersectingRect.X, intersectingRect.Y), subtree);
        }

        static void Collect(UIElement e, Point p, List<UIElement> hits)
        {
            // Only Visibility is checked, not IsHitTestVisible, and an element counts whenever its
            // plain bounds hold the point, whatever its transforms or clip and whether anything is
            // drawn there. Silverlight skips elements that are not hit-test visible and does not
            // hit a panel whose Background is null.
            if (e == null || e.Visibility != Visibility.Visible) return;
            if (e.Bounds().Contains(p)) hits.Add(e);
            foreach (var c in e.TreeChildren.Select((c, i) => new { c, i }).OrderBy(x => Canvas.GetZIndex(x.c)).ThenBy(x => x.i))
                Collect(c.c, p, hits);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public sealed class BitmapImage : ImageSource
    {
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        /// <summary>
        /// Only the URI is kept. Nothing is downloaded or decoded, so there is no pixel size and no
        /// ImageOpened or ImageFailed event, unlike Silverlight.
        /// </summary>
        public Uri UriSource { get; set; }
        public override string ToString() { return UriSource == null ? "" : UriSource.OriginalString; }
    }
}
