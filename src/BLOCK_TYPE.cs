/*
 * Block kinds start at minus one, so Block2 is zero and Special is five.
 */
using UnityEngine;

public enum BLOCK_TYPE
{
    Block1 = -1,
    Block2 = 0,
    Block3 = 1,
    Block4 = 2,
    Block5 = 3,
    Hero = 4,
    Special = 5
}
