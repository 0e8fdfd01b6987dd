// Stand-in for 2D Toolkit's UI widgets and camera: they hold the values the game sets and reads.
using UnityEngine;

public class tk2dUIToggleButton : MonoBehaviour
{
	public bool IsOn;   // the player flips it before the tap handler runs
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public tk2dBaseSprite clippedSpriteBar;
	[SerializeField] float percent;

	public float Value
	{
		get { return percent; }
		set { percent = Mathf.Clamp(value, 0f, 1f); }
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
}

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera Instance { get; private set; }

	public Camera ScreenCamera { get { return GetComponent<Camera>(); } }

	protected void Awake() { Instance = this; }
}
