// Stand-in for the Silverlight runtime: System.Windows.Input (mouse and key event data, keys, modifiers, cursors, focus).
using System;

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
        readonly Point hostPoint;
        internal MouseEventArgs(Point hostPoint) { this.hostPoint = hostPoint; }
        /// <summary>The position relative to the element (host coordinates minus the element's plain position); null gives host coordinates.</summary>
        public Point GetPosition(UIElement relativeTo)
        {
            if (relativeTo == null) return hostPoint;
            // Render transforms are not taken into account here, unlike Silverlight, whose
            // positions include the element's transforms.
            Point o = UIElement.AbsolutePosition(relativeTo);
            return new Point(hostPoint.X - o.X, hostPoint.Y - o.Y);
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs, IHandled
    {
        internal MouseButtonEventArgs(Point hostPoint) : base(hostPoint) { }
        public bool Handled { get; set; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class KeyEventArgs : RoutedEventArgs, IHandled
    {
        internal KeyEventArgs(Key key) { Key = key; }
        public Key Key { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public enum Key
    {
        None = 0, Back = 1, Tab = 2, Enter = 3, Shift = 4, Ctrl = 5, Alt = 6, CapsLock = 7, Escape = 8, Space = 9,
        PageUp = 10, PageDown = 11, End = 12, Home = 13, Left = 14, Up = 15, Right = 16, Down = 17, Insert = 18, Delete = 19,
        D0 = 20, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 30, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 56, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        NumPad0 = 68, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply = 78, Add, Subtract, Decimal, Divide, Unknown = 255
    }

    public sealed class Cursor
    {
        readonly string name;
        internal Cursor(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public static class Cursors
    {
        public static Cursor Arrow { get { return new Cursor("Arrow"); } }
        public static Cursor Wait { get { return new Cursor("Wait"); } }
    }

    public static class FocusManager
    {
        static UIElement focused;
        internal static void SetFocus(UIElement e)
        {
            if (focused == e) return;
            var old = focused;
            focused = e;
            if (old != null) old.RaiseLostFocus();
            if (e != null) e.RaiseGotFocus();
        }
    }
}

// Namespaces the code imports without using their types: each holds one plain type so that it exists.
namespace System.Windows.Ink
{
    public sealed class StrokeCollection : System.Collections.ObjectModel.Collection<object> { }
}

namespace System.Windows.Printing
{
    public class PrintDocument
    {
        public string DocumentName { get; set; }
    }
}

namespace System.Windows.Documents
{
    public abstract class Inline : DependencyObject { }
    public sealed class Run : Inline { public string Text { get; set; } }
    public sealed class LineBreak : Inline { }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(System.IO.Stream stream, string contentType) { Stream = stream; ContentType = contentType; }
        public System.IO.Stream Stream { get; private set; }
        public string ContentType { get; private set; }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }
}
