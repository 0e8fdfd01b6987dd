/*
 * Scales the object uniformly so its measured width equals XMaxSize percent of Screen.width, on
 * Awake and then each FixedUpdate unless calulateStartOnly is set.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour
{
	public bool scaleDownOnly;
	public bool calulateStartOnly;
	public float XMaxSize = 10;

	void Awake ()
	{
		Calculate();
	}

	void FixedUpdate ()
	{
		if(calulateStartOnly) return;
		Calculate();
	}

	public void Calculate ()
	{
		Rect r = PreviewScreenUtil.getObjectBounds(gameObject);
		// For example, a 1080-pixel-wide screen with XMaxSize 10 gives 108; a width of 54 then
		// doubles the scale.
		float maxWorldSize = Screen.width / 100f * XMaxSize;

		if(r.width < maxWorldSize && scaleDownOnly) return;

		float modifayer = maxWorldSize / r.width;
		transform.localScale = 	transform.localScale * modifayer;
	}
}
