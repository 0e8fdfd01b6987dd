/*
 * Image sources to pick from: library is zero, album is one and camera is two.
 */
using UnityEngine;


public enum ISN_ImageSource {
        Library,
		Album,
		Camera
	}
