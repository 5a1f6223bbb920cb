/*
 * Dialog results and months with fixed values; months are zero-based, from JANUARY = 0 to DECEMBER
 * = 11.
 */
using UnityEngine;

public enum AndroidDialogResult {
	YES = 0, 
	NO =  1,
	RATED = 2, 
	REMIND = 3,
	DECLINED = 4,
	CLOSED = 5
}


public enum AndroidMonth {
	JANUARY = 0,
	FEBRUARY = 1,
	MARCH = 2,
	APRIL= 3,
	MAY = 4,
	JUNE = 5,
	JULY = 6,
	AUGUST = 7,
	SEPTEMBER = 8,
	OCTOBER = 9,
	NOVEMBER = 10,
	DECEMBER = 11
}
