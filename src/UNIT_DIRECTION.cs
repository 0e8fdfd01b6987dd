using UnityEngine;



/// <summary>
/// Used as a +1/-1 sign (sprite flip, cloud and knock-back direction); 0 is "not set yet".
/// </summary>
public enum UNIT_DIRECTION
{
    Left = 1,
    Right = -1
}
