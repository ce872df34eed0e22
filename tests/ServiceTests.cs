/*
 * Tests a data service client against a host started in-process and a month data service client
 * against a separate host process. It also checks the wire format shared by the client's and the
 * server's copies of one record type. The shared helpers are internal so the proxy tests can reuse
 * them. FreePort picks a loopback port, Call turns an event-based XxxAsync call into a blocking
 * wait, and StartWelbeVikWeb/StopWelbeVikWeb run the external host and end it through its standard
 * input. Data service tests run inside WithDataService, which gives each test a fresh host and
 * closes it afterwards.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using Xunit;
using ElbeNo.DataServiceReference;
using WelbeVik.MonthServiceReference;

namespace ProjectTests
{
    // 007's DataService client against the DataService stand-in (stubs/DataService), and 006's MonthDataService client
    // against 001 run by its host program (stubs/WelbeVikWebHost), all on 127.0.0.1.
    public class ServiceTests
    {
        static readonly DateTime Day = new DateTime(2009, 3, 2);

        internal static int FreePort()
        {
            // Binding to port 0 lets the operating system choose an unused port; the listener is
            // stopped right after the number is read so the host can bind to it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // One XxxAsync call, waiting for its XxxCompleted. InvokeAsync posts the completion to the captured
        // SynchronizationContext; with none it goes to the thread pool, so this thread can wait for it.
        internal static T Call<T>(Action<EventHandler<T>> subscribe, Action call) where T : AsyncCompletedEventArgs
        {
            T result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler stores the event args and signals done; it is attached before the call
            // starts so a fast completion cannot be missed.
            subscribe((s, e) => { result = e; done.Set(); });
            SynchronizationContext old = SynchronizationContext.Current;
            // The context is cleared only around call(), so the proxy captures none when the
            // operation starts. The caller's own context is restored in finally even if call
            // throws.
            SynchronizationContext.SetSynchronizationContext(null);
            try { call(); } finally { SynchronizationContext.SetSynchronizationContext(old); }
            // Waits at most 20 seconds; on timeout the assertion fails with "no reply" instead of
            // hanging the run.
            Assert.True(done.WaitOne(20000), "no reply");
            return result;
        }

        // Runs 001's host program in its own process (with its own App.config, which holds the connection string) on the
        // given loopback port, and returns once it listens. StopWelbeVikWeb ends it.
        internal static Process StartWelbeVikWeb(int port)
        {
            // The host executable is expected in the test assembly's base directory.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WelbeVikWebHost.exe");
            // Under Mono the exe is started through the mono launcher with its quoted path first,
            // giving mono "path" port. Otherwise the exe runs directly with the port as its only
            // argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            Process host = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + port)
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // Blocks until the host writes its first line; null means the output ended before any
            // line was written.
            string line = host.StandardOutput.ReadLine();
            if (line == null || !line.Contains("listening"))
            {
                // Kills a process that is still running but did not report listening, so no stray
                // host outlives the failed start.
                if (!host.HasExited)
                    host.Kill();
                throw new InvalidOperationException("001's host did not start: " + line);
            }
            return host;
        }

        internal static void StopWelbeVikWeb(Process host)
        {
            // Writes an empty line to the host's standard input as its stop signal, then allows 10
            // seconds for it to exit before killing it.
            host.StandardInput.WriteLine();
            if (!host.WaitForExit(10000))
                host.Kill();
        }

        static SLPlannerItem Item(string subject, int fromHour, int toHour)
        {
            // Car is derived from the subject, so "inside" gets "car inside" and a read-back
            // item's Car shows it kept its own fields.
            return new SLPlannerItem { Subject = subject, StartTime = Day.AddHours(fromHour), EndTime = Day.AddHours(toHour), ResourceID = 1, Car = "car " + subject };
        }

        static void WithDataService(Action<DataServiceClient> test)
        {
            int port = FreePort();
            ServiceHost host = ElbeNo.Web.Program.Start(port);
            try { test(new DataServiceClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:" + port + "/DataService.svc"))); }
            finally { host.Close(); }
        }

        static int Insert(DataServiceClient client, SLPlannerItem item)
        {
            ElbeNo.DataServiceReference.InsertItemCompletedEventArgs e = Call<ElbeNo.DataServiceReference.InsertItemCompletedEventArgs>(h => client.InsertItemCompleted += h, () => client.InsertItemAsync(item));
            Assert.Null(e.Error);
            // Returns the ID the service assigned to the inserted item.
            return e.Result;
        }

        static SLPlannerItem[] Get(DataServiceClient client, DateTime from, DateTime to)
        {
            ElbeNo.DataServiceReference.GetItemsCompletedEventArgs e = Call<ElbeNo.DataServiceReference.GetItemsCompletedEventArgs>(h => client.GetItemsCompleted += h, () => client.GetItemsAsync(from, to));
            Assert.Null(e.Error);
            return e.Result.ToArray();
        }

        [Fact]
        public void ElbeNoDataService_GetItemsReturnsTheInsertedItemsThatOverlapTheWindow()
        {
            WithDataService(client =>
            {
                // The window is 08:00–12:00 against five items. 06–07 ends before it, 07–09 ends
                // inside, 10–11 is inside, 11–13 starts inside, and 13–14 starts after it. The
                // three middle items must come back in that order.
                int[] ids = new[] { Item("before", 6, 7), Item("ends inside", 7, 9), Item("inside", 10, 11), Item("starts inside", 11, 13), Item("after", 13, 14) }
                    .Select(i => Insert(client, i)).ToArray();
                Assert.Equal(5, ids.Distinct().Count());
                SLPlannerItem[] items = Get(client, Day.AddHours(8), Day.AddHours(12));
                Assert.Equal(new[] { "ends inside", "inside", "starts inside" }, items.Select(i => i.Subject).ToArray());
                // items[1] is "inside", the third item inserted, so its ID must equal ids[2].
                Assert.Equal(ids[2], items[1].ID);
                Assert.Equal("car inside", items[1].Car);
                Assert.Equal(Day.AddHours(11), items[1].EndTime);
            });
        }

        [Fact]
        public void ElbeNoDataService_UpdateEventAndDeleteEventChangeTheStoredItems()
        {
            WithDataService(client =>
            {
                Insert(client, Item("one", 8, 9));
                Insert(client, Item("two", 10, 11));
                SLPlannerItem[] stored = Get(client, Day, Day.AddDays(1));
                stored[0].Owner = "owner";
                stored[0].Type = 2;
                stored[0].StartTime = Day.AddHours(15);
                stored[0].EndTime = Day.AddHours(16);
                Assert.Null(Call<AsyncCompletedEventArgs>(h => client.UpdateEventCompleted += h, () => client.UpdateEventAsync(stored[0])).Error);
                Assert.Null(Call<AsyncCompletedEventArgs>(h => client.DeleteEventCompleted += h, () => client.DeleteEventAsync(stored[1])).Error);
                SLPlannerItem after = Assert.Single(Get(client, Day, Day.AddDays(1)));
                // Compares four fields in one array so a mismatch reports them side by side;
                // Subject "one" shows that the update kept the field it was not asked to change.
                Assert.Equal(new object[] { "one", "owner", 2, Day.AddHours(15) }, new object[] { after.Subject, after.Owner, after.Type, after.StartTime });
                // 08:00–09:00 was the old slot of "one"; an empty result shows the update moved
                // the item rather than adding a copy.
                Assert.Empty(Get(client, Day.AddHours(8), Day.AddHours(9)));
            });
        }

        // 006's proxy against 001 hosted by WelbeVikWebHost. No SQL Server can be had here: GetItems runs up to its
        // query, whose connection fails, and the client gets the server's internal-error fault.
        [Fact]
        public void WelbeVik_DoWorkRoundTripsThroughHosted001AndGetItemsFaultsOnTheMissingDatabase()
        {
            int port = FreePort();
            Process host = StartWelbeVikWeb(port);
            try
            {
                MonthDataServiceClient client = new MonthDataServiceClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:" + port + "/MonthDataService.svc"));
                Assert.Null(Call<AsyncCompletedEventArgs>(h => client.DoWorkCompleted += h, () => client.DoWorkAsync()).Error);
                WelbeVik.MonthServiceReference.GetItemsCompletedEventArgs e = Call<WelbeVik.MonthServiceReference.GetItemsCompletedEventArgs>(h => client.GetItemsCompleted += h,
                    () => client.GetItemsAsync(DateTime.Today, DateTime.Today.AddDays(1)));
                // Assert.IsType requires exactly FaultException, so a typed FaultException<T> or a
                // plain communication error fails here, as does any other fault code name.
                Assert.Equal("InternalServiceFault", Assert.IsType<FaultException>(e.Error).Code.Name);
            }
            finally { StopWelbeVikWeb(host); }
        }

        // The record 006 sends to InsertItem and UpdateEvent must read back as 001's SLMonthPlannerItem, every field.
        [Fact]
        public void WelbeVik_ClientItemReadsAs001sItemOnTheWire()
        {
            DateTime t = new DateTime(2009, 3, 2, 8, 0, 0);
            var sent = new WelbeVik.MonthServiceReference.SLMonthPlannerItem { ID = 7, Subject = "s", Notes = "n", StartTime = t, EndTime = t.AddHours(1),
                FirstStartTime = t.AddDays(-7), FirstEndTime = t.AddDays(-7).AddHours(1), Recurrency = "RRULE:FREQ=WEEKLY", ResourceID = 3 };
            MemoryStream wire = new MemoryStream();
            // Writes with the client proxy's type and reads the same bytes as the server's type.
            // This only succeeds when both types share the data contract name, namespace and
            // member names.
            new DataContractSerializer(typeof(WelbeVik.MonthServiceReference.SLMonthPlannerItem)).WriteObject(wire, sent);
            // Rewinds the stream so ReadObject starts at the first byte written.
            wire.Position = 0;
            WelbeVik.Web.SLMonthPlannerItem got = (WelbeVik.Web.SLMonthPlannerItem)new DataContractSerializer(typeof(WelbeVik.Web.SLMonthPlannerItem)).ReadObject(wire);
            Assert.Equal(new object[] { 7, "s", "n", t, t.AddHours(1), t.AddDays(-7), t.AddDays(-7).AddHours(1), "RRULE:FREQ=WEEKLY", 3 },
                new object[] { got.ID, got.Subject, got.Notes, got.StartTime, got.EndTime, got.FirstStartTime, got.FirstEndTime, got.Recurrency, got.ResourceID });
        }
    }
}
