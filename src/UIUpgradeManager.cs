/*
 * Builds the upgrade screen. SetUpgrade places the scrollbar near the right screen anchor, stacks
 * one card per UpgradeData in the scroll area, and shows the coin balance. Each card's purchase
 * callback and the IAP screen's back callback refresh that balance label. Back and More clicks
 * start a fade whose finish handler unsubscribes itself, then either destroys this screen or opens
 * the IAP screen.
 */
using UnityEngine;
using CatlikeCoding.TextBox;
using System.Collections.Generic;

public class UIUpgradeManager : MonoBehaviour 
{
	[SerializeField] private Transform					scrollArea;
	[SerializeField] private Collider					bgCollider;
	[SerializeField] private tk2dUIScrollableArea		scrollArea2;
	[SerializeField] public TextBox 					txt_gem;
	[SerializeField] private GameObject					scrollbar;

	private float 										maxLength;
	private bool 										touchOK;

	public void SetUpgrade()
	{
		// The scrollbar's x comes from the right anchor's world x minus 18; its local y and z stay
		// unchanged.
		scrollbar.transform.localPosition 				= new Vector3(CameraTouchHelper.Shared.rightAnchor.transform.position.x-18f, scrollbar.transform.localPosition.y, scrollbar.transform.localPosition.z);
		
		SetScrollableArea();
		SetGem();
	}

	public void SetScrollableArea()
	{
		float                                            added_value        = 0.0f;
		float                                            offset_add_value   = 316.0f;
		
		List<UpgradeData>								dataArray 			= GameData.Shared.GetDataArray<UpgradeData>();
		
		foreach (UpgradeData data in dataArray) 
		{
			UIUpgradeCard ui_card   				     = UIResourceManager.Shared.CreateUIUpgradeCard();
			
			ui_card.SetUpgradeCard(data);
			ui_card.transform.parent 			 = scrollArea;
			ui_card.transform.localPosition 	 = new Vector3(0, added_value, -10);
			
			// Each card sits 316 units below the previous one, starting at y = 0.
			added_value += -offset_add_value;

			ui_card.upgradePuchaceDelegate 		+= SetGem;
		}
		
		// With four cards added_value is -1264, and adding 850 gives -414, so ContentLength is 414
		// while maxLength keeps -414.
		added_value						 		+= 850.0f;		
		scrollArea2.ContentLength 				 = -added_value;
		maxLength 								 = added_value;
	}

	public void OnBackClick()
	{
		UIBlackInOut black 		= UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction 	+= DestroyUpgrade;
	}

	public void DestroyUpgrade(UIBlackInOut black)
	{
		black.FadeOut();
		// The handler removes itself so later finish events from the fade do not call it again.
		black.OnFinishAction 	-= DestroyUpgrade;
		Destroy(gameObject);
	}

	public void SetGem()
	{
		txt_gem.SetText(UserData.Shared.PrincessCoin.ToString());
		txt_gem.RenderText();
	}

	public void OnMoreClick()
	{
		UIBlackInOut black 		= UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction 	+= CreateIAP;
	}

	public void CreateIAP(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction 	-= CreateIAP;

		UIIAPManager iap_manager		= UIResourceManager.Shared.CreateUIIAPManager();
		iap_manager.SetIAP(true);
		iap_manager.backClickDelegate	+= SetGem;
	}
}
