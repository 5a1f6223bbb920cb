/*
 * Activity result codes with fixed values; OK is -1 and CANCELED is 0, so success is not the
 * default zero value.
 */
using UnityEngine;



public enum AdroidActivityResultCodes {
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1	
}
