/*
 * One wave of a stage: the stage it belongs to, its ordering priority, a level and an enemy id.
 * StageData.AddWave files it under Priority.
 */
using UnityEngine;

public class WaveData : iData {
	private int priority;
	private int level;
	
	private string stage = string.Empty;
	private string enemyId = string.Empty;
	
	
	/// <summary>
	/// Only the id is trimmed; stage and enemyId are kept exactly as passed.
	/// </summary>
	public WaveData(string id,int priority,string stage, int level, string enemyId){
		this.id = id.Trim();
		this.priority = priority;
		this.stage = stage;
		this.level = level;
		this.enemyId = enemyId;
	}
	
	public string Stage {
		get {
			return this.stage;
		}
	}
	
	public int Priority {
		get {
			return this.priority;
		}
	}
	
	public int Level {
		get {
			return this.level;
		}
	}
	
	public string EnemyId {
		get {
			return this.enemyId;
		}
	}
}
