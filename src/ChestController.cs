/*
 * Runs a chest on the map from idle spin, through a falling landing, to a fly-up that ends with
 * the chest shown over the scene. SetIdleState adds a flash effect and an endless spin, and Drop
 * tweens the chest down onto a point, after which OnDropEnd adds smoke, a wobble and the open
 * sound. A pick-up call stops those tweens and the spin, then starts a coroutine that finishes any
 * drop still under way, restores the scale, and flies the chest to a point in front of the main
 * camera while turning it toward that camera. It then adds an overlay camera for layer 5 (plus
 * layer 30 for big chests), plays the open clip and opens the chest UI; the multi version also
 * passes the goods to that UI and unblocks tapping.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections.Generic;

/// <summary>
/// 宝箱控制器
/// </summary>
public class ChestController : MonoBehaviour
{
    /// <summary>
    /// Indexed by the sid passed to OnSoundsFadeIn; empty or missing slots are skipped there.
    /// </summary>
    public AudioClip[] AudioClip;                                  ///<宝箱开启音效

    private float mBoomTime;                                        ///<炸显示时间
    private bool mIsBoom;                                           ///<炸弹可以开启
    private GameObject mBoomEffect;                                 ///<炸弹光效
    private GameObject mSmokeEffect;                                ///<烟雾光效
    private Transform mTransform;                                   ///<坐标缓存
    private Camera mMainCamera;                                     ///<地图相机
    private UtilPlaySound mSoundPlay;                               ///<宝箱Open声音播放

    /// <summary>
    /// Set by either pick-up call; its State decides whether the coroutine first replays a short
    /// drop.
    /// </summary>
    private WelbeDex.Classes.DataDesc.Serialize.ChestEvent mChestEvent;

    /// <summary>
    /// Cast from the chest event's EventBehaviour in OnMultiAdventurePickUp; it receives the UI
    /// logic component the multi coroutine attaches.
    /// </summary>
    private MultiChestEventBehaviour mMultiEventBehaviour;

    /// <summary>
    /// 倍增宝箱显示的相机对象
    /// </summary>
    private GameObject mChestCameraObj;
    /// <summary>
    /// 宝箱Open的延迟时间
    /// </summary>
    private float mDelayBoomTime = 1f;                          ///<播放Open动画时间
    /// <summary>
    /// Chooses both the overlay camera's parent (grandparent vs parent) and its culling mask; set
    /// through BigChest before the coroutine reaches that step.
    /// </summary>
    private bool mBigChest;                                     ///是否为大宝箱
    /// <summary>
    /// 获取宝箱的播放动画组件
    /// </summary>
    /// <value>The animation.</value>
    public Animation animation
    {
        // Returns the Animation found in Awake, which may sit on a child, while the pick-up
        // coroutines look one up on this object itself.
        get { return mChestAnim; }
    }
    private Animation mChestAnim;                    ///<动画组件宝箱Open的动画名称

    /// <summary>
    /// The clip Update watches for tap speed-up; the coroutines play the same clip by name.
    /// </summary>
    private string OpenAnimName = Hero.AnimationName.Change_Form_Into_2.ToString(); 
    /// <summary>
    /// Target scale the coroutines restore before the flight, matching Drop's default chestSize;
    /// after each flight it is overwritten with the chest's current x scale.
    /// </summary>
    private float mOriScaleSize = 1.5f;                //宝箱的原始大小

    void Awake()
    {
        this.mTransform = this.transform;
        // GetComponentInChildren checks this object before its children and gives null if none
        // exists, which Update guards against.
        this.mChestAnim = this.gameObject.GetComponentInChildren<Animation>();
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        if (this.mChestAnim != null && mChestAnim.IsPlaying(OpenAnimName))
        {
            // Any touch on any frame of the clip sets its speed to 100, so a 1 s clip ends in
            // about 0.01 s.
            if(Input.touchCount > 0)
            {
                //动画未播放完的过程中，快速点击可加快速度
                mChestAnim[OpenAnimName].speed = 100;
            }     
        }
    }

    /// <summary>
    /// 宝箱Open声音
    /// </summary>
    public void OnSoundsFadeIn(int sid)
    {
        // Reuses the sound component if present, otherwise adds one, so repeated calls never stack
        // components.
        this.mSoundPlay = this.gameObject.GetComponent<UtilPlaySound>();
        if (this.mSoundPlay == null)
        {
            this.mSoundPlay = this.gameObject.AddComponent<UtilPlaySound>();
        }
        // Bounds check: with two clips, sid 2 or -1 plays nothing, as does a null slot.
        if (sid >= 0 && AudioClip.Length > sid && AudioClip[sid] != null)
        {
            mSoundPlay.Clip = AudioClip[sid];
            mSoundPlay.Volume = 1.0f;
            mSoundPlay.Play();
        }
    }

    /// <summary>
    /// 设置宝箱为闲置状态
    /// </summary>
    public void SetIdleState()
    {
        //visible light
        GameObject chestLight = GUIBridge.Instance.CreatEffect("Fx_chest_flash");
        if (chestLight != null)
        {
            // Parented to the chest so the flash turns with the spin set up below.
            chestLight.transform.parent = this.mTransform;
            chestLight.transform.localScale = Vector3.one * 0.5f;
            chestLight.transform.localPosition = new Vector3(0f, -0.1f, 0.2f);
        }

        TweenRotation TweenRotationComponent = this.gameObject.GetComponent<TweenRotation>();
        // Only adds a spin when none exists, so a second call does not add another rotation tween,
        // though it still spawns another flash.
        if (TweenRotationComponent == null)
        {
            // Seconds per full turn, drawn per chest between 7 and 10, so chests side by side turn
            // at different rates.
            float speed = Random.Range(7f, 10f);
            TweenRotationComponent = this.gameObject.AddComponent<TweenRotation>();
            TweenRotationComponent.style = UITweener.Style.Loop;
            // Loop style repeats the 0 to 360 degree turn about the y axis forever until the
            // component is removed on pick-up.
            TweenRotationComponent.to = Vector3.up * 360f;
            TweenRotationComponent.duration = speed;
            TweenRotationComponent.PlayForward();
        }
    }

    /// <summary>
    /// 掉落宝箱
    /// </summary>
    public void Drop(Vector3 droppoint, float dropTime = 0.7f, float delaytime = 0f, float chestSize = 1.5f, bool movetopath = false)
    {
        Hashtable scaleparam = new Hashtable();
        scaleparam.Add("scale", Vector3.one * chestSize);
        // Scale and move share the same delay, so the chest grows during the first 0.15 s of its
        // fall.
        scaleparam.Add("delay", delaytime);
        scaleparam.Add("time", 0.15f);
        iTween.ScaleTo(this.gameObject, scaleparam);

        Vector3[] path = new Vector3[2];
        // Two-point path from 1.2 units above the landing point down to it; for droppoint (3,0,5)
        // the chest falls from (3,1.2,5).
        path[0] = droppoint + Vector3.up * 1.2f;
        path[1] = droppoint;

        Hashtable param = new Hashtable();
        param.Add("path", path);
        param.Add("time", dropTime);
        param.Add("delay", delaytime);
        param.Add("easeType", iTween.EaseType.easeInCirc);
        param.Add("movetopath", movetopath);
        // iTween calls OnDropEnd by name on this object when the move ends, which is why that
        // method can stay private.
        param.Add("oncomplete", "OnDropEnd");
        iTween.MoveTo(this.gameObject, param);
    }

    /// <summary>
    /// 掉落动画刚落地时
    /// </summary>
    private void OnDropEnd()
    {
        // Plays the clip the sound component already holds; the load below then plays the open
        // clip through PlayChestSound.
        this.gameObject.GetComponent<UtilPlaySound>().Play();
        // Kept in a field so OnDestroy can also remove it if the chest goes before the 1 s timer.
        this.mSmokeEffect = GUIBridge.Instance.CreatEffect("Fx_boom_smoke");
        if (this.mSmokeEffect != null)
        {
            GameObject.Destroy(this.mSmokeEffect, 1f);
        }
        Hashtable param = new Hashtable();
        // A 25 degree punch about z over 0.3 s gives the landing wobble.
        param.Add("amount", Vector3.forward * 25);
        param.Add("time", 0.3f);
        iTween.PunchRotation(this.gameObject, param);
        // Loads asynchronously, so the clip can arrive after this method returns; a null result
        // plays nothing.
        AssetsBridge.Instance.AsyncSpawnBunlde<AudioClip>("sound_dungeons", "D_boxopen2", (clip) =>
        {
            if (clip != null) PlayChestSound(clip);
        });
    }
    /// <summary>
    /// 开启宝箱
    /// </summary>
    public void OnAdventurePickUp(ChestEvent chestEvent, Goods[] goods, DungeonsCamera camera, float delayTime = 0f)
    {
        this.mChestEvent = chestEvent;
        // Stops any drop or scale tween so it cannot fight the coroutine's own movement.
        iTween.Stop(this.gameObject);
               
        TweenRotation TweenRotationComponent = this.gameObject.GetComponent<TweenRotation>();
        // Removes the idle spin so rotation is left to the coroutine's Lerp.
        if (TweenRotationComponent != null)
        {
            GameObject.Destroy(TweenRotationComponent);
            TweenRotationComponent = null;
        }
        
        // The coroutine runs on this component and stops if the chest is destroyed or deactivated.
        StartCoroutine(_PickUp(goods, camera, delayTime));
    }

    /// <summary>
    /// 开启宝箱
    /// </summary>
    public IEnumerator _PickUp(Goods[] goods, DungeonsCamera camera, float delay = 0f)
    {
        // Taps stay blocked from here on while the chest flies.
        camera.ForbitTap = true;
        yield return new WaitForSeconds(delay);
        
        //如果宝箱还在落地，加快掉落速度，并且等待落地动画播放完毕
        if (this.mChestEvent != null && this.mChestEvent.State == BaseEvent.EState.Activated)
        {
            GameObject fx_smoke = GUIBridge.Instance.CreatEffect("Fx_smoke_small");
            if (fx_smoke != null)
            {
                // The smoke removes itself after 4 s; only the local reference is dropped.
                GameObject.Destroy(fx_smoke,4f);
                fx_smoke = null;
            }
            float dropTime = 0.4f;
            this.Drop(this.mTransform.position, dropTime);

            yield return new WaitForSeconds(dropTime);
        }
        
        // Stops the replayed drop before direct control of position starts.
        iTween.Stop(this.gameObject);
        // Viewport point at centre, slightly below middle, 4 units in front of the camera.
        Vector3 screenPos = new Vector3(0.5f, 0.45f, 4f);
        mMainCamera = Camera.main;
        mTargetScreenPos = mMainCamera.ViewportToWorldPoint(screenPos);

        // Helper transform used only to compute the target rotation: face the camera, add the 40
        // degree x tilt, then force yaw to 180.
        GameObject temp = new GameObject("ChestTemp");
        temp.transform.position = mTargetScreenPos;
        temp.transform.LookAt(mMainCamera.transform);
        temp.transform.eulerAngles += mDungeonsFlyAdjustAngle;
        temp.transform.localEulerAngles = new Vector3(temp.transform.localEulerAngles.x, 180f, temp.transform.localEulerAngles.z);
        
        // Exact vector comparison; if Drop used, say, chestSize 1.0, the chest is tweened back to
        // mOriScaleSize over 0.2 s before flying.
        if (this.mTransform.localScale != this.mOriScaleSize * Vector3.one)
        {
            float scaleTime = 0.2f;
            Hashtable scaleParam = new Hashtable();
            scaleParam.Add("scale", mOriScaleSize * Vector3.one);
            scaleParam.Add("time", scaleTime);
            iTween.ScaleTo(this.gameObject, scaleParam);
            yield return new WaitForSeconds(scaleTime);
        }

        float chestFlySpeed = 60.0f;
        float chestRotateSpeed = 12.0f;
        float toleranceAngle = 1f;
        // Yaw the chest ends on: 135 degrees in the tilt view, 180 otherwise; inside the loop this
        // replaces the 180 used above.
        float asixYAngle = camera.CurrentViewType == DungeonsCamera.ViewType.TiltView ? 135f : 180;
        // Target is recomputed every frame so a moving camera is followed. MoveTowards lands
        // exactly once within one step (60 units/s is 1 unit per frame at 60 fps), so the position
        // test can pass. Lerp with t = 12 × deltaTime (0.2 at 60 fps) closes about a fifth of the
        // remaining angle per frame until within 1 degree.
        while (this.mTransform.position != this.mTargetScreenPos || Quaternion.Angle(this.mTransform.rotation, temp.transform.rotation) > toleranceAngle)
        {
            mTargetScreenPos = mMainCamera.ViewportToWorldPoint(screenPos);
            this.mTransform.position = Vector3.MoveTowards(this.mTransform.position, this.mTargetScreenPos, chestFlySpeed * Time.deltaTime);
            temp.transform.position = this.mTargetScreenPos;
            temp.transform.LookAt(mMainCamera.transform);
            temp.transform.eulerAngles += mDungeonsFlyAdjustAngle;
            temp.transform.localEulerAngles = new Vector3(temp.transform.localEulerAngles.x, asixYAngle, temp.transform.localEulerAngles.z);
            mTransform.rotation = Quaternion.Lerp(this.mTransform.rotation, temp.transform.rotation, chestRotateSpeed * Time.deltaTime);
            yield return null;
        }
        
        Destroy(temp);
        // Overlay camera object, kept so callers can reach it through ChestCameraObj.
        mChestCameraObj = new GameObject("chestCamera");
        if (this.mBigChest)
        {
            mChestCameraObj.transform.parent = this.mTransform.parent.parent;
        }
        else
        {
            mChestCameraObj.transform.parent = this.mTransform.parent;
        }
        Camera chestCamera = mChestCameraObj.AddComponent<Camera>();
        // Copies the main camera's pose so the overlay lines up with the scene view.
        chestCamera.transform.position = this.mMainCamera.transform.position;
        chestCamera.transform.rotation = this.mMainCamera.transform.rotation;
        if (this.mBigChest)
        {
            chestCamera.cullingMask = (1 << 30) | (1 << 5);  //只渲染层级30和5的物体
        }
        else
        {
            chestCamera.cullingMask = 1 << 5;   //只渲染层级5的物体
            // Moves only direct children to layer 5 so the overlay camera draws them; deeper
            // descendants keep their layers.
            for (int i = 0, count = this.mTransform.childCount; i < count; i++)
            {
                this.mTransform.GetChild(i).gameObject.layer = 5;   //UI层级
            }
        }
        // Depth clearing keeps the image already drawn, so the overlay's objects appear over the
        // scene.
        chestCamera.clearFlags = CameraClearFlags.Depth;

        // Stores the scale the chest ends with, used by the next pick-up's size check.
        this.mOriScaleSize = this.mTransform.localScale.x;

        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChestEvent, GUIBridge.UI_Root);
        // The open clip plays only once the chest UI has been created.
        if(go != null)
        {
            Animation animation = this.gameObject.GetComponent<Animation>();
            if(animation != null)
            {
                animation.Play(Hero.AnimationName.Change_Form_Into_2.ToString());
            }
        }
    }
    /// <summary>
    /// 开启多倍宝箱，可选倍数
    /// </summary>
    public void OnMultiAdventurePickUp(ChestEvent chestEvent,Goods[] goods, GameCamera camera, float delayTime = 0f)
    {
        this.mChestEvent = chestEvent;
        // A direct cast: a chest event whose behaviour is of another type throws here.
        mMultiEventBehaviour = (MultiChestEventBehaviour)this.mChestEvent.EventBehaviour;
        iTween.Stop(this.gameObject);

        TweenRotation TweenRotationComponent = this.gameObject.GetComponent<TweenRotation>();
        if (TweenRotationComponent != null)
        {
            GameObject.Destroy(TweenRotationComponent);
            TweenRotationComponent = null;
        }

        StartCoroutine(_MultiPickUp(goods, camera, delayTime));
    }
    /// <summary>
    /// Same flight as _PickUp but for GameCamera; it plays the open clip before opening the UI,
    /// hands the goods to that UI and unblocks taps at the end.
    /// </summary>
    public IEnumerator _MultiPickUp(Goods[] goods, GameCamera camera, float delay = 0f)
    {
        camera.ForbitTap = true;
        yield return new WaitForSeconds(delay);

        //如果宝箱还在落地，加快掉落速度，并且等待落地动画播放完毕
        if (this.mChestEvent != null && this.mChestEvent.State == BaseEvent.EState.Activated)
        {
            GameObject fx_smoke = GUIBridge.Instance.CreatEffect("Fx_smoke_small");
            if (fx_smoke != null)
            {
                GameObject.Destroy(fx_smoke, 4f);
                fx_smoke = null;
            }
            float dropTime = 0.4f;
            this.Drop(this.mTransform.position, dropTime);

            yield return new WaitForSeconds(dropTime);
        }
        iTween.Stop(this.gameObject);
        Vector3 screenPos = new Vector3(0.5f, 0.45f, 4f);
        mMainCamera = Camera.main;
        mTargetScreenPos = mMainCamera.ViewportToWorldPoint(screenPos);

        GameObject temp = new GameObject("ChestTemp");
        temp.transform.position = mTargetScreenPos;
        temp.transform.LookAt(mMainCamera.transform);
        temp.transform.eulerAngles += mDungeonsFlyAdjustAngle;
        temp.transform.localEulerAngles = new Vector3(temp.transform.localEulerAngles.x, 180f, temp.transform.localEulerAngles.z);

        if (this.mTransform.localScale != this.mOriScaleSize * Vector3.one)
        {
            float scaleTime = 0.2f;
            Hashtable scaleParam = new Hashtable();
            scaleParam.Add("scale", mOriScaleSize * Vector3.one);
            scaleParam.Add("time", scaleTime);
            iTween.ScaleTo(this.gameObject, scaleParam);
            yield return new WaitForSeconds(scaleTime);
        }

        float chestFlySpeed = 60.0f;
        float chestRotateSpeed = 12.0f;
        float toleranceAngle = 1f;
        float asixYAngle = camera.CurrentViewType == GameCamera.ViewType.TiltView ? 135f : 180;
        while (this.mTransform.position != this.mTargetScreenPos || Quaternion.Angle(this.mTransform.rotation, temp.transform.rotation) > toleranceAngle)
        {
            mTargetScreenPos = mMainCamera.ViewportToWorldPoint(screenPos);
            this.mTransform.position = Vector3.MoveTowards(this.mTransform.position, this.mTargetScreenPos, chestFlySpeed * Time.deltaTime);
            temp.transform.position = this.mTargetScreenPos;
            temp.transform.LookAt(mMainCamera.transform);
            temp.transform.eulerAngles += mDungeonsFlyAdjustAngle;
            temp.transform.localEulerAngles = new Vector3(temp.transform.localEulerAngles.x, asixYAngle, temp.transform.localEulerAngles.z);
            mTransform.rotation = Quaternion.Lerp(this.mTransform.rotation, temp.transform.rotation, chestRotateSpeed * Time.deltaTime);
            yield return null;
        }

        Destroy(temp);
        mChestCameraObj = new GameObject("chestCamera");
        if (this.mBigChest)
        {
            mChestCameraObj.transform.parent = this.mTransform.parent.parent;
        }
        else
        {
            mChestCameraObj.transform.parent = this.mTransform.parent;
        }
        Camera chestCamera = mChestCameraObj.AddComponent<Camera>();
        chestCamera.transform.position = this.mMainCamera.transform.position;
        chestCamera.transform.rotation = this.mMainCamera.transform.rotation;
        if (this.mBigChest)
        {
            chestCamera.cullingMask = (1 << 30) | (1 << 5);  //只渲染层级30和5的物体
        }
        else
        {
            chestCamera.cullingMask = 1 << 5;   //只渲染层级5的物体
            for (int i = 0, count = this.mTransform.childCount; i < count; i++)
            {
                this.mTransform.GetChild(i).gameObject.layer = 5;   //UI层级
            }
        }
        chestCamera.clearFlags = CameraClearFlags.Depth;
        this.mOriScaleSize = this.mTransform.localScale.x;

        Animation animation = this.gameObject.GetComponent<Animation>();
        if (animation != null)
        {
            animation.Play(Hero.AnimationName.Change_Form_Into_2.ToString());
        }

        GameObject chestview = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChestEvent, GUIBridge.UI_Root);
        if (chestview != null)
        {
            // A new logic component is added to the opened view and stored on the behaviour, which
            // then receives the goods.
            this.mMultiEventBehaviour.ChestEventView = chestview.AddComponent<UI_ChestEvent_Logic>();
            this.mMultiEventBehaviour.ChestEventView.OpenUI(goods);
        }

        // Taps are unblocked only after the UI step, successful or not.
        camera.ForbitTap = false;
    }

    /// <summary>
    /// 预先加载开启宝箱
    /// </summary>
    public void PreforOpen()
    {
        // If a clip is already cached on the sound component it replays at once; otherwise the
        // async load plays it and, through PlayChestSound, caches it for next time.
        UtilPlaySound milk = this.gameObject.GetComponent<UtilPlaySound>();
        if(milk != null && milk.Clip != null)
        {
            milk.Play();
            return;
        }
        AssetsBridge.Instance.AsyncSpawnBunlde<AudioClip>("sound_dungeons", "D_boxopen2", (clip) =>
        {
            if (clip != null) PlayChestSound(clip);
        });
    }

    public void PlayChestSound(AudioClip clip)
    {
        // A null clip is ignored; otherwise the component is reused or added and the clip stored
        // on it before playing.
        if (clip == null) return ;
        UtilPlaySound milk = this.gameObject.GetComponent<UtilPlaySound>();
        if (milk == null)
        {
            milk = this.gameObject.AddComponent<UtilPlaySound>();
        }
        milk.Clip = clip;
        milk.Play();
    }

    /// <summary>
    /// Holds the overlay camera object built by the coroutine; outside code can read or replace it.
    /// </summary>
    public GameObject ChestCameraObj
    {
        get{
            return mChestCameraObj;
        }
        set{
            mChestCameraObj = value;
        }
    }

    /// <summary>
    /// Must be set before a pick-up coroutine reaches its camera step to take effect.
    /// </summary>
    public bool BigChest
    {
        get{
            return mBigChest;
        }
        set{
            mBigChest = value;
        }
    }

    /// <summary>
    /// 宝箱显示
    /// </summary>
    public static readonly float BOOM_TIME = 0.4f;

    void OnDestroy()
    {
        // Effects in the list are removed at once rather than at frame end, then the boom and
        // smoke effects are destroyed and their references cleared.
        for (int i = 0; i < this.mAnimEffectList.Count; i++)
        {
            GameObject.DestroyImmediate((GameObject)this.mAnimEffectList[i]);
        }
        this.mAnimEffectList.Clear();
        Destroy(mBoomEffect);
        Destroy(mSmokeEffect);
        mBoomEffect = null;
        mSmokeEffect = null;
    }

    /// <summary>
    /// Adds two directional lights under the chest that affect layer 5 only: a dim blue fill at 0.3
    /// and a warm key at 1.0, both forced per-pixel without shadows. Directional lights act by
    /// direction alone, so their position under the chest does not matter.
    /// </summary>
    public void SetBigChestPoint()
    {
        GameObject light1 = new GameObject("light1");
        light1.transform.parent = this.transform;      
        Light l1 = light1.AddComponent<Light>();
        l1.type = LightType.Directional;
        l1.intensity = 0.3f;
        l1.color = new Color(0, 128f / 255f, 1f, 1);
        l1.cookieSize = 10;
        l1.shadows = LightShadows.None;
        l1.renderMode = LightRenderMode.ForcePixel;
        l1.cullingMask = 1 << 5;
        l1.alreadyLightmapped = false;

        GameObject light2 = new GameObject("light2");
        light2.transform.parent = this.transform;
        Light l2 = light2.AddComponent<Light>();
        l2.type = LightType.Directional;
        l2.intensity = 1f;
        l2.color = new Color(1f,237f/255f,135f/255f,1);
        l2.cookieSize = 10;
        l2.shadows = LightShadows.None;
        l2.renderMode = LightRenderMode.ForcePixel;
        l2.cullingMask = 1 << 5;
        l1.alreadyLightmapped = false;
    }

    /// <summary>
    /// Effects destroyed immediately in OnDestroy.
    /// </summary>
    private List<GameObject> mAnimEffectList = new List<GameObject>();

    /// <summary>
    /// 掉落飞向屏幕
    /// </summary>
    private Vector3 mDungeonsFlyAdjustAngle = Vector3.right * 40f;
    /// <summary>
    /// World point the chest flies to, refreshed each frame from the main camera's viewport and
    /// mirrored onto the helper transform.
    /// </summary>
    private Vector3 mTargetScreenPos = Vector3.zero;

}
