/*
 * Carries one planner item between a WCF data-contract service and a client, and notifies bound
 * listeners when any property changes. The DataContractSerializer reads and writes the public
 * properties, and each property stores its value in the private field with the matching name.
 * Every setter compares the incoming value with the stored one and, only when they differ, stores
 * it and calls RaisePropertyChanged with the property's name. Deserialization goes through the
 * same setters, so a handler attached before deserializing sees an event for each value that
 * differs from the field's default.
 */
namespace SolsaVan.OnlinePlannerDemo3ServiceReference {
    /// <summary>
    /// The contract name and namespace must match those the service writes, or incoming elements
    /// will not map onto these members and the properties stay at their defaults.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Name="SLPlannerDemo3Item", Namespace="http://schemas.datacontract.org/2004/07/SolsaVan.Web")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    public class SLPlannerDemo3Item : object, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// The backing fields carry no serialization attributes, so only the public properties
        /// appear on the wire.
        /// </summary>
        private int IDField;
        
        private string SubjectField;
        
        private string NotesField;
        
        private System.Nullable<System.DateTime> StartTimeField;
        
        private System.Nullable<System.DateTime> EndTimeField;
        
        private System.Nullable<System.DateTime> FirstStartTimeField;
        
        private System.Nullable<System.DateTime> FirstEndTimeField;
        
        private string RecurrencyField;

        private System.Nullable<int> ResourceIDField;

        private System.Nullable<int> LinkTypeField;
        
        private System.Nullable<int> LinkItemField;
        
        private string ImageField;

        private System.Nullable<int> TransitionTypeField;
        
        /// <summary>
        /// With no Order given, ID and Subject are written before every ordered member,
        /// alphabetically by name, so ID comes first and Subject second.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID {
            get {
                return this.IDField;
            }
            set {
                // Int32.Equals compares values, so assigning the current ID again raises no event.
                if ((this.IDField.Equals(value) != true)) {
                    this.IDField = value;
                    this.RaisePropertyChanged("ID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Subject {
            get {
                return this.SubjectField;
            }
            set {
                // Strings are compared by reference, not content: assigning a separately built
                // string with the same text still replaces the field and raises the event, while
                // assigning the same instance does not.
                if ((object.ReferenceEquals(this.SubjectField, value) != true)) {
                    this.SubjectField = value;
                    this.RaisePropertyChanged("Subject");
                }
            }
        }
        
        /// <summary>
        /// Explicit orders run from 2 to 12 after the unordered members, and the serializer uses
        /// this sequence when writing and reading the XML; changing an Order changes the element
        /// sequence.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<System.DateTime> StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                // Nullable<DateTime>.Equals treats two nulls as equal, and DateTime.Equals
                // compares ticks only, so a value with the same ticks but a different Kind is
                // treated as unchanged and never stored.
                if ((this.StartTimeField.Equals(value) != true)) {
                    this.StartTimeField = value;
                    this.RaisePropertyChanged("StartTime");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public System.Nullable<int> ResourceID {
            get {
                return this.ResourceIDField;
            }
            set {
                // For nullable ints, going from null to 0 counts as a change and raises the event,
                // while null to null does not.
                if ((this.ResourceIDField.Equals(value) != true)) {
                    this.ResourceIDField = value;
                    this.RaisePropertyChanged("ResourceID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public System.Nullable<int> LinkType {
            get {
                return this.LinkTypeField;
            }
            set {
                if ((this.LinkTypeField.Equals(value) != true)) {
                    this.LinkTypeField = value;
                    this.RaisePropertyChanged("LinkType");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
        public System.Nullable<int> LinkItem {
            get {
                return this.LinkItemField;
            }
            set {
                if ((this.LinkItemField.Equals(value) != true)) {
                    this.LinkItemField = value;
                    this.RaisePropertyChanged("LinkItem");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
        public string Image {
            get {
                return this.ImageField;
            }
            set {
                if ((object.ReferenceEquals(this.ImageField, value) != true)) {
                    this.ImageField = value;
                    this.RaisePropertyChanged("Image");
                }
            }
        }

        /// <summary>
        /// This member comes last in the serialized order because it has the highest Order.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 12)]
        public System.Nullable<int> TransitionType {
            get {
                return this.TransitionTypeField;
            }
            set {
                if ((this.TransitionTypeField.Equals(value) != true)) {
                    this.TransitionTypeField = value;
                    this.RaisePropertyChanged("TransitionType");
                }
            }
        }
        
        /// <summary>
        /// Listeners receive the name of the one property that changed, as passed by its setter.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Called only from the setters after a value has changed; it does nothing when no handler
        /// is attached.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot leave the invocation pointing at null.
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
