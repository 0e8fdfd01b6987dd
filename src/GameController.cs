/*
 * Match-wide singleton that wires the game's managers together. Awake registers the instance,
 * links the state machine on the same object, subscribes to state entry, loads and saves user
 * data, hides the win and lose objects and applies sound settings; Start then sets Ready. Side
 * records whose turn it is, and NextTurn maps it back to a state. CheckEndState turns a dead enemy
 * or hero into MonsterDead or Lose.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
  /// <summary>
  /// Set in Awake; null until then, and the last instance to wake replaces any earlier one.
  /// </summary>
  private static GameController _shared;

  private BlockManager block;
  private InputManager input;
  private GameStateMachine stateMachine;
  private SkillManager skill;
  private StageManager stage;
  private Side_State side;

  public EnemyAI enemyAI;
  public HeroPlayGuide heroGuide;

  [SerializeField]
  public GameObject winObj;
  [SerializeField]
  public GameObject loseObj;

  public static GameController Shared {
    get {
      return _shared;
    }
  }

  public BlockManager blockManager {
    get {
      if (block == null) {
        block = BlockManager.Shared;
      }
      return block;
    }
  }

  public InputManager inputManager {
    get {
      if (input == null) {
        input = InputManager.Shared;
      }
      return input;
    }
  }

  public GameStateMachine StateMachine {
    get {
      return stateMachine;
    }
  }

  /// <summary>
  /// Awake also creates skill, so this branch runs only when read before Awake.
  /// </summary>
  public SkillManager skillManager {
    get {
      if(skill == null) {
        skill = new SkillManager();
      }
      return skill;
    }
  }

  /// <summary>
  /// Created on first read; Awake does not create it.
  /// </summary>
  public StageManager stageManager {
    get {
      if(stage == null) {
        stage = new StageManager();
      }
      return stage;
    }
  }

  /// <summary>
  /// Forwards to the state machine, which is looked up in Awake; reading or setting State earlier
  /// throws.
  /// </summary>
  public GAME_STATE State {
    get {
      return stateMachine.State;
    }
    set {
      stateMachine.State = value;
    }
  }

  public Side_State Side {
    get {
      return side;
    }
    set {
      side = value;
    }
  }

  public EnemyAI EnemyAIController {
    get {
      return enemyAI;
    }
    set {
      enemyAI = value;
    }
  }

  public HeroPlayGuide HeroGuide {
    get {
      return heroGuide;
    }
    set {
      heroGuide = value;
    }
  }

  private void Awake() {
    _shared = this;
    Application.targetFrameRate = 60;

    stateMachine = GetComponent<GameStateMachine>();
    stateMachine.controller = this;
    // The event is static, so OnDestroy removes the handler; otherwise it would still be called
    // after this controller is destroyed.
    GameStateMachine.OnStateEnter += HandleOnStateEnter;

    skill = new SkillManager();

    // 데이터 만들기.
    if (GameData.Shared == null){}

    UserData.Shared.LoadData();
    UserData.Shared.SaveData();
    
    // Both objects must be assigned in the inspector.
    winObj.SetActive(false);
    loseObj.SetActive(false);

    SoundManager.Shared.SetBGM(UserData.Shared.BgmOn);
    SoundManager.Shared.SetSfx(UserData.Shared.SfxOn);

    UnityAds.Shared.Init();
  }

  private void OnDestroy() {
    GameStateMachine.OnStateEnter -= HandleOnStateEnter;
  }

  /// <summary>
  /// Other states leave Side unchanged.
  /// </summary>
  private void HandleOnStateEnter(GameController controller, GAME_STATE state) {
    if (state == GAME_STATE.HeroTurn) {
      Side = Side_State.HeroTurn;
    } else if (state == GAME_STATE.EnemyTurn) {
      Side = Side_State.EnemyTurn;
    }
  }

  private void Start() {
     input = InputManager.Shared;

    block = BlockManager.Shared;

    State = GAME_STATE.Ready;
  }

  public void NextTurn() {
    // Any Side other than HeroTurn selects EnemyTurn.
    if (side == Side_State.HeroTurn)
    {
      State = GAME_STATE.HeroTurn;
    }
    else
    {
      State = GAME_STATE.EnemyTurn;
    }
  }

  public void CheckEndState(GAME_STATE s) {
    if (s == GAME_STATE.NextStage || s == GAME_STATE.NextWave || s == GAME_STATE.Normal || s == GAME_STATE.Lose || s == GAME_STATE.Win || s == GAME_STATE.Shop || s == GAME_STATE.MonsterDead || s == GAME_STATE.Tutorial || s == GAME_STATE.Ending) {
      return;
    }

    // Enemy death is checked first, so if both are dead the state becomes MonsterDead.
    if (BattleManager.Shared.enemy != null && BattleManager.Shared.enemy.IsDead) {      
      BattleManager.Shared.enemy.Dead();

      // A unit that is not a MonsterUnit gives null here, and the next line throws.
      var defaultMonster = BattleManager.Shared.enemy.upperSideUnit as MonsterUnit;
      // One hit or fewer counts as a one-shot kill, adding the effect and passing the flag to
      // scoring.
      var isOneShotOneKill = (defaultMonster.DamagedCount <= 1);
      if (isOneShotOneKill) {
        BattleEffecter.New("Effect_OneShotOneKill", defaultMonster.transform, new Vector3(0.0f, 100.0f, -10.0f));
      }
      if(stageManager.IsEndWave) {
        ScoreManager.Shared.AddScore_KillBoss(defaultMonster, isOneShotOneKill);
      } else {
        ScoreManager.Shared.AddScore_KillMonster(defaultMonster, isOneShotOneKill);
      }
      State = GAME_STATE.MonsterDead;
    } else if (BattleManager.Shared.hero != null && BattleManager.Shared.hero.IsDead) {
       State = GAME_STATE.Lose;
    }
  }

  public void OnPause() {
    UIResourceManager.Shared.CreateUIPauseManager();
    Time.timeScale = 0f;
  }

  private void OnApplicationPause(bool pauseStatus){
    if (pauseStatus) {
      Vungle.onPause();
    } else {
      Vungle.onResume();
    }
  }
}
