/*
 * Maps the dbo.SLMonthPlannerItems table to an entity through LINQ to SQL and exposes reading and
 * writing of those rows as WCF operations. The entity's setters raise change notifications, and
 * the data context uses them to track which loaded rows need updating. The service keeps one data
 * context in a field, and every operation goes through its SLMonthPlannerItems table. Reads return
 * rows whose time span overlaps a requested window. Delete and update first load the stored row by
 * ID so the context tracks it, and only then change it and call SubmitChanges.
 */
#pragma warning disable 1591

namespace WelbeVik.Web
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// Data context bound to the WebSchedule database, with one table property for planner items.
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="WebSchedule")]
	public class MonthDataClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Every constructor that takes no mapping source of its own passes this shared
		/// attribute-based source.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// Reads the connection string named WebScheduleConnectionString from configuration; if
		/// that entry is absent, the indexer yields null and reading ConnectionString throws a
		/// NullReferenceException.
		/// </summary>
		public MonthDataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["WebScheduleConnectionString"].ConnectionString, mappingSource)
		{
		}
		
		public MonthDataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public MonthDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public MonthDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public MonthDataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Every call to GetTable returns the context's table for planner items, and the service's
		/// queries, inserts and deletes all go through it.
		/// </summary>
		public System.Data.Linq.Table<SLMonthPlannerItem> SLMonthPlannerItems
		{
			get
			{
				return this.GetTable<SLMonthPlannerItem>();
			}
		}
	}
	
	/// <summary>
	/// DataContract makes the entity serializable for the WCF operations below, and the Table
	/// attribute maps it to dbo.SLMonthPlannerItems.
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SLMonthPlannerItems")]
	public class SLMonthPlannerItem : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Every PropertyChanging event reuses this one instance, whose empty property name does
		/// not single out which property is changing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Subject;
		
		private string _Notes;
		
		private System.Nullable<System.DateTime> _StartTime;
		
		private System.Nullable<System.DateTime> _EndTime;
		
		private System.Nullable<System.DateTime> _FirstStartTime;
		
		private System.Nullable<System.DateTime> _FirstEndTime;
		
		private string _Recurrency;
		
		private System.Nullable<int> _ResourceID;
		
		public SLMonthPlannerItem()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Because the column is an identity marked IsDbGenerated with AutoSync.OnInsert, the value
		/// generated by the database is written back into _ID after an insert is submitted, and
		/// InsertItem returns it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Events fire only when the value actually differs, so assigning an equal value
				// leaves the entity unmodified in the context's change tracking.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Subject", DbType="NVarChar(50)")]
		public string Subject
		{
			get
			{
				return this._Subject;
			}
			set
			{
				if ((this._Subject != value))
				{
					this.SendPropertyChanging();
					this._Subject = value;
					this.SendPropertyChanged("Subject");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Notes", DbType="NVarChar(500)")]
		public string Notes
		{
			get
			{
				return this._Notes;
			}
			set
			{
				if ((this._Notes != value))
				{
					this.SendPropertyChanging();
					this._Notes = value;
					this.SendPropertyChanged("Notes");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> StartTime
		{
			get
			{
				return this._StartTime;
			}
			set
			{
				// Nullable comparison treats two nulls as equal, so assigning null over null
				// raises no events, while null replacing a date counts as a change.
				if ((this._StartTime != value))
				{
					this.SendPropertyChanging();
					this._StartTime = value;
					this.SendPropertyChanged("StartTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EndTime", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
		public System.Nullable<System.DateTime> EndTime
		{
			get
			{
				return this._EndTime;
			}
			set
			{
				if ((this._EndTime != value))
				{
					this.SendPropertyChanging();
					this._EndTime = value;
					this.SendPropertyChanged("EndTime");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstStartTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> FirstStartTime
		{
			get
			{
				return this._FirstStartTime;
			}
			set
			{
				if ((this._FirstStartTime != value))
				{
					this.SendPropertyChanging();
					this._FirstStartTime = value;
					this.SendPropertyChanged("FirstStartTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstEndTime", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		public System.Nullable<System.DateTime> FirstEndTime
		{
			get
			{
				return this._FirstEndTime;
			}
			set
			{
				if ((this._FirstEndTime != value))
				{
					this.SendPropertyChanging();
					this._FirstEndTime = value;
					this.SendPropertyChanged("FirstEndTime");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Recurrency", DbType="NVarChar(500)")]
		public string Recurrency
		{
			get
			{
				return this._Recurrency;
			}
			set
			{
				if ((this._Recurrency != value))
				{
					this.SendPropertyChanging();
					this._Recurrency = value;
					this.SendPropertyChanged("Recurrency");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResourceID", DbType="Int")]
		public System.Nullable<int> ResourceID
		{
			get
			{
				return this._ResourceID;
			}
			set
			{
				if ((this._ResourceID != value))
				{
					this.SendPropertyChanging();
					this._ResourceID = value;
					this.SendPropertyChanged("ResourceID");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Called before the field is written, so a listener such as the data context sees the
		/// entity while it still holds its old value.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs from the constructor and from OnDeserializing, because DataContract deserialization
		/// creates the object without running its constructor.
		/// </summary>
		private void Initialize()
		{
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
namespace WelbeVik.Web
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Runtime.Serialization;
	using System.ServiceModel;
	using System.ComponentModel;
	using System;
	
	
	/// <summary>
	/// WCF contract with an empty namespace that allows ASP.NET compatibility mode.
	/// </summary>
	[global::System.ServiceModel.ServiceContractAttribute(Namespace="")]
	[global::System.ServiceModel.Activation.AspNetCompatibilityRequirementsAttribute(RequirementsMode=global::System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
	public class MonthDataService
	{
		[OperationContract]
		public void DoWork()
		{
            return;
		}

        /// <summary>
        /// A single data context shared by every operation on this service instance, so its
        /// identity cache and change tracking persist between calls.
        /// </summary>
        private MonthDataClassesDataContext datacontext = new
            MonthDataClassesDataContext();

        [OperationContract]
        public List<SLMonthPlannerItem> GetItems(DateTime startTime, DateTime endTime)
        {
            // Three overlap cases, shown for a window of 1 to 31 March: an item from 28 February
            // to 2 March spans the window start, one from 30 March to 3 April spans the end, and
            // one from 10 to 12 March lies inside. Rows with a null StartTime or EndTime fail all
            // three comparisons in SQL and are left out.
            var query = from Items in datacontext.SLMonthPlannerItems
                        where (Items.StartTime <= startTime && Items.EndTime >= startTime ||
                            Items.StartTime <= endTime && Items.EndTime >= endTime || Items.StartTime >= startTime && Items.EndTime <= endTime)
                        select Items;

            // The query is deferred, so it runs against the database only here.
            return query.ToList();
        }

        [OperationContract]
        public int InsertItem(SLMonthPlannerItem newRecord)
        {
            // InsertOnSubmit only queues the row, and SubmitChanges sends the INSERT, which fills
            // newRecord.ID before it is read.
            datacontext.SLMonthPlannerItems.InsertOnSubmit(newRecord);
            datacontext.SubmitChanges();

            return newRecord.ID;
        }

        [OperationContract]
        public void DeleteEvent(SLMonthPlannerItem deletedRecord)
        {
            // Single throws if no row or more than one row has this ID, and loading the row makes
            // the context track it so DeleteOnSubmit can remove it.
            SLMonthPlannerItem book = datacontext.SLMonthPlannerItems.Single(r => r.ID == deletedRecord.ID);
            datacontext.SLMonthPlannerItems.DeleteOnSubmit(book);
            datacontext.SubmitChanges();
        }

        [OperationContract]
        public void UpdateEvent(SLMonthPlannerItem updatedRecord)
        {
            // The stored row is loaded so that assigning through its setters marks it as changed
            // in the context.
            SLMonthPlannerItem item = datacontext.SLMonthPlannerItems.Single(r => r.ID == updatedRecord.ID);

            if (item != null)
            {
                item.Subject = updatedRecord.Subject;
                item.Notes = updatedRecord.Notes;
                item.StartTime = updatedRecord.StartTime;
                item.EndTime = updatedRecord.EndTime;
                // Only a first start time that is neither null nor DateTime.MinValue replaces the
                // stored one. A client that sends the default value keeps the stored date, while
                // the other fields are copied as they come, nulls included.
                if (updatedRecord.FirstStartTime != null && updatedRecord.FirstStartTime != DateTime.MinValue)
                    item.FirstStartTime = updatedRecord.FirstStartTime;

                if (updatedRecord.FirstEndTime != null && updatedRecord.FirstEndTime != DateTime.MinValue)
                    item.FirstEndTime = updatedRecord.FirstEndTime;
                item.ResourceID = updatedRecord.ResourceID;
                item.Recurrency = updatedRecord.Recurrency;
            }
            // Only properties whose setters saw a different value are written, and if nothing
            // differed there is nothing to update.
            datacontext.SubmitChanges();
        }
	}
}
#pragma warning restore 1591
