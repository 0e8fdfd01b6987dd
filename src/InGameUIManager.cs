/*
 * Drives the in-game HUD as a scene-wide singleton, set in Awake and reached through Shared.
 * ConnectHero stores a BaseUnit, subscribes to its coin and skill change events, and redraws both
 * at once. The skill buttons toggle the shared GameController state between HeroTurn and
 * InGameUIManager's skill-ready display. SetShuffleBtn loads the shuffle allowance from upgrade
 * data, and OnShuffleClick spends it one at a time, keeping the two counter labels in step.
 */
using UnityEngine;

public class InGameUIManager : MonoBehaviour{

	private static InGameUIManager _shared;
	public static InGameUIManager Shared { get { return _shared; } }
	
    [SerializeField]
	private CatlikeCoding.TextBox.TextBox stageText;

    [SerializeField]
	private CatlikeCoding.TextBox.TextBox coinText;

	[SerializeField]
	private CatlikeCoding.TextBox.TextBox countLimitText;

    [SerializeField]
    private tk2dSprite skillIcon;

  	[SerializeField]
    private GameObject skillReadyObj;

    [SerializeField]
    private tk2dSprite skillIcon2;
    
    [SerializeField]
    private GameObject skillReadyObj2;

    [SerializeField]
    private GameObject shuffleBtn;

    [SerializeField]
    private CatlikeCoding.TextBox.TextBox txt_shuffle;

    [SerializeField]
    private CatlikeCoding.TextBox.TextBox txt_shuffle2;

    private BaseUnit unit;

    private int shuffleUpgradeValue;

    public int shuffleCnt;
    public int resetCnt;

    void Awake()
    {
		// Shared is overwritten on every Awake, so the most recently awakened instance wins.
		_shared = this;

		stageText.SetText(string.Format("<outline>{0:00}</>",0));
		stageText.RenderText();
	}

    public void InGameUIInit()
    {
        SetShuffleBtn();
    }

    public void SetShuffleBtn()
    {
        shuffleBtn.SetActive(true);

        // cnt is the number of shuffle upgrades bought; when nonzero it also indexes into the
        // upgrade's ValueList.
        int cnt = UserData.Shared.GetUpgradeCount("UPGRADE_SHUFFLE");       //클릭한 개수

        if(cnt == 0)
        {
            shuffleUpgradeValue = GlobalConstants.kDEFAULT_SHUFFLE_CNT;    // 업그레이드 안돔 디폴트
        }
        else
        {
            System.Collections.Generic.List<UpgradeData> list = GameData.Shared.GetDataArray<UpgradeData>();

            // If no entry has this id, shuffleUpgradeValue keeps whatever value it held before.
            foreach(UpgradeData data in list)
            {                                  
                if(data.id == "UPGRADE_SHUFFLE")//SHUFFLE id = UPGRADE_SHUFFLE
                {
                    shuffleUpgradeValue = (int)data.ValueList[cnt];
                }
            }
        }
        
        txt_shuffle.SetText(shuffleUpgradeValue.ToString());
        txt_shuffle.RenderText();

        txt_shuffle2.SetText(shuffleUpgradeValue.ToString());
        txt_shuffle2.RenderText();
    }


    public void ChangeScore( float score )
    {
		// The format always shows at least two digits and rounds to a whole number, so 7 becomes
		// "07", 7.6 becomes "08" and 1234 stays "1234".
		stageText.SetText( string.Format("<outline>{0:###########00}</>",score));
        stageText.RenderText();
    }


	public void ConnectHero(BaseUnit unit)
	{
		this.unit = unit;

        // The second skill slot's parent is shown only once the skill-slot upgrade has been bought
        // at least once.
        if(UserData.Shared.GetUpgradeCount(GlobalConstants.kUPGRADE_SKILL_SLOT) == 0)
        {
           skillIcon2.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            skillIcon2.transform.parent.gameObject.SetActive(true);
        }

        unit.OnChangeCoin += Refresh_Coin;
        unit.OnChangeSkill += Refresh_SkillSlot;
        Refresh();
	}

	/// <summary>
	/// Uses the unit stored by ConnectHero, so it must follow a ConnectHero call.
	/// </summary>
	public void DisConnectHero()
	{
        unit.OnChangeCoin -= Refresh_Coin;
        unit.OnChangeSkill -= Refresh_SkillSlot;
	}


	private void Refresh()
	{
		Refresh_Coin();
        Refresh_SkillSlot();
	}

	public void Refresh_Coin()
	{
		if(unit == null) return;
        // The format gives thousands separators with at least one digit: 1234567 becomes
        // "1,234,567" and 0 becomes "0".
        coinText.SetText( string.Format("{0:###,###,##0}",unit.TotalCoin) );
        coinText.RenderText();
	}

	public void Refrash_CountLimit(int count)
	{
		countLimitText.SetText ("<outline><Damage>" + count.ToString () + "turns</></>");
        countLimitText.RenderText();
	}

    public void Refresh_SkillSlot()
    {
        if(unit == null) return;

        if(unit.OwnSkill != null)
        {   
            skillIcon.gameObject.SetActive(true);
            skillIcon.SetSprite(unit.OwnSkill.SpriteName);
        }
        else
        {
            skillIcon.gameObject.SetActive(false);
        }

        if(unit.OwnSkill_Upgrade != null)
        {   
            skillIcon2.gameObject.SetActive(true);
            skillIcon2.SetSprite(unit.OwnSkill_Upgrade.SpriteName);
        }
        else
        {
            skillIcon2.gameObject.SetActive(false);
        }
    }

	public void SetGameType(GAME_TYPE type)
	{
		if(type == GAME_TYPE.CountLimit)
		{
			countLimitText.gameObject.SetActive (true);
		}
		else
		{
			countLimitText.gameObject.SetActive (false);
		}
	}

    public void UseSkill()
    {
        // This parses as (State == HeroTurn) == false, so the branch runs whenever it is not the
        // hero's turn. Pressing the button while a skill is readied cancels it and hands the turn
        // back, acting as a toggle.
        if(GameController.Shared.State == GAME_STATE.HeroTurn == false)
        {
            if(GameController.Shared.State == GAME_STATE.InUseSkill)
            {
                UnReadySkill();
                GameController.Shared.State = GAME_STATE.HeroTurn;
            }

            return;
        }

        
        // The ready marker moves to the first slot only if ReadySkill accepts the request.
        if(BattleManager.Shared.hero.upperSideUnit.ReadySkill(false))
        {
            skillReadyObj2.SetActive(false);
            skillReadyObj.SetActive(true);
        }
    }

    public void UseSkill_Upgrade()
    {
        if(GameController.Shared.State == GAME_STATE.HeroTurn == false)
        {
            if(GameController.Shared.State == GAME_STATE.InUseSkill)
            {
                UnReadySkill();
                GameController.Shared.State = GAME_STATE.HeroTurn;
            }
            
            return;
        }
        
        if( BattleManager.Shared.hero.upperSideUnit.ReadySkill(true))
        {
            skillReadyObj.SetActive(false);
            skillReadyObj2.SetActive(true);
        }
    }

    public void UnReadySkill()
    {
        BattleManager.Shared.hero.upperSideUnit.UnReadySkill();
        skillReadyObj.SetActive(false);
        skillReadyObj2.SetActive(false);
    }

    public void OnShuffleClick()
    {
        // The sound plays on any hero-turn click, even when no shuffles remain, and shuffleCnt
        // still counts that click.
        if(GameController.Shared.State == GAME_STATE.HeroTurn)
        {
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_BTN_SUFFLE);

            if(shuffleUpgradeValue > 0)
            {
                GameController.Shared.blockManager.BlockList.Shuffle();

                shuffleUpgradeValue--;

                txt_shuffle.SetText(shuffleUpgradeValue.ToString());
                txt_shuffle.RenderText();

                txt_shuffle2.SetText(shuffleUpgradeValue.ToString());
                txt_shuffle2.RenderText();

                // At zero the button is hidden until SetShuffleBtn activates it again.
                if(shuffleUpgradeValue <= 0)
                {
                    shuffleBtn.SetActive(false);
                }
            }

            shuffleCnt++;
        }
    }
}
