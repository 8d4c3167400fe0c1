/*
 * Animates one reward item popping out of a spot and then, optionally, flying to a screen
 * position. Drop grows it from zero scale along a random three-point arc down to ground level;
 * unless the target is (-1,-1,-1), iTween then calls ActiveFly. ActiveFly wraps the item in a
 * trail effect and either shrinks the item in place or moves the trail under the first non-main
 * camera and onto layer 5. Update then steers the trail toward the target each frame and, on
 * arrival, spawns a star, calls the callback once and removes the trail.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// 地下城掉落物品
/// </summary>
public class DropRewards : MonoBehaviour
{
    /// <summary>
    /// True from ActiveFly until arrival; Update does nothing while it is false.
    /// </summary>
    private bool mFlyToUI;              ///<飞UI
    /// <summary>
    /// Picks the camera that turns mUIScreenPos into a world point: the main camera when true,
    /// mUICamera when false.
    /// </summary>
    private bool mSceneFly;             ///<地图飞
    /// <summary>
    /// Screen-space target; its z is the distance in front of the camera that ScreenToWorldPoint
    /// places the point at.
    /// </summary>
    private Vector3 mUIScreenPos;       ///<UI位置
    private Camera mUICamera;           ///<UI相机
    /// <summary>
    /// World units per second for the trail's flight, fixed in Awake.
    /// </summary>
    private float mFlySpeed;            ///<飞行速度
    private GameObject mFlyEffect;      ///<飞行光效
    private DropRewardsDelegate mEnterUIDelegate;   ///<进入UI的回调

    void Awake()
    {
        this.mFlySpeed = 10f;
    }

    void Update()
    {
        // Both branches are the same except for the camera used. For example, at 10 units/s and 60
        // fps the step is about 0.17, so MoveTowards lands exactly on the target and the next
        // frame takes the arrival branch.
        if (this.mFlyToUI)
        {
            if (!this.mSceneFly)
            {
                Vector3 targetPos = mUICamera.ScreenToWorldPoint(this.mUIScreenPos);
                if (Vector3.Distance(mFlyEffect.transform.position, targetPos) > 0.03f)
                {
                    mFlyEffect.transform.position = Vector3.MoveTowards(mFlyEffect.transform.position, targetPos, this.mFlySpeed * Time.deltaTime);
                }
                else
                {
                    this.mFlyToUI = false;
                    // The star is spawned at the item's spot and parented to the trail so it moves
                    // and dies with it.
                    GameObject fx_flare = GUIBridge.Instance.CreatEffect("Fx_ui_star",base.transform.position,Quaternion.identity,base.transform.parent);
                    fx_flare.transform.parent = mFlyEffect.transform;
                    // Runs once, since the flag was cleared just above.
                    if (mEnterUIDelegate != null) mEnterUIDelegate();
                    GameObject.Destroy(fx_flare, 0.3f);
                    fx_flare = null;
                    // The 0.3 s delay lets the star show; the item, being the trail's child, goes
                    // with it.
                    GameObject.Destroy(mFlyEffect, 0.3f);
                    mFlyEffect = null;
                }
            }
            else
            {
                Vector3 targetPos = Camera.main.ScreenToWorldPoint(this.mUIScreenPos);
                if (Vector3.Distance(mFlyEffect.transform.position, targetPos) > 0.03f)
                {
                    mFlyEffect.transform.position = Vector3.MoveTowards(mFlyEffect.transform.position, targetPos, this.mFlySpeed * Time.deltaTime);
                }
                else
                {
                    this.mFlyToUI = false;
                    GameObject fx_flare = GUIBridge.Instance.CreatEffect("Fx_ui_star", base.transform.position, Quaternion.identity, base.transform.parent);
                    fx_flare.transform.parent = mFlyEffect.transform;
                    if (mEnterUIDelegate != null) mEnterUIDelegate();
                    GameObject.Destroy(fx_flare, 0.3f);
                    fx_flare = null;
                    GameObject.Destroy(mFlyEffect, 0.3f);
                    mFlyEffect = null;
                }
            }
        }
    }
    /// <summary>
    /// 掉落飞UI
    /// </summary>
    public void Drop(Vector3 uiScreenPos, DropRewardsDelegate enterUIDelegate,bool sceneFly = true)
    {
        this.mEnterUIDelegate = enterUIDelegate;
        // One random delay from 0.1 to 0.8 s is shared by the scale and move tweens so they start
        // together.
        float delay = Random.Range(0.1f, 0.8f);

        this.gameObject.transform.localScale = Vector3.zero;
        this.gameObject.transform.position += Vector3.up;
        this.mUIScreenPos = uiScreenPos;

        Hashtable scaleTo = new Hashtable();
        scaleTo.Add("scale", Vector3.one);
        scaleTo.Add("delay", delay);
        scaleTo.Add("time", 0.5f);
        scaleTo.Add("easetype",iTween.EaseType.easeOutCirc); 
        iTween.ScaleTo(this.gameObject, scaleTo);

        Vector3[] path = new Vector3[3];
        path[0] = this.gameObject.transform.position;
        // End point lies within 2 units on x and z at y = 0; the middle is halfway across and 0.5
        // to 1 unit above the start. For start (0,1,0) and end (1.5,0,-1), the middle is (0.75,
        // 1.5 to 2, -0.5).
        path[2].x = this.gameObject.transform.position.x + Random.Range(-2f, 2f);
        path[2].y = 0f;
        path[2].z = this.gameObject.transform.position.z + Random.Range(-2f, 2f);
        path[1].x = (path[0].x + path[2].x) / 2f;
        path[1].y = this.gameObject.transform.position.y + Random.Range(0.5f, 1f);
        path[1].z = (path[0].z + path[2].z) / 2f;

        Hashtable moveTo = new Hashtable();
        moveTo.Add("path", path);
        moveTo.Add("delay", delay);
        moveTo.Add("time", 0.8f);
        moveTo.Add("easetype", iTween.EaseType.easeOutCirc);

        // A target of (-1,-1,-1) means the item only drops and stays where it lands.
        if (uiScreenPos != Vector3.one * -1)
        {
            this.mSceneFly = sceneFly;
            moveTo.Add("oncomplete", "ActiveFly");
            moveTo.Add("oncompletetarget", this.gameObject);
        }
        iTween.MoveTo(this.gameObject, moveTo);
    }

    private void ActiveFly()
    {
        this.mFlyEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail_y_s",base.transform.position,Quaternion.identity,base.transform.parent);
        // The item becomes the trail's child, so moving the trail carries it.
        this.gameObject.transform.parent = this.mFlyEffect.transform;
        int childCount = this.mFlyEffect.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject child = this.mFlyEffect.transform.GetChild(i).gameObject;
            if (child.GetComponent<ParticleSystem>() != null)
            {
                RenderQueueModifier rq = child.AddComponent<RenderQueueModifier>();
                rq.renderQueue = 4000;
            }
        }

        if (!this.mSceneFly)
        {
            // The first camera not tagged MainCamera becomes the UI camera.
            Camera[] thecams = Camera.allCameras;
            for (int count = 0; count < thecams.Length; count++)
            {
                if (thecams[count].tag != "MainCamera")
                {
                    mUICamera = thecams[count];
                    break;
                }
            }                  
            
            // Particle children stay off while the trail is reparented and repositioned and are
            // switched back on once it sits at the new spot.
            this.InactiveChildParticle(this.mFlyEffect.transform);

            this.gameObject.transform.localScale = Vector3.zero;
            this.mFlyEffect.transform.parent = mUICamera.transform;
            // Keeps the on-screen spot: the world position becomes a main-camera viewport point,
            // then the UI camera's world point at the same viewport x, y and depth.
            Vector3 enterPoint = Camera.main.WorldToViewportPoint(this.mFlyEffect.transform.position);
            this.mFlyEffect.transform.position = mUICamera.ViewportToWorldPoint(enterPoint);

            this.ActiveChildParticle(this.mFlyEffect.transform);

            // Moves the whole trail hierarchy to layer 5 so the UI camera draws it.
            this.SetTargetLayer(this.mFlyEffect, 5);
        }
        else
        {
            // Scene fly: the item shrinks to nothing over 0.3 s and only the trail travels on.
            Hashtable scaleTo = new Hashtable();
            scaleTo.Add("scale", Vector3.zero);
            scaleTo.Add("time", 0.3f);
            scaleTo.Add("easetype", iTween.EaseType.easeOutCirc);
            iTween.ScaleTo(this.gameObject, scaleTo);
        }

        this.mFlyToUI = true;
    }

    private void SetTargetLayer(GameObject target, int layer)
    {
        // Recurses through every descendant, unlike the particle toggles below, which look only at
        // direct children.
        target.layer = layer;
        for (int i = 0; i < target.transform.childCount; i++)
        {
            SetTargetLayer(target.transform.GetChild(i).gameObject, layer);
        }
    }

    private void InactiveChildParticle(Transform target)
    {
        for (int i = 0; i < target.childCount; i++)
        {
            if (target.GetChild(i).GetComponent<ParticleSystem>() != null)
            {
                target.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    private void ActiveChildParticle(Transform target)
    {
        for (int i = 0; i < target.childCount; i++)
        {
            if (target.GetChild(i).GetComponent<ParticleSystem>() != null)
            {
                target.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
