/*
 * Resource names of sound effects, kept as static readonly strings. Passed to
 * SoundManager.PlaySFX, a name is loaded from Resources at Sound/Sfx/<name>, so each value must
 * match a clip's file name without extension.
 */
using UnityEngine;

public class SoundConstants
{
	#region SFX
	public static readonly string kSFX_BUTTON_1 = "btn_sample";

	public static readonly string kSFX_SELECT_BLOCK = "Block";

	public static readonly string kSFX_START = "magic_01";
	public static readonly string kSFX_USE_SWORD = "LaserGun_7";
	/// <summary>
	/// Shares the clip name "magic_01" with kSFX_START, so PlaySFX treats them as the same sound:
	/// if both are requested within 0.03 seconds, the second is skipped.
	/// </summary>
	public static readonly string kSFX_KILL_MONSTER = "magic_01";
	public static readonly string kSFX_USE_EXPLOSION = "explosion_15";
	public static readonly string kSFX_MSG_POPUP = "pop_up_rnd_01";
	
	public static readonly string kSFX_GAME_ITEM_BUY = "itemBuy";
	public static readonly string kSFX_ATTACK = "Hit_03";
	public static readonly string kSFX_DAMAGED = "Hit_01";
	
	public static readonly string kSFX_LOSE = "Jingle_Lose_00";
	public static readonly string kSFX_WIN = "Jingle_Achievement_01";
	public static readonly string kSFX_GET_COIN = "coin_6";
	public static readonly string kSFX_GET_GEM = "curious_down";
	public static readonly string kSFX_GET_HEART = "powerup_10";

	public static readonly string kSFX_VS_STATUS = "Wind10";
	public static readonly string kSFX_BLOCK_BANG = "Bang2";

	public static readonly string kSFX_MIMIC_FLEE = "gnome_laught_1";

	public static readonly string kSFX_BUTTON_HIT = "bubble_hit";
	public static readonly string kSFX_IAP_BUY = "Jewel_hit_8";
	public static readonly string kSFX_WAKE_UP = "wakeup";
	public static readonly string kSFX_SHOP_DOOR1 = "Door01";
	public static readonly string kSFX_SHOP_DOOR2 = "Door02";
	public static readonly string kSFX_KILL_MIMIC = "kill_mimic";
	public static readonly string kSFX_CONTENTS_UNLOCK = "unlock";
	public static readonly string kSFX_MIMIC_APPEAR = "Chest";
	public static readonly string kSFX_PRINCESS_HELP = "help1";
	public static readonly string kSFX_LITTLE_OGRE = "laught1";
	public static readonly string kSFX_BTN_SUFFLE = "005-System05";
	#endregion
}
