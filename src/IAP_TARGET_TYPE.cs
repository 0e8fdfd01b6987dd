/*
 * Purchase target kinds, with GEM at zero and the others counting up to three.
 */
using UnityEngine;


public enum IAP_TARGET_TYPE {
                GEM = 0,
                GET_ALL_CHAR,
                GEM_DOUBLER,
                HERO
}
