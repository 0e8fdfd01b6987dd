/*
 * Names the four processing states a block can be in.
 */
using UnityEngine;

public enum BLOCK_STATE {
    ContainPreselect,
    Animate,
    Ready,
    Processed
}
