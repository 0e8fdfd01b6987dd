/*
 * Log levels ordered from verbose, which is zero, to error, which is three.
 */
using UnityEngine;

public enum GPLogLevel {
    	VERBOSE,
     	INFO,
    	WARNING,
    	ERROR
	}
