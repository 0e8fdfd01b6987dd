/*
 * Drives the battle flow as a chain of coroutines, one private Co_State_ method per GAME_STATE
 * value. NextState looks up the method for the current state by name and starts it. Each method
 * calls StateEnter, does its setup, polls until the state field changes, and calls StateExit with
 * the state it started in. It then calls NextState for whichever state is now set. Only one state
 * coroutine runs at a time, because each starts its successor just before it ends. Start launches
 * the chain from Ready.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;


public class GameStateMachine : MonoBehaviour {

	#region EventHandler
	public static event StateHandler OnStateEnter;
	public static event StateHandler OnStateExit;
	#endregion

	[HideInInspector]
	public GameController controller;

	private GAME_STATE state = GAME_STATE.Ready;
	public GAME_STATE State{
		get { return state; }
		set { state = value; }
	}
	
	
	void Start(){
		NextState ();
	}
	
	void NextState(){
		// The method name is built from the enum name, so Shop maps to Co_State_Shop. A state with
		// no matching private instance method makes GetMethod return null, and the Invoke call
		// then throws.
		string state_name = string.Format("Co_State_{0}", state.ToString());
		MethodInfo info = this.GetType().GetMethod( state_name,
		                                            BindingFlags.NonPublic | BindingFlags.Instance );
		
		StartCoroutine( (IEnumerator ) info.Invoke( this, null ) );
	}

	#region Core
	/// <summary>
	/// Runs before any state-specific setup. It raises the global forced-appearance flag when the
	/// current enemy's id is MON_OGRE, lets the controller check the entered state, then notifies
	/// OnStateEnter subscribers.
	/// </summary>
	public  void StateEnter(GAME_STATE s){
		if (BattleManager.Shared.enemy != null) {
			if (BattleManager.Shared.enemy.Data.id == "MON_OGRE") {
				GlobalConstants.kSPECIAL_MONSTER_FORCE_AFFEAR = true;
			}
		}
		controller.CheckEndState (s);

		if(OnStateEnter != null) OnStateEnter( controller, s);
	}
	
	public  void StateExit(GAME_STATE s){
		controller.CheckEndState (s);

		if(OnStateExit != null) OnStateExit( controller, s);
	}
	#endregion

	#region State
	IEnumerator Co_State_Ready(){
		// The state is copied here because, by the time the loop ends, the field already holds the
		// next state, and StateExit must report the one being left.
		GAME_STATE temp = state;
		StateEnter (temp);

		UIMainManager main = UIResourceManager.Shared.CreateUIMainManager ();
		main.SetMainCharacter ();
		
		while (state == GAME_STATE.Ready) {
			yield return null;
		}
		
		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_HeroTurn(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		BattleManager.Shared.hero.upperSideUnit.Ready ();
		// The hero is the attacker and the enemy the target for block resolution; EnemyTurn swaps
		// these two.
		BlockManager.Shared.attacker = BattleManager.Shared.hero;
		BlockManager.Shared.target = BattleManager.Shared.enemy;
		
		controller.inputManager.IsInputEnable = true;
		BattleManager.Shared.hero.mark.On();

		//Tutorial Page3
		if(UITutorial3.tutorial3View && !UserData.Shared.IsView( VIEW_TUTORIAL.Double_Block)) {
			UITutorial3 tu3 = UIResourceManager.Shared.CreateUITutorial3();
			tu3.SetTutorial3 ();
			UserData.Shared.ViewTutorial( VIEW_TUTORIAL.Double_Block);
			UITutorial3.tutorial3View = false;
			UserData.Shared.SaveData();
		}
		//Tutorial Page4
		if(UITutorial4.tutorial4View && !UserData.Shared.IsView( VIEW_TUTORIAL.Special_Block)) {
			UITutorial4 tu4 = UIResourceManager.Shared.CreateUITutorial4();
			tu4.SetTutorial4();
			UserData.Shared.ViewTutorial( VIEW_TUTORIAL.Special_Block);
			UITutorial4.tutorial4View = false;
			UserData.Shared.SaveData();
		}
		
		while (state == GAME_STATE.HeroTurn) {
			yield return null;
		}
		BattleManager.Shared.hero.mark.Off ();

		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_BlockAnimate(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		controller.inputManager.IsInputEnable = false;
		while (state == GAME_STATE.BlockAnimate) {
			// Input stays off while animating. NextTurn is called on every frame that the block
			// manager reports ready, until the state changes.
			if(controller.blockManager.IsBlockReady()) {
				controller.NextTurn();
			}
			yield return null;
		}
		controller.inputManager.IsInputEnable = true;

		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_EnemyTurn(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		BlockManager.Shared.target = BattleManager.Shared.hero;
		BlockManager.Shared.attacker = BattleManager.Shared.enemy;
		
		controller.inputManager.IsInputEnable = false;
		// The enemy AI coroutine runs to completion before polling starts, so input stays off for
		// its whole duration.
		yield return StartCoroutine(controller.EnemyAIController.Co_EnemyAI());
		
		while (state == GAME_STATE.EnemyTurn) {
			yield return null;
		}
		
		controller.inputManager.IsInputEnable = true;

		StateExit (temp);
		NextState ();
		
		yield return null;
	}

	IEnumerator Co_State_InUseSkill(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		while (state == GAME_STATE.InUseSkill) {
			yield return null;
		}

		StateExit (temp);
		NextState ();
	}
	
	IEnumerator Co_State_BlockProcess(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		while (state == GAME_STATE.BlockProcess) {
			// Each pass yields one frame and then runs a full block-processing coroutine. The
			// state is only rechecked after that coroutine finishes.
			yield return null;
			yield return StartCoroutine (BlockManager.Shared.Co_BlockProcess ());
		}

		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_AttackPhase(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		while (state == GAME_STATE.AttackPhase) {
			yield return StartCoroutine(BattleManager.Shared.AttackPhase());
			yield return null;
		}

		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_NextWave(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		controller.stageManager.NextWave ();

		BattleManager.Shared.hero.upperSideUnit.Walk ();

		// Blocks are made unselectable while the background scrolls to the next wave and restored
		// after the state changes; null entries are skipped.
		foreach (Block b in BlockManager.Shared.BlockList) {
			if(b == null) continue;
			b.IsSelectType = false;
		}
		while (state == GAME_STATE.NextWave) {
			// The background moves left at 450 units per second. When MoveBG returns false,
			// HeroTurn is requested and the VS effect plays.
			if( BGManager.Shared.MoveBG (-450 * Time.deltaTime) == false) {
				GameController.Shared.State = GAME_STATE.HeroTurn;
				if(BGManager.Shared != null)
					BGManager.Shared.EnemyVSEffect();
			}
			yield return null;
		}

		foreach (Block b in BlockManager.Shared.BlockList) {
			if(b == null) continue;
			b.IsSelectType = true;
		}

		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_NextStage(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		StageChange change = ResourceManager.Shared.CreateStageChange ();
		change.Init ();
		yield return StartCoroutine( change.Co_Animation());
				
		while (state == GAME_STATE.NextStage) {
			yield return null;
		}
		
		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_Tutorial(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		while (state == GAME_STATE.Tutorial) {
			yield return null;
		}
		
		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_MonsterDead(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		int up_hp_count = UserData.Shared.GetUpgradeCount(GlobalConstants.kUPGRADE_GET_MONSTER_HP);
		if(up_hp_count == 0) {
			// The heal is a percentage of max HP, rounded up. With no upgrade, max HP 130 and the
			// default 5: 130 * 0.05 = 6.5, which gives 7.
			int re_hp = Mathf.CeilToInt (BattleManager.Shared.hero.upperSideUnit.MaxHp * (GlobalConstants.kDEFAULT_RECOVERY_HP*0.01f));
			BattleManager.Shared.hero.Heal (re_hp);
		}else {
			UpgradeData data = GameData.Shared.GetData<UpgradeData>(GlobalConstants.kUPGRADE_GET_MONSTER_HP);	
			// The upgrade count indexes ValueList directly, so the list needs an entry at every
			// reachable count. Its value is a percentage, like the default.
			float ratio = data.ValueList[up_hp_count];
			int re_hp = Mathf.CeilToInt (BattleManager.Shared.hero.upperSideUnit.MaxHp * (ratio*0.01f));	
			BattleManager.Shared.hero.Heal (re_hp);
		}
		
		int up_coin_count = UserData.Shared.GetUpgradeCount(GlobalConstants.kUPGRADE_GET_MONSTER_COIN);
		if(up_coin_count == 0) {
			BattleManager.Shared.hero.EarnCoin(GlobalConstants.kDEFAULT_EARN_COIN);
		}else {
			UpgradeData data = GameData.Shared.GetData<UpgradeData>(GlobalConstants.kUPGRADE_GET_MONSTER_COIN);
			float coin = data.ValueList[up_coin_count];
			BattleManager.Shared.hero.EarnCoin((int)coin);
		}
		while (state == GAME_STATE.MonsterDead) {
			// Once the enemy is gone, this coroutine sets its own field: Ending after the last
			// wave of the last stage, otherwise Shop.
			if (BattleManager.Shared.enemy == null) {
				if(GameController.Shared.stageManager.IsEndStage &&
				   GameController.Shared.stageManager.IsEndWave) {
					state = GAME_STATE.Ending;
				}else {
					state = GAME_STATE.Shop;
				}
			
			}
			
			yield return null;
		}
		
		StateExit (temp);
		NextState ();	
		
		yield return null;
	}
	
	IEnumerator Co_State_MonsterFlee(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		while (state == GAME_STATE.MonsterFlee) {
			yield return StartCoroutine((BattleManager.Shared.enemy.upperSideUnit as MonsterUnit).Co_Flee());
			yield return null;
		}
		
		StateExit (temp);
		NextState ();
	}
	
	IEnumerator Co_State_Shop(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		UIShopManager shop = UIResourceManager.Shared.CreateUIShopManager ();
		shop.SetShop (BattleManager.Shared.hero.upperSideUnit);

		while (state == GAME_STATE.Shop) {
			yield return null;
		}
		
		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_Win(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
		// On the fade-finished callback, the ending object is destroyed and a fade-out starts. The
		// handlers are then replaced with OnFadeOutEnd, so this lambda does not run again, and the
		// win result screen is created.
		black.OnFinishAction += (b) => { 
			Destroy(GameEnding.Shared.gameObject);
			b.FadeOut ();
			
			b.OnFinishAction = null;
			b.OnFinishAction += b.OnFadeOutEnd;
			UIResultManager result = UIResourceManager.Shared.CreateUIResultManager();
			result.SetResult(RESULT_MODE.win);
		};
		
		while (state == GAME_STATE.Win) {
			yield return null;
		}
		
		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_Lose(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction += (b) => { 
			b.FadeOut ();
			
			b.OnFinishAction = null;
			b.OnFinishAction += b.OnFadeOutEnd;
			
			UIResultManager result = UIResourceManager.Shared.CreateUIResultManager();
			result.SetResult(RESULT_MODE.lose);
		};
		
		while (state == GAME_STATE.Lose) {
			yield return null;
		}

		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	
	IEnumerator Co_State_Ending(){
		GAME_STATE temp = state;
		StateEnter (temp);
		
		GameEnding ending = ResourceManager.Shared.CreateGameEnding();
		ending.Init();
		// The ending animation runs to completion before this loop starts polling.
		yield return StartCoroutine (ending.Co_Animation ());
		while (state == GAME_STATE.Ending) {
			yield return null;
		}
		
		StateExit (temp);
		NextState ();
		
		yield return null;
	}
	#endregion
}
