/*
 * Date-time picker modes are numbered one to four, so zero names none.
 */
using UnityEngine;

public enum IOSDateTimePickerMode {
     	Time = 1,
     	Date = 2,
     	DateAndTime = 3,
    	CountdownTimer = 4
	}
