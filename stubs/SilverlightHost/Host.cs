// Stand-in for the Silverlight runtime: the browser plug-in's part. Loads an app assembly, creates its Application
// subclass, raises Startup, gives RootVisual its size and Loaded event, brings WCF replies back onto the UI queue,
// pumps that queue until idle and prints the visual tree as text (the screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Xml.Linq;

namespace SilverlightHost
{
    public class Host : MarshalByRefObject
    {
        public Host()
        {
            Width = 1024;
            Height = 768;
            Bound = TimeSpan.FromSeconds(15);
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var name = new AssemblyName(e.Name).Name;
                if (name == typeof(Host).Assembly.GetName().Name) return typeof(Host).Assembly;
                foreach (var dir in new[] { appDirectory, callerDirectory })
                {
                    if (dir == null) continue;
                    foreach (var ext in new[] { ".dll", ".exe" })
                    {
                        var path = Path.Combine(dir, name + ext);
                        if (File.Exists(path)) return Assembly.LoadFrom(path);
                    }
                }
                return null;
            };
        }

        string appDirectory;
        /// <summary>The starting domain's base directory, so delegates handed to Run and Get find their assembly here.</summary>
        string callerDirectory;
        static readonly Dictionary<Host, AppDomain> domains = new Dictionary<Host, AppDomain>();

        public double Width { get; set; }
        public double Height { get; set; }
        /// <summary>How long Pump waits at most for pending service replies.</summary>
        public TimeSpan Bound { get; set; }
        public Application App { get; private set; }
        public FrameworkElement RootVisual { get; private set; }

        public override object InitializeLifetimeService() { return null; }

        /// <summary>Starts the app in a new application domain whose configuration is the app's ServiceReferences.ClientConfig
        /// (the file beside the assembly when none is given), as Silverlight reads it.</summary>
        public static Host CreateInDomain(string assemblyPath, string clientConfigPath = null)
        {
            assemblyPath = Path.GetFullPath(assemblyPath);
            string dir = Path.GetDirectoryName(assemblyPath);
            if (clientConfigPath == null)
            {
                var beside = Path.Combine(dir, "ServiceReferences.ClientConfig");
                if (File.Exists(beside)) clientConfigPath = beside;
            }
            var setup = new AppDomainSetup { ApplicationBase = dir };
            if (clientConfigPath != null) setup.ConfigurationFile = UiQueue.WriteConfig(Path.GetFullPath(clientConfigPath));
            var domain = AppDomain.CreateDomain("Silverlight app " + Path.GetFileNameWithoutExtension(assemblyPath), null, setup);
            var host = (Host)domain.CreateInstanceFromAndUnwrap(typeof(Host).Assembly.Location, typeof(Host).FullName);
            lock (domains) domains[host] = domain;
            host.SetCallerDirectory(AppDomain.CurrentDomain.BaseDirectory);
            try { host.Start(assemblyPath); }
            catch { Unload(host); throw; }
            return host;
        }

        void SetCallerDirectory(string dir) { callerDirectory = dir; }

        /// <summary>Ends an app started with CreateInDomain (its application domain is unloaded).</summary>
        public static void Unload(Host host)
        {
            AppDomain domain;
            lock (domains) { if (!domains.TryGetValue(host, out domain)) return; domains.Remove(host); }
            string config = domain.SetupInformation.ConfigurationFile;
            AppDomain.Unload(domain);
            if (config != null && Path.GetFileName(config).StartsWith(UiQueue.TempPrefix, StringComparison.Ordinal)) File.Delete(config);
        }

        /// <summary>Runs code against the app in its domain as the user or browser would (exceptions go to UnhandledException first), then pumps.
        /// Across domains the delegate must be serializable: a lambda that captures nothing, or a static method.</summary>
        public void Run(Action<Host> action)
        {
            AsPlugin(() => action(this));
            Pump();
        }

        /// <summary>Reads something from the app in its domain (the result must be serializable across domains).</summary>
        public T Get<T>(Func<Host, T> read) { return read(this); }

        /// <summary>Loads the app assembly, creates its Application, raises Startup, then gives RootVisual its size and Loaded, pumping after each.</summary>
        public void Start(string assemblyPath)
        {
            assemblyPath = Path.GetFullPath(assemblyPath);
            appDirectory = Path.GetDirectoryName(assemblyPath);
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
            Dispatcher.Main.BindToCurrentThread();
            var asm = Assembly.LoadFrom(assemblyPath);
            var appType = asm.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            if (appType == null) throw new InvalidOperationException("No Application subclass in " + asm.GetName().Name + ".");
            try { App = (Application)Activator.CreateInstance(appType); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
            AsPlugin(() => App.RaiseStartup());
            Pump();
            RootVisual = App.RootVisual as FrameworkElement;
            if (RootVisual == null) return; // the page shows nothing (an error handled in UnhandledException shows in the window records)
            RootVisual.SetHostSize(Width, Height);
            AsPlugin(() => RootVisual.RaiseLoaded());
            Pump();
        }

        /// <summary>An exception in app code called by the plug-in goes to Application.UnhandledException; unhandled, it stops the host.</summary>
        void AsPlugin(Action a)
        {
            try { Dispatcher.Main.RunAsUi(a, Bound); }
            catch (Exception ex)
            {
                if (!App.RaiseUnhandledException(ex)) throw;
            }
        }

        /// <summary>Runs the UI queue until it is idle and no service reply is pending (within Bound); false if replies were still pending.</summary>
        public bool Pump()
        {
            return Dispatcher.Main.PumpUntilIdle(Bound);
        }

        /// <summary>Clicks the named button (found with FindName from the root), then pumps.</summary>
        public void Click(string name)
        {
            var b = RootVisual == null ? null : RootVisual.FindName(name) as ButtonBase;
            if (b == null) throw new ArgumentException("No button named " + name + ".");
            AsPlugin(b.RaiseClick);
            Pump();
        }

        /// <summary>The screen: one line per visible element (type, x:Name, Canvas position, size, Text or Content), then what the page asked of the browser.</summary>
        public string PrintTree()
        {
            var sb = new StringBuilder();
            if (RootVisual == null) sb.AppendLine("(no root visual)");
            Print(RootVisual, 0, sb);
            foreach (var m in HtmlPage.Window.Messages) sb.AppendLine("window message: " + m);
            foreach (var n in HtmlPage.Window.Navigated) sb.AppendLine("window navigate: " + n);
            foreach (var e in HtmlPage.Window.Evaluated) sb.AppendLine("window eval: " + e);
            return sb.ToString();
        }

        static string Num(double d) { return double.IsNaN(d) ? "auto" : Math.Round(d, 1).ToString(CultureInfo.InvariantCulture); }

        static void Print(UIElement e, int depth, StringBuilder sb)
        {
            if (e == null) return;
            sb.Append(' ', depth * 2).Append(e.GetType().Name);
            var fe = e as FrameworkElement;
            if (fe != null && !string.IsNullOrEmpty(fe.Name)) sb.Append(" #").Append(fe.Name);
            if (VisualTreeHelperParent(e) is Canvas) sb.Append(" @").Append(Num(Canvas.GetLeft(e))).Append(',').Append(Num(Canvas.GetTop(e)));
            if (fe != null) sb.Append(' ').Append(Num(fe.ActualWidth)).Append('x').Append(Num(fe.ActualHeight));
            string text = TextOf(e);
            if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            if (e.Visibility == Visibility.Collapsed) { sb.AppendLine(" (collapsed)"); return; }
            sb.AppendLine();
            int n = System.Windows.Media.VisualTreeHelper.GetChildrenCount(e);
            for (int i = 0; i < n; i++) Print((UIElement)System.Windows.Media.VisualTreeHelper.GetChild(e, i), depth + 1, sb);
        }

        static DependencyObject VisualTreeHelperParent(UIElement e) { return System.Windows.Media.VisualTreeHelper.GetParent(e); }

        static string TextOf(UIElement e)
        {
            var tb = e as TextBlock; if (tb != null) return tb.Text;
            var tx = e as TextBox; if (tx != null) return tx.Text;
            var tg = e as ToggleButton; if (tg != null && tg.Content is string) return tg.Content + (tg.IsChecked == true ? " [x]" : " [ ]");
            var cc = e as ContentControl; if (cc != null && cc.Content != null && !(cc.Content is UIElement)) return cc.Content.ToString();
            var sel = e as Selector; if (sel != null && sel.SelectedItem != null) { var item = sel.SelectedItem as ContentControl; return item != null ? Convert.ToString(item.Content) : sel.SelectedItem.ToString(); }
            var cal = e as System.Windows.Controls.Calendar; if (cal != null && cal.SelectedDate.HasValue) return cal.SelectedDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            var dp = e as DatePicker; if (dp != null && dp.SelectedDate.HasValue) return dp.SelectedDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            var img = e as Image; if (img != null && img.Source != null) return img.Source.ToString();
            return null;
        }
    }
}
