/*
 * Fills a planner's item collection from its bound source by reflection. RebuildItems reads each
 * source object's readable properties and matches their names against the planner's configured
 * field names to build a PlannerItem. Items carrying a recurrence rule are expanded through
 * PlanRecurr into one item per occurrence that overlaps the planner's period. The first of these
 * is marked as parent and the rest link to it. The rebuild runs between BeginUpdate and
 * StopUpdate, then PlannerItemsRetrieved is raised. Each RebuildItems call subscribes to change
 * notifications, and DetachCollectionChanged removes that subscription.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using LannoVo;

namespace App.Text.Decoding
{
	internal sealed class PlannerItemLoader
	{
		/// <summary>
		/// Cleared by ResetPropertyCache. RebuildItems reads properties through GetProperties on
		/// each item instead.
		/// </summary>
		private PropertyInfo[] _itemsource_properties = null;
        private IPlanner _planner;

        public PlannerItemLoader(IPlanner planner)
		{
			_planner = planner;
		}

		public IEnumerable GetItemsSource()
		{
			return _planner.ItemsSource as IEnumerable;
		}

		/// <summary>
		/// Returns null when the source is not an IList, because the cast uses "as".
		/// </summary>
		public IList GetItemsList()
		{
			return this.GetItemsSource() as IList;
		}

		internal void ResetPropertyCache()
		{
			_itemsource_properties = null;
		}

		/// <summary>
		/// Does nothing when the source raises no collection-change notifications.
		/// </summary>
		internal void DetachCollectionChanged(IEnumerable ie)
		{
            if (ie is INotifyCollectionChanged)
                ((INotifyCollectionChanged)ie).CollectionChanged -= new NotifyCollectionChangedEventHandler(OnItemsCollectionChanged);
		}

        internal void RebuildItems(IEnumerable ie)
        {
			_planner.BeginUpdate();
            if (ie is INotifyCollectionChanged)
                ((INotifyCollectionChanged)ie).CollectionChanged += new NotifyCollectionChangedEventHandler(OnItemsCollectionChanged);

			_planner.ClearDBItems();

			PlannerItem plannerItem;
			// These are declared outside the loop, so they keep the last values read until a later
			// item sets them. new DateTime() is DateTime.MinValue.
			DateTime sourceStartDateTime = new DateTime();
			DateTime sourceEndDateTime = new DateTime();
            foreach (object item in ie)
            {
                plannerItem = new PlannerItem(_planner);

                // Only readable properties with non-null values count. Any such property marks the
                // item as a data item. Names are compared exactly, and the first matching branch
                // takes the value.
                foreach (PropertyInfo piProperty in item.GetType().GetProperties())
                {
                    if (piProperty.CanRead)
                    {
                        object val = piProperty.GetValue(item, null);
                        if (val != null)
                        {
                            plannerItem.DBItem = true;

                            if (piProperty.Name == _planner.FieldStartTime)
                                plannerItem.StartTime = (DateTime)val;
                            else if (piProperty.Name == _planner.FieldEndTime)
                                plannerItem.EndTime = (DateTime)val;
                            else if (piProperty.Name == _planner.FieldNotes)
                                plannerItem.Text = val.ToString();
                            else if (piProperty.Name == _planner.FieldSubject)
                                plannerItem.CaptionText = val.ToString();
                            else if (piProperty.Name == _planner.FieldResource)
                            {
                                // The value must be a boxed Int32, or the cast throws. The same
                                // value is also kept as text in ResourceID.
                                plannerItem.ResPos = (Int32)val;
                                plannerItem.ResourceID = val.ToString();
                            }
                            else if (piProperty.Name == _planner.FieldKey)
                                plannerItem.Key = val.ToString();
                            else if (piProperty.Name == _planner.FieldRecurrency)
                                plannerItem.Recurrency = val.ToString();
                            else if (piProperty.Name == _planner.FieldFirstEndTime)
                                sourceEndDateTime = (DateTime)val;
                            else if (piProperty.Name == _planner.FieldFirstStartTime)
                                sourceStartDateTime = (DateTime)val;
                        }
                    }
                }
                plannerItem.DataContext = item;

                // if DBItem has recurrency, we might bring one or more normalized items to the planner here for this DBItem
                if(plannerItem.Recurrency.Length > 0)
                {
					// For recurring items, the first-occurrence fields replace the plain start and
					// end times.
					plannerItem.StartTime = sourceStartDateTime;
					plannerItem.EndTime = sourceEndDateTime;
                    
                    // recurrency
                    PlanRecurr plRecurr = new PlanRecurr();
                    plRecurr.TimeSpan = _planner.PeriodEndDate;
                    plRecurr.StartTime = sourceStartDateTime;
                    plRecurr.EndTime = sourceEndDateTime;
                    plRecurr.Generate(plannerItem.Recurrency);

                    bool first = true;
                    PlannerItem pi = null;

                    foreach(SEDate date in plRecurr.Dates)
                    {
                        DateTime StartDate = date.StartDate;
                        DateTime EndDate = date.EndDate;

                        // The test keeps occurrences that overlap the period. With a period
                        // running from hour 10 to hour 20: an occurrence from 8 to 12 passes the
                        // first clause, 12 to 15 passes the third, 18 to 22 passes the fourth, and
                        // 20 to 22 or 5 to 9 pass none.
                        if((StartDate <= _planner.PeriodStartDate && EndDate >= _planner.PeriodStartDate) ||
                            (StartDate <= _planner.PeriodStartDate && EndDate >= _planner.PeriodEndDate) ||
                            (StartDate >= _planner.PeriodStartDate && EndDate < _planner.PeriodEndDate) ||
                            (StartDate < _planner.PeriodEndDate && EndDate >= _planner.PeriodEndDate))
                        {
						    PlannerItem normalizedItem = new PlannerItem(_planner);

						    // The first overlapping occurrence becomes the parent. If no
						    // occurrence overlaps, nothing is added for this source item.
						    if(first)
						    {
                                normalizedItem.IsParent = true;
							    pi=normalizedItem;
							    first=false;
						    }
						    else
						    {
							    normalizedItem.ParentItem=pi;
						    }

                            normalizedItem.DBItem=true;
						    normalizedItem.Key=plannerItem.Key;
						    normalizedItem.StartTime=date.StartDate;
						    normalizedItem.EndTime=date.EndDate;

                            normalizedItem.RecurrencyStartTimeFirst=plRecurr.StartTime;
                            normalizedItem.RecurrencyEndTimeFirst=plRecurr.EndTime;
                            normalizedItem.RecurrencyEndTime=plRecurr.MaxTime;
                            normalizedItem.RecurrencyStartTime=plRecurr.MinTime;
						    normalizedItem.Recurrency=plannerItem.Recurrency;

						    normalizedItem.CaptionText=plannerItem.CaptionText;
						    normalizedItem.Text=plannerItem.Text;
						    normalizedItem.ResourceID=plannerItem.ResourceID;
						    normalizedItem.DataContext=item;
						    // Compares the first occurrence's length, set above, with the
						    // planner's daily span. An item longer than that span goes to the
						    // header.
						    if (plannerItem.EndTime - plannerItem.StartTime > _planner.EndTime - _planner.StartTime)
						        normalizedItem.InHeader = true;
						    // Each item is added, then reported through PlannerItemRetrieved, then
						    // updated.
						    _planner.Items.Add(normalizedItem);

							_planner.PlannerItemRetrieved(normalizedItem);

							normalizedItem.Update();
                        }
                    }
                    // Skips the non-recurring path, so the template item itself is never added.
                    continue;
                }
				if (plannerItem.EndTime - plannerItem.StartTime > _planner.EndTime - _planner.StartTime)
					plannerItem.InHeader = true;
				_planner.Items.Add(plannerItem);
				_planner.PlannerItemRetrieved(plannerItem);
				plannerItem.Update();

            }
			// Closes the BeginUpdate opened at the start, after every source item has been
			// processed.
			_planner.StopUpdate();
			_planner.PlannerItemsRetrieved();
        }

        // triggered on list changed
        void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
	}
}
