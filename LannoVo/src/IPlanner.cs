/*
 * Declares the members a planner control exposes to other code. The properties cover layout sizes,
 * the shown time range and interval, where the header and time axis sit, selection settings, the
 * item and position lists, and string field names. The methods turn a timestamp into a position,
 * take in items one at a time or as a finished batch, clear items by origin, switch the UI off and
 * on, and bracket or stop batched updates before a refresh.
 */
namespace LannoVo
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;

  public interface IPlanner
  {
    DataTemplate CaptionContent { get; set; }
    double ColWidth { get; set; }
    /// <summary>
    /// Read-only: implementers report the modifier-key state, and callers cannot set it.
    /// </summary>
    bool CtrlKeyDown { get; }
    PlannerDatabinding Databinding { get; set; }
    Planner.DayMapType DayMapping { get; set; }
    string DisplayFormat { get; set; }
    DateTime EndTime { get; set; }
    double FullHeaderSize { get; }
    double Gap { get; set; }
    Planner.Position HeaderPosition { get; set; }
    PlannerItemList Items { get; set; }
    TimeSpan Interval { get; set; }
    DataTemplate ItemContent { get; set; }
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
    /// <summary>
    /// The Field properties below hold field names as plain strings, one per planner attribute,
    /// next to the untyped ItemsSource.
    /// </summary>
    IEnumerable ItemsSource { get; set; }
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
    /// The period dates are read-only, unlike StartTime and EndTime, so they are computed or kept
    /// by the implementer.
    /// </summary>
    DateTime PeriodEndDate { get; }
    DateTime PeriodStartDate { get; }

    /// <summary>
    /// Takes a resource index and a flag marking the timestamp as an end time, and returns an
    /// integer position.
    /// </summary>
    int TimeStampToPos(DateTime TimeStamp, int Resource, bool isEndTime);
    void PlannerItemRetrieved(PlannerItem plannerItem);
    void PlannerItemsRetrieved();
    void ClearDBItems();
    void ClearNonDBItems();
    void DisableUI();
    void EnableUI();
    void BeginUpdate();
    void EndUpdate();
    void StopUpdate();
    void Refresh();
  }
}
