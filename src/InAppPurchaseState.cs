/*
 * Purchase transaction outcomes are valued zero to three, so Purchased is the default.
 */
using UnityEngine;

public enum InAppPurchaseState
{
	Purchased = 0,
	Failed = 1,
	Deferred = 2,
	Restored = 3
}
