/*
 * Keeps a planner control's items in step with a remote month data service, using a generated
 * asynchronous client. Insert, Update, Delete and Read each start a service call. Update and
 * Delete change the planner's item collection at once, without waiting for a reply. Insert adds
 * its record only when the completion handler receives the new ID, and Read replaces the whole
 * collection when the items arrive. Each item's service record lives in its DataContext, where
 * Insert stores it and where Update and Delete read it back.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;

using WelbeVik.MonthServiceReference;

namespace LannoVo
{

  //------------------------------------------------------------------
  // WCFPlannerDatabinding
  //------------------------------------------------------------------  
  public class WCFPlannerDatabinding : PlannerDatabinding
    {
      /// <summary>
      /// The client's completion events are wired once in the constructor, so every insert and read
      /// reply from this instance reaches the two handlers below.
      /// </summary>
      MonthDataServiceClient svc = new MonthDataServiceClient();
      ObservableCollection<SLMonthPlannerItem> itemsSource;

      IPlanner dbPlanner;
      
      PlannerItem insertedItem;

      public WCFPlannerDatabinding(IPlanner planner)
      {
        this.dbPlanner = planner;

        svc.InsertItemCompleted += new EventHandler<InsertItemCompletedEventArgs>(svc_InsertItemCompleted);
        svc.GetItemsCompleted += new EventHandler<GetItemsCompletedEventArgs>(svc_GetItemsCompleted);
      }

      public ObservableCollection<SLMonthPlannerItem> GetItemsSource()
      {
        // The cast throws InvalidCastException if ItemsSource holds some other type, and gives
        // null when ItemsSource is null.
        return (ObservableCollection<SLMonthPlannerItem>)dbPlanner.ItemsSource;
      }

      //-----------------------------------------------------------------
      // Insert an item to database
      //-----------------------------------------------------------------
      public override void Insert(PlannerItem plannerItem)
      {
        SLMonthPlannerItem record = new SLMonthPlannerItem();

        record.StartTime = plannerItem.StartTime;
        // int.Parse throws on a ResourceID that is not a whole number, before any service call is
        // made.
        record.ResourceID = int.Parse(plannerItem.ResourceID);
        record.EndTime = plannerItem.EndTime;
        record.Notes = plannerItem.Text;
        record.Subject = plannerItem.CaptionText;

        // Storing the record here lets Update, Delete and the insert handler find it from the item
        // later.
        plannerItem.DataContext = record;

        // The item travels as the call's user state, so each reply adds the record of the item
        // that started that call.
        insertedItem = plannerItem;

        svc.InsertItemAsync(record, plannerItem);

        // The UI stays disabled until svc_InsertItemCompleted calls EnableUI, which it does
        // whether or not the call failed.
        dbPlanner.DisableUI();
      }


      public override void Update(PlannerItem plannerItem)
      {
        SLMonthPlannerItem record = plannerItem.DataContext as SLMonthPlannerItem;
        // For recurring items, the recurrence times, including the first occurrence's times, are
        // sent instead of the plain start and end.
        if (plannerItem.Recurrency.Length > 0)
        {
            record.StartTime = plannerItem.RecurrencyStartTime;
            record.EndTime = plannerItem.RecurrencyEndTime;
            record.FirstStartTime = plannerItem.RecurrencyStartTimeFirst;
            record.FirstEndTime = plannerItem.RecurrencyEndTimeFirst;
        }
        else
        {
            record.StartTime = plannerItem.StartTime;
            record.EndTime = plannerItem.EndTime;
        }

        record.ResourceID = int.Parse(plannerItem.ResourceID);
        record.Notes = plannerItem.Text;
        record.Subject = plannerItem.CaptionText;
        record.Recurrency = plannerItem.Recurrency;

        svc.UpdateEventAsync(record);

        itemsSource = GetItemsSource();

        // IndexOf looks for the very record object kept in DataContext; if that object is not in
        // the collection, IndexOf returns -1 and the indexer throws.
        itemsSource[itemsSource.IndexOf(record)] = record;

        // Clearing and then reassigning ItemsSource makes the planner take the collection anew,
        // including the in-place change above.
        dbPlanner.ItemsSource = null;
        dbPlanner.ItemsSource = itemsSource;
      }

      public override void Delete(PlannerItem plannerItem)
      {
        svc.DeleteEventAsync(plannerItem.DataContext as SLMonthPlannerItem);

        SLMonthPlannerItem record = plannerItem.DataContext as SLMonthPlannerItem;

        itemsSource = GetItemsSource();

        itemsSource.Remove(record);
        
        dbPlanner.ItemsSource = null;
        dbPlanner.ItemsSource = itemsSource;
      }

      //-----------------------------------------------------------------------
      // Read all items from the database
      //-----------------------------------------------------------------------
      public override void Read()
      {
        // Asks for the items between the planner's StartTime and EndTime; the reply arrives in
        // svc_GetItemsCompleted.
        svc.GetItemsAsync(dbPlanner.StartTime, dbPlanner.EndTime); 
      }
      
      //-------------------------------------------------------------------------------
      // Handles the event that is raised when the service returns a result
      // of InsertItem method call.
      //-------------------------------------------------------------------------------
      void svc_InsertItemCompleted(object sender, InsertItemCompletedEventArgs e)
      {
        // check for errors in the service call        
        PlannerItem inserted = e.UserState as PlannerItem;
        // On error, or without a PlannerItem as user state, nothing is added, but the UI is still
        // re-enabled below.
        if (e.Error == null && inserted != null)
        {
          SLMonthPlannerItem item = inserted.DataContext as SLMonthPlannerItem;


          if (insertedItem == inserted)
            insertedItem = null;

          // e.Result is the ID the service assigned to the new record.
          item.ID = e.Result;

          itemsSource = GetItemsSource();


          itemsSource.Add(item);

          dbPlanner.ItemsSource = null;
          dbPlanner.ItemsSource = itemsSource;
        }

        dbPlanner.EnableUI();
      }

      /// <summary>
      /// On error the current items stay as they are; otherwise the returned collection replaces
      /// them, and later edits work on that collection.
      /// </summary>
      void svc_GetItemsCompleted(object sender, GetItemsCompletedEventArgs e)
      {
        // check for errors in the service call        
        if (e.Error == null)
          dbPlanner.ItemsSource = e.Result;
      }    	
    }
}
