/*
 * Activity result codes. Success is minus one and cancel is zero, as on Android.
 */
using UnityEngine;


public enum AdroidActivityResultCodes {
	 RESULT_OK = -1,	
	 RESULT_CANCELED = 0,
     RESULT_FIRST_USER = 1
}
