/*
 * Enums for leaderboard scopes and time spans, invite responses, match data modes, photo sizes,
 * player connections and turn-based states.
 */
using UnityEngine;

/// <summary>
/// FRIENDS is zero and so the default, even though GLOBAL is listed first.
/// </summary>
public enum GK_CollectionType {
		GLOBAL 	= 1,
		FRIENDS = 0
	}
	
public enum GK_InviteRecipientResponse { 
		Accepted, 
		Declined,
		Failed,
		Incompatible,
		UnableToConnect,
		NoAnswer
	}

public enum GK_MatchSendDataMode {
		RELIABLE 	= 0,
		UNRELIABLE 	= 1
	}

public enum GK_MatchType {
		TurnBased, RealTime
	}

public enum GK_PhotoSize { GKPhotoSizeSmall, GKPhotoSizeNormal }

public enum GK_PlayerConnectionState { 
		Unknown, 
		Connected,
		Disconnected
	}

/// <summary>
/// TODAY is zero and the default, with wider spans taking larger values.
/// </summary>
public enum GK_TimeSpan {
		ALL_TIME 	= 2,
		WEEK 		= 1,
		TODAY 		= 0
	}

public enum GK_TurnBasedMatchStatus {
		Unknown, 
		Open,
		Ended,
		Matching
	}

public enum GK_TurnBasedParticipantStatus {
				Unknown,
			Invited,
			Declined,
			Matching,
			Active,
			Done
	}
