/*
 * Pivot positions on a three-by-three grid are valued two to ten, after UNKNOWN and CUSTOM.
 */
using UnityEngine;

public enum PivotType {
		UNKNOWN = 0,
		CUSTOM = 1,
    	UPPER_LEFT = 2,
    	UPPER_CENTER = 3,
    	UPPER_RIGHT = 4,
    
    	MIDDLE_LEFT = 5,
    	MIDDLE_CENTER = 6,
    	MIDDLE_RIGHT = 7,
    
    	LOWER_LEFT = 8,
    	LOWER_CENTER = 9,
    	LOWER_RIGHT = 10
	}
