/*
 * Shows a one-shot item popup: the title sprite and message come from an ItemData, and the button
 * labels follow POPUP_TYPE. Each button runs its optional callback, then destroys the popup.
 */
using UnityEngine;
using CatlikeCoding.TextBox;

public class UIDescriptionPopupManager : MonoBehaviour
{
	[SerializeField] private tk2dSprite title;
	[SerializeField] private TextBox txt_msg;
	[SerializeField] private GameObject btn1;
	[SerializeField] private GameObject btn2;
	[SerializeField] private TextBox txt_btn1;
	[SerializeField] private TextBox txt_btn1_down;
	[SerializeField] private TextBox txt_btn2;
	[SerializeField] private TextBox txt_btn2_down;

	public VoidDelegate btn1OnClick;
	public VoidDelegate btn2OnClick;

	public void CreateUIPopup(ItemData popupItem, POPUP_TYPE type)
	{
		title.SetSprite(popupItem.SpriteName);
		// The locale text for Desc is used as a format string, with Amount filling {0}.
		txt_msg.SetText(string.Format(TextData.GetCurrentLocaleText(popupItem.Desc), popupItem.Amount));
		txt_msg.RenderText();
		
		switch (type)
		{
		case POPUP_TYPE.YESORNO:
			txt_btn1.SetText(TextData.GetCurrentLocaleText("TEXT_MSG_YES"));
			txt_btn1.RenderText();
			txt_btn1_down.SetText(TextData.GetCurrentLocaleText("TEXT_MSG_YES"));
			txt_btn1_down.RenderText();
			txt_btn2.SetText(TextData.GetCurrentLocaleText("TEXT_MSG_NO"));
			txt_btn2.RenderText();
			txt_btn2_down.SetText(TextData.GetCurrentLocaleText("TEXT_MSG_NO"));
			txt_btn2_down.RenderText();
			break;
		case POPUP_TYPE.OK:
			// OK centers the first button horizontally, keeping its y and z, and hides the second.
			btn1.transform.localPosition = new Vector3(0, btn1.transform.localPosition.y, btn1.transform.localPosition.z);
			btn2.SetActive(false);
			txt_btn1.SetText(TextData.GetCurrentLocaleText("TEXT_MSG_OK"));
			txt_btn1.RenderText();
			txt_btn1_down.SetText(TextData.GetCurrentLocaleText("TEXT_MSG_OK"));
			txt_btn1_down.RenderText();
			break;
		}

		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MSG_POPUP);
	}

	public void btn1Clicked()
	{
		if (btn1OnClick != null)
		{
			btn1OnClick();
		}
		Destroy(gameObject);
	}

	public void btn2Clicked()
	{
		if (btn2OnClick != null)
		{
			btn2OnClick();
		}
		Destroy(gameObject);
	}
}
