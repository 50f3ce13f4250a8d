/*
 * Julian dates: encode gives the days (with fraction) since noon of 1 January 4713 BC, and daysOnly
 * the Julian day number of that calendar day, which changes at midnight.
 */
using System;

public class JulianDate {
	public static double encode(DateTime date) {
		return date.ToOADate() + 2415018.5;
	}

	public static double daysOnly(double julian) {
		return Math.Floor(julian + 0.5);
	}
}
