namespace LannoVo
{
    using ElbeNo.DataServiceReference;
    using System.Collections.ObjectModel;

    /// <summary>
    /// WCFPlannerDatabinding class
    /// </summary>
    public class WCFPlannerDatabinding : PlannerDatabinding
    {
        private DataServiceClient svc = new DataServiceClient();
        private ObservableCollection<SLPlannerItem> itemsSource;
        private Planner dbPlanner;
        private PlannerItem insertedItem;

        /// <summary>
        /// Constructor of WCFPlannerDatabinding 
        /// </summary>
        /// <param name="planner">Planner object</param>
        public WCFPlannerDatabinding(Planner planner)
        {
            this.dbPlanner = planner;
            svc.InsertItemCompleted += new System.EventHandler<InsertItemCompletedEventArgs>(svc_InsertItemCompleted);
            svc.GetItemsCompleted += new System.EventHandler<GetItemsCompletedEventArgs>(svc_GetItemsCompleted);
        }



        /// <summary>
        /// Builds a service record from the PlannerItem and sends it to the data service for insertion
        /// </summary>
        /// <param name="plannerItem">PlannerItem that is created manually or with generic method of PlannerItemInsertion server code</param>
        public override void Insert(PlannerItem plannerItem)
        {
            SLPlannerItem p = new SLPlannerItem();
            p.StartTime = plannerItem.StartTime;
            // ResourceID is a string on PlannerItem; int.Parse throws FormatException if it is not
            // numeric.
            p.ResourceID = int.Parse(plannerItem.ResourceID);
            p.EndTime = plannerItem.EndTime;
            p.Notes = plannerItem.Text;
            p.Subject = plannerItem.CaptionText;

            plannerItem.DataContext = p;

            // The item travels as the call's user state, so each reply assigns its ID to the
            // item that started that call.
            insertedItem = plannerItem;
            svc.InsertItemAsync(p, plannerItem);
        }

        /// <summary>
        /// Sends the updated PlannerItem to the data service and refreshes the ItemsSource of the binded Planner
        /// </summary>
        /// <param name="plannerItem">new updated PlannerItem </param>
        public override void Update(PlannerItem plannerItem)
        {
            dbPlanner.BeginUpdate();
            SLPlannerItem p = plannerItem.DataContext as SLPlannerItem;

            // A non-empty Recurrency string marks a recurring event, whose occurrence and
            // first-occurrence times come from the Recurrency properties instead of
            // StartTime/EndTime.
            if (plannerItem.Recurrency.Length > 0)
            {
                p.StartTime = plannerItem.RecurrencyStartTime;
                p.EndTime = plannerItem.RecurrencyEndTime;
                p.FirstStartTime = plannerItem.RecurrencyStartTimeFirst;
                p.FirstEndTime = plannerItem.RecurrencyEndTimeFirst;
            }
            else
            {
                p.StartTime = plannerItem.StartTime;
                p.EndTime = plannerItem.EndTime;
            }


            p.ResourceID = int.Parse(plannerItem.ResourceID);
            p.Notes = plannerItem.Text;
            p.Subject = plannerItem.CaptionText;

            p.Recurrency = plannerItem.Recurrency;
            svc.UpdateEventAsync(p);

            itemsSource = GetItemsSource();
            // Assumes p is the same instance already held in ItemsSource; IndexOf returns -1
            // otherwise and the indexer throws. Reassigning the slot raises a Replace change
            // notification for the edited record.
            itemsSource[itemsSource.IndexOf(p)] = p;
            // Clearing ItemsSource before setting the same collection again makes the Planner
            // rebuild its items; assigning the identical reference alone may not be treated as a
            // change.
            dbPlanner.ItemsSource = null;
            dbPlanner.ItemsSource = itemsSource;
            dbPlanner.EndUpdate();
        }

        /// <summary>
        /// Gets ItemsSource as an ObservableCollection of SLPlannerItem 
        /// </summary>
        /// <returns>returns ItemsSource as an ObservableCollection of SLPlannerItem</returns>
        public ObservableCollection<SLPlannerItem> GetItemsSource()
        {
            return (ObservableCollection<SLPlannerItem>)this.dbPlanner.ItemsSource;
        }

        /// <summary>
        /// Deletes the given PlannerItem through the data service and removes it from ItemsSource of the binded Planner
        /// </summary>
        /// <param name="plannerItem">the PlannerItem to be deleted </param>
        public override void Delete(PlannerItem plannerItem)
        {
            
           
            // The local list is updated without waiting for the service reply, so a failed delete
            // is not reflected here.
            svc.DeleteEventAsync(plannerItem.DataContext as SLPlannerItem);

            SLPlannerItem p = plannerItem.DataContext as SLPlannerItem;
            itemsSource = GetItemsSource();
            itemsSource.Remove(p);
            dbPlanner.ItemsSource = null;
            dbPlanner.ItemsSource = itemsSource;
        }

        /// <summary>
        /// Requests all events that are in the view window of binding Planner from the data service and reads them into the binding Planner
        /// </summary>
        public override void Read()
        {           
                // The requested end is widened by NumberOfDays past the Planner's EndTime.
                svc.GetItemsAsync(dbPlanner.StartTime, dbPlanner.EndTime.AddDays(dbPlanner.NumberOfDays)) ;
        }

        void svc_GetItemsCompleted(object sender, GetItemsCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                dbPlanner.ItemsSource = e.Result;
            }

        }

        /// <summary>
        /// Runs when the service returns the new record's identifier. On error the item is not
        /// added to ItemsSource and insertedItem stays set.
        /// </summary>
        void svc_InsertItemCompleted(object sender, InsertItemCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                PlannerItem item = e.UserState as PlannerItem;
                if (item != null)
                {
                    SLPlannerItem p = item.DataContext as SLPlannerItem;
                    // The ID the service assigns is written onto the record kept in DataContext,
                    // so later Update and Delete calls send the stored identifier.
                    p.ID = e.Result;

                    itemsSource = GetItemsSource();
                    itemsSource.Add(p);
                    dbPlanner.ItemsSource = null;
                    dbPlanner.ItemsSource = itemsSource;
                    if (insertedItem == item)
                        insertedItem = null;
                }
            }            
        }
    }

}
