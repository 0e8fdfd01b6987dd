/*
 * Game modes. CountLimit implicitly takes the value one after Normal at zero.
 */
using UnityEngine;
public enum GAME_TYPE
{
    Normal = 0,
    CountLimit
}
