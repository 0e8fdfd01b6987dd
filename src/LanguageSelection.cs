using UnityEngine;

/// <summary>
/// Attach this script to the dropdown list to make it update automatically.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		Refresh();
	}

	void Start ()
	{
		// The selected item's text becomes the language name, so list entries must match
		// Localization's language names.
		EventDelegate.Add(mList.onChange, delegate()
		{
			Localization.language = UIPopupList.current.value;
		});
	}

	/// <summary>
	/// Refresh the list of options using the dictionaries found on the localization component.
	/// </summary>
	
	public void Refresh ()
	{
		// With no known languages the list is left untouched. Otherwise it is rebuilt and the
		// current language is selected.
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);
			mList.value = Localization.language;
		}
	}
}
