/*
 * Achievement visibility states and kinds, each implicitly numbered from zero in declared order.
 */
using UnityEngine;


public enum GPAchievementState {
   	  STATE_UNLOCKED,
      STATE_REVEALED,
      STATE_HIDDEN
}


public enum GPAchievementType {
	  TYPE_STANDARD,
      TYPE_INCREMENTAL
}
