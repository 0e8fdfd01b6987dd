using UnityEngine;



/// <summary>
/// Names are saved as keys of the viewed tutorials, so they must not be renamed.
/// </summary>
public enum VIEW_TUTORIAL
{
    Double_Block,
    Special_Block,
    Upgrade,
    How_To_Play,
    Block_Type,
    How_To_Use_Skill,
    Monster_CoinPower,
    How_To_Use_Shop
}
