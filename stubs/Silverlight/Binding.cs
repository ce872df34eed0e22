// Stand-in for the Silverlight runtime: data binding, plain: a one-way Binding from the element's (inherited) DataContext,
// or an explicit Source, along a property path, through an optional IValueConverter, refreshed when the DataContext
// changes and when the source raises PropertyChanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    public enum BindingMode { OneWay = 1, OneTime = 2, TwoWay = 3 }

    public class Binding
    {
        public Binding() { Mode = BindingMode.OneWay; }
        public Binding(string path) : this() { Path = new PropertyPath(path); }
        public PropertyPath Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public CultureInfo ConverterCulture { get; set; }
        public BindingMode Mode { get; set; }
        public object Source { get; set; }
    }

    public sealed class BindingExpression
    {
        readonly FrameworkElement target;
        readonly DependencyProperty property;
        readonly Binding binding;
        INotifyPropertyChanged listening;

        internal BindingExpression(FrameworkElement target, DependencyProperty property, Binding binding)
        {
            this.target = target; this.property = property; this.binding = binding;
        }

        public Binding ParentBinding { get { return binding; } }

        internal void Refresh()
        {
            object source = binding.Source ?? target.DataContext;
            var npc = source as INotifyPropertyChanged;
            if (npc != listening)
            {
                if (listening != null) listening.PropertyChanged -= OnSourceChanged;
                listening = npc;
                // TwoWay is handled like OneWay: nothing writes the target's value back to the
                // source, unlike Silverlight, where a TwoWay binding updates the source when the
                // target property changes.
                if (npc != null && binding.Mode != BindingMode.OneTime) npc.PropertyChanged += OnSourceChanged;
            }
            if (source == null) return;
            object value = source;
            string path = binding.Path == null ? "" : binding.Path.Path;
            foreach (var step in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (value == null) break;
                var pi = value.GetType().GetProperty(step);
                if (pi == null) return;
                value = pi.GetValue(value, null);
            }
            if (binding.Converter != null)
                value = binding.Converter.Convert(value, property.PropertyType, binding.ConverterParameter, binding.ConverterCulture ?? CultureInfo.CurrentCulture);
            Type t = property.PropertyType;
            if (value == null)
            {
                if (t.IsValueType && Nullable.GetUnderlyingType(t) == null) return;
            }
            else if (!t.IsInstanceOfType(value))
            {
                var u = Nullable.GetUnderlyingType(t) ?? t;
                value = u == typeof(string) ? value.ToString() : System.Convert.ChangeType(value, u, CultureInfo.CurrentCulture);
            }
            target.SetValue(property, value);
        }

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            string path = binding.Path == null ? "" : binding.Path.Path;
            string first = path.Split('.')[0];
            // Only a change to the first step of the path refreshes the binding, and only the root
            // source is listened to; Silverlight also follows PropertyChanged on the objects of
            // deeper steps, such as City in "Address.City".
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == first) Refresh();
        }
    }
}

namespace System.Windows
{
    public abstract partial class FrameworkElement
    {
        List<System.Windows.Data.BindingExpression> bindings;

        public System.Windows.Data.BindingExpression SetBinding(DependencyProperty dp, System.Windows.Data.Binding binding)
        {
            var be = new System.Windows.Data.BindingExpression(this, dp, binding);
            (bindings ?? (bindings = new List<System.Windows.Data.BindingExpression>())).Add(be);
            be.Refresh();
            return be;
        }

        /// <summary>The DataContext seen by this subtree may have changed: its bindings read their sources again.</summary>
        internal static void RefreshBindings(UIElement e)
        {
            var fe = e as FrameworkElement;
            if (fe != null && fe.bindings != null) foreach (var b in fe.bindings) b.Refresh();
            foreach (var c in e.TreeChildren) RefreshBindings(c);
        }
    }
}
