/*
 * Runs the pause window. It copies the saved sound flags onto its toggles, and both exit buttons
 * save, destroy the window and set Time.timeScale back to 1. Quit also reloads the current scene.
 */
using UnityEngine;

// UI Object Pause Windows Manager
public class UIPauseManager : MonoBehaviour
{
	[SerializeField] private tk2dUIToggleButton sfxToggle;
	[SerializeField] private tk2dUIToggleButton bgmToggle;

	private void Awake()
	{
		sfxToggle.IsOn = UserData.Shared.SfxOn;
		bgmToggle.IsOn = UserData.Shared.BgmOn;
	}

	public void OnSFXBtnClick() {
		UserData.Shared.SfxOn = sfxToggle.IsOn;
		SoundManager.Shared.SetSfx(sfxToggle.IsOn);
	}

	public void OnMusicBtnClick() {
		UserData.Shared.BgmOn = bgmToggle.IsOn;
		SoundManager.Shared.SetBGM(bgmToggle.IsOn);
	}

	public void OnResumeClick()
	{
        Exit();
        Time.timeScale = 1f;
	}

	public void OnQuitClick()
	{
        Exit();
        // Reloading the scene at the loaded index discards all of its current state.
        Application.LoadLevel(Application.loadedLevel);
        Time.timeScale = 1f;
	}

    public void Exit() {
        UserData.Shared.SaveData();
        Destroy(gameObject);
    }
}
