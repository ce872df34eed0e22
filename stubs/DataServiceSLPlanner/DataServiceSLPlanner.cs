// Stand-in for VelvoTra's DataServiceSLPlanner server, which is not in the repo: the contract of
// 004's DataServiceSLPlannerClient served synchronously over BasicHttpBinding on 127.0.0.1,
// keeping its items in memory.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;

namespace VelvoTra.Web
{
    [DataContract(Name = "SLPlannerItemDemo1", Namespace = "http://schemas.datacontract.org/2004/07/VelvoTra.Web")]
    public class SLPlannerItemDemo1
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
    }

    [ServiceContract(Name = "DataServiceSLPlanner", Namespace = "")]
    public interface IDataServiceSLPlanner
    {
        [OperationContract(Action = "urn:DataServiceSLPlanner/DoWork", ReplyAction = "urn:DataServiceSLPlanner/DoWorkResponse")]
        void DoWork();

        [OperationContract(Action = "urn:DataServiceSLPlanner/GetItems", ReplyAction = "urn:DataServiceSLPlanner/GetItemsResponse")]
        List<SLPlannerItemDemo1> GetItems(DateTime StartTime, DateTime EndTime, string User);

        [OperationContract(Action = "urn:DataServiceSLPlanner/InsertItem", ReplyAction = "urn:DataServiceSLPlanner/InsertItemResponse")]
        void InsertItem(SLPlannerItemDemo1 newRecord);

        [OperationContract(Action = "urn:DataServiceSLPlanner/DeleteEvent", ReplyAction = "urn:DataServiceSLPlanner/DeleteEventResponse")]
        void DeleteEvent(SLPlannerItemDemo1 deletedRecord);

        [OperationContract(Action = "urn:DataServiceSLPlanner/UpdateEvent", ReplyAction = "urn:DataServiceSLPlanner/UpdateEventResponse")]
        void UpdateEvent(SLPlannerItemDemo1 updatedRecord);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class DataServiceSLPlanner : IDataServiceSLPlanner
    {
        private readonly List<SLPlannerItemDemo1> items = new List<SLPlannerItemDemo1>();
        private int lastID;

        public void DoWork()
        {
        }

        // The user's items that overlap the window [StartTime, EndTime]. The item carries no user
        // field, so its ResourceID stands for the user it belongs to.
        public List<SLPlannerItemDemo1> GetItems(DateTime StartTime, DateTime EndTime, string User)
        {
            return items.Where(i => i.StartTime <= EndTime && i.EndTime >= StartTime && Convert.ToString(i.ResourceID) == User).ToList();
        }

        public void InsertItem(SLPlannerItemDemo1 newRecord)
        {
            newRecord.ID = ++lastID;
            items.Add(newRecord);
        }

        public void DeleteEvent(SLPlannerItemDemo1 deletedRecord)
        {
            items.Remove(items.Single(i => i.ID == deletedRecord.ID));
        }

        public void UpdateEvent(SLPlannerItemDemo1 updatedRecord)
        {
            items[items.IndexOf(items.Single(i => i.ID == updatedRecord.ID))] = updatedRecord;
        }

        // Hosts a new service with empty storage at http://127.0.0.1:port/DataServiceSLPlanner.svc.
        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(new DataServiceSLPlanner(), new Uri("http://127.0.0.1:" + port + "/DataServiceSLPlanner.svc"));
            host.AddServiceEndpoint(typeof(IDataServiceSLPlanner), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }

        // mono DataServiceSLPlanner.exe [port]; the port defaults to the Port appSetting.
        public static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"]);
            ServiceHost host = Start(port);
            Console.WriteLine("DataServiceSLPlanner stand-in listening at " + host.BaseAddresses[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
