/*
 * Raycasts pointer positions into the scene and raises static began, moved and ended events with
 * the collider that was hit. It also opens a quit-confirmation popup when Escape is pressed.
 * Touches are checked first and raise at most one event per frame. Mouse button 0 is used only
 * when no touch hit anything, and no event fires without a hit.
 */
using UnityEngine;

public delegate void RaycastHitDelegate(Collider collider);

public class InputManager : MonoBehaviour {
	private static InputManager _shared;
	private RaycastHit hit;
	private Ray ray;
	private Camera currCamera;
	private UIPopupManager popup;
	private static VoidDelegate wt;
	bool isInputEnable = true;

	public static event RaycastHitDelegate OnTouchBegan;
	public static event RaycastHitDelegate OnTouchMoved;
	public static event RaycastHitDelegate OnTouchEnd;
				
	public static InputManager Shared {get{return _shared;}}
	public bool IsInputEnable {get{return isInputEnable;} set{isInputEnable = value;}}

	/// <summary>
	/// Found once and cached: the nearest ancestor with a Camera, otherwise the tk2d camera,
	/// otherwise Camera.main.
	/// </summary>
	public Camera CurrCamera {
		get {
			if(currCamera == null) {
				//Camera
				//카메라 컴포넌트가 있는 녀석을 찾아간다.
				Transform _transform  = this.transform;
				while(_transform && _transform.GetComponent<Camera>() == null)
					_transform = _transform.parent;
				
				if(_transform && _transform.GetComponent<Camera>() != null) {
					currCamera = _transform.GetComponent<Camera>();
				}

				//tk2d
				if(currCamera == null && tk2dCamera.Instance) {
					currCamera = tk2dCamera.Instance.GetComponent<Camera>();
				}

				if(currCamera == null) {
					//Camera.main
					currCamera = Camera.main;
				}
			}
				
			return currCamera;
		}
	}

	void Awake() {
		_shared = this;
	}

	// Update is called once per frame
	void Update () {
		// Escape is checked before the input flag, so it works even while input is disabled, and a
		// non-null popup stops a second one from opening.
		if(Input.GetKeyDown(KeyCode.Escape) && popup == null){
			popup = UIResourceManager.Shared.CreateUIPopupManager();
			popup.CreateUIPopup("TEXT_MSG_WARNING", "TEXT_MSG_ANDROID_QUIT", POPUP_TYPE.YESORNO);
			popup.btn1OnClick = () => {
				Application.Quit();
			};
		}


		if(IsInputEnable == false)
			return;

		bool is_touch_inputed = false;

		if(Input.multiTouchEnabled) {
			//다중터치할 때.
			for (int i=0; i<Input.touchCount; i++) {			
				Touch _touch = Input.GetTouch(i);

				if(_touch.phase == TouchPhase.Began) {
					if( Raycast(_touch.position) ) {
						is_touch_inputed = true;
						if(InputManager.OnTouchBegan != null)
							InputManager.OnTouchBegan(this.hit.collider);

						break;
					}
				}
				else if(_touch.phase == TouchPhase.Moved) {
					if( Raycast(_touch.position) ) {
						is_touch_inputed = true;
						if(InputManager.OnTouchMoved != null)
							InputManager.OnTouchMoved(this.hit.collider);

						break;
					}
				}
				else if(_touch.phase == TouchPhase.Ended) {
					if( Raycast(_touch.position) ) {
						is_touch_inputed = true;
						if(InputManager.OnTouchEnd != null)
							InputManager.OnTouchEnd(this.hit.collider);

						break;
					}
				}
			}
		}

		if(is_touch_inputed == false) {
			//마우스
			if (Input.GetMouseButtonDown(0)) {
				if( Raycast(Input.mousePosition) ) {
					if(InputManager.OnTouchBegan != null)
						InputManager.OnTouchBegan(this.hit.collider);
				}
			}
			else if (Input.GetMouseButton(0)) {
				if( Raycast(Input.mousePosition) ) {
					if(InputManager.OnTouchMoved != null)
						InputManager.OnTouchMoved(this.hit.collider);
				}
			}
			else if (Input.GetMouseButtonUp(0)) {
				if( Raycast(Input.mousePosition) ) {
					if(InputManager.OnTouchEnd != null)
						InputManager.OnTouchEnd(this.hit.collider);
				}
			}
		}
	}

	/// <summary>
	/// The ray length is far minus near, and the camera's cullingMask serves as the layer mask; the
	/// hit is stored in a field that the callers read.
	/// </summary>
	bool Raycast(Vector3 pos) {
		this.ray = this.CurrCamera.ScreenPointToRay(pos);
		return Physics.Raycast(this.ray, out this.hit, this.CurrCamera.farClipPlane - this.CurrCamera.nearClipPlane, this.CurrCamera.cullingMask);
	}
}
