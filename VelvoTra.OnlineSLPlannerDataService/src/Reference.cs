namespace VelvoTra.OnlineSLPlannerDataService {
    /// <summary>
    /// Each service operation is offered twice: as the Begin/End pair the contract requires,
    /// implemented explicitly and hidden from the editor, and as an XxxAsync method paired with an
    /// XxxCompleted event for ordinary callers.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class DataServiceSLPlannerClient : System.ServiceModel.ClientBase<DataServiceSLPlanner>, DataServiceSLPlanner {
        
        /// <summary>
        /// Each operation has three delegates, created on the first call to its XxxAsync method and
        /// reused on every later call. The begin delegate receives the packed argument array.
        /// </summary>
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate onBeginDoWorkDelegate;
        
        /// <summary>
        /// The end delegate finishes the call and returns the results as an object array, or null
        /// when the operation returns nothing.
        /// </summary>
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate onEndDoWorkDelegate;
        
        /// <summary>
        /// InvokeAsync calls the completed callback with an InvokeAsyncCompletedEventArgs as its
        /// state once the operation has ended.
        /// </summary>
        private System.Threading.SendOrPostCallback onDoWorkCompletedDelegate;
        
        /// <summary>
        /// GetItems is the only service operation whose end delegate yields a value, so its
        /// completion raises an event with its own arguments type.
        /// </summary>
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate onBeginGetItemsDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate onEndGetItemsDelegate;
        
        private System.Threading.SendOrPostCallback onGetItemsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate onBeginInsertItemDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate onEndInsertItemDelegate;
        
        private System.Threading.SendOrPostCallback onInsertItemCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate onBeginDeleteEventDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate onEndDeleteEventDelegate;
        
        private System.Threading.SendOrPostCallback onDeleteEventCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate onBeginUpdateEventDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate onEndUpdateEventDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateEventCompletedDelegate;
        
        /// <summary>
        /// Open and Close use the same three-delegate arrangement as the service operations, but
        /// they drive the client's own open and close instead of a remote operation.
        /// </summary>
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate onBeginOpenDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate onBeginCloseDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;

        /// <summary>
        /// Uses the endpoint from configuration for this contract, found through the
        /// ConfigurationName given on the interface.
        /// </summary>
        public DataServiceSLPlannerClient() {
        }
        
        /// <summary>
        /// Selects a named endpoint element from configuration.
        /// </summary>
        public DataServiceSLPlannerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Takes the binding from the named endpoint configuration but replaces its address with
        /// the given URI string.
        /// </summary>
        public DataServiceSLPlannerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataServiceSLPlannerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Builds the client fully in code, with no lookup in a configuration file.
        /// </summary>
        public DataServiceSLPlannerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Each Completed event is raised once per XxxAsync call; when no handler is attached at
        /// that moment, the outcome, including any error, is dropped without notice.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DoWorkCompleted;
        
        /// <summary>
        /// Its arguments carry the Results array produced by OnEndGetItems, whose first element
        /// holds the returned collection.
        /// </summary>
        public event System.EventHandler<VelvoTra.OnlineSLPlannerDataService.GetItemsCompletedEventArgs> GetItemsCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> InsertItemCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DeleteEventCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UpdateEventCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        /// <summary>
        /// The explicit implementation keeps the Begin/End methods off the public surface of the
        /// client; they are reached by casting to the interface, as OnBeginDoWork does.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataServiceSLPlanner.BeginDoWork(System.AsyncCallback callback, object asyncState) {
            // Channel is the object returned by CreateChannel, so the call ends in the nested
            // channel class.
            return base.Channel.BeginDoWork(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void DataServiceSLPlanner.EndDoWork(System.IAsyncResult result) {
            base.Channel.EndDoWork(result);
        }
        
        /// <summary>
        /// DoWork takes no input, so inValues is null here and is not read.
        /// </summary>
        private System.IAsyncResult OnBeginDoWork(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((DataServiceSLPlanner)(this)).BeginDoWork(callback, asyncState);
        }
        
        /// <summary>
        /// Returning null signals that there are no results to pass on to the completed event.
        /// </summary>
        private object[] OnEndDoWork(System.IAsyncResult result) {
            ((DataServiceSLPlanner)(this)).EndDoWork(result);
            return null;
        }
        
        /// <summary>
        /// The handler is checked first, so the state cast and the event arguments are built only
        /// when someone listens.
        /// </summary>
        private void OnDoWorkCompleted(object state) {
            if ((this.DoWorkCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs)(state));
                // Only the error, the cancellation flag and the user state are forwarded, since
                // DoWork returns nothing.
                this.DoWorkCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null user state; the overload with userState lets a Completed handler tell
        /// concurrent calls apart.
        /// </summary>
        public void DoWorkAsync() {
            this.DoWorkAsync(null);
        }
        
        /// <summary>
        /// The first call creates the delegates and stores them in fields; later calls skip these
        /// three checks and reuse them.
        /// </summary>
        public void DoWorkAsync(object userState) {
            if ((this.onBeginDoWorkDelegate == null)) {
                this.onBeginDoWorkDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate(this.OnBeginDoWork);
            }
            if ((this.onEndDoWorkDelegate == null)) {
                this.onEndDoWorkDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate(this.OnEndDoWork);
            }
            if ((this.onDoWorkCompletedDelegate == null)) {
                this.onDoWorkCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDoWorkCompleted);
            }
            // The null argument array matches OnBeginDoWork, which needs no inputs; userState
            // travels unchanged to the Completed event.
            base.InvokeAsync(this.onBeginDoWorkDelegate, null, this.onEndDoWorkDelegate, this.onDoWorkCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataServiceSLPlanner.BeginGetItems(System.DateTime StartTime, System.DateTime EndTime, string User, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetItems(StartTime, EndTime, User, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.ObjectModel.ObservableCollection<SLPlannerItemDemo1> DataServiceSLPlanner.EndGetItems(System.IAsyncResult result) {
            return base.Channel.EndGetItems(result);
        }
        
        /// <summary>
        /// The indexes read here must match the order in which GetItemsAsync fills the array:
        /// StartTime at 0, EndTime at 1, User at 2. If User were placed first, the DateTime cast at
        /// index 0 would throw an InvalidCastException.
        /// </summary>
        private System.IAsyncResult OnBeginGetItems(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.DateTime StartTime = ((System.DateTime)(inValues[0]));
            System.DateTime EndTime = ((System.DateTime)(inValues[1]));
            // A null User passes through this cast unchanged and is sent as given.
            string User = ((string)(inValues[2]));
            return ((DataServiceSLPlanner)(this)).BeginGetItems(StartTime, EndTime, User, callback, asyncState);
        }
        
        /// <summary>
        /// The collection goes into a one-element array so that InvokeAsync can pass it on as
        /// Results to OnGetItemsCompleted.
        /// </summary>
        private object[] OnEndGetItems(System.IAsyncResult result) {
            System.Collections.ObjectModel.ObservableCollection<SLPlannerItemDemo1> retVal = ((DataServiceSLPlanner)(this)).EndGetItems(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetItemsCompleted(object state) {
            if ((this.GetItemsCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs)(state));
                // Unlike the operations that return nothing, this also passes e.Results, so the
                // handler can reach the fetched collection.
                this.GetItemsCompleted(this, new GetItemsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetItemsAsync(System.DateTime StartTime, System.DateTime EndTime, string User) {
            this.GetItemsAsync(StartTime, EndTime, User, null);
        }
        
        /// <summary>
        /// The time range and user are not checked here; an EndTime earlier than StartTime, or a
        /// null User, is sent to the service as it is.
        /// </summary>
        public void GetItemsAsync(System.DateTime StartTime, System.DateTime EndTime, string User, object userState) {
            if ((this.onBeginGetItemsDelegate == null)) {
                this.onBeginGetItemsDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate(this.OnBeginGetItems);
            }
            if ((this.onEndGetItemsDelegate == null)) {
                this.onEndGetItemsDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate(this.OnEndGetItems);
            }
            if ((this.onGetItemsCompletedDelegate == null)) {
                this.onGetItemsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetItemsCompleted);
            }
            // The order of this array is what OnBeginGetItems relies on when it reads the values
            // back by position.
            base.InvokeAsync(this.onBeginGetItemsDelegate, new object[] {
                        StartTime,
                        EndTime,
                        User}, this.onEndGetItemsDelegate, this.onGetItemsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataServiceSLPlanner.BeginInsertItem(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 newRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInsertItem(newRecord, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void DataServiceSLPlanner.EndInsertItem(System.IAsyncResult result) {
            base.Channel.EndInsertItem(result);
        }
        
        /// <summary>
        /// The record is read from index 0, the single slot InsertItemAsync fills.
        /// </summary>
        private System.IAsyncResult OnBeginInsertItem(object[] inValues, System.AsyncCallback callback, object asyncState) {
            VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 newRecord = ((VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1)(inValues[0]));
            return ((DataServiceSLPlanner)(this)).BeginInsertItem(newRecord, callback, asyncState);
        }
        
        /// <summary>
        /// InsertItem returns nothing, so no results are passed on; the Completed event reports
        /// only success, failure or cancellation.
        /// </summary>
        private object[] OnEndInsertItem(System.IAsyncResult result) {
            ((DataServiceSLPlanner)(this)).EndInsertItem(result);
            return null;
        }
        
        private void OnInsertItemCompleted(object state) {
            if ((this.InsertItemCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs)(state));
                this.InsertItemCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InsertItemAsync(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 newRecord) {
            this.InsertItemAsync(newRecord, null);
        }
        
        /// <summary>
        /// The record is the only element of the argument array; since no result comes back, a
        /// handler learns the outcome only through Error and Cancelled.
        /// </summary>
        public void InsertItemAsync(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 newRecord, object userState) {
            if ((this.onBeginInsertItemDelegate == null)) {
                this.onBeginInsertItemDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate(this.OnBeginInsertItem);
            }
            if ((this.onEndInsertItemDelegate == null)) {
                this.onEndInsertItemDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate(this.OnEndInsertItem);
            }
            if ((this.onInsertItemCompletedDelegate == null)) {
                this.onInsertItemCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInsertItemCompleted);
            }
            base.InvokeAsync(this.onBeginInsertItemDelegate, new object[] {
                        newRecord}, this.onEndInsertItemDelegate, this.onInsertItemCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataServiceSLPlanner.BeginDeleteEvent(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 deletedRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteEvent(deletedRecord, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void DataServiceSLPlanner.EndDeleteEvent(System.IAsyncResult result) {
            base.Channel.EndDeleteEvent(result);
        }
        
        /// <summary>
        /// Same shape as OnBeginInsertItem: one record read from index 0 and passed to the
        /// contract's Begin method.
        /// </summary>
        private System.IAsyncResult OnBeginDeleteEvent(object[] inValues, System.AsyncCallback callback, object asyncState) {
            VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 deletedRecord = ((VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1)(inValues[0]));
            return ((DataServiceSLPlanner)(this)).BeginDeleteEvent(deletedRecord, callback, asyncState);
        }
        
        private object[] OnEndDeleteEvent(System.IAsyncResult result) {
            ((DataServiceSLPlanner)(this)).EndDeleteEvent(result);
            return null;
        }
        
        /// <summary>
        /// A fault raised by EndDeleteEvent inside OnEndDeleteEvent arrives here as e.Error rather
        /// than as a thrown exception.
        /// </summary>
        private void OnDeleteEventCompleted(object state) {
            if ((this.DeleteEventCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs)(state));
                this.DeleteEventCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DeleteEventAsync(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 deletedRecord) {
            this.DeleteEventAsync(deletedRecord, null);
        }
        
        /// <summary>
        /// Same argument shape as InsertItemAsync and UpdateEventAsync: one record in slot 0 and no
        /// result.
        /// </summary>
        public void DeleteEventAsync(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 deletedRecord, object userState) {
            if ((this.onBeginDeleteEventDelegate == null)) {
                this.onBeginDeleteEventDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate(this.OnBeginDeleteEvent);
            }
            if ((this.onEndDeleteEventDelegate == null)) {
                this.onEndDeleteEventDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate(this.OnEndDeleteEvent);
            }
            if ((this.onDeleteEventCompletedDelegate == null)) {
                this.onDeleteEventCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDeleteEventCompleted);
            }
            base.InvokeAsync(this.onBeginDeleteEventDelegate, new object[] {
                        deletedRecord}, this.onEndDeleteEventDelegate, this.onDeleteEventCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataServiceSLPlanner.BeginUpdateEvent(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 updatedRecord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateEvent(updatedRecord, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void DataServiceSLPlanner.EndUpdateEvent(System.IAsyncResult result) {
            base.Channel.EndUpdateEvent(result);
        }
        
        /// <summary>
        /// The updated record is read from slot 0 and sent whole; nothing here compares it with an
        /// earlier version of the item.
        /// </summary>
        private System.IAsyncResult OnBeginUpdateEvent(object[] inValues, System.AsyncCallback callback, object asyncState) {
            VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 updatedRecord = ((VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1)(inValues[0]));
            return ((DataServiceSLPlanner)(this)).BeginUpdateEvent(updatedRecord, callback, asyncState);
        }
        
        private object[] OnEndUpdateEvent(System.IAsyncResult result) {
            ((DataServiceSLPlanner)(this)).EndUpdateEvent(result);
            return null;
        }
        
        /// <summary>
        /// As with the other operations that return nothing, only the error, cancellation flag and
        /// user state reach UpdateEventCompleted.
        /// </summary>
        private void OnUpdateEventCompleted(object state) {
            if ((this.UpdateEventCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs)(state));
                this.UpdateEventCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateEventAsync(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 updatedRecord) {
            this.UpdateEventAsync(updatedRecord, null);
        }
        
        /// <summary>
        /// userState is not inspected here; it is handed to InvokeAsync and comes back as UserState
        /// in UpdateEventCompleted.
        /// </summary>
        public void UpdateEventAsync(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 updatedRecord, object userState) {
            if ((this.onBeginUpdateEventDelegate == null)) {
                this.onBeginUpdateEventDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate(this.OnBeginUpdateEvent);
            }
            if ((this.onEndUpdateEventDelegate == null)) {
                this.onEndUpdateEventDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate(this.OnEndUpdateEvent);
            }
            if ((this.onUpdateEventCompletedDelegate == null)) {
                this.onUpdateEventCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateEventCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateEventDelegate, new object[] {
                        updatedRecord}, this.onEndUpdateEventDelegate, this.onUpdateEventCompletedDelegate, userState);
        }
        
        /// <summary>
        /// The cast to ICommunicationObject reaches the BeginOpen that ClientBase implements
        /// explicitly; this opens the client and its channel and calls no service operation.
        /// </summary>
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Lets a caller learn of a failure to open through OpenCompleted's Error before sending
        /// any operation.
        /// </summary>
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        /// <summary>
        /// Open has no inputs, so InvokeAsync below gets a null argument array, just as for DoWork.
        /// </summary>
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Reaches ClientBase's explicit BeginClose the same way OnBeginOpen reaches BeginOpen,
        /// closing the client gracefully rather than aborting it.
        /// </summary>
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSLPlanner>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        /// <summary>
        /// Once closed, a WCF client cannot be opened again, so further calls need a new instance.
        /// </summary>
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<DataServiceSLPlanner>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        /// <summary>
        /// ClientBase calls this to build the object behind Channel; returning the nested class
        /// sends every Begin/End call through BeginInvoke and EndInvoke by operation name.
        /// </summary>
        protected override DataServiceSLPlanner CreateChannel() {
            return new DataServiceSLPlannerClientChannel(this);
        }
        
        /// <summary>
        /// Turns each typed Begin/End call into ChannelBase's untyped BeginInvoke and EndInvoke,
        /// naming the operation with a string that must equal the contract method's name without
        /// its Begin or End prefix, such as "GetItems" for BeginGetItems.
        /// </summary>
        private class DataServiceSLPlannerClientChannel : System.ServiceModel.ClientBase<DataServiceSLPlanner>.ChannelBase<DataServiceSLPlanner>, DataServiceSLPlanner {
            
            public DataServiceSLPlannerClientChannel(System.ServiceModel.ClientBase<DataServiceSLPlanner> client) : 
                    base(client) {
            }
            
            /// <summary>
            /// DoWork sends no parameters, so an empty array rather than null is passed.
            /// </summary>
            public System.IAsyncResult BeginDoWork(System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[0];
                System.IAsyncResult _result = base.BeginInvoke("DoWork", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The End methods pass an empty array because no operation here has out or ref
            /// parameters to fill.
            /// </summary>
            public void EndDoWork(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("DoWork", _args, result);
            }
            
            /// <summary>
            /// The array follows the order of the Begin method's parameters, so StartTime, EndTime
            /// and User fill slots 0, 1 and 2.
            /// </summary>
            public System.IAsyncResult BeginGetItems(System.DateTime StartTime, System.DateTime EndTime, string User, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = StartTime;
                _args[1] = EndTime;
                _args[2] = User;
                System.IAsyncResult _result = base.BeginInvoke("GetItems", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// EndInvoke returns the reply value as object, and it is cast to the operation's
            /// declared return type.
            /// </summary>
            public System.Collections.ObjectModel.ObservableCollection<SLPlannerItemDemo1> EndGetItems(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.ObjectModel.ObservableCollection<SLPlannerItemDemo1> _result = ((System.Collections.ObjectModel.ObservableCollection<SLPlannerItemDemo1>)(base.EndInvoke("GetItems", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// One record fills the one-slot array sent as InsertItem's only parameter.
            /// </summary>
            public System.IAsyncResult BeginInsertItem(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 newRecord, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = newRecord;
                System.IAsyncResult _result = base.BeginInvoke("InsertItem", _args, callback, asyncState);
                return _result;
            }
            
            public void EndInsertItem(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("InsertItem", _args, result);
            }
            
            /// <summary>
            /// Same single-record shape as BeginInsertItem, under the operation name DeleteEvent.
            /// </summary>
            public System.IAsyncResult BeginDeleteEvent(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 deletedRecord, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = deletedRecord;
                System.IAsyncResult _result = base.BeginInvoke("DeleteEvent", _args, callback, asyncState);
                return _result;
            }
            
            public void EndDeleteEvent(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("DeleteEvent", _args, result);
            }
            
            /// <summary>
            /// Same single-record shape again, under the operation name UpdateEvent.
            /// </summary>
            public System.IAsyncResult BeginUpdateEvent(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 updatedRecord, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = updatedRecord;
                System.IAsyncResult _result = base.BeginInvoke("UpdateEvent", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The result of EndInvoke is not used, since UpdateEvent returns nothing.
            /// </summary>
            public void EndUpdateEvent(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("UpdateEvent", _args, result);
            }
        }
    }

    /// <summary>
    /// Action and ReplyAction are given explicitly on every operation, so they do not depend on the
    /// empty Namespace; ConfigurationName is the name endpoint entries in configuration use to
    /// refer to this contract.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="", ConfigurationName="OnlineSLPlannerDataService.DataServiceSLPlanner")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface DataServiceSLPlanner {
        
        /// <summary>
        /// AsyncPattern=true tells WCF that this Begin method and EndDoWork together form one
        /// operation called DoWork; only the Begin method carries the attribute.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:DataServiceSLPlanner/DoWork", ReplyAction="urn:DataServiceSLPlanner/DoWorkResponse")]
        System.IAsyncResult BeginDoWork(System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Takes the IAsyncResult returned by BeginDoWork and completes that call; any fault from
        /// the service is raised here.
        /// </summary>
        void EndDoWork(System.IAsyncResult result);

        /// <summary>
        /// The three values appear in the request in this order, matching the argument array the
        /// channel builds.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:DataServiceSLPlanner/GetItems", ReplyAction="urn:DataServiceSLPlanner/GetItemsResponse")]
        System.IAsyncResult BeginGetItems(System.DateTime StartTime, System.DateTime EndTime, string User, System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// The list comes back as an ObservableCollection, so it can be bound directly and reports
        /// changes later made to it on the client.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1> EndGetItems(System.IAsyncResult result);

        /// <summary>
        /// Sends one record to be added; no value comes back.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:DataServiceSLPlanner/InsertItem", ReplyAction="urn:DataServiceSLPlanner/InsertItemResponse")]
        System.IAsyncResult BeginInsertItem(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 newRecord, System.AsyncCallback callback, object asyncState);

        void EndInsertItem(System.IAsyncResult result);

        /// <summary>
        /// Sends the record to delete; how the service identifies the item from it is not decided
        /// in this code.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:DataServiceSLPlanner/DeleteEvent", ReplyAction="urn:DataServiceSLPlanner/DeleteEventResponse")]
        System.IAsyncResult BeginDeleteEvent(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 deletedRecord, System.AsyncCallback callback, object asyncState);

        void EndDeleteEvent(System.IAsyncResult result);

        /// <summary>
        /// Sends the changed record; the reply carries no value, so success is known only from the
        /// absence of a fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:DataServiceSLPlanner/UpdateEvent", ReplyAction="urn:DataServiceSLPlanner/UpdateEventResponse")]
        System.IAsyncResult BeginUpdateEvent(VelvoTra.OnlineSLPlannerDataService.SLPlannerItemDemo1 updatedRecord, System.AsyncCallback callback, object asyncState);

        void EndUpdateEvent(System.IAsyncResult result);
    }
}
