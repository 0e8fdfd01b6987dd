/*
 * Purchase outcome codes: purchased is zero, canceled is one and refunded is two.
 */
using UnityEngine;

public enum GooglePurchaseState { PURCHASED = 0, CANCELED = 1, REFUNDED = 2 }
