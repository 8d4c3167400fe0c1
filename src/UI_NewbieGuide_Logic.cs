/*
 * Drives a tutorial overlay that frames one target with a highlight frame, four mask strips around
 * it and an NPC portrait with a speech bubble, and also plays a timed unlock animation for a lobby
 * function. The guide entry points (ForceGuide, UnForceGuide, ForceToTask) set up the masks, the
 * click handler and the NPC texture, then call ShowNext. ShowNext sizes the frame's collider and
 * calls UpdatePosition, which places the frame and calls SetTextureSize to lay out the masks,
 * portrait and bubble. FreeBuildingLock stores a callback, an id and a target in fields, then
 * chains the OnFreeLock and FreeBigLock coroutines, which invoke the callback and clear those
 * fields at the end. The view component is fetched lazily, and the NPC texture and ring effect are
 * kept across calls.
 */
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.Goods;
using ElvaZoEngine.Utils;
using UnityEngine;

/// <summary>
/// Must sit on the object that carries UI_NewbieGuide_View, with a UIRoot as its parent, because
/// SetTextureSize reads the reference resolution from the parent.
/// </summary>
public class UI_NewbieGuide_Logic : BaseUIView
{
    /// <summary>
    /// Fetched from the same GameObject on first use; several methods return early when it is still
    /// null after that lookup.
    /// </summary>
    private UI_NewbieGuide_View mView;
    /// <summary>
    /// Stored by FreeBuildingLock and invoked once at the end of FreeBigLock, then cleared.
    /// </summary>
    private FreeLockCallBack mDelegate;

    /// <summary>
    ///   场景摄像机
    /// </summary>
    private Camera mScenceCamera;

    /// <summary>
    ///   Target对焦物体
    /// </summary>
    public GameObject TargetObj;

    /// <summary>
    ///   圣物ID
    /// </summary>
    private int mHeirloomId;

    private string mDialogue = string.Empty;

    /// <summary>
    ///   NPC图
    /// </summary>
    private Texture mNpcIcon;

    /// <summary>
    /// Camera that renders the guide target; UpdatePosition replaces it with Camera.main when it is
    /// null or the target sits on layer 10 or 11.
    /// </summary>
    private Camera mTargetCamera;
    /// <summary>
    /// Ring effect created once by ShowNext and parented to the highlight frame, so it follows the
    /// frame wherever the frame moves.
    /// </summary>
    private GameObject Effect;

    private readonly Dictionary<int, Location[]> m3DUIEffectLocations = new Dictionary<int, Location[]>();

    /// <summary>
    /// Resolves the view component before delegating to the base OpenUI, so later calls find mView
    /// already set.
    /// </summary>
    public void OpenUI()
    {
        if (mView == null)
            mView = gameObject.GetComponent<UI_NewbieGuide_View>();

        base.OpenUI();
    }

    /// <summary>
    ///   设置当前新手引导状态
    /// </summary>
    /// <param name="guide">The guide.</param>
    /// <param name="camera">Camera.</param>
    /// <param name="target">The target.</param>
    /// <param name="onClickDelegate">On click delegate.</param>
    public void ForceGuide(Guide guide, Camera camera, GameObject target, UIEventListener.VoidDelegate onClickDelegate)
    {
        if (mView == null)
            mView = gameObject.GetComponent<UI_NewbieGuide_View>();

        if (mView == null)
            return;

        // Clears each mask's atlas on every call; masks show only for a forced guide, and they
        // keep their previous visibility when guide is null.
        for (int i = 0; i < mView.Masklayers.Length; i++)
        {
            mView.Masklayers[i].atlas = null;
            if (guide != null)
            {
                if (!guide.IsForce)
                {
                    mView.Masklayers[i].gameObject.SetActive(false);
                }
                else
                {
                    mView.Masklayers[i].gameObject.SetActive(true);
                }
            }
        }

        // Stored for UpdatePosition, which projects non-UI targets through this camera.
        mTargetCamera = camera;
        mView.NPC.gameObject.SetActive(true);
        // Enabling the frame's collider lets clicks on the highlighted area reach onClickDelegate,
        // which is registered below.
        mView.TargetCollider.enabled = true;
        // With a null guide nothing is repositioned; only the click handler is swapped and the UI
        // is shown.
        if (guide != null)
        {
            // Reloads the portrait only when none is cached or when the cached texture's name
            // differs from the guide's NPC, so consecutive steps with the same NPC reuse it.
            if (mNpcIcon == null || !mNpcIcon.name.Equals(guide.Npc))
            {
                mNpcIcon = AssetsBridge.Instance.ImmediateSpawn<Texture>(GUIBridge.Tex_Characters, guide.Npc);
            }
            ShowNext(target, guide.Dialogue);
        }

        // Replaces, rather than adds to, any previous handler on the frame.
        UIEventListener.Get(mView.Target).onClick = onClickDelegate;
        ShowUI(false);
    }

    /// <summary>
    ///   引导
    /// </summary>
    /// <param name="guide">引导数据</param>
    /// <param name="target">引导目标</param>
    /// <param name="camera">引导目标所在相机</param>
    public void UnForceGuide(Guide guide, GameObject target, Camera camera)
    {
        if (mView == null)
            mView = gameObject.GetComponent<UI_NewbieGuide_View>();

        if (mView == null)
            return;
        ShowUI(false);
        mTargetCamera = camera;
        mView.NPC.gameObject.SetActive(true);
        // guide is dereferenced here without a null check, so callers must pass one.
        if (mNpcIcon == null || !mNpcIcon.name.Equals(guide.Npc))
        {
            mNpcIcon = AssetsBridge.Instance.ImmediateSpawn<Texture>(GUIBridge.Tex_Characters, guide.Npc);
        }

        // Turns literal backslash-n sequences from the data into real line breaks; UpdatePosition
        // repeats the replacement, which then finds nothing to replace.
        var content = guide.Dialogue.Replace("\\n", "\n");
        // Without a target, the frame falls back to the view's first default anchor.
        if (target == null)
        {
            var index = 0;
            index = Mathf.Min(mView.DefaultPos.Length - 1, index);
            target = mView.DefaultPos[index].gameObject;
        }

        // isBuilding is false here, so projected targets use their transform position instead of a
        // capsule centre.
        ShowNext(target, content, false);
        // Masks are hidden after layout, so this soft guide shows the frame, NPC and text without
        // dimming the screen. The collider is disabled below so the frame does not take clicks.
        for (int i = 0; i < mView.Masklayers.Length; i++)
        {
            mView.Masklayers[i].gameObject.SetActive(false);
        }

        mView.TargetCollider.enabled = false;
    }

    public override void ClosedUI(float delay = 0f)
    {
        // Dropping the handler stops a closed guide from still invoking the last step's delegate.
        UIEventListener.Get(mView.Target).onClick = null;
        gameObject.SetActive(false);
        base.ClosedUI(delay);
    }

    /// <summary>
    /// Forwards to the base ShowUI overload with false.
    /// </summary>
    public void ShowUI()
    {
        ShowUI(false);
    }

    public void HideUI()
    {
        HideUI(false);
    }

    /// <summary>
    ///   开启强制引导
    /// </summary>
    /// <param name="target">目标位置</param>
    /// <param name="onClickDelegate">回调</param>
    /// <param name="isBuilding">目标是否为场景中的建筑（为建筑时不显示NPC）</param>
    public void ForceToTask(GameObject target, UIEventListener.VoidDelegate onClickDelegate, bool isBuilding = false)
    {
        // Unlike the other entry points, this one fetches the view on every call and uses it
        // without a null check.
        mView = gameObject.GetComponent<UI_NewbieGuide_View>();

        // Every mask is hidden here, so this mode highlights the target without dimming.
        for (int i = 0; i < mView.Masklayers.Length; i++)
        {
            mView.Masklayers[i].atlas = null;
            mView.Masklayers[i].gameObject.SetActive(false);
        }
        ShowUI(false);
        UIEventListener.Get(mView.Target).onClick = onClickDelegate;
        mView.TargetCollider.enabled = true;

        // The handler and collider are already refreshed above, so an unchanged position only
        // skips the layout and the dialogue.
        if (mView.Target.transform.position == target.transform.position) //避免Target传入数据相同 重算偏移量
        {
            return;
        }
        // For buildings the NPC is hidden, and isBuilding is passed on so that UpdatePosition aims
        // at the building's capsule centre.
        mView.NPC.gameObject.SetActive(!isBuilding);
        // A default portrait is loaded only when none is cached, because UpdatePosition returns
        // false without a texture; a portrait left by an earlier guide is kept.
        if (mNpcIcon == null)
        {
            mNpcIcon = AssetsBridge.Instance.ImmediateSpawn<Texture>(GUIBridge.Tex_Characters, "npc051");
        }

        // Dialogue text comes from a fixed localization key.
        string sb = LTLocalization.Get(920700001);
        ShowNext(target, sb, isBuilding);
    }

    /// <summary>
    /// Writes the target's size into the frame collider, then hands off to UpdatePosition, which
    /// reads that size back, so the size must be set first.
    /// </summary>
    private void ShowNext(GameObject target, string dialogue, bool isBuilding = false)
    {
        if (mView == null || target == null)
            return;

        if (Effect == null)
        {
            // Created only once. When the effect cannot be made, an empty placeholder is kept
            // instead, so Effect stays non-null and creation is not retried on later steps.
            Effect = GUIBridge.Instance.CreatEffect("Fx_ui_guide_ring");
            if (Effect == null)
            {
                Effect = new GameObject();
                Effect.name = "Erro_Effect_Fx_ui_guide_ring";
            }
            Effect.transform.SetParent(mView.Target.transform);
            Effect.transform.localPosition = Vector3.zero;
            Effect.transform.localScale = Vector3.one;
        }
        
        // The default hole is 100x100. Only targets on Unity's UI layer (5) with a BoxCollider on
        // themselves or a child use the collider's x and y size. A UI target whose name starts
        // with C_ is forced to 200x200. Example: a UI button with a 180x60 collider gives a 180x60
        // frame.
        Vector2 _size = Vector2.one * 100f;
        var collider = target.GetComponent<BoxCollider>();
        if (collider == null)
        {
            LogListener.Log("查找 " + target.name + " BoxCollider失败，开始查找子物体身上的BoxCollider...");
            collider = target.GetComponentInChildren<BoxCollider>();
        }
        if (collider != null && target.layer == 5)
        {
            _size = new Vector2(collider.size.x, collider.size.y);

            if (target.name.StartsWith("C_"))
            {
                _size = Vector2.one*200f;
            }
        }
        else
        {
            LogListener.Log("查找 " + target.name + " 子物体身上的BoxCollider失败!");
        }

        // Depth is zeroed; only x and y define the hole.
        mView.TargetCollider.size = new Vector3(_size.x, _size.y, 0);
        mView.Target.SetActive(true);
        //targrt 为Target处的目标物体  dialogue 对话语言 isBuilding 是否为buildingUIname
        UpdatePosition(target, dialogue, isBuilding);
    }

    /// <summary>
    ///   UpdatePosition 更新框位置
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="str">String.</param>
    public bool UpdatePosition(GameObject target, string str, bool isBuilding = false)
    {
        // Returns false and moves nothing when the view or the NPC texture is missing; ShowNext
        // ignores the result, so the frame then keeps its previous position.
        if (mView == null || mNpcIcon == null)
            return false;

        // Targets off the UI layer, and UI targets with the C_ prefix, are treated as world
        // objects and converted through viewport space from the target camera to the UI camera.
        // Other UI targets already share the UI camera's space and copy the world position
        // directly.
        if (target.layer != 5 || target.name.StartsWith("C_"))
        {
            if (mTargetCamera == null || target.layer == 11 || target.layer == 10)
            {
                mTargetCamera = Camera.main;
            }
            var relativePosition = target.transform.position;

            if (isBuilding)
            {
                //查找对象的胶囊体碰撞体 引用相对位置
                var curCollider = target.GetComponent<CapsuleCollider>();
                if (curCollider == null)
                {
                    curCollider = target.GetComponentInParent<CapsuleCollider>();
                }
                if (curCollider != null)
                {
                    // CapsuleCollider.center is a local-space offset, so it is converted to a
                    // world position before being fed to WorldToViewportPoint.
                    relativePosition = curCollider.transform.TransformPoint(curCollider.center);
                }
            }

            // Viewport coordinates run from 0 to 1 across each camera's view, so a target at the
            // centre of the scene camera's view (0.5, 0.5) lands at the centre of the UI camera's
            // view.
            var tPos = mTargetCamera.WorldToViewportPoint(relativePosition);

            mView.Target.transform.position = GUIBridge.Instance.UICamera.ViewportToWorldPoint(tPos);

            // Zeroing local z after the world placement keeps the frame on the UI plane, whatever
            // depth the viewport point carried.
            var pos = mView.Target.transform.localPosition;
            pos.z = 0;
            mView.Target.transform.localPosition = pos;
        }
        else
        {
            mView.Target.transform.position = target.transform.position;


            // Targets under the main lobby's name panel get the frame pushed 60 local units below
            // the target's position.
            if (SceneBridge.Instance.BaseApp as GameApp != null)
            {
                var gApp = (SceneBridge.Instance.BaseApp as GameApp);
                if (gApp.MainLogic != null && target.transform.IsChildOf(gApp.MainLogic.UIName.transform))
                {
                    mView.Target.transform.localPosition = mView.Target.transform.localPosition + (Vector3.down*60f);
                }
            }
        }

        // Reads back the size ShowNext wrote to the frame collider.
        var size = new Vector2(mView.TargetCollider.size.x, mView.TargetCollider.size.y);

        SetTextureSize(size);
        mView.Talk.text = str.Replace("\\n", "\n");
        NGUIText.Update();
        return true;
    }

    /// <summary>
    /// Lays out four mask strips that leave a hole of exactly targetSize around the frame, then
    /// places the portrait and mirrors the speech bubble. All the arithmetic uses the UIRoot's
    /// manual width and height in the frame's local space, treating the local origin as the screen
    /// centre.
    /// </summary>
    private void SetTextureSize(Vector2 targetSize)
    {
        var root = transform.parent.GetComponent<UIRoot>();

        int screenWidth = root.manualWidth;
        int screenHeight = root.manualHeight;
        Vector3 targetPos = mView.Target.transform.localPosition; //原点

        var right = targetPos.x + targetSize.x/2;
        var left = targetPos.x - targetSize.x/2;
        var bottom = targetPos.y - targetSize.y/2;
        var top = targetPos.y + targetSize.y/2;

        // Masks 0 and 1 are wide strips above the top edge and below the bottom edge. Example with
        // a 1280x720 reference, the frame at (100, 50) and size 200x100: top is 100, bottom 0,
        // left 0, right 200. Mask 0 is 2660 wide and (1080-100)/2=490 high, centred at y 345, so
        // it covers 100..590. Mask 1 is 540 high at y -270, covering -540..0.
        mView.Masklayers[0].width = (int) (2*screenWidth + Mathf.Abs(targetPos.x));
        mView.Masklayers[0].height = (int) (screenHeight + screenHeight/2 - top)/2;
        mView.Masklayers[0].transform.localPosition = new Vector3(targetPos.x, top + mView.Masklayers[0].height/2);


        mView.Masklayers[1].width = (int) (2*screenWidth + Mathf.Abs(targetPos.x));
        mView.Masklayers[1].height = (int) (screenHeight + screenHeight/2 + bottom)/2;
        mView.Masklayers[1].transform.localPosition = new Vector3(targetPos.x, bottom - mView.Masklayers[1].height/2);


        // Masks 2 and 3 fill the left and right of the hole at the hole's height plus one.
        // Continuing the example: mask 2 is 1920 wide, centred at x -960, covering -1920..0. Mask
        // 3 is 2120 wide, centred at x 1260, covering 200..2320. Both are 101 high at y 50, and
        // each strip reaches past the 640/360 half-extents of the reference screen.
        mView.Masklayers[2].width = (int) (screenWidth + screenWidth/2 + left);
        mView.Masklayers[2].height = (int) targetSize.y + 1;
        mView.Masklayers[2].transform.localPosition = new Vector3(left - mView.Masklayers[2].width/2, targetPos.y);


        mView.Masklayers[3].width = (int) (screenWidth + screenWidth/2 + right);
        mView.Masklayers[3].height = (int) targetSize.y + 1;
        mView.Masklayers[3].transform.localPosition = new Vector3(right + mView.Masklayers[3].width/2, targetPos.y);

        // Collider sizes follow the new widget dimensions.
        for (int i = 0; i < mView.Masklayers.Length; i++)
        {
            mView.Masklayers[i].ResizeCollider();
        }

        // One named portrait uses a 161x256 size, and every other portrait uses 256x184.
        mView.NPC.mainTexture = mNpcIcon;
        if (mNpcIcon != null)
        {
            if (mNpcIcon.name == "npc052")
            {
                mView.NPC.width = 161;
                mView.NPC.height = 256;
            }
            else
            {
                mView.NPC.width = 256;
                mView.NPC.height = 184;
            }
        }
        else
        {
            LogListener.LogError("出错！ mNpcIcon = null");
        }

        // The portrait goes above the frame unless it would overflow the top or bottom edge; in
        // that case it goes to the side nearer the centre, meaning below for a frame in the upper
        // half.
        Vector2 npcSize = mView.NPC.localSize;
        if (Mathf.Abs(targetPos.y) + npcSize.y > screenHeight/2)
        {
            if (targetPos.y >= 0)
            {
                mView.NPC.transform.localPosition = targetPos + Vector3.down*(npcSize.y + targetSize.y)/2;
            }
            else
            {
                mView.NPC.transform.localPosition = targetPos + Vector3.up*(npcSize.y + targetSize.y)/2;
            }
        }
        else
        {
            mView.NPC.transform.localPosition = targetPos + Vector3.up*(npcSize.y + targetSize.y)/2;
        }

        // The offset above is then replaced by a fixed 140 units from the frame, keeping only the
        // chosen side. Example: a frame at y 50 with the portrait above puts the portrait at y
        // 190.
        var npcpos = mView.NPC.transform.localPosition;
        var targetpos = mView.Target.transform.localPosition;
        if (npcpos.y - targetpos.y > 0)
        {
            mView.NPC.transform.localPosition = new Vector3(npcpos.x, targetpos.y + 140, npcpos.z);
        }
        else
        {
            mView.NPC.transform.localPosition = new Vector3(npcpos.x, targetpos.y - 140, npcpos.z);
        }

        // Near a side edge, the portrait is shifted toward the centre by the amount its outer edge
        // passes the screen edge. Example: width 1280, portrait at x 600 and 256 wide gives a
        // shift of (1200+256-1280)/2 = 88, so the portrait ends at x 512 with its right edge at
        // 640.
        if (Mathf.Abs(targetPos.x) + npcSize.y > screenWidth/2)
        {
            if (targetPos.x >= 0)
            {
                mView.NPC.transform.localPosition +=
                    Vector3.left*(2*Mathf.Abs(mView.NPC.transform.localPosition.x) + npcSize.x - screenWidth)/2;
            }
            else
            {
                mView.NPC.transform.localPosition +=
                    Vector3.right*(2*Mathf.Abs(mView.NPC.transform.localPosition.x) + npcSize.x - screenWidth)/2;
            }
        }

        // The local x of the bubble and its background is set to the sign opposite the portrait's
        // side of centre, keeping its authored magnitude.
        Vector3 talkPos = mView.Talk.transform.localPosition;
        Vector3 talkBGPos = mView.TalkBg.transform.localPosition;
        if (mView.NPC.transform.localPosition.x >= 0)
        {
            talkPos.x = -Mathf.Abs(talkPos.x);
            talkBGPos.x = -Mathf.Abs(talkBGPos.x);
        }
        else
        {
            talkPos.x = Mathf.Abs(talkPos.x);
            talkBGPos.x = Mathf.Abs(talkBGPos.x);
        }
        mView.Talk.transform.localPosition = talkPos;
        mView.TalkBg.transform.localPosition = talkBGPos;
    }

    private void _onFinished()
    {
        mView.Talk.text = mDialogue;
    }

    /// <summary>
    /// Starts the unlock animation for a lobby function. The function's enum value serves as the
    /// goods id for the heirloom icon and as the value passed to endCallBack. Without a view the
    /// callback fires at once and no animation runs.
    /// </summary>
    public void FreeBuildingLock(bool isBuilding, GameApp.LobbyFunction funtion, FreeLockCallBack endCallBack)
    {
        mHeirloomId = (int) funtion;
        if (mView == null)
            mView = gameObject.GetComponent<UI_NewbieGuide_View>();

        if (mView == null)
        {
            endCallBack(mHeirloomId);
            return;
        }
        mDelegate = endCallBack;
        // The UI camera is handed to FreeBigLock as the projection camera, so the target is mapped
        // through UI viewport space on both sides.
        mScenceCamera = GUIBridge.Instance.UICamera;
        // For non-building functions this first target is the main view's bottom wheel.
        TargetObj = GetTarget(isBuilding, funtion, true);
        StartCoroutine(OnFreeLock(isBuilding));
    }

    /// <summary>
    /// First stage: hides the guide visuals, shows the heirloom icon with a shine, then starts
    /// FreeBigLock. The BigLock parent's collider is enabled here and is disabled only when
    /// FreeBigLock finishes.
    /// </summary>
    private IEnumerator OnFreeLock(bool isBuilding)
    {
        var collider = mView.BigLock.transform.parent.GetComponent<Collider>();
        collider.enabled = true;
        for (int i = 0; i < mView.Masklayers.Length; i++)
        {
            mView.Masklayers[i].gameObject.SetActive(false);
        }
        mView.NPC.gameObject.SetActive(false);
        mView.Target.SetActive(false);
        mView.HeirIcon.gameObject.SetActive(false);
        mView.HeirIcon.transform.localPosition = Vector3.zero;

        collider = mView.HeirIcon.transform.parent.GetComponent<Collider>();
        collider.enabled = true;

        // The icon texture arrives asynchronously and is applied whenever it loads, which may be
        // after the icon is already visible or moving.
        var heir = (Heirloom) GoodsFetcher.GetGoodsCopy(mHeirloomId);

        if (heir != null)
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, heir.Icon,
                tex =>
                {
                    if (tex != null)
                    {
                        mView.HeirIcon.mainTexture = tex;
                    }
                });
        }

        // The 1 second wait happens only when the shine exists. The shine destroys itself after
        // 1.3 seconds, overlapping the following 0.3 second wait.
        var heirShowEffect = GUIBridge.Instance.CreatEffect("Fx_ui_worldtree_open_shine");
        if (heirShowEffect != null)
        {
            heirShowEffect.transform.parent = mView.HeirIcon.transform.parent;
            heirShowEffect.transform.localPosition = mView.HeirIcon.transform.localPosition;
            heirShowEffect.transform.localRotation = Quaternion.identity;
            heirShowEffect.transform.localScale = Vector3.one;
            Destroy(heirShowEffect, 1.3f);
            yield return new WaitForSeconds(1f);
        }

        mView.HeirIcon.gameObject.SetActive(true);
        mView.HeirIcon.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(0.3f);

        StartCoroutine(FreeBigLock(TargetObj, mScenceCamera, isBuilding));
    }

    /// <summary>
    /// Second stage: flies the icon to the target, shakes the lock, swaps the lock for the open
    /// effect, then invokes the callback and clears the shared state. When the lock effect cannot
    /// be created, the whole animation is skipped and the callback runs at once.
    /// </summary>
    private IEnumerator FreeBigLock(GameObject targetobj, Camera scenceCamera, bool isBuilding)
    {
        var mLock = mView.BigLock.gameObject;

        var effect = GUIBridge.Instance.CreatEffect("Fx_ui_openlock_tower");

        if (effect != null)
        {
            effect.transform.parent = transform;
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.identity;
            effect.SetActive(false);

            var targetObjPos = targetobj.transform.position;
            // As in UpdatePosition, a capsule collider's centre, converted to world space, is the
            // aim point when one is present.
            var collier = targetobj.GetComponent<CapsuleCollider>();
            if (collier != null)
            {
                targetObjPos = collier.transform.TransformPoint(collier.center);
            }

            var viewpoint = scenceCamera.WorldToViewportPoint(targetObjPos);

            var pos = GUIBridge.Instance.UICamera.ViewportToWorldPoint(viewpoint);
            pos.z = 0;

            // The lock shows at this first target only for buildings; for other functions it
            // appears later at the second target.
            mLock.SetActive(isBuilding);
            mLock.transform.position = pos;
            effect.transform.position = pos;


            //第一次，HS小本本移动到Icon
            iTween.MoveTo(mView.HeirIcon.gameObject, iTween.Hash("time", 0.5f, "position", pos, "islocal", false,
                "easetype", iTween.EaseType.linear));

            yield return new WaitForSeconds(0.5f);

            // The icon shrinks to zero over the next 0.5 seconds while the branch below waits.
            iTween.ScaleTo(mView.HeirIcon.gameObject, iTween.Hash("time", 0.5f, "scale", Vector3.zero,
                "easetype", iTween.EaseType.linear));

            if (!isBuilding)
            {
                yield return new WaitForSeconds(0.3f);

                // The non-building flow now looks up the specific lobby icon; on this path
                // GetTarget also fires the bottom wheel's click handler.
                targetobj = GetTarget(isBuilding, (GameApp.LobbyFunction) mHeirloomId, false);

                // This tests the TargetObj field set in FreeBuildingLock; the move below happens
                // only when the second lookup found an icon.
                if (TargetObj != null)
                {
                    yield return new WaitForSeconds(0.4f);

                    if (targetobj != null)
                    {
                        effect.transform.position = targetobj.transform.position;
                        mLock.transform.position = targetobj.transform.position;
                        mLock.SetActive(true);

                        iTween.MoveTo(mView.HeirIcon.gameObject, iTween.Hash("time", 1f,
                            "position", targetobj.transform.position, "islocal", false, "easetype",
                            iTween.EaseType.linear));
                    }
                }
            }
            else
            {
                // Buildings wait 0.5 seconds so the shrink finishes, which gives about 2 seconds
                // on this path from the first move to the callback.
                yield return new WaitForSeconds(0.5f);
            }


            mView.HeirIcon.gameObject.SetActive(false);


            // Shakes the lock sideways in local space for 0.5 seconds before it is hidden and the
            // open effect shown in its place.
            iTween.PunchPosition(mLock.gameObject,
                iTween.Hash("islocal", true, "amount", Vector3.right*0.08f, "time", 0.5f));
            yield return new WaitForSeconds(0.5f);

            mLock.SetActive(false);
            effect.SetActive(true);

            yield return new WaitForSeconds(0.5f);
        }

        // Cleanup runs on every path. The callback is called before the fields are reset, so it
        // still sees TargetObj set.
        var collider = mView.BigLock.transform.parent.GetComponent<Collider>();
        collider.enabled = false;

        if (mDelegate != null)
        {
            mDelegate(mHeirloomId);
        }

        mDelegate = null;
        mScenceCamera = null;
        mHeirloomId = 0;
        TargetObj = null;
    }


    /// <summary>
    /// Resolves the on-screen object for a lobby function. For non-building functions, isbig
    /// selects the bottom wheel; otherwise the matching lobby icon is searched. Building functions
    /// map to named children of the main view's name panel.
    /// </summary>
    private GameObject GetTarget(bool isbuilding, GameApp.LobbyFunction function, bool isbig)
    {
        GameObject target = null;
        var app = SceneBridge.Instance.BaseApp as GameApp;

        if (!isbuilding)
        {
            var view = app.MainLogic.gameObject.GetComponent<UI_Main_View>();
            if (isbig)
            {
                target = view.BottomWheel;
            }
            else
            {
                // Only EndlessTowar and Building have icons; any other function returns null here,
                // before reaching the error log below.
                var icType = UI_Main_LobbyIcon_View.IconType.EndlessTowar;
                switch (function)
                {
                    case GameApp.LobbyFunction.EndlessTowar:
                        icType = UI_Main_LobbyIcon_View.IconType.EndlessTowar;
                        break;
                    case GameApp.LobbyFunction.Building:
                        icType = UI_Main_LobbyIcon_View.IconType.Building;
                        break;
                    default:
                        return null;
                }

                for (int i = 0; i < view.Icons.Length; i++)
                {
                    if (view.Icons[i].Type == icType)
                    {
                        target = view.Icons[i].MainIcon.gameObject;
                        break;
                    }
                }

                // Invokes the bottom wheel's currently registered click handler with a null
                // sender.
                UIEventListener.Get(view.BottomWheel).onClick(null);
            }
        }
        else
        {
            // Functions without a case leave target null and are logged below.
            switch (function)
            {
                case GameApp.LobbyFunction.Kitchen:
                    target = app.MainLogic.UIName.transform.FindChild("PR").gameObject;
                    break;
                case GameApp.LobbyFunction.DrawCard:
                    target = app.MainLogic.UIName.transform.FindChild("CK").gameObject;
                    break;
                case GameApp.LobbyFunction.PVP:
                    target = app.MainLogic.UIName.transform.FindChild("PVP").gameObject;
                    break;
                case GameApp.LobbyFunction.Smithy:
                    target = app.MainLogic.UIName.transform.FindChild("DZ").gameObject;
                    break;
                case GameApp.LobbyFunction.Guild:
                    target = app.MainLogic.UIName.transform.FindChild("GH").gameObject;
                    break;
            }
        }

        if (target == null)
        {
            TLog.Error("获取解锁目标失败",
                "isbuilding:{0} , function:{1} ",
                isbuilding, function);
        }


        return target;
    }


    /// <summary>
    /// True only when the first mask is active and has an enabled collider; the other three masks
    /// are not checked. After ForceToTask or UnForceGuide this is false, because both hide the
    /// masks.
    /// </summary>
    public bool IsMaskColliderOpen
    {
        get
        {
            if (mView != null)
            {
                var collider = mView.Masklayers[0].GetComponent<Collider>();
                return mView.Masklayers[0].gameObject.activeSelf && collider != null && collider.enabled;
            }
            return false;
        }
    }

    /// <summary>
    /// Receives the lobby function value stored as the heirloom id.
    /// </summary>
    public delegate void FreeLockCallBack(int heirloomId);

    private struct Location
    {
        public Vector3 pos;
        public Vector3 scale;
    }
}
