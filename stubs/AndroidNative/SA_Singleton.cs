// Stand-in for Stan's Android Native singleton base and PreviewScreenUtil.
using System;
using System.Collections;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T current;

	// The existing one, or a new GameObject named after T with T added.
	public static T Instance
	{
		get
		{
			if (current == null) current = new GameObject(typeof(T).Name).AddComponent<T>();
			return current;
		}
	}

	public static T instance { get { return Instance; } }

	// The device's service outlives the scenes.
	protected void Awake() { DontDestroyOnLoad(gameObject); }

	// Runs an answer on the next frame, as the device's service answers later than the call.
	protected void Later(Action answer) { StartCoroutine(NextFrame(answer)); }

	static IEnumerator NextFrame(Action answer)
	{
		yield return null;
		answer();
	}
}

public static class PreviewScreenUtil
{
	// The screen rectangle of the object's renderers, through Camera.main.
	public static Rect getObjectBounds(GameObject go)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0) return new Rect(0f, 0f, 0f, 0f);
		Bounds b = renderers[0].bounds;
		foreach (Renderer r in renderers) b.Encapsulate(r.bounds);
		Vector3 min = Camera.main.WorldToScreenPoint(b.min);
		Vector3 max = Camera.main.WorldToScreenPoint(b.max);
		return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
	}
}
