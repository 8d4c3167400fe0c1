/*
 * Animates a door in the multi-dungeon scene that opens, sends the player to another spot, and
 * closes again. Init finds the door's Animation, smoke object and vine WaterEffect among its
 * parent's children. Beging blocks taps and gestures, plays the door animation forward, scrolls
 * the vine and restarts the smoke. One second later Update marks the door open and paths the
 * player to TargetPos. End, accepted only once the door is open, plays the animation backward and
 * reverses the vine, and Update restores input one second after that.
 */
using WelbeDex.Classes.Net.Protocol;
using ElvaZoEngine.Utils;

public class MultiTransmitBridgeEventBehaviour : EventBehaviour
{
	private UnityEngine.GameObject mSmokePS;
	private UnityEngine.Animation mAnimation;
	private WaterEffect mVineEffect;
	private float mBeginTime;
	private bool mIsBegin;
	private float mEndTime;
	private bool mIsEnd;
	private bool mIsDoorOpen;
	private UnityEngine.Vector3 mTargetPos = UnityEngine.Vector3.zero;

	public MultiTransmitBridgeEventBehaviour()
	{}

	/// <summary>
	/// Sets the id and app directly with no event attached. It reads transform.parent, so this
	/// object must already sit under the door. The child names must match exactly, or those fields
	/// stay null.
	/// </summary>
	public void Init(int id, BaseApp baseApp)
	{
		Id = id;
		mBaseApp = baseApp;

		mEvent = null;

		mBeginTime = 0;
		mIsBegin = false;
		mEndTime = 0;
		mIsEnd = false;

		UnityEngine.Transform door = transform.parent;
		mAnimation = door.GetComponentInChildren<UnityEngine.Animation>();

		for (int i = 0; i < door.childCount; i++)
		{
			UnityEngine.Transform obj = door.GetChild(i);

			if (obj.name == "CSD_wall_down_smoke")
			{
				mSmokePS = obj.gameObject;
			}
			else if (obj.name == "CSD_tengman")
			{
				mVineEffect = obj.GetComponent<WaterEffect>();
			}
		}
	}

	public override void Visible()
	{}

	/// <summary>
	/// Ignored while opening or closing is still in progress, and it returns false in every case.
	/// </summary>
	public override bool Beging()
	{
		if (mIsBegin || mIsEnd)
		{
			return false;
		}

		LogListener.Log("房间传送事件被触发");

		// 屏蔽点击，手势
		GameCamera.Instance.ForbitTap = true;
		GameCamera.Instance.IfForbitGestureControl = true;

		// 门开始打开
		mBeginTime = UnityEngine.Time.realtimeSinceStartup;
		mIsBegin = true;
		mIsEnd = false;
		mIsDoorOpen = false;

		// 播放门开始打开动画
		if (null != mAnimation)
		{
			UnityEngine.AnimationState state = mAnimation["CSD_wall_down"];
			// Rewinds to the start at normal speed so each trigger replays the opening from the
			// closed pose.
			state.time = 0;
			state.speed = 1;

			mAnimation.Play("CSD_wall_down");

			LogListener.Log("正在播放房间传送动画：" + mAnimation.name);
		}

		// 播放门打开过程中藤蔓逐渐消失
		if (null != mVineEffect)
		{
			mVineEffect.IsTexOffsetY = true;
			mVineEffect.ScrollUVSpeed = 0.5f;
		}

		// 启动门打开瞬间粒子发射
		if (null != mSmokePS)
		{
			// Turning the smoke off and on again makes it start over from its beginning.
			mSmokePS.SetActive(false);
			mSmokePS.SetActive(true);
		}

		return false;
	}

	public override void CheckRange(UnityEngine.Vector3 playerPos)
	{}

	public override void Destroy()
	{}

	public override void Doing()
	{}

	/// <summary>
	/// Does nothing until Update has set mIsDoorOpen, so an early call is dropped rather than
	/// queued.
	/// </summary>
	public override void End()
	{
		if (!mIsDoorOpen)
		{
			return;
		}

		mEndTime = UnityEngine.Time.realtimeSinceStartup;
		mIsEnd = true;

		// 播放门闭合动画
		if (mIsDoorOpen && null != mAnimation)
		{
			UnityEngine.AnimationState state = mAnimation["CSD_wall_down"];
			// Starting at the clip's length with speed -1 plays the same clip backward, closing
			// the door.
			state.time = state.clip.length;
			state.speed = -1;

			mAnimation.Play("CSD_wall_down");

			LogListener.Log("正在倒播房间传送动画：" + mAnimation.name);
		}

		// 播放门闭合过程中藤蔓逐渐出现
		if (mIsDoorOpen && null != mVineEffect)
		{
			mVineEffect.IsTexOffsetY = true;
			mVineEffect.ScrollUVSpeed = -0.5f;
		}
	}

	/// <summary>
	/// Write-only target for the player's path; it must be set before the one-second opening delay
	/// ends.
	/// </summary>
	public UnityEngine.Vector3 TargetPos
	{
		set
		{
			mTargetPos = value;
		}
	}

	private void Update()
	{
		float time = UnityEngine.Time.realtimeSinceStartup;

		// For example, with Beging at 10.0 s, the first frame at or after 11.0 s opens the door
		// and starts the path. Clearing mIsBegin makes this happen only once.
		if (mIsBegin && time - mBeginTime >= 1)
		{
			mIsDoorOpen = true;

			if (null != mVineEffect)
			{
				mVineEffect.IsTexOffsetY = false;
			}

			var app = mBaseApp as MultiDungeonsApp;
			var ctrl = app.Controller as MultiDungeonsController;
			ctrl.StartPath(ctrl.transform.position, mTargetPos, true);

			mIsBegin = false;
		}

		// Taps and gestures stay blocked from Beging until one second after End.
		if (mIsEnd && time - mEndTime >= 1)
		{
			mIsDoorOpen = false;

			if (null != mVineEffect)
			{
				mVineEffect.IsTexOffsetY = false;
			}

			GameCamera.Instance.ForbitTap = false;
			GameCamera.Instance.IfForbitGestureControl = false;

			mIsEnd = false;
		}
	}
}
