/*
 * Turns mouse button 0 and each touchscreen finger into TouchFinger records and raises static
 * began, moved, ended and tap events for them. It can also shake the camera while tinting an
 * overlay sprite. Update polls the mouse first and then the touches, so both can fire in the same
 * frame. Both paths fill the same TouchFinger fields and use the same tap test. TouchFinger's
 * world-space properties read the instance stored in Awake, and WorldDelta also needs the scale
 * computed in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public delegate void TouchFingerDelegate(TouchFinger finger);
public delegate void TouchFingerTapDelegate(TouchFinger finger, bool isTap);

/// <summary>
/// A writable copy of a Touch's fields, filled either from a real Touch or field by field by the
/// mouse path.
/// </summary>
public struct TouchData {
	public Touch		touchOrigin;
	
	public int		fingerId;
	public Vector2		position;
	public Vector2		deltaPosition;
	public float		deltaTime;
	public TouchPhase	phase;
	
	public TouchData(Touch rawtouch) {
		touchOrigin	= rawtouch;
		
		fingerId	= rawtouch.fingerId;
		position	= rawtouch.position;
		deltaPosition	= rawtouch.deltaPosition;
		deltaTime	= rawtouch.deltaTime	;
		phase		= rawtouch.phase;
	}
	
	/// <summary>
	/// Sets up the mouse finger's starting state; fingerId becomes -1, so the mouse finger's
	/// uniqueID is -1, and touchOrigin is left as it was.
	/// </summary>
	public void Reset() {
		fingerId	= -1;
		position	= Vector2.zero;
		deltaPosition	= Vector2.zero;
		deltaTime	= 0f;
		phase		= TouchPhase.Stationary;
	}
	
	/// <summary>
	/// Refreshes the per-frame values but keeps fingerId, which stays equal to the dictionary key
	/// the finger is stored under.
	/// </summary>
	public void Reset(Touch rawtouch) {
		touchOrigin	= rawtouch;
		
		position	= rawtouch.position;
		deltaPosition	= rawtouch.deltaPosition;
		deltaTime	= rawtouch.deltaTime	;
		phase		= rawtouch.phase;
	}
}

/// <summary>
/// Per-pointer state kept across frames: totalDraggedLength sums each frame's delta magnitude in
/// screen pixels, and touchElapsedSec is measured from touchedTime.
/// </summary>
public class TouchFinger
{
	public TouchData	touch;
	public float		totalDraggedLength	= 0f;
	public float		touchedTime	= 0f;
	public float		touchElapsedSec	= 0f;
	
	public int	uniqueID		{ get { return touch.fingerId; } }
	public Vector2	ScreenPosition		{ get { return touch.position; } }
	/// <summary>
	/// Goes through the camera, so the result includes the camera's position.
	/// </summary>
	public Vector2	WorldPosition		{ get { return CameraTouchHelper.Shared.ScreenToWorld(touch.position); } }
	public Vector2  WorldPrevPosition	{ get { return CameraTouchHelper.Shared.ScreenToWorld(touch.position - touch.deltaPosition); } }
	/// <summary>
	/// Uses scaling only, with no offset, because a delta is a difference between two positions.
	/// </summary>
	public Vector2  WorldDelta		{ get { return CameraTouchHelper.Shared.ScreenToWorldScaling(touch.deltaPosition); } }
}

public class CameraTouchHelper : MonoBehaviour
{
	public Camera mainCamera;
	public tk2dSprite tintSprite;

	private static CameraTouchHelper _shared = null;
	public static CameraTouchHelper Shared { get { return _shared; } }
	
	/// <summary>
	/// A release counts as a tap only when it comes under 0.8 s after the press and the summed
	/// movement is under 25 pixels.
	/// </summary>
	const float kTAP_SEC_THRESHOLD	= 0.8f;
	const float kTAP_MOVE_THRESHOLD	= 25f;

	public static event TouchFingerDelegate OnTouchBegan;
	public static event TouchFingerDelegate OnTouchMoved;
	public static event TouchFingerTapDelegate OnTouchEnded;
	public static event TouchFingerDelegate OnTap;

	[SerializeField] public GameObject rightAnchor;
	private Vector2 screenToWorldScale;

	private bool		isMousePressed	= false;
	private TouchFinger	mouseFinger	= new TouchFinger();
	private float		mouseLastTime	= 0;

	private Dictionary<int,TouchFinger> touches = new Dictionary<int, TouchFinger>();

	void Awake () {
		_shared = this;
		// Overwrites any camera assigned in the inspector with the tk2d screen camera.
		mainCamera = tk2dCamera.Instance.ScreenCamera;

		Vector3 pos = tintSprite.transform.localPosition;
		// Puts the tint sprite's local z 10 units past the camera's near clip plane.
		pos.z = mainCamera.nearClipPlane + 10;
		tintSprite.transform.localPosition = pos;
	}
	
	// Use this for initialization
	void Start () {
		// The visible world size is the orthographic half-height times the aspect and times 1,
		// then doubled; for example, orthographic size 5 on a 1920x1080 screen gives about
		// 17.78x10 units, or about 0.0093 units per pixel on each axis.
		Vector2 _camera_size = new Vector2(
			mainCamera.orthographicSize * mainCamera.aspect, 
			mainCamera.orthographicSize * 1
			) * 2;

		Vector2 _screen_size = new Vector2(Screen.width, Screen.height);
		screenToWorldScale = _camera_size.DivEach(_screen_size);
	}
	
	// Update is called once per frame
	void Update () {
		DispatchMouse();
		DispatchTouch();
	}

	public void StartShake()
	{
		// The tint is dark red at 0.6 alpha, and intensity 0.15 decaying at 0.6 per second lasts
		// about 0.25 s; the current position is captured as the place the camera returns to.
		StartCoroutine (Co_CameraShake(new Color(0.5f, 0f, 0f, 0.6f), this.transform.localPosition, this.transform.rotation, 0.6f, 0.15f));
	}

	IEnumerator Co_CameraShake(Color effect_color, Vector3 origin_position, Quaternion origin_rotation,
	                    float shake_decay, float shake_intensity){
		
		Color origin_color = tintSprite.color;
		// Keeps the starting intensity as the divisor, so the tint runs from the full effect
		// colour (t=1) back to the original (t=0), for example t=0.5 when 0.075 remains.
		float color_lerp = shake_intensity;
		
		while(shake_intensity > 0){
			yield return null;

			Vector3 move = UnityEngine.Random.insideUnitSphere * shake_intensity * 100;
			// Adds a rightward bias on top of the random jitter, for example 30 units at intensity
			// 0.15.
			move.x += shake_intensity * 200;
			this.transform.localPosition =  origin_position + move;
			
			tintSprite.color = Color.Lerp(origin_color, effect_color, shake_intensity / color_lerp);

			shake_intensity -= shake_decay * Time.deltaTime;
		}
		
		// Restores both colour and position once intensity reaches zero.
		tintSprite.color = origin_color;
		this.transform.localPosition = origin_position;
	}

	/// <summary>
	/// A two-state machine keyed on whether the button was down last frame; isMousePressed is only
	/// updated at the end, after the events are raised.
	/// </summary>
	private void DispatchMouse(){
		bool _curr_mouse_pressed = Input.GetMouseButton (0);
		Vector2 _curr_mouse_position = Input.mousePosition.GetXY();

		// Not held last frame: only a new press starts the finger, and a frame without a press
		// does nothing.
		if (this.isMousePressed == false) {
			// touch began
			if(_curr_mouse_pressed == true) {
				this.mouseFinger.touch.Reset();
				this.mouseFinger.totalDraggedLength = 0;
				
				this.mouseFinger.touch.position = _curr_mouse_position;
				this.mouseFinger.touch.deltaPosition = Vector2.zero;
				this.mouseFinger.touch.deltaTime = 0;

				this.mouseFinger.touchedTime		= Time.time;
				this.mouseFinger.touchElapsedSec	= 0f;
				
				this.mouseLastTime = Time.time;
				this.mouseFinger.touch.phase = TouchPhase.Began;
				
				if(CameraTouchHelper.OnTouchBegan != null) {
					CameraTouchHelper.OnTouchBegan(this.mouseFinger);
				}
			} 

		} else {
			// Held last frame: the deltas are updated whether the button is still down or was just
			// released, so the ended event carries the last movement.
			Vector2 _curr_mouse_prev_position = this.mouseFinger.touch.position;

			this.mouseFinger.touch.position = _curr_mouse_position;
			this.mouseFinger.touch.deltaPosition = _curr_mouse_position - _curr_mouse_prev_position;
			this.mouseFinger.totalDraggedLength += this.mouseFinger.touch.deltaPosition.magnitude;
			this.mouseFinger.touch.deltaTime = Time.time - this.mouseLastTime;
			this.mouseFinger.touchElapsedSec = Time.time - this.mouseFinger.touchedTime;
			
			this.mouseLastTime = Time.time;

			// touch moved or stationary
			if(_curr_mouse_pressed == true) {
				// Reported as Moved on every held frame, even when the mouse has not moved.
				this.mouseFinger.touch.phase = TouchPhase.Moved;
				
				if(CameraTouchHelper.OnTouchMoved != null) {
					CameraTouchHelper.OnTouchMoved(this.mouseFinger);
				}
			} 
			// touch ended
			else {
				this.mouseFinger.touch.phase = TouchPhase.Ended;

				// For example, a 0.5 s press that dragged 30 pixels fails the distance limit and
				// is not a tap.
				bool _curr_is_tap = (this.mouseFinger.touchElapsedSec < kTAP_SEC_THRESHOLD
				                     && this.mouseFinger.totalDraggedLength < kTAP_MOVE_THRESHOLD);

				if(CameraTouchHelper.OnTouchEnded != null) {
					CameraTouchHelper.OnTouchEnded(this.mouseFinger, _curr_is_tap);
				}							
				
				if(_curr_is_tap == true) {
					if(CameraTouchHelper.OnTap != null) {
						CameraTouchHelper.OnTap(this.mouseFinger);
					}							
				}
			}
		}
	
		this.isMousePressed = _curr_mouse_pressed;
	}

	/// <summary>
	/// Fingers are kept in the touches dictionary by fingerId; a known finger is refreshed before
	/// the switch, so its handlers see the current values.
	/// </summary>
	private void DispatchTouch(){
		//다중터치할 때.
		Touch _touch;
		TouchFinger _finger;
		for (int i=0; i<Input.touchCount; i++) {			
			_touch = Input.GetTouch(i);

			_finger = null;
			if(this.touches.ContainsKey(_touch.fingerId) == true) {
				_finger = this.touches[_touch.fingerId];
				_finger.touch.Reset(_touch);

				_finger.touchElapsedSec = Time.time - _finger.touchedTime;
				_finger.totalDraggedLength += _touch.deltaPosition.magnitude;
			}
			
			switch (_touch.phase) {
			case TouchPhase.Began:
				// Began always builds a new finger; Dictionary.Add throws if the same id is
				// already stored.
				_finger = new TouchFinger();
				_finger.touch		    = new TouchData(_touch);
				_finger.touchedTime	= Time.time;
				this.touches.Add(_touch.fingerId, _finger);
				
				if(CameraTouchHelper.OnTouchBegan != null)
					CameraTouchHelper.OnTouchBegan(_finger);
				
				break;
				
			// Stationary touches also raise OnTouchMoved, and ids that are not in the dictionary
			// are ignored.
			case TouchPhase.Stationary:
			case TouchPhase.Moved:
				if(_finger != null) {
					if(CameraTouchHelper.OnTouchMoved != null)
						CameraTouchHelper.OnTouchMoved(_finger);
				}
				break;
				
			case TouchPhase.Ended:
			// Canceled is handled exactly like Ended, including the tap test; the entry is removed
			// afterwards so the id can start a new finger.
			case TouchPhase.Canceled:
				if(_finger != null) {
					bool _curr_is_tap = (_finger.touchElapsedSec < kTAP_SEC_THRESHOLD && _finger.totalDraggedLength < kTAP_MOVE_THRESHOLD);
					if(CameraTouchHelper.OnTouchEnded != null)
						CameraTouchHelper.OnTouchEnded(_finger, _curr_is_tap);
					
					if(_curr_is_tap == true) {
						if(CameraTouchHelper.OnTap != null)
							CameraTouchHelper.OnTap(_finger);
					}

					this.touches.Remove(_touch.fingerId);
				}			
				
				break;
			}
		}
	}

	public Vector2 ScreenToWorld(Vector2 screen){
		// The Vector2 widens to z 0, and the returned Vector3 narrows back to x and y.
		return mainCamera.ScreenToWorldPoint(screen);
	}

	public Vector2 ScreenToWorldScaling(Vector2 screen){
		return screenToWorldScale.MulEach(screen);
	}
}
