// Stand-in for NGUI's popup list and Localization: a list of items whose chosen value runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string selected;

	public string value
	{
		get { return selected; }
		set
		{
			if (selected == value) return;
			selected = value;
			UIPopupList previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	public void Clear() { items.Clear(); }
}

public static class Localization
{
	public static string[] knownLanguages;   // no dictionaries are loaded
	public static string language = "English";
}
