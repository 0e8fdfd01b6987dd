/*
 * In-app resolution outcomes, where zero means success and the others are failure kinds.
 */
using UnityEngine;

public enum GADInAppResolution {
		RESOLUTION_SUCCESS = 0,		
		RESOLUTION_FAILURE = 1,		
		RESOLUTION_INVALID_PRODUCT = 2,	
		RESOLUTION_CANCELLED = 3	
	}
