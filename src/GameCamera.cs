using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Hashtable = System.Collections.Hashtable;
using EaseType = iTween.EaseType;

public class GameCamera : MonoBehaviour
{
	private static GameCamera		mInstance;
	public static GameCamera Instance { get { return mInstance; } }

	private OnGestureDelegate		mUpdateGestureCallback;

	public delegate void OnClickEvent(RaycastHit hit);
	public delegate void OnDragFinishedEvent(int fingerCount);

	private OnClickEvent			mOnClick;
	public OnClickEvent OnClick { get { return mOnClick; } set { mOnClick = value; } }
	private OnDragFinishedEvent		mOnDragFinished;
	public OnDragFinishedEvent OnDragFinished { set { mOnDragFinished = value; } }

	private float					mInitialDistance = 10f;

	private float					mMinDistance = 10.0f;
	private float					mMaxDistance = 30.0f;
	private float					mPitchSensitivity = 45f;

	private float					mMinYaw = -75.0f;
	private float					mMaxYaw = 75.0f;

	private bool					mClampPitchAngle = true;
	private float					mMinPitch = -20.0f;
	private float					mMaxPitch = 80.0f;

	private float					mPinchZoomSensitivity = 5f;
    private float                   mSmoothZoomSpeed = 5f;
	private float					mSmoothOrbitSpeed = 10f;
	private float					mSmoothPanningSpeed = 10f;
	/// <summary>
	/// Default panning speed, which ResetCamera and FocusOnTarget restore into mSmoothPanningSpeed.
	/// </summary>
	private float					mOriSmoothPanningSpeed;

	private float					mTiltYaw = -45.0f;

	public Camera					MainCamera;
	public Transform				Target;
	private Transform				mPlayer = null;
	private Vector3					mIdealPanOffset = Vector3.zero;
	private Vector3					mPanOffset = Vector3.zero;
	private float					mDistance = 10.0f;
	private float					mResetTime;
	/// <summary>
	/// Private and never set to true in this class, so the IdealYaw setter never clamps yaw.
	/// </summary>
	private bool					mClampYawAngle;
	private float					mYaw, mPitch, mInitYaw, mInitPitch;
	public float					Yaw { get { return mYaw; } }
	/// <summary>
	/// Gesture handlers write these targets; Apply moves mDistance, mYaw and mPitch toward them
	/// each frame.
	/// </summary>
	private float					mIdealDistance, mIdealYaw, mIdealPitch;
	public float					IdealDistance { get { return mIdealDistance; } set { mIdealDistance = Mathf.Clamp(value, mMinDistance, mMaxDistance); } }
	public float					IdealYaw { get { return mIdealYaw; } set { mIdealYaw = mClampYawAngle ? ClampAngle(value, mMinYaw, mMaxYaw) : value;  } }
	public float					Pitch { get { return mPitch; } }
	public float					IdealPitch { get { return mIdealPitch; } set { mIdealPitch = mClampPitchAngle ? ClampAngle(value, mMinPitch, mMaxPitch) : value;  } }
	public Vector3					IdealPanOffset { get { return mIdealPanOffset; } set { mIdealPanOffset = value; } }
	public Vector3					PanOffset { get  { return mPanOffset; } set { mPanOffset = value; } }

	public TwistRecognizer			mTwistRecognizer;
	public DragRecognizer			mTwoFingerDrag;
	public DragRecognizer			mDragRecognizer;
	public PinchRecognizer			mPinchRecognizer;
	public TapRecognizer			mTapRecognizer;
	private FingerGestures			mFingerGestures;
	public bool						mCameraFollow = false;
	public bool						mFollowState = false;

	private Transform				mPanningPlane;
	private float					mLimitLeft;
	private float					mLimitRight;
	private float					mLimitUp;
	private float					mLimitDown;
	private float					mLimitForward;
	private float					mLimitBack;
	/// <summary>
	/// Time before which one-finger drags are ignored. Two-finger drag, pinch and twist push it 0.3
	/// s ahead so that lifting one finger does not start a pan.
	/// </summary>
	private float					mNextDragTime = 0.0f;
	private bool					mInRotating = false;
	public bool						InRotating { get { return mInRotating; } }
	public enum						ViewType { NormalView, TopView, TiltView }
	private ViewType				mLastViewType;
	private ViewType				mCurrentViewType;
	public ViewType					CurrentViewType { get { return mCurrentViewType; } }

	// just for forbit gesture operation when hit window
	private bool					mIfForbitGestureControl;
	public bool						OverUI { get { return UICamera.activeTouches.Count > 0; } }
	public bool						IfForbitGestureControl { get { return mIfForbitGestureControl; } set { mIfForbitGestureControl = value; } }
	private ForbitGestureOperation	mForbitGestureOperation;
	private ScreenRaycaster			mScreenRaycaster;
	private bool					mIfJustOverUI;
	public bool						IfJustOverUI { get { return mIfJustOverUI; } }
	private bool					mForbitTap = false;

	public bool						IfReleaseCameraControl = false;			// when custom camera move then release
	/// <summary>
	/// Pan speed grows linearly with camera height: at y = 10 it is 0.163 * 10 - 0.739 = 0.891
	/// world units per centimeter of finger movement.
	/// </summary>
	public float					PanningSensitivity { get { return 0.163f * this.transform.position.y - 0.739f; } }
	/// <summary>
	/// Wraps the angle by at most one turn, then clamps it. For example, 370 becomes 10, which
	/// clamps to 25 in the range [25, 75].
	/// </summary>
	private static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
			angle += 360f;
		if (angle > 360)
			angle -= 360f;
		return Mathf.Clamp(angle, min, max);
	}

	private bool	mFollowMode = false;
	public bool		FollowMode {
		set  {
			if (value)
			{
				if (mFollowMode)
					mTempTarget.transform.position = mPlayer.position;
				ResetCamera();
				Target = mPlayer;
			} 
			else if (!value && mFollowMode)
			{
				mTempTarget.transform.position = mPlayer.position;
				Target = mTempTarget.transform;
			}
			mFollowMode = value;
		}
	}
	BaseApp mDungeonsApp;
	bool mIsMultiDungeonsApp;
	public GameObject				mTempTarget;
	public float					PreDistance { get { return mPreDistance; } set { mPreDistance = value; } }
	private float					mPreDistance = 0;

	public float					Distance { get { return mDistance; } }

	public float InitialDistance { get { return mInitialDistance; } }

	public bool ForbitTap { get { return mForbitTap; } set { mForbitTap = value; } }
	void Awake()
	{
		mInstance = this;
		IfReleaseCameraControl = false;
		mIfForbitGestureControl = false;
		ForbitTap = false;
		mIfJustOverUI = false;
		mInRotating = false;
		mFollowMode = false;
		mCurrentViewType = ViewType.NormalView;
		mLastViewType = mCurrentViewType;
	}

	void Start()
	{
	}
	
	/// <summary>
	/// Runs after all Update calls so that the camera reads the target's final position for the
	/// frame.
	/// </summary>
	void LateUpdate()
	{
		// if target is null, not update game camera.
		if (Target == null)
		{
			return;
		}

		if (!mCameraFollow)
		{
			if (IfReleaseCameraControl)
			{
				return;
			}
			Apply();
		}
		else 
		{	
			if (mFollowState)
			{
				// The rotation is left as InitFollowCamera set it; only the position follows.
				transform.position = mPanOffset + Target.position;
			}
		}
	}

	// camera move for gesture
	private void Apply()
	{
		// Each value closes a fraction of deltaTime * speed of its remaining gap. At 60 fps with
		// speed 5 that is about 8% per frame, which gives an ease-out.
		mDistance = Mathf.Lerp(mDistance, IdealDistance, Time.deltaTime * mSmoothZoomSpeed);
		mPitch = Mathf.LerpAngle(mPitch, IdealPitch, Time.deltaTime * mSmoothOrbitSpeed);
		mYaw = Mathf.LerpAngle(mYaw, IdealYaw, Time.deltaTime * mSmoothOrbitSpeed);
		mPanOffset = Vector3.Lerp(mPanOffset, mIdealPanOffset, Time.deltaTime * mSmoothPanningSpeed);
		this.transform.rotation = Quaternion.Euler(mPitch, mYaw, 0);

		Vector3 standPosition = Target.position + mPanOffset;
		// The camera stands mDistance behind the look point along its own forward axis, so the
		// rotation must be assigned first.
		Vector3 posOffset = standPosition - mDistance * this.transform.forward;

		// Left, right, forward and back limits stay 0 until UpdateMoveLimmit runs, which pins x
		// and z to 0. Back must not exceed forward.
		posOffset.x = Mathf.Clamp(posOffset.x, mLimitLeft, mLimitRight);
		posOffset.y = Mathf.Clamp(posOffset.y, mLimitDown, mLimitUp);
		posOffset.z = Mathf.Clamp(posOffset.z, mLimitBack, mLimitForward);

		// When an axis hits a limit, the ideal pan on that axis is rebuilt from last frame's
		// position, because pan = position - target + distance * forward. Further drags then do
		// not pile up offset beyond the border.
		if (posOffset.x == mLimitLeft || posOffset.x == mLimitRight)
			mIdealPanOffset.x = this.transform.position.x - (Target.position.x - (mDistance * this.transform.forward).x);
		if (posOffset.y == mLimitUp || posOffset.y == mLimitDown)
			mIdealPanOffset.y = this.transform.position.y - (Target.position.y - (mDistance * this.transform.forward).y);
		if (posOffset.z == mLimitForward || posOffset.z == mLimitBack)
			mIdealPanOffset.z = this.transform.position.z - (Target.position.z - (mDistance * this.transform.forward).z);

		this.transform.position = posOffset;
	}

	// init default camera follow target
	public void InitFollowCamera(Camera camera, float fov, GameObject target, Vector3 offsetPos, Vector3 offsetRotation)
	{
		// Both flags must be true for LateUpdate to use the fixed-offset branch.
		this.mCameraFollow = true;
		this.mFollowState = true;

		this.MainCamera = camera;
		this.MainCamera.fieldOfView = fov;
		this.Target = target.transform;
		// Used as a world-space offset added to the target position, not as a pan toward an ideal
		// value.
		this.mPanOffset = offsetPos;
		this.transform.rotation = Quaternion.Euler(offsetRotation);
	}

	// init gesture and camera parameter
	public void InitFingerGesture(BaseApp currentDungeonsApp, OnGestureDelegate updateGestureCallback)
	{
        mTempTarget = new GameObject("CameraTarget");
        // A null app passes through this cast as null and InitData returns early. Any other type
        // that is not a MultiBaseApp throws here.
        InitData((MultiBaseApp)currentDungeonsApp);
        mUpdateGestureCallback = updateGestureCallback;
        InstallGestureRecognizers();
	}

	private void InitData(MultiBaseApp dungeonsApp)
	{
		if (dungeonsApp == null || dungeonsApp.Controller == null)
		{	
			return;
		}
		
		mTempTarget.transform.parent = dungeonsApp.mResNode.transform;
		mTempTarget.transform.position = dungeonsApp.Controller.transform.position;
		mTempTarget.transform.eulerAngles = dungeonsApp.Controller.transform.eulerAngles;

		Target = mTempTarget.transform;
		mDungeonsApp = dungeonsApp;
		mPlayer = dungeonsApp.Controller.transform;

		// GVG apps use a farther zoom band, [20, 24.6] starting at 23; all other apps use [10,
		// 14.6] starting at 13.
		if (dungeonsApp is GVGApp)
		{
			mInitialDistance = 23;
			mMinDistance = 20;
			mMaxDistance = 24.6f;
		}
		else
		{
			mInitialDistance = 13;
			mMinDistance = 10;
			mMaxDistance = 14.6f;
		}

		mMinPitch = 25;
		mMaxPitch = 75;
		mPitchSensitivity = 15f;
		mSmoothZoomSpeed = 5;
		mSmoothOrbitSpeed = 8f;

		mPinchZoomSensitivity = 2.5f;
		mOriSmoothPanningSpeed = 5f;
		mSmoothPanningSpeed = 5f;

		MainCamera = Camera.main;
		MainCamera.fieldOfView = 60;
		// Fixes the start rotation at pitch 60, yaw 0. The next two lines take these as the
		// initial and ideal angles, and 60 lies inside the pitch range [25, 75].
		this.transform.eulerAngles = Vector3.right * 60f;
		// Assigned through the setters, so the values are clamped by the ranges set just above.
		IdealDistance = mDistance = mInitialDistance;
		IdealYaw = mYaw = mInitYaw = transform.eulerAngles.y;
		IdealPitch = mPitch = mInitPitch = transform.eulerAngles.x;

		mLimitUp = 30f;
		mLimitDown = 0;

		// A yaw-only helper whose right and forward axes map finger drags to ground-plane pan
		// directions.
		mPanningPlane = (new GameObject("PanningPlane")).transform;
		mPanningPlane.rotation = Quaternion.identity;
		mPanningPlane.parent = dungeonsApp.mResNode.transform;

		GameObject fingerObject = (GameObject)AssetsBridge.Instance.LoadLocalAsset("SmallAssets/FingerGestures", true);
		fingerObject.transform.parent = dungeonsApp.mResNode.transform;
		mFingerGestures = fingerObject.GetComponent<FingerGestures>();
		mFingerGestures.makePersistent = false;
	}


	private void InstallGestureRecognizers()
	{
		// First pass: picks existing recognizers by their event message name. The drag, pinch,
		// twist and tap entries are then replaced below by a plain lookup by type.
		List<GestureRecognizer> list = new List<GestureRecognizer>(base.GetComponents<GestureRecognizer>());
		mDragRecognizer = list.Find((GestureRecognizer r) => { return r.EventMessageName == "OnDrag"; }) as DragRecognizer;
		mTwoFingerDrag = list.Find((GestureRecognizer r) => { return r.EventMessageName == "OnTwoFingerDrag"; }) as DragRecognizer;
		mPinchRecognizer = list.Find((GestureRecognizer r) => { return r.EventMessageName == "OnPinch"; }) as PinchRecognizer;
		mTwistRecognizer = list.Find((GestureRecognizer r) => { return r.EventMessageName == "OnTwist"; }) as TwistRecognizer;
		mTapRecognizer = list.Find((GestureRecognizer r) => { return r.EventMessageName == "OnTap"; }) as TapRecognizer;

		mForbitGestureOperation = base.gameObject.GetComponent<ForbitGestureOperation>();
		if (mForbitGestureOperation == null) mForbitGestureOperation = base.gameObject.AddComponent<ForbitGestureOperation>();

		mScreenRaycaster = base.gameObject.GetComponent<ScreenRaycaster>();
		if (mScreenRaycaster == null) mScreenRaycaster = base.gameObject.AddComponent<ScreenRaycaster>();
		if (mScreenRaycaster != null)
		{
			// Starts with every layer bit set and clears bits 9, 10, 11 and 14. Each bit is set at
			// that point, so each subtraction clears exactly one bit.
			mScreenRaycaster.IgnoreLayerMask = ~0;
			mScreenRaycaster.IgnoreLayerMask -= 1 << 11;
			mScreenRaycaster.IgnoreLayerMask -= 1 << 10;
			mScreenRaycaster.IgnoreLayerMask -= 1 << 9;
			mScreenRaycaster.IgnoreLayerMask -= 1 << 14;
		}

		// drag to move
		mDragRecognizer = base.gameObject.GetComponent<DragRecognizer>();
		if (mDragRecognizer == null) mDragRecognizer = base.gameObject.AddComponent<DragRecognizer>();
		if (mDragRecognizer)
		{
			mDragRecognizer.RequiredFingerCount = 1;
			mDragRecognizer.IsExclusive = true;
			mDragRecognizer.MaxSimultaneousGestures = 1;
			mDragRecognizer.SendMessageToSelection = GestureRecognizer.SelectionType.None;
			// Drags are routed through ForbitGestureOperation, which gets the say on whether a
			// drag may begin.
			mDragRecognizer.Delegate = mForbitGestureOperation;
		}

		// two fingers to pitch
		if (mTwoFingerDrag == mDragRecognizer) mTwoFingerDrag = null;
		if (mTwoFingerDrag == null) mTwoFingerDrag = base.gameObject.AddComponent<DragRecognizer>();
		if (mTwoFingerDrag)
		{
			mTwoFingerDrag.RequiredFingerCount = 2;
			mTwoFingerDrag.IsExclusive = true;
			mTwoFingerDrag.MaxSimultaneousGestures = 2;
			mTwoFingerDrag.ApplySameDirectionConstraint = true;
			mTwoFingerDrag.IsExclusive = true;
			// The renamed message makes the recognizer call OnTwoFingerDrag instead of OnDrag.
			mTwoFingerDrag.EventMessageName = "OnTwoFingerDrag";
		}

		// two fingers to pinch
		mPinchRecognizer = base.gameObject.GetComponent<PinchRecognizer>();
		if (mPinchRecognizer == null) mPinchRecognizer = base.gameObject.AddComponent<PinchRecognizer>();
		if (mPinchRecognizer)
        {
			mPinchRecognizer.RequiredFingerCount = 2;
			mPinchRecognizer.IsExclusive = true;
			mPinchRecognizer.MaxSimultaneousGestures = 1;
		}

		// two fingers to twist
		mTwistRecognizer = base.gameObject.GetComponent<TwistRecognizer>();
		if (mTwistRecognizer == null) mTwistRecognizer = base.gameObject.AddComponent<TwistRecognizer>();
        if (mTwistRecognizer)
        {
			mTwistRecognizer.RequiredFingerCount = 2;
			mTwistRecognizer.IsExclusive = true;
			mTwistRecognizer.MaxSimultaneousGestures = 1;
			mTwistRecognizer.Raycaster = mScreenRaycaster;
        }

		// single finger to tap
		mTapRecognizer = base.gameObject.GetComponent<TapRecognizer>();
		if (mTapRecognizer == null) mTapRecognizer = base.gameObject.AddComponent<TapRecognizer>();
		if (mTapRecognizer)
        {
			mTapRecognizer.RequiredFingerCount = 1;
			mTapRecognizer.RequiredTaps = 1;
			mTapRecognizer.IsExclusive = true;
			mTapRecognizer.MoveTolerance = 0.75f;
			mTapRecognizer.MaxSimultaneousGestures = 1;
			mTapRecognizer.Raycaster = mScreenRaycaster;
        }
	}

	void OnDrag(DragGesture gesture)
	{
		// forbit to pan when double_finger ing or rotating ing or gesture delay
		if (Time.time < mNextDragTime || UICamera.isOverUI || IfForbitGestureControl)
		{	
			gesture.StartPosition = gesture.Position;
			gesture.LastDelta = Vector2.zero;
			gesture.LastPos = gesture.Position;
			gesture.DeltaMove = Vector2.zero;
			return;
		}

		// Deltas are converted to centimeters and negated. A 2 cm drag to the right at height 10
		// moves the ideal pan 1.78 units along the plane's negative right axis, so the scene
		// follows the finger.
		Vector3 posOffset = PanningSensitivity * (-mPanningPlane.transform.right * gesture.DeltaMove.x.Centimeters() +
                                                -mPanningPlane.transform.forward * gesture.DeltaMove.y.Centimeters());

        IdealPanOffset += posOffset;

        // Starting a drag takes control back from custom moves and leaves follow mode, so the
        // camera stays where it was dragged.
        if (gesture.Phase == ContinuousGesturePhase.Started)
		{	
			IfReleaseCameraControl = false;
			FollowMode = false;
		}
			
		if (gesture.Phase == ContinuousGesturePhase.Ended)
		{	
			if (mOnDragFinished != null)
				mOnDragFinished(1);
		}
	}

	void OnTwoFingerDrag(DragGesture gesture)
	{
		// forbit when rotate
		if (UICamera.isOverUI || IfForbitGestureControl)
		{
            return;
		}

        // Moving up lowers pitch. A 1 cm upward drag at sensitivity 15 subtracts 15 degrees, and
        // the IdealPitch setter clamps the result into [25, 75].
        IdealPitch -= gesture.DeltaMove.y.Centimeters() * mPitchSensitivity;
		
        mNextDragTime = Time.time + 0.3f;
	}

	void OnPinch(PinchGesture gesture) 
	{
		// forbit pinch when double_finger ing or rotating ing or touch ui window
		if (UICamera.isOverUI || IfReleaseCameraControl)
		{
			// special handle when last click ui window, other situation don't control pinch
			float distance = mDistance - gesture.Delta.Centimeters() * mPinchZoomSensitivity;
			if (mCurrentViewType == ViewType.TopView && distance < mDistance)
			{   
				mCurrentViewType = ViewType.TopView;
				SwitchView(ViewType.NormalView);
			}
			return;
		}
		
		// A positive delta, from fingers moving apart, shortens the ideal distance; the setter
		// clamps it to the zoom band.
		IdealDistance -= gesture.Delta.Centimeters() * mPinchZoomSensitivity;
		mNextDragTime = Time.time + 0.3f;
	}

	void OnTwist(TwistGesture gesture)
	{
		// forbit twist when double_finger ing or touch ui window
		if (UICamera.isOverUI || IfForbitGestureControl || IfReleaseCameraControl)
		{	
			return;
		}

        // Applies 80% of the finger twist as a turn about world up.
        Quaternion rotation = Quaternion.AngleAxis(gesture.DeltaRotation * 0.8f, Vector3.up);
        if (rotation.eulerAngles != Vector3.zero)
        {
			// Quaternion.Lerp clamps t to 1, so with the orbit speed of 8 set by InitData the full
			// turn applies at once. Writing mYaw and mIdealYaw as well stops Apply from easing
			// back to the old yaw.
			transform.rotation = Quaternion.Lerp (transform.rotation, rotation * transform.rotation, mSmoothOrbitSpeed);
			// twist directly
			mPanningPlane.transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0); //reset panning plane
			mNextDragTime = Time.time + 0.3f;
			mIdealYaw = mYaw = transform.eulerAngles.y;
        }

		if (gesture.State == GestureRecognitionState.Started)
		{
			mInRotating = true;
		}
		
		if (gesture.State == GestureRecognitionState.Ended)
		{
			mInRotating = false;
			// reset panning plane to Vector3.zero
			mPanningPlane.transform.rotation = Quaternion.identity;
			// Passing true keeps the current pan offset but resets the ideal yaw, so the camera
			// eases back to its default heading after the twist.
			ResetCamera(true);
		}
	}

	void OnTap(TapGesture gesture)
	{
		// forbit tap when touch ui window
		if (UICamera.isOverUI || OverUI || ForbitTap)
		{   
			return;
		}
		
		if (Input.touchCount > 0)
		{
			// A touch that hits a UI element is dropped even when UICamera's flags do not report
			// it.
			if (UICamera.Raycast(Input.GetTouch(0).position))
				return;
		}

		// finish tap and execute callback
		if (gesture.State == GestureRecognitionState.Ended && mOnClick != null)
		{
			// Only the finished tap reaches the listener, carrying the 3D hit from the screen
			// raycaster.
			mOnClick(gesture.Raycast.Hit3D);
		}
	}

	/// <summary>
	/// Removes the recognizers and helpers created by InitFingerGesture and nulls the fields, so
	/// OnDestroy's null checks skip them later.
	/// </summary>
	public void UnloadGesture()
	{
		mUpdateGestureCallback = null;
		Destroy(mTwoFingerDrag);
		mTwoFingerDrag = null;
		Destroy(mPinchRecognizer);
		mPinchRecognizer = null;
		Destroy(mDragRecognizer);
		mDragRecognizer = null;
		Destroy(mTwistRecognizer);
		mTwistRecognizer = null;
		Destroy(mTapRecognizer);
		mTapRecognizer = null;
		Destroy(mForbitGestureOperation);
		mForbitGestureOperation = null;
		Destroy(mScreenRaycaster);
		mScreenRaycaster = null;
		Destroy(mFingerGestures);
		mFingerGestures = null;
	}

	//<<------>>//<<------>>//<<------>>//<<------ custom move
	public void ResetCamera(bool twist = false, float distance = 0)
	{
		mIdealPanOffset = twist ? mIdealPanOffset : Vector3.zero;
		mIdealDistance = distance != 0f ? distance : mIdealDistance;
		// TiltView returns to the tilt yaw of -45; every other view returns to yaw 0.
		mIdealYaw = mCurrentViewType == ViewType.TiltView ? mTiltYaw : 0f;
		mSmoothPanningSpeed = mOriSmoothPanningSpeed;
		mPanOffset += mTempTarget.transform.position - mPlayer.position;
		mTempTarget.transform.position = mPlayer.position;
		Target = mTempTarget.transform;
	}

	public void FocusOnTarget(Vector3 position)
	{
		mIdealPanOffset = Vector3.zero;
		mIdealYaw = mCurrentViewType == ViewType.TiltView ? mTiltYaw : 0f;
		mSmoothPanningSpeed = mOriSmoothPanningSpeed;
		// Uses the same offset swap as ResetCamera, so the view glides to the position instead of
		// jumping.
		mPanOffset += mTempTarget.transform.position - position;
		mTempTarget.transform.position = position;
		Target = mTempTarget.transform;
	}


	public void SwitchView(ViewType viewType)
	{
		mLastViewType = mCurrentViewType;
		mCurrentViewType = viewType;

		IfReleaseCameraControl = false;
		switch (viewType)
		{
		case ViewType.NormalView:
			IdealYaw = mInitYaw;
			Target = mPlayer;
			IdealDistance = mDistance;
			mPanningPlane.transform.rotation = Quaternion.Euler(Vector3.up * mInitYaw);
			ResetCamera();
			break;
		case ViewType.TiltView:
			IdealYaw = mTiltYaw;
			IdealDistance = mDistance;
			mPanningPlane.transform.rotation = Quaternion.Euler(Vector3.up * mTiltYaw);
			break;
		// TopView, and any other value, only records the view type.
		default:
			break;
		}
	}

	public void FocusObject(Vector3 targetPos, float distance = 0)
	{
		mIdealDistance = distance == 0 ? mInitialDistance : distance;
		// Expressed as a pan from the current target, so Apply eases the view there at the given
		// or initial distance.
		mIdealPanOffset = targetPos - Target.transform.position;
		mIdealYaw = mInitYaw;
		mIdealPitch = mInitPitch;
	}

	public IEnumerator CustomMoveWithBack(Vector3 customTarget, float moveTime)
	{
		// Holding this flag makes LateUpdate skip Apply for the tween's duration.
		IfReleaseCameraControl = true;		
		
		Hashtable moveParam = new Hashtable();
		moveParam.Add("position", customTarget - mDistance * this.transform.forward);
		moveParam.Add("time", moveTime);
		moveParam.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo (MainCamera.gameObject, moveParam);

		// After the wait, both pan offsets are zeroed and Apply takes over again, placing the
		// camera from Target.
		yield return new WaitForSeconds(moveTime);
		mIdealPanOffset = Vector3.zero;
		mPanOffset = Vector3.zero;
		IfReleaseCameraControl = false;
		IfForbitGestureControl = false;
	}

	public void MoveToFocusTarget(Vector3 customTarget, float moveTime)
	{
		// The completion callback does nothing, so control stays released until
		// ReleaseCustomMove's completion or another method clears the flag.
		IfReleaseCameraControl = true;		

		Hashtable moveParam = new Hashtable();
		moveParam.Add("position", customTarget - mDistance * this.transform.forward);
		moveParam.Add("time", moveTime);
		moveParam.Add("easetype", iTween.EaseType.linear);
		moveParam.Add("oncomplete", "MoveToFocusTargetComplete");
		moveParam.Add("oncompletetarget", gameObject);
		iTween.MoveTo (MainCamera.gameObject, moveParam);
	}

	private void MoveToFocusTargetComplete()
	{
	}

	public void MoveToTargetPos(Vector3 targetPos, float moveTime = 0.4f)
	{
		Hashtable moveParam = new Hashtable();
		IfReleaseCameraControl = true;		
			
		moveParam.Add("position", targetPos);
		moveParam.Add("time", moveTime);
		moveParam.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo (MainCamera.gameObject, moveParam);
	}

	public void ReleaseCustomMove(float moveTime = 0.4f)
	{   
		Hashtable moveParam = new Hashtable();
		
		// Aims at the spot Apply would pick with zero pan, so the hand-back to gesture control
		// does not jump.
		Vector3 targetPos = Target.position - mDistance * this.transform.forward;
		iTween.Stop (this.gameObject);
		moveParam.Add("position", targetPos);
		moveParam.Add("time", moveTime);
		moveParam.Add("easetype", iTween.EaseType.linear);
		moveParam.Add("oncomplete", "CompleteReleaseCustomCamera");
		moveParam.Add("oncompletetarget", gameObject);
		iTween.MoveTo (MainCamera.gameObject, moveParam);
	}

	void CompleteReleaseCustomCamera()
	{
		// Zeroing both pan values matches the zero-pan spot tweened to above.
		IfReleaseCameraControl = false;
		mIdealPanOffset = Vector3.zero;
		mPanOffset = Vector3.zero;
	}

	public void ShakeCamera(Vector3 shakeAmount, float shakeTime, bool continueReleaseControl = false)
	{
		StartCoroutine(_ShakeCamera(shakeAmount, shakeTime, continueReleaseControl));
	}

	IEnumerator _ShakeCamera(Vector3 shakeAmount, float shakeTime, bool continueReleaseControl)
	{
		// Gesture easing is paused for the shake's duration and resumes after it.
		IfReleaseCameraControl = true;

		Hashtable shakeParam = new Hashtable();
		shakeParam.Add("amount", shakeAmount);
		shakeParam.Add("time", shakeTime);
		iTween.ShakePosition(gameObject, shakeParam);

		yield return new WaitForSeconds(shakeTime);
		IfReleaseCameraControl = false;
	}

	public Vector3 GetObserveAreaPos(List<Vector3> areaPoints)
	{
		// Reads the first element, so an empty list throws.
		Vector3 minPos = areaPoints[0];
		Vector3 maxPos = areaPoints[0];
		Vector3 maxZPos = areaPoints[0];
		Vector3 minZPos = areaPoints[0];
		
		Vector3 areaPos = Vector3.zero;
		Vector3 cameraPos = Vector3.zero;
		Vector2 t = Vector2.zero;				// target point of camera
		
		// caculate base
		float fov = MainCamera.fieldOfView;
		float areaRadius = 0;
		float fovArc = 0;
		float areaDistance = 0;
		foreach (Vector3 point in areaPoints)
		{
			if (point.x < minPos.x)
			{
				minPos = point;
			}
			if (point.x > maxPos.x)
			{
				maxPos = point;
			}
			if (point.z > maxZPos.z)
			{
				maxZPos = point;
			}
			if (point.z < minZPos.z)
			{
				minZPos = point;
			}
		}
		areaPos.x = (minPos.x + maxPos.x) * 0.5f;
		areaPos.z = (maxZPos.z + minZPos.z) * 0.5f;
		// Takes three times the larger x or z extent, kept within [24, 36]. For points spanning x
		// 0..6 and z 0..4: max(6, 4) * 3 = 18, which rises to 24. With fov 60, the distance is 12
		// / tan 30° ≈ 20.8.
		areaRadius = Mathf.Max((maxPos.x - minPos.x), (maxZPos.z - minZPos.z)) * 3f;
		areaRadius = Mathf.Clamp(areaRadius, 24, 36);
		fovArc = (fov / 2) * Mathf.Deg2Rad;
		areaDistance = (areaRadius / 2) / Mathf.Tan(fovArc);
		
		
		// calculate camera position
		cameraPos = areaPos - transform.rotation * Vector3.forward * areaDistance;
		return cameraPos;
	}

	public void UpdateMoveLimmit(Vector4 border)
	{
		// Each side is widened by a margin. A border of (0, 50, 40, -10) gives left -2, right 52,
		// forward 35 and back -20. The z and w values pull both z limits backward.
		mLimitLeft = border.x - 2;
		mLimitRight = border.y + 2;
		mLimitForward = border.z - 5;
		mLimitBack = border.w - 10;
	}

	public void FocueTarget()
	{
		StartCoroutine(_FocusTarget());
	}

	IEnumerator _FocusTarget()
	{
		// Clearing follow state stops LateUpdate from overwriting the position while the camera
		// moves 5 units forward at 10 units per second, which takes about half a second.
		this.mFollowState = false;
		Vector3 targetPos = this.transform.position + this.transform.forward * 5f;
		float speed = 10;
		while (Vector3.Distance(this.transform.position, targetPos) > 0.1f)
		{
			this.transform.position = Vector3.MoveTowards(this.transform.position, targetPos, speed * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
	}

	public void MoveTo(Vector3 targetPos, float moveTime)
	{
		// Follow state is cleared so that LateUpdate does not snap the camera back to the target
		// during the tween.
		mFollowState = false;
		Hashtable moveParam = new Hashtable();
		moveParam.Add("position", targetPos);
		moveParam.Add("time", moveTime);
		moveParam.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(this.gameObject, moveParam);
	}

	public void RotateTo(Vector3 eulerAngle, float rotationTime)
	{
		Hashtable moveParam = new Hashtable();
		moveParam.Add("rotation", eulerAngle);
		moveParam.Add("time", rotationTime);
		moveParam.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo(this.gameObject, moveParam);
	}

	public void OnDestroy()
	{
		// Each null check skips components that UnloadGesture already destroyed and cleared.
		if (mForbitGestureOperation != null)
		{
			Destroy(mForbitGestureOperation);
			mForbitGestureOperation = null;
		}

		if (mScreenRaycaster != null)
		{
			Destroy(mScreenRaycaster);
			mScreenRaycaster = null;
		}
		if (mDragRecognizer != null) 
		{
			Destroy(mDragRecognizer);
			mDragRecognizer = null;
		}
		if (mFingerGestures != null) 
		{
			Destroy(mFingerGestures);
			mFingerGestures = null;
		}
		if (mTwoFingerDrag != null) 
		{
			Destroy(mTwoFingerDrag);
			mTwoFingerDrag = null;
		}
		if (mPinchRecognizer != null)
		{
			Destroy(mPinchRecognizer);
			mPinchRecognizer = null;
		}
		if (mTwistRecognizer != null)
		{
			Destroy(mTwistRecognizer);
			mTwistRecognizer = null;
		}
		if (mTapRecognizer != null)
		{
			Destroy(mTapRecognizer);
			mTapRecognizer = null;
		}
	}
}
