/*
 * Moves the player character in the guide scene, and InitPlayer must run first. It adds a trigger
 * collider, a destination marker, a Seeker on the player and a sibling AstarPath with a 50 by 20
 * grid of 2-unit cells and four neighbours per node. Paths from the Seeker arrive in
 * OnCalcutePath, which accepts them only if every waypoint lies on even coordinates. Update then
 * moves the player along the waypoints at one ground width per WalkTime, firing toggle tiles it
 * passes and rescanning the grid when ground rises. iTween moves (MoveToDestination, Walk,
 * BackStep, PlayerEntrance) run apart from the path. Layer-11 triggers hand scripted events to
 * NewGuideApp.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.Public;
using Pathfinding;

public class NewGuideHeroController : MonoBehaviour {
	
	/// <summary>
	/// Seconds to cross one tile. mMoveSpeed is Ground.GroundWidth divided by this.
	/// </summary>
	public const float WalkTime = 0.36f;		//单块砖移动经历时间
	public const int SpriteHeight = 3;			//角色父节点Y轴偏移量
	
	private NewGuideApp mNewGuideApp;
	private GameObject mPlayer;
	private Transform mPlayerTran;
	private TSprite mPlayerSprite;
	private int mWalkableMaskLayer;
	/// <summary>
	/// Each toggle is removed once the player reaches it, so it fires only once.
	/// </summary>
	private ArrayList<Transform> mTogglePosList = new ArrayList<Transform> ();		//还没触发机关的坐标记录
	private Vector3 mMoveDirection;
	private Vector3 mLastPos;
	private BaseEvent mCounterEvent;		//奇遇事件
	
	private bool mIsMoving = false;
	
	//鹰眼寻路
	private AstarPath mAStarPath;
	private GridGraph mGridGraph;
	private Seeker mSeeker;
	private Pathfinding.Path mFoundPath;
	private float mMoveSpeed;				//移动速度
	private float mMaxWaypointDistance;		//必须得超过0.02f，否则API有BUG
	private int mCurrentWaypoint;			//Player当前所处点，从0开始
	private GameObject mDestinationEffect;	//目的地特效
	private UtilPlaySound mDestinationSound;
	/// <summary>
	/// Set when a new path arrives mid-walk. The replan waits until the current waypoint is
	/// reached.
	/// </summary>
	private bool mChanageDirInRunning = false;	//跑的过程中走另一个方向
	private Vector3 mDestinationPos;			//当前起点目前
	
	void Update () {
		ClickMoveUpdate();
	}
	
	/// <summary>
	/// 刷新地图寻找节点占用关系
	/// </summary>
	public void RefreshMap() {
		// Rescans walkability from colliders. Node positions are in thousandths of a unit
		// (SetNodePenalty divides by 1000), so nodes above y 0.5 get penalty 8000, which makes
		// paths avoid them without forbidding them.
		mAStarPath.Scan();
		
		//清除地图的相对拔高点不可入
		foreach (GraphNode node in mGridGraph.nodes)
		{
			if (node.position.y > 500)
			{
				node.Penalty = 8000u;
			}
		}
	}
	
	/// <summary>
	/// 添加或者移除节点占用标志
	/// </summary>
	/// <param name='nodePos'>
	/// 节点坐标
	/// </param>
	/// <param name='add'>
	/// 赋值或者移除
	/// </param>
	public void SetNodePenalty(Vector3 nodePos, bool add) {
		// A 3-unit box around the point is searched. The match is exact on x and z: a node at
		// (4000, y, 6000) matches nodePos (4, y, 6). Setting y to 0 also stops RefreshMap from
		// penalising this node on a later scan.
		List<GraphNode> gridNodeList = mGridGraph.GetNodesInArea(new Bounds(nodePos, Vector3.one * 3.0f));
		foreach (GraphNode node in gridNodeList) {
			if (node.position.x / 1000.0f == nodePos.x && node.position.z / 1000.0f == nodePos.z) {
				node.Penalty = (uint)(add ? 8000 : 0);
				node.position.y = 0;
				break;
			}
		}
	}

	
	/// <summary>
	/// 寻路计算完毕的回调
	/// </summary>
	/// <param name='p'>
	/// 寻路结果
	/// </param>
	public void OnCalcutePath(Pathfinding.Path p)
	{
		if (!p.error)
		{
			// While walking and not yet at the current waypoint, only the marker moves.
			// ClickMoveUpdate later replans from the reached waypoint toward the marker.
			if (mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.E_Walk) && Vector3.Distance(mPlayerTran.position, mDestinationPos) > 0.01f) {
				mDestinationEffect.transform.position = p.vectorPath[p.vectorPath.Count - 1];
				mChanageDirInRunning = true;
				return;
			}
			
			//检测非法坐标
			for (int i=0; i<p.vectorPath.Count; ++i) {
				// Each waypoint must be within 0.1 of an even coordinate. x = 4.05 leaves 0.05 and
				// is accepted, while x = 5 leaves 1 and is rejected.
				if (p.vectorPath[i].x % 2.0f > 0.1f || p.vectorPath[i].z % 2.0f > 0.1f) {
					mFoundPath = null;
					LogListener.Log("存在非法坐标，无法行走    " + p.vectorPath[i]);
					mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Idle.ToString(), true);
					if (mPlayer.transform.position.x % 2.0f > 0.1f || mPlayer.transform.position.z % 2.0f > 0.1f) {
						LogListener.Log("============角色坐标不规整，调整角色坐标==============" + mPlayer.transform.position);
						// The cast truncates and the integer /2*2 rounds toward zero to even: x =
						// 5.3 becomes 5, then 4.
						mPlayer.transform.position = new Vector3(Mathf.RoundToInt((int)mPlayer.transform.position.x / 2 * 2),
						                                         0.0f, 
						                                         Mathf.RoundToInt((int)mPlayer.transform.position.z / 2 * 2)
						                                         );
					}
					return;
				}
			}
			
			mIsMoving = true;
			mFoundPath = p;
			mCurrentWaypoint = 0;
			
			mDestinationEffect.transform.position = p.vectorPath[p.vectorPath.Count - 1];
			mDestinationEffect.SetActive(true);
			if (mDestinationSound != null) {
				mDestinationSound.Play();
			}
			
			// If the path ends where the player stands, the celebration animation plays instead of
			// walking.
			if (Vector3.Distance(transform.position, mFoundPath.vectorPath[mFoundPath.vectorPath.Count - 1]) < 0.1f) {
				mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Wooohoo, Hero.AnimationName.E_Idle);
			} else {
				// The waypoint's y is removed so the player stays on the ground plane and LookAt
				// does not tilt it.
				mDestinationPos = mFoundPath.vectorPath[mCurrentWaypoint] - mFoundPath.vectorPath[mCurrentWaypoint].y * Vector3.up;
				mLastPos = mPlayerTran.position;
				mPlayer.transform.LookAt(mDestinationPos);

				if (!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.E_Walk)) {
					mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Walk.ToString(), true);
				}
			}
		}
	}
	
	/// <summary>
	/// 点击移动驱动器
	/// </summary>
	private void ClickMoveUpdate() {
		// StopPlayer sets mCurrentWaypoint to the path length, which ends movement here.
		if (mFoundPath == null || mCurrentWaypoint >= mFoundPath.vectorPath.Count) {
			return;
		}
		
		//检查是否走到机关砖，触发后移除
		for (int i=0; i<mTogglePosList.Count; ++i ) {
			// A toggle within 1 unit turns on each non-null MoveList object. For toggles tagged
			// "Rise", it raises that Ground with RefreshPath as callback so the grid is rescanned.
			if (Vector3.Distance(mTogglePosList[i].position, mPlayerTran.position) <= 1.0f) {
				ToggleManager tm = mTogglePosList[i].GetComponent<ToggleManager>();
				for (int j=0; j<tm.MoveList.Length; ++j) {
					GameObject swichObj = tm.MoveList[j];
					if (swichObj == null) {
						continue;
					}
					swichObj.SetActive(true);
					Ground g = swichObj.GetComponent<Ground>();
					if (tm.gameObject.tag == "Rise") {
						g.ActiveGround(Ground.BeBornType.Rise, RefreshPath , -1.0f);
					}
				}
				mTogglePosList.RemoveAt(i);
			}
		}
		
		// MoveTowards never overshoots, so the exact zero-distance test below is eventually met.
		mPlayerTran.position = Vector3.MoveTowards(mPlayerTran.position, mDestinationPos, mMoveSpeed * Time.deltaTime);

		//判定当前点是否走完
		if (Vector3.Distance(mPlayerTran.position, mDestinationPos) == 0.0f) {
			if (mChanageDirInRunning) {
				mChanageDirInRunning = false;
				// This is the deferred replan: it runs from the waypoint just reached to the
				// marker position.
				mSeeker.StartPath(mPlayerTran.position, mDestinationEffect.transform.position, OnCalcutePath);
				return;
			}
			++mCurrentWaypoint;
			if (mCurrentWaypoint < mFoundPath.vectorPath.Count) {
				mDestinationPos = mFoundPath.vectorPath[mCurrentWaypoint] - mFoundPath.vectorPath[mCurrentWaypoint].y * Vector3.up;
				mLastPos = mPlayerTran.position;
				mPlayer.transform.LookAt(mDestinationPos);
			} else {
				// The last waypoint has been reached: movement ends and the marker is hidden. Idle
				// plays unless the celebration is already running.
				mIsMoving = false;
				iTween.Stop(mPlayer);
				mDestinationEffect.SetActive(false);
				
				if (!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.E_Wooohoo)) {
					mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Idle.ToString(), true);
				}
			}
		}
	}
	
	/// <summary>
	/// Player初始设置
	/// </summary>
	public void InitPlayer(NewGuideApp guideApp) {
		mNewGuideApp = guideApp;
		mPlayer = gameObject;
		mPlayerTran = transform;
		mLastPos = mPlayerTran.position;
		mPlayerSprite = mPlayer.GetComponentInChildren<TSprite>();
		
		mWalkableMaskLayer = 1 << 10;				//可行走块的Mask
		
		//为Player赋碰撞器，用于触发机关
		SphereCollider sc = gameObject.AddComponent<SphereCollider>();
		sc.center = Vector3.zero;
		sc.radius = 0.9f;
		sc.isTrigger = true;
		Rigidbody r = gameObject.AddComponent<Rigidbody>();
		r.useGravity = false;
		
		//目的地流光点
		mDestinationEffect = GUIBridge.Instance.CreatEffect("Fx_click_01_small");
		// An empty object stands in so later marker calls always have a target.
		if (mDestinationEffect == null) mDestinationEffect = new GameObject("ERROR__DestinationEffect");
		
		mDestinationSound = mDestinationEffect.GetComponent<UtilPlaySound>();
		if (mDestinationSound != null)
		{
			// The Custom trigger means the sound plays only through the explicit Play in
			// OnCalcutePath.
			mDestinationSound.trigger = UtilPlaySound.Trigger.Custom;
			mDestinationEffect.SetActive(false);
		}
		
		//寻路GameObject
		GameObject tempTTest = new GameObject("AStarPathFinding");
		tempTTest.transform.parent = transform.parent;
		
		// 初始化寻路条件
		mCurrentWaypoint = 0;
		mMaxWaypointDistance = 0.02f;
		// For example, a ground width of 2 would give 2 / 0.36, about 5.56 units per second.
		mMoveSpeed = Ground.GroundWidth / WalkTime;
		
		mSeeker = mPlayer.AddComponent<Seeker>();
		
		mAStarPath = tempTTest.AddComponent<AstarPath>();
		mGridGraph = null;
		mAStarPath.astarData.AddGraph(typeof(GridGraph));
		mGridGraph = (GridGraph)mAStarPath.astarData.gridGraph;
		mGridGraph.nodeSize = 2.0f;			//格子大小
		mGridGraph.width = 50;								//长
		mGridGraph.depth = 20;								//深
		// 50 by 20 nodes of 2 units span 100 by 40 around (41, -0.1, 1), which is x from -9 to 91
		// and z from -19 to 21.
		mGridGraph.center = Vector3.right * 41.0f + Vector3.forward + Vector3.down * 0.1f;		//移动中心点
		
		//重要参数
		mGridGraph.maxClimbAxis = 1;						//垂直注入轴（0=x，1=y，2=z）
		mGridGraph.maxClimb = 0.0f;							//最大攀升高度
		
		mGridGraph.cutCorners = false;						//剪切拐角
		mGridGraph.neighbours = NumNeighbours.Four;			//最大可行走方向
		
		//怪物占用节点UnitRadius
		mGridGraph.collision.diameter = 0.9f;
		mGridGraph.collision.height = 1.0f;	
		mGridGraph.collision.type = ColliderType.Sphere;
		// Colliders on layer 9 block nodes. Height rays start 10 units up and hit layers 10 or 11,
		// and nodes without ground are unwalkable.
		mGridGraph.collision.mask = 1 << 9;
		
		//角色之间的偏移量
		mGridGraph.collision.fromHeight = 10.0f;
		
		//检测脚下高度
		mGridGraph.collision.heightCheck = true;
		mGridGraph.collision.heightMask = (1 << 10) | (1 << 11);
		
		mGridGraph.collision.unwalkableWhenNoGround = true;
		// Must run after nodeSize, width and depth are set so the graph size matches them.
		mGridGraph.UpdateSizeFromWidthDepth();
		
		mChanageDirInRunning = false;
	}
	
	/// <summary>
	/// Player出场
	/// </summary>
	public void PlayerEntrance() {
		GameObject effectObj = null;
		// The spawn effect is removed after 3 seconds. Movement is disabled and the player grows
		// from zero scale after a 0.5 second delay. PlayerEntranceComplete then rescans, but does
		// not re-enable movement; that needs RecoverMove.
		effectObj = GUIBridge.Instance.CreatEffect("Fx_create", mPlayerTran.position, Quaternion.identity, mNewGuideApp.mResNode.transform);
		
		Destroy(effectObj, 3.0f);
		effectObj = null;
		
		ForbitMove();
		transform.localScale = Vector3.zero;
		
		Hashtable ht = new Hashtable();
		ht.Add("scale", Vector3.one);
		ht.Add("time", 0.5f);
		ht.Add("delay", 0.5f);
		ht.Add("easetype", iTween.EaseType.easeInCubic);
		ht.Add("oncomplete", "PlayerEntranceComplete");
		ht.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(gameObject, ht);
	}
	
	/// <summary>
	/// Player出场动作播放回调
	/// </summary>
	private void PlayerEntranceComplete() {
		RefreshMap();
	}
	
	
	public void MoveToDestination(Vector3 destination) {
		mLastPos = transform.position;
		mDestinationPos = destination;
		mMoveDirection = destination - mPlayer.transform.position;
		mPlayer.transform.LookAt(mPlayer.transform.position + mMoveDirection);

		// A linear iTween move that takes 0.4 seconds, or 0.01 when already at the destination.
		float time = mPlayer.transform.position == mDestinationPos ? 0.01f : 0.4f;
		
		Hashtable ht = new Hashtable();
		ht.Add("position", mDestinationPos);
		ht.Add("time", time);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("oncomplete", "ArriveDestination");
		ht.Add("oncompletetarget", gameObject);
		iTween.MoveTo(mPlayer, ht);
		
		if (!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.E_Walk)) {
			mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Walk.ToString(), true);
		}
	}
	

	/// <summary>
	/// Player行动，目前只用在新手引导里
	/// </summary>
	public void Walk(Vector3 desPos ,float moveTime) {
		// A guide step with an index above 0 is cleared before the move. orienttopath turns the
		// player along the move.
		if (AppBridge.Instance.GuideBridge.CurGuideIdx > 0) {
			AppBridge.Instance.GuideBridge.ClearGuide();
		}
			
		if (!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.E_Walk)) {
			mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Walk.ToString(), true);
		}
		
		Hashtable ht = new Hashtable();
		ht.Add("position", desPos);
		ht.Add("time", moveTime);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("orienttopath", true);
		ht.Add("oncomplete", "OnCompleteWalk");
		ht.Add("oncompletetarget", gameObject);
		iTween.MoveTo(mPlayer, ht);
	}
	
	public void OnCompleteWalk()
	{
		mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Idle.ToString(), true);
	}
	
	/// <summary>
	/// Player不可行走
	/// </summary>
	public void ForbitMove() {
		mAStarPath.enabled = false;
		mSeeker.enabled = false;
	}
	
	/// <summary>
	/// Player可行走
	/// </summary>
	public void RecoverMove() {
		mAStarPath.enabled = true;
		mSeeker.enabled = true;
	}
	
	/// <summary>
	/// Player停止移动
	/// </summary>
	public void StopPlayer() {
		mIsMoving = false;
		iTween.Stop(mPlayer);
		// Setting the waypoint index to the path length makes ClickMoveUpdate return at once. A
		// found path is required, and OnTriggerEnter checks for one before calling this.
		mCurrentWaypoint = mFoundPath.vectorPath.Count;
		mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Idle.ToString(), true);
	}
	
	/// <summary>
	/// 回退脚步
	/// </summary>
	public void BackStep() {
		// mLastPos is where the current waypoint segment or MoveToDestination move began, so the
		// player returns there in 0.1 seconds.
		mDestinationPos = mLastPos;
		
		Hashtable ht = new Hashtable();
		ht.Add("position", mDestinationPos);
		ht.Add("time", 0.1f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("oncomplete", "BackStepCb");
		ht.Add("oncompletetarget", gameObject);
		iTween.MoveTo(mPlayer, ht);
		
		mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Walk.ToString(), true);
	}
	
	/// <summary>
	/// 回退脚步到达目的地回调
	/// </summary>
	private void BackStepCb() {
		mPlayerSprite.AnimationPlay(Hero.AnimationName.E_Idle.ToString(), true);
	}
	
	/// <summary>
	/// 目的地取坐标对应的地板并设置目的地标识
	/// </summary>
	public void SetDestinationPos(Vector3 pos) {
		mDestinationEffect.transform.position = pos;
		mDestinationEffect.SetActive(true);
	}
	
	/// <summary>
	/// 添加未触发的机关
	/// </summary>
	/// <param name='toggle'>
	/// Toggle。
	/// </param>
	public void AddTogglePos(Transform toggle) {
		mTogglePosList.Add(toggle);
	}
	
	void OnTriggerEnter(Collider collider) {
		// Layer-11 objects are ignored until a path has been found. After that, each is handled
		// once and destroyed.
		if (collider.gameObject.layer == 11) {
			if (mFoundPath == null) {
				return;
			}
			switch (collider.name) {
			case "EntryPoint":			//进入传送点
				// Movement stops and pathing is turned off before NewGuideApp takes over the
				// tunnel entry.
				StopPlayer();
				ForbitMove();
				mDestinationEffect.SetActive(false);
				mNewGuideApp.PlayerEnterTunnel();
				break;
			case "RotateCameraPoint":		//旋转摄像机
				mNewGuideApp.ChangeCameraRotation();
				break;
			case "SlowDownPoint":			//摔死前缓慢下降
				mNewGuideApp.SlowDownSpeed();
				break;
			case "ExitPoint":				//出传送点到对话
				mNewGuideApp.PlayerExitTunnel();
				break;
			case "EnterBattle":				//Boss战
				mNewGuideApp.ConversateWithBoss();
				break;
			default:
				break;
			}
			Destroy(collider.gameObject);
		}
	}
	
	/// <summary>
	/// 延迟帧计算路面
	/// </summary>
	private void RefreshPath(GameObject obj) {
		// Callback for rising ground. It rescans without the high-node penalty pass that
		// RefreshMap applies.
		mAStarPath.Scan();
	}
	
	public Seeker Seeker
	{
		get{ return mSeeker; }
	}
	
	public AstarPath Astar
	{
		get{ return mAStarPath; }
	}
}
