/*
 * Runs the versus screen that shows the hero and enemy boards before a fight. Init fills both
 * boards from the battle manager. Animate alternates between showing the screen (board tweens
 * forward plus VS scale tweens) and hiding it (board tweens reversed plus VS alpha tweens).
 * VSEffectAnimate shows the screen and, when the first board tween finishes, waits a second and
 * hides it. Once the screen is hidden, OnFinishAnimate destroys it and starts any unseen
 * tutorials, including the skill tutorial flagged by the shop.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 유닛 정보를 가지는 UI를 관리하는 클래스이다.
/// </summary>
public class UIStatusManager : MonoBehaviour
{
    [SerializeField]
    private List<UITweener> statusBoardList;

    [SerializeField]
    private List<TweenScale> vsList;

    [SerializeField]
    private List<TweenAlpha> vsAlphaList;

    [SerializeField]
    protected UIStatusBoard heroBoard;
    [SerializeField]
    protected UIStatusBoard enemyBoard;

    [SerializeField]
    private GameObject effectSpecialMonster;

    private bool isAppear;

    private EventDelegate onVSEffect;

    public void Awake()
    {
        // The callback is bound by method name, so renaming VSEffectFinished breaks it.
        onVSEffect = new EventDelegate(GetComponent<UIStatusManager>(), "VSEffectFinished");
    }


    public void Init()
    {
        heroBoard.SetStatusBoard(BattleManager.Shared.hero.upperSideUnit);
        enemyBoard.SetStatusBoard(BattleManager.Shared.enemy.upperSideUnit);


        // The special monster effect and its sound play only when the enemy AI has isSpecialFlee
        // set.
        if (GameController.Shared.enemyAI.isSpecialFlee == true)
        {
            effectSpecialMonster.SetActive(true);
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MIMIC_APPEAR);
        }
        else
        {
            effectSpecialMonster.SetActive(false);
        }


    }

    public void Animate()
    {
        foreach (UITweener tween in statusBoardList)
        {
            if (!isAppear)
            {
                tween.Play();
            }
            else
            {
                tween.PlayReverse();
            }
        }

        //VS 효과 애니메이션은 처음과 마지막에만 사용한다.
        if (!isAppear)
        {
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_VS_STATUS);
            foreach (UITweener tween in vsList)
            {
                tween.Play();
            }
        }
        else
        {
            foreach (UITweener tween in vsAlphaList)
            {
                tween.Play();
            }
        }

        // Flipped after the tweens start, so the checks above see the state from before this call.
        isAppear = !isAppear;
    }

    public void OnFinishAnimate()
    {
        if (isAppear)
        {
            return;
        }

        // Unity destroys the object at the end of the frame, so the tutorial code below still
        // runs.
        Destroy(this.gameObject);


        if (!UserData.Shared.IsView(VIEW_TUTORIAL.How_To_Play))
        {
            UITutorial1 tutorial1 = UIResourceManager.Shared.CreateUITutorial1();
            tutorial1.SetTutorial1();
            if (!UserData.Shared.IsView(VIEW_TUTORIAL.Block_Type))
            {
                // Tutorial 2 is queued to open when tutorial 1 closes, and CreateTutorial2 queues
                // tutorial 5 the same way. Each is marked seen as it is created.
                tutorial1.tutorial1Delegate += CreateTutorial2;
            }
        
            UserData.Shared.ViewTutorial(VIEW_TUTORIAL.How_To_Play);
            UserData.Shared.SaveData();
        }

        if(UITutorial6.tutorial6View && !UserData.Shared.IsView(VIEW_TUTORIAL.How_To_Use_Skill))
        {
            UITutorial6 tutorial6 = UIResourceManager.Shared.CreateUITutorial6();
            tutorial6.SetTutorial6();
            UserData.Shared.ViewTutorial(VIEW_TUTORIAL.How_To_Use_Skill);
            UITutorial6.tutorial6View = false;
            UserData.Shared.SaveData();
        }

    }

    public void VSEffectAnimate()
    {
        Animate();
        // The hook goes on the first board tween only. VSEffectFinished removes it so later
        // animations do not repeat the hide.
        statusBoardList[0].AddOnFinished(onVSEffect);
    }

    public void VSEffectFinished()
    {
        if (isAppear)
        {
            Invoke("EffectFinished", 1f);
        }
        statusBoardList[0].RemoveOnFinished(onVSEffect);
    }

    private void EffectFinished()
    {
        if (!isAppear)
        {
            // Checked again because the screen may have been hidden during the one-second wait.
            return;
        }

        Animate();
    }




    private void CreateTutorial2()   
    {
        UITutorial2 tutorial2 = UIResourceManager.Shared.CreateUITutorial2();
        if (!UserData.Shared.IsView(VIEW_TUTORIAL.Monster_CoinPower))
        {
            tutorial2.tutorial2Delegate += CreateTutorial5;
        }
        UserData.Shared.ViewTutorial(VIEW_TUTORIAL.Block_Type);
        UserData.Shared.SaveData();
    }

    private void CreateTutorial5() //튜토리얼 2 팝업 Destroy시에 발동
    {
        UITutorial5 tutorial5 = UIResourceManager.Shared.CreateUITutorial5();
        tutorial5.SetTutorial5();
        UserData.Shared.ViewTutorial(VIEW_TUTORIAL.Monster_CoinPower);
        UserData.Shared.SaveData();
    }



}
