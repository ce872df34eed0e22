namespace SolsaVan.OnlinePlannerDemo3ServiceReference {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class PlannerDemo3ServiceClient : System.ServiceModel.ClientBase<PlannerDemo3Service>, PlannerDemo3Service {
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate onBeginDoWorkDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate onEndDoWorkDelegate;
        
        private System.Threading.SendOrPostCallback onDoWorkCompletedDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate onBeginGetItemsDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate onEndGetItemsDelegate;
        
        private System.Threading.SendOrPostCallback onGetItemsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate onBeginInsertItemDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate onEndInsertItemDelegate;
        
        private System.Threading.SendOrPostCallback onInsertItemCompletedDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate onBeginDeleteEventDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate onEndDeleteEventDelegate;
        
        private System.Threading.SendOrPostCallback onDeleteEventCompletedDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate onBeginUpdateEventDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate onEndUpdateEventDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateEventCompletedDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate onBeginOpenDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate onBeginCloseDelegate;
        
        private System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DoWorkCompleted;

        public event System.EventHandler<GetItemsCompletedEventArgs> GetItemsCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> InsertItemCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DeleteEventCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UpdateEventCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        public PlannerDemo3ServiceClient() {
        }
        
        public PlannerDemo3ServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PlannerDemo3ServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PlannerDemo3ServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PlannerDemo3ServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PlannerDemo3Service.BeginDoWork(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDoWork(callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PlannerDemo3Service.EndDoWork(System.IAsyncResult result) {
            base.Channel.EndDoWork(result);
        }
        
        private System.IAsyncResult OnBeginDoWork(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((PlannerDemo3Service)(this)).BeginDoWork(callback, asyncState);
        }
        
        private object[] OnEndDoWork(System.IAsyncResult result) {
            ((PlannerDemo3Service)(this)).EndDoWork(result);
            return null;
        }
        
        private void OnDoWorkCompleted(object state) {
            if ((this.DoWorkCompleted != null)) {
                System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs)(state));
                this.DoWorkCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DoWorkAsync() {
            this.DoWorkAsync(null);
        }
        
        public void DoWorkAsync(object userState) {
            if ((this.onBeginDoWorkDelegate == null)) {
                this.onBeginDoWorkDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate(this.OnBeginDoWork);
            }
            if ((this.onEndDoWorkDelegate == null)) {
                this.onEndDoWorkDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate(this.OnEndDoWork);
            }
            if ((this.onDoWorkCompletedDelegate == null)) {
                this.onDoWorkCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDoWorkCompleted);
            }
            base.InvokeAsync(this.onBeginDoWorkDelegate, null, this.onEndDoWorkDelegate, this.onDoWorkCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PlannerDemo3Service.BeginGetItems(System.DateTime StartTime, System.DateTime EndTime, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetItems(StartTime, EndTime, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.ObjectModel.ObservableCollection<SLPlannerDemo3Item> PlannerDemo3Service.EndGetItems(System.IAsyncResult result) {
            return base.Channel.EndGetItems(result);
        }
        
        private System.IAsyncResult OnBeginGetItems(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.DateTime StartTime = ((System.DateTime)(inValues[0]));
            System.DateTime EndTime = ((System.DateTime)(inValues[1]));
            return ((PlannerDemo3Service)(this)).BeginGetItems(StartTime, EndTime, callback, asyncState);
        }
        
        private object[] OnEndGetItems(System.IAsyncResult result) {
            System.Collections.ObjectModel.ObservableCollection<SLPlannerDemo3Item> retVal = ((PlannerDemo3Service)(this)).EndGetItems(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetItemsCompleted(object state) {
            if ((this.GetItemsCompleted != null)) {
                System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs)(state));
                this.GetItemsCompleted(this, new GetItemsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetItemsAsync(System.DateTime StartTime, System.DateTime EndTime) {
            this.GetItemsAsync(StartTime, EndTime, null);
        }
        
        public void GetItemsAsync(System.DateTime StartTime, System.DateTime EndTime, object userState) {
            if ((this.onBeginGetItemsDelegate == null)) {
                this.onBeginGetItemsDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate(this.OnBeginGetItems);
            }
            if ((this.onEndGetItemsDelegate == null)) {
                this.onEndGetItemsDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate(this.OnEndGetItems);
            }
            if ((this.onGetItemsCompletedDelegate == null)) {
                this.onGetItemsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetItemsCompleted);
            }
            base.InvokeAsync(this.onBeginGetItemsDelegate, new object[] {
                        StartTime,
                        EndTime}, this.onEndGetItemsDelegate, this.onGetItemsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PlannerDemo3Service.BeginInsertItem(SLPlannerDemo3Item newRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInsertItem(newRecord, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PlannerDemo3Service.EndInsertItem(System.IAsyncResult result) {
            base.Channel.EndInsertItem(result);
        }
        
        private System.IAsyncResult OnBeginInsertItem(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SLPlannerDemo3Item newRecord = ((SLPlannerDemo3Item)(inValues[0]));
            return ((PlannerDemo3Service)(this)).BeginInsertItem(newRecord, callback, asyncState);
        }
        
        private object[] OnEndInsertItem(System.IAsyncResult result) {
            ((PlannerDemo3Service)(this)).EndInsertItem(result);
            return null;
        }
        
        private void OnInsertItemCompleted(object state) {
            if ((this.InsertItemCompleted != null)) {
                System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs)(state));
                this.InsertItemCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InsertItemAsync(SLPlannerDemo3Item newRecord) {
            this.InsertItemAsync(newRecord, null);
        }
        
        public void InsertItemAsync(SLPlannerDemo3Item newRecord, object userState) {
            if ((this.onBeginInsertItemDelegate == null)) {
                this.onBeginInsertItemDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate(this.OnBeginInsertItem);
            }
            if ((this.onEndInsertItemDelegate == null)) {
                this.onEndInsertItemDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate(this.OnEndInsertItem);
            }
            if ((this.onInsertItemCompletedDelegate == null)) {
                this.onInsertItemCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInsertItemCompleted);
            }
            base.InvokeAsync(this.onBeginInsertItemDelegate, new object[] {
                        newRecord}, this.onEndInsertItemDelegate, this.onInsertItemCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PlannerDemo3Service.BeginDeleteEvent(SLPlannerDemo3Item deletedRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteEvent(deletedRecord, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PlannerDemo3Service.EndDeleteEvent(System.IAsyncResult result) {
            base.Channel.EndDeleteEvent(result);
        }
        
        private System.IAsyncResult OnBeginDeleteEvent(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SLPlannerDemo3Item deletedRecord = ((SLPlannerDemo3Item)(inValues[0]));
            return ((PlannerDemo3Service)(this)).BeginDeleteEvent(deletedRecord, callback, asyncState);
        }
        
        private object[] OnEndDeleteEvent(System.IAsyncResult result) {
            ((PlannerDemo3Service)(this)).EndDeleteEvent(result);
            return null;
        }
        
        private void OnDeleteEventCompleted(object state) {
            if ((this.DeleteEventCompleted != null)) {
                System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs)(state));
                this.DeleteEventCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DeleteEventAsync(SLPlannerDemo3Item deletedRecord) {
            this.DeleteEventAsync(deletedRecord, null);
        }
        
        public void DeleteEventAsync(SLPlannerDemo3Item deletedRecord, object userState) {
            if ((this.onBeginDeleteEventDelegate == null)) {
                this.onBeginDeleteEventDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate(this.OnBeginDeleteEvent);
            }
            if ((this.onEndDeleteEventDelegate == null)) {
                this.onEndDeleteEventDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate(this.OnEndDeleteEvent);
            }
            if ((this.onDeleteEventCompletedDelegate == null)) {
                this.onDeleteEventCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDeleteEventCompleted);
            }
            base.InvokeAsync(this.onBeginDeleteEventDelegate, new object[] {
                        deletedRecord}, this.onEndDeleteEventDelegate, this.onDeleteEventCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PlannerDemo3Service.BeginUpdateEvent(SLPlannerDemo3Item updatedRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateEvent(updatedRecord, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PlannerDemo3Service.EndUpdateEvent(System.IAsyncResult result) {
            base.Channel.EndUpdateEvent(result);
        }
        
        private System.IAsyncResult OnBeginUpdateEvent(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SLPlannerDemo3Item updatedRecord = ((SLPlannerDemo3Item)(inValues[0]));
            return ((PlannerDemo3Service)(this)).BeginUpdateEvent(updatedRecord, callback, asyncState);
        }
        
        private object[] OnEndUpdateEvent(System.IAsyncResult result) {
            ((PlannerDemo3Service)(this)).EndUpdateEvent(result);
            return null;
        }
        
        private void OnUpdateEventCompleted(object state) {
            if ((this.UpdateEventCompleted != null)) {
                System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs)(state));
                this.UpdateEventCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateEventAsync(SLPlannerDemo3Item updatedRecord) {
            this.UpdateEventAsync(updatedRecord, null);
        }
        
        public void UpdateEventAsync(SLPlannerDemo3Item updatedRecord, object userState) {
            if ((this.onBeginUpdateEventDelegate == null)) {
                this.onBeginUpdateEventDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate(this.OnBeginUpdateEvent);
            }
            if ((this.onEndUpdateEventDelegate == null)) {
                this.onEndUpdateEventDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate(this.OnEndUpdateEvent);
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
                System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate(this.OnEndOpen);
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
                System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<PlannerDemo3Service>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<PlannerDemo3Service>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override PlannerDemo3Service CreateChannel() {
            return new PlannerDemo3ServiceClientChannel(this);
        }
        
        private class PlannerDemo3ServiceClientChannel : System.ServiceModel.ClientBase<PlannerDemo3Service>.ChannelBase<PlannerDemo3Service>, PlannerDemo3Service {
            
            public PlannerDemo3ServiceClientChannel(System.ServiceModel.ClientBase<PlannerDemo3Service> client) : 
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
            
            public System.IAsyncResult BeginGetItems(System.DateTime StartTime, System.DateTime EndTime, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = StartTime;
                _args[1] = EndTime;
                System.IAsyncResult _result = base.BeginInvoke("GetItems", _args, callback, asyncState);
                return _result;
            }
            
            public System.Collections.ObjectModel.ObservableCollection<SLPlannerDemo3Item> EndGetItems(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.ObjectModel.ObservableCollection<SLPlannerDemo3Item> _result = ((System.Collections.ObjectModel.ObservableCollection<SLPlannerDemo3Item>)(base.EndInvoke("GetItems", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginInsertItem(SLPlannerDemo3Item newRecord, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = newRecord;
                System.IAsyncResult _result = base.BeginInvoke("InsertItem", _args, callback, asyncState);
                return _result;
            }
            
            public void EndInsertItem(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("InsertItem", _args, result);
            }
            
            public System.IAsyncResult BeginDeleteEvent(SLPlannerDemo3Item deletedRecord, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = deletedRecord;
                System.IAsyncResult _result = base.BeginInvoke("DeleteEvent", _args, callback, asyncState);
                return _result;
            }
            
            public void EndDeleteEvent(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("DeleteEvent", _args, result);
            }
            
            public System.IAsyncResult BeginUpdateEvent(SLPlannerDemo3Item updatedRecord, System.AsyncCallback callback, object asyncState) {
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="", ConfigurationName="OnlinePlannerDemo3ServiceReference.PlannerDemo3Service")]
    public interface PlannerDemo3Service {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:PlannerDemo3Service/DoWork", ReplyAction="urn:PlannerDemo3Service/DoWorkResponse")]
        System.IAsyncResult BeginDoWork(System.AsyncCallback callback, object asyncState);

        void EndDoWork(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:PlannerDemo3Service/GetItems", ReplyAction="urn:PlannerDemo3Service/GetItemsResponse")]
        System.IAsyncResult BeginGetItems(System.DateTime StartTime, System.DateTime EndTime, System.AsyncCallback callback, object asyncState);
        
        System.Collections.ObjectModel.ObservableCollection<SLPlannerDemo3Item> EndGetItems(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:PlannerDemo3Service/InsertItem", ReplyAction="urn:PlannerDemo3Service/InsertItemResponse")]
        System.IAsyncResult BeginInsertItem(SLPlannerDemo3Item newRecord, System.AsyncCallback callback, object asyncState);

        void EndInsertItem(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:PlannerDemo3Service/DeleteEvent", ReplyAction="urn:PlannerDemo3Service/DeleteEventResponse")]
        System.IAsyncResult BeginDeleteEvent(SLPlannerDemo3Item deletedRecord, System.AsyncCallback callback, object asyncState);

        void EndDeleteEvent(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:PlannerDemo3Service/UpdateEvent", ReplyAction="urn:PlannerDemo3Service/UpdateEventResponse")]
        System.IAsyncResult BeginUpdateEvent(SLPlannerDemo3Item updatedRecord, System.AsyncCallback callback, object asyncState);

        void EndUpdateEvent(System.IAsyncResult result);
    }
}
