/*
 * A full-screen hero detail view showing the hero's title, name, description, background text,
 * portrait and profession icon, with scrolling bullet comments and a comment list that has its own
 * input panel. OpenUI binds every button handler, fills in the hero and then opens the base view;
 * ClosedUI hides the view and unbinds the quit button. Update drives a batch of ten bullet
 * comments every ten seconds, the remaining-character counter while the input panel is shown, and
 * the cooldown after posting, refreshed every half second. Comment and bullet texts are fixed
 * strings built in code.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class UI_HeroDetail_FullScreenView : BaseUIView
{
    public GameObject AnimPart;
    public GameObject QuitBtn;
    public GameObject InEvaluateBtn;
    public GameObject DanMuBtn;
    public GameObject InInputBtn;
    public GameObject InputWaitBtn;
    public GameObject BackFullScreenBtn;
    public GameObject InputYesBtn;
    public GameObject BackEvaluateBtn;
    public GameObject HeroPanel;
    public GameObject EvaluatePanel;
    public GameObject AllEvaluate;
    public GameObject InputPanel;
    public UILabel HeroName;
    public UILabel HeroTalk;
    public UILabel HeroDsc;
    public UISprite HeroTypeIcon;
    public UITexture HeroIcon;
    public GameObject HeroParent;

    /// <summary>
    /// InitHeroFullScreen destroys this cached model only when its name differs from the new hero's
    /// ResName.
    /// </summary>
    private GameObject mDevelopingHero;
    public TSprite mDevelopingHeroSprite;
    [HideInInspector]
    public Hero CurrentHero;

    public GameObject DanmuTemple;
    public GameObject DanmuParent;
    public TweenPosition DanMuBtnTween;

    public GameObject EvaluateTemple;
    public UILabel Leftwords;
    public UISlider Slider;
    public UIInput InputScript;

    /// <summary>
    /// Cooldown state: iscd is set after a post, and mCDtime holds the end time in
    /// GameClient.ServerTime units.
    /// </summary>
    bool iscd = false;
    long mCDtime;

    public Transform Blur;

    int mCharacterLimit = 50;//输入字数限制


    /// <summary>
    /// count starts at 10 so the first Update spawns bullet comments at once; timer starts at 1 so
    /// the first cooldown check runs without waiting.
    /// </summary>
    float count = 10;
    float timer = 1;

    public void OpenUI(Hero hero, UIEventListener.VoidDelegate backBtnDelegate)
    {
        UIEventListener.Get(QuitBtn).onClick = backBtnDelegate;

        UIEventListener.Get(BackEvaluateBtn).onClick = OnClickBackEvaluateBtn;
        UIEventListener.Get(BackFullScreenBtn).onClick = OnClickBackFullScreenBtn;
        UIEventListener.Get(DanMuBtn).onClick = OnClickDanMuBtn;
        UIEventListener.Get(InEvaluateBtn).onClick = OnClickInEvaluateBtn;
        // InInputBtn posts the text just like InputYesBtn, while a click on its parent opens the
        // input panel.
        UIEventListener.Get(InInputBtn).onClick = OnClickInputYesBtn;
        UIEventListener.Get(InputWaitBtn).onClick = OnClickInputWaitBtn;
        UIEventListener.Get(InputYesBtn).onClick = OnClickInputYesBtn;
        UIEventListener.Get(InInputBtn.transform.parent.gameObject).onClick = OnClickInInputBtn;
        InputScript.characterLimit = mCharacterLimit;

        // The first child of InInputBtn's parent is the hint label, set to localized text in grey.
        UILabel ContentLabel=InInputBtn.transform.parent.GetChild(0).GetComponent<UILabel>();
        ContentLabel.text = LTLocalization.Get(920520008);
        ContentLabel.color = Color.grey;

        CurrentHero = hero;
        InitHeroFullScreen(hero);

        this.OpenUI();
    }

    public override void ClosedUI(float delay = 0)
    {
        gameObject.SetActive(false);
        base.ClosedUI(1);
        CurrentHero = null;
        UIEventListener.Get(QuitBtn).onClick = null;
    }

    public void InitHeroFullScreen(Hero hero)
    {
        HeroName.text = hero.DispTitle + " " + hero.Name;
        HeroTalk.text = hero.Describe;
        HeroDsc.text = hero.BackgroundInfo;

        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon,(tex) =>
        {
            if (tex != null)
            {
                HeroIcon.mainTexture = tex;
            }
        });
        SetHeroProfessionInfo(hero.Type, HeroTypeIcon);

        // The same hero keeps its cached model; a different ResName clears both the model and its
        // sprite reference.
        if (mDevelopingHero != null && mDevelopingHero.name != hero.ResName)
        {
            if (mDevelopingHero != null)
                GameObject.Destroy(mDevelopingHero);
            mDevelopingHero = null;
            mDevelopingHeroSprite = null;
        }
    }
    void SetHeroProfessionInfo(Hero.Profession heroProfession, UISprite professionIcon)
    {
        string iconName = string.Empty;
        // Any profession not listed leaves the sprite name empty.
        switch (heroProfession)
        {
            case Hero.Profession.Shooter:
                iconName = "shuchu0";
                break;
            case Hero.Profession.Magic:
                iconName = "mogong0";
                break;
            case Hero.Profession.Tank:
                iconName = "fangyu0";
                break;
            case Hero.Profession.Swordman:
                iconName = "fangyu1";
                break;
            case Hero.Profession.Assassin:
                iconName = "fuzhu0";
                break;
            case Hero.Profession.Striker:
                iconName = "fuzhu1";
                break;
            default:
                break;
        }
        professionIcon.spriteName = iconName;
    }
    /// <summary>
    /// 右侧弹幕播放
    /// </summary>
    /// <returns></returns>
    IEnumerator InitDanmu(string[] talks)
    {
        // Spawns one bullet comment per second, and each destroys itself 11 seconds after
        // spawning, so a batch of ten is gone 20 seconds after it starts.
        for (int i = 0; i < talks.Length; i++)
        {
            UILabel l=CreatDanmu();
            l.text = talks[i];
            l.MakePixelPerfect();
            Destroy(l.gameObject,11);
            yield return new WaitForSeconds(1);
        }
    }
    /// <summary>
    /// 创建弹幕
    /// </summary>
    /// <returns></returns>
    UILabel CreatDanmu()
    {
        GameObject danmu = (GameObject)GameObject.Instantiate(DanmuTemple);
        danmu.transform.SetParent(DanmuTemple.transform.parent);
        danmu.transform.localScale = Vector3.one;
        // An integer offset from 0 to 314 shifts both tween ends down by the same amount, so each
        // bullet comment runs in a random lane.
        int r = UnityEngine.Random.Range(0, 315);
        danmu.transform.GetComponent<TweenPosition>().from += Vector3.down * r;
        danmu.transform.GetComponent<TweenPosition>().to += Vector3.down * r;
        danmu.SetActive(true);
        return danmu.GetComponent<UILabel>();
    }
    /// <summary>
    /// 创建评论
    /// </summary>
    /// <param name="name"></param>
    /// <param name="talks"></param>
    /// <param name="num"></param>
    void InitAllEvaluate(string[] name, string[] talks, string[] num)
    {
        UI_Evaluate_Element nameElement;
        // talks and num must be at least as long as name, or indexing throws.
        for (int i = 0; i < name.Length; i++)
        {
            nameElement = CreatEvaluate();
            nameElement.SetValue(name[i], talks[i], num[i], false);
            UIEventListener.Get(nameElement.ClickSprite.gameObject).onClick = OnClickZan;
        }
    }
    /// <summary>
    /// 创建评论模板
    /// </summary>
    /// <returns></returns>
    UI_Evaluate_Element CreatEvaluate()
    {
        UIGrid grid = EvaluateTemple.transform.parent.GetComponent<UIGrid>();
        GameObject evaluate = (GameObject)GameObject.Instantiate(EvaluateTemple);
        evaluate.transform.SetParent(EvaluateTemple.transform.parent);
        evaluate.transform.localScale = Vector3.one;
        evaluate.transform.localPosition = Vector3.zero;
        evaluate.SetActive(true);
        // The grid is repositioned after every add and the slider reset to 0.
        grid.Reposition();
        Slider.value = 0;
        return evaluate.GetComponent<UI_Evaluate_Element>();
    }
    /// <summary>
    /// 点击评论按钮后显示评论
    /// </summary>
    /// <param name="btn"></param>
    void OnClickInEvaluateBtn(GameObject btn)
    {
        // Each click appends five more fixed entries; earlier ones stay in the grid.
        string[] a = new string[5] { "名字要七个字1", "名字要七个字2", "名字要七个字3", "名字要七个字4", "名字要七个字5" };
        string[] b = new string[5] { "内容名字要七个字1", "内容名字要七个字2", "内容名字要七个字3", "内容名字要七个字4", "内容名字要七个字5" };
        string[] c = new string[5] { "1", "2", "3", "4", "5" };
        InitAllEvaluate(a, b, c);
        EvaluatePanel.SetActive(true);
        // Overrides the 0 that CreatEvaluate last set.
        Slider.value = 1;
    }
    /// <summary>
    /// 关闭评论列表的界面
    /// </summary>
    /// <param name="btn"></param>
    void OnClickBackFullScreenBtn(GameObject btn)
    {
        EvaluatePanel.SetActive(false);
    }
    void OnClickBackEvaluateBtn(GameObject btn)
    {
        AllEvaluate.SetActive(true);
        InputPanel.SetActive(false);
        EvaluateTemple.transform.parent.GetComponent<UIGrid>().Reposition();
        // Invoke finds InvokeSlider by its name, so renaming that method silently stops the
        // delayed slider reset.
        Invoke("InvokeSlider",0.5f);
    }
    void InvokeSlider()
    {
        Slider.value = 0;
    }
    /// <summary>
    /// 进入输入评论的面板
    /// </summary>
    /// <param name="btn"></param>
    void OnClickInInputBtn(GameObject btn)
    {
        AllEvaluate.SetActive(false);
        InputPanel.SetActive(true);
        InputScript.value = string.Empty;
        // On iPhone the touch keyboard is also opened explicitly.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TouchScreenKeyboard.Open(string.Empty);
        }
    }
    /// <summary>
    /// 输入确定在cd中
    /// </summary>
    /// <param name="btn"></param>
    void OnClickInputWaitBtn(GameObject btn)
    {
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920520010), null, false);
    }
    /// <summary>
    /// 弹幕按钮的功能
    /// </summary>
    /// <param name="btn"></param>
    void OnClickDanMuBtn(GameObject btn)
    {
        // Flips the visibility of the bullet comments and plays the button tween the matching way.
        if (DanmuParent.activeSelf)
        {
            DanmuParent.SetActive(false);
        }
        else
            DanmuParent.SetActive(true);
        DanMuBtnTween.Toggle();
    }
    /// <summary>
    /// 点赞的回调
    /// </summary>
    /// <param name="btn"></param>
    void OnClickZan(GameObject btn)
    {
        // The clicked sprite's parent must carry the UI_Evaluate_Element.
        UI_Evaluate_Element e = btn.transform.parent.GetComponent<UI_Evaluate_Element>();
        e.OnClickSprite();

    }
    /// <summary>
    /// 输入你的评论
    /// </summary>
    /// <param name="btn"></param>
    void OnClickInputYesBtn(GameObject btn)
    {
        // Non-empty text adds an entry under the player's name with count "0", returns to the list
        // and starts the cooldown at ServerTime + 24 * 3600 * 1000; empty text only logs an error.
        if (InputScript.value != string.Empty)
        {
            UI_Evaluate_Element e = CreatEvaluate();
            e.SetValue(PlayerPrefsBridge.Instance.PlayerName, InputScript.value, "0", false);
            UIEventListener.Get(e.ClickSprite.gameObject).onClick = OnClickZan;
            OnClickBackEvaluateBtn(null);
            iscd = true;
            mCDtime = GameClient.ServerTime + 24 * 3600 * 1000;
            return;
        }
        LogListener.LogError("朋友，什么都没输入啊");
    }
    protected override void Update()
    {
        // A batch takes 9 seconds to spawn and a new one starts every 10, so batches do not
        // overlap.
        if (count >= 10)
        {
            string[] n = new string[10];
            for (int i = 0; i < 10; i++)
            {
                n[i] = "弹幕" + i;
            }
            StartCoroutine(InitDanmu(n));
            count = 0;
        }
        else
        {
            count+=Time.deltaTime;
        }
        //输入框后面的字的个数
        if (InputPanel.activeSelf)
        {
            // The remaining count is the limit minus the typed length, e.g. 50 - 12 = 38.
            Leftwords.text = LTLocalization.Get(920520007, mCharacterLimit - InputScript.value.Length);
        }

        //输入评论cd
        if (iscd)
        {
            // Throttles the cooldown refresh to about every half second; timer is reset at the end
            // of the block.
            if (timer < 0.5f) 
            {
                timer += Time.deltaTime;
                return;
            }

            if (mCDtime - GameClient.ServerTime > 0)
            {
                TimeSpan t = TUtils.DiffTime(mCDtime, GameClient.ServerTime);
                // A TimeSpan under a day prints as hh:mm:ss.fffffff, so splitting on '.' drops the
                // fractional seconds.
                string s=t+string.Empty;
                InputWaitBtn.transform.Find("time").GetComponent<UILabel>().text = LTLocalization.Get(920520009, s.Split('.')[0]);
                InputWaitBtn.SetActive(true);
                InInputBtn.SetActive(false);
            }
            else
            {
                // Once the cooldown is over, the wait button is swapped back for the input button.
                iscd = false;
                InputWaitBtn.SetActive(false);
                InInputBtn.SetActive(true);
            }
            timer = 0;
        }
    }
}
