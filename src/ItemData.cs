/*
 * Holds one item definition, built either from separate fields or from one comma-separated row,
 * and exposes it read-only. Type, target and rarity strings are turned into enums, with a fallback
 * when a string is not a member name. A target string that is not an ITEM_TARGET_TYPE name is
 * treated as a skill name: the target becomes USE_SKILL, and skill is set if the string names a
 * SKILL.
 */
using UnityEngine;
using System.Globalization;

public class ItemData : iData {
	private string name;
	private string desc;
	private string spriteName;
	
	private ITEM_TYPE itemType;
	private ITEM_RARITY rarityType;
	
	private ITEM_TARGET_TYPE targetType;
	private SKILL skill;
	
	private float ratio;
	private float amount;
	
	private int cost;
	
	
	/// <summary>
	/// Only this constructor trims the id. It leaves desc, spriteName, ratio and rarityType at
	/// their field defaults.
	/// </summary>
	public ItemData(string id,string name,string type,string target,float amount,int cost){
		this.id = id.Trim();
		this.name = name;
		// Enum.IsDefined with a string needs an exact, case-sensitive member name, so a name that
		// differs in case or carries spaces falls back to UPGRADE.
		if(System.Enum.IsDefined(typeof(ITEM_TYPE),type)){
			this.itemType = (ITEM_TYPE)System.Enum.Parse(typeof(ITEM_TYPE),type);
		}else {
			this.itemType = ITEM_TYPE.UPGRADE;
		}
		
		if(System.Enum.IsDefined(typeof(ITEM_TARGET_TYPE),target)){
			this.targetType = (ITEM_TARGET_TYPE)System.Enum.Parse(typeof(ITEM_TARGET_TYPE),target);
		}else {
			this.targetType = ITEM_TARGET_TYPE.USE_SKILL;
			// If the string matches neither enum, skill keeps its default value.
			if(System.Enum.IsDefined(typeof(SKILL),target)){
				this.skill = (SKILL)System.Enum.Parse(typeof(SKILL),target);
			}
		}
		
		this.amount = amount;
		this.cost = cost;
	}
	
	/// <summary>
	/// Expects at least ten columns in this order: id, name, desc, sprite, type, target, rarity,
	/// ratio, amount, cost. Fewer columns throw IndexOutOfRangeException, and a comma inside any
	/// text field shifts every later column.
	/// </summary>
	public ItemData(string data) {
		string[] dataSplit = data.Split(',');
		id = dataSplit[0];
		name = dataSplit[1];
		desc = dataSplit[2];
		spriteName = dataSplit[3];
		
		string itemType = dataSplit[4];
		if(System.Enum.IsDefined(typeof(ITEM_TYPE),itemType)){
			this.itemType = (ITEM_TYPE)System.Enum.Parse(typeof(ITEM_TYPE),itemType);
		}else {
			this.itemType = ITEM_TYPE.UPGRADE;
		}
		
		string targetType = dataSplit[5];
		if(System.Enum.IsDefined(typeof(ITEM_TARGET_TYPE),targetType)){
			this.targetType = (ITEM_TARGET_TYPE)System.Enum.Parse(typeof(ITEM_TARGET_TYPE),targetType);
		}else {
			this.targetType = ITEM_TARGET_TYPE.USE_SKILL;
			if(System.Enum.IsDefined(typeof(SKILL),targetType)){
				this.skill = (SKILL)System.Enum.Parse(typeof(SKILL),targetType);
			}
		}
		
		string rarType = dataSplit[6];
		if(System.Enum.IsDefined(typeof(ITEM_RARITY),rarType)){
			this.rarityType = (ITEM_RARITY)System.Enum.Parse(typeof(ITEM_RARITY),rarType);
		}else {
			this.rarityType = ITEM_RARITY.Normal;
		}
		
		// The invariant culture makes "1.5" parse the same on every device locale, whereas the
		// cost column is parsed with the current culture.
		this.ratio = float.Parse(dataSplit[7], CultureInfo.InvariantCulture);
		this.amount = float.Parse(dataSplit[8], CultureInfo.InvariantCulture);
		this.cost = int.Parse(dataSplit[9]);
		
	}
	
	public string Name {
		get {
			return this.name;
		}
	}
	
	public string Desc {
		get {
			return this.desc;
		}
	}
	
	public string SpriteName {
		get {
			return this.spriteName;
		}
	}
	
	public ITEM_TYPE ItemType {
		get {
			return this.itemType;
		}
	}
	
	public ITEM_RARITY RarityType {
		get {
			return this.rarityType;
		}
	}
	
	public ITEM_TARGET_TYPE TargetType {
		get {
			return this.targetType;
		}
	}
	
	public SKILL Skill {
		get {
			return this.skill;
		}
	}
	
	public float Ratio {
		get {
			return this.ratio;
		}
	}
	
	public float Amount {
		get {
			return this.amount;
		}
	}
	
	public int Cost {
		get {
			return cost;
		}
	}
}
