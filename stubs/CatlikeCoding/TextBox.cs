// Stand-in for Catlike Coding's TextBox: keeps the markup, renders it as plain text (tags stripped) with a tint.
using System.Text.RegularExpressions;
using UnityEngine;

namespace CatlikeCoding.TextBox
{
	public class TextBox : MonoBehaviour
	{
		public Color tint = Color.white;
		[SerializeField] string markup = "";
		[SerializeField] string rendered = "";

		// Host-facing: the text shown since the last RenderText.
		public string RenderedText { get { return rendered; } }

		// A box sized by the shown text: 20 units a character, 30 high.
		public Bounds TextRendererBounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(20f * rendered.Length, 30f, 0f)); }
		}

		public void SetText(string text) { markup = text; }

		public void RenderText() { rendered = Regex.Replace(markup, "<[^>]*>", ""); }
	}
}
