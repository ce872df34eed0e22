using System;
using System.Collections.ObjectModel;

namespace ElbeNo.DataServiceReference
{
    #region Service interface methods
    [System.ServiceModel.ServiceContractAttribute(Namespace = "", ConfigurationName = "DataServiceReference.DataService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface DataService
    {
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:DataService/DoWork", ReplyAction = "urn:DataService/DoWorkResponse")]
        System.IAsyncResult BeginDoWork(System.AsyncCallback callback, object asyncState);
        void EndDoWork(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:DataService/GetItems", ReplyAction = "urn:DataService/GetItemsResponse")]
        System.IAsyncResult BeginGetItems(System.DateTime StartTime, System.DateTime EndTime, System.AsyncCallback callback, object asyncState);
        System.Collections.ObjectModel.ObservableCollection<SLPlannerItem> EndGetItems(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:DataService/InsertItem", ReplyAction = "urn:DataService/InsertItemResponse")]
        System.IAsyncResult BeginInsertItem(SLPlannerItem newRecord, System.AsyncCallback callback, object asyncState);
        int EndInsertItem(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:DataService/DeleteEvent", ReplyAction = "urn:DataService/DeleteEventResponse")]
        System.IAsyncResult BeginDeleteEvent(SLPlannerItem deletedRecord, System.AsyncCallback callback, object asyncState);
        void EndDeleteEvent(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:DataService/UpdateEvent", ReplyAction = "urn:DataService/UpdateEventResponse")]
        System.IAsyncResult BeginUpdateEvent(SLPlannerItem updatedRecord, System.AsyncCallback callback, object asyncState);
        void EndUpdateEvent(System.IAsyncResult result);
    }
    #endregion
}
