/*
 * Combatant sides. Monster takes the value one after Hero at zero.
 */
using UnityEngine;



public enum HERO_TYPE
{
    Hero = 0
    , Monster
}
