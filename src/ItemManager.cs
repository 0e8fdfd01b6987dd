/*
 * Enums for item rarity, effect target and item kind, each implicitly numbered from zero.
 */
using UnityEngine;

public enum ITEM_RARITY { Normal, Rare }
public enum ITEM_TARGET_TYPE { HP_UP, HP_FULL, HP_RECOVERY, ATK_UP, Block1, Block2, Block3, Block4, Block5, USE_SKILL }
public enum ITEM_TYPE { ITEM, UPGRADE, SKILL_BLOCK }
