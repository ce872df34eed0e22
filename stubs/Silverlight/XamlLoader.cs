// Stand-in for the Silverlight runtime: the XAML reader behind Application.LoadComponent, Themes/generic.xaml and
// templates. Builds elements, sets attributes with plain conversions, content and property elements, attached
// properties, x:Name (name scopes for FindName), event handler names wired to the component's methods,
// StaticResource, TemplateBinding and x:Null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Turns XAML held in an assembly's manifest resources into objects. LoadComponent applies a
    /// document's root element to an existing component, FindDefaultStyle builds each assembly's
    /// Themes/generic.xaml dictionary once and caches it, and Deferred rebuilds a template's
    /// element for every templated parent. Each load runs its own Context, which resolves element
    /// names to types, creates the objects, sets attributes (x:Name, events, setters, attached
    /// properties, TemplateBinding, Binding, converted strings) and then fills property elements
    /// and content. A Context keeps a stack of the objects under construction, searched innermost
    /// first for StaticResource keys and for the enclosing Style's target type. It also collects
    /// timelines, which Finish, called after building, points at the name scope owner. Type lookups
    /// by presentation name are cached under a lock, and failed lookups are cached as well.
    /// </summary>
    internal static class XamlLoader
    {
        const string XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] PresentationNs = { "http://schemas.microsoft.com/winfx/2006/xaml/presentation", "http://schemas.microsoft.com/client/2007", "" };
        static readonly string[] StandInNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes",
            "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging", "System.Windows.Documents",
            "System.Windows.Input", "System.Windows.Data"
        };
        static readonly Dictionary<string, Type> standInTypes = new Dictionary<string, Type>();
        static readonly Dictionary<Assembly, ResourceDictionary> themes = new Dictionary<Assembly, ResourceDictionary>();

        internal static Type FindStandInType(string name)
        {
            lock (standInTypes)
            {
                Type t;
                if (standInTypes.TryGetValue(name, out t)) return t;
                var asm = typeof(UIElement).Assembly;
                t = StandInNamespaces.Select(ns => asm.GetType(ns + "." + name)).FirstOrDefault(x => x != null);
                standInTypes[name] = t;
                return t;
            }
        }

        /// <summary>"/Asm;component/Path/Page.xaml": the XAML embedded in the component's assembly under "Path/Page.xaml".</summary>
        internal static void LoadComponent(object component, Uri resourceLocator)
        {
            string s = resourceLocator.OriginalString;
            int i = s.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            string path = i >= 0 ? s.Substring(i + ";component/".Length) : s.TrimStart('/');
            var asm = component.GetType().Assembly;
            var doc = ReadXaml(asm, path);
            if (doc == null) throw new IOException("No XAML resource '" + path + "' in assembly " + asm.GetName().Name + ".");
            var ctx = new Context(asm, component, null);
            var fe = component as FrameworkElement;
            if (fe != null)
            {
                if (fe.nameScope == null) fe.nameScope = ctx.names; else ctx.names = fe.nameScope;
            }
            ctx.Apply(doc.Root, component);
            ctx.Finish(fe);
        }

        static XDocument ReadXaml(Assembly asm, string path)
        {
            path = path.Replace('\\', '/');
            var names = asm.GetManifestResourceNames();
            string name = names.FirstOrDefault(n => string.Equals(n, path, StringComparison.OrdinalIgnoreCase))
                ?? names.FirstOrDefault(n => n.Replace('\\', '/').EndsWith("/" + path, StringComparison.OrdinalIgnoreCase))
                ?? names.FirstOrDefault(n => n.EndsWith("." + path.Replace('/', '.'), StringComparison.OrdinalIgnoreCase));
            if (name == null) return null;
            using (var stream = asm.GetManifestResourceStream(name))
                return XDocument.Load(stream, LoadOptions.SetLineInfo);
        }

        /// <summary>The Style keyed by the type in its assembly's Themes/generic.xaml, if any.</summary>
        internal static Style FindDefaultStyle(Type key)
        {
            ResourceDictionary rd;
            lock (themes)
            {
                if (!themes.TryGetValue(key.Assembly, out rd))
                {
                    var doc = ReadXaml(key.Assembly, "Themes/generic.xaml");
                    if (doc != null)
                    {
                        var ctx = new Context(key.Assembly, null, null);
                        rd = ctx.Build(doc.Root) as ResourceDictionary;
                    }
                    themes[key.Assembly] = rd;
                }
            }
            return rd == null ? null : rd[key] as Style;
        }

        /// <summary>A template's XAML, built afresh each time it is loaded.</summary>
        internal sealed class Deferred
        {
            readonly XElement element;
            readonly Assembly assembly;
            readonly object component;
            internal Deferred(XElement element, Assembly assembly, object component) { this.element = element; this.assembly = assembly; this.component = component; }

            internal DependencyObject Build(Control templatedParent)
            {
                var ctx = new Context(assembly, component, templatedParent);
                var root = ctx.Build(element) as DependencyObject;
                var fe = root as FrameworkElement;
                if (fe != null)
                {
                    fe.nameScope = ctx.names;
                    fe.templatedParent = templatedParent;
                }
                ctx.Finish(fe);
                return root;
            }
        }

        sealed class Context
        {
            readonly Assembly assembly;
            readonly object component;
            readonly Control templatedParent;
            internal Dictionary<string, object> names = new Dictionary<string, object>();
            readonly List<object> building = new List<object>();
            readonly List<Timeline> timelines = new List<Timeline>();

            internal Context(Assembly assembly, object component, Control templatedParent)
            {
                this.assembly = assembly; this.component = component; this.templatedParent = templatedParent;
            }

            internal void Finish(FrameworkElement scopeOwner)
            {
                foreach (var t in timelines) t.nameScopeOwner = scopeOwner;
            }

            Exception Error(XObject where, string message)
            {
                var li = where as IXmlLineInfo;
                return new XamlParseException(message + (li != null && li.HasLineInfo() ? " [line " + li.LineNumber + ", position " + li.LinePosition + "]" : ""));
            }

            // ---- types ----

            Type ResolveType(XName name, XObject where)
            {
                string ns = name.NamespaceName, local = name.LocalName;
                Type t = null;
                if (PresentationNs.Contains(ns)) t = FindStandInType(local);
                else if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
                {
                    string rest = ns.Substring("clr-namespace:".Length);
                    string clrNs = rest, asmName = null;
                    int semi = rest.IndexOf(';');
                    if (semi >= 0)
                    {
                        clrNs = rest.Substring(0, semi);
                        string a = rest.Substring(semi + 1).Trim();
                        if (a.StartsWith("assembly=", StringComparison.Ordinal)) asmName = a.Substring("assembly=".Length);
                    }
                    string full = clrNs + "." + local;
                    var asm = string.IsNullOrEmpty(asmName) ? assembly : FindAssembly(asmName);
                    if (asm != null) t = asm.GetType(full);
                    if (t == null) t = typeof(UIElement).Assembly.GetType(full);
                    if (t == null) t = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(full)).FirstOrDefault(x => x != null);
                }
                if (t == null) throw Error(where, "Unknown XAML type " + name + ".");
                return t;
            }

            static Assembly FindAssembly(string name)
            {
                var a = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == name);
                if (a != null) return a;
                try { return Assembly.Load(name); } catch (IOException) { return null; }
            }

            /// <summary>"local:PlannerItem" or "Grid": a type named in an attribute value.</summary>
            Type ResolveTypeName(string qualified, XElement el)
            {
                int colon = qualified.IndexOf(':');
                XNamespace ns = colon < 0 ? el.GetDefaultNamespace() : el.GetNamespaceOfPrefix(qualified.Substring(0, colon));
                if (ns == null) throw Error(el, "Unknown prefix in " + qualified + ".");
                return ResolveType(ns + qualified.Substring(colon + 1), el);
            }

            // ---- elements ----

            internal object Build(XElement el)
            {
                var t = ResolveType(el.Name, el);
                object o;
                try { o = Activator.CreateInstance(t, true); }
                catch (TargetInvocationException ex) { throw Error(el, "Cannot create " + t.Name + ": " + ex.InnerException.Message); }
                var tl = o as Timeline;
                if (tl != null) timelines.Add(tl);
                Apply(el, o);
                return o;
            }

            internal void Apply(XElement el, object o)
            {
                building.Add(o);
                try
                {
                    foreach (var a in el.Attributes().OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1))
                    {
                        if (a.IsNamespaceDeclaration) continue;
                        string ns = a.Name.NamespaceName;
                        if (ns == XamlNs)
                        {
                            if (a.Name.LocalName == "Name") SetName(o, a.Value);
                            continue;
                        }
                        if (ns.Length > 0) continue; // design-time and markup-compatibility attributes
                        if (a.Name.LocalName == "Name") SetName(o, a.Value);
                        else SetMember(o, a.Name.LocalName, a.Value, el);
                    }
                    var template = o as FrameworkTemplate;
                    if (template != null)
                    {
                        var root = el.Elements().FirstOrDefault(c => !c.Name.LocalName.Contains("."));
                        if (root != null) template.content = new Deferred(root, assembly, component);
                        return;
                    }
                    foreach (var node in el.Nodes())
                    {
                        var child = node as XElement;
                        if (child != null)
                        {
                            if (child.Name.LocalName.Contains(".")) SetPropertyElement(o, child);
                            else AddContent(o, Build(child), child);
                            continue;
                        }
                        var text = node as XText;
                        if (text != null && !string.IsNullOrWhiteSpace(text.Value)) AddContent(o, text.Value.Trim(), el);
                    }
                }
                finally { building.RemoveAt(building.Count - 1); }
            }

            void SetName(object o, string name)
            {
                var fe = o as FrameworkElement;
                if (fe != null) fe.Name = name;
                else
                {
                    var pi = o.GetType().GetProperty("Name", typeof(string));
                    if (pi != null && pi.CanWrite) pi.SetValue(o, name, null);
                }
                names[name] = o;
            }

            static PropertyInfo FindProperty(Type t, string name)
            {
                for (var x = t; x != null; x = x.BaseType)
                {
                    var pi = x.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (pi != null && pi.GetIndexParameters().Length == 0) return pi;
                }
                return null;
            }

            void SetMember(object o, string name, string value, XElement el)
            {
                if (name.Contains("."))
                {
                    SetAttached(o, name, value, el);
                    return;
                }
                var ev = o.GetType().GetEvent(name);
                if (ev != null)
                {
                    WireHandler(o, ev, value, el);
                    return;
                }
                var setter = o as Setter;
                if (setter != null && name == "Property")
                {
                    var style = building.OfType<Style>().LastOrDefault();
                    var target = style == null ? null : style.TargetType;
                    setter.Property = target == null ? null : DependencyProperty.Find(target, value);
                    if (setter.Property == null) throw Error(el, "Unknown property " + value + " on the style's target type.");
                    return;
                }
                if (setter != null && name == "Value" && setter.Property != null)
                {
                    setter.Value = Convert(value, setter.Property.PropertyType, el);
                    return;
                }
                var pi = FindProperty(o.GetType(), name);
                var d = o as DependencyObject;
                var dp = d == null ? null : DependencyProperty.Find(o.GetType(), name);
                if (pi == null && dp == null) throw Error(el, "Unknown member " + name + " on " + o.GetType().Name + ".");
                Type type = pi != null ? pi.PropertyType : dp.PropertyType;
                if (IsExtension(value) && Extension(value).Item1 == "TemplateBinding")
                {
                    BindToTemplatedParent(o, pi, dp, Extension(value).Item2, el);
                    return;
                }
                if (IsExtension(value) && Extension(value).Item1 == "Binding")
                {
                    if (dp == null || !(o is FrameworkElement)) throw Error(el, "Binding on " + name + " needs a dependency property of an element.");
                    ((FrameworkElement)o).SetBinding(dp, ParseBinding(Extension(value).Item2, el));
                    return;
                }
                object v = Convert(value, type, el);
                if (pi != null && pi.CanWrite) pi.SetValue(o, v, null);
                else if (dp != null) d.SetValue(dp, v);
                else throw Error(el, "Member " + name + " on " + o.GetType().Name + " cannot be set.");
            }

            void SetAttached(object o, string name, string value, XElement el)
            {
                int dot = name.LastIndexOf('.');
                var owner = ResolveTypeName(name.Substring(0, dot), el);
                string prop = name.Substring(dot + 1);
                var set = owner.GetMethod("Set" + prop, BindingFlags.Public | BindingFlags.Static);
                if (set != null && set.GetParameters().Length == 2)
                {
                    set.Invoke(null, new[] { o, Convert(value, set.GetParameters()[1].ParameterType, el) });
                    return;
                }
                var dp = DependencyProperty.Find(owner, prop);
                if (dp == null || !(o is DependencyObject)) throw Error(el, "Unknown attached property " + name + ".");
                ((DependencyObject)o).SetValue(dp, Convert(value, dp.PropertyType, el));
            }

            void WireHandler(object o, EventInfo ev, string methodName, XElement el)
            {
                var m = component == null ? null : component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (m == null) throw Error(el, "No handler " + methodName + " for event " + ev.Name + ".");
                ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, component, m));
            }

            void BindToTemplatedParent(object target, PropertyInfo pi, DependencyProperty dp, string sourceName, XElement el)
            {
                if (templatedParent == null) throw Error(el, "TemplateBinding outside a control template.");
                var source = DependencyProperty.Find(templatedParent.GetType(), sourceName);
                if (source == null) throw Error(el, "Unknown property " + sourceName + " on " + templatedParent.GetType().Name + ".");
                Action push = () =>
                {
                    object v = templatedParent.GetValue(source);
                    if (dp != null) ((DependencyObject)target).SetValue(dp, v); else pi.SetValue(target, v, null);
                };
                push();
                templatedParent.EffectiveValueChanged += (d, changed) => { if (changed == source) push(); };
            }

            void SetPropertyElement(object o, XElement pe)
            {
                string local = pe.Name.LocalName;
                int dot = local.LastIndexOf('.');
                var owner = ResolveType(pe.Name.Namespace + local.Substring(0, dot), pe);
                string prop = local.Substring(dot + 1);
                var values = pe.Elements().Select(Build).ToList();
                if (values.Count == 0 && !string.IsNullOrWhiteSpace(pe.Value))
                {
                    SetMember(o, owner.IsInstanceOfType(o) ? prop : owner.Name + "." + prop, pe.Value.Trim(), pe);
                    return;
                }
                object current;
                PropertyInfo pi = null;
                MethodInfo attachedSet = null;
                if (owner.IsInstanceOfType(o))
                {
                    pi = FindProperty(o.GetType(), prop);
                    if (pi == null) throw Error(pe, "Unknown member " + prop + " on " + o.GetType().Name + ".");
                    current = pi.GetValue(o, null);
                }
                else
                {
                    var get = owner.GetMethod("Get" + prop, BindingFlags.Public | BindingFlags.Static);
                    attachedSet = owner.GetMethod("Set" + prop, BindingFlags.Public | BindingFlags.Static);
                    current = get == null ? null : get.Invoke(null, new[] { o });
                }
                var rd = current as ResourceDictionary;
                if (rd != null && !(values.Count == 1 && values[0] is ResourceDictionary))
                {
                    var els = pe.Elements().ToList();
                    for (int i = 0; i < values.Count; i++) AddContent(rd, values[i], els[i]);
                    return;
                }
                var list = current as IList;
                Type propType = pi != null ? pi.PropertyType : attachedSet != null ? attachedSet.GetParameters()[1].ParameterType : typeof(object);
                bool settable = (pi != null && pi.CanWrite) || attachedSet != null;
                if (list != null && (!settable || !(values.Count == 1 && propType.IsInstanceOfType(values[0]) && !(values[0] is UIElement && list is UIElementCollection))))
                {
                    foreach (var v in values) list.Add(v);
                    return;
                }
                if (values.Count != 1) throw Error(pe, "Property " + local + " takes one value.");
                if (pi != null && pi.CanWrite) pi.SetValue(o, values[0], null);
                else if (attachedSet != null) attachedSet.Invoke(null, new[] { o, values[0] });
                else throw Error(pe, "Member " + local + " cannot be set.");
            }

            void AddContent(object o, object value, XElement el)
            {
                var rd = o as ResourceDictionary;
                if (rd != null)
                {
                    var key = (object)(string)el.Attribute(XName.Get("Key", XamlNs)) ?? (string)el.Attribute(XName.Get("Name", XamlNs));
                    if (key == null && value is Style) key = ((Style)value).TargetType;
                    if (key == null) throw Error(el, "A resource needs an x:Key.");
                    rd[key] = value;
                    return;
                }
                var attr = (ContentPropertyAttribute)Attribute.GetCustomAttribute(o.GetType(), typeof(ContentPropertyAttribute), true);
                if (attr == null)
                {
                    var l = o as IList;
                    if (l != null) { l.Add(value); return; }
                    throw Error(el, o.GetType().Name + " takes no content.");
                }
                var pi = FindProperty(o.GetType(), attr.Name);
                var current = pi.GetValue(o, null);
                var list = current as IList;
                if (list != null && pi.PropertyType != typeof(object)) { list.Add(value); return; }
                pi.SetValue(o, value is string ? Convert((string)value, pi.PropertyType, el) : value, null);
            }

            // ---- values ----

            static bool IsExtension(string s) { return s.StartsWith("{", StringComparison.Ordinal) && !s.StartsWith("{}", StringComparison.Ordinal); }

            /// <summary>"{Name Arg, Key=Value}": the name and the rest.</summary>
            static Tuple<string, string> Extension(string s)
            {
                string inner = s.Trim().Substring(1, s.Trim().Length - 2).Trim();
                int sp = inner.IndexOf(' ');
                return sp < 0 ? Tuple.Create(inner, "") : Tuple.Create(inner.Substring(0, sp), inner.Substring(sp + 1).Trim());
            }

            /// <summary>Splits "a, B={X y, z}, C=d" at the commas outside braces.</summary>
            static List<string> SplitArgs(string s)
            {
                var parts = new List<string>();
                int depth = 0, start = 0;
                for (int i = 0; i <= s.Length; i++)
                {
                    if (i == s.Length || (s[i] == ',' && depth == 0))
                    {
                        var p = s.Substring(start, i - start).Trim();
                        if (p.Length > 0) parts.Add(p);
                        start = i + 1;
                    }
                    else if (s[i] == '{') depth++;
                    else if (s[i] == '}') depth--;
                }
                return parts;
            }

            /// <summary>
            /// Only Path, Converter, ConverterParameter, Mode and Source are read here. Any other
            /// key, such as ElementName, which Silverlight's Binding accepts, throws a
            /// XamlParseException in this stub.
            /// </summary>
            System.Windows.Data.Binding ParseBinding(string args, XElement el)
            {
                var b = new System.Windows.Data.Binding();
                foreach (var part in SplitArgs(args))
                {
                    int eq = part.IndexOf('=');
                    if (eq < 0 || part.StartsWith("{", StringComparison.Ordinal)) { b.Path = new PropertyPath(part); continue; }
                    string key = part.Substring(0, eq).Trim(), v = part.Substring(eq + 1).Trim();
                    if (key == "Path") b.Path = new PropertyPath(v);
                    else if (key == "Converter") b.Converter = (System.Windows.Data.IValueConverter)Convert(v, typeof(object), el);
                    else if (key == "ConverterParameter") b.ConverterParameter = Convert(v, typeof(object), el);
                    else if (key == "Mode") b.Mode = (System.Windows.Data.BindingMode)Enum.Parse(typeof(System.Windows.Data.BindingMode), v);
                    else if (key == "Source") b.Source = Convert(v, typeof(object), el);
                    else throw Error(el, "Binding property " + key + " is not supported by the stand-in.");
                }
                return b;
            }

            object FindResource(string key, XElement el)
            {
                for (int i = building.Count - 1; i >= 0; i--)
                {
                    object v;
                    var fe = building[i] as FrameworkElement;
                    var rd = building[i] as ResourceDictionary ?? (fe != null ? fe.Resources : null) ?? (building[i] is Application ? ((Application)building[i]).Resources : null);
                    if (rd != null && rd.TryGetValue(key, out v)) return v;
                }
                object found;
                var app = Application.Current;
                if (app != null && app.Resources.TryGetValue(key, out found)) return found;
                throw Error(el, "No resource with key " + key + ".");
            }

            object Convert(string s, Type t, XElement el)
            {
                if (IsExtension(s))
                {
                    var ext = Extension(s);
                    string name = ext.Item1.Contains(":") ? ext.Item1.Substring(ext.Item1.IndexOf(':') + 1) : ext.Item1;
                    if (name == "Null") return null;
                    if (name == "StaticResource") return FindResource(ext.Item2, el);
                    if (name == "Type") return ResolveTypeName(ext.Item2, el);
                    throw Error(el, "Markup extension " + ext.Item1 + " is not supported by the stand-in.");
                }
                var ci = CultureInfo.InvariantCulture;
                var u = Nullable.GetUnderlyingType(t);
                if (u != null) t = u;
                if (t == typeof(string) || t == typeof(object)) return s;
                if (t.IsEnum) return Enum.Parse(t, s, true);
                if (t == typeof(double))
                {
                    if (s == "Auto") return double.NaN;
                    if (s == "Infinity") return double.PositiveInfinity;
                    return double.Parse(s, ci);
                }
                if (t.IsPrimitive) return System.Convert.ChangeType(s, t, ci);
                if (typeof(Brush).IsAssignableFrom(t)) return new SolidColorBrush(Color.Parse(s));
                if (t == typeof(Color)) return Color.Parse(s);
                var n = s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x == "Auto" ? double.NaN : double.TryParse(x, NumberStyles.Float, ci, out double dv) ? dv : double.NaN).ToArray();
                if (t == typeof(Thickness)) return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1], n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
                if (t == typeof(Point)) return new Point(n[0], n[1]);
                if (t == typeof(Size)) return new Size(n[0], n[1]);
                if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
                if (t == typeof(DoubleCollection)) { var c = new DoubleCollection(); foreach (var x in n) c.Add(x); return c; }
                if (t == typeof(PointCollection)) { var c = new PointCollection(); for (int i = 0; i + 1 < n.Length; i += 2) c.Add(new Point(n[i], n[i + 1])); return c; }
                if (t == typeof(GridLength))
                {
                    if (s == "Auto") return GridLength.Auto;
                    if (s.EndsWith("*", StringComparison.Ordinal)) return new GridLength(s == "*" ? 1 : double.Parse(s.TrimEnd('*'), ci), GridUnitType.Star);
                    return new GridLength(double.Parse(s, ci));
                }
                if (t == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
                if (typeof(ImageSource).IsAssignableFrom(t)) return new BitmapImage(new Uri(s, UriKind.RelativeOrAbsolute));
                if (t == typeof(FontFamily)) return new FontFamily(s);
                if (t == typeof(FontWeight)) return typeof(FontWeights).GetProperty(s).GetValue(null, null);
                if (t == typeof(FontStretch)) return typeof(FontStretches).GetProperty(s).GetValue(null, null);
                if (t == typeof(System.Windows.Input.Cursor)) return typeof(System.Windows.Input.Cursors).GetProperty(s).GetValue(null, null);
                if (t == typeof(TimeSpan)) return TimeSpan.Parse(s, ci);
                if (t == typeof(Duration)) return s == "Automatic" ? Duration.Automatic : s == "Forever" ? Duration.Forever : new Duration(TimeSpan.Parse(s, ci));
                if (t == typeof(PropertyPath)) return new PropertyPath(s);
                if (t == typeof(Type)) return ResolveTypeName(s, el);
                var tc = System.ComponentModel.TypeDescriptor.GetConverter(t);
                if (tc != null && tc.CanConvertFrom(typeof(string))) return tc.ConvertFromInvariantString(s);
                throw Error(el, "Cannot convert '" + s + "' to " + t.Name + ".");
            }
        }
    }
}

namespace System.Windows.Markup
{
    /// <summary>
    /// This stub carries only a message, with the line and position written into its text.
    /// Silverlight's XamlParseException also exposes them as LineNumber and LinePosition
    /// properties.
    /// </summary>
    [Serializable]
    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
        protected XamlParseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
