namespace WelbeVik.MonthServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="", ConfigurationName="MonthServiceReference.MonthDataService")]
    public interface MonthDataService {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:MonthDataService/DoWork", ReplyAction="urn:MonthDataService/DoWorkResponse")]
        System.IAsyncResult BeginDoWork(System.AsyncCallback callback, object asyncState);
        
        void EndDoWork(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:MonthDataService/GetItems", ReplyAction="urn:MonthDataService/GetItemsResponse")]
        System.IAsyncResult BeginGetItems(System.DateTime startTime, System.DateTime endTime, System.AsyncCallback callback, object asyncState);
        
        System.Collections.ObjectModel.ObservableCollection<SLMonthPlannerItem> EndGetItems(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:MonthDataService/InsertItem", ReplyAction="urn:MonthDataService/InsertItemResponse")]
        System.IAsyncResult BeginInsertItem(SLMonthPlannerItem newRecord, System.AsyncCallback callback, object asyncState);
        
        int EndInsertItem(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:MonthDataService/DeleteEvent", ReplyAction="urn:MonthDataService/DeleteEventResponse")]
        System.IAsyncResult BeginDeleteEvent(SLMonthPlannerItem deletedRecord, System.AsyncCallback callback, object asyncState);
        
        void EndDeleteEvent(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:MonthDataService/UpdateEvent", ReplyAction="urn:MonthDataService/UpdateEventResponse")]
        System.IAsyncResult BeginUpdateEvent(SLMonthPlannerItem updatedRecord, System.AsyncCallback callback, object asyncState);
        
        void EndUpdateEvent(System.IAsyncResult result);
    }
}
