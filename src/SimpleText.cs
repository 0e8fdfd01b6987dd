/*
 * On Start, shows the current-locale text for textID in a TextBox, falling back to the TextBox on
 * the same GameObject when none is assigned.
 */
using UnityEngine;
using CatlikeCoding.TextBox;

public class SimpleText : MonoBehaviour
{
    [SerializeField]
    TextBox textbox;
    [SerializeField]
    string textID;

	public void Start ()
    {
        if (textbox == null)
            textbox = GetComponent<TextBox>();

        textbox.SetText(TextData.GetCurrentLocaleText(textID));
        textbox.RenderText();
	}
}
