namespace WelbeVik.MonthServiceReference {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class MonthDataServiceClient : System.ServiceModel.ClientBase<MonthDataService>, MonthDataService {
        
        private System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate onBeginDoWorkDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate onEndDoWorkDelegate;
        
        private System.Threading.SendOrPostCallback onDoWorkCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate onBeginGetItemsDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate onEndGetItemsDelegate;
        
        private System.Threading.SendOrPostCallback onGetItemsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate onBeginInsertItemDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate onEndInsertItemDelegate;
        
        private System.Threading.SendOrPostCallback onInsertItemCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate onBeginDeleteEventDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate onEndDeleteEventDelegate;
        
        private System.Threading.SendOrPostCallback onDeleteEventCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate onBeginUpdateEventDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate onEndUpdateEventDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateEventCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate onBeginOpenDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate onBeginCloseDelegate;
        
        private System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DoWorkCompleted;

        public event System.EventHandler<GetItemsCompletedEventArgs> GetItemsCompleted;

        public event System.EventHandler<InsertItemCompletedEventArgs> InsertItemCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DeleteEventCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UpdateEventCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        public MonthDataServiceClient() {
        }
        
        public MonthDataServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MonthDataServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MonthDataServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MonthDataServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MonthDataService.BeginDoWork(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDoWork(callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void MonthDataService.EndDoWork(System.IAsyncResult result) {
            base.Channel.EndDoWork(result);
        }
        
        private System.IAsyncResult OnBeginDoWork(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((MonthDataService)(this)).BeginDoWork(callback, asyncState);
        }
        
        private object[] OnEndDoWork(System.IAsyncResult result) {
            ((MonthDataService)(this)).EndDoWork(result);
            return null;
        }
        
        private void OnDoWorkCompleted(object state) {
            if ((this.DoWorkCompleted != null)) {
                System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs)(state));
                this.DoWorkCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DoWorkAsync() {
            this.DoWorkAsync(null);
        }
        
        public void DoWorkAsync(object userState) {
            if ((this.onBeginDoWorkDelegate == null)) {
                this.onBeginDoWorkDelegate = new System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate(this.OnBeginDoWork);
            }
            if ((this.onEndDoWorkDelegate == null)) {
                this.onEndDoWorkDelegate = new System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate(this.OnEndDoWork);
            }
            if ((this.onDoWorkCompletedDelegate == null)) {
                this.onDoWorkCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDoWorkCompleted);
            }
            base.InvokeAsync(this.onBeginDoWorkDelegate, null, this.onEndDoWorkDelegate, this.onDoWorkCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MonthDataService.BeginGetItems(System.DateTime startTime, System.DateTime endTime, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetItems(startTime, endTime, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.ObjectModel.ObservableCollection<SLMonthPlannerItem> MonthDataService.EndGetItems(System.IAsyncResult result) {
            return base.Channel.EndGetItems(result);
        }
        
        private System.IAsyncResult OnBeginGetItems(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.DateTime startTime = ((System.DateTime)(inValues[0]));
            System.DateTime endTime = ((System.DateTime)(inValues[1]));
            return ((MonthDataService)(this)).BeginGetItems(startTime, endTime, callback, asyncState);
        }
        
        private object[] OnEndGetItems(System.IAsyncResult result) {
            System.Collections.ObjectModel.ObservableCollection<SLMonthPlannerItem> retVal = ((MonthDataService)(this)).EndGetItems(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetItemsCompleted(object state) {
            if ((this.GetItemsCompleted != null)) {
                System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetItemsCompleted(this, new GetItemsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetItemsAsync(System.DateTime startTime, System.DateTime endTime) {
            this.GetItemsAsync(startTime, endTime, null);
        }
        
        public void GetItemsAsync(System.DateTime startTime, System.DateTime endTime, object userState) {
            if ((this.onBeginGetItemsDelegate == null)) {
                this.onBeginGetItemsDelegate = new System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate(this.OnBeginGetItems);
            }
            if ((this.onEndGetItemsDelegate == null)) {
                this.onEndGetItemsDelegate = new System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate(this.OnEndGetItems);
            }
            if ((this.onGetItemsCompletedDelegate == null)) {
                this.onGetItemsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetItemsCompleted);
            }
            base.InvokeAsync(this.onBeginGetItemsDelegate, new object[] {
                        startTime,
                        endTime}, this.onEndGetItemsDelegate, this.onGetItemsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MonthDataService.BeginInsertItem(SLMonthPlannerItem newRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInsertItem(newRecord, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        int MonthDataService.EndInsertItem(System.IAsyncResult result) {
            return base.Channel.EndInsertItem(result);
        }
        
        private System.IAsyncResult OnBeginInsertItem(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SLMonthPlannerItem newRecord = ((SLMonthPlannerItem)(inValues[0]));
            return ((MonthDataService)(this)).BeginInsertItem(newRecord, callback, asyncState);
        }
        
        private object[] OnEndInsertItem(System.IAsyncResult result) {
            int retVal = ((MonthDataService)(this)).EndInsertItem(result);
            return new object[] {
                    retVal};
        }
        
        private void OnInsertItemCompleted(object state) {
            if ((this.InsertItemCompleted != null)) {
                System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs)(state));
                this.InsertItemCompleted(this, new InsertItemCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InsertItemAsync(SLMonthPlannerItem newRecord) {
            this.InsertItemAsync(newRecord, null);
        }
        
        public void InsertItemAsync(SLMonthPlannerItem newRecord, object userState) {
            if ((this.onBeginInsertItemDelegate == null)) {
                this.onBeginInsertItemDelegate = new System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate(this.OnBeginInsertItem);
            }
            if ((this.onEndInsertItemDelegate == null)) {
                this.onEndInsertItemDelegate = new System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate(this.OnEndInsertItem);
            }
            if ((this.onInsertItemCompletedDelegate == null)) {
                this.onInsertItemCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInsertItemCompleted);
            }
            base.InvokeAsync(this.onBeginInsertItemDelegate, new object[] {
                        newRecord}, this.onEndInsertItemDelegate, this.onInsertItemCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MonthDataService.BeginDeleteEvent(SLMonthPlannerItem deletedRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteEvent(deletedRecord, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void MonthDataService.EndDeleteEvent(System.IAsyncResult result) {
            base.Channel.EndDeleteEvent(result);
        }
        
        private System.IAsyncResult OnBeginDeleteEvent(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SLMonthPlannerItem deletedRecord = ((SLMonthPlannerItem)(inValues[0]));
            return ((MonthDataService)(this)).BeginDeleteEvent(deletedRecord, callback, asyncState);
        }
        
        private object[] OnEndDeleteEvent(System.IAsyncResult result) {
            ((MonthDataService)(this)).EndDeleteEvent(result);
            return null;
        }
        
        private void OnDeleteEventCompleted(object state) {
            if ((this.DeleteEventCompleted != null)) {
                System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs)(state));
                this.DeleteEventCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DeleteEventAsync(SLMonthPlannerItem deletedRecord) {
            this.DeleteEventAsync(deletedRecord, null);
        }
        
        public void DeleteEventAsync(SLMonthPlannerItem deletedRecord, object userState) {
            if ((this.onBeginDeleteEventDelegate == null)) {
                this.onBeginDeleteEventDelegate = new System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate(this.OnBeginDeleteEvent);
            }
            if ((this.onEndDeleteEventDelegate == null)) {
                this.onEndDeleteEventDelegate = new System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate(this.OnEndDeleteEvent);
            }
            if ((this.onDeleteEventCompletedDelegate == null)) {
                this.onDeleteEventCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDeleteEventCompleted);
            }
            base.InvokeAsync(this.onBeginDeleteEventDelegate, new object[] {
                        deletedRecord}, this.onEndDeleteEventDelegate, this.onDeleteEventCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MonthDataService.BeginUpdateEvent(SLMonthPlannerItem updatedRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateEvent(updatedRecord, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void MonthDataService.EndUpdateEvent(System.IAsyncResult result) {
            base.Channel.EndUpdateEvent(result);
        }
        
        private System.IAsyncResult OnBeginUpdateEvent(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SLMonthPlannerItem updatedRecord = ((SLMonthPlannerItem)(inValues[0]));
            return ((MonthDataService)(this)).BeginUpdateEvent(updatedRecord, callback, asyncState);
        }
        
        private object[] OnEndUpdateEvent(System.IAsyncResult result) {
            ((MonthDataService)(this)).EndUpdateEvent(result);
            return null;
        }
        
        private void OnUpdateEventCompleted(object state) {
            if ((this.UpdateEventCompleted != null)) {
                System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs)(state));
                this.UpdateEventCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateEventAsync(SLMonthPlannerItem updatedRecord) {
            this.UpdateEventAsync(updatedRecord, null);
        }
        
        public void UpdateEventAsync(SLMonthPlannerItem updatedRecord, object userState) {
            if ((this.onBeginUpdateEventDelegate == null)) {
                this.onBeginUpdateEventDelegate = new System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate(this.OnBeginUpdateEvent);
            }
            if ((this.onEndUpdateEventDelegate == null)) {
                this.onEndUpdateEventDelegate = new System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate(this.OnEndUpdateEvent);
            }
            if ((this.onUpdateEventCompletedDelegate == null)) {
                this.onUpdateEventCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateEventCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateEventDelegate, new object[] {
                        updatedRecord}, this.onEndUpdateEventDelegate, this.onUpdateEventCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MonthDataService>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<MonthDataService>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<MonthDataService>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override MonthDataService CreateChannel() {
            return new MonthDataServiceClientChannel(this);
        }
        
        private class MonthDataServiceClientChannel : System.ServiceModel.ClientBase<MonthDataService>.ChannelBase<MonthDataService>, MonthDataService {
            
            public MonthDataServiceClientChannel(System.ServiceModel.ClientBase<MonthDataService> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginDoWork(System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[0];
                System.IAsyncResult _result = base.BeginInvoke("DoWork", _args, callback, asyncState);
                return _result;
            }
            
            public void EndDoWork(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("DoWork", _args, result);
            }
            
            public System.IAsyncResult BeginGetItems(System.DateTime startTime, System.DateTime endTime, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = startTime;
                _args[1] = endTime;
                System.IAsyncResult _result = base.BeginInvoke("GetItems", _args, callback, asyncState);
                return _result;
            }
            
            public System.Collections.ObjectModel.ObservableCollection<SLMonthPlannerItem> EndGetItems(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.ObjectModel.ObservableCollection<SLMonthPlannerItem> _result = ((System.Collections.ObjectModel.ObservableCollection<SLMonthPlannerItem>)(base.EndInvoke("GetItems", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginInsertItem(SLMonthPlannerItem newRecord, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = newRecord;
                System.IAsyncResult _result = base.BeginInvoke("InsertItem", _args, callback, asyncState);
                return _result;
            }
            
            public int EndInsertItem(System.IAsyncResult result) {
                object[] _args = new object[0];
                int _result = ((int)(base.EndInvoke("InsertItem", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginDeleteEvent(SLMonthPlannerItem deletedRecord, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = deletedRecord;
                System.IAsyncResult _result = base.BeginInvoke("DeleteEvent", _args, callback, asyncState);
                return _result;
            }
            
            public void EndDeleteEvent(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("DeleteEvent", _args, result);
            }
            
            public System.IAsyncResult BeginUpdateEvent(SLMonthPlannerItem updatedRecord, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = updatedRecord;
                System.IAsyncResult _result = base.BeginInvoke("UpdateEvent", _args, callback, asyncState);
                return _result;
            }
            
            public void EndUpdateEvent(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("UpdateEvent", _args, result);
            }
        }
    }
}

namespace WelbeVik.MonthServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SLMonthPlannerItem", Namespace="http://schemas.datacontract.org/2004/07/WelbeVik.Web")]
    public partial class SLMonthPlannerItem : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int IDField;
        
        private string SubjectField;
        
        private string NotesField;
        
        private System.Nullable<System.DateTime> StartTimeField;
        
        private System.Nullable<System.DateTime> EndTimeField;
        
        private System.Nullable<System.DateTime> FirstStartTimeField;
        
        private System.Nullable<System.DateTime> FirstEndTimeField;
        
        private string RecurrencyField;
        
        private System.Nullable<int> ResourceIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID {
            get {
                return this.IDField;
            }
            set {
                if ((this.IDField.Equals(value) != true)) {
                    this.IDField = value;
                    this.RaisePropertyChanged("ID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Subject {
            get {
                return this.SubjectField;
            }
            set {
                if ((object.ReferenceEquals(this.SubjectField, value) != true)) {
                    this.SubjectField = value;
                    this.RaisePropertyChanged("Subject");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string Notes {
            get {
                return this.NotesField;
            }
            set {
                if ((object.ReferenceEquals(this.NotesField, value) != true)) {
                    this.NotesField = value;
                    this.RaisePropertyChanged("Notes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<System.DateTime> StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                if ((this.StartTimeField.Equals(value) != true)) {
                    this.StartTimeField = value;
                    this.RaisePropertyChanged("StartTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Nullable<System.DateTime> EndTime {
            get {
                return this.EndTimeField;
            }
            set {
                if ((this.EndTimeField.Equals(value) != true)) {
                    this.EndTimeField = value;
                    this.RaisePropertyChanged("EndTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public System.Nullable<System.DateTime> FirstStartTime {
            get {
                return this.FirstStartTimeField;
            }
            set {
                if ((this.FirstStartTimeField.Equals(value) != true)) {
                    this.FirstStartTimeField = value;
                    this.RaisePropertyChanged("FirstStartTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public System.Nullable<System.DateTime> FirstEndTime {
            get {
                return this.FirstEndTimeField;
            }
            set {
                if ((this.FirstEndTimeField.Equals(value) != true)) {
                    this.FirstEndTimeField = value;
                    this.RaisePropertyChanged("FirstEndTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public string Recurrency {
            get {
                return this.RecurrencyField;
            }
            set {
                if ((object.ReferenceEquals(this.RecurrencyField, value) != true)) {
                    this.RecurrencyField = value;
                    this.RaisePropertyChanged("Recurrency");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public System.Nullable<int> ResourceID {
            get {
                return this.ResourceIDField;
            }
            set {
                if ((this.ResourceIDField.Equals(value) != true)) {
                    this.ResourceIDField = value;
                    this.RaisePropertyChanged("ResourceID");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class GetItemsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetItemsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public System.Collections.ObjectModel.ObservableCollection<SLMonthPlannerItem> Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Collections.ObjectModel.ObservableCollection<SLMonthPlannerItem>)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class InsertItemCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public InsertItemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
}
