/*
 * Drives the title screen: it animates the chosen hero walking over a scrolling background and
 * routes each menu button through a fade that then opens the matching screen. Start switches the
 * game to its next wave, destroys the menu and initializes the in-game UI.
 */
using UnityEngine;

public class UIMainManager : MonoBehaviour
{
	[SerializeField] private BGMoverContainer bg;
	[SerializeField] private tk2dSpriteAnimator hero;

	public void SetMainCharacter()
	{
		string id = UserData.Shared.UnitID;

		HeroData data = GameData.Shared.GetData<HeroData>(id);
		// The animation clip name is the hero sprite name plus "_Walk".
		hero.Play(data.spriteName + "_Walk");
	}

	void Update()
	{
		// Moves 450 units per second to the left, independent of frame rate.
		bg.Move(-450 * Time.deltaTime);
	}

	public void OnStartClick()
	{
		GameController.Shared.State = GAME_STATE.NextWave;

		BlockManager.Shared.SetHeroBlock();

		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_START);

		UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction += DestroyMain;

		// The play count is saved when start is pressed, before the fade ends.
		UserData.Shared.PlayCount++;
		UserData.Shared.SaveData();
	}

	private void OnConnectionResultReceived(GooglePlayConnectionResult result) 
	{
		// Detaches itself so it handles a single result.
		GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResultReceived;
		if (result.IsSuccess)
		{
			Debug.Log("Connected!");
		} 
		else 
		{
			Debug.Log("Conection failed with code: " + result.code);
		}
	}

	public void OnGameCenterClick()
	{
		LeaderboardManager.Shared.GetLeaderBoard();
	}

	public void OnCartClick()
	{
		UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction += CreateUIIAP;
	}

	public void OnUpgradeClick()
	{
		UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction += CreateUIUpgrade;
	}

	public void OnCharacterChangeClick()
	{
		UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction += CreateUICharacterChange;
	}

	public void OnOptionClick()
	{
		UIResourceManager.Shared.CreateUIOptionManager();
	}

	public void DestroyMain(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= DestroyMain;
		Destroy(gameObject);
		InGameUIManager.Shared.InGameUIInit();
	}

	public void CreateUICharacterChange(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= CreateUICharacterChange;
		UICharacterChangeManager characterChange = UIResourceManager.Shared.CreateUICharacterChangeManager();
		characterChange.SetCharacterChange();
		// SetMainCharacter runs when the picker closes, so the walking sprite shows the newly
		// chosen hero.
		characterChange.OnEnd = SetMainCharacter;
	}

	public void CreateUIUpgrade(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= CreateUIUpgrade;
		UIUpgradeManager upgrade = UIResourceManager.Shared.CreateUIUpgradeManager();
		upgrade.SetUpgrade();
	}

	public void CreateUIIAP(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= CreateUIIAP;
		UIIAPManager iap = UIResourceManager.Shared.CreateUIIAPManager();
		// Passing false puts non-gem items ahead of gem packs.
		iap.SetIAP(false);
	}
}
