// Stand-in for the Silverlight runtime: System.Windows.Threading. One UI queue per process: BeginInvoke and
// DispatcherTimer feed it, and the host pumps it (Dispatcher.Current.Pump*).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace System.Windows.Threading
{
    public sealed class DispatcherOperation
    {
        internal readonly Delegate method;
        internal readonly object[] args;
        internal DispatcherOperation(Delegate method, object[] args) { this.method = method; this.args = args; }
    }

    public sealed class Dispatcher
    {
        static readonly Dispatcher current = new Dispatcher();
        readonly Queue<DispatcherOperation> queue = new Queue<DispatcherOperation>();
        readonly AutoResetEvent posted = new AutoResetEvent(false);
        internal readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        int pendingOperations;

        Dispatcher() { }

        internal static Dispatcher Current { get { return current; } }

        public DispatcherOperation BeginInvoke(Action a) { return Enqueue(a, new object[0]); }
        public DispatcherOperation BeginInvoke(Delegate d, params object[] args) { return Enqueue(d, args ?? new object[0]); }

        DispatcherOperation Enqueue(Delegate d, object[] args)
        {
            Touch();
            var op = new DispatcherOperation(d, args);
            lock (queue) queue.Enqueue(op);
            posted.Set();
            return op;
        }

        // ---- the host's part ----

        /// <summary>The process's UI dispatcher (the one DependencyObject.Dispatcher and Deployment.Current.Dispatcher give).</summary>
        public static Dispatcher Main { get { return current; } }

        /// <summary>Asynchronous operations started on the UI context and not yet completed (pending WCF calls).</summary>
        public int PendingOperations { get { return pendingOperations; } }
        public void OperationStarted() { Interlocked.Increment(ref pendingOperations); posted.Set(); }

        /// <summary>How long the queue must stay empty, with nothing pending, to count as idle (the host sets it once service calls are
        /// in use, as a call may start on a worker thread a moment after the UI code asked for it).</summary>
        public TimeSpan SettleTime { get; set; }
        public void OperationCompleted() { Interlocked.Decrement(ref pendingOperations); posted.Set(); }

        /// <summary>Runs one queued item, if any. An exception goes to Application.UnhandledException; unhandled, it is rethrown.</summary>
        public bool RunOne()
        {
            DispatcherOperation op;
            lock (queue)
            {
                if (queue.Count == 0) return false;
                op = queue.Dequeue();
            }
            try
            {
                lock (uiLock)
                {
                    var a = op.method as Action;
                    if (a != null) a(); else op.method.DynamicInvoke(op.args);
                }
            }
            catch (Exception ex)
            {
                var inner = ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                var app = Application.Current;
                if (app == null || !app.RaiseUnhandledException(inner)) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(inner).Throw();
            }
            return true;
        }

        readonly List<Thread> handedOver = new List<Thread>();
        DateTime handedOverAt;
        static Thread uiThread;
        static readonly object uiLock = new object();
        static long lastForeignTouch;

        /// <summary>Makes the calling thread the UI thread (the host's).</summary>
        public void BindToCurrentThread() { uiThread = Thread.CurrentThread; }

        /// <summary>Called where other threads use UI objects: such a use waits while a queued UI item runs, and keeps the pump
        /// from starting new items while that thread is busy (completion handlers of service calls act as if on the UI thread).</summary>
        internal static void Touch()
        {
            var ui = uiThread;
            if (ui == null || Thread.CurrentThread == ui) return;
            Interlocked.Exchange(ref lastForeignTouch, DateTime.UtcNow.Ticks);
            lock (uiLock) { }
        }

        /// <summary>Runs host code (the plug-in raising events) as UI work: after handed-over workers are done, holding the UI lock.</summary>
        public void RunAsUi(Action action, TimeSpan bound)
        {
            if (uiThread == null) BindToCurrentThread();
            WaitForHandedOver(DateTime.UtcNow + bound);
            lock (uiLock) action();
        }

        /// <summary>A worker thread runs completion work that belongs on the UI queue: the pump runs nothing until it has left UI
        /// objects alone for a while.</summary>
        public void HandOver(Thread worker)
        {
            lock (handedOver) { handedOver.Add(worker); handedOverAt = DateTime.UtcNow; }
        }

        void WaitForHandedOver(DateTime until)
        {
            var quiet = TimeSpan.FromMilliseconds(100);
            while (DateTime.UtcNow < until)
            {
                lock (handedOver)
                {
                    if (handedOver.Count == 0) return;
                    var now = DateTime.UtcNow;
                    if (now - handedOverAt >= quiet && now - new DateTime(Interlocked.Read(ref lastForeignTouch)) >= quiet) { handedOver.Clear(); return; }
                }
                Thread.Sleep(2);
            }
        }

        /// <summary>Runs queued items and due timers until the queue is empty and no operation is pending (waits up to the bound for those).</summary>
        public bool PumpUntilIdle(TimeSpan bound)
        {
            if (uiThread == null) BindToCurrentThread();
            var until = DateTime.UtcNow + bound;
            while (true)
            {
                WaitForHandedOver(until);
                while (RunOne()) { }
                if (RunDueTimers()) continue;
                WaitForHandedOver(until);
                bool queued;
                lock (queue) queued = queue.Count > 0;
                if (queued) continue;
                if (pendingOperations <= 0)
                {
                    if (SettleTime <= TimeSpan.Zero || !posted.WaitOne(SettleTime)) return true;
                    continue;
                }
                var left = until - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return false;
                posted.WaitOne(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
            }
        }

        bool RunDueTimers()
        {
            var now = DateTime.UtcNow;
            var due = timers.Where(t => t.due <= now).ToList();
            foreach (var t in due) t.Fire();
            return due.Count > 0;
        }

        /// <summary>Fires every running timer once, as if its interval had passed.</summary>
        public void FireTimers()
        {
            foreach (var t in timers.ToList()) t.Fire();
        }
    }

    public class DispatcherTimer
    {
        internal DateTime due;
        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get { return Dispatcher.Current.timers.Contains(this); } }
        public event EventHandler Tick;

        public void Start()
        {
            due = DateTime.UtcNow + Interval;
            if (!IsEnabled) Dispatcher.Current.timers.Add(this);
        }

        public void Stop() { Dispatcher.Current.timers.Remove(this); }

        internal void Fire()
        {
            due = DateTime.UtcNow + Interval;
            var h = Tick;
            if (h != null) Dispatcher.Current.BeginInvoke(new Action(() => { if (IsEnabled) h(this, EventArgs.Empty); }));
        }
    }

    /// <summary>Posts to the UI dispatcher and counts the operations started on it (so the host knows when WCF replies are pending).</summary>
    public sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        readonly Dispatcher dispatcher;
        public DispatcherSynchronizationContext() : this(Dispatcher.Main) { }
        public DispatcherSynchronizationContext(Dispatcher dispatcher) { this.dispatcher = dispatcher; }
        public override void Post(SendOrPostCallback d, object state) { dispatcher.BeginInvoke(new Action(() => d(state))); }
        public override void Send(SendOrPostCallback d, object state) { d(state); }
        public override void OperationStarted() { dispatcher.OperationStarted(); }
        public override void OperationCompleted() { dispatcher.OperationCompleted(); }
        public override SynchronizationContext CreateCopy() { return this; }
    }
}
