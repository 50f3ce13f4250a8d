/*
 * When time loot resets. The week days start at 3 with Sundays, so that (int)reset-3 is the DayOfWeek.
 */
public enum TimeLootReset { Daily, Weekly, Monthly, Sundays, Mondays, Tuesdays, Wednesdays, Thursdays, Fridays, Saturdays, Weekdays, Weekends }
