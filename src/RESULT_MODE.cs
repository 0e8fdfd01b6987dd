/*
 * Match result: win is zero and lose is one, by implicit numbering.
 */
using UnityEngine;



public enum RESULT_MODE
{
    win = 0,
    lose
}
