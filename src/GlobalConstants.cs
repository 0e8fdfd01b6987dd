/*
 * Holds game-wide tuning values, positions and lookup keys as static fields read across the battle
 * code; all but two are readonly.
 */
using System;
using UnityEngine;

public class GlobalConstants {

	#region Initial Data
	public static readonly int kBLOCK_PRESELECT_LENGTH = 10;
	public static readonly int kCOLUMN = 6;
	public static readonly int kROW = 6;
	public static readonly int kDOUBLER_COUNT = 6;
	public static readonly int kDEFAULT_START_COIN = 5;
	/// <summary>
	/// Coins granted per defeated monster when the coin upgrade count is zero.
	/// </summary>
	public static readonly int kDEFAULT_EARN_COIN = 3;
	/// <summary>
	/// Percentage of the hero's max HP healed per defeated monster with no HP upgrade;
	/// GameStateMachine multiplies it by 0.01.
	/// </summary>
	public static readonly float kDEFAULT_RECOVERY_HP = 5f;
	public static readonly int kDEFAULT_SHUFFLE_CNT = 1;
	public static readonly int kDEFAULT_ITEM_RESET_GEM = 3;
	#endregion
	
	#region Battle
	public static readonly float kBLOCK_INTERVAL = 108f;
	public static readonly float kBLOCK_MINIMUM_SPEED = 700;
	public static readonly Vector3 HERO_POSITION = new Vector3(-195f, 203f, -20f);
	/// <summary>
	/// Starting point of monsters and of the ending princess sprite.
	/// </summary>
	public static readonly Vector3 ENEMY_POSITION = new Vector3(1095f, 203f, -20f);
	public static readonly float kWAVE_INTERVAL = -900;
	#endregion

	#region Upgrade 
	/// <summary>
	/// Each upgrade key is both the id for the upgrade count in user data and the id of the
	/// UpgradeData entry whose ValueList that count indexes.
	/// </summary>
	public static readonly string kUPGRADE_SKILL_SLOT = "UPGRADE_SKILL_SLOT";
	public static readonly string kUPGRADE_GET_MONSTER_HP = "UPGRADE_GET_MONSTER_HP";
	public static readonly string kUPGRADE_START_COIN = "UPGRADE_START_COIN";
	public static readonly string kUPGRADE_GET_MONSTER_COIN = "UPGRADE_GET_MONSTER_COIN";
	public static readonly string kUPGRADE_SPECIAL_MONSTER = "UPGRADE_SPECIAL_MONSTER";
	#endregion

	#region Character
	public static readonly int kCHARACTER_RANDOM_GEM = 50;
	#endregion

	#region Special Monster
	public static readonly int kSPECIAL_MONSTER_COUNT_LIMIT = 5;
	public static readonly int kSPECIAL_MONSTER_AFFEAR_COUNT_LIMIT = 1;
	public static readonly float kSPECIAL_MONSTER_AFFEAR_RATIO = 0.1f;
	public static readonly string kSPECIAL_MONSTER_MIMIC = "MON_SPECIAL_MIMIC";
	/// <summary>
	/// Changes at run time: StateEnter sets it to true whenever the current enemy is MON_OGRE.
	/// </summary>
	public static bool kSPECIAL_MONSTER_FORCE_AFFEAR = false;
	#endregion

	#region GPGS
	public static string kLEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	#endregion

	#region Revive
	public static readonly Int32 kREVIVE_GEM = 5;
	#endregion
}
