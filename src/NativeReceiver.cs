/*
 * Mirrors Android activity result codes with their platform integer values, and names months in
 * order starting from zero.
 */
using UnityEngine;

public enum AdroidActivityResultCodes  {
	RESULT_OK = -1,    
	RESULT_CANCELED = 0,    
	RESULT_FIRST_USER = 1    
	
}
public enum AndroidMonth {
	JANUARY,
	FEBRUARY,
	MARCH,
	APRIL,
	MAY,
	JUNE,
	JULY,
	AUGUST,
	SEPTEMBER,
	OCTOBER,
	NOVEMBER,
	DECEMBER
}
