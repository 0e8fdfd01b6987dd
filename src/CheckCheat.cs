using UnityEngine;

public class CheckCheat : MonoBehaviour {
	static VoidDelegate wr;

	// Use this for initialization
	void Awake () {
	
	}
	
	//치팅맨의 code로 인해 이 함수가 작동시 게임이 종료된다. + 강제
	public void WhatTheFuck () {
		UIPopupManager popupManager = UIResourceManager.Shared.CreateUIPopupManager();
		popupManager.CreateUIPopup("TEXT_CHEAT_WARNING", "TEXT_CHEAT_WARNING_DESC", POPUP_TYPE.OK);
		popupManager.btn1OnClick = () => {
			Application.Quit();
		};
	}
}
