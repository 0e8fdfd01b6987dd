/*
 * Kinds of battle numbers, implicitly numbered zero to four in declared order.
 */
using UnityEngine;
public enum BATTLE_NUMBER_TYPE { EarnCoin, EarnGem, Attack, Damaged, Heal }
