#region File Description
/// <summary>
/// UI_ProgressBar_Logic
/// </summary>																								
#endregion

using System;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;

using UnityEngine;

/// <summary>
/// UI 加载界面逻辑类.
/// </summary>
public class UI_ProgressBar_Logic : BaseUIView
{
    /// <summary>
    /// Texture asset names inside the "loading" bundle folder. BogTex and BlurLobbyTex are not in
    /// the random pool below, so they appear only when a loading entry names them.
    /// </summary>
    private const string LoadingTex1 = "loading001";
    private const string LoadingTex2 = "loading002";
    private const string LoadingTex3 = "loading003";
    private const string MinesTex = "loading004";
    private const string DesertTex = "loading005";
    private const string BogTex = "loading007";
    private const string BlurLobbyTex = "loading008";
    private const string LobbyDayTex = "loading009";
    private const string VolcanoTex = "loading010";
    private const string LobbyNightTex = "loading011";

    private UI_ProgressBar_View mView;
    /// <summary>
    /// Vertical slots for barrage lines. RepawnHeightPoint fills them, and GetBarrageHeightPoint
    /// takes them from the front.
    /// </summary>
    private ArrayList<float> mHeightPoints = new ArrayList<float>();

    /// <summary>
    /// Horizontal distance between the left and right anchors, in local units. It serves as the
    /// barrage label width and the start x.
    /// </summary>
    [HideInInspector]
    public float ScreenWidth;
    
    /// <summary>
    /// The nine per-frame speeds. Update adds a label's direction once per frame without deltaTime,
    /// so the scroll rate depends on frame rate.
    /// </summary>
    private float[] mSpeeds = new float[]{1.5f, 2, 2.5f, 3 , 3.5f, 4, 4.5f, 5, 5.5f};

    /// <summary>
    /// 弹幕列表
    /// </summary>
    private ArrayList<Barrage> mBarrageList;
    /// <summary>
    /// 速度列表
    /// </summary>
    private ArrayList<float> mSpeedList = new ArrayList<float>();
    /// <summary>
    /// 弹幕显示标记
    /// </summary>
    private bool mShowBarrage;

    private Rect[] mShowRects;
    /// <summary>
    /// One entry per barrage line from the loading config. It is built in OpenUI before InitBarrage
    /// reads it.
    /// </summary>
    private BarrageData[] mBarrageContentList;

    #region Public Methods

    protected override void Awake()
    {
        if(mView == null)
        {
            mView = gameObject.GetComponent<UI_ProgressBar_View>();
        }

        if(mView != null)
        {
            // Computed early so that ScreenWidth is valid before OpenUI. OpenUI recomputes it
            // anyway.
            ScreenWidth = mView.RightAnchor.transform.localPosition.x -  mView.LeftAnchor.transform.localPosition.x;
        }
    }

    #region Loading Tex Address
    private string FolderName = "loading";

    private string[] mLoadingTexName = new string[] { LoadingTex1, LoadingTex2, LoadingTex3, MinesTex, DesertTex, 
                                                      LobbyDayTex, VolcanoTex, LobbyNightTex};
    #endregion

    /// <summary>
    /// 开启加载界面.
    /// </summary>
    public void OpenUI(string mapName)
    {
        base.OpenUI();

        mView = gameObject.GetComponent<UI_ProgressBar_View>();
        ScreenWidth = mView.RightAnchor.transform.localPosition.x -  mView.LeftAnchor.transform.localPosition.x; 

        //显示背景图
        string loadingName = string.Empty;

        // A null config means no barrage and a random background texture from the pool.
        Loading loadingCopy = Loading.LoadingFetcher.GetLoadingCopy(mapName);
        if(loadingCopy != null)
        {
            loadingName = loadingCopy.LoadingName;
            // LoadingBarrage, LoadingBarrageSize and LoadingBarrageBorder are read with the same
            // index, so the size and border arrays must be at least as long as LoadingBarrage.
            mBarrageContentList = new BarrageData[loadingCopy.LoadingBarrage.Length];
            for(int i = 0; i < mBarrageContentList.Length; i++)
            {
                mBarrageContentList[i] = new BarrageData();
                mBarrageContentList[i].description = loadingCopy.LoadingBarrage[i];
                mBarrageContentList[i].fontSize = loadingCopy.LoadingBarrageSize[i];
                // The border must be an "R,G,B" string of 0–255 integers: "255,128,0" gives (1,
                // 0.502, 0, 1). A malformed part makes int.Parse throw.
                string[] borderColorStrings = loadingCopy.LoadingBarrageBorder[i].Split(',');
                mBarrageContentList[i].colorEffect = new Color(int.Parse(borderColorStrings[0]) / 255f, int.Parse(borderColorStrings[1]) / 255f, int.Parse(borderColorStrings[2]) / 255f, 1);
            }

            //显示加载提示文本
            int randomIndex = UnityEngine.Random.Range(0, loadingCopy.LoadingDescription.Length);
            mView.BigBarrage.text = loadingCopy.LoadingDescription[randomIndex];

            // The big line's outline borrows the fourth entry's colour only when at least four
            // entries exist.
            if(loadingCopy.LoadingBarrage.Length >= 4)
            {
                mView.BigBarrage.effectColor = mBarrageContentList[3].colorEffect;
            }

            //思考: 是否应该在资源加载完成后再开启弹幕 ==> 目前来看 没有必要 因为弹幕内容不会影响到玩家
            InitBarrage();
        }

        // Either lobby texture is replaced by the one matching the local clock: "loading009" at
        // 20:00 becomes "loading011". Other names are kept, and a random pick is used only when no
        // name was configured.
        if(loadingName == LobbyDayTex || loadingName == LobbyNightTex)
        {
            loadingName = (IsNight == true) ? LobbyNightTex : LobbyDayTex;
        }
        else
        {
            string randomLoadingName = mLoadingTexName[UnityEngine.Random.Range(0, mLoadingTexName.Length)];
            loadingName = (loadingName == string.Empty) ? randomLoadingName : loadingName;
        }

        // The texture arrives asynchronously. Narrow textures (under 600 px) get a 642×1138
        // widget, and wider ones get 650×1149.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(FolderName, loadingName, tex =>
        {
            if ( tex != null)
            {
                mView.LoadingTexture.mainTexture = tex;
                mView.LoadingTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                if (tex.width < 600)
                {
                    mView.LoadingTexture.width = 642;
                    mView.LoadingTexture.height = 1138;
                }
                else
                {
                    mView.LoadingTexture.width = 650;
                    mView.LoadingTexture.height = 1149;
                }
            }
        });

        mView.ProgressInfo.pivot = UIWidget.Pivot.Center;
        mView.Slider.value = 0;
    }

    protected override void Update()
    {
        if(mShowBarrage)
        {
            for(int i = 0; i < mBarrageList.Count; i++)
            {
                Vector3 pos = mBarrageList[i].content.transform.localPosition;
                // delayTime counts down by frame time before a label starts moving. InitBarrage
                // sets it to 0, so its labels move at once.
                if(mBarrageList[i].delayTime <= 0)
                {
                    pos += mBarrageList[i].direction;

                    if(mBarrageList[i].content.name == "small" || mBarrageList[i].content.name == "middle")
                    {
                        if(pos.x > ScreenWidth)
                        {
                            int color = UnityEngine.Random.Range(0, 2);
                            pos.x = -ScreenWidth;
                        }
                        else if(pos.x < -Screen.width)
                        {
                            int color = UnityEngine.Random.Range(0, 2);
                            pos.x = ScreenWidth;
                        }
                    }
                    mBarrageList[i].content.transform.localPosition = pos;
                }
                else
                {
                    mBarrageList[i].delayTime -= Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// 关闭UI界面.
    /// </summary>
    /// <param name="delay">关闭延迟.</param>
    public override void ClosedUI(float delay = 0)
    {
        gameObject.SetActive(false);
        // Always passes 1 to the base class, whatever delay the caller gave.
        base.ClosedUI(1f);

        mShowBarrage = false;
        if(mBarrageList != null)
        {
            for(int i = 0; i < mBarrageList.Count; i++)
            {
                // Only the list is emptied. The label objects InitBarrage created stay under
                // TextParent, deactivated or not, until InitBarrage deactivates them on the next
                // run.
                mBarrageList[i] = null;
            }
            mBarrageList.Clear();
            mBarrageList = null;
        }
        mView.LoadingTexture.mainTexture = null;
    }

    /// <summary>
    /// 关闭UI界面.
    /// </summary>
    public void HideUI()
    {
        // Unlike ClosedUI, this keeps the loading texture and only hides the barrage labels.
        mShowBarrage = false;
        for (int i = 0; i < mView.TextParent.childCount; i++)
        {
            if (mView.TextParent.GetChild(i) != null)
            { 
                mView.TextParent.GetChild(i).gameObject.SetActive(false);
            }
        }

        if (mBarrageList != null)
        {
            for (int i = 0; i < mBarrageList.Count; i++)
            {
                mBarrageList[i] = null;
            }
            mBarrageList.Clear();
            mBarrageList = null;
        }
        base.HideUI(false);
    }

    /// <summary>
    /// Runtime state for one scrolling label: its per-frame offset and the time before it starts.
    /// </summary>
    class Barrage
    {
        public UILabel content;
        public Vector3 direction;
        public float delayTime;
    }

    class BarrageData
    {
        public string description;
        public int fontSize;
        public Color colorEffect;
    }

    #endregion

    #region Barrage Control Function

    /// <summary>
    /// The order matters. The heights and speeds are refilled before any label takes one, and old
    /// children are hidden before new clones are added, so only this run's labels show.
    /// </summary>
    private void InitBarrage()
    {
        mBarrageList = new ArrayList<Barrage>();

        RepawnHeightPoint();

        mShowBarrage = true;

        int index = 0;
        for (int i = 0; i < mView.TextParent.childCount; i++)
        {
            if (mView.TextParent.GetChild(i) != null)
            {
                mView.TextParent.GetChild(i).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < mBarrageContentList.Length; i++)
        {
            //assign variable
            Barrage barrage = new Barrage();
            // Clones the SmallBarrage template once for each config entry.
            barrage.content = (UILabel)Instantiate(mView.SmallBarrage);
            barrage.content.name = "small_" + i;
            barrage.content.transform.parent = mView.TextParent;
            barrage.content.transform.localScale = Vector3.one;
            barrage.content.transform.localRotation = Quaternion.identity;

            barrage.content.text = mBarrageContentList[i].description;
            barrage.content.effectColor = mBarrageContentList[i].colorEffect;
            barrage.content.fontSize = mBarrageContentList[i].fontSize;
            // Zeroing the size lets MakePixelPerfect fit the label to its text. The width is then
            // widened to ScreenWidth, and the fitted height is kept.
            barrage.content.width = 0;
            barrage.content.height = 0;
            barrage.content.MakePixelPerfect();
            barrage.content.gameObject.SetActive(true);

            barrage.delayTime = 0;
            barrage.content.width = (int)ScreenWidth;

            Vector3 direction = Vector3.zero;
            // index equals the loop counter, so only the first nine labels get a speed. A tenth
            // label keeps a zero direction and stays still.
            if(index < mSpeeds.Length)
            {
                direction = Vector3.right * GetBarrageSpeed();
            }

            barrage.content.alignment = NGUIText.Alignment.Left;
            // Each label starts at x = ScreenWidth at the next free height. Once the six slots are
            // used up, later labels get y = 0.
            Vector3 position = ScreenWidth * Vector3.right + Vector3.up * GetBarrageHeightPoint();
            
            // Negated so that labels move left: speed 3 becomes (-3, 0, 0) per frame.
            direction = -direction;
            barrage.content.transform.localPosition = position;
            barrage.direction = direction;
            mBarrageList.Add(barrage);

            index++;
        }

        mView.BigBarrage.gameObject.SetActive(true);
        mView.BigBarrage.width = (int)ScreenWidth;
    }
	
    /// <summary>
    /// 初始化高度点.
    /// </summary>
    private void RepawnHeightPoint()
    {
        mSpeedList.Clear();
        mHeightPoints.Clear();

        // Builds six rows: four going down 35 apart from 30 below the top anchor, then two going
        // up from 135 above the bottom anchor. With the top at 500 and the bottom at -500, the
        // rows are 470, 435, 400, 365, -365 and -330.
        float height = mView.TopAnchor.transform.localPosition.y - 30;
        for(int i = 0; i < 4; i++)
        {
            mHeightPoints.Add(height);
            height -= 35;
        }

        height = mView.BottomAnchor.transform.localPosition.y + 135;
        for(int i = 0; i < 2; i++)
        {
            mHeightPoints.Add(height);
            height += 35;
        }

        for(int i = 0; i < mSpeeds.Length; i++)
        {
            mSpeedList.Add(mSpeeds[i]);
        }
    }

    /// <summary>
    /// 获取弹幕速度.
    /// </summary>
    /// <returns>弹幕速度</returns>
    private float GetBarrageSpeed()
    {
        if(mSpeedList.Count == 0)
        {
            return 0;
        }
        // Picks at random without replacement, so the first nine labels all get different speeds.
        // After that it returns 0.
        int index = UnityEngine.Random.Range(0, mSpeedList.Count);
        float speed = mSpeedList[index];
        mSpeedList.RemoveAt(index);
        return speed;
    }

    /// <summary>
    /// 获取弹幕高度.
    /// </summary>
    /// <returns>弹幕高度值.</returns>
    private float GetBarrageHeightPoint()
    {
        if(mHeightPoints.Count == 0)
        {
            return 0;
        }
        // First in, first out, so the rows are used in the order RepawnHeightPoint built them.
        float point = mHeightPoints[0];
        mHeightPoints.RemoveAt(0);
        return point;
    }

    #endregion

    public void UpdateProgressInfo(int pecent)
    {
        mView.ProgressInfo.text = LTLocalization.Get(920880001, new object[] { pecent });
        // Expects 0–100. The cast comes before the division, so 45 sets the slider to 0.45.
        mView.Slider.value =(float) pecent /100f;
    }


    public bool IsNight
    {
        get
        {
            DateTime sysTimeNow = System.DateTime.Now;
            int nowHour = sysTimeNow.Hour;
            // Hours 8 to 18 of the local clock count as day. 7:59 and 19:00 are both night.
            if (nowHour > 7 && nowHour < 19)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
    public float ProgressValue
    {
        get
        {
            return mView.Slider.value;
        }
    }
}
