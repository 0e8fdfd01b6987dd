using UnityEngine;



/// <summary>
/// Names are saved as keys of the unlocked contents, so they must not be renamed.
/// </summary>
public enum UNLOCK_CONTENTS
{
    Double_Block,
    Special_Block,
    Princess
}
