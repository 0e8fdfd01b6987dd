/*
 * Per-block monster data: a fixed damage amount of 1 and a sprite name picked at random when the
 * object is constructed.
 */
using System;
using UnityEngine;

public class MonsterBlockData
{
    public string id;
    public string spriteName;

    int amount;
    public int Amount { get { return amount; } }
    public MonsterBlockData()
    {
        amount = 1;
        string[] spriteNameList = { "Forest Slime", "Forest Goblin Archer", "Forest Goblin Warrior", "Forest Wisp", "Forest Little Ogre", "Forest Slime" };
        // The int overload of Random.Range excludes its upper bound, so the index is 0 to 5.
        // Forest Slime is listed twice, so it comes up two times in six.
        spriteName = spriteNameList[UnityEngine.Random.Range(0, spriteNameList.Length)];
    }
}
