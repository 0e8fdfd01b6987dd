/*
 * Leaderboard time spans are declared widest first, but TODAY is valued zero and is the default.
 */
using UnityEngine;

public enum GPBoardTimeSpan {
	ALL_TIME 	= 2,
	WEEK 		= 1,
	TODAY		= 0

}
