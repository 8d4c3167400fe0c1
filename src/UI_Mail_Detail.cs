/*
 * Fills one mail's detail view from a Mail record and keeps its expiry countdown current. OpenUI
 * writes sender, title and body to every label copy, then turns diamonds, fragments, gold and the
 * Rewards table into a list of Goods. It lays these out either across the mGoods slots, with a
 * hero in the first slot when HeroId names one, or in the single mGood slot. Expiry is judged once
 * in OpenUI from LifeTime against GameClient.ServerTime, which tints items and disables the
 * receive button. Update then refreshes the countdown label about every 0.1 seconds, and
 * Reposition centres the visible slots horizontally on their grid.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections.Generic;

public class UI_Mail_Detail : MonoBehaviour
{
    public UILabel[]          mTitle;                           //标题
    public UILabel[]          mDsc;                             //内容
    public UI_Goods_Element   mGood;
    public UI_Goods_Element[] mGoods;                           //附件1
    public Transform          mBag;                             //背包
    public UILabel[]          mSenderName;                      //发件人
    public UILabel            mLeftTime;                        //还剩多长时间
    public UILabel            mSendTime;                        //发送邮件时间

    [HideInInspector]
    public int                Idx                  = 0;         //标记邮件ID
    [HideInInspector]
    public long               MailLeftTime         = 0;         //邮件失效时间
    [HideInInspector]
    public Mail               mMail                = null;      //邮件
    public GameObject         BackBtn;
    public GameObject         ReceiveBtn;                       //是否已经领取过了
    public GameObject         HasHeropanel;
    public GameObject         NoHeropanel;
    public UITexture          HeroIcon;
    private UILabel           mReceiveBtnContent;
    private UITexture         mGetTex;
    /// <summary>
    /// Seconds since the last countdown refresh. Starting at 1.0 makes the first Update refresh at
    /// once.
    /// </summary>
    private float cout = 1.0f;

    public UISlider hasHeroSlider;
    public UISlider noHeroSlider;

    /// <summary>
    /// 打开UI
    /// </summary>
    public void OpenUI(Mail mail, UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        if (ReceiveBtn != null)
        {
            // Cached for UpdateTime and the receive-button block; when ReceiveBtn is unassigned,
            // both parts are skipped.
            mReceiveBtnContent = ReceiveBtn.GetComponentInChildren<UILabel>();
            mGetTex = ReceiveBtn.GetComponent<UITexture>();
        }
        mMail = mail;
        // mMail is stored before this check, so a null mail leaves it null and returns with
        // labels, goods and countdown untouched.
        if (mail == null)
        {
            LogListener.LogError("报错了，邮件为空");
            return;
        }

        MailLeftTime = mail.LifeTime;

        for (int i = 0; i < mSenderName.Length; ++i)
        {
            //发件人
            mSenderName[i].text = mail.From;
        }
        Idx = mail.Idx;

        for (int i = 0; i < mTitle.Length; ++i)
        {
            //标题
            mTitle[i].text = string.IsNullOrEmpty(mail.Title) ?
                mail.Idx.ToString() : mail.Title;

        }

        bool isLose = false;
        // Expired when LifeTime is at or before server time; for example, LifeTime 1000 with
        // ServerTime 1000 counts as lost. This flag stays fixed for the whole call, while
        // UpdateTime re-checks on every refresh.
        isLose = MailLeftTime - GameClient.ServerTime <= 0 ? true : false;

        if (!string.IsNullOrEmpty(mail.Content))
        {
            for (int i = 0; i < mDsc.Length; ++i)
            {
                //邮件内容
                mDsc[i].text = mail.Content.Replace("\\n", "\n");
            }
        }

        //发件时间
        if (mSendTime != null)
        {
            System.DateTime DateTime = TUtils.FormatTimeToDataTime(mMail.Time);
            string time = DateTime.ToString("yyyy/MM/dd HH:mm:ss");
            // The formatted time is wrapped in NGUI colour markup and passed as the argument of
            // localized string 920040013.
            mSendTime.text = "[544441]" + LTLocalization.Get(920040013, new object[] { "[-][9C4118]"+time });
        }
        List<Goods> goods = new List<Goods>();

        // Currency amounts become Goods copies in a fixed order: diamonds, fragments, gold, then
        // reward rows. A zero or negative amount adds nothing.
        if (mail.Diamond > 0)
        {
            Goods diamond = Goods.GoodsFetcher.GetGoodsCopy(130000003);
            diamond.Count = mail.Diamond;
            goods.Add(diamond);
        }

        if (mail.Fragment > 0)
        {
            Goods fragment = Goods.GoodsFetcher.GetGoodsCopy(130000002);
            fragment.Count = mail.Fragment;
            goods.Add(fragment);
        }

        if (mail.Gold > 0)
        {
            Goods gold = Goods.GoodsFetcher.GetGoodsCopy(130000001);
            gold.Count = mail.Gold;
            goods.Add(gold);
        }


        // Rewards is read row by row, with column 0 as the goods id and column 1 as the count.
        // Rows for which GetGoodsCopy returns null are dropped, so later items move up.
        if (mail.Rewards != null && mail.Rewards.GetLength(0) > 0)
        {
            for (int i = 0; i < mail.Rewards.GetLength(0); i++)
            {
                Goods tempGoods = Goods.GoodsFetcher.GetGoodsCopy(mail.Rewards[i, 0]);
                if (tempGoods != null)
                {
                    tempGoods.Count = mail.Rewards[i, 1];
                    goods.Add(tempGoods);
                }
            }
        }
        // Counts slots taken by the hero, 0 or 1, and is the index in mGoods where goods begin.
        int key = 0;
        //武将附件
        Hero hero = null;
        if (mail.HeroId > 0)
        {
            hero = Hero.HeroFetcher.GetHeroCopy(mail.HeroId);
        }

        // A view with slots uses them. Otherwise the single mGood slot shows the hero or, failing
        // that, only the first goods entry.
        if (mGoods.Length > 0)
        {
            //是武将奖励
            if (hero != null)
            {
                mGoods[0].Name.text = hero.Name;
                mGoods[0].CountLabel.text = string.Empty;
                mGoods[0].FragmentBg.gameObject.SetActive(false);
                // The icon arrives asynchronously, and a null texture leaves the icon unchanged.
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, delegate(Texture tex)
                {
                    if (tex != null)
                    {
                        mGoods[0].Icon.mainTexture = tex;
                    }
                });
                key++;
                mGoods[0].gameObject.SetActive(true);
                // A collider is added on first use and sized to the widget so the slot can receive
                // presses; later opens reuse it.
                BoxCollider curBoxCollider = mGoods[0].GetComponent<BoxCollider>();
                if (curBoxCollider == null)
                {
                    curBoxCollider = mGoods[0].gameObject.AddComponent<BoxCollider>();
                    UIWidget temp = mGoods[0].GetComponent<UIWidget>();
                    if (temp != null)
                    {
                        curBoxCollider.size = new Vector3(temp.width, temp.height, 0);
                    }
                }
                UIEventListener.Get(curBoxCollider.gameObject).onPress = pressGoodsDelegate;
                //修改右方框
                UIWidget mUiWidget =  mGoods[0].transform.GetComponent<UIWidget>();
                if (mUiWidget != null)
                {
                    if (mUiWidget is UISprite || mUiWidget is UITexture)
                    {
                        // Expired mails tint the slot and its direct child sprites and textures
                        // with colour (0, 1, 1, 1), otherwise white. Only immediate children are
                        // visited.
                        mUiWidget.color = isLose ? new Color(0, 1, 1, 1) : Color.white;
                    }
                }
                //修改里方框
                for (int i = 0; i < mGoods[0].transform.childCount; i++)
                {
                    mUiWidget = mGoods[0].transform.GetChild(i).GetComponent<UIWidget>();
                    if (mUiWidget != null)
                    {
                        if (mUiWidget is UISprite || mUiWidget is UITexture)
                        {
                            mUiWidget.color = isLose ? new Color(0, 1, 1, 1) : Color.white;
                        }
                    }
                }
            }
            // Goods fill slots from index key onward. With a hero and 3 goods in 5 slots, slot 0
            // is the hero, slots 1 to 3 take goods 0 to 2, and slot 4 is hidden.
            for (int i = key; i < mGoods.Length; i++)
            {
                int temp = i - key;
                //销毁没用的物品
                if (goods.Count > temp)
                {
                    mGoods[i].SetValue(goods[temp], false);
                    mGoods[i].gameObject.SetActive(true);

                    BoxCollider curBoxCollider = mGoods[i].GetComponent<BoxCollider>();
                    if (curBoxCollider == null)
                    {
                        curBoxCollider = mGoods[i].gameObject.AddComponent<BoxCollider>();
                        UIWidget mUiWidget = mGoods[i].GetComponent<UIWidget>();
                        if (mUiWidget != null)
                        {
                            curBoxCollider.size = new Vector3(mUiWidget.width, mUiWidget.height, 0);
                        }
                    }
                    UIEventListener.Get(curBoxCollider.gameObject).onPress = pressGoodsDelegate;
                    UIWidget mUIWidget = mGoods[i].transform.GetComponent<UIWidget>();
                    //修改右方框
                    if (mUIWidget != null)
                    {
                        if (mUIWidget is UISprite || mUIWidget is UITexture)
                        {
                            mUIWidget.color = isLose ? new Color(0, 1, 1, 1) : Color.white;
                        }
                    }
                    //修改里方框
                    for (int j = 0; j < mGoods[i].transform.childCount; j++)
                    {
                        mUIWidget = mGoods[i].transform.GetChild(j).GetComponent<UIWidget>();
                        if (mUIWidget != null)
                        {
                            if (mUIWidget is UISprite || mUIWidget is UITexture)
                            {
                                mUIWidget.color = isLose ? new Color(0, 1, 1, 1) : Color.white;
                            }
                        }
                    }
                }
                else
                {
                    //销毁没有物品的道具格子 
                    mGoods[i].gameObject.SetActive(false);
                }
            }

            // The count is capped at the slot count, so with 2 slots and 4 goods only 2 are
            // positioned.
            UIGrid grid = NGUITools.FindInParents<UIGrid>(mGoods[0].transform.gameObject);
            int temCount = Mathf.Min(goods.Count + key, mGoods.Length);
            Reposition(grid, temCount);
        }
        else if (hero != null || goods.Count > 0)
        {
            //是武将奖励
            if (hero != null)
            {
                mGood.Name.text = hero.Name;
                mGood.CountLabel.text = string.Empty;
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, delegate(Texture tex)
                {
                    if (tex != null)
                    {
                        mGood.Icon.mainTexture = tex;
                    }
                });
            }
            else
            {
                // Without a hero, only goods[0] is shown in this single-slot layout.
                mGood.SetValue(goods[0], false);
            }

            mGood.gameObject.SetActive(true);

            UIWidget mUIWidget = mGood.transform.GetComponent<UIWidget>();
            if (mUIWidget != null)
            {
                if (mUIWidget is UISprite || mUIWidget is UITexture)
                {
                    mUIWidget.color = isLose ? new Color(0, 1, 1, 1) : Color.white;
                }
            }
            //修改里方框
            for (int j = 0; j < mGood.transform.childCount; j++)
            {
                mUIWidget = mGood.transform.GetChild(j).GetComponent<UIWidget>();
                if (mUIWidget != null)
                {
                    if (mUIWidget is UISprite || mUIWidget is UITexture)
                    {
                        mUIWidget.color = isLose ? new Color(0, 1, 1, 1) : Color.white;
                    }
                }
            }
            // In this layout, the detail view's own widget also drops to 0.6 alpha when the mail
            // has expired.
            mUIWidget = transform.GetComponent<UIWidget>();
            if (mUIWidget != null)
            {
                mUIWidget.color = isLose ? new Color(1, 1, 1, 0.6f) : Color.white;
            }
        }
        else
        {
            //销毁没有物品的道具格子 
            mGood.gameObject.SetActive(false);
        }
        if (mReceiveBtnContent != null)
        {
            if (isLose)
            {
                //已经领取过了
                mReceiveBtnContent.text = MailLeftTime == 0 ? LTLocalization.Get(920040010) : LTLocalization.Get(920040011);
                GUIBridge.DeactiveBtn(mReceiveBtnContent.parent.gameObject, true, new Color(0.4f,0.4f,0.4f));
            }
            else
            {
                mReceiveBtnContent.text = LTLocalization.Get(920040008);
                GUIBridge.ActiveBtn(mReceiveBtnContent.parent.gameObject, true, Color.white);
                mReceiveBtnContent.applyGradient = true;
            }
        }

        if (HasHeropanel != null)
        {
            // The portrait panel is chosen by whether ResName contains "tx", and ResName is also
            // the texture loaded into HeroIcon. NoHeropanel must be assigned whenever HasHeropanel
            // is.
            bool isHero = !string.IsNullOrEmpty(mail.ResName) && mail.ResName.Contains("tx");
            HasHeropanel.SetActive(isHero);
            NoHeropanel.SetActive(!isHero);
            if (isHero)
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, mail.ResName, delegate(Texture tex)
                {
                    if (tex != null)
                    {
                        HeroIcon.mainTexture = tex;
                    }
                });
            }
        }
        SetProgress();
    }

    /// <summary>
    /// 关闭UI
    /// </summary>
    public void ClosedUI(float delay = 0f)
    {
        gameObject.SetActive(false);
        UIEventListener.Get(BackBtn).onClick = null;
        GameObject.Destroy(gameObject);
    }

    protected void Update()
    {
        // Refreshes once more than 0.1 s has built up, then resets to 0, so the countdown text
        // updates about ten times a second.
        if (cout > 0.1f)
        {
            UpdateTime();
            cout = 0;
        }
        else
        {
            cout += Time.deltaTime;
        }
    }

    /// <summary>
    /// 更新时间
    /// </summary>
    private void UpdateTime()
    {
        string str = string.Empty;
        // Re-checked on each refresh. A mail that runs out while open switches to text 920040009
        // and tints the receive button's texture, but the item tints set in OpenUI stay as they
        // were.
        if (MailLeftTime - GameClient.ServerTime > 0)
        {
            // Passes the expiry and current server time, and formats the remaining span as hours,
            // minutes and seconds.
            str = GUIBridge.ConvertToTimeString(MailLeftTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
            mLeftTime.text = LTLocalization.Get(920040007, new object[] { str });
            if (mGetTex != null)
                mGetTex.color = Color.white;
        }
        else
        {
            mLeftTime.text = LTLocalization.Get(920040009);
            if (mGetTex != null)
                mGetTex.color = new Color(0, 1, 1, 1);
        }
    }

    /// <summary>
    /// 调整文字位置
    /// </summary>
    private void AdjustLabelPlace()
    {
        Vector3 mLabelPos = Vector3.zero;
        float halfHight = 0;
        float offset = 0;
        UIPanel parentPanel = null;
        for (int i = 0; i < mDsc.Length; i++)
        {
            mLabelPos = mDsc[i].transform.localPosition;
            parentPanel = mDsc[i].transform.parent.GetComponent<UIPanel>();
            if (parentPanel != null)
            {
                halfHight = parentPanel.GetViewSize().y * 0.5f;
                // For a centre pivot, this puts the label's top at the top of the panel's view.
                // For a 300-high view and a 500-high label, offset = 250 - 150 = 100, so y becomes
                // -100. Labels without a UIPanel parent keep their position.
                offset = mDsc[i].height / 2 - halfHight;
                mLabelPos.y = -offset;
                mDsc[i].transform.localPosition = mLabelPos;
            }
        }
    }

    /// <summary>
    /// 设置进度条
    /// </summary>
    public void SetProgress()
    {
        // Unity's bool conversion skips sliders that are unassigned or destroyed; each assigned
        // slider is reset to empty on every open.
        if (hasHeroSlider)
        {
            hasHeroSlider.value = 0f;
        }

        if (noHeroSlider)
        {
            noHeroSlider.value = 0f;
        }
    }

    /// <summary>
    /// 位置调整
    /// </summary>
    private void Reposition(UIGrid grid, int count)
    {
        if (grid == null) { return; }

        float space = grid.cellWidth;
        // odd is true when count is even. Count 4 with cellWidth 100 gives startY = -(50 + 100) =
        // -150, so slots land at -150, -50, 50 and 150.
        bool odd = count % 2 == 0;

        float startY = 0;
        if (odd)
        {
            startY = -(space / 2 + (count / 2 - 1) * space);
        }
        else
        {
            // For odd counts, -(count - 1) / 2 uses integer division before multiplying. Count 3
            // gives -1 × 100 = -100, placing slots at -100, 0 and 100; startY serves as the x
            // coordinate.
            startY = -(count - 1) / 2 * space;
        }

        int index = 0;
        Vector3 pos = new Vector3(startY, 0, 0);
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            // Inactive children are skipped, so hidden slots take no position. Active children
            // beyond count are only logged and keep their place.
            if (grid.transform.GetChild(i).gameObject.activeSelf)
            {
                if (index < count)
                {
                    grid.transform.GetChild(i).localPosition = pos;
                    pos.x += space;
                    index++;
                }
                else
                {
                    LogListener.LogError("排序越界 index = " + index + " count = " + count);
                }
            }
        }
    }

}
