/*
 * Gathers the blocks cleared in a turn and turns them into damage, healing and coins for the
 * current attacker. ProcessBlock adds counts per block type to processBlockList; AttackPhase, run
 * as a coroutine, routes each total through ProcessBlockInBattle into three sums, shows a cheer-up
 * effect for the hero, applies the results, waits for the attack animation, then clears the list
 * and sets the game state to BlockAnimate. Expectation previews the same formulas for a list of
 * blocks. One shared instance is created on first access.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BattleManager {
  public static string TEST_HERO_ID = "HERO_FARMER";

	public static BattleManager Shared {
		get {
			if(_shared == null) {
				_shared = new BattleManager();
			}
			return _shared;
		}
	}
	private static BattleManager _shared;

	public HeroBlock hero;
	public HeroBlock enemy;

  public ATTACK_TYPE attackType;

	/// <summary>
	/// Block type to count for the current turn, with VisualDoubler blocks counted twice; emptied
	/// at the end of AttackPhase.
	/// </summary>
	Dictionary<BLOCK_TYPE, int> processBlockList = new Dictionary<BLOCK_TYPE, int>();

	/// <summary>
	/// These sums are reset at the start of every AttackPhase; countSum grows only for damage-type
	/// blocks.
	/// </summary>
	float damageSum;
	float healSum;
	float coinSum;
	int countSum;

	float damageFactor;

	public IEnumerator AttackPhase() {
		damageSum = 0;
		healSum = 0;
		coinSum = 0;
		countSum = 0;

		int cheer_up_count = 0;
		// 보유 블럭 처리
		foreach(var pair in processBlockList) {
			BattleManager.Shared.ProcessBlockInBattle(BlockManager.Shared.attacker, BlockManager.Shared.target, pair.Key, pair.Value);
			cheer_up_count += pair.Value;
		}
		// The cheer-up total counts every block type, including ones ProcessBlockInBattle ignores,
		// and is shown only when the attacker holds the hero's data; e.g. 13 blocks reach the 12
		// threshold and show the "TEXT_GREAT" text.
		if(hero.EqualData(BlockManager.Shared.attacker.Data)) {
			if(cheer_up_count >= 24) {
				var cheerup = BattleEffecter.New("Effect_CheerUp_2",null,new Vector3(0f,0f,-10f));
				var cheerup_text = cheerup.GetComponent<CatlikeCoding.TextBox.TextBox>();
				cheerup_text.SetText(string.Format("<cheerup>{0}",TextData.GetCurrentLocaleText("TEXT_EXCELLENT")));
				cheerup_text.RenderText();
			} else if (cheer_up_count >= 12) {
				var cheerup = BattleEffecter.New("Effect_CheerUp_2",null,new Vector3(0f,0f,-10f));
				var cheerup_text = cheerup.GetComponent<CatlikeCoding.TextBox.TextBox>();
				cheerup_text.SetText(string.Format("<cheerup>{0}",TextData.GetCurrentLocaleText("TEXT_GREAT")));
				cheerup_text.RenderText();
			} else if (cheer_up_count >= 6) {
				var cheerup = BattleEffecter.New("Effect_CheerUp_2",null,new Vector3(0f,0f,-10f));
				var cheerup_text = cheerup.GetComponent<CatlikeCoding.TextBox.TextBox>();
				cheerup_text.SetText(string.Format("<cheerup>{0}",TextData.GetCurrentLocaleText("TEXT_GOOD")));
				cheerup_text.RenderText();
			}
		}

		// Heal and coins are applied at once; only the attack waits, polling IsReady each frame
		// until the attacker's animation is back to idle.
		if(healSum > 0) {
			BlockManager.Shared.attacker.Heal(FinalHeal(healSum, countSum));
		}
		if(coinSum > 0) {
			BlockManager.Shared.attacker.EarnCoin(Mathf.CeilToInt(coinSum));
		}
		if(damageSum > 0) {
			BlockManager.Shared.attacker.upperSideUnit.UseAttack(FinalDamage(damageSum, countSum));
			while(!BlockManager.Shared.attacker.upperSideUnit.IsReady) {
				yield return null;
			}
		}
		yield return null;
		// Clearing after the wait keeps the counts intact until the attack has played, and the
		// next turn starts empty.
		processBlockList.Clear();
		GameController.Shared.State = GAME_STATE.BlockAnimate;
	}

	public void Damaged(HeroBlock attacker, HeroBlock target, BLOCK_TYPE type, int count) {
	    damageSum += attacker.upperSideUnit.GetDamage(type, count);
      countSum += count;
	}

	/// <summary>
	/// Returns ceil(sqrt((sum + Attack × 1.5) × 2 × sum)); e.g. sum 4 and Attack 10 give sqrt(19 ×
	/// 8) ≈ 12.33, so 13, and a sum of 0 gives 0.
	/// </summary>
	public int FinalDamage(float value, int count) {
		var ratio = value * 2f;
		value = Mathf.Sqrt((value + (BlockManager.Shared.attacker.upperSideUnit.Attack * 1.5f)) * ratio);
		return Mathf.CeilToInt(value);
	}

	public void Heal(HeroBlock attacker, BLOCK_TYPE type, int count) {
        healSum += attacker.upperSideUnit.GetHeal(type, count);
	}

	/// <summary>
	/// Scales the heal sum by the square root of MaxHp / 100 and rounds up; e.g. sum 3 with MaxHp
	/// 400 gives 3 × 2 = 6.
	/// </summary>
	public int FinalHeal(float value, int count) {
		var hp = BlockManager.Shared.attacker.upperSideUnit.MaxHp;
		return Mathf.CeilToInt(value * Mathf.Sqrt(hp * 0.01f));
	}

	public void EarnCoin(HeroBlock attacker, BLOCK_TYPE type, int count) {
		coinSum += attacker.upperSideUnit.GetCoin(type, count);
	}

	/// <summary>
	/// Uses the hero's unit rather than BlockManager's attacker. Special blocks only add "+a"; heal
	/// and coin blocks count once each, while other blocks double for VisualDoubler. The label and
	/// tint come from the last non-special block, while every kind adds into the same total.
	/// </summary>
	public string Expectation(List<Block> list, CatlikeCoding.TextBox.TextBox text) {
		float hp = 0;
		string type = string.Empty;
		string bonus = string.Empty;
		string defeat = string.Empty;
		int count = 0;
        foreach(var b in list) {
            if(b.BlockType == BLOCK_TYPE.Special) {
                bonus = "+a";
                continue;
            }
			int c = 1;
			switch(b.BlockType) {
			case BLOCK_TYPE.Block2:
				hp += BattleManager.Shared.hero.upperSideUnit.GetHeal(b.BlockType, c);
				type = "Heal";
				text.tint = Util.FromRGBA255(224, 110, 139, 255);
				break;
			case BLOCK_TYPE.Block3:
				hp += BattleManager.Shared.hero.upperSideUnit.GetCoin(b.BlockType, c);
				type = "Coin";
				text.tint = new Color(1, 1, 0.4f);
				break;
			default:
				if(b.VisualDoubler) c *= 2;
				count += c;
        		hp += BattleManager.Shared.hero.upperSideUnit.GetDamage(b.BlockType, c);
				type = "Damage";
				text.tint = new Color(1, 0.4f, 0.4f);
				break;
			}
        }

        // Damage adds "-Defeat-" when the result reaches the enemy's hp, heal adds "-FULL-" when
        // it would fill the hero, and anything else, including a list of only Special blocks, is
        // just rounded up.
        if(type == "Damage") {
        	hp = BattleManager.Shared.FinalDamage(hp, count);
        	if(BattleManager.Shared.enemy.upperSideUnit.Hp <= hp) {
        		defeat = "\n-Defeat-";
        	}
        } else if(type == "Heal") {
        	hp = BattleManager.Shared.FinalHeal(hp, count);
        	if(BattleManager.Shared.hero.upperSideUnit.MaxHp <= hp + BattleManager.Shared.hero.upperSideUnit.Hp) {
        		defeat = "\n-FULL-";
        	}
        } else {
        	hp = Mathf.CeilToInt(hp);
        }

		return string.Format("<outline>{0}\n<Damage>{1}{2}</>{3}</>", type, hp, bonus, defeat);
	}

	/// <summary>
	/// The hero's score uses the undoubled count; the doubled count is then merged into the list,
	/// e.g. an existing Block1 total of 3 plus a doubled count of 2 becomes 7.
	/// </summary>
	public void ProcessBlock(HeroBlock attacker, HeroBlock target, Block block, int count) {
		if(attacker == hero)
            ScoreManager.Shared.AddScore_ProcessBlock(block, count);
		if(block.VisualDoubler)
			count *= 2;
		int current_amount = 0;
		if(processBlockList.TryGetValue(block.BlockType, out current_amount)) {
			processBlockList[block.BlockType] = current_amount + count;
		} else {
			processBlockList.Add(block.BlockType, count);
		}
	}

    /// <summary>
    /// Block1, Block4 and Block5 add damage, Block2 healing and Block3 coins; any other type adds
    /// nothing to the sums.
    /// </summary>
    public void ProcessBlockInBattle(HeroBlock attacker, HeroBlock target, BLOCK_TYPE type, int count) {
		switch(type) {
		case BLOCK_TYPE.Block1: Damaged(attacker, target, type, count); break;
		case BLOCK_TYPE.Block2: Heal(attacker, type, count); break;
		case BLOCK_TYPE.Block3: EarnCoin(attacker, type, count); break;
		case BLOCK_TYPE.Block4: Damaged(attacker, target, type, count); break;
		case BLOCK_TYPE.Block5: Damaged(attacker, target, type, count); break;
		}
    }
}
