/*
 * Drives the main camera through a battle by switching between CameraPathAnimator paths and iTween
 * tweens: roaming shots, a reset back to the team's default pose, hero selection and detail shots,
 * and shots for normal and unique skills. InitBattleCamera has to run first, because it finds the
 * main camera, creates three helper objects under mBattleRes, and loads and instantiates every
 * path that the later calls replay. Each public entry point records the outgoing shot in
 * mLastCameraPathType, sets mCurCameraPathType, stops whatever is moving the camera and then
 * starts its own path or tween. mCameraPathAnimator always points at the path in control, so the
 * next call can stop it. The Get*CameraPos helpers return a camera position and, as a side effect,
 * store in mSkillCameraFocusTarget the point the camera should look at; callers read that field
 * right after the call.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 战斗镜头。
/// </summary>
public class BattleCamera : MonoBehaviour {
	/// <summary>
	/// Set only inside InitCameraBaseData, so Instance stays null until InitBattleCamera has run on
	/// some instance; a later call on another instance replaces it.
	/// </summary>
	private static BattleCamera mInstance = null;
	/// <summary>
	/// Stored in mCurCameraPathType and mLastCameraPathType. SetRoamMovement reads Roam to decide
	/// whether a running roam may be interrupted, and SetResetMovement accepts Reset or
	/// SkillSelectTarget as its type.
	/// </summary>
	public enum CameraPathType
	{
		None,
		SelectHero,
		BrowseHeroDetial,
		Roam,
		Skill,
		Reset,
		UniqueSkill,
		SkillSelectTarget
	}
	/// <summary>
	/// The first four values double as indices into mRoamCameraPathAnimators (0 LeftRoam through 3
	/// LeftDown). Dynmic (4) marks the generated path in mDynRoamCameraPathAnimator and lies
	/// outside 0..3, so GetRandomRoamType can then choose any of the four preset paths.
	/// </summary>
	public enum RoamType
	{
		LeftRoam,
		RightDownRoam,
		DownDown,
		LeftDown,
		Dynmic,
	}
	/// <summary>
	/// Filled by InitCameraBaseData from the attacker or defender constants below; SetResetMovement
	/// flies back to CameraResetPos and CameraResetEulerAngle.
	/// </summary>
	public Vector3 CameraResetPos;
	public Vector3 CameraResetEulerAngle;
	public Vector3 CameraBattleOverPos;
	public Vector3 CameraBattleOverEulerAngle;

	/// <summary>
	/// The defender pose mirrors the attacker pose through the battle center: z changes sign
	/// (-15.44 becomes 15.44) and the yaw gains 180 degrees. The battle-over pairs follow the same
	/// rule.
	/// </summary>
	public readonly Vector3 BATTLE_DEFAULT_ATTACKER_POSITON = new Vector3(0f,10.40f,-15.44f);
	public readonly Vector3 BATTLE_DEFAULT_ATTACKER_EULERANGLE = new Vector3(33.96f,0f,0f);
	
	public readonly Vector3 BATTLE_DEFAULT_DEFENDER_POSITON = new Vector3(0f,10.40f,15.44f);
	public readonly Vector3 BATTLE_DEFAULT_DEFENDER_EULERANGLE = new Vector3(33.96f,180f,0f);
	
	public readonly Vector3 AttackerBattleOverCameraPos =new Vector3(0f,4f,5.98f);
	public readonly Vector3 AttackerBattleOverCameraEulerAngle=new Vector3(16.2f,180f,0f);
	
	public readonly Vector3 DeffenderBattleOverCameraPos = new Vector3(0f,4f,-6.02f);
	public readonly Vector3 DeffenderBattleOverCameraEulerAngle = new Vector3(16.2f,0f,0f);
	
	/// <summary>
	/// Candidate end points for the generated roam path. GetRoamPathPoint sorts them by distance
	/// and picks one from the farther half.
	/// </summary>
	private Vector3[] mDynamicRoamPos = new Vector3[]{
		new Vector3(2.7f,12f,-10f),
		new Vector3(7f,16f,-10f),
		new Vector3(6.30f,6.80f,-12.60f),
		new Vector3(7.5f,14f,-9.5f),
		new Vector3(-9.3f,19f,-6.8f),
		new Vector3(-7f,8.4f,-12.7f),
	};

	/// <summary>
	/// The path currently driving the camera. It starts as mDynamicCameraPathAnimator and is
	/// reassigned by every shot, so each Stop() call reaches whatever is playing.
	/// </summary>
	private CameraPathAnimator mCameraPathAnimator = null;
	private CameraPathAnimator mDynamicCameraPathAnimator = null;
	private CameraPathAnimator mFocusHeroCameraPathAnimator = null;
	private CameraPathAnimator mSelectHeroCameraPathAnimator = null;
	/// <summary>
	/// Filled in RoamType order by InitNormalCameraPath, so CustomMadeMove can index it with an int
	/// cast from RoamType.
	/// </summary>
	private CameraPathAnimator[] mRoamCameraPathAnimators = new CameraPathAnimator[4] ;
	private CameraPathAnimator mDynRoamCameraPathAnimator = null;
	public GameObject mBattleRes = null;

	/// <summary>
	/// Written as a side effect by GetPlayerSkillCameraPos, GetEnemySkillCameraPos and both
	/// GetEnemyUniqueSkillCameraPos overloads, then read by the caller to aim the camera.
	/// </summary>
	private Vector3 mSkillCameraFocusTarget; 
	/// <summary>
	/// A scratch transform: it is placed at a point and turned with LookAt, and its rotation is
	/// then used to turn an offset vector or to aim the camera.
	/// </summary>
	private GameObject mTargetSubstitute = null;
	/// <summary>
	/// Orientation target of the generated roam path. RandomRoam tweens it to the origin, so the
	/// camera's gaze slides toward the battle center as it roams.
	/// </summary>
	private GameObject mForcusObject = null;
	private Controller mSpellCaster = null;
	
	/// <summary>
	/// Stays at the world origin; three of the preset roam paths and the DownDown transition look
	/// at it.
	/// </summary>
	private GameObject mBattleCenterObject = null;

	private Camera mMainCamera = null;
	private Transform mMainCameraTransform = null;
	public int mOriCameraCullingMask;
	public int SuperSkillCameraCullingMask;
	public int CameraOriFov;
	/// <summary>
	/// Both fields are written before any path starts, so inside an entry point the current value
	/// already names the new shot.
	/// </summary>
	private CameraPathType mCurCameraPathType;
	private CameraPathType mLastCameraPathType;
	/// <summary>
	/// Backed by InSelectSkillTargetState. SetResetMovement sets it, and SetRoamMovement refuses to
	/// start a roam while it is true.
	/// </summary>
	private bool mInSelectSkillTargetState;

	private RoamType mCurRoamType;


	#region 镜头初始化
	/// <summary>
	/// 战斗镜头路径初始化。
	/// </summary>
	public void InitBattleCamera(Controller.HTeam myTeam)
	{
		// The order matters: InitCameraBaseData sets mMainCameraTransform and creates
		// mBattleCenterObject, and both path initialisers need those before they can instantiate
		// paths.
		InitCameraBaseData(myTeam);
		InitFocusOnHeroCameraPath(myTeam);
		InitNormalCameraPath(myTeam);
	}

	/// <summary>
	/// 战斗镜头类型的数据初始化(角度，fov等)。
	/// </summary>
	/// <param name="myTeam">我方的战斗队伍(攻方或者守方)。</param>
	private void InitCameraBaseData(Controller.HTeam myTeam)
	{
		// Registers this component as the static Instance, so Instance is valid only after this
		// call.
		mInstance = this;
		
		mMainCamera = Camera.main;
		mMainCameraTransform = mMainCamera.transform;
		
		mOriCameraCullingMask = mMainCamera.cullingMask;
		
		// 2 << 12 is 8192 (layer bit 13) and 2 << 0 is 2 (layer bit 1); both are added to the
		// field's current value rather than assigned.
		SuperSkillCameraCullingMask += 2 << 12;
		SuperSkillCameraCullingMask += 2 << 0;
		CameraOriFov = 50;
		mMainCamera.fieldOfView = CameraOriFov;
		
		//逻辑对象代替。
		mTargetSubstitute = new GameObject("TargetSubstitute");
		mTargetSubstitute.transform.parent = mBattleRes.transform;
		
		// All three helper objects are parented under mBattleRes, which must already be assigned;
		// OnDestroy destroys them by reference.
		mForcusObject = new GameObject("ForcusObject");
		mForcusObject.transform.parent = mBattleRes.transform;
		
		mBattleCenterObject = new GameObject("BattleCenterObject");
		mBattleCenterObject.transform.parent = mBattleRes.transform;
		mBattleCenterObject.transform.position = Vector3.zero;
		
		mCurRoamType = RoamType.Dynmic;
		
		// Any team other than Attacker, including Monster, gets the defender poses. The path
		// flipping below, however, tests for Monster only.
		if(myTeam == Controller.HTeam.Attacker)
		{
			CameraResetPos = BATTLE_DEFAULT_ATTACKER_POSITON;
			CameraResetEulerAngle = BATTLE_DEFAULT_ATTACKER_EULERANGLE;
			CameraBattleOverPos = AttackerBattleOverCameraPos;
			CameraBattleOverEulerAngle = AttackerBattleOverCameraEulerAngle;
		}
		else
		{
			CameraResetPos = BATTLE_DEFAULT_DEFENDER_POSITON;
			CameraResetEulerAngle = BATTLE_DEFAULT_DEFENDER_EULERANGLE;
			CameraBattleOverPos = DeffenderBattleOverCameraPos;
			CameraBattleOverEulerAngle = DeffenderBattleOverCameraEulerAngle;
		}
		
		
		// The camera starts at the reset pose, and the reset path later returns it to the same
		// pose.
		mMainCameraTransform.position = CameraResetPos;		//留意
		mMainCameraTransform.rotation = Quaternion.Euler(CameraResetEulerAngle);	//留意
	}

	/// <summary>
	/// 初始化选中英雄时的镜头移动路径。
	/// </summary>
	private void InitFocusOnHeroCameraPath(Controller.HTeam myTeam)
	{
		// Gets the browse-hero path from AssetsBridge; the GameObject cast assumes the asset is a
		// GameObject.
		GameObject cameraPathObject = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/BrowseHeroInfo_Player", true);
		
		GameObject cameraPathInstance = null;
		
		// animationObject is set on the loaded object before it is cloned, so the instance
		// inherits the main camera as the object it animates.
		cameraPathObject.GetComponent<CameraPathAnimator>().animationObject = mMainCameraTransform;
		cameraPathInstance = (GameObject)Instantiate(cameraPathObject,Vector3.zero,Quaternion.identity);	//战斗完毕时，镜头归位会瞬间飞回去。
		cameraPathInstance.transform.parent = mBattleRes.transform;
		mFocusHeroCameraPathAnimator = cameraPathInstance.GetComponent<CameraPathAnimator>();
		
		// For Monster the path is mirrored so that the shot frames the hero from the other side of
		// the field.
		if(myTeam == Controller.HTeam.Monster)
		{
			OverTurnCameraPath(mFocusHeroCameraPathAnimator.cameraPath);
		}
		// Only the clone is kept (under mBattleRes); the loaded object is destroyed once it has
		// been copied.
		Object.Destroy(cameraPathObject);
		cameraPathObject = null;
	}
	
	/// <summary>
	/// 储存预置的镜头路径。
	/// </summary>
	/// <param name="myTeam">我方队伍。</param>
	private void InitNormalCameraPath(Controller.HTeam myTeam)
	{
		// The four presets are loaded in the RoamType order that mRoamCameraPathAnimators relies
		// on.
		GameObject[] cameraPathObjects = new GameObject[4];
		
		GameObject cameraPathInstance = null;
		
		//跑图路径。
		cameraPathObjects[0] = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/LeftRoamCameraPath", true);
		cameraPathObjects[1] = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/RightDownRoamCamera", true);
		cameraPathObjects[2] = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/DownDownCameraPath", true);
		cameraPathObjects[3] = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/LeftDownCamerapath", true);
		
		// Each preset gets the main camera as animationObject before it is cloned, and each clone
		// goes into the matching slot of the array.
		for(int i=0;i<cameraPathObjects.Length;i++)
		{
			//战斗镜头路径。
			cameraPathObjects[i].GetComponent<CameraPathAnimator>().animationObject = mMainCameraTransform;
			cameraPathInstance = (GameObject)Instantiate(cameraPathObjects[i],Vector3.zero,Quaternion.identity);//框战斗完毕时，镜头归位会瞬间飞回去。
			cameraPathInstance.transform.parent = mBattleRes.transform;
			mRoamCameraPathAnimators[i] = cameraPathInstance.GetComponent<CameraPathAnimator>();
		}
		
		//注视目标縻。
		mRoamCameraPathAnimators[0].orientationTarget = mBattleCenterObject.transform;
		mRoamCameraPathAnimators[1].orientationTarget = mBattleCenterObject.transform;
		mRoamCameraPathAnimators[2].orientationTarget = mBattleCenterObject.transform;
		
		//对应战斗视角。
		if(myTeam == Controller.HTeam.Monster)
		{
			// Mirrors all four roam paths for Monster, using the same rule as OverTurnCameraPath
			// below.
			OverTurnCameraPath(mRoamCameraPathAnimators[0].cameraPath);
			OverTurnCameraPath(mRoamCameraPathAnimators[1].cameraPath);
			OverTurnCameraPath(mRoamCameraPathAnimators[2].cameraPath);
			OverTurnCameraPath(mRoamCameraPathAnimators[3].cameraPath);
		}
		
		//销毁对象
		for(int i=0;i<cameraPathObjects.Length;i++)
		{
			// Destroys only the loaded source objects; the clones stay alive under mBattleRes.
			Object.Destroy(cameraPathObjects[i]);
			cameraPathObjects[i] = null;
		}
		
		
		// Index 0 becomes the reset path, 1 the select-hero path and 2 the generated roam path, as
		// assigned just after the loop.
		GameObject[] otherCameraPathObjects = new GameObject[3];
		GameObject[] otherCameraPathInstances = new GameObject[3];
		CameraPathAnimator[] otherCameraPathAnimators = new CameraPathAnimator[3];
		
		//镜头选择器英雄。
		otherCameraPathObjects[0] = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/DynamicCameraPath", false);
		otherCameraPathObjects[1] = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/ChangePosCamera", false);
		otherCameraPathObjects[2] = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/DynamicRoamCameraPath", false);

		// Same clone pattern as above, but these sources are not destroyed afterwards.
		for(int i=0;i<otherCameraPathObjects.Length;i++)
		{
			otherCameraPathObjects[i].GetComponent<CameraPathAnimator>().animationObject = mMainCameraTransform;
			otherCameraPathInstances[i] = (GameObject)Instantiate(otherCameraPathObjects[i],Vector3.zero,Quaternion.identity);//关闭战斗时，镜头归位会瞬间飞回去。
			otherCameraPathInstances[i].transform.parent = mBattleRes.transform;
			otherCameraPathAnimators[i] = otherCameraPathInstances[i].GetComponent<CameraPathAnimator>();
		}

		mDynamicCameraPathAnimator = otherCameraPathAnimators[0];
		mSelectHeroCameraPathAnimator = otherCameraPathAnimators[1];
		mDynRoamCameraPathAnimator = otherCameraPathAnimators[2];

		// Gives mCameraPathAnimator a non-null starting value, so the first Stop() in any entry
		// point has something to stop.
		mCameraPathAnimator = mDynamicCameraPathAnimator;

		// Among these three paths only the select-hero path is mirrored for Monster; the reset and
		// dynamic roam paths are rebuilt from live positions every time they are used.
		if(myTeam == Controller.HTeam.Monster)
		{
			OverTurnCameraPath(mSelectHeroCameraPathAnimator.cameraPath);
		}
	}

	/// <summary>
	/// 对应左右边的镜头路径逻辑翻转。
	/// </summary>
	private void OverTurnCameraPath(CameraPath cameraPath)
	{
		// Rotates the first two control points 180 degrees about the world y axis. Negating x and
		// z takes (3, 5, -10) to (-3, 5, 10), and subtracting 180 from the yaw of each of the
		// first two orientations keeps the view pointing the same way relative to the path.
		Vector3 cameraPoint0Position = cameraPath[0].worldPosition;
		Vector3 cameraPoint1Position = cameraPath[1].worldPosition;
		
		Vector3 redirect0 = cameraPath.orientationList[0].rotation.eulerAngles;
		Vector3 redirect1 = cameraPath.orientationList[1].rotation.eulerAngles;
		
		//强制翻转点位置
		cameraPoint0Position.x = -cameraPoint0Position.x;
		cameraPoint0Position.z = -cameraPoint0Position.z;
		cameraPoint1Position.x = -cameraPoint1Position.x;
		cameraPoint1Position.z = -cameraPoint1Position.z;
		
		// Only points 0 and 1 are rewritten, so any later points of a path keep their original
		// positions.
		cameraPath[0].worldPosition = cameraPoint0Position;
		cameraPath[1].worldPosition = cameraPoint1Position;
		
		//强制翻转点角度
		redirect0.y -= 180;
		// A yaw of 30 becomes -150, which Unity treats as the same angle as 210.
		redirect1.y -= 180;
		
		cameraPath.orientationList[0].rotation.eulerAngles = redirect0;
		cameraPath.orientationList[1].rotation.eulerAngles = redirect1;
		
		// Linear interpolation is forced after mirroring, so the moved points are joined by
		// straight segments.
		if(cameraPath.interpolation != CameraPath.Interpolation.Linear)
		cameraPath.interpolation = CameraPath.Interpolation.Linear;
	}
	#endregion
	

	
	/// <summary>
	/// 选中英雄的镜头移动。
	/// </summary>
	public void SetSelectHeroToChangePosMovement(CameraPathAnimator.animationModes animationModes = CameraPathAnimator.animationModes.once)
	{
		// Switches to the select-hero path and plays it with the requested animation mode (once by
		// default).
		bool isLastSelectHero = false;
		
		mLastCameraPathType = mCurCameraPathType;
		mCurCameraPathType = CameraPathType.SelectHero;
		
		//判断上次镜头类型是否相同，相同则不停止当前动画。
		isLastSelectHero = (mCurCameraPathType == CameraPathType.SelectHero
		       && mLastCameraPathType == CameraPathType.SelectHero);
		
		// mCurCameraPathType was just set to SelectHero, so this test depends only on the previous
		// type: a repeated select-hero call does not stop the current animator, while a switch
		// from any other shot stops the old path first.
		if(isLastSelectHero == false)
		{
			mCameraPathAnimator.Stop();
		}
		
		// The mode is written to the select-hero animator itself, so it stays in effect until the
		// next call changes it.
		mSelectHeroCameraPathAnimator.animationMode = animationModes;
		mCameraPathAnimator = mSelectHeroCameraPathAnimator;
		
		mCameraPathAnimator.Play();
	}
	
	/// <summary>
	/// 详细英雄信息界面的镜头移动。通过当前英雄的模型高度来创建镜头高度。
	/// </summary>
	/// <param name="heroController">英雄控制器。</param>
	public void FocusHeroInBrowseDetailInfoUI(Controller heroController)
	{
		// If the hero has no Waist or Foot anchor, the matching vector stays at zero and the
		// height term below uses 0 for it.
		Vector3 topPosition = Vector3.zero;
		Vector3 bottomPosition = Vector3.zero;
		
		//获取英雄模型长度。
		for(int i = 0;i < heroController.Sprite.AnchorTemplate.Length ;i++)
		{
			// Scans every anchor; when an anchor type appears more than once, the last match wins.
			if(heroController.Sprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.Waist)
			{
				topPosition = heroController.Sprite.AnchorTemplate[i].AnchorPoint.position;
			}
			else if(heroController.Sprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.Foot)
			{
				bottomPosition = heroController.Sprite.AnchorTemplate[i].AnchorPoint.position;
			}
		}
		
		//计算镜头高度。
		float modHeight = (topPosition.y - bottomPosition.y - 2.80f) * 0.5f;
		
		// With the waist at y 3.8 and the foot at y 0, modHeight is (3.8 - 0 - 2.8) * 0.5 = 0.5,
		// so the end point is placed 2.77 above the hero, 1.2 to the side and 12.62 back.
		Vector3 browseOffsetPos = new Vector3(1.20f,modHeight + 2.27f,-12.62f);	//手动调整的偏移量。
		
		Vector3 cameraPath1Pos = Vector3.zero;
		
		CameraPath cameraPath = null;
		
		// Stops both the current path and any iTween on this GameObject before the browse shot
		// replaces them.
		mCameraPathAnimator.Stop();
		iTween.Stop(gameObject);
		mLastCameraPathType = mCurCameraPathType;
		mCurCameraPathType = CameraPathType.BrowseHeroDetial;
		
		// Only point 1 of the browse path follows the hero; point 0 keeps its position from the
		// asset.
		cameraPath1Pos = heroController.transform.position + browseOffsetPos;
		cameraPath = mFocusHeroCameraPathAnimator.cameraPath;
		cameraPath[1].worldPosition = cameraPath1Pos;
		
		mCameraPathAnimator = mFocusHeroCameraPathAnimator;
		
	
		// At this point mCameraPathAnimator is already the browse path, so Stop then Play restarts
		// it from the beginning even if it was playing.
		mCameraPathAnimator.Stop();
		mCameraPathAnimator.Play();
	}
	
	/// <summary>
	/// Moves the camera in 0.4 s from wherever it is to a skill-shot pose. Rotation, position and
	/// FOV are three parallel linear iTweens; FOV goes to 50. The call does nothing if the caster
	/// or its AttackTarget is null.
	/// </summary>
	public void SetSkillMovement(Controller caster, int myTeam, bool uniqueSkill)
	{
		if(caster == null || caster.AttackTarget == null) return;
		
		mCameraPathAnimator.Stop();
		
		mLastCameraPathType = mCurCameraPathType;
		mCurCameraPathType = CameraPathType.Skill;

		mSpellCaster = caster;

		// GetSkillCameraPosition also sets mSkillCameraFocusTarget, so it has to run before the
		// LookAt on the next line.
		mTargetSubstitute.transform.position = GetSkillCameraPosition(myTeam, uniqueSkill);
		mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);
		
		mForcusObject.transform.position = mSkillCameraFocusTarget;
		
		// The same duration is used for rotation, movement and FOV, so all three finish together.
		float time = 0.4f;
		
		//rotate
		Hashtable rotateParam = new Hashtable();
		rotateParam.Add("rotation",mTargetSubstitute.transform.eulerAngles);
		rotateParam.Add("time",time);
		rotateParam.Add("easetype",iTween.EaseType.linear);

		iTween.RotateTo(mMainCamera.gameObject,rotateParam);

		//move
		Hashtable moveParam = new Hashtable();
		moveParam.Add("position",mTargetSubstitute.transform.position);
		moveParam.Add("time",time);
		moveParam.Add("easetype",iTween.EaseType.linear);

		iTween.MoveTo(mMainCamera.gameObject,moveParam);

		
		//change FOV
		Hashtable changeFovParam = new Hashtable();
		// FOV is tweened by value; iTween calls ChangeFOV by name with each intermediate value.
		changeFovParam.Add("from",mMainCamera.fieldOfView);
		changeFovParam.Add("to", 50);
		changeFovParam.Add("time",time);
		changeFovParam.Add("onupdate","ChangeFOV");
		changeFovParam.Add("onupdateparams",mMainCamera.fieldOfView);

		iTween.ValueTo(mMainCamera.gameObject,changeFovParam);
	}
	
	/// <summary>
	/// Chooses which helper positions the camera. The caller's team uses the player shot; another
	/// team uses the normal or unique enemy shot, depending on uniqueSkill. Reads mSpellCaster, so
	/// SetSkillMovement must assign it first.
	/// </summary>
	private Vector3 GetSkillCameraPosition(int myTeam,bool uniqueSkill)
	{
		Vector3 cameraPos = Vector3.zero;
		
		if (mSpellCaster.TeamIdx == myTeam)
		{
			cameraPos = GetPlayerSkillCameraPos(myTeam);
		}
		else
		{
			if(uniqueSkill == false)
			{
				cameraPos = GetEnemySkillCameraPos(myTeam);
			}
			else
			{
				cameraPos = GetEnemyUniqueSkillCameraPos(myTeam);
			}
		}
		
		return cameraPos;
	}
	
	/// <summary>
	/// Camera offset (0, 10, -13) is turned by the home team's rotation, so with an identity
	/// rotation the camera sits 10 above and 13 behind the anchor point.
	/// </summary>
	private Vector3 GetPlayerSkillCameraPos(int myTeam)
	{
		Vector3 playerCameraOffset = new Vector3(0f,10f,-13f);
		// The flag is true when caster and target are on different teams.
		bool isSelfAttack = mSpellCaster.TeamIdx != mSpellCaster.AttackTarget.TeamIdx;
		// myTeam 0 selects the attacker rotation and treats the defender as the enemy; any other
		// value selects the defender rotation and treats the attacker as the enemy.
		Controller.HTeam enemyTeam = myTeam == 0 ? Controller.HTeam.Defender : Controller.HTeam.Attacker;
		Quaternion myTeamRot = myTeam == 0 ? BattleData.AttackerRotation : BattleData.DefenderRotation;
		
		if(isSelfAttack)
		{
			// The camera follows the caster and looks at the first sprite position of the opposing
			// team.
			mSkillCameraFocusTarget = BattleData.SpritePos[(int)enemyTeam,0];
			return mSpellCaster.transform.position + myTeamRot * playerCameraOffset;
		}
		else
		{
			// For a target on the caster's own team, the camera is anchored on the home team's
			// first sprite position and looks at the battle center.
			mSkillCameraFocusTarget = mBattleCenterObject.transform.position;
			return BattleData.SpritePos[myTeam,0] + myTeamRot * playerCameraOffset;;
		}
	}
	
	/// <summary>
	/// Enemy-caster shot. For a target on another team the camera is placed beside the target and
	/// aimed back at the caster; otherwise it sits behind the home team's first slot.
	/// </summary>
	private Vector3 GetEnemySkillCameraPos(int myTeam)
	{
		Vector3 EnemyCameraPos = new Vector3(0,14,-16);	//攻击自己时的位置。
		Vector3 siderEnemyCamera = new Vector3(0f,10f,-7.5f);	//攻击另一边的位置。
		bool isSelfAttack = mSpellCaster.TeamIdx != mSpellCaster.AttackTarget.TeamIdx;
		// XOR with 1 swaps the team index: 0 gives 1, 1 gives 0.
		int enemyIdx = 1 ^ myTeam;
		Quaternion myTeamRot = myTeam == 0 ? BattleData.AttackerRotation : BattleData.DefenderRotation;
		
		if(isSelfAttack)
		{
			//第一个镜头。
			mSkillCameraFocusTarget = mSpellCaster.transform.position;
			
			//第二个镜头(对应战斗执行的应该是被攻击者缩放)。
			mTargetSubstitute.transform.position = mSpellCaster.AttackTarget.transform.position;	//position将作为被攻击者镜头的参考位置系，以下属于局部坐标。
			// This rotation turns siderEnemyCamera into the target's local frame; its local z then
			// points from the target toward the caster.
			mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);

			// Offset (0, 10, -7.5) in that frame puts the camera 10 above the target and 7.5
			// farther from the caster, so caster and target both stay in view.
			return (mSpellCaster.AttackTarget.transform.position
				+ (mTargetSubstitute.transform.rotation * siderEnemyCamera));
		}
		else
		{
			// Focus is the opposing team's first sprite position; enemyIdx is relative to myTeam.
			mSkillCameraFocusTarget = BattleData.SpritePos[enemyIdx,0];
			// A caster at Pos 0 moves the camera 3 units along world -z in addition to the rotated
			// offset.
			if(mSpellCaster.Pos == 0)
			{
				return BattleData.SpritePos[myTeam,0] + myTeamRot * EnemyCameraPos - Vector3.forward*3f;
			}else
			{
				return BattleData.SpritePos[myTeam,0] + myTeamRot * EnemyCameraPos;
			}
		}
	}
	
	/// <summary>
	/// Same layout as GetEnemySkillCameraPos with the offsets (0, 12, -14) and (0, 6.5, -8.5), and
	/// without the Pos 0 adjustment.
	/// </summary>
	private Vector3 GetEnemyUniqueSkillCameraPos(int myTeam)
	{
		Vector3 EnemyCameraPos = new Vector3(0,12,-14);	//攻击自己时的位置。
		Vector3 siderEnemyCamera = new Vector3(0f,6.5f,-8.5f);	//攻击另一边的位置。
		bool isSelfAttack = mSpellCaster.TeamIdx != mSpellCaster.AttackTarget.TeamIdx;
		int enemyIdx = 1 ^ myTeam;
		Quaternion myTeamRot = myTeam == 0 ? BattleData.AttackerRotation : BattleData.DefenderRotation;
		
		if(isSelfAttack)
		{
			//第一个镜头。
			mSkillCameraFocusTarget = mSpellCaster.transform.position;

			//第二个镜头(对应战斗执行的应该是被攻击者缩放)。
			mTargetSubstitute.transform.position = mSpellCaster.AttackTarget.transform.position;	//position将作为被攻击者镜头的参考位置系，以下属于局部坐标。
			mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);
			
			return (mSpellCaster.AttackTarget.transform.position
				+ (mTargetSubstitute.transform.rotation * siderEnemyCamera));
		}
		else
		{
			// Focus and anchor are the same first sprite positions that the normal enemy shot
			// uses.
			mSkillCameraFocusTarget = BattleData.SpritePos[enemyIdx,0];
			return BattleData.SpritePos[myTeam,0] + myTeamRot * EnemyCameraPos;
		}
	}
	
	/// <summary>
	/// 进入战斗时的镜头移动，根据超大必杀类型来设定镜头类型。
	/// </summary>
	public void SuperSkillCamera(Controller caster,int myTeam)
	{
		// Starts the coroutine that matches the skill's UniqueSkillCamera string. An unmatched
		// string starts nothing, but the path type has already been switched to UniqueSkill.
		if(caster == null || caster.AttackTarget == null) return;
		
		mLastCameraPathType = mCurCameraPathType;
		mCurCameraPathType = CameraPathType.UniqueSkill;
		
		// The comparisons are exact and case-sensitive.
		if(caster.CurrentSkill.UniqueSkillCamera == "Remote_single")
		{
			//-------- 远程单体大必杀
			StartCoroutine(RemoteSingleSuperSkillCameraAnimation(caster,myTeam));
		}
		else if(caster.CurrentSkill.UniqueSkillCamera == "Remote_range")
		{
			//-------- 远程范围大必杀
			StartCoroutine(RemoteRangeSuperSkillCameraAnimation(caster,myTeam));
		}
		else if(caster.CurrentSkill.UniqueSkillCamera == "Melee_single")
		{
			//-------- 近战单体大必杀
			StartCoroutine(MeleeSingleSuperSkillCameraAnimation(caster,myTeam));
		}
		else if(caster.CurrentSkill.UniqueSkillCamera == "Melee_range")
		{
			//-------- 近战范围大必杀
			StartCoroutine(RemoteRangeSuperSkillCameraAnimation(caster,myTeam));
		}
		else if(caster.CurrentSkill.UniqueSkillCamera == "Friendly_single")
		{
			//-------- 单体增益大必杀
			StartCoroutine(FriendlySingleSuperSkillCameraAnimation(caster,myTeam));
		}
		else if(caster.CurrentSkill.UniqueSkillCamera == "Friendly_range")
		{
			//-------- 群体增益大必杀
			StartCoroutine(FriendlyRangeSuperSkillCameraAnimation(caster,myTeam));
		}
	}
	
	/// <summary>
	/// Sequence: the camera faces the caster from the front at FOV 60 for 1.2 s, then cuts to FOV
	/// 77 and either an enemy pose or an over-shoulder pose, and then waits for the caster's
	/// UniqueSkill animation.
	/// </summary>
	private IEnumerator RemoteSingleSuperSkillCameraAnimation(Controller caster,int myTeam)
	{
		// Requires an Animation with a UniqueSkill clip on the caster's sprite; the clip length
		// bounds the final wait.
		Animation animation = caster.Sprite.GetComponent<Animation>();
		float uniqueSkillTime = animation[Hero.AnimationName.UniqueSkill.ToString()].length;
		AnimationState uniqueSkillAnimation = animation[Hero.AnimationName.UniqueSkill.ToString()];
		
		Vector3 SuperSkillSingleFrontalPos = new Vector3(0,1.32f,3.20f);			//镜头正面离角色的距离。
		Vector3 SuperSkillSingleFrontalEulerAngle = new Vector3(0f,180f,0f);			//镜头正面离角色的角度。
		
		float SuperSkillFrontalFov = 77;												//瞄准角色时的FOV。
		
		Vector3 SuperSkillOverShoulderPos = new Vector3(3.40f,3.35f,-2.67f);		//游戏中设置好的相机坐标。
		Vector3 SuperSkillOverShoulderEulerAngle = new Vector3(15.2f,322f,0.0f);		//游戏中设置好的相机角度。
		
		float frontalCameraTime = 1.20f;											//准备镜头持续时间。
		float backCameraTime = uniqueSkillTime * 0.4f;							//侧面时间。
		
		float cameraAdvanceTime = uniqueSkillTime * 0.4f;							//拉近镜头牵引的运动时间。
		Vector3 cameraAdvancePos = Vector3.zero;
		
		//初始化播放镜头
		mCameraPathAnimator.Stop();
		// Stops the running path and any tween on the camera, so nothing else moves it while the
		// sequence sets the transform directly.
		iTween.Stop(mMainCameraTransform.gameObject);
		mMainCamera.fieldOfView = 60;
		mMainCamera.transform.position = caster.transform.position + caster.transform.rotation * SuperSkillSingleFrontalPos;	//正面
		mMainCamera.transform.eulerAngles = caster.transform.eulerAngles + SuperSkillSingleFrontalEulerAngle;
		// The frontal shot lasts 1.2 s of scaled game time.
		yield return new WaitForSeconds(frontalCameraTime);
		
		mMainCamera.fieldOfView = SuperSkillFrontalFov;
		
		// A caster from another team gets the placement from the Controller overload of
		// GetEnemyUniqueSkillCameraPos, which also resets the focus point, so the focus assigned
		// on the previous line is overwritten.
		if(caster.TeamIdx != myTeam)
		{
			mSkillCameraFocusTarget = caster.AttackTarget.transform.position;

			mTargetSubstitute.transform.position = GetEnemyUniqueSkillCameraPos(caster,myTeam);
			mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);
			
			mMainCameraTransform.position = mTargetSubstitute.transform.position;
			mMainCameraTransform.eulerAngles = mTargetSubstitute.transform.eulerAngles;
		}
		else
		{
			// Euler angles are added component-wise; a caster yaw of 180 with the offset yaw of
			// 322 gives 502, which Unity treats as 142.
			mMainCameraTransform.position = caster.transform.position + caster.transform.rotation * SuperSkillOverShoulderPos;
			mMainCameraTransform.eulerAngles = caster.transform.eulerAngles + SuperSkillOverShoulderEulerAngle;
		}
		
		// Loops only while the clip time is strictly between 0 and its length. If the clip is not
		// playing, or has reached its end, the loop ends at once.
		while(uniqueSkillAnimation.time > 0f && uniqueSkillAnimation.time < uniqueSkillTime)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// 远程范围大必杀。
	/// </summary>
	private IEnumerator RemoteRangeSuperSkillCameraAnimation(Controller caster,int myTeam)
	{
		// Same steps as the remote single sequence, with a frontal offset of (0, 1.5, 4) and a
		// different over-shoulder pose.
		Animation animation = caster.Sprite.GetComponent<Animation>();
		float uniqueSkillTime = animation[Hero.AnimationName.UniqueSkill.ToString()].length;
		AnimationState uniqueSkillAnimation = animation[Hero.AnimationName.UniqueSkill.ToString()];
		
		Vector3 superSkillSingleFrontalPos = new Vector3(0,1.50f,4.0f);			//镜头正面离角色的距离。
		Vector3 superSkillSingleFrontalEulerAngle = new Vector3(0f,180f,0f);			//镜头正面离角色的角度。
		
		Vector3 superSkillOverShoulderPos = new Vector3(-1.32f,5,-4.0f);	//游戏中设置好的相机坐标。
		Vector3 superSkillOverShoulderEulerAngle = new Vector3(34.6f,7.21f,0);			//游戏中设置好的相机角度。
		
		float superSkillFrontalFov = 77;												//瞄准角色时的FOV。
		
		float frontalCameraTime = 1.20f;											//准备镜头持续时间。
		
		//初始化播放镜头
		mCameraPathAnimator.Stop();
		// Stops both possible camera drivers before the transform is set by hand.
		iTween.Stop(mMainCameraTransform.gameObject);
		mMainCamera.fieldOfView = 60;
		mMainCamera.transform.position = caster.transform.position + caster.transform.rotation * superSkillSingleFrontalPos;	//正面
		mMainCamera.transform.eulerAngles = caster.transform.eulerAngles + superSkillSingleFrontalEulerAngle;
		yield return new WaitForSeconds(frontalCameraTime);
		
		mMainCamera.fieldOfView = superSkillFrontalFov;
		
		// Only the enemy branch reads the caster's target; the home branch uses offsets from the
		// caster alone.
		if(caster.TeamIdx != myTeam)
		{
			mSkillCameraFocusTarget = caster.AttackTarget.transform.position;

			mTargetSubstitute.transform.position = GetEnemyUniqueSkillCameraPos(caster,myTeam);
			mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);
			
			mMainCameraTransform.position = mTargetSubstitute.transform.position;
			mMainCameraTransform.eulerAngles = mTargetSubstitute.transform.eulerAngles;
		}
		else
		{
			mMainCameraTransform.position = caster.transform.position + caster.transform.rotation * superSkillOverShoulderPos;
			mMainCameraTransform.eulerAngles = caster.transform.eulerAngles + superSkillOverShoulderEulerAngle;
		}
		
		// Ends when the UniqueSkill clip time leaves the open range (0, length).
		while(uniqueSkillAnimation.time > 0f && uniqueSkillAnimation.time < uniqueSkillTime)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// 范围增益大必杀。
	/// </summary>
	private IEnumerator FriendlyRangeSuperSkillCameraAnimation(Controller caster,int myTeam)
	{
		// Shows the caster from the front for 1 s, then tweens the camera over 0.3 s to a wide
		// pose, linear in position and easeOutQuad in rotation.
		Animation animation = caster.Sprite.GetComponent<Animation>();
		float uniqueSkillTime = animation[Hero.AnimationName.UniqueSkill.ToString()].length;
		AnimationState uniqueSkillAnimation = animation[Hero.AnimationName.UniqueSkill.ToString()];
		
		float singleFrontalCameraTime = 1;
		float retreatCameraTime = 0.3f;
		
		Vector3 superSkillSingleFrontalPos = new Vector3(0f,1.5f,3.5f);		//游戏中设置好的相机坐标
		Vector3 superSkillSingleFrontalEulerAngle = new Vector3(5f,180,0f);
		
		Vector3 superSkillTotalFrontalPos = new Vector3(2,5.2f,7.42f);	//游戏中设置好的相机坐标。
		Vector3 superSkillTotalFrontalEulerAngle = new Vector3(27.2f,-169.0f,0f);
		
		float resetPosTime = uniqueSkillTime - Time.deltaTime;			//镜头重置时间。
		
		//################ 镜头播放。
		mCameraPathAnimator.Stop();
		iTween.Stop(mMainCameraTransform.gameObject);
		mMainCamera.fieldOfView = 60;
		
		//镜头角度调整。
		mMainCameraTransform.position = caster.transform.position + caster.transform.rotation * superSkillSingleFrontalPos;
		mMainCameraTransform.eulerAngles = caster.transform.eulerAngles + superSkillSingleFrontalEulerAngle;
		yield return new WaitForSeconds(singleFrontalCameraTime);
		
		// For an enemy caster the preset wide pose is replaced by the computed enemy pose and its
		// LookAt rotation.
		if(caster.TeamIdx != myTeam)
		{
			mSkillCameraFocusTarget = caster.AttackTarget.transform.position;
			
			mTargetSubstitute.transform.position = GetEnemyUniqueSkillCameraPos(caster,myTeam);
			mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);
			
			// The wide pose is world-space here; for a home-team caster it is the fixed vector
			// from the declaration, not an offset from the caster.
			superSkillTotalFrontalPos = mTargetSubstitute.transform.position;
			superSkillTotalFrontalEulerAngle = mTargetSubstitute.transform.eulerAngles;
		}

		// Move and rotate share retreatCameraTime, so both tweens end together.
		Hashtable retreatCameraParam = new Hashtable();
		retreatCameraParam.Add("position",superSkillTotalFrontalPos);
		retreatCameraParam.Add("time",retreatCameraTime);
		retreatCameraParam.Add("easetype",iTween.EaseType.linear);
        
		iTween.MoveTo(mMainCameraTransform.gameObject,retreatCameraParam);

		Hashtable rotateCameraParam = new Hashtable();
		rotateCameraParam.Add("rotation",superSkillTotalFrontalEulerAngle);
		rotateCameraParam.Add("time",retreatCameraTime);
		rotateCameraParam.Add("easetype",iTween.EaseType.easeOutQuad);
        
		iTween.RotateTo(mMainCameraTransform.gameObject,rotateCameraParam);


		// Holds the coroutine until the caster's unique-skill clip time leaves (0, length).
		while(uniqueSkillAnimation.time > 0f && uniqueSkillAnimation.time < uniqueSkillTime)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// A 1.45 s frontal shot from the caster's front-left, then a cut to an enemy pose or a
	/// behind-the-caster pose, then a wait for the animation.
	/// </summary>
	private IEnumerator MeleeSingleSuperSkillCameraAnimation(Controller caster,int myTeam)
	{
		Animation animation = caster.Sprite.GetComponent<Animation>();
		float uniqueSkillTime = animation[Hero.AnimationName.UniqueSkill.ToString()].length;
		AnimationState uniqueSkillAnimation = animation[Hero.AnimationName.UniqueSkill.ToString()];
		
		//镜头坐标。
		Vector3 singleFrontalPos = new Vector3(-2,2.32f,4.50f);			//镜头正面离角色的距离。
		Vector3 singleFrontalEulerAngle = new Vector3(15.7f,152,0.0f);			//镜头正面离角色的角度。
		Vector3 asideCameraPos = new Vector3(-1.6f,4.10f,-5f);	//游戏中镜头坐标。
		Vector3 asideCameraEulerAngle = new Vector3(16f,16,0.0f);			//游戏中镜头角度。
		
		Vector3 cameraAdvanceDistance = Vector3.zero;	//双方镜头拉近的距离。
		
		float frontalHeroCameraTime = 1.45f;											//准备镜头持续时间。
		
		//初始化播放镜头
		mCameraPathAnimator.Stop();
		iTween.Stop(mMainCameraTransform.gameObject);
		mMainCamera.fieldOfView = 60;
		// The offset is turned by the caster's rotation, so the shot follows the caster's facing.
		mMainCameraTransform.position = caster.transform.position + caster.transform.rotation * singleFrontalPos;	//正面
		mMainCameraTransform.eulerAngles = caster.transform.eulerAngles + singleFrontalEulerAngle;
		yield return new WaitForSeconds(frontalHeroCameraTime);
		
		// As in the other sequences, only enemy casters go through the Controller overload.
		if(caster.TeamIdx != myTeam)
		{
			mSkillCameraFocusTarget = caster.AttackTarget.transform.position;
			
			mTargetSubstitute.transform.position = GetEnemyUniqueSkillCameraPos(caster,myTeam);
			mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);
			
			mMainCameraTransform.position = mTargetSubstitute.transform.position;
			mMainCameraTransform.eulerAngles = mTargetSubstitute.transform.eulerAngles;
		}
		else
		{
			mMainCameraTransform.position = caster.transform.position + caster.transform.rotation * asideCameraPos;
			mMainCameraTransform.eulerAngles = caster.transform.eulerAngles + asideCameraEulerAngle;
		}
		
		// Same exit rule as the other sequences: the clip time must stay between 0 and its length.
		while(uniqueSkillAnimation.time > 0f && uniqueSkillAnimation.time < uniqueSkillTime)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// 单体增幅大必杀的镜头。
	/// </summary>
	private IEnumerator FriendlySingleSuperSkillCameraAnimation(Controller caster,int myTeam)
	{
		// The buff's receiver is the caster's AttackTarget.
		Controller skillAccepter = caster.AttackTarget;
		Animation animation = caster.Sprite.GetComponent<Animation>();
		float uniqueSkillTime = animation[Hero.AnimationName.UniqueSkill.ToString()].length;
		AnimationState uniqueSkillAnimation = animation[Hero.AnimationName.UniqueSkill.ToString()];

		//镜头坐标。
		Vector3 singleFrontalOriPos = new Vector3(1.62f,0.80f,1.75f);			//镜头播放前的正面位置。
		Vector3 singleFrontalTargetPos = new Vector3(1.74f,2.42f,3.20f);		//镜头播放完毕后的正面位置。

		//镜头方向坐标。
		Vector3 singleFrontalOriEulerAngle = new Vector3(-6.40f,208,0.0f);			//镜头角度。
		Vector3 singleFrontalTargetEulerAngle = new Vector3(21.7f,213f,0.0f);		//镜头角度。
		Vector3 singleFrontalRoamAdjustPos = new Vector3(0,1f,0);			//使镜头看向角色并偏离一定值。
		
		Vector3 acceptCameraPos = new Vector3(0.0f,3.50f,7.0f);		//角色镜头坐标的插值系数。
		float acceptCameraPosCofA = 1.5f;					//角色镜头坐标的插值系数。
		float acceptCameraPosCofB = 5.0f;					//角色镜头坐标的插值系数。
		float acceptCameraPosCofC = 0.5f;					//角色镜头坐标的插值系数。
		float acceptCameraPosCofD = 3.0f;					//角色镜头坐标的插值系数。
		
		float frontalCameraRoamTime = 2.5f;	//偏向角色镜头移动的时间。
		
		Vector3 acceptCameraEulerAngle = new Vector3(21.7f,180,0.0f);					//不变

		float resetPosTime = uniqueSkillTime - Time.deltaTime;			//镜头重置时间。
		
		mCameraPathAnimator.Stop();
		iTween.Stop(mMainCameraTransform.gameObject);
		
		//获取镜头位置。
		Vector3 frontalCameraOriPos = caster.transform.position + caster.transform.rotation * singleFrontalOriPos;
		// Both frontal positions are offsets turned by the caster's rotation; the camera tweens
		// from the first to the second.
		Vector3 frontalCameraTargetPos = caster.transform.position + caster.transform.rotation * singleFrontalTargetPos;
		
		mMainCamera.fieldOfView = 60;
		mMainCameraTransform.position = frontalCameraOriPos;
		mMainCameraTransform.eulerAngles = caster.transform.eulerAngles + singleFrontalOriEulerAngle;
		
		// The camera moves linearly to the target position for 2.5 s while turning to look at a
		// point 1 unit above the caster.
		Hashtable frontalCameraRoamParam = new Hashtable();
		frontalCameraRoamParam.Add("position",frontalCameraTargetPos);
		frontalCameraRoamParam.Add("time",frontalCameraRoamTime);
		frontalCameraRoamParam.Add("looktarget",caster.transform.position + singleFrontalRoamAdjustPos);
		// The tween runs in unscaled time, while the WaitForSeconds below uses scaled time.
		frontalCameraRoamParam.Add("ignoretimescale",true);
		frontalCameraRoamParam.Add("movetopath",false);
		frontalCameraRoamParam.Add("easetype",iTween.EaseType.linear);

		iTween.MoveTo(mMainCameraTransform.gameObject,frontalCameraRoamParam);
		
		// After this wait the tween is stopped and the camera cuts to the receiver shot.
		yield return new WaitForSeconds(frontalCameraRoamTime);
		
		// Stopping here cancels whatever part of the move is left before the cut.
		iTween.Stop(mMainCameraTransform.gameObject);
		
		//获取施放者的朝向部分
		Quaternion casterDefaultRotation = (caster.TeamIdx == myTeam ? Quaternion.Euler(Vector3.zero) : Quaternion.Euler(Vector3.up * 180f));

		//获取角色处于合适的镜头位置系数。
		acceptCameraPos.z = Mathf.Abs(skillAccepter.transform.position.x - caster.transform.position.x) * acceptCameraPosCofA + acceptCameraPosCofB;
		// The distance grows with the x gap between caster and receiver: with a gap of 2, z is 2 *
		// 1.5 + 5 = 8 and y is 2 * 0.5 + 3 = 4.
		acceptCameraPos.y = Mathf.Abs(skillAccepter.transform.position.x - caster.transform.position.x) * acceptCameraPosCofC + acceptCameraPosCofD;

		// The camera is placed from the midpoint of caster and receiver, with the offset turned
		// 180 degrees when the caster is not on myTeam.
		Vector3 accepterCameraPos = (skillAccepter.transform.position + caster.transform.position) * 0.5f + casterDefaultRotation * acceptCameraPos;
		Vector3 accepterCameraEulerAngle = casterDefaultRotation.eulerAngles + acceptCameraEulerAngle;	//没变

		//镜头摆正。
		mMainCameraTransform.position = accepterCameraPos;
		mMainCameraTransform.eulerAngles = accepterCameraEulerAngle;

		// Waits out the caster's UniqueSkill clip before the coroutine ends.
		while(uniqueSkillAnimation.time > 0f && uniqueSkillAnimation.time < uniqueSkillTime)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Enemy camera pose for each unique-skill type. Every branch sets mSkillCameraFocusTarget, and
	/// the callers then LookAt that point from the returned position.
	/// </summary>
	private Vector3 GetEnemyUniqueSkillCameraPos(Controller caster,int myTeam)
	{
		// XOR gives the other team: myTeam 0 gives 1, and 1 gives 0.
		Controller.HTeam enemyTeam = (Controller.HTeam)(1 ^ myTeam);

		//判断大必杀类型(对应镜头)
		if(caster.CurrentSkill.UniqueSkillCamera == "Remote_range" || caster.CurrentSkill.UniqueSkillCamera == "Melee_range")
		{
			//-------- 范围大必杀
			//镜头坐标。
			Vector3 superSkillOffset = new Vector3(3f,6f,-7);	//自身离公式坐标
			//第一个镜头偏移量。
			Vector3 cameraRefineFactor = Vector3.left * 3f;
			//公式焦点偏移量。
			Vector3 casterRotRefineFactor = Vector3.zero;

			//第一个镜头。
			mSkillCameraFocusTarget = caster.transform.position + cameraRefineFactor;

			//第二个镜头(对应战斗执行的应该是被攻击者缩放)。
			mTargetSubstitute.transform.position = caster.AttackTarget.transform.position;	//position将作为被攻击者镜头的参考位置系，以下属于局部坐标。
			// The substitute sits on the target and faces the shifted caster point, so its
			// rotation turns the offset into the target-to-caster frame.
			mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);

			// Casters at Pos 0 and 2 are nudged 1.5 units in opposite directions along world x;
			// any other Pos adds nothing.
			if(caster.Pos == 0)
			{
				casterRotRefineFactor = Vector3.right * 1.5f;
			}else
			if(caster.Pos == 2)
			{
				casterRotRefineFactor = Vector3.left * 1.5f;
			}
			// The offset is anchored on the home team's first sprite position, not on the target.
			return BattleData.SpritePos[myTeam,0] + mTargetSubstitute.transform.rotation * superSkillOffset + casterRotRefineFactor;;
		}
		else if(caster.CurrentSkill.UniqueSkillCamera == "Remote_single")
		{
			//-------- 远程单体大必杀

			//镜头坐标。
			Vector3 superSkillOffset = new Vector3(1.5f,5.5f,-6.5f);	//自身离公式坐标
			//第一个镜头偏移量。
			Vector3 cameraRefineFactor = Vector3.left * 2f;

			//第一个镜头。
			mSkillCameraFocusTarget = caster.transform.position + cameraRefineFactor;

			//第二个镜头(对应战斗执行的应该是被攻击者缩放)。
			mTargetSubstitute.transform.position = caster.AttackTarget.transform.position;	//position将作为被攻击者镜头的参考位置系，以下属于局部坐标。当被攻击者镜头朝向当前施放者
			// Same target-facing frame as the range branch, built around a focus point 2 units to
			// the caster's world left.
			mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);

			// Offset (1.5, 5.5, -6.5) is applied from the target: 5.5 above it and 6.5 farther
			// from the focus.
			return caster.AttackTarget.transform.position + mTargetSubstitute.transform.rotation * superSkillOffset;
		}
		else if(caster.CurrentSkill.UniqueSkillCamera == "Melee_single")
		{
			//-------- 近战单体大必杀
			//镜头坐标。
			Vector3 superSkillOffset = new Vector3(3f,5f,-12.5f);	//自身离公式坐标
			//第一个镜头偏移量。
			Vector3 cameraRefineFactor = Vector3.back * 3f;

			//第一个镜头。
			mSkillCameraFocusTarget = caster.transform.position + cameraRefineFactor;

			//第二个镜头(对应战斗执行的应该是被攻击者缩放)。
			mTargetSubstitute.transform.position = caster.AttackTarget.transform.position;	//position将作为被攻击者镜头的参考位置系，以下属于局部坐标。
			// The frame faces from the target toward a point 3 units behind the caster along world
			// z.
			mTargetSubstitute.transform.LookAt(mSkillCameraFocusTarget);

			Quaternion resildeAcceptor = mTargetSubstitute.transform.rotation;

			// Unlike the single remote branch, this offset is applied from the caster's position.
			return caster.transform.position + resildeAcceptor * superSkillOffset;
		}
		else if(caster.CurrentSkill.UniqueSkillCamera == "Friendly_single")
		{
			//-------- 单体增幅大必杀
			//镜头参考坐标。
			Vector3 superSkillOffset = new Vector3(0f,7.5f,-10.5f);
			// An identity rotation leaves the offset in world axes.
			Quaternion referenceRotation = Quaternion.identity;

			// Focus is the midpoint between caster and receiver; the camera sits 7.5 above it and
			// 10.5 along world -z.
			mSkillCameraFocusTarget = (caster.transform.position + caster.AttackTarget.transform.position) / 2f;

			return mSkillCameraFocusTarget + referenceRotation * superSkillOffset;
		}
		else if(caster.CurrentSkill.UniqueSkillCamera == "Friendly_range")
		{
			//-------- 群体增幅大必杀
			//镜头参考坐标。
			Vector3 superSkillOffset = new Vector3(0f,6f,-6f);
			Quaternion referenceRotation = Quaternion.identity;

			// Focus is the opposing team's first sprite position, and the camera sits 6 above and
			// 6 behind the home team's first slot.
			mSkillCameraFocusTarget = BattleData.SpritePos[(int)enemyTeam,0];
			return BattleData.SpritePos[myTeam,0] + referenceRotation * superSkillOffset;
		}
		else
		{
			// Unknown types log an error and return the world origin.
			LogListener.LogError("敌方无效的攻击类型");
			return Vector3.zero;
		}
	}
	#region 跑图过程。
	/// <summary>
	/// 跑图镜头路径。
	/// </summary>
	public void SetRoamMovement(BattleApp battleApp)
	{
		// Returns early while skill-target selection is active. While a Roam is already playing,
		// it also returns early unless the ping-pong path is heading back and percentage has
		// reached 0.6, so a fresh roam cannot cut one off early.
		bool notRecorver = (InSelectSkillTargetState)
					|| (mCurCameraPathType == CameraPathType.Roam && (mCameraPathAnimator.pingPongGoingForward
					|| (mCameraPathAnimator.pingPongGoingForward == false 
					&& mCameraPathAnimator.percentage < 0.6f)));
		
		// An early return leaves both path types untouched.
		if(notRecorver == true) return;
		
		mLastCameraPathType = mCurCameraPathType;
		mCurCameraPathType = CameraPathType.Roam;
		
		// PVE battles build a dynamic roam from the camera's current position; PVP battles blend
		// into one of the four preset roam paths. Any other app type changes only the path type
		// fields.
		if(battleApp is PVEApp)
		{
			RandomRoam();
		}
		else if(battleApp is PVPApp)
		{
			StartCoroutine(CustomMadeMove());
		}
		
	}
	

	/// <summary>
	/// 进入战斗状态时的跑图。
	/// </summary>
	private IEnumerator CustomMadeMove()
	{
		// Tweens position, rotation and FOV to the first point of a randomly chosen preset path
		// over 0.35 s, then plays that path unless another shot has taken over meanwhile.
		float transitionTime = 0.35f;	//中断上一个镜头时，回到跑图镜头的插值时间
		// Never repeats the preset last used, because GetRandomRoamType skips mCurRoamType.
		int roamType = GetRandomRoamType();
		CameraPath cameraPath = mRoamCameraPathAnimators[roamType].cameraPath;
		Vector3 desPos = cameraPath[0].localPosition;
		Vector3 desEulerAngle = cameraPath.orientationList[0].rotation.eulerAngles;

		mCurRoamType = (RoamType)roamType;
		
		// For DownDown the start rotation is recomputed so the camera faces the battle center from
		// the path's first point.
		if(mCurRoamType == RoamType.DownDown)
		{
			mTargetSubstitute.transform.position = cameraPath[0].localPosition;
			mTargetSubstitute.transform.LookAt(mBattleCenterObject.transform);
			desPos = mTargetSubstitute.transform.position;
			desEulerAngle = mTargetSubstitute.transform.rotation.eulerAngles;
		}
		
		// The old path and camera tweens are stopped before mCameraPathAnimator changes, so the
		// stop reaches the path that was actually playing.
		mCameraPathAnimator.Stop();
		iTween.Stop(mMainCamera.gameObject);
		mCameraPathAnimator = mRoamCameraPathAnimators[roamType];
		
		Hashtable moveParam = new Hashtable();
		moveParam.Add("position",desPos);
		moveParam.Add("time",transitionTime);
		moveParam.Add("easetype",iTween.EaseType.linear);
		
		iTween.MoveTo(mMainCamera.gameObject,moveParam);
		
		Hashtable rotateParam = new Hashtable();
		rotateParam.Add("rotation",desEulerAngle);
		rotateParam.Add("time",transitionTime);
		rotateParam.Add("easetype",iTween.EaseType.linear);
		
		iTween.RotateTo(mMainCamera.gameObject,rotateParam);
		
		Hashtable changeFovParam = new Hashtable();
		changeFovParam.Add("from",mMainCamera.fieldOfView);
		changeFovParam.Add("to", cameraPath.fovList[0].FOV);
		changeFovParam.Add("time",transitionTime);
		changeFovParam.Add("onupdate","ChangeFOV");
		changeFovParam.Add("onupdateparams",mMainCamera.fieldOfView);
		
		iTween.ValueTo(mMainCamera.gameObject,changeFovParam);
		
		// The transition time is also the wait before the path starts.
		yield return new WaitForSeconds(transitionTime);
		
		// A later call may have switched the shot during the wait; in that case the stale path
		// must not start.
		if(mCurCameraPathType != CameraPathType.Roam || mCameraPathAnimator != mRoamCameraPathAnimators[roamType]) yield break;
		
		mCameraPathAnimator.Play();
	}
	
	//随机跑图类型。
	private int GetRandomRoamType()
	{
		// With mCurRoamType = Dynmic (4) nothing in 0..3 is skipped and there are four choices;
		// otherwise three remain.
		int roamType = 0;
		List<int> roamTypeRecords = new List<int>();
		
		//挑选一个与之不相同的类型。
		for(int i = 0;i < 4;i++)
		{
			if(i == (int)mCurRoamType)
			continue;
			
			roamTypeRecords.Add(i);
		}
		
		// Random.Range with ints excludes the upper bound, so every index in the list can be
		// chosen.
		roamType = roamTypeRecords[Random.Range(0,roamTypeRecords.Count)];
		
		return roamType;
	}
	
	/// <summary>
	/// Callback named in the FOV ValueTo tweens; it writes each tweened value straight to the
	/// camera.
	/// </summary>
	private void ChangeFOV(float fov)
	{
		mMainCamera.fieldOfView = fov;
	}
	
	/// <summary>
	/// 随机动态跑图路径。
	/// </summary>
	private void RandomRoam()
	{
		// Builds a two-point Bezier path from the camera's current position to a distant candidate
		// point and plays it while the camera looks at mForcusObject.
		iTween.Stop(gameObject);
		mCameraPathAnimator.Stop();
		mLastCameraPathType = mCurCameraPathType;
		mCurCameraPathType = CameraPathType.Roam;
		mCurRoamType = RoamType.Dynmic;
		mCameraPathAnimator = mDynRoamCameraPathAnimator;

		// Bezier interpolation here overrides the Linear mode that SetResetMovement may have set
		// on other paths.
		mCameraPathAnimator.cameraPath.interpolation = CameraPath.Interpolation.Bezier;
		mCameraPathAnimator.orientationMode = CameraPathAnimator.orientationModes.target;
		mCameraPathAnimator.orientationTarget = mForcusObject.transform;

		// The path starts exactly where the camera is, so playing it causes no jump.
		mCameraPathAnimator.cameraPath[0].localPosition = mMainCameraTransform.position;
		mCameraPathAnimator.cameraPath[1].localPosition = GetRoamPathPoint();
		// Gives each point a forward control point along its neighbour direction, with length a
		// third of the shorter neighbour distance.
		AutoSetControlPoint(mCameraPathAnimator.cameraPath,mCameraPathAnimator.cameraPath[0]);
		AutoSetControlPoint(mCameraPathAnimator.cameraPath,mCameraPathAnimator.cameraPath[1]);

		Vector3 tempControlPoint = Vector3.zero;
		// Both inner control points take the midpoint x. With endpoints at x = 2.7 and x = -9.3,
		// both get x = -3.3.
		float middleX = (mCameraPathAnimator.cameraPath[0].worldPosition.x + mCameraPathAnimator.cameraPath[1].worldPosition.x) * 0.5f;

		tempControlPoint = mCameraPathAnimator.cameraPath[0].forwardControlPoint;
		tempControlPoint.x = middleX;
		mCameraPathAnimator.cameraPath[0].forwardControlPoint = tempControlPoint;
		
		tempControlPoint = mCameraPathAnimator.cameraPath[1].backwardControlPoint;
		tempControlPoint.x = middleX;
		mCameraPathAnimator.cameraPath[1].backwardControlPoint = tempControlPoint;
		
		// The higher endpoint's inner control point is lowered to the lower endpoint's y, so the
		// curve bends toward the lower height.
		if(mCameraPathAnimator.cameraPath[0].worldPosition.y > mCameraPathAnimator.cameraPath[1].worldPosition.y)
		{
			tempControlPoint = mCameraPathAnimator.cameraPath[0].forwardControlPoint;
			tempControlPoint.y = mCameraPathAnimator.cameraPath[1].worldPosition.y;
			mCameraPathAnimator.cameraPath[0].forwardControlPoint = tempControlPoint;
		}
		else
		{
			tempControlPoint = mCameraPathAnimator.cameraPath[1].backwardControlPoint;
			tempControlPoint.y = mCameraPathAnimator.cameraPath[0].worldPosition.y;
			mCameraPathAnimator.cameraPath[1].backwardControlPoint = tempControlPoint;
		}
		
		// Same rule on z: the endpoint with the larger z has its inner control point moved to the
		// other endpoint's z.
		if(mCameraPathAnimator.cameraPath[0].worldPosition.z > mCameraPathAnimator.cameraPath[1].worldPosition.z)
		{
			tempControlPoint = mCameraPathAnimator.cameraPath[0].forwardControlPoint;
			tempControlPoint.z =mCameraPathAnimator.cameraPath[1].worldPosition.z;
			mCameraPathAnimator.cameraPath[0].forwardControlPoint = tempControlPoint;
		}
		else
		{
			tempControlPoint = mCameraPathAnimator.cameraPath[1].backwardControlPoint;
			tempControlPoint.z = mCameraPathAnimator.cameraPath[0].worldPosition.z;
			mCameraPathAnimator.cameraPath[1].backwardControlPoint = tempControlPoint;
		}
		

		// Moves the focus object linearly to the origin over 0.8 s, so the camera's gaze drifts to
		// the battle center while it travels.
		Hashtable movementParam = new Hashtable();
		movementParam.Add("position",Vector3.zero);
		movementParam.Add("time",0.8f);
		movementParam.Add("easetype",iTween.EaseType.linear);
		
		iTween.MoveTo(mForcusObject,movementParam);

		mCameraPathAnimator.Play();
	}

	/// <summary>
	/// 获取跑图路径点
	/// </summary>
	/// <returns>The roam path point.</returns>
	private Vector3 GetRoamPathPoint()
	{
		// Keys are the distances themselves; two candidates at exactly the same distance would
		// make Add throw.
		Dictionary<float,Vector3> distanceRecord = new Dictionary<float,Vector3>();
		float distance = 0f;
		
		for(int i = 0;i < mDynamicRoamPos.Length;i++)
		{
			// Measures from this component's own transform.
			distance = Vector3.Distance(transform.position,mDynamicRoamPos[i]);
			distanceRecord.Add(distance,mDynamicRoamPos[i]);
		}
		
		List<float> orderDistance = new List<float>(distanceRecord.Keys);
		// Ascending sort through CompareValue, so the farthest candidates are at the end.
		orderDistance.Sort(CompareValue);

		// With six candidates, Random.Range(3, 6) picks index 3, 4 or 5, one of the three farthest
		// points.
		distance = orderDistance[Random.Range(orderDistance.Count / 2,orderDistance.Count)];

		return distanceRecord[distance];
	}

	private Vector3 GetArcCenter(Vector3 posA,Vector3 posB,float radiusRate)
	{
		Vector3 rotCenter = Vector3.zero;
		float rotRadius = Vector3.Distance(posA,posB) * radiusRate;
		Vector3 data = (posA + posB) * 0.5f;

		Vector3 posRadiusA = posA - mBattleCenterObject.transform.position;
		Vector3 posRadiusB = posB - mBattleCenterObject.transform.position;

		Vector3 radiusAB = posRadiusA + posRadiusB;

		float slope = ((radiusAB).y - rotCenter.y) / ((radiusAB).x - rotCenter.x);
		float offset = (radiusAB).y - (radiusAB).x * slope;

		return rotCenter;
	}

	/// <summary>
	/// Ascending float comparison for List.Sort: 1 when the first value is larger, -1 when it is
	/// smaller, 0 when equal.
	/// </summary>
	private int CompareValue(float value1,float value2)
	{
		if(value1 > value2)
		{
			return 1;
		}
		else if(value1 < value2)
		{
			return -1;
		}
		
		return 0;
	}
	#endregion
	
	/// <summary>
	/// Rebuilds the reset path from the camera's current pose to the team's reset pose at FOV 50
	/// and plays it. Reset moves at path speed 60; any other type, such as SkillSelectTarget, moves
	/// at 180.
	/// </summary>
	public void SetResetMovement(CameraPathType resetType)
	{
		CameraPathOrientation orientation = null;
		CameraPathFOV fov = null;
		CameraPathDelay delay = null;
		
		// The faster speed means a selection reset finishes in a third of the time over the same
		// distance.
		float desSpeed = resetType == CameraPathType.Reset ? 60f : 180f;
		
		float desFov = 50f;
		
		CameraPath cameraPath = mDynamicCameraPathAnimator.cameraPath;
		
		// This is the only place that sets the flag, and every reset call overwrites it; while it
		// is true, SetRoamMovement does nothing.
		InSelectSkillTargetState = (resetType == CameraPathType.SkillSelectTarget);
		
		iTween.Stop(gameObject);
		mCameraPathAnimator.Stop();
		mLastCameraPathType = mCurCameraPathType;
		mCurCameraPathType = resetType;
		mCameraPathAnimator = mDynamicCameraPathAnimator;
		
		// Custom orientation with no target lets the path blend between the two stored rotations.
		cameraPath.interpolation = CameraPath.Interpolation.Linear;
		mCameraPathAnimator.pathSpeed = desSpeed;
		mCameraPathAnimator.orientationMode = CameraPathAnimator.orientationModes.custom;
		mCameraPathAnimator.orientationTarget = null;
		
		//transform
		cameraPath[0].localPosition = mMainCameraTransform.position;
		// Point 0 takes the camera's live position, rotation and FOV, so the path starts from
		// exactly what is on screen.
		orientation = cameraPath.orientationList[0];
		orientation.rotation = mMainCameraTransform.rotation;
		orientation.lookAt = null;
		fov = cameraPath.fovList[0];
		fov.FOV = mMainCamera.fieldOfView;
		delay = cameraPath.delayList[0];
		// Keys (0,0) with out-tangent 1.5 and (1,1) give an outro that rises steeply at first and
		// flattens out at the end.
		delay.outroCurve = new AnimationCurve(new Keyframe(0f,0f,0f,1.5f),new Keyframe(1f,1f,0f,0f));
		
		// Point 1 is the team's reset pose from InitCameraBaseData.
		cameraPath[1].localPosition = CameraResetPos;
		orientation = cameraPath.orientationList[1];
		orientation.rotation = Quaternion.Euler(CameraResetEulerAngle);
		orientation.lookAt = null;
		fov = cameraPath.fovList[1];
		fov.FOV = desFov;

		mCameraPathAnimator.Play();
	}
	
	/// <summary>
	/// Sets the point's tangent along the sum of its incoming and outgoing segments, scaled to a
	/// third of the shorter one. For a point at 0 with neighbours at x = -3 and x = 6, the
	/// distances are 3 and 6, and the control point lies about 1 unit along +x.
	/// </summary>
	private static void AutoSetControlPoint(CameraPath cameraPath,CameraPathControlPoint point)
	{
		// The neighbour lookups rely on CameraPath.GetPoint for index -1 and for the index past
		// the last point.
		CameraPathControlPoint previousPoint = cameraPath.GetPoint(point.index - 1);
		CameraPathControlPoint nextPoint = cameraPath.GetPoint(point.index + 1);
		float distance1 = Vector3.Distance(point.worldPosition,previousPoint.worldPosition);
		float distance2 = Vector3.Distance(point.worldPosition,nextPoint.worldPosition);	//获取轨迹两点间的距离
		float distance = Mathf.Min(distance1,distance2) * 0.33333f;	//获取最短距离并求出三分之一
		// The direction is normalised, so only the scaled distance sets the tangent length.
		Vector3 direction = (point.worldPosition - previousPoint.worldPosition + (nextPoint.worldPosition - point.worldPosition)).normalized;
		point.forwardControlPointLocal = direction * distance;
	}
	
	/// <summary>
	/// The calls below receive CameraPathAnimator components for the path fields and GameObjects
	/// for the three helpers, and every reference is cleared afterwards.
	/// </summary>
	private void OnDestroy()
	{
		mCameraPathAnimator = null;

		if(mDynRoamCameraPathAnimator != null)
		{
			// Destroy receives the animator component here, not the path instance GameObject
			// parented under mBattleRes.
			Destroy(mDynRoamCameraPathAnimator);
			mDynRoamCameraPathAnimator = null;
		}
		
		if(mDynamicCameraPathAnimator != null)
		{
			Destroy(mDynamicCameraPathAnimator);
			mDynamicCameraPathAnimator = null;
		}
		
		if(mFocusHeroCameraPathAnimator != null)
		{
			Destroy(mFocusHeroCameraPathAnimator);
			mFocusHeroCameraPathAnimator = null;
		}
		
		if(mSelectHeroCameraPathAnimator != null)
		{
			Destroy(mSelectHeroCameraPathAnimator);
			mSelectHeroCameraPathAnimator = null;
		}
		
		if(mRoamCameraPathAnimators != null)
		{
			for(int i = 0;i < mRoamCameraPathAnimators.Length;i++)
			{
				Destroy(mRoamCameraPathAnimators[i]);
				mRoamCameraPathAnimators[i] = null;
			}
			
			mRoamCameraPathAnimators = null;
		}
		
		if(mForcusObject != null)
		{
			Destroy(mForcusObject);
			mForcusObject = null;
		}
		
		if(mBattleCenterObject != null)
		{
			Destroy(mBattleCenterObject);
			mBattleCenterObject = null;
		}
		
		if(mTargetSubstitute != null)
		{
			Destroy(mTargetSubstitute);
			mTargetSubstitute = null;
		}
	}

	/// <summary>
	/// Null until some instance has run InitBattleCamera.
	/// </summary>
	public static BattleCamera Instance {
		get {
			return mInstance;
		}
	}

	/// <summary>
	/// Read by SetRoamMovement and written by SetResetMovement, as well as by any outside caller.
	/// </summary>
	public bool InSelectSkillTargetState {
		get {
			return mInSelectSkillTargetState;
		}
		set {
			mInSelectSkillTargetState = value;
		}
	}
}
