using UnityEngine;

/// <summary>
/// Let you create a picture-in-picture by specifying the top-left and bottom-right transforms.
/// This script must be attached to the camera -- that will render the picture.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		// Only recalculate rect when necessary
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				// Calculate the screen-space coordinates
				Vector3 p0 = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 p1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

				Rect rect;
				// Screen y grows upward, so bottomRight supplies the rect's y. On 1000x500, p0
				// (100,400) and p1 (300,100) give rect (0.1, 0.2, 0.2, 0.6).
				rect = new Rect(p0.x / Screen.width, p1.y / Screen.height, (p1.x - p0.x) / Screen.width, (p0.y - p1.y) / Screen.height);
				// Scaling by rect height keeps the scale fullSize gives at full screen height.
				float size = fullSize * rect.height;

				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
			    mCam.enabled = true;
			}
			else
			{
			    mCam.enabled = false;
			}
		}
	}
}
