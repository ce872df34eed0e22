// Stand-in for the Silverlight runtime: System.Windows.Media.Animation. No clock: Begin sets each animation's end
// value on its target (held until Stop) and Completed is raised from the dispatcher queue.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached("Target", typeof(DependencyObject), typeof(Timeline), null);
        internal static readonly DependencyProperty TargetNameProperty = DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Timeline), null);
        internal static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Timeline), null);

        /// <summary>
        /// BeginTime, Duration and SpeedRatio are stored but never read by Storyboard.Run, which
        /// applies each end value at once, whereas in Silverlight they delay, length and scale the
        /// animation.
        /// </summary>
        protected Timeline() { SpeedRatio = 1; BeginTime = TimeSpan.Zero; Duration = Duration.Automatic; }
        public TimeSpan? BeginTime { get; set; }
        public Duration Duration { get; set; }
        public double SpeedRatio { get; set; }
        public event EventHandler Completed;

        /// <summary>The element whose name scope TargetName is looked up in (set by the XAML loader).</summary>
        internal FrameworkElement nameScopeOwner;

        internal void RaiseCompleted()
        {
            var h = Completed;
            if (h != null) h(this, EventArgs.Empty);
        }
    }

    public sealed class TimelineCollection : Collection<Timeline> { }

    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        readonly TimelineCollection children = new TimelineCollection();
        readonly List<KeyValuePair<DependencyObject, DependencyProperty>> held = new List<KeyValuePair<DependencyObject, DependencyProperty>>();
        int generation;

        public TimelineCollection Children { get { return children; } }

        public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.SetValue(TargetProperty, target); }
        public static void SetTargetName(Timeline element, string name) { element.SetValue(TargetNameProperty, name); }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { element.SetValue(TargetPropertyProperty, path); }

        public void Begin()
        {
            Stop();
            Run(this, null, null, null);
            int g = ++generation;
            System.Windows.Threading.Dispatcher.Current.BeginInvoke(() => { if (g == generation) RaiseCompleted(); });
        }

        void Run(Timeline t, DependencyObject target, string targetName, PropertyPath path)
        {
            target = (DependencyObject)t.GetValue(TargetProperty) ?? target;
            targetName = (string)t.GetValue(TargetNameProperty) ?? targetName;
            path = (PropertyPath)t.GetValue(TargetPropertyProperty) ?? path;
            var sb = t as Storyboard;
            if (sb != null)
            {
                foreach (var c in sb.children) Run(c, target, targetName, path);
                return;
            }
            var a = t as IAnimation;
            if (a == null) return;
            if (target == null && targetName != null)
            {
                var owner = t.nameScopeOwner ?? nameScopeOwner;
                target = owner == null ? null : owner.FindName(targetName) as DependencyObject;
                if (target == null) throw new InvalidOperationException("Cannot resolve TargetName " + targetName + ".");
            }
            if (target == null || path == null) throw new InvalidOperationException("Storyboard target or TargetProperty not set.");
            DependencyObject obj;
            DependencyProperty dp;
            PropertyInfo clr;
            path.Resolve(target, out obj, out dp, out clr);
            object current = dp != null ? obj.GetValue(dp) : clr.GetValue(obj, null);
            object end = a.EndValue(current);
            if (dp != null)
            {
                obj.SetAnimatedValue(dp, end);
                held.Add(new KeyValuePair<DependencyObject, DependencyProperty>(obj, dp));
            }
            else clr.SetValue(obj, end, null);
        }

        /// <summary>Stops the storyboard: animated values are released and the targets show their own values again.</summary>
        public void Stop()
        {
            generation++;
            foreach (var h in held) h.Key.ClearAnimatedValue(h.Value);
            held.Clear();
        }
    }

    internal interface IAnimation { object EndValue(object current); }

    public sealed class DoubleAnimation : Timeline, IAnimation
    {
        public double? From { get; set; }
        public double? To { get; set; }
        object IAnimation.EndValue(object current)
        {
            if (To.HasValue) return To.Value;
            // With only From set, this stub holds From as the end value, unlike Silverlight, which
            // animates from From back to the property's base value.
            return From ?? current;
        }
    }

}

namespace System.Windows
{
    /// <summary>A path to the animated property: "Opacity", "(Canvas.Left)", "(UIElement.RenderTransform).(ScaleTransform.ScaleX)",
    /// or a dotted walk through properties where a type name or a TransformGroup child's kind may stand for a step.</summary>
    public sealed class PropertyPath
    {
        public PropertyPath(string path) { Path = path; }
        public PropertyPath(object parameter) { Path = parameter is DependencyProperty ? ((DependencyProperty)parameter).Name : Convert.ToString(parameter); dpParameter = parameter as DependencyProperty; }
        readonly DependencyProperty dpParameter;
        public string Path { get; private set; }

        internal void Resolve(DependencyObject root, out DependencyObject obj, out DependencyProperty dp, out PropertyInfo clr)
        {
            obj = root; dp = dpParameter; clr = null;
            if (dp != null) return;
            var steps = Split(Path);
            object cur = root;
            for (int i = 0; i < steps.Count; i++)
            {
                string step = steps[i];
                if (step.StartsWith("[", StringComparison.Ordinal) && i < steps.Count - 1)
                {
                    cur = ((System.Collections.IList)cur)[int.Parse(step.Trim('[', ']'))];
                    continue;
                }
                string owner = null;
                int dot = step.LastIndexOf('.');
                if (dot > 0) { owner = step.Substring(0, dot); step = step.Substring(dot + 1); }
                bool last = i == steps.Count - 1;
                var d = cur as DependencyObject;
                DependencyProperty found = null;
                if (owner != null)
                {
                    var ownerType = XamlLoader.FindStandInType(owner);
                    if (ownerType != null) found = DependencyProperty.Find(ownerType, step);
                }
                if (found == null && d != null) found = DependencyProperty.Find(d.GetType(), step);
                var pi = found == null ? cur.GetType().GetProperty(step) : null;
                if (last)
                {
                    if (found != null) { obj = d; dp = found; return; }
                    if (pi != null) { obj = d; clr = pi; return; }
                    throw new InvalidOperationException("Cannot resolve TargetProperty " + Path + ".");
                }
                if (found != null) { cur = d.GetValue(found); continue; }
                if (pi != null) { cur = pi.GetValue(cur, null); continue; }
                // This step and the TransformGroup lookup below accept a step that names the
                // current object's own type, or a child found by the start of its type name;
                // Silverlight resolves only owner-qualified properties such as
                // (TransformGroup.Children)[0].
                if (cur.GetType().Name == step) continue;
                var group = cur as System.Windows.Media.TransformGroup;
                if (group != null)
                {
                    var child = group.Children.FirstOrDefault(c => c.GetType().Name.StartsWith(step, StringComparison.Ordinal));
                    if (child != null) { cur = child; continue; }
                }
                throw new InvalidOperationException("Cannot resolve TargetProperty " + Path + ".");
            }
            throw new InvalidOperationException("Cannot resolve TargetProperty " + Path + ".");
        }

        /// <summary>Splits at dots outside parentheses; "(A.B)" stays one step "A.B", "Children[0]" becomes "Children" and an index step.</summary>
        static List<string> Split(string path)
        {
            var steps = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= path.Length; i++)
            {
                if (i == path.Length || (path[i] == '.' && depth == 0))
                {
                    string s = path.Substring(start, i - start).Trim();
                    int br = s.IndexOf('[');
                    string rest = null;
                    if (br >= 0) { rest = s.Substring(br); s = s.Substring(0, br); }
                    s = s.Trim('(', ')');
                    if (s.Length > 0) steps.Add(s);
                    if (rest != null) steps.Add(rest);
                    start = i + 1;
                }
                else if (path[i] == '(') depth++;
                else if (path[i] == ')') depth--;
            }
            return steps;
        }
    }
}
