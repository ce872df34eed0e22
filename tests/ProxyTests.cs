/*
 * Drives the generated client proxies of two planner services through full asynchronous round
 * trips against hosts started in-process on loopback ports. Each test picks a free port with
 * ServiceTests.FreePort, starts a host there, builds a client over BasicHttpBinding, and closes
 * the host in a finally block so the port is released even when an assertion throws. Every service
 * call goes through Call, which waits for the matching Completed event and fails the test on any
 * error. The tests insert items, read them back by time window, and then update or delete what
 * they read.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using Xunit;
using SolsaVan.OnlinePlannerDemo3ServiceReference;
using VelvoTra.OnlineSLPlannerDataService;

namespace ProjectTests
{
    // 003 and 004's client proxies against their stand-in servers, hosted here on 127.0.0.1.
    public class ProxyTests
    {
        /// <summary>
        /// Fixed midnight base date; every item time below is an hour offset from it, so
        /// Day.AddHours(8) is 08:00 on that day.
        /// </summary>
        static readonly DateTime Day = new DateTime(2009, 3, 2);

        static EndpointAddress Address(int port, string service)
        {
            return new EndpointAddress("http://127.0.0.1:" + port + "/" + service + ".svc");
        }

        // One XxxAsync call through ServiceTests.Call, which must complete without an error.
        static T Call<T>(Action<EventHandler<T>> subscribe, Action call) where T : AsyncCompletedEventArgs
        {
            T result = ServiceTests.Call(subscribe, call);
            // Asserting here lets the tests read Result directly without checking Error, and a
            // server fault fails the test at the call that caused it.
            Assert.Null(result.Error);
            return result;
        }

        static SLPlannerDemo3Item Demo3Item(string subject, int fromHour, int toHour)
        {
            // LinkType and Image are the same for every item, so any read-back item can be checked
            // for Image "a.png".
            return new SLPlannerDemo3Item { Subject = subject, StartTime = Day.AddHours(fromHour), EndTime = Day.AddHours(toHour), LinkType = 1, Image = "a.png" };
        }

        static SLPlannerItemDemo1 Demo1Item(string subject, int fromHour, int toHour, int resource)
        {
            return new SLPlannerItemDemo1 { Subject = subject, StartTime = Day.AddHours(fromHour), EndTime = Day.AddHours(toHour), ResourceID = resource };
        }

        [Fact]
        public void PlannerDemo3_InsertedItemsOverlappingTheWindowComeBackFromGetItems()
        {
            int port = ServiceTests.FreePort();
            ServiceHost host = SolsaVan.Web.PlannerDemo3Service.Start(port);
            try
            {
                PlannerDemo3ServiceClient client = new PlannerDemo3ServiceClient(new BasicHttpBinding(), Address(port, "PlannerDemo3Service"));
                // DoWork carries no data; calling it first checks that the host answers before any
                // stored state is involved.
                Call<AsyncCompletedEventArgs>(h => client.DoWorkCompleted += h, () => client.DoWorkAsync());
                // Each insert finishes before the next starts, because Call blocks until its
                // completion arrives.
                foreach (SLPlannerDemo3Item item in new[] { Demo3Item("starts before", 7, 9), Demo3Item("inside", 10, 11), Demo3Item("after", 13, 14) })
                    Call<AsyncCompletedEventArgs>(h => client.InsertItemCompleted += h, () => client.InsertItemAsync(item));
                var items = Call<SolsaVan.OnlinePlannerDemo3ServiceReference.GetItemsCompletedEventArgs>(h => client.GetItemsCompleted += h,
                    () => client.GetItemsAsync(Day.AddHours(8), Day.AddHours(12))).Result;
                // The window is 08:00 to 12:00. "starts before" (07–09) overlaps it, "inside"
                // (10–11) lies within it, and "after" (13–14) starts past its end and is excluded.
                // The assertion also fixes the order.
                Assert.Equal(new[] { "starts before", "inside" }, items.Select(i => i.Subject).ToArray());
                Assert.Equal(Day.AddHours(10), items[1].StartTime);
                Assert.Equal("a.png", items[1].Image);
                // The items were sent with no ID set, so distinct IDs show that the server
                // assigned them.
                Assert.NotEqual(items[0].ID, items[1].ID);
            }
            finally { host.Close(); }
        }

        [Fact]
        public void PlannerDemo3_UpdateEventAndDeleteEventChangeTheStoredItems()
        {
            int port = ServiceTests.FreePort();
            ServiceHost host = SolsaVan.Web.PlannerDemo3Service.Start(port);
            try
            {
                PlannerDemo3ServiceClient client = new PlannerDemo3ServiceClient(new BasicHttpBinding(), Address(port, "PlannerDemo3Service"));
                // Reads the whole day so every inserted item comes back; it is a function because
                // it runs once before the changes and once after.
                Func<SLPlannerDemo3Item[]> get = () => Call<SolsaVan.OnlinePlannerDemo3ServiceReference.GetItemsCompletedEventArgs>(h => client.GetItemsCompleted += h,
                    () => client.GetItemsAsync(Day, Day.AddDays(1))).Result.ToArray();
                foreach (SLPlannerDemo3Item item in new[] { Demo3Item("one", 8, 9), Demo3Item("two", 10, 11) })
                    Call<AsyncCompletedEventArgs>(h => client.InsertItemCompleted += h, () => client.InsertItemAsync(item));
                // The items passed to UpdateEvent and DeleteEvent come from this read, so they
                // carry the IDs the server returned.
                SLPlannerDemo3Item[] stored = get();
                stored[0].Subject = "moved";
                stored[0].StartTime = Day.AddHours(15);
                stored[0].EndTime = Day.AddHours(16);
                Call<AsyncCompletedEventArgs>(h => client.UpdateEventCompleted += h, () => client.UpdateEventAsync(stored[0]));
                Call<AsyncCompletedEventArgs>(h => client.DeleteEventCompleted += h, () => client.DeleteEventAsync(stored[1]));
                // Two items went in and one was deleted; Assert.Single fails if the delete had no
                // effect or the update added a record.
                SLPlannerDemo3Item after = Assert.Single(get());
                Assert.Equal("moved", after.Subject);
                Assert.Equal(Day.AddHours(15), after.StartTime);
            }
            finally { host.Close(); }
        }

        [Fact]
        public void DataServiceSLPlanner_GetItemsReturnsTheUsersItemsOverlappingTheWindow()
        {
            int port = ServiceTests.FreePort();
            ServiceHost host = VelvoTra.Web.DataServiceSLPlanner.Start(port);
            try
            {
                DataServiceSLPlannerClient client = new DataServiceSLPlannerClient(new BasicHttpBinding(), Address(port, "DataServiceSLPlanner"));
                Call<AsyncCompletedEventArgs>(h => client.DoWorkCompleted += h, () => client.DoWorkAsync());
                // Only resource 1 is queried below. The first item overlaps 08:00–12:00 at
                // 08:00–09:00; the second lies inside the window but belongs to resource 2; the
                // third is resource 1 but after the window.
                foreach (SLPlannerItemDemo1 item in new[] { Demo1Item("mine, ends inside", 7, 9, 1), Demo1Item("someone else's", 10, 11, 2), Demo1Item("mine, later", 13, 14, 1) })
                    Call<AsyncCompletedEventArgs>(h => client.InsertItemCompleted += h, () => client.InsertItemAsync(item));
                var items = Call<VelvoTra.OnlineSLPlannerDataService.GetItemsCompletedEventArgs>(h => client.GetItemsCompleted += h,
                    () => client.GetItemsAsync(Day.AddHours(8), Day.AddHours(12), "1")).Result;
                SLPlannerItemDemo1 found = Assert.Single(items);
                Assert.Equal("mine, ends inside", found.Subject);
                Assert.Equal(Day.AddHours(9), found.EndTime);
            }
            finally { host.Close(); }
        }

        [Fact]
        public void DataServiceSLPlanner_UpdateEventAndDeleteEventChangeTheStoredItems()
        {
            int port = ServiceTests.FreePort();
            ServiceHost host = VelvoTra.Web.DataServiceSLPlanner.Start(port);
            try
            {
                DataServiceSLPlannerClient client = new DataServiceSLPlannerClient(new BasicHttpBinding(), Address(port, "DataServiceSLPlanner"));
                Func<SLPlannerItemDemo1[]> get = () => Call<VelvoTra.OnlineSLPlannerDataService.GetItemsCompletedEventArgs>(h => client.GetItemsCompleted += h,
                    () => client.GetItemsAsync(Day, Day.AddDays(1), "3")).Result.ToArray();
                // All items are on resource 3, matching the "3" that get filters by.
                foreach (SLPlannerItemDemo1 item in new[] { Demo1Item("one", 8, 9, 3), Demo1Item("two", 10, 11, 3) })
                    Call<AsyncCompletedEventArgs>(h => client.InsertItemCompleted += h, () => client.InsertItemAsync(item));
                SLPlannerItemDemo1[] stored = get();
                stored[0].Subject = "renamed";
                Call<AsyncCompletedEventArgs>(h => client.UpdateEventCompleted += h, () => client.UpdateEventAsync(stored[0]));
                Call<AsyncCompletedEventArgs>(h => client.DeleteEventCompleted += h, () => client.DeleteEventAsync(stored[1]));
                Assert.Equal("renamed", Assert.Single(get()).Subject);
            }
            finally { host.Close(); }
        }
    }
}
