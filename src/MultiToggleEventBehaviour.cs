/*
 * Runs a map point in the multi-dungeon scene that shows a confirm/cancel tips window when
 * triggered and asks the server to activate a group of ground tiles. Visible creates a locked pair
 * and an unlocked pair of marker effects. Unlock, StartUnlock and Lock switch which pair is shown,
 * tracked by bLocked, and trigger enter/exit hide or show the first effect of the current pair.
 * Beging opens a dialogue whose callback opens the tips window, highlights the target ground group
 * and moves the camera over it. Confirm and cancel each register a reply handler before sending
 * their request: a confirm reply activates the ground and schedules End, and a cancel reply
 * restores movement and camera. End and Destroy release the effects and window, and Destroy also
 * removes the event's ground object.
 */
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using ElvaZoEngine.Utils;
using System.IO;

public class MultiToggleEventBehaviour : EventBehaviour
{
	private UnityEngine.GameObject mUnlockTipsEffectFirstPart;
	private UnityEngine.GameObject mUnlockTipsEffectSecondPart;

	private UnityEngine.GameObject mLockTipsEffectFirstPart;
	private UnityEngine.GameObject mLockTipsEffectSecondPart;

	private List<UnityEngine.GameObject> mActiveAreaEffect;
	private UI_PreEventTips_Logic mPreEventTipsView;

	private List<Ground> mGroundList;
	private MultiDungeonsMSG[] mPlayerMSG;

	private string mEventTitleText = string.Empty;
	private string mEventDescText = string.Empty;

	private string mEventConfirmBtnText = string.Empty;

	/// <summary>
	/// Starts locked and Init sets it back to true. ShowEventTips reads it to decide whether the
	/// window gets a working confirm button, and IsLocked exposes it.
	/// </summary>
	private bool bLocked = true;

	// if enter the event's collider the value is true
	private bool nEnter;

	/// <summary>
	/// The empty body replaces the base Awake without calling it, so setup happens in Init and
	/// Visible instead.
	/// </summary>
	protected override void Awake()
	{}

	/// <summary>
	/// After base initialization, caches the title and confirm-button text from the localization
	/// table and resets the lock flag.
	/// </summary>
	public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
	{
		base.Init(id, gid, e, baseApp);

		mEventTitleText = LTLocalization.Get(928240001);
		mEventConfirmBtnText = LTLocalization.Get(928240003);

		bLocked = true;
	}

	public override void Visible()
	{
		TLog.Trace("初始化触发点事件", "GID={0},ID={1}", mEvent.EventBehaviour.Gid, mEvent.Idx);
		mEvent.State = BaseEvent.EState.STARTED;

		// Each of the four effects is created at the event position under this transform. If
		// loading fails, an empty placeholder GameObject takes its place, so later SetActive and
		// Destroy calls always have an object to work on.
		mLockTipsEffectFirstPart = GUIBridge.Instance.CreatEffect("Fx_activationpoint_01", mEvent.Position, UnityEngine.Quaternion.identity, transform);
		if (null == mLockTipsEffectFirstPart)
		{
			mLockTipsEffectFirstPart = new UnityEngine.GameObject("ERROR_Fx_activationpoint_01");
			TLog.Trace("Fx_activationpoint_rec_01资源未被加载到!");
		}
		else
		{
			mLockTipsEffectFirstPart.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
		}

		mLockTipsEffectSecondPart = GUIBridge.Instance.CreatEffect("Fx_activationpoint_rec_01", mEvent.Position, UnityEngine.Quaternion.identity, transform);
		if (null == mLockTipsEffectSecondPart)
		{
			mLockTipsEffectSecondPart = new UnityEngine.GameObject("ERROR_Fx_activationpoint_rec_01");
			TLog.Trace("Fx_activationpoint_rec_02资源未被加载到!");
		}
		else
		{
			mLockTipsEffectSecondPart.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
		}

		mUnlockTipsEffectFirstPart = GUIBridge.Instance.CreatEffect("Fx_activationpoint_02", mEvent.Position, UnityEngine.Quaternion.identity, transform);
		if (null == mUnlockTipsEffectFirstPart)
		{
			mUnlockTipsEffectFirstPart = new UnityEngine.GameObject("ERROR_Fx_activationpoint_02");
			TLog.Trace("Fx_activationpoint_01资源未被加载到!");
		}
		else
		{
			mUnlockTipsEffectFirstPart.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
		}

		mUnlockTipsEffectSecondPart = GUIBridge.Instance.CreatEffect("Fx_activationpoint_rec_02", mEvent.Position, UnityEngine.Quaternion.identity, transform);
		if (null == mUnlockTipsEffectSecondPart)
		{
			mUnlockTipsEffectSecondPart = new UnityEngine.GameObject("ERROR_Fx_activationpoint_rec_02");
			TLog.Trace("Fx_activationpoint_02资源未被加载到!");
		}
		else
		{
			mUnlockTipsEffectSecondPart.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// Clears the lock at once. If the player is outside the trigger, it plays a turn effect
	/// parented here and calls Unlock after 0.4 s to swap the markers. If the player is inside,
	/// only the flag changes and no marker swap happens here.
	/// </summary>
	public void StartUnlock()
	{
		bLocked = false;

		if (!nEnter)
		{
			var go = GUIBridge.Instance.CreatEffect("Fx_activationpoint_turn");
			if (null != go)
			{
				go.transform.parent = transform;
				go.transform.localPosition = UnityEngine.Vector3.zero;
				go.transform.localRotation = UnityEngine.Quaternion.identity;
				go.transform.localScale = UnityEngine.Vector3.one;
			}

			// Invoke looks the method up by its string name, so renaming Unlock silently stops
			// this call from running.
			Invoke("Unlock", 0.4f);
		}
	}

	/// <summary>
	/// Shows the unlocked pair, hides the locked pair and re-enables this object's collider so
	/// trigger callbacks can fire again.
	/// </summary>
	public void Unlock()
	{
		bLocked = false;

		if (mLockTipsEffectFirstPart != null)
		{
			mLockTipsEffectFirstPart.SetActive(false);
		}

		if (mLockTipsEffectSecondPart != null)
		{
			mLockTipsEffectSecondPart.SetActive(false);
		}

		if (mUnlockTipsEffectFirstPart != null)
		{
			mUnlockTipsEffectFirstPart.SetActive(true);
		}

		if (mUnlockTipsEffectSecondPart != null)
		{
			mUnlockTipsEffectSecondPart.SetActive(true);
		}

		UnityEngine.Collider collider = gameObject.GetComponent<UnityEngine.Collider>();
		if (null != collider)
		{
			collider.enabled = true;
		}
	}

	/// <summary>
	/// Reverses Unlock for the four effects only; the collider is left in whatever state it is in.
	/// </summary>
	public void Lock()
	{
		bLocked = true;

		if (mLockTipsEffectFirstPart != null)
		{
			mLockTipsEffectFirstPart.SetActive(true);
		}

		if (mLockTipsEffectSecondPart != null)
		{
			mLockTipsEffectSecondPart.SetActive(true);
		}

		if (mUnlockTipsEffectFirstPart != null)
		{
			mUnlockTipsEffectFirstPart.SetActive(false);
		}

		if (mUnlockTipsEffectSecondPart != null)
		{
			mUnlockTipsEffectSecondPart.SetActive(false);
		}
	}

	/// <summary>
	/// Moves the event to DOING and opens its trigger dialogue, which calls ShowEventTips as its
	/// callback.
	/// </summary>
	public override bool Beging()
	{
		mEvent.State = BaseEvent.EState.DOING;

		GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, ShowEventTips);

		return true;
	}

	private void ShowEventTips(UnityEngine.GameObject btn)
	{
		// Allows only one tips window per event. The reference is cleared by either server reply,
		// by End and by Destroy.
		if (null != mPreEventTipsView)
		{
			return;
		}

		var preEventTipsGO = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PreEventTips, GUIBridge.UI_Root);
		if (null != preEventTipsGO)
		{
			mPreEventTipsView = preEventTipsGO.AddComponent<UI_PreEventTips_Logic>();

			// While locked, the window shows the locked text, gets no confirm callback and has its
			// confirm collider disabled, so only cancel works. While unlocked, confirm is wired to
			// _OnConfirmDelegate. Both show the current vigor and the coefficient rounded to an
			// int, e.g. 3.4 shows as 3.
			if (bLocked)
			{
				mPreEventTipsView.OpenUI(PlayerPrefsBridge.Instance.Vigor,
				                         UnityEngine.Mathf.RoundToInt(mEvent.Coefficient),
				                         0.48f,
				                         mEventTitleText,
				                         LTLocalization.Get(928240004),
				                         mEventConfirmBtnText
				                         , null, _OnCancleDelegate, true);
				mPreEventTipsView.DeactiveConfirmBtnCollider();
			}
			else
			{
				mPreEventTipsView.OpenUI(PlayerPrefsBridge.Instance.Vigor,
				                         UnityEngine.Mathf.RoundToInt(mEvent.Coefficient),
				                         0.48f,
				                         mEventTitleText,
				                         LTLocalization.Get(928240002),
				                         mEventConfirmBtnText,
				                         _OnConfirmDelegate,
				                         _OnCancleDelegate,
				                         true);

				mPreEventTipsView.ActiveConfirmBtnCollider();
			}

			DisplayAcitveAreaTips();
		}
	}

	/// <summary>
	/// Runs only while mActiveAreaEffect is null. It casts mBaseApp to MultiDungeonsApp and mEvent
	/// to ToggleEvent to find the ground group for the event's layer. For each child it places a
	/// box effect at the child's position flattened to y=0, puts a question mark at the average of
	/// those points, and moves the camera to a position computed from the points.
	/// </summary>
	private void DisplayAcitveAreaTips()
	{
		if (null != mActiveAreaEffect)
		{
			return;
		}

		var mdApp = mBaseApp as MultiDungeonsApp;

		var gg = mdApp.GetGroundGroup(((ToggleEvent)mEvent).Layer);
		if (null == gg)
		{
			return;
		}

		var arrEff = new List<UnityEngine.Vector3>();
		var childList = gg.GroundChild;

		GameCamera.Instance.PreDistance = GameCamera.Instance.Distance;

		mActiveAreaEffect = new List<UnityEngine.GameObject>();
		var sumPos = UnityEngine.Vector3.zero;
		foreach (Ground g in childList)
		{
			UnityEngine.Vector3 v3 = g.Position;
			v3.y = 0;
			arrEff.Add(v3);

			var eff = GUIBridge.Instance.CreatEffect("Fx_activation_box");
			if (null != eff)
			{
				eff.transform.parent = transform;
				eff.transform.position = v3;
				eff.transform.localRotation = UnityEngine.Quaternion.identity;
				eff.transform.localScale = UnityEngine.Vector3.one;

				mActiveAreaEffect.Add(eff);
			}

			sumPos += v3;
		}

		var quesGo = GUIBridge.Instance.CreatEffect("Fx_activation_question_mark");
		if (null != quesGo)
		{
			quesGo.transform.parent = transform;
			// The divisor is the number of boxes actually created, counted before the question
			// mark is added. For example, boxes at (0,0,0) and (4,0,2) give a sum of (4,0,2) and
			// place the mark at (2,0,1).
			quesGo.transform.position = sumPos / mActiveAreaEffect.Count;
			quesGo.transform.localRotation = UnityEngine.Quaternion.identity;
			quesGo.transform.localScale = UnityEngine.Vector3.one;

			mActiveAreaEffect.Add(quesGo);
		}

		var pando = GameCamera.Instance.GetObserveAreaPos(arrEff);
		GameCamera.Instance.MoveToTargetPos(pando);
	}

	/// <summary>
	/// Destroys every highlight and sets the list to null, so DisplayAcitveAreaTips can build the
	/// highlights again.
	/// </summary>
	private void HideAcitveAreaTips()
	{
		if (null != mActiveAreaEffect)
		{
			foreach (UnityEngine.GameObject go in mActiveAreaEffect)
			{
				UnityEngine.Object.Destroy(go);
			}

			mActiveAreaEffect.Clear();
			mActiveAreaEffect = null;
		}
	}

	/// <summary>
	/// If vigor is below the absolute coefficient (a coefficient of -5 needs vigor 5), it opens the
	/// buy-vigor flow instead. Otherwise it disables the pressed button and both cancel colliders,
	/// stops player movement, and registers S2C_ToggleEventMessage for the ACTIVEGROUND reply
	/// before sending the request, so the handler is in place when the reply arrives.
	/// </summary>
	private void _OnConfirmDelegate(UnityEngine.GameObject btn)
	{
		if (PlayerPrefsBridge.Instance.Vigor < UnityEngine.Mathf.Abs(mEvent.Coefficient))
		{
			GotoBuyVigor(null);
			return;
		}

		var mdApp = mBaseApp as MultiDungeonsApp;

		if (null != btn)
		{
			var collider = btn.GetComponent<UnityEngine.Collider>();
			// The button is expected to carry a Collider; without one, GetComponent returns null
			// and this line throws.
			collider.enabled = false;
		}

		mPreEventTipsView.DeactiveCancleBtnCollider();
		mPreEventTipsView.DeactiveAssistCancleBtnCollider();

		var mdCtr = mdApp.Controller as MultiDungeonsController;
		mdCtr.ForbitMove();

		NetworkApp.Instance.RegisterProtocolHandler(
			ProtocolCategory.MULTIDUNGEON,
			(int)EMDError.ACTIVEGROUND,
			S2C_ToggleEventMessage);
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsToggleEvent());
	}

	/// <summary>
	/// Disables the pressed button and the confirm and assist-cancel colliders. It then registers
	/// the cancel reply handler before sending the cancel request with this object's position.
	/// </summary>
	private void _OnCancleDelegate(UnityEngine.GameObject btn)
	{
		if (null != btn)
		{
			var collider = btn.GetComponent<UnityEngine.Collider>();
			collider.enabled = false;
		}

		mPreEventTipsView.DeactiveConfirmBtnCollider();
		mPreEventTipsView.DeactiveAssistCancleBtnCollider();

		NetworkApp.Instance.RegisterProtocolHandler(
			ProtocolCategory.MULTIDUNGEON,
			(int)EMDError.ACTIVEGROUND_CANCEL,
			S2C_MultiDungeonsCancelEvent);
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsCancelEvent(transform.position));
	}

	/// <summary>
	/// Returns early if the top controller reports that buying is not possible. Otherwise it opens
	/// the add-vigor tips and passes _OnConfirmDelegate to the top controller as both
	/// after-delegates.
	/// </summary>
	public void GotoBuyVigor(UnityEngine.GameObject btn)
	{
		if (!GUIBridge.Instance.TopController.IsCanBuy())
		{
			return;
		}

		GUIBridge.Instance.TopController.ShowAddVigorTips(SceneBridge.Instance.BaseApp,
		                                                  _OnCloseBuyVigorDelegate);
		GUIBridge.Instance.TopController.SetAfterDelegate(_OnConfirmDelegate, _OnConfirmDelegate);
	}
	
	/// <summary>
	/// Closing the buy-vigor window closes the storage view, hides the top-left info and then
	/// cancels the event just as the cancel button would.
	/// </summary>
	public void _OnCloseBuyVigorDelegate(UnityEngine.GameObject btn)
	{
		GUIBridge.Instance.TopController._OnCloseStorageBagDelegate(btn);
		GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
		_OnCancleDelegate(btn);
	}

	/// <summary>
	/// Asks the app to activate the ground group for the event's layer and disables the ground's
	/// BoxCollider so that trigger stops firing. It then clears the highlights and schedules End
	/// after the app's ActiveGroundTime seconds.
	/// </summary>
	private void ActiveToggleEvent()
	{
		var mdApp = mBaseApp as MultiDungeonsApp;
		var evt = mEvent as ToggleEvent;

		mdApp.ActiveGroundGroup((int)evt.Layer, mPlayerMSG, mGroundList);

		var trigger = mEvent.Ground.GetComponent<UnityEngine.BoxCollider>();
		if (null != trigger)
		{
			trigger.enabled = false;
		}

		HideAcitveAreaTips();

		Invoke("End", mdApp.ActiveGroundTime);
	}

	/// <summary>
	/// Parses the reply, re-enables movement, moves the camera's temporary target to the player and
	/// releases custom camera control. It clears the highlights and window, returns the event to
	/// STARTED so it can be triggered again, and paths the player to the position in the reply.
	/// </summary>
	private void S2C_MultiDungeonsCancelEvent(BinaryReader ios)
	{
		var result = ProtocolBridge.Instance.MultiDungeonsCancelEvent(ios);

		var mdApp = mBaseApp as MultiDungeonsApp;
		var mdCtr = mdApp.Controller as MultiDungeonsController;

		mdCtr.RecoverMove();

		GameCamera.Instance.mTempTarget.transform.position = mdApp.Controller.transform.position;
		GameCamera.Instance.ReleaseCustomMove();

		HideAcitveAreaTips();

		if (null != mPreEventTipsView)
		{
			mPreEventTipsView.HideTipsWnd();
			mPreEventTipsView = null;
		}

		mEvent.State = BaseEvent.EState.STARTED;

		mdCtr.StartPath(mdCtr.transform.position, result.Position, false);
	}

	/// <summary>
	/// Parses the reply, activates the ground group, removes this behaviour from the app by Id and
	/// hides the tips window.
	/// </summary>
	private void S2C_ToggleEventMessage(BinaryReader ios)
	{
		var result = ProtocolBridge.Instance.MultiDungeonsToggleEvent(ios);

		ActiveToggleEvent();

		var mdApp = mBaseApp as MultiDungeonsApp;
		mdApp.RemoveEventBehaviour(Id);

		if (null != mPreEventTipsView)
		{
			mPreEventTipsView.HideTipsWnd();
			mPreEventTipsView = null;
		}
	}

	/// <summary>
	/// Shows the system tip for the status code, then sends a cancel request whose reply handler
	/// restores movement, camera and event state.
	/// </summary>
	private void S2C_ToggleEventFailedDelegate(int statusCode)
	{
		GUIBridge.ShowSystemTipsWithNetStatusCode(statusCode);

		NetworkApp.Instance.RegisterProtocolHandler(
			ProtocolCategory.MULTIDUNGEON,
			(int)EMDError.ACTIVEGROUND_CANCEL,
			S2C_MultiDungeonsCancelEvent);
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsCancelEvent(transform.position));

	}

	/// <summary>
	/// Hides the first effect of whichever pair matches the lock state and sets nEnter, which
	/// StartUnlock checks. OnTriggerExit shows that effect again and clears the flag.
	/// </summary>
	private void OnTriggerEnter(UnityEngine.Collider other)
	{
		if (bLocked)
		{
			if (mLockTipsEffectFirstPart != null)
			{
				mLockTipsEffectFirstPart.SetActive(false);
			}
		}
		else
		{
			if (mUnlockTipsEffectFirstPart != null)
			{
				mUnlockTipsEffectFirstPart.SetActive(false);
			}
		}

		nEnter = true;
	}

	private void OnTriggerExit(UnityEngine.Collider other)
	{
		if (bLocked)
		{
			if (mLockTipsEffectFirstPart != null)
			{
				mLockTipsEffectFirstPart.SetActive(true);
			}
		}
		else
		{
			if (mUnlockTipsEffectFirstPart != null)
			{
				mUnlockTipsEffectFirstPart.SetActive(true);
			}
		}

		nEnter = false;
	}

	public override void Doing()
	{}

	public override void CheckRange(UnityEngine.Vector3 playerPos)
	{}

	/// <summary>
	/// Points the camera's temporary target at the player and closes the window. It destroys the
	/// highlights, leaving null entries in a list that stays non-null so DisplayAcitveAreaTips will
	/// not rebuild them. It then destroys the markers, recalculates the map border, restores
	/// movement and camera, opens the closing dialogue and calls Destroy.
	/// </summary>
	public override void End()
	{
		GameCamera.Instance.mTempTarget.transform.position = ((MultiDungeonsApp)mBaseApp).Controller.transform.position;

		if (null != mPreEventTipsView)
		{
			mPreEventTipsView.ClosedUI();
			mPreEventTipsView = null;
		}

		if (null != mActiveAreaEffect)
		{
			for (int i = 0; i < mActiveAreaEffect.Count; i++)
			{
				if (null != mActiveAreaEffect[i])
				{
					UnityEngine.Object.Destroy(mActiveAreaEffect[i]);
					mActiveAreaEffect[i] = null;
				}
			}
		}

		if (mUnlockTipsEffectFirstPart != null)
		{
			UnityEngine.Object.Destroy(mUnlockTipsEffectFirstPart);
			mUnlockTipsEffectFirstPart = null;
		}

		if (mUnlockTipsEffectSecondPart != null)
		{
			UnityEngine.Object.Destroy(mUnlockTipsEffectSecondPart);
			mUnlockTipsEffectSecondPart = null;
		}

		if (mLockTipsEffectFirstPart != null)
		{
			UnityEngine.Object.Destroy(mLockTipsEffectFirstPart);
			mLockTipsEffectFirstPart = null;
		}

		if (mLockTipsEffectSecondPart != null)
		{
			UnityEngine.Object.Destroy(mLockTipsEffectSecondPart);
			mLockTipsEffectSecondPart = null;
		}

		var mdApp = mBaseApp as MultiDungeonsApp;
		mdApp.RecalcMapBorder();
		(mdApp.Controller as MultiDungeonsController).RecoverMove();
		GameCamera.Instance.ReleaseCustomMove();

		GUIBridge.Instance.OpenDialogueUI(mEvent.DialogIdx);

		Destroy();
	}

	/// <summary>
	/// Marks the event DESTROIED and releases the markers, the window and the event's ground
	/// object. Every step checks for null, so the second call from OnDestroy after End does no
	/// further work on objects already released.
	/// </summary>
	public override void Destroy()
	{
		mEvent.State = BaseEvent.EState.DESTROIED;

		if (mUnlockTipsEffectFirstPart != null)
		{
			UnityEngine.Object.Destroy(mUnlockTipsEffectFirstPart);
			mUnlockTipsEffectFirstPart = null;
		}

		if (mUnlockTipsEffectSecondPart != null)
		{
			UnityEngine.Object.Destroy(mUnlockTipsEffectSecondPart);
			mUnlockTipsEffectSecondPart = null;
		}

		if (mLockTipsEffectFirstPart != null)
		{
			UnityEngine.Object.Destroy(mLockTipsEffectFirstPart);
			mLockTipsEffectFirstPart = null;
		}

		if (mLockTipsEffectSecondPart != null)
		{
			UnityEngine.Object.Destroy(mLockTipsEffectSecondPart);
			mLockTipsEffectSecondPart = null;
		}

		if (null != mPreEventTipsView)
		{
			mPreEventTipsView.ClosedUI();
			mPreEventTipsView = null;
		}

		if (null != mEvent.Ground)
		{
			UnityEngine.Object.Destroy(mEvent.Ground);
		}
	}

	/// <summary>
	/// Unity calls OnDestroy when this component is destroyed, so cleanup also runs if End never
	/// did.
	/// </summary>
	private void OnDestroy()
	{
		Destroy();
	}

	public bool IsLocked
	{
		get
		{
			return bLocked;
		}
	}
}
