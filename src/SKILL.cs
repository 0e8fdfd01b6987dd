/*
 * Skill identifiers with None at zero. Block changes, then swap, then processing skills count up
 * to thirteen.
 */
using UnityEngine;

public enum SKILL
{
    None=0,
    Block_Change_Blue,
    Block_Change_Coin,
    Block_Change_Heart,
    Block_Change_Red,
    Block_Change_Green,
    Block_Swap_Block,
    Process_Match_3,
    Process_One_Type_Block,
    Process_Bomb_Lv1,
    Process_Horizontal,
    Process_Vertical,
    Process_Diagonal_Left,
    Process_Diagonal_Right

}
