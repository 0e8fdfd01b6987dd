/*
 * Defines a board block that carries a SpecialBlockData and, when processed, adds that data to the
 * attacker's special block list. Its type, chosen at random when none is given, decides the sprite
 * name and how SetSpecialSprite orients the icon. SpecialBlockData is built either from table
 * fields or from a type alone; the type-only form fills in just the sprite name and id.
 */
using UnityEngine;
using System;

public class SpecialBlock : Block
{
	private SpecialBlockData data = null;
	public tk2dSprite bgSprite;

	public SpecialBlockData Data
	{
		get { return data; }
	}

	public override Vector3 Scale
	{
		get { return base.Scale; }
		set
		{
			// Keeps a mirrored block mirrored: if the current x scale is negative and the new one
			// positive, x is negated. For example, base -1 and value (1,1,1) give (-1,1,1). The
			// background sprite takes the same scale.
			value.x *= ( (base.Scale.x < 0) && (value.x > 0) ) ? -1 : 1;
			base.Scale = value;
			bgSprite.scale = value;
		}
	}

	public override void Process ()
	{
		// The Processed guard adds the data to the attacker's list once per block.
		if( blockState == BLOCK_STATE.Processed) return;

		BlockManager.Shared.attacker.specialBlockList.Add( data);
		blockState = BLOCK_STATE.Processed;
	}

	public override void InPreselect ()
	{
		base.InPreselect ();
	}

	public override void Assign (int r, int c)
	{
		base.Assign (r, c);
	}

	public override void Init (BLOCK_TYPE type)
	{
		base.Init (type);
	}

	public override void Init ()
	{
		// A random type picks the sprite name through the type-only data constructor.
		SpecialBlockData data = new SpecialBlockData( Util.RandomEnumValue<SPECIAL_BLOCK_TYPE>());
		Init( data);
	}

	public void Init(SpecialBlockData data)
	{
		this.data = data;
		SetSpecialSprite( sprite, data);
		// The sprite layout is set before the base Init runs with BLOCK_TYPE.Special.
		Init(BLOCK_TYPE.Special);
	}

	public override string GetBlockSprite ()
	{
		if( data == null) return string.Empty;
		return data.spriteName;
	}
	
	
	public override void ConnectLine (Block block)
	{
		base.ConnectLine (block);
	}
	
	public override void AddList ()
	{
		base.AddList ();
	}
	
	public override void RemoveList ()
	{
		base.RemoveList ();
	}
	
	/// <summary>
	/// Returning true lets a special block count as the same as any block.
	/// </summary>
	public override bool CheckSameBlock (Block block)
	{
		return true;
	}
	
	public override bool IsNeighborBlock (Block block)
	{
		return base.IsNeighborBlock (block);
	}

	protected override void Update ()
	{
		base.Update ();
	}

	/// <summary>
	/// Vertical rotates the sword 270 degrees and Diagonal_Right mirrors the diagonal sprite on x.
	/// Types without a case leave the sprite unchanged.
	/// </summary>
	public static void SetSpecialSprite( tk2dSprite sprite, SpecialBlockData data)
	{
		switch( data.Type)
		{
		case SPECIAL_BLOCK_TYPE.Vertical:
			sprite.scale = Vector3.one;
			sprite.transform.localPosition = new Vector3( 3f, 0, -1f);
			sprite.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 270f));
			break;
		case SPECIAL_BLOCK_TYPE.Horizontal:
			sprite.scale = Vector3.one;
			sprite.transform.localPosition = new Vector3( 0, 3f, -1f);
			sprite.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0));
			break;
		case SPECIAL_BLOCK_TYPE.Diagonal_Right:
			sprite.scale = new Vector3( -1f, 1f, 1f);
			sprite.transform.localPosition = new Vector3( 0, 0, -1f);
			sprite.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0));
			break;
		case SPECIAL_BLOCK_TYPE.Diagonal_Left:
			sprite.scale = Vector3.one;
			sprite.transform.localPosition = new Vector3( 0, 0, -1f);
			sprite.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0));
			break;
		case SPECIAL_BLOCK_TYPE.Bomb_Lv1:
			sprite.scale = Vector3.one;
			sprite.transform.localPosition = new Vector3( 0, 0, -1f);
			sprite.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0));
			break;
		}
	}
}

public class SpecialBlockData : iData
{
	public string name;
	public string spriteName;
	private float amount;
	private float ratio;

	private SPECIAL_BLOCK_TYPE type;

	public SpecialBlockData( string id, string name, string sprite_name, float amount, float ratio, string type)
	{
		this.id = id.Trim();
		this.name = name;
		this.spriteName = sprite_name;
		this.amount = amount;
		this.ratio = ratio;

		// A name not in SPECIAL_BLOCK_TYPE (compared case-sensitively) leaves type at the enum's
		// default value.
		if( Enum.IsDefined( typeof(SPECIAL_BLOCK_TYPE), type))
		{
			this.type = (SPECIAL_BLOCK_TYPE)Enum.Parse( typeof(SPECIAL_BLOCK_TYPE), type);
		}
	}

	/// <summary>
	/// Sets only the sprite name and id; name stays null, and amount and ratio stay zero. Vertical
	/// and Horizontal share the id Block_Sword.
	/// </summary>
	public SpecialBlockData( SPECIAL_BLOCK_TYPE type)
	{
		this.type = type;
		switch( type)
		{
		case SPECIAL_BLOCK_TYPE.Vertical:
			this.spriteName = "Block_Sword";
			break;
		case SPECIAL_BLOCK_TYPE.Horizontal:
			this.spriteName = "Block_Sword";
			break;
		case SPECIAL_BLOCK_TYPE.Diagonal_Right:
			this.spriteName = "Block_Sword_Diagonal";
			break;
		case SPECIAL_BLOCK_TYPE.Diagonal_Left:
			this.spriteName = "Block_Sword_Diagonal";
			break;
		case SPECIAL_BLOCK_TYPE.Bomb_Lv1:
			this.spriteName = "Block_Bomb";
			break;
		}
		this.id = this.spriteName;
	}

	public float Amount
	{
		get
		{
			return amount;
		}
	}

	public float Ratio
	{
		get
		{
			return ratio;
		}
	}

	public SPECIAL_BLOCK_TYPE Type
	{
		get
		{
			return type;
		}
	}
}
