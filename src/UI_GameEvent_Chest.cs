/*
 * Controls a chest model on a game event screen. InitChestBox matches the chest's Icon string
 * against the ChestIcon table, records the matching index as the reward type and asynchronously
 * puts that icon texture into the _MatCap slot of the renderer's second material. Start freezes
 * ChestAnimator at speed zero so its pose holds until PlayOpenAnimation restores the captured
 * speed. OpenChest instead plays a legacy Animation clip and returns a per-quality duration for
 * the caller to wait on. PlayOutAnimation and HideChestObj hide the chest, and OnDestroy releases
 * the spawned effects and material references.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GameEvent_Chest :  MonoBehaviour
{
    /// <summary>
    /// Effect objects indexed by the chest's Effect number; InitChestData turns one on and
    /// HideChestObj turns all of them off, expecting no null entries.
    /// </summary>
    public GameObject[] classEffect;
    /// <summary>
    /// Member order matches ChestIcon, since InitChestBox casts the matched table index to this
    /// type.
    /// </summary>
    public enum ChestRewardType
    {
        Random = 0,
        Cloth,
        Mineral,
        Chat,
        Certificate,
        Food,
        BaseFood,
        Item,
        Gem,
    }

    /// <summary>
    /// Legacy Animation clip that OpenChest looks up and plays.
    /// </summary>
    string mChestOpenAnim = "idle_f";

    /// <summary>
    /// Matched by substring in table order, so the first entry contained in Chest.Icon wins; the
    /// matched entry is also the texture asset name.
    /// </summary>
    string[] ChestIcon = new string[] { "suiji", "buliao", "kuangshi", "liaotian", "pingzheng", "shiwu", "shicai","yuansu","baoshi"};
    bool ShouldWaitToPlayOpenChestAnimation = false;
    UI_ChestDescription_Element descriptionElement;
    public Animator ChestAnimator;
    public Animator DropAnimator;
    public WelbeDex.Classes.DataDesc.DescObject.Quality ChestQuality;
    /// <summary>
    /// Layer 0 state speed captured in Start before freezing; PlayOpenAnimation restores it, so
    /// Start must have run first or the animator stays at speed 0.
    /// </summary>
    float originOpenChestAnimationSpeed;
    public SkinnedMeshRenderer MeshRenderer;
    ChestRewardType mType = ChestRewardType.Random;
    /// <summary>
    /// Material holding the icon texture, cleared in OnDestroy.
    /// </summary>
    Material mChestIconMat;


    void Start()
    {
        if (ChestAnimator != null)
        {
            AnimatorStateInfo stateInfo = ChestAnimator.GetCurrentAnimatorStateInfo(0);
            this.originOpenChestAnimationSpeed = stateInfo.speed;
            this.ChestAnimator.speed = 0;// open chest animation wait must be played after user Click the chest
        }

    }
    /// <summary>
    /// A null chest changes nothing; a chest with no Icon still records its Idx but leaves mType as
    /// it was. The texture arrives later in the callback, so the old icon can still show right
    /// after this returns. MeshRenderer needs at least two materials.
    /// </summary>
    void InitChestBox(Chest chest)
    {
        if (chest == null)
            return;
        mChestIdx = chest.Idx;
        if (string.IsNullOrEmpty(chest.Icon))
            return;
        for (int i = 0; i < ChestIcon.Length; i++)
        {
            if (chest.Icon.Contains(ChestIcon[i]))
            {
                mType = (ChestRewardType)i;
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_ChestIcon, ChestIcon[i], delegate(UnityEngine.Texture tex)
                {
                    if (tex == null)
                    {
                        LogListener.LogError("没有查到对应的ICON = " + ChestIcon[(int)mType]);
                        return;
                    }
                    if (MeshRenderer != null)
                    {
                        mChestIconMat = MeshRenderer.materials[1];
                        mChestIconMat.SetTexture("_MatCap", tex);
                    
                        MeshRenderer.materials[1] = mChestIconMat;
                    }
                });
                break;
            }
        }
    }
    public void InitChestData(Chest chest)
    {
        InitChestBox(chest);
        if (DropAnimator != null)
        {
            GameObject descriptionObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChestDescriptionElement, this.DropAnimator.transform);
            if (descriptionObj != null)
            {
                descriptionObj.transform.localPosition = new Vector3(2.94f, -1f, -7.4f);
                descriptionObj.transform.localScale = Vector3.one * 0.0125f;
                descriptionObj.transform.localEulerAngles = new Vector3(22.100f, 157.580f, -2.85f);
                descriptionElement = descriptionObj.GetComponent<UI_ChestDescription_Element>();
                descriptionElement.SetValue(chest);
            }
        }

        // int.TryParse leaves 0 on failure, so a missing or non-numeric Effect turns on
        // classEffect[0]; negative or out-of-range values turn on nothing.
        int effIdx = 0;
        int.TryParse(chest.Effect, out effIdx);
        if (classEffect.Length > 0 && effIdx >= 0 && effIdx < classEffect.Length && classEffect[effIdx] != null)
        {
            classEffect[effIdx].SetActive(true);
        }
    }

    /// <summary>
    /// Every quality branch applies the same scale 55, position (1.16, 0, 0) and rotation (25,
    /// -130, 23).
    /// </summary>
    public void InitChest(Chest chest)
    {
        InitChestBox(chest);
        switch (ChestQuality)
        {
            case WelbeDex.Classes.DataDesc.DescObject.Quality.GREEN:
                this.transform.localScale = Vector3.one * 55f;
                this.transform.localPosition = new Vector3(1.16f, 0f, 0f);
                this.transform.localEulerAngles = new Vector3(25f, -130f, 23f);
                break;
            case WelbeDex.Classes.DataDesc.DescObject.Quality.RED:
                this.transform.localScale = Vector3.one * 55f;
                this.transform.localPosition = new Vector3(1.16f, 0f, 0f);
                this.transform.localEulerAngles = new Vector3(25f, -130f, 23f);
                break;
            default:
                this.transform.localScale = Vector3.one * 55f;
                this.transform.localPosition = new Vector3(1.16f, 0f, 0f);
                this.transform.localEulerAngles = new Vector3(25f, -130f, 23f);
                break;
        }
    }

    /// <summary>
    /// Returns how long the caller should wait: the length of the first clip on layer 0, 1.2
    /// seconds if no clip is reported, or 0 when there is no ChestAnimator.
    /// </summary>
    public float PlayOpenAnimation()
    {
        if (ChestAnimator != null)
        {
            UtilPlaySound sound = this.gameObject.GetComponent<UtilPlaySound>();
            if (sound != null)
            {
                sound.Play();
            }

            this.ChestAnimator.speed = this.originOpenChestAnimationSpeed;
            if (descriptionElement != null)
            {
                Destroy(descriptionElement.gameObject);
            }
            AnimatorClipInfo[] clips = ChestAnimator.GetCurrentAnimatorClipInfo(0);
            float time = 1.2f;
            if (clips != null && clips.Length > 0)
            {
                time = clips[0].clip.length;
            }
            return time;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Plays the xiaoshi state on DropAnimator and hides the chest 0.2 seconds later; Invoke calls
    /// HideChestObj by its name string, so renaming that method breaks the call.
    /// </summary>
    public void PlayOutAnimation()
    {
        if (DropAnimator != null)
        {
            AnimatorStateInfo stateInfo = DropAnimator.GetNextAnimatorStateInfo(0);
            DropAnimator.Play("xiaoshi");
            Invoke("HideChestObj", 0.2f);
        }
    }

    void HideChestObj()
    {
        this.ChestAnimator.gameObject.SetActive(false);
        for (int i = 0; i < classEffect.Length; i++)
        {
            classEffect[i].SetActive(false);
        }
    }

    public void HideDescription()
    {
        if (descriptionElement != null)
        {
            descriptionElement.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// mWaitToOpenEffect is the outline from ActiveClickTips, removed by OpenChest or OnDestroy;
    /// mOpenEffect is only released in OnDestroy.
    /// </summary>
    GameObject mWaitToOpenEffect, mOpenEffect;
    public void ActiveClickTips()
    {
        mWaitToOpenEffect = GUIBridge.Instance.CreatEffect("Fx_ui_smallchest_outline");
        if (mWaitToOpenEffect != null)
        {
            // Parenting to the chest's parent first makes the copied localPosition land on the
            // chest's spot; assigning Transform.parent afterwards keeps the world position, so the
            // effect stays there and then follows the chest.
            mWaitToOpenEffect.transform.parent = this.transform.parent;
            mWaitToOpenEffect.transform.localScale = Vector3.one;
            mWaitToOpenEffect.transform.localPosition = this.transform.localPosition;
            mWaitToOpenEffect.transform.parent = this.transform;
        }
    }

    /// <summary>
    /// The returned time is a fixed wait per quality: GREEN 1.16, BLUE 1.07, PURPLE 1.15, ORANGE
    /// 1.12, and RED 3.1 with the clip slowed to 0.8. Any other quality, or a missing Animation or
    /// clip, returns 0. Requires a Collider on this object; disabling it stops the chest from
    /// taking further hits.
    /// </summary>
    public float OpenChest()
    {
        float time = 0;
        Collider col = this.gameObject.GetComponent<Collider>();
        col.enabled = false;
        if (this.mWaitToOpenEffect != null)
        {
            this.mWaitToOpenEffect.SetActive(false);
            Destroy(mWaitToOpenEffect);
            mWaitToOpenEffect = null;
        }
        UtilPlaySound sound = this.gameObject.GetComponent<UtilPlaySound>();
        if (sound != null)
        {
            sound.Play();
        }
        Animation anim = gameObject.GetComponentInChildren<Animation>();
        if (anim != null && anim[mChestOpenAnim] != null)
        {
            switch (ChestQuality)
            {
                case WelbeDex.Classes.DataDesc.DescObject.Quality.GREEN:
                    anim[mChestOpenAnim].speed = 1f;
                    time = 1.16f;
                    break;
                case WelbeDex.Classes.DataDesc.DescObject.Quality.BLUE:
                    anim[mChestOpenAnim].speed = 1f;
                    time = 1.07f;
                    break;
                case WelbeDex.Classes.DataDesc.DescObject.Quality.PURPLE:
                    anim[mChestOpenAnim].speed = 1f;
                    time = 1.15f;
                    break;
                case WelbeDex.Classes.DataDesc.DescObject.Quality.ORANGE:
                    anim[mChestOpenAnim].speed = 1f;
                    time = 1.12f;
                    break;
                case WelbeDex.Classes.DataDesc.DescObject.Quality.RED:
                    anim[mChestOpenAnim].speed = 0.8f;
                    time = 3.1f;
                    break;
                default:
                    anim[mChestOpenAnim].speed = 1f;
                    break;
            }

            anim.Play(mChestOpenAnim);
        }

        return time;
    }

    /// <summary>
    /// Deactivating first hides the chest at once, because Destroy only takes effect at the end of
    /// the frame.
    /// </summary>
    public void SelfDestroy()
    {
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        if (this.mWaitToOpenEffect != null)
        {
            this.mWaitToOpenEffect.SetActive(false);
            Destroy(mWaitToOpenEffect);
            mWaitToOpenEffect = null;
        }
        if (this.mOpenEffect != null)
        {
            this.mOpenEffect.SetActive(false);
            Destroy(mOpenEffect);
            mOpenEffect = null;
        }
        if (this.MeshRenderer != null)
        {
            this.MeshRenderer.materials[1] = null;
        }
        if (mChestIconMat != null)
        {
            mChestIconMat.mainTexture = null;
            mChestIconMat = null;
        }
    }
    //设置chestBox渲染层并初始化chestIcon
    public void SetChestEventChest(ChestController chestController)
    {
        if (this.MeshRenderer != null)
        {
     
            // Always loads the first ChestIcon entry, whatever mType holds; once the texture
            // arrives it also hands this component's AudioClip array to the controller and moves
            // the renderer to layer 8.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_ChestIcon, ChestIcon[0], delegate(UnityEngine.Texture tex)
            {
                if (tex == null)
                {
                    LogListener.LogError("没有查到对应的ICON = " + ChestIcon[(int)mType]);
                    return;
                }
                mChestIconMat = MeshRenderer.materials[1];
                mChestIconMat.SetTexture("_MatCap", tex);
                MeshRenderer.materials[1] = mChestIconMat;

                chestController.AudioClip = AudioClip;
                MeshRenderer.gameObject.layer = 8;
            });
        }

     
    }
    //设置chestBox Collider为false
    public void CloseChestCollider()
    {
        // Unlike OpenChest, this tolerates a missing Collider.
        Collider col = this.GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = false;
        }
    }

    public AudioClip[] AudioClip;
    /// <summary>
    /// Copied from Chest.Idx by InitChestBox; stays 0 when the chest passed in is null.
    /// </summary>
    int mChestIdx = 0;

    public int ChestIdx
    {
        get
        {
            return mChestIdx;
        }
    }
}
