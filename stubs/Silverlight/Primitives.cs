// Stand-in for the Silverlight runtime: System.Windows.Controls.Primitives (buttons, selection, ranges, scroll bar, popup).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>The user clicked the button (raised by the host or a test).</summary>
        public void RaiseClick()
        {
            if (IsEnabled) OnClick();
        }

        protected virtual void OnClick()
        {
            var h = Click;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }

        /// <summary>
        /// A mouse-up alone raises Click here. Silverlight's ButtonBase, with its default ClickMode
        /// of Release, raises Click only when the left button was first pressed over the button.
        /// </summary>
        internal override void OnMouseLeftButtonUpInternal(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUpInternal(e);
            if (!e.Handled) { e.Handled = true; RaiseClick(); }
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));
        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }

        protected override void OnClick()
        {
            OnToggle();
            base.OnClick();
        }

        protected virtual void OnToggle()
        {
            // A null IsChecked becomes true here, and there is no IsThreeState and no Checked,
            // Unchecked or Indeterminate event. Silverlight's ToggleButton turns null into false.
            IsChecked = IsChecked != true;
        }
    }

    public abstract class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Selector), new PropertyMetadata(-1, OnSelectedIndexPropertyChanged));
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }

        public object SelectedItem
        {
            get { var items = EffectiveItems; int i = SelectedIndex; return i >= 0 && i < items.Count ? items[i] : null; }
            set { SelectedIndex = EffectiveItems.IndexOf(value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        static void OnSelectedIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = (Selector)d;
            var items = s.EffectiveItems;
            int o = (int)e.OldValue, n = (int)e.NewValue;
            var removed = o >= 0 && o < items.Count ? new[] { items[o] } : new object[0];
            var added = n >= 0 && n < items.Count ? new[] { items[n] } : new object[0];
            foreach (var li in removed.OfType<ComboBoxItem>()) li.IsSelected = false;
            foreach (var li in added.OfType<ComboBoxItem>()) li.IsSelected = true;
            var h = s.SelectionChanged;
            if (h != null) h(s, new SelectionChangedEventArgs(removed, added) { OriginalSource = s });
        }
    }

    public abstract class RangeBase : Control
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RangeBase), null);
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RangeBase), new PropertyMetadata(1.0));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase), null);
        public static readonly DependencyProperty SmallChangeProperty = DependencyProperty.Register("SmallChange", typeof(double), typeof(RangeBase), new PropertyMetadata(0.1));
        public static readonly DependencyProperty LargeChangeProperty = DependencyProperty.Register("LargeChange", typeof(double), typeof(RangeBase), new PropertyMetadata(1.0));
        /// <summary>
        /// Maximum may drop below Minimum, and Value is only clamped when read, with no
        /// ValueChanged event. Silverlight's RangeBase coerces both when they are set and raises
        /// ValueChanged.
        /// </summary>
        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        /// <summary>Kept within Minimum and Maximum.</summary>
        public double Value { get { return Math.Max(Minimum, Math.Min(Maximum, (double)GetValue(ValueProperty))); } set { SetValue(ValueProperty, value); } }
        public double SmallChange { get { return (double)GetValue(SmallChangeProperty); } set { SetValue(SmallChangeProperty, value); } }
        public double LargeChange { get { return (double)GetValue(LargeChangeProperty); } set { SetValue(LargeChangeProperty, value); } }
    }

    public enum ScrollEventType { SmallDecrement, SmallIncrement, LargeDecrement, LargeIncrement, ThumbPosition, ThumbTrack, First, Last, EndScroll }

    public sealed class ScrollEventArgs : RoutedEventArgs
    {
        public ScrollEventArgs(ScrollEventType scrollEventType, double newValue) { ScrollEventType = scrollEventType; NewValue = newValue; }
        public double NewValue { get; private set; }
        public ScrollEventType ScrollEventType { get; private set; }
    }

    public delegate void ScrollEventHandler(object sender, ScrollEventArgs e);

    public sealed class ScrollBar : RangeBase
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ScrollBar), null);
        public static readonly DependencyProperty ViewportSizeProperty = DependencyProperty.Register("ViewportSize", typeof(double), typeof(ScrollBar), null);
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
        public double ViewportSize { get { return (double)GetValue(ViewportSizeProperty); } set { SetValue(ViewportSizeProperty, value); } }
        public event ScrollEventHandler Scroll;

        /// <summary>The user moved the scroll bar (raised by the host or a test): sets Value, then raises Scroll.</summary>
        public void RaiseScroll(ScrollEventType type, double newValue)
        {
            Value = newValue;
            var h = Scroll;
            if (h != null) h(this, new ScrollEventArgs(type, Value) { OriginalSource = this });
        }
    }

}
