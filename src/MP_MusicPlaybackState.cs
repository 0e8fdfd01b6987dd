/*
 * Music playback states are implicitly numbered zero to five, so Stopped is the default.
 */
using UnityEngine;

public enum MP_MusicPlaybackState {
		Stopped,
		Playing,
		Paused,
		MPMInterrupted,
		SeekingForward,
		SeekingBackward
}
