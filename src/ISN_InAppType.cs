/*
 * In-app product kinds: consumable is zero and the default, and non-consumable is one.
 */
using UnityEngine;

public enum ISN_InAppType  {
		Consumable = 0,
		NonConsumable = 1
	}
