/*
 * Pops up a short floating label for a drop at a world point, turns it toward the main camera, and
 * removes it about a second later. Awake caches the main camera, which ShowDropTips needs.
 * ShowDropTips picks text and label offset by drop type and grows the object from 1% scale while
 * moving it in from dropPos over 0.3 s. It then sets the Y rotation from the dungeon camera's view
 * type and schedules DestoryTips, which destroys the object.
 */
using UnityEngine;
using static WelbeDex.Classes.DataDesc.Serialize.SmallEvent;

public class UIDropTips : MonoBehaviour
{


    private Transform mMainCamera; // 主相机

    public UILabel mDropTips;//获得奖励提示


    //奖励提示物体与钱袋之间的位置
    private Vector3 mNormalViewGoldLocalPos = new Vector3(0f, 0f, 188f);
    private Vector3 mNormalViewVitLocalPos = new Vector3(0f, 0f, 365f);
    private Vector3 mTopViewVitLocalPos = new Vector3(0f, 49f, 220f);
    private Vector3 mTopViewGoldLocalPos = new Vector3(0f, 165f, 154.5f);
    //绕Y竖直轴旋转的角度
    private float mAxialYRotationAngle;
    
    void Awake()
    {
        mMainCamera = Camera.main.transform;
        mAxialYRotationAngle = 180f;
    }

    // 显示提示框
    public void ShowDropTips(SEvent drop, Vector3 dropPos)
    {
        mDropTips.gameObject.SetActive(true);
        // GOLD gets its own text and offset; every other SEvent shares the second text and the
        // vitality offset.
        mDropTips.text = drop == SEvent.GOLD ? LTLocalization.Get(928270001) : LTLocalization.Get(928270002);
        mDropTips.transform.localPosition = drop == SEvent.GOLD ? mNormalViewGoldLocalPos : mNormalViewVitLocalPos;
        transform.localScale = Vector3.one * 0.01f;
        // MoveFrom jumps the object to dropPos and animates it back to where it currently is.
        iTween.MoveFrom(gameObject, iTween.Hash("position", dropPos, "time", 0.3f, "easetype",iTween.EaseType.linear));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.linear));

        // LookAt sets the whole rotation; the next step keeps its X and Z but replaces Y.
        transform.LookAt(mMainCamera);
        //不是俯瞰视角文本旋转180度，在俯瞰视角下旋转135度
        mAxialYRotationAngle =DungeonsCamera.Instance.CurrentViewType == DungeonsCamera.ViewType.TiltView ? 135 : 180;

        // TiltView gives 135 degrees and every other view 180.
        transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, mAxialYRotationAngle, transform.transform.eulerAngles.z);
        mDropTips.transform.localEulerAngles = Vector3.up * 180f;
        // The method is found by its string name, so renaming DestoryTips would stop the removal
        // without any compile error.
        Invoke("DestoryTips",0.95f);
    }

    // 销毁物体
    private void DestoryTips()
    {
        // Deactivating hides it at once, since Destroy completes only after the current frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
