/*
 * Plays the enemy's turn on the block grid. Co_EnemyAI either switches to MonsterFlee, when
 * isSpecialFlee is set and the stage count limit is spent, or runs Co_LongBlockList, waits for
 * endTurn and then hands the chosen blocks to the block manager. Co_LongBlockList tallies block
 * types, then searches from each usable cell around the enemy with GetNeighborBlock. That search
 * keeps the longest matching chain in longestBlockList, which SelectBlock replays before setting
 * endTurn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyAI : MonoBehaviour {
	private BlockManager blockManager;
	private HeroBlock enemyBlock;

	public List<Block> longestBlockList = new List<Block>();
	private List<Block> tempList = new List<Block>();
	/// <summary>
	/// Size of the most common block type on the grid; Co_LongBlockList stops starting searches
	/// once the best chain reaches it.
	/// </summary>
	private int longestLength = 0;
	/// <summary>
	/// Visits counted by GetNeighborBlock in one search, reset by Co_LongBlockList; it serves as a
	/// cap because each branch copies its path and cells can be walked many times.
	/// </summary>
	private int checkCount = 0;

	public bool endTurn = false;
	public bool isSpecialFlee = false;

	public Dictionary<BLOCK_TYPE, int> typeToBlockCount = new Dictionary<BLOCK_TYPE, int>();

	private Block mainCheckBlock; // 메인 기준 블럭.
	private BlockArray list = new BlockArray();

	public HeroBlock EnemyBlock {
		get {
			return enemyBlock;
		}
	}

	public void Init(HeroBlock enemy) {
		enemyBlock = enemy;
		blockManager = BlockManager.Shared;
	}

	public IEnumerator Co_EnemyAI() {
		endTurn = false;

		if (isSpecialFlee && GameController.Shared.stageManager.CurrentCountLimit <= 0) {
			GameController.Shared.State = GAME_STATE.MonsterFlee;
		} else {
			yield return StartCoroutine("Co_LongBlockList");
			// Co_SelectBlock sets endTurn after replaying the chain; until then this polls once
			// per frame.
			while (!endTurn) {
				yield return null;
			}

			if (GameController.Shared.blockManager.ProcessBlockList(GameController.Shared.EnemyAIController.EnemyBlock, BattleManager.Shared.hero, true)) {
				GameController.Shared.Side = Side_State.HeroTurn;
			}
		}
		yield return null;
	}

	public IEnumerator Co_LongBlockList() {
		longestBlockList.Clear();
		checkCount = 0;

		list = blockManager.BlockList;

		for (int i = 0; i < GlobalConstants.kROW; i++) {
			for (int j = 0; j < GlobalConstants.kCOLUMN; j++) {
				// Example: 10 blocks of type A and 6 of type B give {A: 10, B: 6}, so
				// longestLength becomes 10.
				if (typeToBlockCount.ContainsKey(list[i, j].BlockType)) {
					typeToBlockCount[list[i, j].BlockType] += 1;
				} 
				else {
					typeToBlockCount.Add(list[i, j].BlockType, 1);
				}
			}
		}

		foreach (int length in typeToBlockCount.Values) {
			if (longestLength < length) {
				longestLength = length;
			}
		}

		// 9방면 체크.
		for (int r_c = -1; r_c <= 1; r_c++) {
			for (int c_c = -1; c_c <= 1; c_c++) {
				if ((r_c == 0 && c_c == 0) || (enemyBlock.Row + r_c < 0 || enemyBlock.Row + r_c >= GlobalConstants.kROW || enemyBlock.Column + c_c < 0 || enemyBlock.Column + c_c >= GlobalConstants.kCOLUMN)) {
					continue;
				}
				if (longestBlockList.Count >= longestLength) {
					continue;
				}

				// 중간에 히어로 남아있는지 확인.
				if (list[enemyBlock.Row + r_c, enemyBlock.Column + c_c].BlockType == BLOCK_TYPE.Hero) {
					continue;
				}

				mainCheckBlock = list[enemyBlock.Row + r_c, enemyBlock.Column + c_c];
				yield return StartCoroutine(GetNeighborBlock(list[enemyBlock.Row + r_c, enemyBlock.Column + c_c], new List<Block>()));
			}
		}

		yield return null;
		typeToBlockCount.Clear();
		SelectBlock(longestBlockList);
	}

	public void SelectBlock(List<Block> list) {
		// Stops every coroutine on this component, including any search branch still pending, so
		// none can replace longestBlockList during the replay.
		StopAllCoroutines();
		StartCoroutine(Co_SelectBlock(list));
	}
	
	IEnumerator Co_SelectBlock(List<Block> list) {
		blockManager.heroBlock = enemyBlock;
		foreach (Block block in list) {
			blockManager.SetMainCheckBlock(block);
			blockManager.SelectBlock(block, enemyBlock, true);
			yield return new WaitForSeconds(0.1f);
		}
		blockManager.heroBlock = null;
		blockManager.MainCheckBlock = null;
		endTurn = true;
		yield return null;
	}
	
	private IEnumerator GetNeighborBlock(Block block, List<Block> already) {
		// While the reference is Special it is replaced by the block being visited; on the first
		// call that is the start block itself, so the switch happens at the first neighbour
		// reached.
		if (mainCheckBlock.BlockType == BLOCK_TYPE.Special) {
			mainCheckBlock = block;
		}

		checkCount += 1;
		already.Add(block);

		if (longestBlockList.Count < already.Count) {
			// Stored as a copy because already is cleared at the end of this call.
			longestBlockList = new List<Block>(already);
		}

		for (int r_c = -1; r_c <= 1; r_c++) {
			for (int c_c = -1; c_c <= 1; c_c++) {
				if ((r_c == 0 && c_c == 0) || (block.Row + r_c < 0 || block.Row + r_c >= GlobalConstants.kROW || block.Column + c_c < 0 || block.Column + c_c >= GlobalConstants.kCOLUMN || checkCount >= 20000)) {
					continue;
				}
		
				Block temp = list[block.Row + r_c, block.Column + c_c];
				
				if (mainCheckBlock.CheckSameBlock(temp) && !already.Contains(temp)) {
					// Each branch gets its own copy of the path, so sibling branches don't see
					// each other's blocks as visited.
					List<Block> new_list = new List<Block>(already);
					// 만약 체크 횟수가 최대치일 경우 콥루틴 끝에 다시 실시.
					if (checkCount % 10000 == 0) {
						yield return StartCoroutine(GetNeighborBlock(temp, new_list));
					} else {
						StartCoroutine(GetNeighborBlock(temp, new_list));
					}
				}
			}
		}
		already.Clear();
		already = null;
		yield return null;
	}

	/// <summary>
	/// Starts a GetNeighborBlock search from the matching neighbour at offset (i, j), unless the
	/// cell is off-grid, the best chain has reached longestLength, the path equals its type's
	/// count, or 25000 visits are reached.
	/// </summary>
	private void CheckBlock(Block block, int i, int j, List<Block> already) {
		if ((i == 0 && j == 0) || (block.Row + i < 0 || block.Row + i >= GlobalConstants.kROW || block.Column + j < 0 || block.Column + j >= GlobalConstants.kCOLUMN || longestBlockList.Count >= longestLength || already.Count >= typeToBlockCount[block.BlockType] || checkCount >= 25000)) {
			return;
		}
		
		Block temp = list[block.Row+i, block.Column+j];
		
		if (block.CheckSameBlock(temp) && !already.Contains(temp)) {
			List<Block> new_list = new List<Block>(already);
			StartCoroutine(GetNeighborBlock(temp, new_list));
		}
	}

	/// <summary>
	/// The path is a string of row-column pairs joined by '|', e.g. (2,3) then (2,4) gives "23|24".
	/// </summary>
	private IEnumerator GetNeighborBlock_String(Block block, string already) {
		already += string.IsNullOrEmpty(already) ? string.Format("{0}{1}", block.Row, block.Column) : string.Format("|{0}{1}", block.Row, block.Column);
		string[] already_list = already.Split('|');

		for (int i_c = -1; i_c <= 1; i_c++) {
			for (int j_c = -1; j_c <= 1; j_c++) {
				if ((i_c == 0 && j_c == 0) || (block.Row + i_c < 0 || block.Row + i_c >= GlobalConstants.kROW || block.Column + j_c < 0 || block.Column + j_c >= GlobalConstants.kCOLUMN || longestBlockList.Count >= longestLength || already_list.Length >= typeToBlockCount[block.BlockType])) {
					continue;
				}
				
				Block temp = list[block.Row+i_c, block.Column+j_c];
				
				if(block.CheckSameBlock(temp) && !already.Contains(string.Format("{0}{1}", temp.Row, temp.Column))) {
					yield return StartCoroutine(GetNeighborBlock_String(temp, already));
				}
			}
		}

		if (longestBlockList.Count < already_list.Length) {
			longestBlockList.Clear();

			for (int n = 0; n < already_list.Length; n++) {
				// Reads one digit each for row and column, so decoding holds only for rows and
				// columns 0 to 9.
				int row = int.Parse(already_list[n].Substring(0,1));
				int column = int.Parse(already_list[n].Substring(1,1));
				longestBlockList.Add(list[row, column]);
			}
		}
		already = null;
	}
}
