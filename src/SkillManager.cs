/*
 * Maps each SKILL value to a handler that selects, swaps or recolors board blocks, and fires the
 * armed skill when the player touches a block. SkillReady stores a skill and puts the game into
 * InUseSkill, and the touch handlers return at once in any other state. On touch end, the armed
 * skill's handler runs with the hero, the enemy and the touched block. The skill is then cleared
 * and the hero's upper unit spends it. UseSpecialBlock reaches the same table by turning a special
 * block's type into a Process_ skill name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillManager
{
	/// <summary>
	/// Skill waiting for a target touch; SKILL.None means nothing is armed. It is cleared after one
	/// use in HandleOnTouchEnd.
	/// </summary>
	private SKILL containSkillType;

	/// <summary>
	/// Dispatch table from skill to handler. Dictionary.Add throws on a repeated key, so each SKILL
	/// can be registered only once.
	/// </summary>
	public Dictionary<SKILL, BlockSkillHandler> skillHandlerList = new Dictionary<SKILL, BlockSkillHandler>();
	
	public SkillManager()
	{
		skillHandlerList.Add(SKILL.Block_Change_Coin, new BlockSkillHandler(SkillHandler_BlockChangeCoin));
		skillHandlerList.Add(SKILL.Block_Change_Blue, new BlockSkillHandler(SkillHandler_BlockChangeBlue));
		skillHandlerList.Add(SKILL.Block_Change_Heart, new BlockSkillHandler(SkillHandler_BlockChangeHeart));
		skillHandlerList.Add(SKILL.Block_Change_Red, new BlockSkillHandler(SkillHandler_BlockChangeRed));
		skillHandlerList.Add(SKILL.Block_Change_Green, new BlockSkillHandler(SkillHandler_BlockChangeGreen));

		skillHandlerList.Add(SKILL.Process_Match_3, new BlockSkillHandler(SkillHandler_BlockChangeCoin));
		skillHandlerList.Add(SKILL.Process_One_Type_Block, new BlockSkillHandler(SkillHandler_Process_One_Type_Block));
		skillHandlerList.Add(SKILL.Process_Bomb_Lv1, new BlockSkillHandler(SkillHandler_Process_Bomb));
		skillHandlerList.Add(SKILL.Process_Horizontal, new BlockSkillHandler(SkillHandler_Process_Horizontal));
		skillHandlerList.Add(SKILL.Process_Vertical, new BlockSkillHandler(SkillHandler_Process_Vertical));
		skillHandlerList.Add(SKILL.Process_Diagonal_Left, new BlockSkillHandler(SkillHandler_Process_Diagonal_Left));
		skillHandlerList.Add(SKILL.Process_Diagonal_Right, new BlockSkillHandler(SkillHandler_Process_Diagonal_Right));
		skillHandlerList.Add(SKILL.Block_Swap_Block, new BlockSkillHandler(SkillHandler_Block_Swap_Block));


		// The static input events hold this instance's handlers; the finalizer removes them again.
		InputManager.OnTouchBegan += HandleOnTouchBegan;
		InputManager.OnTouchMoved += HandleOnTouchMoved;
		InputManager.OnTouchEnd += HandleOnTouchEnd;
	}
	
	~SkillManager()
	{
		InputManager.OnTouchBegan -= HandleOnTouchBegan;
		InputManager.OnTouchMoved -= HandleOnTouchMoved;
		InputManager.OnTouchEnd -= HandleOnTouchEnd;
	}

	/// <summary>
	/// True whenever the game is not in InUseSkill, which makes every touch handler return at once.
	/// </summary>
	private bool UnusedInput
	{
		get 
		{
			return !( GameController.Shared.State == GAME_STATE.InUseSkill);
		}
	}

	/// <summary>
	/// Arms a skill for the next touched block; passing None clears it but leaves the game state as
	/// it was.
	/// </summary>
	public void SkillReady( SKILL type)
	{
		containSkillType = type;

		Debug.Log( "ContainSkillType : " + containSkillType + "  < type : " + type + " >");

		if( containSkillType != SKILL.None)
		{
			GameController.Shared.State = GAME_STATE.InUseSkill;
		}
	}

	/// <summary>
	/// Builds a skill name from the special block type, e.g. Bomb_Lv1 becomes "Process_Bomb_Lv1"
	/// and runs that handler. Enum.Parse throws ArgumentException for a name with no SKILL member.
	/// The user block is passed as the selected block, so the effect is centered on it.
	/// </summary>
	public void UseSpecialBlock(HeroBlock user, HeroBlock target, SpecialBlockData data)
	{
		string id = "Process_" + data.Type.ToString();
		skillHandlerList[(SKILL)Enum.Parse(typeof(SKILL), id)]( user, target, user);
	}

	/// <summary>
	/// Swaps the user and the selected block in the board array and recomputes both positions from
	/// their new cells. It then spawns a type-specific effect on each and hands control to
	/// BlockAnimate.
	/// </summary>
	void SkillHandler_Block_Swap_Block(HeroBlock user, HeroBlock target, Block selected)
	{
		BlockManager.Shared.BlockList.Swap( user, selected);
		 // 이미지랑 셀 정보 스왑
		
		user.Position = user.GetArrayPosition();
		selected.Position = selected.GetArrayPosition();


		// Block2 and Block3 get their own effect images; every other type uses the default one.
		switch( user.BlockType)
		{
		case BLOCK_TYPE.Block2:
			BattleEffecter.New("EffecterImg2",user.transform, user.Position );
			break;
		case BLOCK_TYPE.Block3:
			BattleEffecter.New("EffecterImg3",user.transform, user.Position );
			break;
		default:
			BattleEffecter.New("EffecterImg",user.transform, user.Position );
			break;
		}

		switch( selected.BlockType)
		{
		case BLOCK_TYPE.Block2:
			BattleEffecter.New("EffecterImg2", selected.transform, selected.Position );
			break;
		case BLOCK_TYPE.Block3:
			BattleEffecter.New("EffecterImg3", selected.transform, selected.Position );
			break;
		default:
			BattleEffecter.New("EffecterImg", selected.transform, selected.Position );
			break;
		}
		GameController.Shared.State = GAME_STATE.BlockAnimate;
	}

	/// <summary>
	/// Selects the diagonal through the selected cell. The first loop goes row minus one, column
	/// plus one from the cell itself. The second goes the opposite way, starting one step away so
	/// the cell isn't counted twice. The indices advance inside the indexer, so continue on a hero
	/// block still moves on.
	/// </summary>
	void SkillHandler_Process_Diagonal_Right(HeroBlock user, HeroBlock target, Block selected)
	{
		int tempRow = selected.Row;
		int tempColumn = selected.Column;
		
		while( tempRow >= 0 && tempColumn >=0 && tempRow < GlobalConstants.kROW && tempColumn  < GlobalConstants.kCOLUMN)
		{
			Block block = BlockManager.Shared.BlockList[tempRow--, tempColumn++];
			if( block.BlockType == BLOCK_TYPE.Hero) continue;
			BlockManager.Shared.SelectBlock(block, user, false);
		}
		
		tempRow = selected.Row + 1;
		tempColumn = selected.Column - 1;
		
		while( tempRow >= 0 && tempColumn >=0 && tempRow < GlobalConstants.kROW && tempColumn  < GlobalConstants.kCOLUMN)
		{
			Block block = BlockManager.Shared.BlockList[tempRow++, tempColumn--];
			if( block.BlockType == BLOCK_TYPE.Hero) continue;
			BlockManager.Shared.SelectBlock(block, user, false);
		}
		
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_USE_SWORD);
		
		BlockManager.Shared.ProcessBlockList(user, target, false);
	}

	/// <summary>
	/// Same walk along the other diagonal, e.g. from (2,3) it visits (2,3), (1,2), (0,1), then
	/// (3,4), (4,5) until a board bound is reached.
	/// </summary>
	void SkillHandler_Process_Diagonal_Left(HeroBlock user, HeroBlock target, Block selected)
	{
		int tempRow = selected.Row;
		int tempColumn = selected.Column;
		
		while( tempRow >= 0 && tempColumn >=0 && tempRow < GlobalConstants.kROW && tempColumn  < GlobalConstants.kCOLUMN)
		{
			Block block = BlockManager.Shared.BlockList[tempRow--, tempColumn--];
			if( block.BlockType == BLOCK_TYPE.Hero) continue;
			BlockManager.Shared.SelectBlock(block, user, false);
		}

		tempRow = selected.Row + 1;
		tempColumn = selected.Column + 1;
		
		while( tempRow >= 0 && tempColumn >=0 && tempRow < GlobalConstants.kROW && tempColumn  < GlobalConstants.kCOLUMN)
		{
			Block block = BlockManager.Shared.BlockList[tempRow++, tempColumn++];
			if( block.BlockType == BLOCK_TYPE.Hero) continue;
			BlockManager.Shared.SelectBlock(block, user, false);
		}

		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_USE_SWORD);

		BlockManager.Shared.ProcessBlockList(user, target, false);
	}

	/// <summary>
	/// Selects every non-hero block sharing the selected block's column, plays the sword sound and
	/// processes the selection.
	/// </summary>
	void SkillHandler_Process_Horizontal(HeroBlock user, HeroBlock target, Block selected)
	{
		foreach( Block block in BlockManager.Shared.BlockList)
		{
			if( block.BlockType == BLOCK_TYPE.Hero) continue;

			if( selected.Column == block.Column)
			{
				BlockManager.Shared.SelectBlock(block, user, false);
			} 
		}

		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_USE_SWORD);

		BlockManager.Shared.ProcessBlockList(user, target, false);
	}

	/// <summary>
	/// Selects every non-hero block sharing the selected block's row.
	/// </summary>
	void SkillHandler_Process_Vertical(HeroBlock user, HeroBlock target, Block selected)
	{
		foreach( Block block in BlockManager.Shared.BlockList)
		{
			if( block.BlockType == BLOCK_TYPE.Hero) continue;

			if( selected.Row == block.Row)
			{
				BlockManager.Shared.SelectBlock(block, user, false);
			} 
		}

		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_USE_SWORD);

		BlockManager.Shared.ProcessBlockList(user, target, false);
	}

	void SkillHandler_Process_Bomb(HeroBlock user, HeroBlock target, Block selected)
	{
		foreach( Block block in BlockManager.Shared.BlockList)
		{
			if( block.BlockType == BLOCK_TYPE.Hero) continue;
			// A distance below 2 on both axes makes a 3×3 square. Selected at (4,4), it takes rows
			// 3 to 5 and columns 3 to 5: up to nine blocks minus heroes, fewer at the board edge.
			int row = Mathf.Abs( selected.Row - block.Row);
			int column = Mathf.Abs( selected.Column - block.Column);
			if( row < 2  && column < 2)
			{
				BlockManager.Shared.SelectBlock(block, user, false);
			}
		}

		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_USE_EXPLOSION);

		BlockManager.Shared.ProcessBlockList(user, target, false);
	}

	/// <summary>
	/// Selects every block whose type equals the selected block's type and processes them; hero
	/// blocks are not skipped here, only null cells.
	/// </summary>
	void SkillHandler_Process_One_Type_Block(HeroBlock user, HeroBlock target, Block selected)
	{
		BLOCK_TYPE type = selected.BlockType;
		foreach( Block block in BlockManager.Shared.BlockList)
		{
			if( block != null && block.BlockType == type)
			{
				BlockManager.Shared.SelectBlock(block, user, false);
			}
		}
		
		BlockManager.Shared.ProcessBlockList(user, target, false);
	}

	/// <summary>
	/// The five color handlers differ only in the target type they hand to ChangeColor.
	/// </summary>
	void SkillHandler_BlockChangeCoin(HeroBlock user, HeroBlock target, Block selected)
	{
		ChangeColor(selected, BLOCK_TYPE.Block3);
	}
	
	void SkillHandler_BlockChangeHeart(HeroBlock user, HeroBlock target, Block selected)
	{
		ChangeColor(selected, BLOCK_TYPE.Block2);
	}

	void SkillHandler_BlockChangeGreen(HeroBlock user, HeroBlock target, Block selected)
	{
		ChangeColor(selected, BLOCK_TYPE.Block1);
	}

	void SkillHandler_BlockChangeBlue(HeroBlock user, HeroBlock target, Block selected)
	{
		ChangeColor(selected, BLOCK_TYPE.Block4);
	}

	void SkillHandler_BlockChangeRed(HeroBlock user, HeroBlock target, Block selected)
	{
		ChangeColor(selected, BLOCK_TYPE.Block5);
	}

	/// <summary>
	/// Recolors every block of the selected block's type to the given type, e.g. touching a Block1
	/// with the coin skill turns every Block1 into Block3. The original type is read before the
	/// loop, which changes the selected block too. Ends with a board-wide particle and BlockAnimate
	/// rather than processing a selection.
	/// </summary>
	void ChangeColor( Block selected, BLOCK_TYPE type)
	{
		BLOCK_TYPE originType = selected.BlockType;
		foreach( Block block in BlockManager.Shared.BlockList )
		{
			if( block != null && block.BlockType == originType)
			{
				block.ChangeBlock(type);
			}
		}
		BattleEffecter.New("Particle_ChangeBlock", null, new Vector3(0, -270f, -100.0f));

		GameController.Shared.State = GAME_STATE.BlockAnimate;
	}

	/// <summary>
	/// Touch begin and move only check the armed state and block readiness; nothing further happens
	/// in them.
	/// </summary>
	void HandleOnTouchBegan (Collider col)
	{
		if( UnusedInput) return;

		Block block = col.GetComponent<Block>();
		if( block != null && block.BlockState == BLOCK_STATE.Ready)
		{
			
		}
	}
	
	void HandleOnTouchMoved (Collider col)
	{
		if( UnusedInput) return;

		Block block = col.GetComponent<Block>();
		if( block != null && block.BlockState == BLOCK_STATE.Ready)
		{
		}
	}
	
	void HandleOnTouchEnd (Collider col)
	{
		if( UnusedInput) return;

		Block block = col.GetComponent<Block>();
		if( block != null && block.BlockState == BLOCK_STATE.Ready && containSkillType != SKILL.None)
		{
			Debug.Log( " Fire ContainSkillType : " + containSkillType );

			if( IsIgnoreEffect( containSkillType) == false)
			{
				// Unparenting stops the effect from following the block's transform.
				BattleEffecter effect = BattleEffecter.New("Effect_SpecialBlock", block.transform, new Vector3(0, 0, -10f));
				effect.transform.parent = null;
				// Shows the sprite of the upgraded or the base skill item of the hero's upper
				// unit, depending on isUpgradeSlot.
				ItemData item = (BattleManager.Shared.hero.upperSideUnit.isUpgradeSlot) ? BattleManager.Shared.hero.upperSideUnit.OwnSkill_Upgrade : BattleManager.Shared.hero.upperSideUnit.OwnSkill;
				tk2dSprite skillSprite = effect.GetComponent<tk2dSprite>();
				skillSprite.scale = Vector3.one;
				skillSprite.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0));
				skillSprite.SetSprite(item.SpriteName);
			}

			// Hero is the user, enemy the target and the touched block the selected cell.
			skillHandlerList[containSkillType]( BattleManager.Shared.hero, BattleManager.Shared.enemy, block);

			// Cleared before UseSkill, so a second touch end does nothing until SkillReady arms
			// another skill.
			containSkillType = SKILL.None;

			BattleManager.Shared.hero.upperSideUnit.UseSkill();
		}
	}

	/// <summary>
	/// Recolor skills and One_Type_Block skip the special-block effect on touch.
	/// </summary>
	bool IsIgnoreEffect(SKILL type)
	{
		return (type == SKILL.Block_Change_Blue || type == SKILL.Block_Change_Coin || type == SKILL.Block_Change_Red || 
		        type == SKILL.Block_Change_Heart || type == SKILL.Block_Change_Green || type == SKILL.Process_One_Type_Block);
	}
	
}
