/*
 * Runs the options window. On wake it copies the saved sound and music flags onto the two toggles.
 * Each toggle handler writes the toggle's state into UserData and applies it to SoundManager at
 * once, but nothing is written to storage until the back button. The language button opens a black
 * fade whose finish event builds the language window. The tutorial button starts a chain in which
 * each new tutorial window has the next window's creator added to its delegate, in the order 1, 2,
 * 5, 3, 4, 7, 6, 8.
 */
using UnityEngine;

// UI Object Option Windows Manager
public class UIOptionManager : MonoBehaviour
{
    [SerializeField] private tk2dUIToggleButton sfxToggle;
    [SerializeField] private tk2dUIToggleButton bgmToggle;
    [SerializeField] private GameObject btn_restore;

    private void Awake()
    {
        sfxToggle.IsOn = UserData.Shared.SfxOn;
        bgmToggle.IsOn = UserData.Shared.BgmOn;

        // The restore-purchase button is hidden every time the window opens, and nothing in this
        // class shows it again.
        btn_restore.SetActive(false);
    }

    public void OnSFXBtnClick() {
        UserData.Shared.SfxOn = sfxToggle.IsOn;
        SoundManager.Shared.SetSfx(sfxToggle.IsOn);
    }

    public void OnMusicBtnClick() {
        UserData.Shared.BgmOn = bgmToggle.IsOn;
		SoundManager.Shared.SetBGM(bgmToggle.IsOn);
    }

    public void OnReviewClick() {
        Application.OpenURL("market://details?id=com.example.rescuetheprincess");
    }

    public void OnBackClick()
    {
        // Toggle changes reach storage only through this SaveData call.
        UserData.Shared.SaveData();
        Destroy(gameObject);
    }

    public void OnLanguageClick() {
        var black = UIResourceManager.Shared.CreateUIBlackInOut();
        black.OnFinishAction += CreateLanguage;
    }

    public void OnRestorePurchase() {
        IAPManager.Shared.Restore();
    }

    public void CreateLanguage(UIBlackInOut black) {
        black.FadeOut();
        // Removing the handler stops a later finish event on the same fade from building a second
        // language window.
        black.OnFinishAction -= CreateLanguage;

        UIResourceManager.Shared.CreateUILanguage();
    }

    public void OnTutorialViewBtnClick() {
        var tutorial1 = UIResourceManager.Shared.CreateUITutorial1();
        tutorial1.SetTutorial1();
        tutorial1.tutorial1Delegate += CreateTutorial2;
    }

    private void CreateTutorial2() {
        var tutorial2 = UIResourceManager.Shared.CreateUITutorial2();
        tutorial2.tutorial2Delegate += CreateTutorial5;
    }

    private void CreateTutorial5() {
        var tutorial5 = UIResourceManager.Shared.CreateUITutorial5();
        tutorial5.SetTutorial5();
        tutorial5.tutorial5Delegate += CreateTutorial3;
    }

    public void CreateTutorial3() {
        var tutorial3 = UIResourceManager.Shared.CreateUITutorial3();
        tutorial3.SetTutorial3();
        tutorial3.tutorial3Delegate += CreateTutorial4;
    }

    public void CreateTutorial4() {
        var tutorial4 = UIResourceManager.Shared.CreateUITutorial4();
        tutorial4.SetTutorial4();
        tutorial4.tutorial4Delegate += CreateTutorial7;
    }

    public void CreateTutorial7() {
        var tutorial7 = UIResourceManager.Shared.CreateUITutorial7();
        tutorial7.tutorial7Delegate += CreateTutorial6;
    }

    public void CreateTutorial6() {
        var tutorial6 = UIResourceManager.Shared.CreateUITutorial6();
        tutorial6.SetTutorial6();
        tutorial6.tutorial6Delegate += CreateTutorial8;
    }

    public void CreateTutorial8() {
        // This is the last step of the chain, because nothing is subscribed to the eighth window.
        UIResourceManager.Shared.CreateUITutorial8();
    }
}
