using UnityEngine;

public class UI_Animation : MonoBehaviour
{

    // 2013/10/18 是否需要增加 贴图图素化
    public bool beSnap = false;

    //是否循环
    public bool beloop = false;
    /// <summary>
    /// 序列动画图片的图集集合
    /// 描述  2014/1/9
    /// </summary>
    public UISprite mTexture = null;

    /// <summary>
    /// 动画时间控制
    /// 描述  2014/1/8
    /// </summary>
    private float mtime = 0f;
    private bool beshow = false;

    /// <summary>
    /// 序列图片文件
    /// 描述  2014/1/8
    /// </summary>
    public string[] texture;

    //播放速度
    public int speed = 1;
    
    void Start()
    {
        if (mTexture == null)
        {
            mTexture = transform.GetComponent<UISprite>();
        }
    }
    //下次被open的时候，从第一帧开始再播放
    void OnEnable()
    {
        // Setting the start time on enable makes every reopen play from the first frame.
        beshow = true;
        mtime = Time.time;
    }

    void OnDisable()
    {
        beshow = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (beshow)
        {
            // The frame index is whole seconds since start times speed, e.g. speed 4 after 1.6 s
            // gives frame 6.
            ActionSkill((int)((Time.time - mtime) * speed));
        }
    }


    /// <summary>
    /// 开始播放实时动画  描述  2014/1/8
    /// </summary>
    void ActionSkill(int time)
    {
        // Past the last frame the sprite stays on the final image unless looping, which resets the
        // start time so the next Update shows frame 0.
        if (time < texture.Length)
        {
            mTexture.spriteName = texture[time];
            if (beSnap)
            {
                mTexture.MakePixelPerfect();
            }
        }
        else if (beloop)
        {
            mtime = Time.time;
        }
    }
}
