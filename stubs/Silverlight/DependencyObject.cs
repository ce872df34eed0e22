// Stand-in for the Silverlight runtime: the dependency property system (registered properties with defaults,
// local, style and animated values, and change callbacks). Plain: no bindings engine.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; HasDefault = true; }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : this(defaultValue) { PropertyChangedCallback = propertyChangedCallback; }
        public object DefaultValue { get; private set; }
        internal bool HasDefault { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        { Property = property; OldValue = oldValue; NewValue = newValue; }
        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class DependencyProperty
    {
        static readonly Dictionary<Type, Dictionary<string, DependencyProperty>> registry = new Dictionary<Type, Dictionary<string, DependencyProperty>>();

        internal string Name;
        internal Type PropertyType;
        internal Type OwnerType;
        internal PropertyMetadata Metadata;
        internal bool IsAttached;

        DependencyProperty() { }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return Add(name, propertyType, ownerType, typeMetadata, false);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Add(name, propertyType, ownerType, defaultMetadata, true);
        }

        static DependencyProperty Add(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, bool attached)
        {
            var dp = new DependencyProperty { Name = name, PropertyType = propertyType, OwnerType = ownerType, Metadata = metadata, IsAttached = attached };
            lock (registry)
            {
                Dictionary<string, DependencyProperty> byName;
                if (!registry.TryGetValue(ownerType, out byName)) registry[ownerType] = byName = new Dictionary<string, DependencyProperty>();
                byName[name] = dp;
            }
            return dp;
        }

        /// <summary>The property registered under this name on the type or one of its bases (for XAML and property paths).</summary>
        internal static DependencyProperty Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                RuntimeHelpersRun(t);
                lock (registry)
                {
                    Dictionary<string, DependencyProperty> byName;
                    DependencyProperty dp;
                    if (registry.TryGetValue(t, out byName) && byName.TryGetValue(name, out dp)) return dp;
                }
                var f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null && typeof(DependencyProperty).IsAssignableFrom(f.FieldType)) return (DependencyProperty)f.GetValue(null);
            }
            return null;
        }

        static void RuntimeHelpersRun(Type t)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
        }

        internal object GetDefault()
        {
            if (Metadata != null && Metadata.HasDefault && Metadata.DefaultValue != null) return Metadata.DefaultValue;
            return PropertyType.IsValueType && Nullable.GetUnderlyingType(PropertyType) == null ? Activator.CreateInstance(PropertyType) : null;
        }

        public override string ToString() { return OwnerType.Name + "." + Name; }
    }

    public abstract class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> local = new Dictionary<DependencyProperty, object>();
        internal readonly Dictionary<DependencyProperty, object> styled = new Dictionary<DependencyProperty, object>();
        internal readonly Dictionary<DependencyProperty, object> animated = new Dictionary<DependencyProperty, object>();

        /// <summary>Raised after any property of this object changed its effective value (used by TemplateBinding).</summary>
        internal event Action<DependencyObject, DependencyProperty> EffectiveValueChanged;

        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }

        public object GetValue(DependencyProperty dp)
        {
            Dispatcher.Touch();
            object v;
            if (animated.TryGetValue(dp, out v)) return v;
            if (local.TryGetValue(dp, out v)) return v;
            if (styled.TryGetValue(dp, out v)) return v;
            return GetDefaultValue(dp);
        }

        internal virtual object GetDefaultValue(DependencyProperty dp) { return dp.GetDefault(); }

        internal bool HasLocalValue(DependencyProperty dp) { return local.ContainsKey(dp); }

        public void SetValue(DependencyProperty dp, object value)
        {
            // Any value is stored as given, unlike Silverlight, which throws an ArgumentException
            // when the value does not fit the property's registered type.
            Change(dp, () => local[dp] = value);
        }

        public void ClearValue(DependencyProperty dp)
        {
            Change(dp, () => local.Remove(dp));
        }

        internal void SetStyleValue(DependencyProperty dp, object value) { Change(dp, () => styled[dp] = value); }
        internal void ClearStyleValues() { foreach (var dp in new List<DependencyProperty>(styled.Keys)) Change(dp, () => styled.Remove(dp)); }
        internal void SetAnimatedValue(DependencyProperty dp, object value) { Change(dp, () => animated[dp] = value); }
        internal void ClearAnimatedValue(DependencyProperty dp) { Change(dp, () => animated.Remove(dp)); }

        void Change(DependencyProperty dp, Action apply)
        {
            Dispatcher.Touch();
            object old = GetValue(dp);
            apply();
            object now = GetValue(dp);
            if (Equals(old, now)) return;
            var e = new DependencyPropertyChangedEventArgs(dp, old, now);
            OnPropertyChangedInternal(e);
            if (dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null) dp.Metadata.PropertyChangedCallback(this, e);
            var h = EffectiveValueChanged;
            if (h != null) h(this, dp);
        }

        internal virtual void OnPropertyChangedInternal(DependencyPropertyChangedEventArgs e) { }
    }
}
