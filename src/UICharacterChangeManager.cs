/*
 * Builds a horizontally scrolling hero picker in which heroes sit 140 units apart under
 * scrollArea, so the selected index is always |scrollArea.localPosition.x| / 140.
 * SetCharacterChange must be called first: it fills heroUnitList and maxLength, then scrolls to
 * the saved hero. Drags, arrow clicks and snaps move scrollArea and then call
 * CharacterStatusChange, which reads the index, updates the status board and sets the action label
 * to SELECT, a price or the princess hint. A black sprite color is the lock flag read throughout.
 * Buying, random unlock and selecting each save UserData, and leaving goes through a fade that
 * destroys the screen and fires OnEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using CatlikeCoding.TextBox;
using CodeStage.AntiCheat.ObscuredTypes;

public class UICharacterChangeManager : MonoBehaviour
{
	[SerializeField] private TextBox txt_gem;
	[SerializeField] private UIStatusBoard statusBoard;
	[SerializeField] private Transform scrollArea;
	[SerializeField] private Collider bgCollider;
	[SerializeField] private TextBox txt_select;
	[SerializeField] private TextBox txt_select2;
	[SerializeField] private GameObject btn_random;
	[SerializeField] private TextBox txt_randomCoin;
	[SerializeField] private TextBox txt_randomCoin2;

	/// <summary>
	/// Heroes in data order; list position i matches a scroll x of -140 * i.
	/// </summary>
	private List<HeroUnit> heroUnitList = new List<HeroUnit>();
	
	private HeroUnit selectedUnit;
	/// <summary>
	/// Rightmost drag limit as a positive distance, set by SetScrollableArea.
	/// </summary>
	private float maxLength;
	/// <summary>
	/// Set when a touch begins; only drags that started on bgCollider move or snap the list.
	/// </summary>
	private bool touchOK = false;
	/// <summary>
	/// Picked by OnRandomClick and read later by CreateUIRandom once the fade finishes.
	/// </summary>
	private int randomIndex;
	/// <summary>
	/// Price data of the last locked hero shown; OnSelectClick buys with it, so
	/// CharacterStatusChange must have run for the current hero.
	/// </summary>
	private IAPData iapData;

	public VoidDelegate OnEnd;

	/// <summary>
	/// Touch handlers are attached only while enabled; OnDisable removes the same three, so a
	/// disabled or destroyed screen receives no touch events.
	/// </summary>
	void OnEnable()
	{
		CameraTouchHelper.OnTouchBegan += TouchBegan;
		CameraTouchHelper.OnTouchMoved += TouchMove;
		CameraTouchHelper.OnTouchEnded += TouchEnded;
	}
	
	void OnDisable()
	{
		CameraTouchHelper.OnTouchBegan -= TouchBegan;
		CameraTouchHelper.OnTouchMoved -= TouchMove;
		CameraTouchHelper.OnTouchEnded -= TouchEnded;
	}

	public void SetCharacterChange()
	{
		SetGem();
		SetScrollableArea();
		CurrentCharacterSelect();
		txt_randomCoin.SetText(GlobalConstants.kCHARACTER_RANDOM_GEM.ToString());
		txt_randomCoin.RenderText();
		txt_randomCoin2.SetText(GlobalConstants.kCHARACTER_RANDOM_GEM.ToString());
		txt_randomCoin2.RenderText();

		// The princess is left out of the count, matching the list size minus one below, so random
		// unlock hides once every other hero is owned; it also hides after two random unlocks or
		// after the all-characters purchase.
		int unlocks = UserData.Shared.OwnUnitIDList.Count;

		if (UserData.Shared.OwnUnitIDList.Contains("HERO_PRINCESS"))
		{
			unlocks--;
		}

		if ((heroUnitList.Count - 1) == unlocks || UserData.Shared.RandomCharacterCount >= 2 || UserData.Shared.PurchaseAllCharacter)
		{
			btn_random.SetActive(false);
		}
	}

	private void TouchBegan(TouchFinger finger)
	{
		touchOK = Util.IsRayHit(bgCollider, finger.touch.position);
	}

	public void TouchMove(TouchFinger finger)
	{
		if (touchOK == false)
		{
			return;
		}

		// Only x follows the finger; y and z stay fixed.
		scrollArea.Translate(new Vector3(finger.WorldDelta.x, 0, 0));
	}

	private void TouchEnded(TouchFinger finger, bool is_tap)
	{
		if (touchOK == false)
		{
			return;
		}

		// Clamp to the range [-maxLength, 0] before snapping.
		if (scrollArea.localPosition.x > 0)
		{
			scrollArea.localPosition = Vector3.zero;
		}

		if (scrollArea.localPosition.x < -maxLength)
		{
			scrollArea.localPosition = new Vector3(-maxLength, 0, 0);
		}

		// Snaps to the nearest 140 step: a remainder up to 70 rounds down, anything more rounds
		// up. For example x = -200 gives 200 % 140 = 60, so target 1 and x = -140, while x = -230
		// gives 90 and snaps to -280.
		int length = (int)Mathf.Abs(scrollArea.localPosition.x);

		if (length % 140 <= 70)
		{
			int target = length / 140;
			scrollArea.localPosition = new Vector3(-(140 * (target)), scrollArea.localPosition.y, scrollArea.localPosition.z);
		}
		else
		{
			int target = (length / 140);
			scrollArea.localPosition = new Vector3(-(140 * (target + 1)), scrollArea.localPosition.y, scrollArea.localPosition.z);
		}

		CharacterStatusChange();
	}

	/// <summary>
	/// Only entries of type Hero get a unit. A princess that is not owned stays locked even after
	/// PurchaseAllCharacter, while other heroes unlock if owned or after that purchase. Locked
	/// units are tinted black, which later code reads as the lock state.
	/// </summary>
	public void SetScrollableArea()
	{
		float xPos = 0;
		float xDelta = 140;

		List<HeroData> heroList = GameData.Shared.GetDataArray<HeroData>();

		foreach(HeroData data in heroList)
		{
			bool isLock = true;
			if (data.type == HERO_TYPE.Hero)
			{
				HeroUnit unit = HeroUnit.New(data);

				if (unit.Data.id == "HERO_PRINCESS" && UserData.Shared.OwnUnitIDList.Contains(unit.Data.id) == false)
				{
					isLock = true;
					unit.UnitSprite.color = Color.black;
				}
				else if (UserData.Shared.OwnUnitIDList.Contains(unit.Data.id) || UserData.Shared.PurchaseAllCharacter)
				{
					isLock = false;
				}
				else
				{
					isLock = true;
					unit.UnitSprite.color = Color.black;
				}

				unit.SetActive_HPBar(false);
				unit.transform.parent = scrollArea;
				unit.transform.localPosition = new Vector3(xPos, -90, 0);
				heroUnitList.Add(unit);
				xPos += xDelta;
			}
		}
		// maxLength = 140n - 70; with 5 heroes it is 630, and clamping to -630 then snapping (630
		// % 140 = 70, rounds down) lands on -560, the last hero.
		xPos = xPos - 70;
		maxLength = xPos;
	}

	public void ScrollRelease()
	{
		// Unlike TouchEnded, this always truncates toward the lower index: x = -200 becomes -140.
		int length = (int)Mathf.Abs(scrollArea.localPosition.x);

		if (length % 140 != 0)
		{
			int target = (length / 140);
			scrollArea.localPosition = new Vector3(-(140 * (target)), scrollArea.localPosition.y, scrollArea.localPosition.z);
			Debug.Log((-(140*(target)))+"/"+scrollArea.localPosition.y +"/"+ scrollArea.localPosition.z);
		}

		CharacterStatusChange();
	}

	public void OnLeftClick()
	{
		// Already at the first hero.
		if (scrollArea.localPosition.x >= 0)
		{
			return;
		}

		scrollArea.localPosition = new Vector3(scrollArea.localPosition.x+140, scrollArea.localPosition.y, scrollArea.localPosition.z);

		CharacterStatusChange();
	}

	public void OnRightClick()
	{
		// The last hero sits at -(Count - 1) * 140.
		if (scrollArea.localPosition.x <= -((heroUnitList.Count -1)*140))
		{
			return;
		}

		scrollArea.localPosition = new Vector3(scrollArea.localPosition.x-140, scrollArea.localPosition.y, scrollArea.localPosition.z);

		CharacterStatusChange();
	}

	public void CharacterStatusChange()
	{
		// Integer division picks the hero; the clamp keeps an overshoot inside the list.
		int index = (int)Mathf.Abs(scrollArea.localPosition.x)/140;

		if (index >= heroUnitList.Count) index = heroUnitList.Count - 1;

		selectedUnit = heroUnitList[index];
		statusBoard.SetStatusBoard(selectedUnit);

		// Locked: the princess shows an unlock hint, and other heroes show the price from IAP data
		// keyed "IAP_" plus the hero id.
		if (selectedUnit.UnitSprite.color == Color.black)
		{
			if(selectedUnit.Data.id == "HERO_PRINCESS")
			{
				txt_select.SetText(TextData.GetCurrentLocaleText("TEXT_CLEAR_ALL_STAGES"));
				txt_select.RenderText();
				txt_select2.SetText(TextData.GetCurrentLocaleText("TEXT_CLEAR_ALL_STAGES"));
				txt_select2.RenderText();
			}
			else
			{
				string id = string.Format("IAP_{0}", selectedUnit.Data.id);
				iapData = GameData.Shared.GetData<IAPData>(id);
				txt_select.SetText(iapData.CurrencyCode + iapData.Cost);
				txt_select.RenderText();
				txt_select2.SetText(iapData.CurrencyCode + iapData.Cost);
				txt_select2.RenderText();
			}
		}
		else
		{
			txt_select.SetText("SELECT");
			txt_select.RenderText();
			txt_select2.SetText("SELECT");
			txt_select2.RenderText();
		}
	}

	/// <summary>
	/// Detaches itself so it runs once per purchase, then unlocks whatever hero selectedUnit holds
	/// at that moment.
	/// </summary>
	private void OnSuccessPurchase(string app_id)
	{
		IAPManager.Shared.OnSuccessPurchase -= OnSuccessPurchase;
		
		PurchaseCharacter(selectedUnit);
	}

	public void OnSelectClick()
	{
		if (selectedUnit.UnitSprite.color == Color.black)
		{
			if(selectedUnit.Data.id == "HERO_PRINCESS")
			{
				UIPopupManager popup = UIResourceManager.Shared.CreateUIPopupManager();
				popup.CreateUIPopup("TEXT_MSG_WARNING", "TEXT_PRINCESS_POPUP_DESC", POPUP_TYPE.OK);
			}
			else
			{
				// Assignment replaces any handler already set; the hero is unlocked only when the
				// success callback arrives.
				IAPManager.Shared.OnSuccessPurchase = OnSuccessPurchase;
				IAPManager.Shared.PurchaseItem(iapData.AppID);

			// Same owned-count test as SetCharacterChange for hiding random unlock.
			int items = UserData.Shared.OwnUnitIDList.Count;
	
			if (UserData.Shared.OwnUnitIDList.Contains("HERO_PRINCESS"))
			{
				items--;
			}

			if ((heroUnitList.Count - 1) == items || UserData.Shared.RandomCharacterCount >= 2)
			{
				btn_random.SetActive(false);
			}
			}
		}
		else
		{
			// Unlocked: saves the hero as current and leaves through a fade;
			// DestroyCharacterChange runs when the fade finishes.
			UserData.Shared.UnitID = selectedUnit.Data.id;
			UserData.Shared.SaveData();
			UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
			black.OnFinishAction += DestroyCharacterChange;
		}
	}

	public void CurrentCharacterSelect()
	{
		string id = UserData.Shared.UnitID;

		// If the saved id is not in the list, the position is left unchanged.
		for (int i = 0; i < heroUnitList.Count; i++)
		{
			if (heroUnitList[i].Data.id == id)
			{
				scrollArea.localPosition = new Vector3(-140 * i, scrollArea.localPosition.y, scrollArea.localPosition.z);
			}
		}

		CharacterStatusChange();
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so OnEnd still runs afterward and lets the
	/// caller refresh with the new selection.
	/// </summary>
	public void DestroyCharacterChange(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= DestroyCharacterChange;
		Destroy(gameObject);

		if (OnEnd != null)
		{
			OnEnd();
		}
	}

	public void OnRandomClick()
	{
		// Too few coins: a yes/no popup whose first button opens the shop through OnMoreClick.
		if(UserData.Shared.PrincessCoin < GlobalConstants.kCHARACTER_RANDOM_GEM)
		{
			UIPopupManager popup = UIResourceManager.Shared.CreateUIPopupManager();
			popup.CreateUIPopup("TEXT_MSG_WARNING", "TEXT_MSG_ENOUGH_GEM_GO_IAP", POPUP_TYPE.YESORNO);
			popup.btn1OnClick += OnMoreClick;
			return;
		}
		do
		{
			// The int overload of Random.Range excludes its upper bound, so indices run from 0 to
			// Count - 2; the loop repeats until it hits a hero that is not owned and is not the
			// princess.
			randomIndex = UnityEngine.Random.Range(0, heroUnitList.Count - 1);
		}while (UserData.Shared.OwnUnitIDList.Contains(heroUnitList[randomIndex].Data.id) || heroUnitList[randomIndex].Data.id == "HERO_PRINCESS");
		UIBlackInOut fade = UIResourceManager.Shared.CreateUIBlackInOut();
		fade.OnFinishAction += CreateUIRandom;
		// Coins are spent and the count saved now; the reveal waits for the fade to reach
		// CreateUIRandom.
		UserData.Shared.PrincessCoin -= GlobalConstants.kCHARACTER_RANDOM_GEM;
		SetGem();
		UserData.Shared.RandomCharacterCount ++;
		UserData.Shared.SaveData();
		if (UserData.Shared.RandomCharacterCount >= 2)
		{
			btn_random.SetActive(false);
		}
	}

	public void PurchaseCharacter(HeroUnit hero)
	{
		// White clears the black lock tint, so CharacterStatusChange and OnSelectClick treat the
		// hero as unlocked.
		hero.UnitSprite.color = Color.white;

		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_GAME_ITEM_BUY);

		txt_select.SetText("SELECT");
		txt_select.RenderText();
		txt_select2.SetText("SELECT");
		txt_select2.RenderText();

		UserData.Shared.OwnUnitIDList.Add(hero.Data.id);
		UserData.Shared.SaveData();
	}

	public void CreateUIRandom(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= CreateUIRandom;
		// Shows the won hero, scrolls the list to it, then unlocks it and refreshes the label.
		UIRandom random = UIResourceManager.Shared.CreateUIRandom();
		random.SetRandom(heroUnitList[randomIndex]);
		scrollArea.localPosition = new Vector3(-(140 * (randomIndex)), scrollArea.localPosition.y, scrollArea.localPosition.z);
		PurchaseCharacter(heroUnitList[randomIndex]);
		CharacterStatusChange();
	}

	public void OnBackClick()
	{
		UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction += DestroyCharacterChange;
	}
	
	public void OnMoreClick()
	{
		UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
		black.OnFinishAction += CreateIAP;
	}
	
	/// <summary>
	/// Opening the shop with true keeps its items in data order; its back callback refreshes this
	/// screen's coin label.
	/// </summary>
	public void CreateIAP(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= CreateIAP;
		UIIAPManager iap = UIResourceManager.Shared.CreateUIIAPManager();
		iap.SetIAP(true);
		iap.backClickDelegate += SetGem;
	}

	public void SetGem()
	{
		txt_gem.SetText(UserData.Shared.PrincessCoin.ToString());
		txt_gem.RenderText();
	}
}
