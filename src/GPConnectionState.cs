/*
 * Connection states are valued zero to three in declared order, so unconfigured is the default.
 */
using UnityEngine;

public enum GPConnectionState {
      STATE_UNCONFIGURED,
      STATE_DISCONNECTED,
      STATE_CONNECTING,
      STATE_CONNECTED
}
