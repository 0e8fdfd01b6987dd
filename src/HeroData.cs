/*
 * Plain data for a hero or monster: name, sprite, type, base HP and attack, plus a damage ratio
 * for each block type from Block1 to Block5.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class HeroData : iData {
	public string name;
	public string spriteName;

	public HERO_TYPE type;

	//STATE
	private float hp;
	private float attack; 

	private Dictionary<BLOCK_TYPE, float> blockTypeDamageRatioList = new Dictionary<BLOCK_TYPE, float>();

	public HeroData() {
		// Without table values, every block type gets a ratio of 10.
		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block1, 10.0f);
		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block2, 10.0f);
		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block3, 10.0f);
		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block4, 10.0f);
		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block5, 10.0f);
	}

	/// <summary>
	/// Chains to the default constructor so the ratios of 10 are present; attack stays 0.
	/// </summary>
	public HeroData(int set_hp) : this() {
		hp = set_hp;
	}

	public HeroData(string id, 
	                string name, string sprite_name, string type,
	                float hp, float attack,
	                float b1, float b2, float b3, float b4, float b5) {
		this.id = id.Trim();
		this.attack = attack;
		this.hp = hp;
		this.name = name;
		this.spriteName = sprite_name;
		// Enum.Parse throws if the text does not exactly name a HERO_TYPE member, since this
		// overload is case-sensitive.
		this.type = (HERO_TYPE)Enum.Parse (typeof(HERO_TYPE), type);

		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block1, b1);
		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block2, b2);
		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block3, b3);
		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block4, b4);
		blockTypeDamageRatioList.Add (BLOCK_TYPE.Block5, b5);
	}

	public float Hp {
		get { return hp; }
	}

	public float Attack {
		get { return attack; }
	}

	public Dictionary<BLOCK_TYPE, float> BlockTypeDamageRatioList {
		get { return blockTypeDamageRatioList; }
	}
}
