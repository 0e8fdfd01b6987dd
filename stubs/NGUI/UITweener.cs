// Stand-in for NGUI's tweens: run over their duration while enabled, forward or reverse, then call onFinished and disable themselves.
using System.Collections.Generic;
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	[SerializeField] float factor;     // 0 = from, 1 = to
	[SerializeField] bool reverse;

	public void Play() { PlayForward(); }
	public void PlayForward() { reverse = false; enabled = true; }
	public void PlayReverse() { reverse = true; enabled = true; }

	public void ResetToBeginning()
	{
		factor = reverse ? 1f : 0f;
		OnUpdate(factor);
	}

	public void SetOnFinished(EventDelegate.Callback callback)
	{
		onFinished.Clear();
		onFinished.Add(new EventDelegate(callback));
	}

	public void AddOnFinished(EventDelegate d) { onFinished.Add(d); }
	public void RemoveOnFinished(EventDelegate d) { onFinished.Remove(d); }

	protected void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		factor = Mathf.Clamp(factor + (reverse ? -step : step), 0f, 1f);
		OnUpdate(factor);
		if (factor == (reverse ? 0f : 1f))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	// Applies the tween at this point (0 = from, 1 = to).
	protected virtual void OnUpdate(float f) { }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void OnUpdate(float f) { transform.localScale = from * (1f - f) + to * f; }
}

// Sets the alpha of a tk2d sprite or a TextBox on the same object.
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void OnUpdate(float f)
	{
		float a = Mathf.Lerp(from, to, f);
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null) { Color c = sprite.color; c.a = a; sprite.color = c; }
		CatlikeCoding.TextBox.TextBox text = GetComponent<CatlikeCoding.TextBox.TextBox>();
		if (text != null) { Color c = text.tint; c.a = a; text.tint = c; }
	}
}
