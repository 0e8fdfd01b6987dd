/*
 * Special block kinds: line directions are zero to three, then Bomb_Lv1 is four.
 */
using UnityEngine;

public enum SPECIAL_BLOCK_TYPE
{
    Horizontal = 0,
    Vertical,
    Diagonal_Left,
    Diagonal_Right,
    Bomb_Lv1
}
