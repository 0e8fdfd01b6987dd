/*
 * Builds the vertical shop list. SetIAP must run first: it fills scrollArea with one card per
 * non-hero IAP entry and shows the coin count. Gem cards report purchases back through SetGem, and
 * leaving fades out and destroys the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using CatlikeCoding.TextBox;

public class UIIAPManager : MonoBehaviour
{
	[SerializeField] private Transform scrollArea;
	[SerializeField] private Collider bgCollider;
	[SerializeField] private tk2dUIScrollableArea scrollArea2;
	[SerializeField] private TextBox txt_gem;
	[SerializeField] private GameObject scrollbar;

	private float maxLength;
	private bool touchOK = false;

	public VoidDelegate backClickDelegate;

	/// <summary>
	/// When false, non-gem items are moved ahead of gem items.
	/// </summary>
	public bool isclickMoreGem = false;

	public void SetIAP(bool clickMoreGem)
	{
		isclickMoreGem = clickMoreGem;
		SetScrollableArea();
		SetGem();
		// Pins the scrollbar 18 units left of the right screen anchor.
		scrollbar.transform.localPosition = new Vector3(CameraTouchHelper.Shared.rightAnchor.transform.position.x - 18f, scrollbar.transform.localPosition.y, scrollbar.transform.localPosition.z);
	}

	public void SetScrollableArea()
	{
		float yPos = 0;
		float yDelta = 316;

		List<IAPData> iapList = new OrderedList<IAPData>();
		List<IAPData> list = GameData.Shared.GetDataArray<IAPData>();

		foreach(IAPData data in list)
		{
			if (data.Type == IAP_TARGET_TYPE.HERO)
			{
				continue;
			}
			else if (!isclickMoreGem && data.Type != IAP_TARGET_TYPE.GEM)
			{
				// Inserting at 0 puts these items first, in reverse data order.
				iapList.Insert(0, data);
				continue;
			}
			iapList.Add(data);
		}

		foreach(IAPData data in iapList)
		{
			if (data.Type == IAP_TARGET_TYPE.HERO)
			{
				continue;
			}

			UIIAPCard card = UIResourceManager.Shared.CreateUIIAPCard();
			card.SetIAPCard(data);
			card.transform.parent = scrollArea;
			card.transform.localPosition = new Vector3(0, yPos, -10);
			// Cards go downward, 316 units apart.
			yPos -= yDelta;
			if (data.Type == IAP_TARGET_TYPE.GEM)
			{
				card.shopPuchaceDelegate += SetGem;
			}
		}

		// With 5 cards yPos ends at -1580; adding 850 gives -730, so ContentLength is 730.
		yPos += 850;

		scrollArea2.ContentLength = -(yPos);

		maxLength = yPos;
	}

	public void OnBackClick()
	{
		UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction += DestroyIAP;

		// The callback runs when the fade starts, not after it finishes.
		if (backClickDelegate != null)
		{
			backClickDelegate();
		}
	}

	public void DestroyIAP(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= DestroyIAP;
		Destroy(gameObject);
	}

	public void SetGem()
	{
		txt_gem.SetText(UserData.Shared.PrincessCoin.ToString());
		txt_gem.RenderText();
	}
	public void OnMoreClick()
	{
		
	}
}
