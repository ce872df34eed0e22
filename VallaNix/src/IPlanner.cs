/*
 * Describes a planner control as a set of properties, callbacks and commands. It covers layout
 * sizes, time-axis and header placement, the visible time range, and selection. It also holds the
 * item collection, the field names used for data binding, and callbacks for database retrieval.
 * Update and UI-enable methods complete the contract. PlannerItemList relies on Items and
 * ItemStyle: a list built with a planner copies that planner's ItemStyle onto items added without
 * a style.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VallaNix
{
    public interface IPlanner
    {
        DataTemplate CaptionContent { get; set; }
        double ColWidth { get; set; }
        /// <summary>
        /// Read-only: implementers report the key state and callers cannot set it.
        /// </summary>
        bool CtrlKeyDown { get; }
        PlannerDatabinding Databinding { get; set; }
        Planner.DayMapType DayMapping { get; set; }
        string DisplayFormat { get; set; }
        DateTime EndTime { get; set; }
        double FullHeaderSize { get; }
        double Gap { get; set; }
        Planner.Position HeaderPosition { get; set; }
        /// <summary>
        /// Items is a PlannerItemList, so changes to it raise CollectionChanged.
        /// </summary>
        PlannerItemList Items { get; set; }
        TimeSpan Interval { get; set; }
        DataTemplate ItemContent { get; set; }
        /// <summary>
        /// PlannerItemList.Add assigns this style only to items whose own Style is still null, so
        /// an explicit item style wins.
        /// </summary>
        Style ItemStyle { get; set; }
        long Layer { get; set; }
        
        Planner.SelectionMode Mode { get; set; }

        bool MultiSelect { get; set; }
        int NumberOfDays { get; set; }
        PlannerPositionList Positions { get; set; }
        string RecurrencyGlyph { get; set; }
        double RowHeight { get; set; }
        int SelectedIndex { get; set; }
        DateTime StartTime { get; set; }
        Planner.Position TimeAxisPosition { get; set; }
        bool TimeAxisRepeat { get; set; }
        double TimeAxisSize { get; set; }
        object DataContext { get; set; }

        /// <summary>
        /// These string properties name fields rather than holding item values.
        /// </summary>
        string FieldNotes { get; set; }
        string FieldSubject { get; set; }
        string FieldKey { get; set; }
        string FieldStartTime { get; set; }
        string FieldEndTime { get; set; }
        string FieldResource { get; set; }
        string FieldRecurrency { get; set; }
        string FieldFirstEndTime { get; set; }
        string FieldFirstStartTime { get; set; }

        /// <summary>
        /// Read-only, unlike StartTime and EndTime, which callers may set.
        /// </summary>
        DateTime PeriodEndDate { get; }
        DateTime PeriodStartDate { get; }
        
        int TimeStampToPos(DateTime TimeStamp, int Resource, bool isEndTime);

        #region Database Control Events/Methods

        void PlannerItemRetrieved(PlannerItem plannerItem);
        void PlannerItemsRetrieved();

        /// <summary>
        /// Refreshes the SQLData binding 
        /// </summary>
        void RefreshSQLPlannerDataBinding();
        void ClearDBItems();
        void ClearNonDBItems();

        #endregion

        #region UI Controls

        void DisableUI();
        void EnableUI();
        void BeginUpdate();
        void EndUpdate();
        void StopUpdate();
        void Refresh();

        #endregion
    }
}
