/*
 * Acts as a global factory for UI windows. Each Create method loads a prefab by its Resources
 * path, instantiates it and returns one component from the new object. The instance registers
 * itself as Shared in Awake, so other code reaches it as UIResourceManager.Shared only after that
 * Awake has run. Nothing is cached or pooled: Resources.Load runs on every call and each call
 * produces a fresh copy. The windows shown in these files destroy their own objects when closed.
 */
using UnityEngine;

public class UIResourceManager : MonoBehaviour
{
	/// <summary>
	/// Holds whichever instance woke last. A second manager's Awake replaces the first, and the
	/// field stays null until the first Awake.
	/// </summary>
	private static UIResourceManager _shared;
	public static UIResourceManager Shared {get {return _shared;}}

	void Awake () {
		// Assigning in Awake lets other components' Start methods already use Shared, since Unity
		// runs the scene's Awake calls before any Start.
		_shared = this;
	}

	public UIMainManager CreateUIMainManager () {
		// If nothing exists at the path, Resources.Load returns null and Instantiate throws. If
		// the prefab lacks the component, GetComponent returns null to the caller. Every factory
		// below follows this same pattern.
		var go = Instantiate (Resources.Load ("Prefab/UIMain")) as GameObject;
		return go.GetComponent<UIMainManager> ();
	}

	public UIStatusManager CreateUIStatusManager () {
		var go = Instantiate (Resources.Load ("Prefab/UIStatus")) as GameObject;
		return go.GetComponent<UIStatusManager> ();
	}

	public UICharacterChangeManager CreateUICharacterChangeManager () {
		var go = Instantiate (Resources.Load ("Prefab/UICharacterChange")) as GameObject;
		return go.GetComponent<UICharacterChangeManager> ();
	}

	public UIShopManager CreateUIShopManager () {
		var go = Instantiate (Resources.Load ("Prefab/UIShop")) as GameObject;
		return go.GetComponent<UIShopManager> ();
	}

	public UIPopupManager CreateUIPopupManager () {
		var go = Instantiate (Resources.Load ("Prefab/UIPopup")) as GameObject;
		return go.GetComponent<UIPopupManager> ();
	}

	public UIResultManager CreateUIResultManager () {
		var go = Instantiate (Resources.Load ("Prefab/UIResult")) as GameObject;
		return go.GetComponent<UIResultManager> ();
	}

	public UIBlackInOut CreateUIBlackInOut () {
		// Callers add a handler to this overlay's OnFinishAction, and that handler fades it out
		// and removes itself.
		var go = Instantiate (Resources.Load ("Prefab/bg_black")) as GameObject;
		return go.GetComponent<UIBlackInOut> ();
	}

	public UIPauseManager CreateUIPauseManager () {
		var go = Instantiate (Resources.Load ("Prefab/UIPause")) as GameObject;
        return go.GetComponent<UIPauseManager> ();
	}

	public UIOptionManager CreateUIOptionManager () {
		var go = Instantiate (Resources.Load ("Prefab/UIOption")) as GameObject;
        return go.GetComponent<UIOptionManager> ();
	}

	public UIUpgradeCard CreateUIUpgradeCard () {
		var go = Instantiate (Resources.Load ("Prefab/Upgrade_card")) as GameObject;
		return go.GetComponent<UIUpgradeCard> ();
	}

	public UIUpgradeManager CreateUIUpgradeManager () {
		var go = Instantiate (Resources.Load ("Prefab/UIUpgrade")) as GameObject;
		return go.GetComponent<UIUpgradeManager> ();
	}

	public UIRandom CreateUIRandom () {
		// Prefab names do not always match the component, as with bg_Random for UIRandom, so a new
		// window needs both its path and its component type checked.
		var go = Instantiate (Resources.Load ("Prefab/bg_Random")) as GameObject;
		return go.GetComponent<UIRandom> ();
	}

	public UIShopSaleItem CreateUIShopSaleItem () {
		var go = Instantiate (Resources.Load ("Prefab/UIShopItem")) as GameObject;
		return go.GetComponent<UIShopSaleItem> ();
	}

	public UIIAPCard CreateUIIAPCard () {
		var go = Instantiate (Resources.Load ("Prefab/IAP_card")) as GameObject;
		return go.GetComponent<UIIAPCard> ();
	}

	public UIIAPManager CreateUIIAPManager () {
		var go = Instantiate (Resources.Load ("Prefab/UIIAP")) as GameObject;
		return go.GetComponent<UIIAPManager> ();
	}

	public UILanguage CreateUILanguage () {
		var go = Instantiate (Resources.Load ("Prefab/bg_language")) as GameObject;
		return go.GetComponent<UILanguage> ();
	}

	public UIGem CreateUIGem () {
		var go = Instantiate (Resources.Load ("Prefab/bg_Gem")) as GameObject;
		return go.GetComponent<UIGem> ();
	}

    public UIAllCharactersUnlock CreateUIAllCharactersUnlock () {
        var go = Instantiate (Resources.Load ("Prefab/bg_allCharacter")) as GameObject;
        return go.GetComponent<UIAllCharactersUnlock>();
    }

    public UIDoubleGem CreateUIDoubleGem () {
        var go = Instantiate (Resources.Load ("Prefab/bg_DoubleGem")) as GameObject;
        return go.GetComponent<UIDoubleGem>();
    }

	public UITutorial1 CreateUITutorial1 () {
		var go = Instantiate (Resources.Load ("Prefab/UITutorial1")) as GameObject;
		return go.GetComponent<UITutorial1>();
	}

	public UITutorial2 CreateUITutorial2 () {
		var go = Instantiate (Resources.Load ("Prefab/UITutorial2")) as GameObject;
		return go.GetComponent<UITutorial2>();
	}

	public UITutorial3 CreateUITutorial3 () {
		var go = Instantiate (Resources.Load ("Prefab/UITutorial3")) as GameObject;
		return go.GetComponent<UITutorial3>();
	}

	public UITutorial4 CreateUITutorial4 () {
		var go = Instantiate (Resources.Load ("Prefab/UITutorial4")) as GameObject;
		return go.GetComponent<UITutorial4>();
	}

	public UITutorial5 CreateUITutorial5 () {
		var go = Instantiate (Resources.Load ("Prefab/UITutorial5")) as GameObject;
		return go.GetComponent<UITutorial5>();
	}

	public UITutorial6 CreateUITutorial6 () {
		var go = Instantiate (Resources.Load ("Prefab/UITutorial6")) as GameObject;
		return go.GetComponent<UITutorial6>();
	}

	public UITutorial7 CreateUITutorial7 () {
		var go = Instantiate (Resources.Load ("Prefab/UITutorial7")) as GameObject;
		return go.GetComponent<UITutorial7>();
	}

	public UIUnlock1 CreateUIUnlock1 () {
		var go = Instantiate (Resources.Load ("Prefab/UIUnlock1")) as GameObject;
		return go.GetComponent<UIUnlock1>();
	}

	public UIUnlock2 CreateUIUnlock2 () {
		var go = Instantiate (Resources.Load ("Prefab/UIUnlock2")) as GameObject;
		return go.GetComponent<UIUnlock2>();
	}

	public UIUnlock3 CreateUIUnlock3 () {
		var go = Instantiate (Resources.Load ("Prefab/UIUnlock3")) as GameObject;
		return go.GetComponent<UIUnlock3>();
	}

	/// <summary>
	/// The eighth tutorial ends the chain in UIOptionManager, and UIResultManager also opens it
	/// directly before going to the main screen.
	/// </summary>
	public UITutorial8 CreateUITutorial8 () {
		var go = Instantiate (Resources.Load ("Prefab/UITutorial8")) as GameObject;
		return go.GetComponent<UITutorial8>();
	}

    public UIDescriptionPopupManager CreateUIDescriptionPopupManager () {
        var go = Instantiate (Resources.Load ("Prefab/UIDescriptionPopup")) as GameObject;
        return go.GetComponent<UIDescriptionPopupManager>();
    }
}
