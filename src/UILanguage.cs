/*
 * Saves the chosen language and reloads the current scene so every text is rebuilt in that
 * language.
 */
using UnityEngine;

public class UILanguage : MonoBehaviour {

	public void OnEnglishClick()
	{
		UserData.Shared.Language = TEXT_LOCAL_TYPE.EN_US;
		UserData.Shared.SaveData();
		Application.LoadLevel(Application.loadedLevel);
	}

	public void OnKoreanClick()
	{
		UserData.Shared.Language = TEXT_LOCAL_TYPE.KO_KR;
		UserData.Shared.SaveData();
		Application.LoadLevel(Application.loadedLevel);
	}
}
