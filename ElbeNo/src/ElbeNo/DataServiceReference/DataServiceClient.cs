namespace ElbeNo.DataServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DataServiceClient : System.ServiceModel.ClientBase<DataService>, DataService {
        
        private BeginOperationDelegate onBeginDoWorkDelegate;
        
        private EndOperationDelegate onEndDoWorkDelegate;
        
        private System.Threading.SendOrPostCallback onDoWorkCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetItemsDelegate;
        
        private EndOperationDelegate onEndGetItemsDelegate;
        
        private System.Threading.SendOrPostCallback onGetItemsCompletedDelegate;
        
        private BeginOperationDelegate onBeginInsertItemDelegate;
        
        private EndOperationDelegate onEndInsertItemDelegate;
        
        private System.Threading.SendOrPostCallback onInsertItemCompletedDelegate;
        
        private BeginOperationDelegate onBeginDeleteEventDelegate;
        
        private EndOperationDelegate onEndDeleteEventDelegate;
        
        private System.Threading.SendOrPostCallback onDeleteEventCompletedDelegate;
        
        private BeginOperationDelegate onBeginUpdateEventDelegate;
        
        private EndOperationDelegate onEndUpdateEventDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateEventCompletedDelegate;

        private BeginOperationDelegate onBeginOpenDelegate;

        private EndOperationDelegate onEndOpenDelegate;

        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;

        private BeginOperationDelegate onBeginCloseDelegate;

        private EndOperationDelegate onEndCloseDelegate;

        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> doWorkCompletedHandler;
        
        private System.EventHandler<GetItemsCompletedEventArgs> getItemsCompletedHandler;
        
        private System.EventHandler<InsertItemCompletedEventArgs> insertItemCompletedHandler;
        
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> deleteEventCompletedHandler;
        
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> updateEventCompletedHandler;
        
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> openCompletedHandler;
        
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> closeCompletedHandler;
        
        public DataServiceClient() {
        }
        
        public DataServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DataServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DoWorkCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.doWorkCompletedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.doWorkCompletedHandler -= value;
            }
        }
        
        public event System.EventHandler<GetItemsCompletedEventArgs> GetItemsCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.getItemsCompletedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.getItemsCompletedHandler -= value;
            }
        }
        
        public event System.EventHandler<InsertItemCompletedEventArgs> InsertItemCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.insertItemCompletedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.insertItemCompletedHandler -= value;
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DeleteEventCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.deleteEventCompletedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.deleteEventCompletedHandler -= value;
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UpdateEventCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.updateEventCompletedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.updateEventCompletedHandler -= value;
            }
        }

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.openCompletedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.openCompletedHandler -= value;
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.closeCompletedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.closeCompletedHandler -= value;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataService.BeginDoWork(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDoWork(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void DataService.EndDoWork(System.IAsyncResult result) {
            base.Channel.EndDoWork(result);
        }
        
        private System.IAsyncResult OnBeginDoWork(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((DataService)(this)).BeginDoWork(callback, asyncState);
        }
        
        private object[] OnEndDoWork(System.IAsyncResult result) {
            ((DataService)(this)).EndDoWork(result);
            return null;
        }
        
        private void OnDoWorkCompleted(object state) {
            if ((this.doWorkCompletedHandler != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.doWorkCompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DoWorkAsync() {
            this.DoWorkAsync(null);
        }
        
        public void DoWorkAsync(object userState) {
            if ((this.onBeginDoWorkDelegate == null)) {
                this.onBeginDoWorkDelegate = new BeginOperationDelegate(this.OnBeginDoWork);
            }
            if ((this.onEndDoWorkDelegate == null)) {
                this.onEndDoWorkDelegate = new EndOperationDelegate(this.OnEndDoWork);
            }
            if ((this.onDoWorkCompletedDelegate == null)) {
                this.onDoWorkCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDoWorkCompleted);
            }
            base.InvokeAsync(this.onBeginDoWorkDelegate, null, this.onEndDoWorkDelegate, this.onDoWorkCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataService.BeginGetItems(System.DateTime StartTime, System.DateTime EndTime, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetItems(StartTime, EndTime, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.ObjectModel.ObservableCollection<ElbeNo.DataServiceReference.SLPlannerItem> DataService.EndGetItems(System.IAsyncResult result) {
            return base.Channel.EndGetItems(result);
        }
        
        private System.IAsyncResult OnBeginGetItems(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.DateTime StartTime = ((System.DateTime)(inValues[0]));
            System.DateTime EndTime = ((System.DateTime)(inValues[1]));
            return ((DataService)(this)).BeginGetItems(StartTime, EndTime, callback, asyncState);
        }
        
        private object[] OnEndGetItems(System.IAsyncResult result) {
            System.Collections.ObjectModel.ObservableCollection<ElbeNo.DataServiceReference.SLPlannerItem> retVal = ((DataService)(this)).EndGetItems(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetItemsCompleted(object state) {
            if ((this.getItemsCompletedHandler != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getItemsCompletedHandler(this, new GetItemsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetItemsAsync(System.DateTime StartTime, System.DateTime EndTime) {
            this.GetItemsAsync(StartTime, EndTime, null);
        }
        
        public void GetItemsAsync(System.DateTime StartTime, System.DateTime EndTime, object userState) {
            if ((this.onBeginGetItemsDelegate == null)) {
                this.onBeginGetItemsDelegate = new BeginOperationDelegate(this.OnBeginGetItems);
            }
            if ((this.onEndGetItemsDelegate == null)) {
                this.onEndGetItemsDelegate = new EndOperationDelegate(this.OnEndGetItems);
            }
            if ((this.onGetItemsCompletedDelegate == null)) {
                this.onGetItemsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetItemsCompleted);
            }
            base.InvokeAsync(this.onBeginGetItemsDelegate, new object[] {
                        StartTime,
                        EndTime}, this.onEndGetItemsDelegate, this.onGetItemsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataService.BeginInsertItem(ElbeNo.DataServiceReference.SLPlannerItem newRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInsertItem(newRecord, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        int DataService.EndInsertItem(System.IAsyncResult result) {
            return base.Channel.EndInsertItem(result);
        }
        
        private System.IAsyncResult OnBeginInsertItem(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ElbeNo.DataServiceReference.SLPlannerItem newRecord = ((ElbeNo.DataServiceReference.SLPlannerItem)(inValues[0]));
            return ((DataService)(this)).BeginInsertItem(newRecord, callback, asyncState);
        }
        
        private object[] OnEndInsertItem(System.IAsyncResult result) {
            int retVal = ((DataService)(this)).EndInsertItem(result);
            return new object[] {
                    retVal};
        }
        
        private void OnInsertItemCompleted(object state) {
            if ((this.insertItemCompletedHandler != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.insertItemCompletedHandler(this, new InsertItemCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InsertItemAsync(ElbeNo.DataServiceReference.SLPlannerItem newRecord) {
            this.InsertItemAsync(newRecord, null);
        }
        
        public void InsertItemAsync(ElbeNo.DataServiceReference.SLPlannerItem newRecord, object userState) {
            if ((this.onBeginInsertItemDelegate == null)) {
                this.onBeginInsertItemDelegate = new BeginOperationDelegate(this.OnBeginInsertItem);
            }
            if ((this.onEndInsertItemDelegate == null)) {
                this.onEndInsertItemDelegate = new EndOperationDelegate(this.OnEndInsertItem);
            }
            if ((this.onInsertItemCompletedDelegate == null)) {
                this.onInsertItemCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInsertItemCompleted);
            }
            base.InvokeAsync(this.onBeginInsertItemDelegate, new object[] {
                        newRecord}, this.onEndInsertItemDelegate, this.onInsertItemCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataService.BeginDeleteEvent(ElbeNo.DataServiceReference.SLPlannerItem deletedRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteEvent(deletedRecord, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void DataService.EndDeleteEvent(System.IAsyncResult result) {
            base.Channel.EndDeleteEvent(result);
        }
        
        private System.IAsyncResult OnBeginDeleteEvent(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ElbeNo.DataServiceReference.SLPlannerItem deletedRecord = ((ElbeNo.DataServiceReference.SLPlannerItem)(inValues[0]));
            return ((DataService)(this)).BeginDeleteEvent(deletedRecord, callback, asyncState);
        }
        
        private object[] OnEndDeleteEvent(System.IAsyncResult result) {
            ((DataService)(this)).EndDeleteEvent(result);
            return null;
        }
        
        private void OnDeleteEventCompleted(object state) {
            if ((this.deleteEventCompletedHandler != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.deleteEventCompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DeleteEventAsync(ElbeNo.DataServiceReference.SLPlannerItem deletedRecord) {
            this.DeleteEventAsync(deletedRecord, null);
        }
        
        public void DeleteEventAsync(ElbeNo.DataServiceReference.SLPlannerItem deletedRecord, object userState) {
            if ((this.onBeginDeleteEventDelegate == null)) {
                this.onBeginDeleteEventDelegate = new BeginOperationDelegate(this.OnBeginDeleteEvent);
            }
            if ((this.onEndDeleteEventDelegate == null)) {
                this.onEndDeleteEventDelegate = new EndOperationDelegate(this.OnEndDeleteEvent);
            }
            if ((this.onDeleteEventCompletedDelegate == null)) {
                this.onDeleteEventCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDeleteEventCompleted);
            }
            base.InvokeAsync(this.onBeginDeleteEventDelegate, new object[] {
                        deletedRecord}, this.onEndDeleteEventDelegate, this.onDeleteEventCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataService.BeginUpdateEvent(ElbeNo.DataServiceReference.SLPlannerItem updatedRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateEvent(updatedRecord, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void DataService.EndUpdateEvent(System.IAsyncResult result) {
            base.Channel.EndUpdateEvent(result);
        }
        
        private System.IAsyncResult OnBeginUpdateEvent(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ElbeNo.DataServiceReference.SLPlannerItem updatedRecord = ((ElbeNo.DataServiceReference.SLPlannerItem)(inValues[0]));
            return ((DataService)(this)).BeginUpdateEvent(updatedRecord, callback, asyncState);
        }
        
        private object[] OnEndUpdateEvent(System.IAsyncResult result) {
            ((DataService)(this)).EndUpdateEvent(result);
            return null;
        }
        
        private void OnUpdateEventCompleted(object state) {
            if ((this.updateEventCompletedHandler != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.updateEventCompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateEventAsync(ElbeNo.DataServiceReference.SLPlannerItem updatedRecord) {
            this.UpdateEventAsync(updatedRecord, null);
        }
        
        public void UpdateEventAsync(ElbeNo.DataServiceReference.SLPlannerItem updatedRecord, object userState) {
            if ((this.onBeginUpdateEventDelegate == null)) {
                this.onBeginUpdateEventDelegate = new BeginOperationDelegate(this.OnBeginUpdateEvent);
            }
            if ((this.onEndUpdateEventDelegate == null)) {
                this.onEndUpdateEventDelegate = new EndOperationDelegate(this.OnEndUpdateEvent);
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
            if ((this.openCompletedHandler != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.openCompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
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
            if ((this.closeCompletedHandler != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.closeCompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override DataService CreateChannel() {
            return new DataServiceClientChannel(this);
        }
        
        private class DataServiceClientChannel : ChannelBase<DataService>, DataService {
            
            public DataServiceClientChannel(System.ServiceModel.ClientBase<DataService> client) : 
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
            
            public System.Collections.ObjectModel.ObservableCollection<ElbeNo.DataServiceReference.SLPlannerItem> EndGetItems(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.ObjectModel.ObservableCollection<ElbeNo.DataServiceReference.SLPlannerItem> _result = ((System.Collections.ObjectModel.ObservableCollection<ElbeNo.DataServiceReference.SLPlannerItem>)(base.EndInvoke("GetItems", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginInsertItem(ElbeNo.DataServiceReference.SLPlannerItem newRecord, System.AsyncCallback callback, object asyncState) {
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
            
            public System.IAsyncResult BeginDeleteEvent(ElbeNo.DataServiceReference.SLPlannerItem deletedRecord, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = deletedRecord;
                System.IAsyncResult _result = base.BeginInvoke("DeleteEvent", _args, callback, asyncState);
                return _result;
            }
            
            public void EndDeleteEvent(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("DeleteEvent", _args, result);
            }
            
            public System.IAsyncResult BeginUpdateEvent(ElbeNo.DataServiceReference.SLPlannerItem updatedRecord, System.AsyncCallback callback, object asyncState) {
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
