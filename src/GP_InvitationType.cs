/*
 * Invitation kinds: real-time is zero and turn-based is one, both implicit.
 */
using UnityEngine;

public enum GP_InvitationType {

      INVITATION_TYPE_REAL_TIME,
      INVITATION_TYPE_TURN_BASED 
}
