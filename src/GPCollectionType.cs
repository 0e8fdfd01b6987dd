/*
 * Leaderboard collection scope: global is zero and the default, and friends is one.
 */
using UnityEngine;

public enum GPCollectionType {
	GLOBAL		= 0,
	FRIENDS 	= 1
}
