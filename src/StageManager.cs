/*
 * Tracks the current stage, wave and loop count, and decides what happens when a wave ends. It may
 * start the first stage, unlock content after the stages with priority 1 and 2, move to the next
 * stage, spawn a special mimic, or advance to the next wave. Setting CurrentWave spawns that
 * wave's enemy, so wave changes go through the property. LoopStage and SetRetry clear stage and
 * wave, so the next NextWave call restarts from the first stage.
 */
using UnityEngine;

public class StageManager 
{
	private StageData currentStage;
	private WaveData currentWave;
	
	private int loopCount = 0;
	private int specialMonsterCount = 0;
	private int currentCountLimit = 0;
	
	public StageData CurrentStage
	{
		get { return this.currentStage; }
	}
	
	public WaveData CurrentWave
	{
		get { return this.currentWave; }
		set
		{
			this.currentWave = value;
			
			if(this.currentWave != null)
			{
				// Enemy level grows by 8 per loop: wave level 3 on the second loop (loopCount 1)
				// spawns at level 11.
				BlockManager.Shared.SetEnemyBlock((this.currentWave.Level + this.loopCount * 8), this.currentWave.EnemyId);
			}
		}
	}
	
	public bool IsEndStage
	{
		get
		{
			bool isEnd = false;
			
			// Compares against the priority of the last list entry; a current stage must be set.
			int maxPriority = (int)GameData.Shared.stageList.GetPriority(GameData.Shared.stageList.Count - 1);
			
			if(this.currentStage.Priority == maxPriority)
			{
				isEnd = true;
			}
			
			return isEnd;
		}
	}
	
	public bool IsEndWave
	{
		get
		{
			bool isEnd = false;
			
			int maxPriority = (int)this.currentStage.WaveList.GetPriority(this.currentStage.WaveList.Count - 1);
			
			if(this.currentWave != null && this.currentWave.Priority == maxPriority)
			{
				isEnd = true;
			}
			
			return isEnd;
		}
	}
	
	public int LoopCount
	{
		get { return this.loopCount; }
	}
	
	public int CurrentScore
	{
		get
		{
			if(this.currentStage == null || this.currentWave == null)
			{
				return 0;
			}
			
			// Waves per stage × stages × loops, plus the waves before this stage, plus this wave's
			// index plus one. For example, 5 waves, 4 stages, loop 1, stage index 2 and wave index
			// 3 give 20 + 10 + 4 = 34.
			int score = this.currentStage.WaveList.Count * GameData.Shared.stageList.Count * this.loopCount;
			
			score += ((this.currentStage.WaveList.Count * GameData.Shared.stageList.GetIndex(this.currentStage.Priority)) + this.currentStage.WaveList.GetIndex(this.currentWave.Priority) + 1);
			
			return score;
		}
	}
	
	public int CurrentCountLimit
	{
		get
		{
			return this.currentCountLimit;
		}
		set
		{
			this.currentCountLimit = value;
			
			InGameUIManager.Shared.Refrash_CountLimit(this.currentCountLimit);
		}
	}

	public void SetRetry()
	{
		this.loopCount = 0;
		
		this.currentStage = null;
		this.currentWave = null;
	}
	
	public void LoopStage()
	{
		this.loopCount ++ ;
		
		this.currentStage = null;
		this.currentWave = null;
	}
	
	public void SetFirstStage()
	{
		// Run-wide counters and UI reset only on a fresh run, not when looping.
		if(this.loopCount == 0)
		{
			this.specialMonsterCount = 0;
			InGameUIManager.Shared.SetGameType(GAME_TYPE.Normal);
			ScoreManager.Shared.Init();
			InGameUIManager.Shared.shuffleCnt = 0;
			InGameUIManager.Shared.resetCnt = 0;
			InGameUIManager.Shared.SetShuffleBtn();
			GameController.Shared.enemyAI.isSpecialFlee = false;
		}
		
		currentStage = GameData.Shared.stageList[0];
		
		BGManager.Shared.ChangeBG(currentStage);
		
		this.CurrentWave = this.currentStage.WaveList[0];
	}
	
	public void NextStage()
	{
		this.currentStage = GameData.Shared.stageList[GameData.Shared.stageList.GetIndex(currentStage.Priority) + 1];
		// A null wave makes the next NextWave start at wave index 0, since a missing wave counts
		// as index -1.
		this.CurrentWave = null;
		
		BGManager.Shared.ChangeBG(this.currentStage);
	}

	public void NextWave()
	{
		if(this.currentStage == null && this.currentWave == null)
		{
			this.SetFirstStage();
		}
		else if(this.IsEndWave)
		{
			// The unlock UI calls nextStage when done, so the stage change waits for the tutorial.
			if(this.currentStage.Priority == 1 && !UserData.Shared.IsUnlock(UNLOCK_CONTENTS.Double_Block))
			{
				UserData.Shared.UnlockContents(UNLOCK_CONTENTS.Double_Block);
				
				UIUnlock1 _ui = UIResourceManager.Shared.CreateUIUnlock1();
				_ui.unlock1Delegate += nextStage;
				
				GameController.Shared.State = GAME_STATE.Tutorial;
			}
			else if(this.currentStage.Priority == 2 && !UserData.Shared.IsUnlock(UNLOCK_CONTENTS.Special_Block))
			{
				UserData.Shared.UnlockContents(UNLOCK_CONTENTS.Special_Block);
				
				UIUnlock2 _ui = UIResourceManager.Shared.CreateUIUnlock2();
				_ui.unlock2Delegate += nextStage;
				
				GameController.Shared.State = GAME_STATE.Tutorial;
			}
			else
			{
				GameController.Shared.State = GAME_STATE.NextStage;
			}
		}
		else
		{
			// A random roll may replace the next wave with the mimic; this is capped per run and
			// needs the upgrade. Returning early leaves currentWave unchanged, so the following
			// call resumes the normal wave order.
			if(this.specialMonsterCount < GlobalConstants.kSPECIAL_MONSTER_AFFEAR_COUNT_LIMIT && UserData.Shared.GetUpgradeCount(GlobalConstants.kUPGRADE_SPECIAL_MONSTER) > 0)
			{
				float threshold = Random.Range( 0.0f, 1.0f);
				if(threshold <= GlobalConstants.kSPECIAL_MONSTER_AFFEAR_RATIO)
				{
					InGameUIManager.Shared.SetGameType(GAME_TYPE.CountLimit);
					this.CurrentCountLimit = GlobalConstants.kSPECIAL_MONSTER_COUNT_LIMIT;
					int level = this.currentStage.WaveList[0].Level;
					if( CurrentWave != null)
					{
						level = CurrentWave.Level;
					}
					// Uses the current wave's level, or the first wave's when none is set yet,
					// with the same 8-per-loop growth.
					BlockManager.Shared.SetEnemyBlock(level + this.loopCount * 8, GlobalConstants.kSPECIAL_MONSTER_MIMIC);
					GameController.Shared.enemyAI.isSpecialFlee = true;
					
					this.specialMonsterCount++;
					
					return;
				}
			}

			GameController.Shared.enemyAI.isSpecialFlee = false;
			InGameUIManager.Shared.SetGameType(GAME_TYPE.Normal);
			int currentWaveIdx = (this.currentWave != null) ? this.currentStage.WaveList.GetIndex(this.currentWave.Priority) : -1;
			
			this.CurrentWave = this.currentStage.WaveList[currentWaveIdx + 1];

		}
	}
	
	private void nextStage()
	{
		GameController.Shared.State = GAME_STATE.NextStage;
	}
}
