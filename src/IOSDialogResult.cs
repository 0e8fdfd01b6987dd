/*
 * Dialog outcomes are implicitly numbered zero to four in declared order.
 */
using UnityEngine;

public enum IOSDialogResult {
	
    YES,
    NO,
    RATED,
    REMIND,
    DECLINED
	}
