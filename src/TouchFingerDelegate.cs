using UnityEngine;

public delegate void TouchFingerDelegate( TouchFinger finger);
/// <summary>
/// A TouchFingerDelegate handler cannot be attached here; the extra is_tap parameter differs.
/// </summary>
public delegate void TouchFingerTapDelegate(TouchFinger finger, bool is_tap);
