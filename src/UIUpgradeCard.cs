/*
 * Shows one upgrade entry and buys its next step. SetUpgradeCard reads the saved step, works out a
 * price that doubles with each step, and fills the name, step, image, description and price
 * labels. OnBuyClick checks the coin balance, saves the new step and balance, redraws the card
 * through SetUpgradeCard and notifies the listener; without enough coins it opens a warning popup.
 */
using UnityEngine;
using CatlikeCoding.TextBox;

public class UIUpgradeCard : MonoBehaviour 
{
	[SerializeField] private TextBox 						txt_upgradeName;
	[SerializeField] private TextBox 						txt_upgradeStep;
	[SerializeField] private tk2dSprite 					img;
	[SerializeField] private TextBox 						txt_upgradeExplain;
	[SerializeField] private TextBox 						txt_upgradeGem;
	[SerializeField] private TextBox 						txt_upgradeGem2;
	[SerializeField] private GameObject 					btn;

	private UpgradeData 									curUpData;
	private int 											upgradeStep;
	private string 											upgradeExplain;
	private int 											upgradeGem;
	private float 											nextUpgradeValue;
	private float 											curUpgradeValue;

	public VoidDelegate 									upgradePuchaceDelegate;

	public void SetUpgradeCard(UpgradeData upgrade)
	{
		curUpData 										= upgrade;
		upgradeStep 									= UserData.Shared.GetUpgradeCount(curUpData.id);
		upgradeExplain 									= TextData.GetCurrentLocaleText(curUpData.Desc);
		// The price is Cost × 2^step, so Cost 10 at step 3 gives 80.
		upgradeGem 										= (int)(upgrade.Cost * Mathf.Pow(2, upgradeStep));

		txt_upgradeName.SetText(TextData.GetCurrentLocaleText(curUpData.Name));
		txt_upgradeName.RenderText();
		// ValueList holds one value per step, including step 0, so the top step is Count-1; five
		// values show as "2/4".
		txt_upgradeStep.SetText(upgradeStep + "/" + (upgrade.ValueList.Count-1));
		txt_upgradeStep.RenderText();
		img.SetSprite(curUpData.SpriteName);

		if( upgradeStep == upgrade.ValueList.Count-1 )
			btn.SetActive(false);

		// At the top step there is no next value, so the current value fills both slots.
		if( upgradeStep == upgrade.ValueList.Count-1 )
			nextUpgradeValue 							= upgrade.ValueList[upgradeStep];
		else
			nextUpgradeValue 							= upgrade.ValueList[upgradeStep+1];

		if( upgradeStep == 0 )
			curUpgradeValue 							= upgrade.ValueList[0];
		else
			curUpgradeValue 							= upgrade.ValueList[upgradeStep];

		// In descriptions with placeholders, {0} takes the next value and {1} the current value.
		if( upgradeExplain.Contains("{0}") )
			txt_upgradeExplain.SetText(string.Format(upgradeExplain, nextUpgradeValue, curUpgradeValue));
		else
			txt_upgradeExplain.SetText(upgradeExplain);

		txt_upgradeExplain.RenderText();
		txt_upgradeGem.SetText(upgradeGem.ToString());
		txt_upgradeGem.RenderText();
		txt_upgradeGem2.SetText(upgradeGem.ToString());
		txt_upgradeGem2.RenderText();
	}

	public void OnBuyClick()
	{
		// PrincessCoin is truncated to int before the comparison.
		if( upgradeGem <= (int)UserData.Shared.PrincessCoin )
		{
			SoundManager.Shared.PlaySFX(SoundConstants.kSFX_GAME_ITEM_BUY);

			// The new step and the reduced balance are both stored before a single SaveData call.
			upgradeStep 								+= 1;
	 		UserData.Shared.SetUpgradeCount(curUpData.id, upgradeStep);

			if( upgradeStep == curUpData.ValueList.Count )
				btn.SetActive(false);
			
			UserData.Shared.PrincessCoin 				-= upgradeGem;
			UserData.Shared.SaveData();

			// Redrawing reads the step back from UserData, so the price shown is for the next
			// step.
			SetUpgradeCard(curUpData);

			// UIUpgradeManager subscribes SetGem here to refresh its balance label.
			if( upgradePuchaceDelegate != null )
				upgradePuchaceDelegate();

			// The event is named after the upgrade id and records the new step.
			UnityAnalysticManager.Shared.CustomEvent(curUpData.id, 
			                                         new System.Collections.Generic.Dictionary<string, object> {{ "Upgrade_step", string.Format("Step : {0}", upgradeStep) }} );
		}	
		else
		{
			UIPopupManager ui_popup 					= UIResourceManager.Shared.CreateUIPopupManager();
			ui_popup.CreateUIPopup("TEXT_MSG_WARNING", "TEXT_MSG_ENOUGH_GEM", POPUP_TYPE.OK);
		}
	}
}
