/*
 * Nine screen anchors in row order, from upper-left at zero to lower-right at eight.
 */
using UnityEngine;

public enum ScreenPosition
{
    UpperLeft = 0,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
}
