/*
 * Expands a recurrence rule string into a list of start and end pairs and writes the rule back out
 * as text. Generate puts the first occurrence, taken from StartTime and EndTime, into Dates, and
 * Parse fills the frequency, interval, count, until, weekday, hour and month fields and the
 * exclusion dates from the rule. Generate then calls ApplyFreq again and again, each call turning
 * one occurrence into the next, while the hour and month list cursors persist between calls. It
 * finally removes the exclusion dates. Compose and UpdateExDates rebuild the rule text from the
 * same fields, and DateUtil converts dates to and from the compact text form.
 */
namespace VallaNix {
using System;

public class PlanRecurr {
  /// <summary>
  /// UNTIL from the last Parse, or DateTime.MinValue when the rule has none.
  /// </summary>
  DateTime _until;
  RecurrencyFrequency _freq;
  /// <summary>
  /// Sum of weekday bits from BYDAY, from Sunday 1 up to Saturday 64, so MO,WE gives 2 + 8 = 10.
  /// </summary>
  int _dayset;
  /// <summary>
  /// The raw BYDAY value, such as 1MO,-1FR. ApplyFreq matches weekdays by finding their two-letter
  /// prefix in it, and Compose rebuilds BYDAY from it.
  /// </summary>
  string _days;
  /// <summary>
  /// COUNT from the last Parse, or 0 when the rule has none.
  /// </summary>
  int _rCount;

  /// <summary>
  /// Counts which occurrence of its weekday aDate is in its month. It walks from the 1st to the day
  /// before aDate and counts the same weekday, starting from 1. For a Monday on the 15th, with
  /// Mondays also on the 1st and 8th, the walk finds two and returns 3. On the 1st, the single pass
  /// sees only aDate itself and returns 1.
  /// </summary>
  int WeekDayInMonth(DateTime aDate)
  {
	int wd;
	int n = 1;

	int y = aDate.Year;
	int m = aDate.Month;

	DateTime newDate = new DateTime(y, m, 1);

	wd = IntDay(aDate);

	do {
	  if (wd == IntDay(newDate)) {
		if (aDate.Date != newDate.Date)	{
		  n++;
		}
	  }
	  newDate = newDate.AddDays(1);
	} while(newDate.Day < aDate.Day);

	return n;
  }

  /// <summary>
  /// Sunday is 0 and Saturday is 6, which is the index into _dayNum.
  /// </summary>
  int IntDay(DateTime aDate)
  {
	return (int)aDate.DayOfWeek;
  }

  /// <summary>
  /// Checks aDate against the ordinal stored for its weekday. A negative n counts from the end: for
  /// n = -1, aDate qualifies when a week later falls in another month but a shift of 0 weeks does
  /// not, so it is the last such weekday. For n = -2, the shifts tested are two weeks and one week.
  /// A positive n must equal WeekDayInMonth.
  /// </summary>
  bool DayNumMatches(DateTime aDate)
  {
	int n = _dayNum[IntDay(aDate)];
	if (n < 0)
	  return (aDate.AddDays(-7 * n).Month != aDate.Month) && (aDate.AddDays(-7 * (n + 1)).Month == aDate.Month);
	return n == WeekDayInMonth(aDate);
  }

  /// <summary>
  /// Gives the weekday's bit with the same weights Parse adds into _dayset, from Sunday 1 through
  /// Saturday 64.
  /// </summary>
  int BinDay(DateTime aDate)
  {
	int intDay = 0;

	switch ((int)aDate.DayOfWeek) {
	  case (int)DayOfWeek.Sunday: intDay = 1; break;
	  case (int)DayOfWeek.Monday: intDay = 2; break;
	  case (int)DayOfWeek.Tuesday: intDay = 4; break;
	  case (int)DayOfWeek.Wednesday: intDay = 8; break;
	  case (int)DayOfWeek.Thursday: intDay = 16; break;
	  case (int)DayOfWeek.Friday: intDay = 32; break;
	  case (int)DayOfWeek.Saturday: intDay = 64; break;
	  default: break;
	}
	return intDay;
  }


  DateTime _startTime = DateTime.Today;
  DateTime _endTime = DateTime.Today;
  /// <summary>
  /// Generate uses this as the last date to generate when the rule has neither COUNT nor UNTIL.
  /// MinValue makes Generate fall back to ten years after StartTime.
  /// </summary>
  DateTime _timeSpan = DateTime.MinValue;

  /// <summary>
  /// Stays -1 until Parse runs. Parse sets it to 1 when the rule has no INTERVAL.
  /// </summary>
  int _interval = -1;
  /// <summary>
  /// -1 means unset, in which case Compose takes COUNT from the last parsed rule and stores it
  /// here.
  /// </summary>
  int _repeatCount = -1;
  /// <summary>
  /// MinValue means unset, in which case Compose takes the last parsed UNTIL.
  /// </summary>
  DateTime _repeatUntil = DateTime.MinValue;
  /// <summary>
  /// Ordinal per weekday, indexed by DayOfWeek from Sunday 0. A value of 0 means any occurrence, n
  /// means the nth in the month, and -n means the nth from the end.
  /// </summary>
  int[] _dayNum = new int[7];

  /// <summary>
  /// ParseExDates fills this from the rule's #EXDATES section. Generate clears it first, so entries
  /// added through ExDates before Generate runs are discarded.
  /// </summary>
  SEDate.SEDateCollection _exDates = new SEDate.SEDateCollection();
  /// <summary>
  /// Generated occurrences in generation order, starting with StartTime to EndTime.
  /// </summary>
  public SEDate.SEDateCollection Dates = new SEDate.SEDateCollection();

  /// <summary>
  /// These lists hold the BYDAY weekday digits and the raw BYMONTH and BYHOUR values. Each
  /// collection's Index serves as a cursor that ApplyFreq advances between calls.
  /// </summary>
  IndexedStringCollection _dayList = new IndexedStringCollection();
  IndexedStringCollection _monthList = new IndexedStringCollection();
  IndexedStringCollection _hourList = new IndexedStringCollection();

  public PlanRecurr() {
  }

  public string Days {
	get { return _days; } 
	set { _days = value; }
  }

  public int[] DayNum {
	get { return _dayNum; }
	set { _dayNum = value; }
  }

  public DateTime EndTime {
	get { return _endTime; }
	set { _endTime = value; }
  }

  public DateTime StartTime {
	get { return _startTime; }
	set { _startTime = value; }
  }

  public RecurrencyFrequency Frequency {
	get { return _freq; }
	set { _freq = value; }
  }

  public int Interval {
	get { return _interval; }
	set { _interval = value; }
  }

  public int RepeatCount {
	get { return _repeatCount; }
	set {  _repeatCount = value;}
  }

  public DateTime RepeatUntil {
	get { return _repeatUntil; }
	set { _repeatUntil = value; }
  }

  /// <summary>
  /// Reads the start of the first entry, or falls back to StartTime when Dates is empty. MaxTime
  /// below does the same with the last entry's end and EndTime.
  /// </summary>
  public DateTime MinTime {
	get 
	{ 
	  if (Dates.Count > 0) {
		SEDate d = Dates[0];

		return d.StartDate;
	  }
	  else
		return _startTime;
	}
  }

  public DateTime MaxTime {
	get
	{
	  if (Dates.Count > 0) {
		SEDate d = Dates[Dates.Count - 1];
		return  d.EndDate;
	  }
	  else
		return _endTime;
	}
  }


  public DateTime TimeSpan {
	get { return _timeSpan; }
	set { _timeSpan = value; }
  }

  public SEDate.SEDateCollection ExDates {
	get { return _exDates; }
  }

  public IndexedStringCollection MonthList {
	get { return _monthList; }
  }

  /// <summary>
  /// Turns one occurrence into the next. The hour, day and month lists are tried in that order, and
  /// the hour or month list can return early with a date inside the current period. Otherwise the
  /// date moves by Interval units of Freq and, with a day list, is pushed forward to the first
  /// qualifying weekday. The list cursors are fields, so each result depends on the calls made
  /// before.
  /// </summary>
  DateTime ApplyFreq(DateTime aDate, RecurrencyFrequency Freq, int Interval)
  {
	int d = 0, e = 0, i = 0, l = 0, r = 0;
	DateTime dt = DateTime.Now;

	// apply hour rule, but first - are we in some list?
	if (_hourList.Count > 0) {
	  l = aDate.Hour;
	  // Each call returns the same day at the next listed hour later than aDate's hour, without
	  // stepping the frequency. Once no later hour is left, the cursor wraps to the first hour and
	  // the normal step follows.
	  while ((_hourList.Index < _hourList.Count) && (Int32.Parse(_hourList[_hourList.Index]) <= aDate.Hour))
		_hourList.Index++;
	  // With hours 9,14,18 and a daily rule from 9:00, calls give 14:00 and then 18:00. The third
	  // call finds no later hour, wraps to 9:00 and steps a day. The next call, with the cursor at
	  // 1, gives 14:00 again.
	  if (_hourList.Index < _hourList.Count) {
		l = Int32.Parse(_hourList[_hourList.Index]);

		dt = new DateTime(aDate.Year, aDate.Month, aDate.Day,l,aDate.Minute, aDate.Second);

		_hourList.Index++;

		if ( _hourList.Index <= _hourList.Count)
			return dt;
	  }
	  else {
		// Wrap: put aDate on the first listed hour and leave the cursor on the second, so the
		// frequency step below reaches the next period at that hour.
		_hourList.Index = 0;
		l = Int32.Parse(_hourList[_hourList.Index]);
		aDate = new DateTime(aDate.Year, aDate.Month, aDate.Day,l,aDate.Minute, aDate.Second);
		_hourList.Index++;
	  }
	}

	// apply day rule, but first - are we in some list?
	if (_dayList.Count > 0) {
	  // First day pass: scans forward from the day after aDate for the next listed weekday that
	  // passes its ordinal. The scan stays within aDate's month unless the rule is weekly or
	  // daily.
	  i = aDate.Year;
	  e = aDate.Month;
	  d = aDate.Day;
	  r = e;

	  do {
		aDate = aDate.AddDays(1);

		r = aDate.Month;
		d = aDate.Day;

		// Matches a weekday by the first two letters of its lowercased enum name, found anywhere
		// in the BYDAY text; Monday gives mo, which is found in 1mo,-1fr.
		if (_days.ToLower().IndexOf(((DayOfWeek)(aDate.DayOfWeek)).ToString().ToLower().Substring(0, 2)) >= 0)
		{
		  if ((e == r) || (Freq == RecurrencyFrequency.Weekly) || (Freq == RecurrencyFrequency.Daily)) {
			// A _dayNum entry of 0 means any occurrence of that weekday qualifies. A value n means
			// only the nth occurrence in the month qualifies, counted from the end when n is negative.
			if (_dayNum[IntDay(aDate)] == 0) {
			  // In a weekly rule with Interval above 1, a match on Saturday jumps the extra
			  // Interval-1 weeks before it is returned.
			  if (Freq == RecurrencyFrequency.Weekly)
			  if (aDate.DayOfWeek == DayOfWeek.Saturday) 
				  if (Interval > 1)
					aDate = aDate.AddDays((Interval-1)*7);

				return aDate; 
			}
			else {
			  if (DayNumMatches(aDate))
			  {
				 // With an ordinal set, a weekly match jumps Interval-1 extra weeks whatever its
				 // weekday.
				 if (Freq == RecurrencyFrequency.Weekly)
				  if (Interval > 1)
					aDate = aDate.AddDays((Interval-1)*7);

			  	return aDate;
			  }
			  // Ordinal not met: go to the loop test and try the next day.
			  continue;
			}
		  }
		}

		// Passing an unlisted Saturday in a weekly rule skips Interval-1 weeks, so with Interval 2
		// every other week is left out.
		if (Freq == RecurrencyFrequency.Weekly) {
		  if (aDate.DayOfWeek == DayOfWeek.Saturday) {
			if (Interval > 1)
				aDate = aDate.AddDays((Interval-1)*7);
		  }
		}

		// For rules other than weekly and daily, leaving the month without a match puts aDate back
		// on the 1st of the original month and ends the scan. The frequency step and the second
		// day pass then find the first match in the next period.
		if ( ((e != r) && (Freq != RecurrencyFrequency.Weekly) && ((Freq != RecurrencyFrequency.Daily)))) {
		  // reset days back to first one
		  aDate = new DateTime(i,e,1, aDate.Hour, aDate.Minute, aDate.Second);
		  break;
		}
	  } while((e == r) || (Freq == RecurrencyFrequency.Weekly));
	}

	// apply month rule, but first - are we in some list?
	if (_monthList.Count > 0) {
	  i = aDate.Year;
	  e = aDate.Month;
	  d = aDate.Day;

	  // The month list works like the hour list, with the same day and year moved into the next
	  // listed month. A day that does not exist in the target month, such as the 31st in a 30-day
	  // month, is moved back to that month's last day.
	  while ((_monthList.Index < _monthList.Count) && (Int32.Parse(_monthList[_monthList.Index]) <= aDate.Month))
		_monthList.Index++;
	  // With months 3,9 and a date in March, the cursor passes 3 and returns the same day in
	  // September. A day 31 becomes 30 there.
	  if (_monthList.Index < _monthList.Count) {
		e = Int32.Parse(_monthList[_monthList.Index]);
		dt = new DateTime(i, e, Math.Min(d, DateTime.DaysInMonth(i, e)), aDate.Hour, aDate.Minute, aDate.Second);

		_monthList.Index++;

		if ( _monthList.Index <= _monthList.Count)
			return dt;
	  }
	  else {
		_monthList.Index = 0;
		e = Int32.Parse(_monthList[_monthList.Index]);
		aDate = new DateTime(i,e,Math.Min(d, DateTime.DaysInMonth(i, e)), aDate.Hour, aDate.Minute, aDate.Second);
		_monthList.Index++;
		// Only a yearly step leads on from the first listed month of this year; any other rule
		// goes on in that month of the next year.
		if (Freq != RecurrencyFrequency.Yearly)
		  return new DateTime(i + 1, e, Math.Min(d, DateTime.DaysInMonth(i + 1, e)), aDate.Hour, aDate.Minute, aDate.Second);
	  }
	}

	// Frequency step. A Freq with no case here, such as None, leaves dt equal to aDate, which
	// Generate's loop treats as the end.
	dt = aDate;

	// simple increment by frequency
	switch(Freq) {
	  case RecurrencyFrequency.Hourly: dt = dt.AddHours(Interval);
		break;
	  case RecurrencyFrequency.Daily: dt = dt.AddDays(Interval);
		break;
	  case RecurrencyFrequency.Weekly: dt = dt.AddDays(Interval * 7);
		break;
	  case RecurrencyFrequency.Monthly: dt = dt.AddMonths(Interval);
		break;
	  case RecurrencyFrequency.Yearly: dt = dt.AddYears(Interval);
		break;
	}

	// Second day pass: a stepped date that already qualifies is returned. Otherwise the scan walks
	// through the rest of dt's month, and if the month ends without a match the stepped dt is
	// returned unchanged. For a monthly 1MO rule, the first pass resets to the 1st, AddMonths
	// reaches the next month's 1st, and this pass returns that month's first Monday.
	if (_dayList.Count > 0)
	{
	  aDate = dt;
	  i = aDate.Year;
	  e = aDate.Month;
	  d = aDate.Day;

	  if (_days.ToLower().IndexOf(((DayOfWeek)(aDate.DayOfWeek)).ToString().ToLower().Substring(0, 2)) >= 0) 
	  {
		if (_dayNum[IntDay(aDate)] == 0) {
		  return aDate;
		}
		else 
		  if (DayNumMatches(aDate))
		  {
			return aDate;
		  }
	  }

	  r = e;

	  do {
		aDate = aDate.AddDays(1);

		i = aDate.Year;
		r = aDate.Month;
		d = aDate.Day;

		if (_days.ToLower().IndexOf(((DayOfWeek)(aDate.DayOfWeek)).ToString().ToLower().Substring(0, 2)) >= 0) 
		  if (e == r)
		  {
			if (_dayNum[IntDay(aDate)] == 0) {
			  return aDate; 
			}
			else 
			  if (DayNumMatches(aDate))
			  {
				return aDate;
			  }
		  }
	  } while (e == r);
	}

	aDate = dt;

	return dt;
  }

  /// <summary>
  /// Rebuilds Dates from rrule. The first entry is StartTime to EndTime whatever the rule says, and
  /// every later occurrence keeps the length EndTime - StartTime.
  /// </summary>
  public void Generate(string rrule)
  {
	Dates.Clear();
	_exDates.Clear();
	_until = DateTime.MinValue;

	SEDate sd = new SEDate();
	sd.StartDate = StartTime;
	sd.EndDate = EndTime;

	Dates.Add(sd);    

	if (rrule == string.Empty)
		return;

	int i;
	DateTime dt;
	_dayset = 0;

	TimeSpan ts = EndTime - StartTime;

	Parse(rrule);

	DateTime until = _until;
	// With no COUNT and no UNTIL, the bound comes from _timeSpan, or is ten years after StartTime
	// when _timeSpan is MinValue. Otherwise the parsed UNTIL is kept in RepeatUntil for Compose
	// and is also the bound.
	if ((_rCount == 0) && (_until == DateTime.MinValue))
	{
	  if (_timeSpan == DateTime.MinValue)
	  {
		until = this.StartTime;
		until = until.AddYears(10);
	  }
	  else
		until = _timeSpan;
	}
	else
	  _repeatUntil = _until;

	// COUNT=3 gives the first entry plus two added here. When UNTIL is absent, until is MinValue,
	// so the following loop adds nothing.
	if (_rCount > 0) {
	  _repeatCount = _rCount;
	  dt = StartTime;

	  for ( i = 1; i < _rCount; i ++) {  // count includes Now, so we are missing 1 here
		dt = ApplyFreq(dt, _freq, _interval);
		sd = new SEDate();
		sd.StartDate = dt;
		sd.EndDate = dt.Add(ts);

		Dates.Add(sd);
	  }
	}
	else
	  dt = StartTime; 

	// generate dates
	do {
	  DateTime prev = dt;
	  dt = ApplyFreq(dt, _freq, _interval);
	  // Stops when ApplyFreq does not move forward, as with a frequency that has no step, which
	  // would otherwise repeat forever.
	  if (dt <= prev)
		break;

	  // Compares dates only, so an occurrence on the until day is kept at any time of day.
	  if ( dt.Date <= until.Date ) {
		sd = new SEDate();
		sd.StartDate = dt;
		sd.EndDate = dt.Add(ts);

		Dates.Add(sd);   
	  }
	} while( dt.Date <= until.Date );

	// apply ex dates - remove them from sorted list
	for ( i = 0; i < _exDates.Count; i ++) {
	  int j = 0;
	  while (j < Dates.Count) {
		SEDate dtEx = _exDates[i];
		SEDate dtTest = Dates[j];

		if (_freq == RecurrencyFrequency.None)
		{
		  if ((dtTest.StartDate == dtEx.StartDate) && (dtTest.EndDate == dtEx.EndDate)) {
			Dates.RemoveAt(j);
		  }
		  else
			j++;
		}
		else
		{
		  if (dtTest.StartDate.ToShortDateString() == dtEx.StartDate.ToShortDateString())
		  {
			if (dtTest.EndDate.ToShortDateString() == dtEx.EndDate.ToShortDateString())
			{
			  Dates.RemoveAt(j);
			}
			else
			  j++;
		  }
		  else
			j++;
		}
	  }
	}

  }

  /// <summary>
  /// Resets every rule field except _freq, so a rule without FREQ keeps the earlier frequency. It
  /// then reads the ;-separated NAME=VALUE parts before the first # and passes the whole rule to
  /// ParseExDates.
  /// </summary>
  void Parse(string rrule)
  {
	string[] arr;
	string[] ttt2 = null;
	int i = 0;
	string sParam, sValue, sDayList;

	for ( i = 0; i < 7 ; i++)
	  _dayNum[i] = 0;

	string[] arrRule = null;
	string[] arrMain = null;
	_dayset = 0;
	_rCount = 0;

	_until = DateTime.Today;

	_interval = 1;

	_dayList.Clear();
	_monthList.Clear();
	_hourList.Clear();

	_until = DateTime.MinValue;

	if (rrule.IndexOf("#") >= 0)
	{
	  arrRule = ((string)rrule).Split(Convert.ToChar("#"));
	  arrMain = arrRule[0].Split(Convert.ToChar(";"));
	}
	else
	  arrMain = ((string)rrule).Split(Convert.ToChar(";"));

	for (i = 0; i < arrMain.Length; i ++) {
	  arr = arrMain[i].Split(Convert.ToChar("="));

	  if (arr.Length > 0)
		sParam = arr[0];
	  else
		sParam = "";

	  // Drops the first six characters, the RRULE: prefix, so RRULE:FREQ becomes FREQ.
	  if (sParam.IndexOf("RRULE") >= 0)
		sParam = sParam.Substring(6, sParam.Length - 6);

	  if (arr.Length > 1)
		sValue = arr[1];
	  else
		sValue = "";

	  // Unknown values leave _freq as it was.
	  if (sParam == "FREQ") { 
		switch (sValue) {
		  case "HOURLY": _freq = RecurrencyFrequency.Hourly; break;
		  case "DAILY": _freq = RecurrencyFrequency.Daily; break;
		  case "WEEKLY": _freq = RecurrencyFrequency.Weekly; break;
		  case "MONTHLY": _freq = RecurrencyFrequency.Monthly; break;
		  case "YEARLY": _freq = RecurrencyFrequency.Yearly; break;
		}
	  }

	  if (sParam == "COUNT") { 
		_rCount = Convert.ToInt32(sValue);
	  }

	  if (sParam == "UNTIL") 
		_until = DateUtil.IsoToDateTime(sValue);

	  if (sParam == "INTERVAL") { 
		if (sValue.Length > 0)
		  _interval = Convert.ToInt32(sValue);
		else
		  _interval = 1;
	  }

	  if (sParam == "BYDAY") {
		sDayList = sValue.Trim();

		// Each weekday code becomes its digit, from 1 for SU to 7 for SA, so 1MO,-1FR becomes
		// 12,-16: the ordinal times ten plus the weekday digit.
		sDayList = sDayList.Replace("SU", "1");
		sDayList = sDayList.Replace("MO", "2");
		sDayList = sDayList.Replace("TU", "3");
		sDayList = sDayList.Replace("WE", "4");
		sDayList = sDayList.Replace("TH", "5");
		sDayList = sDayList.Replace("FR", "6");
		sDayList = sDayList.Replace("SA", "7");

		// _dayList gets one digit per weekday present, in Sunday to Saturday order whatever the
		// order in the rule.
		if (sValue.IndexOf("SU") >= 0)
		  _dayList.Add("1");

		if (sValue.IndexOf("MO") >= 0)
		  _dayList.Add("2");

		if (sValue.IndexOf("TU") >= 0)
		  _dayList.Add("3");

		if (sValue.IndexOf("WE") >= 0)
		  _dayList.Add("4");

		if (sValue.IndexOf("TH") >= 0)
		  _dayList.Add("5");

		if (sValue.IndexOf("FR") >= 0)
		  _dayList.Add("6");

		if (sValue.IndexOf("SA") >= 0)
		  _dayList.Add("7");

		_dayList.Index = 0;

		_days = sValue;

		ttt2 = sDayList.Split(Convert.ToChar(","));

		for (int j = 0; j < _dayList.Count; j ++) {
		  int nDay;

		  nDay = Convert.ToInt32(_dayList[j]);
		  switch (nDay) {
			case 1: _dayset += 1; break;
			case 2: _dayset += 2; break;
			case 3: _dayset += 4; break;
			case 4: _dayset += 8; break;
			case 5: _dayset += 16; break;
			case 6: _dayset += 32; break;
			case 7: _dayset += 64; break;
		  }

		  // Splits each number into weekday index and ordinal. For 12, 12 - 1 = 11 gives index 1
		  // (Monday) and ordinal 1. A plain 2 gives index 1 and ordinal 0. For -16, 16 - 1 = 15
		  // gives index 5 (Friday) and ordinal -1.
		  if ((Convert.ToInt32(ttt2[j])-1).ToString().IndexOf("-") < 0)
			_dayNum[(Convert.ToInt32(ttt2[j])-1) % 10] = (Convert.ToInt32(ttt2[j])-1) / 10;
		  else
			_dayNum[(-Convert.ToInt32(ttt2[j])-1) % 10] = -((-Convert.ToInt32(ttt2[j])-1) / 10);
		}
	  }

	  // Hours and months are kept as text and parsed only when ApplyFreq uses them.
	  if (sParam == "BYHOUR") {
		arr = sValue.Split(Convert.ToChar(","));

		for (int j = 0; j < arr.Length; j++) {
		  _hourList.Add(arr[j]);
		}

		_hourList.Index = 0;
	  }

	  if (sParam == "BYMONTH") {
		arr = sValue.Split(Convert.ToChar(","));

		for (int j = 0; j < arr.Length; j++) {
		  _monthList.Add(arr[j]);
		}

		_monthList.Index = 0;
	  }
	}

	// if dates and months are applied skip first month generation
	if (_dayList.Count > 0 && _monthList.Count > 0)
	  _monthList.Index = 1;

	ParseExDates(rrule);
  }

  /// <summary>
  /// Reads what follows #EXDATES: as comma-separated entries, each either start/end in the compact
  /// form or one date used as both start and end. A comma is appended to a lone entry so the split
  /// still yields it, and empty pieces are skipped. Without the marker, the exclusions are emptied.
  /// </summary>
  public void ParseExDates(string rrule)
  {
	string[] dates;
	string[] arr;
	int i = 0;

	if (rrule.IndexOf("#EXDATES:") >= 0)
	{
	  string exdate = rrule.Substring(rrule.IndexOf("#EXDATES:") + 9, rrule.Length - (rrule.IndexOf("#EXDATES:")+9));
	  if (exdate.IndexOf(",") < 0)
		exdate = exdate + ",";

	  dates = exdate.Split(Convert.ToChar(","));

	  for (i = 0; i < dates.Length; i ++) {

		if (dates[i].IndexOf("/") > 0)
		{
		  arr = dates[i].Split(Convert.ToChar("/"));
		  
		  SEDate dt = new SEDate();

		  dt.StartDate = DateUtil.IsoToDateTime(arr[0]);
			dt.EndDate = DateUtil.IsoToDateTime(arr[1]);

			_exDates.Add(dt);
		}
		else if (dates[i].Length > 0)
		{
		  SEDate dt = new SEDate();

		  dt.StartDate = DateUtil.IsoToDateTime(dates[i]);
		  dt.EndDate = DateUtil.IsoToDateTime(dates[i]);
		  _exDates.Add(dt);
		}
	  }
	}
	else
	{
	  _exDates.Clear();
	}
  }

  /// <summary>
  /// Writes the fields back as RRULE:FREQ=... followed by COUNT, UNTIL, INTERVAL, BYMONTH, BYHOUR
  /// and BYDAY parts, then appends the exclusions. A frequency without a case leaves FREQ= empty.
  /// </summary>
  public string Compose()
  {
	string s = "RRULE:FREQ=";
	string ss, sdn;
	string num = string.Empty;

	switch (_freq) {
	  case RecurrencyFrequency.Hourly: s = s + "HOURLY"; break;
	  case RecurrencyFrequency.Daily: s = s + "DAILY"; break;
	  case RecurrencyFrequency.Weekly: s = s + "WEEKLY"; break;
	  case RecurrencyFrequency.Monthly: s = s + "MONTHLY"; break;
	  case RecurrencyFrequency.Yearly: s = s + "YEARLY"; break;
	}

	// Unset RepeatCount and RepeatUntil are filled from the last Parse and stored, so later calls
	// reuse them.
	if (_repeatCount == -1)
	  _repeatCount = _rCount;

	if (_repeatCount > 0)
	  s = s + ";COUNT=" + _repeatCount;

	if (_repeatUntil == DateTime.MinValue)
	  _repeatUntil = _until;

	if (_repeatUntil != DateTime.MinValue)
	  s = s + ";UNTIL=" + DateUtil.DateTimeToIso(_repeatUntil);

	// INTERVAL=1 is the default and is left out.
	if (_interval > 1)
	  s += ";INTERVAL=" + _interval;

	if (_monthList.Count > 0) {
	  s += ";BYMONTH=";

	  for (int i = 0; i < _monthList.Count; i ++) {
		if (num == "")
		  num = _monthList[i];
		else
		  num = num + "," + _monthList[i];
	  }

	  s += num;
	}

	if (_hourList.Count > 0) {
	  s += ";BYHOUR=";
	  num = string.Empty;

	  for (int i = 0; i < _hourList.Count; i ++) {
		if (num == "")
		  num = _hourList[i];
		else
		  num = num + "," + _hourList[i];
	  }

	  s += num;
	}


	if ((_days != string.Empty) && (_days != null))
	{
	  s += ";BYDAY=";
	  ss = string.Empty;

	  // BYDAY is rebuilt from the codes found in _days, in Sunday to Saturday order, each prefixed
	  // by its nonzero ordinal. _days -1FR,MO with _dayNum[5] = -1 gives MO,-1FR.
	  if (_days.IndexOf("SU") >= 0) {
		if (_dayNum[0] != 0)
		  sdn = _dayNum[0].ToString();
		else
		  sdn = "";

		if (ss == "")
		  ss = ss + sdn + "SU";
		else
		  ss = ss + "," + sdn + "SU";
	  }

	  if (_days.IndexOf("MO") >= 0)
	  {
		if (_dayNum[1] != 0)
		  sdn = _dayNum[1].ToString();
		else
		  sdn = "";

		if (ss == "")
		  ss = ss + sdn + "MO";
		else
		  ss = ss + "," + sdn + "MO";
	  }

	  if (_days.IndexOf("TU") >= 0)
	  {
		if (_dayNum[2] != 0)
		  sdn = _dayNum[2].ToString();
		else
		  sdn = "";

		if (ss == "")
		  ss = ss + sdn + "TU";
		else
		  ss = ss + "," + sdn + "TU";
	  }

	  if (_days.IndexOf("WE") >= 0) {
		if (_dayNum[3] != 0)
		  sdn = _dayNum[3].ToString();
		else
		  sdn = "";

		if (ss == "")
		  ss = ss + sdn + "WE";
		else
		  ss = ss + "," + sdn + "WE";
	  }

	  if (_days.IndexOf("TH") >= 0) {
		if (_dayNum[4] != 0)
		  sdn = _dayNum[4].ToString();
		else
		  sdn = "";

		if (ss == "")
		  ss = ss + sdn + "TH";
		else
		  ss = ss + ","+ sdn + "TH";
	  }

	  if (_days.IndexOf("FR") >= 0) {
		if (_dayNum[5] != 0)
		  sdn = _dayNum[5].ToString();
		else
		  sdn = "";

		if (ss == "")
		  ss = ss + sdn + "FR";
		else
		  ss = ss + "," + sdn + "FR";
	  }

	  if (_days.IndexOf("SA") >= 0) {
		if (_dayNum[6] != 0)
		  sdn = _dayNum[6].ToString();
		else
		  sdn = "";

		if (ss == "")
		  ss = ss + sdn + "SA";
		else
		  ss = ss + "," + sdn + "SA";
	  }

	  s = s + ss;
	}

	s = UpdateExDates(s);

	string result = s;
	return result;
  }

  /// <summary>
  /// Cuts rrule at #EXDATES and appends the current exclusions as comma-separated start/end pairs,
  /// the form ParseExDates reads. With no exclusions, the result has no such section.
  /// </summary>
  public string UpdateExDates(string rrule)
  {
	string s = string.Empty;

	if (rrule.IndexOf("#EXDATES") >= 0)
	  s = rrule.Substring(0, rrule.IndexOf("#EXDATES"));
	else
	  s = rrule;

	// add exdates
	if (_exDates.Count > 0)
	{
	  s += "#EXDATES:";

	  for (int i = 0; i < _exDates.Count; i ++)
	  {
		SEDate dt = _exDates[i];

		if (i == 0)
		  s = s + DateUtil.DateTimeToIso(dt.StartDate) + "/" + DateUtil.DateTimeToIso(dt.EndDate);
		else
		  s = s + "," + DateUtil.DateTimeToIso(dt.StartDate) + "/" + DateUtil.DateTimeToIso(dt.EndDate);
	  }
	}

	return s;
  }
}

class DateUtil
{
  private DateUtil()
  {
  }

  /// <summary>
  /// Reads the compact form yyyyMMddTHHmmss. Index 8 is the 'T' separator and is skipped. A date
  /// alone, yyyyMMdd, gives midnight, and other shorter input throws.
  /// </summary>
  public static DateTime IsoToDateTime(string s)
  {
	int year = Int32.Parse(s.Substring(0, 4));
	int month = Int32.Parse(s.Substring(4, 2));
	int day = Int32.Parse(s.Substring(6, 2));
	int hour = s.Length > 8 ? Int32.Parse(s.Substring(9, 2)) : 0;
	int min = s.Length > 8 ? Int32.Parse(s.Substring(11, 2)) : 0;
	int sec = s.Length > 8 ? Int32.Parse(s.Substring(13, 2)) : 0;

	return new DateTime(year, month, day, hour, min, sec);
  }

  /// <summary>
  /// Writes yyyyMMddTHHmmss with the year as is and two-digit fields, so 7 hours gives 07.
  /// </summary>
  public static string DateTimeToIso(DateTime dt)
  {
	string s = string.Empty;

	s = (dt.Year) + 
	DateUtil.IntToZStr(dt.Month, 2) +  
	DateUtil.IntToZStr(dt.Day, 2) +
	"T" +  
	DateUtil.IntToZStr(dt.Hour, 2) +  
	DateUtil.IntToZStr(dt.Minute, 2) +  
	DateUtil.IntToZStr(dt.Second, 2);

	return s;
  }

  /// <summary>
  /// Left-pads with zeros up to length l. Longer text is returned unchanged.
  /// </summary>
  static string IntToZStr(int i, int l)
  {
	string s = i.ToString();

	while (s.Length < l)
	  s = "0" + s;

	string result = s;
	return result;
  }

  //Days per  week
  public const int DaysPerWeek = 7;

  //Minutes in a day
  public const int MinutesInaDay = 60 * 24;
}
}
