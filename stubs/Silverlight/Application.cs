// Stand-in for the Silverlight runtime: Application, Deployment, resources, styles, templates and the visual state manager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        UIElement rootVisual;
        ResourceDictionary resources;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                if (rootVisual != null) throw new InvalidOperationException("RootVisual can be set only once.");
                rootVisual = value;
            }
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Builds the tree of the XAML embedded in the component's assembly (resource named by the path after ";component/").</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.LoadComponent(component, resourceLocator);
        }

        // ---- the plug-in's part (called by the host) ----

        public void RaiseStartup()
        {
            var h = Startup;
            if (h != null) h(this, new StartupEventArgs());
        }

        /// <summary>Hands an exception to UnhandledException; returns whether a handler marked it handled.</summary>
        public bool RaiseUnhandledException(Exception ex)
        {
            var h = UnhandledException;
            if (h == null) return false;
            var e = new ApplicationUnhandledExceptionEventArgs(ex, false);
            h(this, e);
            return e.Handled;
        }
    }

    public class Deployment : DependencyObject
    {
        static readonly Deployment current = new Deployment();
        public static Deployment Current { get { return current; } }
    }

    public class ResourceDictionary : DependencyObject, IDictionary<object, object>
    {
        readonly Dictionary<object, object> items = new Dictionary<object, object>();

        public object this[object key] { get { object v; return items.TryGetValue(key, out v) ? v : null; } set { items[key] = value; } }
        public void Add(object key, object value) { items.Add(key, value); }
        public bool Contains(object key) { return items.ContainsKey(key); }
        public bool ContainsKey(object key) { return items.ContainsKey(key); }
        public bool Remove(object key) { return items.Remove(key); }
        public bool TryGetValue(object key, out object value) { return items.TryGetValue(key, out value); }
        public int Count { get { return items.Count; } }
        public void Clear() { items.Clear(); }
        public ICollection<object> Keys { get { return items.Keys; } }
        public ICollection<object> Values { get { return items.Values; } }
        bool ICollection<KeyValuePair<object, object>>.IsReadOnly { get { return false; } }
        void ICollection<KeyValuePair<object, object>>.Add(KeyValuePair<object, object> item) { items.Add(item.Key, item.Value); }
        bool ICollection<KeyValuePair<object, object>>.Contains(KeyValuePair<object, object> item) { return ((ICollection<KeyValuePair<object, object>>)items).Contains(item); }
        void ICollection<KeyValuePair<object, object>>.CopyTo(KeyValuePair<object, object>[] array, int i) { ((ICollection<KeyValuePair<object, object>>)items).CopyTo(array, i); }
        bool ICollection<KeyValuePair<object, object>>.Remove(KeyValuePair<object, object> item) { return items.Remove(item.Key); }
        public IEnumerator<KeyValuePair<object, object>> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    [ContentProperty("Setters")]
    public sealed class Style : DependencyObject
    {
        public Style() { Setters = new SetterBaseCollection(); }
        public Style(Type targetType) : this() { TargetType = targetType; }
        public Type TargetType { get; set; }
        public SetterBaseCollection Setters { get; private set; }

        internal void ApplyTo(DependencyObject d)
        {
            foreach (var s in Setters.OfType<Setter>())
                if (s.Property != null) d.SetStyleValue(s.Property, s.Value);
        }
    }

    public abstract class SetterBase : DependencyObject { }

    public sealed class SetterBaseCollection : System.Collections.ObjectModel.Collection<SetterBase> { }

    public sealed class Setter : SetterBase
    {
        public Setter() { }
        public Setter(DependencyProperty property, object value) { Property = property; Value = value; }
        public DependencyProperty Property { get; set; }
        public object Value { get; set; }
    }

    /// <summary>A template keeps its XAML and builds a fresh tree each time it is loaded.</summary>
    public abstract class FrameworkTemplate : DependencyObject
    {
        internal XamlLoader.Deferred content;
    }

    [ContentProperty("VisualTree")]
    public class DataTemplate : FrameworkTemplate
    {
        public DependencyObject LoadContent()
        {
            return content == null ? null : content.Build(null);
        }
    }

    [ContentProperty("States")]
    public sealed class VisualStateGroup : DependencyObject
    {
        public VisualStateGroup() { States = new List<VisualState>(); }
        public string Name { get; set; }
        public IList States { get; private set; }
        public VisualState CurrentState { get; internal set; }
    }

    [ContentProperty("Storyboard")]
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }
        public Storyboard Storyboard { get; set; }
    }

    public class VisualStateManager : DependencyObject
    {
        public static readonly DependencyProperty VisualStateGroupsProperty = DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList), typeof(VisualStateManager), null);
        static readonly DependencyProperty RecordedStateProperty = DependencyProperty.RegisterAttached("RecordedState", typeof(string), typeof(VisualStateManager), null);

        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            var l = obj.GetValue(VisualStateGroupsProperty) as IList;
            if (l == null) obj.SetValue(VisualStateGroupsProperty, l = new List<VisualStateGroup>());
            return l;
        }

        /// <summary>Records the state (read back with CurrentStateOf) and plays its storyboard in the control's template, if it has one.</summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            // useTransitions is never read: the new state's storyboard starts at once, whereas
            // Silverlight, when it is true, first plays the group's matching VisualTransition.
            control.SetValue(RecordedStateProperty, stateName);
            var root = control.templateRoot as FrameworkElement;
            if (root == null) return false;
            foreach (VisualStateGroup g in GetVisualStateGroups(root))
            {
                var state = g.States.OfType<VisualState>().FirstOrDefault(s => s.Name == stateName);
                if (state == null) continue;
                if (g.CurrentState != null && g.CurrentState.Storyboard != null) g.CurrentState.Storyboard.Stop();
                g.CurrentState = state;
                if (state.Storyboard != null) state.Storyboard.Begin();
                return true;
            }
            return false;
        }

        /// <summary>Stand-in only: the last state GoToState was asked for on the control.</summary>
        public static string CurrentStateOf(Control control) { return (string)control.GetValue(RecordedStateProperty); }
    }
}
