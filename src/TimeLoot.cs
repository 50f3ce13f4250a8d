using UnityEngine;
using System;

[System.Serializable]
public class TimeLootData
{
	public string id;
	public DateTime lastReset = new DateTime();	// date of start of time loot period, true cut off for streak etc is this + resetDays
	public DateTime lastPicked = new DateTime();	// date last time a pick happened *after* resetDate
	public DateTime lastAwarded = new DateTime();	// remember the last awarded date so we can know we got each one on time
	public int streak = 0;
	int _count = 0; // used to derive a count there maybe became outdated since reset
	bool _unclaimedPrize = false;

	// intialize from stored data
	public TimeLootData(DataReader dr)
	{
		id = dr.GetString(DataKey.ID, "?");
		_count = dr.GetInt(DataKey.PickCount, 0);
		lastReset = dr.GetDateTime(DataKey.ResetDate, new DateTime());
		lastPicked = dr.GetDateTime(DataKey.PickedDate, new DateTime());
		lastAwarded = dr.GetDateTime(DataKey.AwardedDate, new DateTime());
		streak = dr.GetInt(DataKey.Streak, 0);
		_unclaimedPrize = dr.GetBool(DataKey.UnclaimedPrize, false);
	}
	
	// initialize from def (first pick)
	public TimeLootData(DateTime today, string defid, int initCount)
	{
		id = defid;
		_count = initCount;
		lastReset = today;
		lastPicked = today;
		lastAwarded = DateTime.MinValue;
		streak = 0;

	}
	
	// save
	public void Save(DataWriter dw)
	{
		dw.SetString(DataKey.ID, id);
		dw.SetInt(DataKey.PickCount, _count);
		dw.SetDateTime(DataKey.ResetDate, lastReset);
		dw.SetDateTime(DataKey.PickedDate, lastPicked);
		dw.SetDateTime(DataKey.AwardedDate, lastAwarded);
		dw.SetInt(DataKey.Streak, streak);
		dw.SetBool(DataKey.UnclaimedPrize, _unclaimedPrize);
	}
	
	// get the resetted count for today
	public int GetCount(DateTime today, TimeLootDef def)
	{
		// get date as of this def
		DateTime todayAsOfDef = SnapDateToReset(today, def.resets);
		
		// if last pick was earlier than the start of the current period
		if (lastPicked < todayAsOfDef)
		{
			// outdated, need to reset
			lastReset = today;
			_count = 0;
		}
		
		return _count;
	}
	
	// bump today's count
	// return true if this WAS a bump and needs award
	public bool Bump(DateTime today, TimeLootDef def)
	{
		int count = GetCount(today, def);
		if (count < def.countNeeded)
		{
			// legal bump, increase the counter
			_count = count + 1;
			lastPicked = today;
			
			// signal that this is a valid bump
			if (_count == def.countNeeded) 
			{
				// count needed met!
				// snap today to true date of reset for this def
				DateTime adjToday = SnapDateToReset(today, def.resets);
				
				// get time between last award date and snapped date
				TimeSpan dateDiff = (adjToday - lastAwarded);
				
				// update the last award date to true adjusted date
				lastAwarded = adjToday;
				
				_unclaimedPrize = true;
				
				// increase streak if we awarded less than x days ago
				// eg within 31 days for monthly, within 1 day for daily, or within 7 days for weekly
				switch (def.resets)
				{
				case TimeLootReset.Monthly:	if (dateDiff.Days <= 31)  streak++; break;
				case TimeLootReset.Daily:	break;// can't keep a streak on daily, only one getable / day
				case TimeLootReset.Weekly:	if (dateDiff.Days == 0)   streak++; break; //  accum streak if we got award same day as last reset
				case TimeLootReset.Sundays:
				case TimeLootReset.Mondays:  
				case TimeLootReset.Tuesdays:
				case TimeLootReset.Wednesdays:
				case TimeLootReset.Thursdays:
				case TimeLootReset.Fridays:
				case TimeLootReset.Saturdays:
				case TimeLootReset.Weekends:
				case TimeLootReset.Weekdays:
					if (dateDiff.Days <= 7) 
						streak++; 
					break;
				}

				return true;
			}
		}
		
		// didn't bump the counter, no more prizes for me
		return false;
	}
	
	// adjust current count to begining of current reset interval for this state
	// eg if it's mid-morning and we use daily, adjust to beginning (midnight)
	// adjust to first day of month if using monthly schedule
	// etc
	public DateTime SnapDateToReset(DateTime today, TimeLootReset reset)
	{
		DateTime snapToday = new DateTime(today.Year, today.Month, today.Day);
		switch (reset)
		{
		case TimeLootReset.Monthly:	
			snapToday = new DateTime(today.Year, today.Month, 1);
			break;
			
		case TimeLootReset.Daily:
			// no need to adjust
			break;
			
		case TimeLootReset.Weekly:	
			// avg 7 days - will not match real calendar
			// best to init this and save it after first pick; a week on, a new period starts today
			snapToday = today < lastReset.AddDays(7) ? lastReset : today;
			break;

		case TimeLootReset.Sundays:
		case TimeLootReset.Mondays:  
		case TimeLootReset.Tuesdays:
		case TimeLootReset.Wednesdays:
		case TimeLootReset.Thursdays:
		case TimeLootReset.Fridays:
		case TimeLootReset.Saturdays:
			
			// snap to begin of this day of week (day starts at 0=sunday, but Sundays enum is 3)
			int thisday = (int)reset - (int) TimeLootReset.Sundays;
			if (today.DayOfWeek >= (DayOfWeek)thisday)
				// rewind to this week's day
				snapToday = snapToday.AddDays(-(((int)today.DayOfWeek) - thisday));
			else
				// rewind to last week's day
				snapToday = snapToday.AddDays(-(((int)today.DayOfWeek) - thisday + 7));
			break;
		case TimeLootReset.Weekdays:
			switch (snapToday.DayOfWeek)
			{
			case DayOfWeek.Sunday: 		snapToday = snapToday.AddDays(-6); break;
			case DayOfWeek.Monday: 	 	snapToday = snapToday.AddDays(0); break;
			case DayOfWeek.Tuesday: 	snapToday = snapToday.AddDays(-1); break;
			case DayOfWeek.Wednesday: 	snapToday = snapToday.AddDays(-2); break;
			case DayOfWeek.Thursday: 	snapToday = snapToday.AddDays(-3); break;
			case DayOfWeek.Friday: 		snapToday = snapToday.AddDays(-4); break;
			case DayOfWeek.Saturday: 	snapToday = snapToday.AddDays(-5); break;
			}
			break;
		case TimeLootReset.Weekends:
			switch (snapToday.DayOfWeek)
			{
			case DayOfWeek.Sunday: 		snapToday = snapToday.AddDays(-1); break;
			case DayOfWeek.Monday: 	 	snapToday = snapToday.AddDays(-2); break;
			case DayOfWeek.Tuesday: 	snapToday = snapToday.AddDays(-3); break;
			case DayOfWeek.Wednesday: 	snapToday = snapToday.AddDays(-4); break;
			case DayOfWeek.Thursday: 	snapToday = snapToday.AddDays(-5); break;
			case DayOfWeek.Friday: 		snapToday = snapToday.AddDays(-6); break;
			case DayOfWeek.Saturday: 	snapToday = snapToday.AddDays(0); break;
			}
			break;
		}
		
		return snapToday;
	}
	
	// claim the unclaimed prize
	public bool ClaimPrize()
	{
		if (_unclaimedPrize) 
		{
			_unclaimedPrize = false;
			return true;
		}
		
		return false;
	}
};


[System.Serializable]
public class TimeLootDef
{
	public string id;
	public TimeLootReset resets;
	public int countNeeded;	// number of times player can pick / reset
	public PrizeDef[] prizes;	// randomly chosed prizes from this set
	public Texture texture;
	public Texture textureOff;
	public string title;
}
