// Stand-in for the server that isn't in the repo: ElbeNo's DataService (ElbeNo.Web), written from the contract of the
// client proxy in ElbeNo/src/ElbeNo/DataServiceReference (contract DataService, empty namespace, so the actions
// are urn:DataService/...; the SLPlannerItem data contract of namespace .../ElbeNo.Web with its member order).
// It keeps the items in memory for as long as it runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ElbeNo.Web
{
    [DataContract(Name = "SLPlannerItem", Namespace = "http://schemas.datacontract.org/2004/07/ElbeNo.Web")]
    public class SLPlannerItem
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Subject { get; set; }
        [DataMember(Order = 2)] public string Notes { get; set; }
        [DataMember(Order = 3)] public DateTime? StartTime { get; set; }
        [DataMember(Order = 4)] public DateTime? EndTime { get; set; }
        [DataMember(Order = 5)] public DateTime? FirstStartTime { get; set; }
        [DataMember(Order = 6)] public DateTime? FirstEndTime { get; set; }
        [DataMember(Order = 7)] public int? ResourceID { get; set; }
        [DataMember(Order = 8)] public string Car { get; set; }
        [DataMember(Order = 9)] public string License { get; set; }
        [DataMember(Order = 10)] public string Owner { get; set; }
        [DataMember(Order = 11)] public int? Type { get; set; }
        [DataMember(Order = 12)] public string Recurrency { get; set; }
    }

    [ServiceContract(Namespace = "")]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class DataService
    {
        private List<SLPlannerItem> items = new List<SLPlannerItem>();
        private int lastID;

        [OperationContract]
        public void DoWork()
        {
        }

        // The items that overlap the window, by the rule of WelbeVik.Web's GetItems; items without times drop out.
        [OperationContract]
        public List<SLPlannerItem> GetItems(DateTime StartTime, DateTime EndTime)
        {
            return items.Where(i => i.StartTime <= StartTime && i.EndTime >= StartTime ||
                i.StartTime <= EndTime && i.EndTime >= EndTime || i.StartTime >= StartTime && i.EndTime <= EndTime).ToList();
        }

        [OperationContract]
        public int InsertItem(SLPlannerItem newRecord)
        {
            newRecord.ID = ++lastID;
            items.Add(newRecord);
            return newRecord.ID;
        }

        [OperationContract]
        public void DeleteEvent(SLPlannerItem deletedRecord)
        {
            items.Remove(items.Single(r => r.ID == deletedRecord.ID));
        }

        // Copies the fields as WelbeVik.Web's UpdateEvent does: the first occurrence only when it is given.
        [OperationContract]
        public void UpdateEvent(SLPlannerItem updatedRecord)
        {
            SLPlannerItem item = items.Single(r => r.ID == updatedRecord.ID);
            item.Subject = updatedRecord.Subject;
            item.Notes = updatedRecord.Notes;
            item.StartTime = updatedRecord.StartTime;
            item.EndTime = updatedRecord.EndTime;
            if (updatedRecord.FirstStartTime != null && updatedRecord.FirstStartTime != DateTime.MinValue)
                item.FirstStartTime = updatedRecord.FirstStartTime;
            if (updatedRecord.FirstEndTime != null && updatedRecord.FirstEndTime != DateTime.MinValue)
                item.FirstEndTime = updatedRecord.FirstEndTime;
            item.ResourceID = updatedRecord.ResourceID;
            item.Car = updatedRecord.Car;
            item.License = updatedRecord.License;
            item.Owner = updatedRecord.Owner;
            item.Type = updatedRecord.Type;
            item.Recurrency = updatedRecord.Recurrency;
        }
    }
}
