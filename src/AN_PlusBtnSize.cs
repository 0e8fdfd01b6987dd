/*
 * Size options for a plus button, numbered zero through three in order.
 */
using UnityEngine;

public enum AN_PlusBtnSize {
    	SIZE_SMALL = 0,
    	SIZE_MEDIUM = 1,
     	SIZE_TALL = 2,
    	SIZE_STANDARD = 3
	}
