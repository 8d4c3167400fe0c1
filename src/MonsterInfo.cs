/*
 * Drives a marker over a dungeon monster that shows win and lose coefficient labels, an icon node
 * and a battle effect. ShowUI fills the labels and chooses between the boss icon and the normal
 * icon, so it must run before Update reads mShowNode. While selected, the marker alternates
 * between the effect and the icon about every 2 seconds. It turns to face the main camera but
 * forces its Y angle to follow the dungeon camera's view type, and everything hides while that
 * camera rotates.
 */
using UnityEngine;
using WelbeDex.Classes;
using WelbeDex.Classes.DataDesc.Serialize;

public class MonsterInfo : MonoBehaviour
{
    private Transform mMainCamera;

    public UILabel mWinLabel;

    public UILabel mLoseLabel;

    private GameObject mBattleEffect;

    private float mTimeCount;

    public static Vector3 AdjustHeight = Vector3.up * 1.5f;

    public GameObject mNode;

    private GameObject mPathLengthLabel;

    [HideInInspector]
    public GameObject mBossEffect;

    [HideInInspector]
    public GameObject mShowNode;

    public bool mSelectedMonster;

    private float mAxialYRotationAngle;

    private float mTitltAngle = 135;

    private float mTopAndNormalAngle = 180;

    private void Awake()
    {
        mTimeCount = 0;
        mAxialYRotationAngle = 180;
        mMainCamera = Camera.main.transform;

        // The effect is placed at the world origin before parenting and stays there until ShowUI
        // moves it.
        mBattleEffect = GUIBridge.Instance.CreatEffect("Fx_increaseattack");
        mBattleEffect.transform.position = Vector3.zero;
        mBattleEffect.transform.SetParent(transform);
        mBattleEffect.SetActive(false);
    }

    private void Update()
    {
        if (DungeonsCamera.Instance.InRotating)
        {
            mShowNode.SetActive(false);
            mBattleEffect.SetActive(false);
            mTimeCount = 0;
            return;
        }

        //如果是起始点和目标点的话
        if (mSelectedMonster)
        {
            // Time accumulates only while selected. After more than 2 seconds the effect flips,
            // and the node takes the opposite state: an active effect turns off and the node turns
            // on.
            if (mTimeCount > 2)
            {
                mTimeCount = 0;
                mBattleEffect.SetActive(!mBattleEffect.activeSelf);
                mShowNode.SetActive(!mBattleEffect.activeSelf);
                return;
            }
            else
            {
                mTimeCount = mTimeCount + Time.deltaTime;
            }
        }

        if (mShowNode.activeSelf)
        {            
            mAxialYRotationAngle = (DungeonsCamera.Instance.CurrentViewType == DungeonsCamera.ViewType.TiltView) ? mTitltAngle : mTopAndNormalAngle;
            // LookAt gives the X and Z tilt, then Y is replaced with 135 in tilt view and 180
            // otherwise.
            transform.LookAt(mMainCamera);
            transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, mAxialYRotationAngle, transform.transform.eulerAngles.z);
        }
    }

    #region 对外接口

    public void ShowUI(BaseEvent battleEvent)
    {
        // A Coefficient of 5 gives "+5" and "-5".
        mWinLabel.text = "+" + battleEvent.Coefficient;
        mLoseLabel.text = "-" + battleEvent.Coefficient;
        mTimeCount = 0;
        mBattleEffect.transform.position = battleEvent.Position + 3 * Vector3.up;
        mBattleEffect.SetActive(mSelectedMonster);
        //如果是BOSS的话图标需要大一些
        if (battleEvent is BossEvent)
        {
            // Boss events use the larger boss icon and hide the normal node. Then a selected
            // monster shows the effect, and an unselected one shows the icon.
            mShowNode = mBossEffect;
            mNode.SetActive(false);
        }
        else
        {
            mShowNode = mNode;
            mShowNode.SetActive(false);
        }
        mShowNode.SetActive(!mSelectedMonster);
        transform.LookAt(mMainCamera);

        if (!DungeonsCamera.Instance.InRotating)
        {
            mAxialYRotationAngle = (DungeonsCamera.Instance.CurrentViewType == DungeonsCamera.ViewType.TiltView) ? mTitltAngle : mTopAndNormalAngle;
            transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, mAxialYRotationAngle, transform.transform.eulerAngles.z);
        }
    }

    public void SwitchViewShowMode()
    {
        // This only stores the angle and rotates nothing; Update recomputes it anyway each frame
        // while the icon is active.
        if (DungeonsCamera.Instance.CurrentViewType == DungeonsCamera.ViewType.TiltView)
        {
            mAxialYRotationAngle = mTitltAngle;
        }
        else
        {
            mAxialYRotationAngle = mTopAndNormalAngle;
        }
    }

    #endregion 

}
