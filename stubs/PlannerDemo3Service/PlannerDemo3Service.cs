// Stand-in for SolsaVan's PlannerDemo3Service server, which is not in the repo: the contract of
// 003's PlannerDemo3ServiceClient served synchronously over BasicHttpBinding on 127.0.0.1,
// keeping its items in memory.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;

namespace SolsaVan.Web
{
    [DataContract(Name = "SLPlannerDemo3Item", Namespace = "http://schemas.datacontract.org/2004/07/SolsaVan.Web")]
    public class SLPlannerDemo3Item
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Subject { get; set; }
        [DataMember(Order = 2)] public string Notes { get; set; }
        [DataMember(Order = 3)] public DateTime? StartTime { get; set; }
        [DataMember(Order = 4)] public DateTime? EndTime { get; set; }
        [DataMember(Order = 5)] public DateTime? FirstStartTime { get; set; }
        [DataMember(Order = 6)] public DateTime? FirstEndTime { get; set; }
        [DataMember(Order = 7)] public string Recurrency { get; set; }
        [DataMember(Order = 8)] public int? ResourceID { get; set; }
        [DataMember(Order = 9)] public int? LinkType { get; set; }
        [DataMember(Order = 10)] public int? LinkItem { get; set; }
        [DataMember(Order = 11)] public string Image { get; set; }
        [DataMember(Order = 12)] public int? TransitionType { get; set; }
    }

    [ServiceContract(Name = "PlannerDemo3Service", Namespace = "")]
    public interface IPlannerDemo3Service
    {
        [OperationContract(Action = "urn:PlannerDemo3Service/DoWork", ReplyAction = "urn:PlannerDemo3Service/DoWorkResponse")]
        void DoWork();

        [OperationContract(Action = "urn:PlannerDemo3Service/GetItems", ReplyAction = "urn:PlannerDemo3Service/GetItemsResponse")]
        List<SLPlannerDemo3Item> GetItems(DateTime StartTime, DateTime EndTime);

        [OperationContract(Action = "urn:PlannerDemo3Service/InsertItem", ReplyAction = "urn:PlannerDemo3Service/InsertItemResponse")]
        void InsertItem(SLPlannerDemo3Item newRecord);

        [OperationContract(Action = "urn:PlannerDemo3Service/DeleteEvent", ReplyAction = "urn:PlannerDemo3Service/DeleteEventResponse")]
        void DeleteEvent(SLPlannerDemo3Item deletedRecord);

        [OperationContract(Action = "urn:PlannerDemo3Service/UpdateEvent", ReplyAction = "urn:PlannerDemo3Service/UpdateEventResponse")]
        void UpdateEvent(SLPlannerDemo3Item updatedRecord);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class PlannerDemo3Service : IPlannerDemo3Service
    {
        private readonly List<SLPlannerDemo3Item> items = new List<SLPlannerDemo3Item>();
        private int lastID;

        public void DoWork()
        {
        }

        // The items that overlap the window [StartTime, EndTime].
        public List<SLPlannerDemo3Item> GetItems(DateTime StartTime, DateTime EndTime)
        {
            return items.Where(i => i.StartTime <= EndTime && i.EndTime >= StartTime).ToList();
        }

        public void InsertItem(SLPlannerDemo3Item newRecord)
        {
            newRecord.ID = ++lastID;
            items.Add(newRecord);
        }

        public void DeleteEvent(SLPlannerDemo3Item deletedRecord)
        {
            items.Remove(items.Single(i => i.ID == deletedRecord.ID));
        }

        public void UpdateEvent(SLPlannerDemo3Item updatedRecord)
        {
            items[items.IndexOf(items.Single(i => i.ID == updatedRecord.ID))] = updatedRecord;
        }

        // Hosts a new service with empty storage at http://127.0.0.1:port/PlannerDemo3Service.svc.
        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(new PlannerDemo3Service(), new Uri("http://127.0.0.1:" + port + "/PlannerDemo3Service.svc"));
            host.AddServiceEndpoint(typeof(IPlannerDemo3Service), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }

        // mono PlannerDemo3Service.exe [port]; the port defaults to the Port appSetting.
        public static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"]);
            ServiceHost host = Start(port);
            Console.WriteLine("PlannerDemo3Service stand-in listening at " + host.BaseAddresses[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
