/*
 * Drives one shop card from IAPData: SetIAPCard fills the texts and picks the button state, and
 * OnBuyClick starts either a rewarded ad or a store purchase, chosen by id or type. Each store
 * success handler detaches itself and opens a fade whose finish callback grants the reward, saves
 * UserData and shows the matching effect. Ad cards are refreshed every frame by Update as ads
 * become ready or unavailable.
 */
using UnityEngine;
using CatlikeCoding.TextBox;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIIAPCard : MonoBehaviour
{
	[SerializeField] private TextBox txt_IAPName;
	[SerializeField] private TextBox txt_IAPExplain; 
	[SerializeField] private TextBox txt_value;
	[SerializeField] private tk2dSpriteAnimator img;
	[SerializeField] private TextBox txt_price;
	[SerializeField] private TextBox txt_price2;
	[SerializeField] private GameObject btn;

	/// <summary>
	/// Set by SetIAPCard and read by every later method.
	/// </summary>
	private IAPData iAPDate;
	/// <summary>
	/// Formatted description kept so Update can restore it once an ad is ready.
	/// </summary>
	private string iAPDesc;
	public VoidDelegate shopPuchaceDelegate;
	private bool isAdCard = false;
	
	public void SetIAPCard(IAPData data)
	{
		iAPDate = data;
		string name = TextData.GetCurrentLocaleText(iAPDate.Name);

		// Names and descriptions with a {0} placeholder get Value inserted.
		if (name.Contains("{0}"))
		{
			txt_IAPName.SetText(string.Format(name, iAPDate.Value));
		}
		else
		{
			txt_IAPName.SetText(name);
		}
		txt_IAPName.RenderText();
		iAPDesc = TextData.GetCurrentLocaleText(iAPDate.Desc);
		if (iAPDesc.Contains("{0}"))
		{
			iAPDesc = string.Format(iAPDesc, iAPDate.Value);
			txt_IAPExplain.SetText(iAPDesc);
		}
		else
		{
			txt_IAPExplain.SetText(iAPDesc);
		}
		txt_IAPExplain.RenderText();
		img.Play(iAPDate.SpriteName);
		// A value of 1 shows no count label.
		if (iAPDate.Value == 1)
		{
			txt_value.SetText(string.Empty);
		}
		else
		{
			txt_value.SetText(iAPDate.Value.ToString());
		}
		txt_value.RenderText();
		// One-time purchases already owned hide the button.
		if ((iAPDate.id == "IAP_GET_ALL_CHAR" && UserData.Shared.PurchaseAllCharacter) || (iAPDate.id == "IAP_GEM_DOUBLER" && UserData.Shared.PurchaseDouble))
		{
			btn.SetActive(false);
		}
		else if (iAPDate.Cost.Contains("-"))
		{
			// A "-" in Cost marks an ad card rather than a priced item.
			isAdCard = true;
			
			if (UnityAds.Shared.ReadyToAd)
			{
				btn.SetActive(true);
				txt_price.SetText("VIEW");
				txt_price.RenderText();
				txt_price2.SetText("VIEW");
				txt_price2.RenderText();
			}
			else
			{
				txt_IAPExplain.SetText(TextData.GetCurrentLocaleText("TEXT_AD_IS_NOT_READY"));
				txt_IAPExplain.RenderText();
				btn.SetActive(false);
			}
		}
		else
		{
			txt_price.SetText(iAPDate.CurrencyCode + iAPDate.Cost);
			txt_price.RenderText();
			txt_price2.SetText(iAPDate.CurrencyCode + iAPDate.Cost);
			txt_price2.RenderText();
		}
	}

	void Update()
	{
		// Polled each frame, so an ad card switches between VIEW and the not-ready message as ad
		// readiness changes; priced cards are untouched.
		if (isAdCard)
		{
			if (UnityAds.Shared.ReadyToAd)
			{
				btn.SetActive(true);
				txt_IAPExplain.SetText(iAPDesc);
				txt_IAPExplain.RenderText();
				txt_price.SetText("VIEW");
				txt_price.RenderText();
				txt_price2.SetText("VIEW");
				txt_price2.RenderText();
			}
			else
			{
				txt_IAPExplain.SetText(TextData.GetCurrentLocaleText("TEXT_AD_IS_NOT_READY"));
				txt_IAPExplain.RenderText();
				btn.SetActive(false);
			}
		}
	}

	public void OnBuyClick()
	{
		// Gems are granted only after the ad reports finished; the loading overlay stays on until
		// then.
		if (iAPDate.id == "IAP_GET_GEM")
		{
			ShotLoading.Shared.On();
			UnityAds.Shared.OnFinished += () => {
				ShotLoading.Shared.Off();
				UIBlackInOut service = UIResourceManager.Shared.CreateUIBlackInOut();
				service.OnFinishAction += CreateGemEffect;
			};
			UnityAds.Shared.ShowRewardedAd();
		}
		else if (iAPDate.id == "IAP_GET_ALL_CHAR")
		{
			// Assignment replaces any handler already set on OnSuccessPurchase.
			IAPManager.Shared.OnSuccessPurchase = OnBuySuccess_AllChar;
			IAPManager.Shared.PurchaseItem(iAPDate.AppID);
		}
		else if (iAPDate.id == "IAP_GEM_DOUBLER")
		{
			IAPManager.Shared.OnSuccessPurchase = OnBuySuccess_Doubler;
			IAPManager.Shared.PurchaseItem(iAPDate.AppID);
		}
		else if (iAPDate.Type == IAP_TARGET_TYPE.GEM)
		{
			IAPManager.Shared.OnSuccessPurchase = OnBuySuccess_GEM;
			IAPManager.Shared.PurchaseItem(iAPDate.AppID);
		}
	}

	/// <summary>
	/// Each success handler removes itself, then waits for a fade before granting the item.
	/// </summary>
	public void OnBuySuccess_AllChar(string app_id)
	{
		IAPManager.Shared.OnSuccessPurchase -= OnBuySuccess_AllChar;

		UIBlackInOut service = UIResourceManager.Shared.CreateUIBlackInOut();
		service.OnFinishAction += CreateAllCharacterUnlock;
	}

	public void OnBuySuccess_Doubler(string app_id)
	{
		IAPManager.Shared.OnSuccessPurchase -= OnBuySuccess_Doubler;
		
		UIBlackInOut service = UIResourceManager.Shared.CreateUIBlackInOut();
		service.OnFinishAction += CreateGemDouble;
	}

	public void OnBuySuccess_GEM(string app_id)
	{
		IAPManager.Shared.OnSuccessPurchase -= OnBuySuccess_GEM;

		UIBlackInOut service = UIResourceManager.Shared.CreateUIBlackInOut();
		service.OnFinishAction += CreateGemEffect;
	}

	public void CreateGemEffect(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= CreateGemEffect;

		UIGem service = UIResourceManager.Shared.CreateUIGem();
		service.SetGemEffect(iAPDate.Value);

		// Value is added to PrincessCoin and saved; shopPuchaceDelegate then lets the shop refresh
		// its coin label.
		UserData.Shared.PrincessCoin += (ObscuredInt)iAPDate.Value;
		UserData.Shared.SaveData();

		if (shopPuchaceDelegate != null)
		{
			shopPuchaceDelegate();
		}
	}

	public void CreateAllCharacterUnlock(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= CreateAllCharacterUnlock;
		
		UIAllCharactersUnlock service = UIResourceManager.Shared.CreateUIAllCharactersUnlock();
		service.SetAllCharactersUnlock();
		// The flag is saved and the button hidden, so the card cannot be bought again.
		UserData.Shared.PurchaseAllCharacter = true;
		UserData.Shared.SaveData();
		btn.SetActive(false);
	}

	public void CreateGemDouble(UIBlackInOut black)
	{
		black.FadeOut();
		black.OnFinishAction -= CreateGemDouble;
		
		UIDoubleGem service = UIResourceManager.Shared.CreateUIDoubleGem();
		service.SetDoubleGem();
		UserData.Shared.PurchaseDouble = true;
		UserData.Shared.SaveData();
		btn.SetActive(false);
	}
}
