/*
 * Mirrors one string into a title and a shadow TextMesh, and the static text property reaches
 * whichever SA_StatusBar FindObjectOfType returns.
 */
using UnityEngine;

public class SA_StatusBar : MonoBehaviour {
	public TextMesh title;
	public TextMesh shadow;

	public void SetText(string text){
		title.text = text;
		shadow.text = text;
	}

	public static string text {

		get { 


			SA_StatusBar b = FindObjectOfType(typeof(SA_StatusBar)) as SA_StatusBar;
			
			if(b == null) {
				// With no status bar in the scene, reads give an empty string and writes are
				// ignored.
				return string.Empty;
			}
			
			return b.title.text;
		}


		set{

			SA_StatusBar b = FindObjectOfType(typeof(SA_StatusBar)) as SA_StatusBar;

			if(b == null) {
				return;
			}


			b.SetText(value);
		}
	
	}
}
