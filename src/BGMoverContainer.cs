/*
 * Passes one step to every mover in the list; each applies its own multiplier.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGMoverContainer : MonoBehaviour
{
    public tk2dBaseSprite skyBG;
    public List<BGMover> moverList;
    
    public void Move(float move_delta)
    {
        foreach (var m in moverList)
        {
            m.Move(move_delta);
        }
    }
}
