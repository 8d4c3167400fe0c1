/*
 * Shows a path-length number floating above a world point, blue when the path is affordable and
 * unobstructed and red otherwise. A zero length hides it. Awake registers the instance for static
 * access, Start caches the main camera and layout vectors, and SetPathLength places, fills and
 * colors the label.
 */
using UnityEngine;

/// <summary>
/// 路径数字转3D
/// </summary>
public class UIPathLength : MonoBehaviour
{   
	private static UIPathLength mInstance = null;
	
	public UILabel mPathLength;  //当前脚走的路径数字
    private Transform mMainCamera =  null; // 主相机


    //世界坐标中标签的位置与原点的距离
    private Vector3 mOriLabelLocalPos;
    private Vector3 mTopViewLabelLocalPos;
    //俯角30度的摄像机电影朝向
    private Vector3 mTopViewEulerAngel;
    //绕Y竖直轴旋转的角度
    private float mRotationAngle;
    private float mTitltAngle = 135f;//俯角下Label旋转度数
    private float mTopAndNormalAngle = 180f;//正俯角下label所旋转角度


    public static UIPathLength Instance
	{
		get { return mInstance; }
	}
	
	void Awake()
	{
		// Each Awake overwrites the static, so the instance that woke last is the one returned.
		mInstance = this;
        mRotationAngle = mTopAndNormalAngle;
	}

    void Start()
    {
        mOriLabelLocalPos =new Vector3(-21f,19f,14f);
        mTopViewLabelLocalPos =  new Vector3(0f,232f,151f);
        mTopViewEulerAngel =new Vector3(90f,0f,0f);
        mMainCamera = Camera.main.transform;
    }

    void Update() 
    {
    }

    //显示路径长度数字时根据角色立场判断该路径体力是否够，
    //不够或者有阻隔则显示红色的数值。
	public void SetPathLength(Vector3 pos,int pathLength,bool vigorEnouth,bool isObstructed)
	{
        // Only the label component is disabled; the object's position and text keep their last
        // values.
        if (pathLength == 0)
        {
            mPathLength.enabled = false;
            return;
        }

        transform.position = pos + Vector3.up * 3;
        mPathLength.text = pathLength + "";

        // Only the top gradient color is set. A vigor shortfall or an obstruction alone is enough
        // for red.
        mPathLength.gradientTop = (vigorEnouth && !isObstructed) ? Color.blue : Color.red;
        mPathLength.enabled = true;
 	}

    // 切换镜头
    // 显示模式变化
    public void SwitchViewShowMode()
    {

    }
}
