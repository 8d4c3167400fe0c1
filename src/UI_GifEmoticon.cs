/*
 * Plays a frame-by-frame emoticon on a UITexture from textures loaded by name or handed in.
 * PlayEmoticon resets the frame index and timer and, when no list exists yet, starts one load per
 * name, appending each non-null texture as its callback delivers it. Update shows frame mIconIdx
 * once its EmotionTime entry has elapsed and restarts after the last entry. SendEmoticon makes the
 * emoticon track a holder on screen; after TotalShowTimes plays it calls the callback with the
 * holder, or destroys itself if the holder is gone.
 */
using System;
using UnityEngine;

public class UI_GifEmoticon : MonoBehaviour
{
    public const int TotalShowTimes = 3;

    public enum Emoticon
    {
        Happy,//高兴
        Sad,//悲伤
        Love,//爱慕
        Angry,//愤怒
        Thanks,//感谢
        Help,//求助
        GiveUp,//弃权
        Despise,//蔑视
        Pk,//投票表决PK
        Faint,//晕倒
    }
    

    //动画帧
    public string[] EmotionIcon;
    public float[] EmotionTime;
    
    public UITexture AnimIcon;
    public UISprite EmoticonBG;
    public UILabel Name;

    public Emoticon Type;
    private ArrayList<Texture> mLoadTex;
    
    private float mAnimTime;
    private int mIconIdx;
    private bool mIfSent;
    private int mShowTimes;

    /// <summary>
    /// 表情持有者
    /// </summary>
    private Transform mTarget;
    

    /// <summary>
    /// 回调
    /// </summary>
    private UIEventListener.VoidDelegate Callback;

    public ArrayList<Texture> LoadTex
    {
        get { return mLoadTex; }
    }

    public void Awake()
    {
        mIfSent = false;
        mShowTimes = 0;
    }
    
    /// <summary>
    /// 播放动画
    /// </summary>
    public void Update()
    {
        // Playback begins once at least one texture is present; frames still loading are covered
        // by the modulo below.
        if (mLoadTex == null || mLoadTex.Count <= 0)//图片资源还未全部加载完成
            return;

        if (mIfSent && mTarget != null)//如果是发送表情则每一帧都设置表情 位置 与用户位置相同
        {
            transform.position = ConvertWorldPosToUIPos(mTarget.position + Vector3.up*2.5f);
        }
       
        mAnimTime += Time.deltaTime;
        // The cycle length comes from EmotionTime, not from the number of textures.
        if (mIconIdx >= EmotionTime.Length)
        {
            PlayEmoticon();
            if (mIfSent)
            {
                mShowTimes ++;
                // Once the count is reached, the check passes at every later wrap too, so the
                // callback can run again if the object lives on. Without a callback nothing closes
                // it.
                if (mShowTimes >= TotalShowTimes && Callback != null)
                {
                    // A holder destroyed meanwhile can no longer close it, so it removes itself.
                    if (mTarget != null)
                        Callback(mTarget.gameObject);
                    else
                        Destroy(gameObject);
                }
            }
        }
        else if (mAnimTime >= EmotionTime[mIconIdx])
        {
            mAnimTime = 0f;
            //播放动画
            AnimIcon.mainTexture = mLoadTex[mIconIdx % mLoadTex.Count];
            AnimIcon.MakePixelPerfect();
            mIconIdx++;
        }
    }


    /// <summary>
    /// 世界坐标转换为UI坐标
    /// 用3D物体的世界坐标先由mainCamera转换为viewport坐标，
    /// 再由UICamera转换为UI所处的世界坐标
    /// </summary>
    /// <param name="worldPos">3D物体的世界坐标</param>
    /// <returns>UI对应于3D物体的世界坐标</returns>
    public Vector3 ConvertWorldPosToUIPos(Vector3 worldPos)
    {
        Vector3 uiWordPos = Vector3.zero;
        // The main camera maps the point to viewport coordinates, and the UI camera maps those
        // back to a world position on the UI layer.
        Vector3 viewPos = Camera.main.WorldToViewportPoint(worldPos);
        

        uiWordPos = GUIBridge.Instance.UICamera.ViewportToWorldPoint(viewPos);

        return uiWordPos;
    }

    /// <summary>
    /// 播放表情动画
    /// </summary>
    public void PlayEmoticon()
    {
        mIconIdx = 0;
        mAnimTime = 0f;
        // Loads happen only when no list exists, so a list passed to SendEmoticon is used as
        // given.
        if (mLoadTex == null && EmotionIcon != null && EmotionIcon.Length > 0)
        {
            mLoadTex = new ArrayList<Texture>();
            for (int i = 0; i < EmotionIcon.Length; i++)
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>("Tex_Emoction", EmotionIcon[i],
                  delegate(Texture tex)
                      {
                          if (tex != null)
                          {
                              mLoadTex.Add(tex);
                          }
                      });
            }
        }
    }

    /// <summary>
    /// 发送表情
    /// </summary>
    /// <param name="target">表情持有者的transform</param>
    /// <param name="type">表情类型</param>
    /// <param name="tex">播放帧的贴图资源</param>
    /// <param name="callback">回调函数，参数为表情持有者的gameobject</param>
    public void SendEmoticon(Transform target, Emoticon type, ArrayList<Texture> tex, UIEventListener.VoidDelegate callback)
    {
        Callback = callback;
        mTarget = target;
        Type = type;
        mLoadTex = tex;
        mIfSent = true;
        mShowTimes = 0;
        if (Name != null)
        {
            Name.gameObject.SetActive(false);
        }
        if (EmoticonBG != null)
        {
            EmoticonBG.gameObject.SetActive(true);
        }
        PlayEmoticon();
    }

    void OnDestroy()
    {
        mLoadTex = null;
        mTarget = null;
        Callback = null;
    }

}
