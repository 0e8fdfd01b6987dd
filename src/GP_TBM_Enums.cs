/*
 * Turn-based match enums for match status, turn status and sort order, all numbered from zero.
 */
using UnityEngine;


public enum GP_TBM_MatchStatus {
      MATCH_STATUS_AUTO_MATCHING = 0,
      MATCH_STATUS_ACTIVE = 1,
      MATCH_STATUS_COMPLETE = 2,
      MATCH_STATUS_EXPIRED = 3,
      MATCH_STATUS_CANCELED = 4
}

public enum GP_TBM_MatchTurnStatus {
      /// <summary>
      /// Zero means invited, so a default value reads as an invitation.
      /// </summary>
      MATCH_TURN_STATUS_INVITED = 0,
      MATCH_TURN_STATUS_MY_TURN = 1,
      MATCH_TURN_STATUS_THEIR_TURN = 2,
      MATCH_TURN_STATUS_COMPLETE = 3
}

public enum GP_TBM_MatchesSortOrder {
      SORT_ORDER_MOST_RECENT_FIRST = 0,
      SORT_ORDER_SOCIAL_AGGREGATION = 1
}
