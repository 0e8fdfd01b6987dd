/*
 * Runs the end-of-round screen. SetResult must be called first. It reports the score, may ask once
 * for a review, records a new best, credits the round's gems, picks the win or lose look and
 * decides how a revive is paid for. It also stores the hero that Revive later changes. Each button
 * then goes through a black fade whose OnFinishAction handler does the work and removes itself:
 * Revive resumes the battle, Retry restarts the stage and the main button reloads the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using CatlikeCoding.TextBox;

public class UIResultManager : MonoBehaviour
{
    [SerializeField] tk2dSprite hero;
    [SerializeField] TextBox record;
    [SerializeField] tk2dSprite recordHero;
    [SerializeField] TextBox bestRecord;
    [SerializeField] TextBox txt_gem;

    [SerializeField] GameObject btn_revive;

    [SerializeField] GameObject txt_Win;
    [SerializeField] GameObject txt_lose;

    [SerializeField] GameObject effect_Win;
    [SerializeField] GameObject effect_lose;
    [SerializeField] GameObject dubbler_effect;

    [SerializeField] TweenScale newBestEffect;
    [SerializeField] ParticleSystem newBestEffect_particle;

    [SerializeField] GameObject img_revive;
    [SerializeField] GameObject img_revive2;
    [SerializeField] GameObject img_gem;
    [SerializeField] GameObject img_gem2;
    [SerializeField] TextBox revive_gem;
    [SerializeField] TextBox revive_gem2;
    [SerializeField] tk2dSprite hero2;

    private RESULT_MODE resultMode;
    /// <summary>
    /// This field is replaced in SetResult by the battle hero's upper-side unit, so Revive and the
    /// revive checks see the real hero only after SetResult has run.
    /// </summary>
    private HeroUnit currentHero = new HeroUnit();

    public void SetResult(RESULT_MODE mode)
    {
        LeaderboardManager.Shared.SetLeaderBoardScore((long)ScoreManager.Shared.Score);

        // The review prompt appears from the third play on, until ViewReview is set. The flag is
        // saved at once, so the prompt shows a single time whichever button the player presses.
        if (UserData.Shared.PlayCount >= 3 && UserData.Shared.ViewReview == false) {
            var popup = UIResourceManager.Shared.CreateUIPopupManager();
            popup.CreateUIPopup("TEXT_REVIEW", "TEXT_GO_WRITE_REVIEW", POPUP_TYPE.YESORNO);

            UserData.Shared.ViewReview = true;
            UserData.Shared.SaveData();

            popup.btn1OnClick += GoReview;
        }
   

        // BestScore is cast to int before the comparison. With a best of 120, a score of 150
        // records 150 and the current hero's id, while a score of 120 keeps the record and hides
        // the new-best effect.
        if ((int)UserData.Shared.BestScore < ScoreManager.Shared.Score) {
            UserData.Shared.BestScore = (int)ScoreManager.Shared.Score;
            UserData.Shared.BestScoreUnit = BattleManager.Shared.hero.Data.id;
            newBestEffect.gameObject.SetActive(true);
            newBestEffect.ResetToBeginning();
            newBestEffect.Play();
        }
        else {
            newBestEffect.gameObject.SetActive(false);
        }

        // The gems carried by the hero's upper-side unit are added to the wallet and saved here,
        // and Revive later subtracts the same expression.
        UserData.Shared.PrincessCoin += BattleManager.Shared.hero.upperSideUnit.Gem;
        UserData.Shared.SaveData();
       
        resultMode = mode;
        if (resultMode == RESULT_MODE.win) {

            SoundManager.Shared.PlaySFX (SoundConstants.kSFX_WIN);
            newBestEffect_particle.Play();
            txt_Win.SetActive(true);
            txt_lose.SetActive(false);

            effect_Win.SetActive(true);
            effect_lose.SetActive(false);
        }
        else {
            SoundManager.Shared.PlaySFX (SoundConstants.kSFX_LOSE);
            txt_Win.SetActive(false);
            txt_lose.SetActive(true);

            effect_Win.SetActive(false);
            effect_lose.SetActive(true);
        }

		// Music stops for the result screen. Revive and Retry turn it back on, and the main path
		// reloads the scene.
		SoundManager.Shared.SetBGM (false);

        //Set Result Hero
        var unitName = UserData.Shared.UnitID;
        // The large hero image follows the unit selected in UserData, which can differ from the
        // best-score hero shown by recordHero.
        var data = GameData.Shared.GetData<HeroData>(unitName);
        hero.SetSprite (data.spriteName);
        hero2.SetSprite (data.spriteName);

		// Set Result Record
        record.SetText(string.Format("<outline>{0:###########00}</>", ScoreManager.Shared.Score));
		record.RenderText();

        var bestUnitName = UserData.Shared.BestScoreUnit;
        var bestData = GameData.Shared.GetData<HeroData>(bestUnitName);
        recordHero.SetSprite (bestData.spriteName);
        // The pattern shows at least two digits, so 7 prints as 07 and 1234 prints as 1234. The
        // score and the gem count use the same pattern.
        bestRecord.SetText(string.Format("<outline>{0:###########00}</>", UserData.Shared.BestScore));
		bestRecord.RenderText();

        currentHero = BattleManager.Shared.hero.upperSideUnit as HeroUnit;

        // The revive button is hidden after a win or when canRevive is false, which Revive sets.
        if(currentHero.canRevive == false || resultMode == RESULT_MODE.win) {
            btn_revive.SetActive(false);
        } else {
            btn_revive.SetActive(true);

            // With no rewarded ad ready, the button shows the kREVIVE_GEM price instead of the ad
            // icon. btnReviveClicked repeats this ReadyToAd check to choose how to pay.
            if(!UnityAds.Shared.ReadyToAd){
                img_revive.SetActive(false);
                img_revive2.SetActive(false);

                img_gem.SetActive(true);
                img_gem2.SetActive(true);
                revive_gem.SetText(GlobalConstants.kREVIVE_GEM.ToString());
                revive_gem.RenderText();
                revive_gem2.SetText(GlobalConstants.kREVIVE_GEM.ToString());
                revive_gem2.RenderText();
            }
            else {
                img_revive.SetActive(true);
                img_revive2.SetActive(true);

                img_gem.SetActive(false);
                img_gem2.SetActive(false);
            }
        }

        if(UserData.Shared.PurchaseDouble) {
            dubbler_effect.SetActive(true);
        }
        else {
            dubbler_effect.SetActive(false);
        }

        txt_gem.SetText(string.Format("<outline>{0:###########00}</>", currentHero.Gem));
        txt_gem.RenderText();
    }

    public void btnMainClicked() {
        // The first time, the upgrade tutorial is shown and recorded as seen, and its delegate
        // calls this method again. That second call then repeats the check after ViewTutorial has
        // run.
        if(UserData.Shared.IsView(VIEW_TUTORIAL.Upgrade) == false) {
            var tutorial8 = UIResourceManager.Shared.CreateUITutorial8();
            UserData.Shared.ViewTutorial(VIEW_TUTORIAL.Upgrade);
            UserData.Shared.SaveData();

            tutorial8.tutorial8Delegate += btnMainClicked;
        } else {
            GoAnalytics();

            var black = UIResourceManager.Shared.CreateUIBlackInOut();
            black.OnFinishAction += GotoMain;
        }
    }

    public void btnRetryClicked() {

        // Analytics are sent before the block reset below, while the finished round's values are
        // still in place.
        GoAnalytics();

        var black = UIResourceManager.Shared.CreateUIBlackInOut();
        black.OnFinishAction += Retry;

        // The board is reset and the stage set to retry right away, while the fade is still
        // running. Retry then only closes this window, restarts the music and sets NextWave.
        BlockManager.Shared.Reset();
        BlockManager.Shared.SetHeroBlock();

        GameController.Shared.stageManager.SetRetry();
    }

    public void btnReviveClicked() {
        if(!UnityAds.Shared.ReadyToAd) {
            // When paying with gems, the price is deducted and saved before the fade ends, and
            // Revive then also subtracts the round's gems.
            if(UserData.Shared.PrincessCoin >= GlobalConstants.kREVIVE_GEM) {
                var black = UIResourceManager.Shared.CreateUIBlackInOut();
                black.OnFinishAction += Revive;
                UserData.Shared.PrincessCoin -= GlobalConstants.kREVIVE_GEM;
                UserData.Shared.SaveData();
            }
            else {
                var popup = UIResourceManager.Shared.CreateUIPopupManager();
                popup.CreateUIPopup("TEXT_MSG_WARNING", "TEXT_MSG_ENOUGH_GEM_GO_IAP", POPUP_TYPE.YESORNO);

                popup.btn1OnClick += GotoBlack;
            }
        }
        else {
            // The handler is added before the ad starts so that it is already in place when
            // OnFinished is raised.
            UnityAds.Shared.OnFinished += () => {
                var black = UIResourceManager.Shared.CreateUIBlackInOut();
                black.OnFinishAction += Revive;
            };

            UnityAds.Shared.ShowRewardedAd();
        }
    }

    public void Revive(UIBlackInOut black) {
        // Clearing canRevive makes SetResult hide the revive button for this hero the next time.
        currentHero.canRevive = false;
        UserData.Shared.PrincessCoin -= BattleManager.Shared.hero.upperSideUnit.Gem;
        UserData.Shared.SaveData();
		SoundManager.Shared.SetBGM (true);
        // Unity's Destroy takes effect at the end of the frame, so the lines that follow still
        // run.
        Destroy(gameObject);
        black.FadeOut();
        black.OnFinishAction -= Revive;

        UnityAnalysticManager.Shared.CustomEvent("Revive", new Dictionary<string, object> {
            {"Stage", GameController.Shared.stageManager.CurrentStage.id},
            {"Enemy", string.Format("{0}_LV{1}", BattleManager.Shared.enemy.Data.id, (BattleManager.Shared.enemy.upperSideUnit as MonsterUnit).Level)}
        });

        GameController.Shared.State = GAME_STATE.HeroTurn;
        BattleManager.Shared.hero.Heal((int)BattleManager.Shared.hero.upperSideUnit.MaxHp);
    }

    public void Retry(UIBlackInOut black) {
        Destroy(gameObject);
        black.FadeOut();
        black.OnFinishAction -= Retry;
		SoundManager.Shared.SetBGM (true);
        GameController.Shared.State = GAME_STATE.NextWave;
    }

    public void GotoMain(UIBlackInOut black) {
        black.FadeOut();
        black.OnFinishAction -= GotoMain;
        Application.LoadLevel (Application.loadedLevel);
    }

    public void GoAnalytics() {
        // Both events send Revive as the inverse of canRevive, so the value is true once Revive
        // has cleared the flag.
        if(resultMode == RESULT_MODE.win) {
            UnityAnalysticManager.Shared.CustomEvent("Win", new Dictionary<string, object> {
                { "Hero ID", BattleManager.Shared.hero.Data.id },
                { "Rough Score", string.Format("Score : {0}", ScoreManager.Shared.RoughScore) },
                {"Revive", !((BattleManager.Shared.hero.upperSideUnit as HeroUnit).canRevive)}
            });
        }
        else {
            UnityAnalysticManager.Shared.CustomEvent("Lose", new Dictionary<string, object> {
                { "Rough Score", string.Format("Score : {0}", ScoreManager.Shared.RoughScore) },
                { "Stage", GameController.Shared.stageManager.CurrentStage.id },
                { "Enemy", string.Format("{0}_LV{1}", BattleManager.Shared.enemy.Data.id, (BattleManager.Shared.enemy.upperSideUnit as MonsterUnit).Level) },
                {"Revive", !((BattleManager.Shared.hero.upperSideUnit as HeroUnit).canRevive)}
            });
        }

        // The shuffle and reset counts are sent as text such as "Use : 3", not as numbers.
        UnityAnalysticManager.Shared.CustomEvent("Shuffle per game", new Dictionary<string, object> {
            { "Use", string.Format("Use : {0}", InGameUIManager.Shared.shuffleCnt) }
        });

        UnityAnalysticManager.Shared.CustomEvent("Reset per game", new Dictionary<string, object> {
            { "Use", string.Format("Use : {0}", InGameUIManager.Shared.resetCnt) }
        });
    }

    public void GotoBlack() {
        var black = UIResourceManager.Shared.CreateUIBlackInOut();
        black.OnFinishAction += CreateIAP;
    }

    public void CreateIAP(UIBlackInOut black) {
        black.FadeOut();
        black.OnFinishAction -= CreateIAP;

        var iap = UIResourceManager.Shared.CreateUIIAPManager();
        iap.SetIAP(true);
    }

    public void GoReview() {
        Application.OpenURL("market://details?id=com.example.rescuetheprincess");
    }
}
