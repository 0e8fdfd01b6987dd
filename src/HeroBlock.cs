/*
 * A board block that stands for a battle participant. Init(HeroData) creates the unit shown above
 * the board, and the block forwards HP, damage, healing, coin and gem calls to that unit. Heroes
 * sit at the hero position facing right. Any other type becomes a monster at the enemy position,
 * attached to the first background mover so it scrolls with the background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroBlock : Block {
	private HeroData data;
	public HeroData Data {
		get { return data; }
	}

	public tk2dSprite bgSprite;
	public override Vector3 Scale {
		get { return base.Scale; }
		set {
			base.Scale = value;
			// Keeps the background sprite's scale in step with the block's own scale.
			bgSprite.scale = value;
		}
	}
	public BaseUnit upperSideUnit;

	public bool IsDead {
		get { return upperSideUnit.IsDead; }
	}

	public CurrentHeroBlockAnim mark;

	public List<SpecialBlockData> specialBlockList = new List<SpecialBlockData>();

	public bool EqualData(HeroData d) {
		return data.id == d.id;
	}

	public override void Init ()
	{
		base.Init ();
	}
	
	public override void Assign (int r, int c)
	{
		base.Assign (r, c);
	}
	
	public override void Init (BLOCK_TYPE type)
	{
		base.Init (type);

		RefreshHP ();
	}
	
	public void Init(HeroData data) {
		this.data = data;

		mark.Off();

		if (data.type == HERO_TYPE.Hero) {
			upperSideUnit = HeroUnit.New (data);
			(upperSideUnit as HeroUnit).InBattle ();
			upperSideUnit.Position = GlobalConstants.HERO_POSITION;
			upperSideUnit.ChangeDirection (UNIT_DIRECTION.Right);
		} else {
			upperSideUnit = MonsterUnit.New (data);
			(upperSideUnit as MonsterUnit).InBattle(this);
			upperSideUnit.Position = GlobalConstants.ENEMY_POSITION;
			upperSideUnit.ChangeDirection(UNIT_DIRECTION.Left);

			upperSideUnit.transform.parent = BGManager.Shared.moverContainer.moverList[0].CachedTransform;
		}

		// This must run after upperSideUnit is set, because this overload calls RefreshHP on the
		// unit.
		Init (BLOCK_TYPE.Hero);
		Bounds b = sprite.GetBounds ();
		float scale = 1.0f;
		// Fits the sprite into 80 units, checking height first. A sprite 120 wide and 60 high gets
		// 80 / 120 ≈ 0.67; one 100 high gets 0.8 whatever its width.
		if (b.size.y > 80) {
			scale = 80.0f / b.size.y;
		} else if (b.size.x > 80) {
			scale = 80.0f / b.size.x;
		}		
		sprite.transform.localScale = Vector3.one * scale;
		// Lowers the sprite by half its scaled height.
		sprite.transform.localPosition = new Vector3 (0, -sprite.GetBounds ().size.y * 0.5f * scale, -1);
	}

	public override bool CheckSameBlock (Block block)
	{
		// Hero blocks never count as matching any other block.
		return false;
	}

	public override string GetBlockSprite() {
		if(data == null) return string.Empty;

		return data.spriteName;
	}

	protected override void Update ()
	{
		base.Update ();
	}

	public void RefreshHP() {
		upperSideUnit.RefreshHP ();
	}

	public void Damaged(int damage) {
		upperSideUnit.Damaged (damage);
	}

	public void Heal(int heal) {
		upperSideUnit.Heal (heal);
	}

	public void EarnCoin(int coin) {
		upperSideUnit.EarnCoin (coin);
	}

	public void EarnGem(int gem) {
		upperSideUnit.EarnGem (gem);
	}

	#region IList
	public override void AddList ()
	{
		base.AddList ();
	}

	public override void RemoveList ()
	{
		base.RemoveList ();
	}
	#endregion

	public void GetSpecialBlock(SpecialBlock block) {
		specialBlockList.Add(block.Data);
	}

	public void Dead() {
		upperSideUnit.Dead ();

		// After the unit's own death handling, the block leaves the shared list and the remaining
		// blocks are re-sorted.
		BlockManager.Shared.BlockList.Remove(this);
		BlockManager.Shared.SortBlock();
	}

	#region IDispose implementation

	public override void Dispose ()
	{
		base.Dispose ();
	}

	#endregion
}
