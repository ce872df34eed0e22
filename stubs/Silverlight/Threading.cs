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

        public bool CheckAccess() { return true; }

        public DispatcherOperation BeginInvoke(Action a) { return Enqueue(a, new object[0]); }
        public DispatcherOperation BeginInvoke(Delegate d, params object[] args) { return Enqueue(d, args ?? new object[0]); }

        DispatcherOperation Enqueue(Delegate d, object[] args)
        {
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
        public void OperationStarted() { Interlocked.Increment(ref pendingOperations); }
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
            try { op.method.DynamicInvoke(op.args); }
            catch (System.Reflection.TargetInvocationException ex)
            {
                var app = Application.Current;
                if (app == null || !app.RaiseUnhandledException(ex.InnerException)) throw new InvalidOperationException("Unhandled exception on the UI queue: " + ex.InnerException.Message, ex.InnerException);
            }
            return true;
        }

        readonly List<Thread> handedOver = new List<Thread>();

        /// <summary>A worker thread runs completion work that belongs on the UI queue: the pump runs nothing until that thread is idle again.</summary>
        public void HandOver(Thread worker)
        {
            lock (handedOver) handedOver.Add(worker);
        }

        static bool Parked(Thread t) { return !t.IsAlive || (t.ThreadState & (ThreadState.WaitSleepJoin | ThreadState.Stopped)) != 0; }

        void WaitForHandedOver(DateTime until)
        {
            while (DateTime.UtcNow < until)
            {
                lock (handedOver)
                {
                    if (handedOver.Count == 0) return;
                    var parked = handedOver.Where(Parked).ToList();
                    if (parked.Count > 0)
                    {
                        Thread.Sleep(10);
                        foreach (var t in parked) if (Parked(t)) handedOver.Remove(t);
                        continue;
                    }
                }
                Thread.Sleep(5);
            }
        }

        /// <summary>Runs queued items and due timers until the queue is empty and no operation is pending (waits up to the bound for those).</summary>
        public bool PumpUntilIdle(TimeSpan bound)
        {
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
                if (pendingOperations <= 0) return true;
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
