/*
 * Shows the result screen for one recruited hero. OpenUI fills the name tag, fight point, quality
 * stars, skill-card labels and stickers, then shows the hero model, taken from a preloaded list or
 * loaded fresh, and plays its win animation. It then starts a short coroutine that hands the quit
 * button to the caller's delegate. Once the win animation ends, Update drives one of two branches:
 * a newly owned hero from a ten-chest draw runs off screen, and an already owned hero gets
 * ConvertToIdle, which plays effects and spawns a copy on the lobby scene pedestal. isChangeHero
 * turns true when either branch finishes, and CloseUI/HideUI stop coroutines and hide or destroy
 * what was shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_RecruitHero_Logic : BaseUIView
{
    /// <summary>
    /// Fetched in OpenUI, and lazily by modleParent when that is read before OpenUI has run.
    /// </summary>
    private UI_RecruitHero_View mView;
    /// <summary>
    /// Caller's quit callback. It is put on QuitBtn only after an intro coroutine's delay, and it
    /// is called with null when the model cannot be shown.
    /// </summary>
    private UIEventListener.VoidDelegate mQuitDelegate;

    /// <summary>
    /// Pedestal transform in the lobby scene that ConvertToIdle uses as parent; it stays null when
    /// the Lobby_Scence object is not found.
    /// </summary>
    private Transform mIdleParent = null;

    /// <summary>
    /// Hero model shown in the UI; HideUI only deactivates it, while CloseUI destroys the preloaded
    /// list it may come from.
    /// </summary>
    private GameObject mHeroModel = null;
    /// <summary>
    /// Copy spawned on the pedestal by ConvertToIdle; HideUI destroys it.
    /// </summary>
    private GameObject mDevelopingHero = null;
    /// <summary>
    /// Each effect is created only while its field is null and is reused afterwards; HideUI
    /// destroys idleEffect but only deactivates the other two.
    /// </summary>
    private GameObject idleEffect, effect, heroEffect;
    private TSprite heroSprite = null;
    /// <summary>
    /// Gates the per-frame work in Update; set by OpenUI once a TSprite is found, cleared when the
    /// run or idle conversion ends and by HideUI.
    /// </summary>
    private bool runStart = false;

    private bool isTenHero = false;

    /// <summary>
    /// True until ConvertToIdle has started; Update reads it only for heroes the player already
    /// owned.
    /// </summary>
    private bool isToIdle = false;
    private bool isDontFlyIdle = false;
    private Hero showHero = null;

    /// <summary>
    /// Becomes true when the run-off or the idle conversion completes; OpenUI and HideUI reset it.
    /// </summary>
    private bool isRunOver = false;
    public  bool isChangeHero 
    { 
        get
        {
            return isRunOver;
        }
    }
    private bool isNewHero = false;
    public bool IsStopHeroBotting = false;
    /// <summary>
    /// Idle panel opened once by GarageKit and reused on later opens.
    /// </summary>
    private UI_HeroIdle_Logic mHeroIdleObj;
    public Transform modleParent
    {
        get
        {
            if (mView == null)
            {
                mView = this.gameObject.GetComponent<UI_RecruitHero_View>();
            }
            return mView.HeroModelParent.transform;
        }
    }

    public void OpenUI(Hero newHero, bool isPlayerHaveHero, UIEventListener.VoidDelegate quitDelegate,
        UIEventListener.VoidDelegate clearingUI = null, bool isTenChests = false, int pos = 0)
    {
        // Base open runs before any view setup.
        this.OpenUI();

        mView = this.gameObject.GetComponent<UI_RecruitHero_View>();
        mQuitDelegate = quitDelegate;

        // Without hero data a tip is shown and the UI closes after one second; the quit delegate
        // is stored but not called on this path.
        if (newHero == null) // 用于处理数据丢失
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920760012));
            ClosedUI(1.0f);
            return;
        }

        // The pedestal lookup is optional; a missing scene root just leaves mIdleParent as it was.
        GameObject senceRoot = GameObject.Find("Lobby_Scence") as GameObject;
        if (senceRoot != null)
            mIdleParent = senceRoot.transform.Find("Recruit_Scene/Main_Environment/Table_2/Dizuo_dandu");

        this.showHero = newHero;

        // HideUI deactivates this same parent, so it is re-enabled on every open.
        mView.HeroInfoParent.transform.parent.gameObject.SetActive(true);

        // The name tag and fight point elements are created on the first open only and refreshed
        // on later opens.
        if (mView.HeroNameTagElement == null)
        {
            UI_HeroNameTag_Element element = GUIBridge.Instance.CreateHeroNameTagElement(mView.HeroNameTagContainer.transform);
            element.heroDescriptionLabel.gameObject.SetActive(false);
            mView.HeroNameTagElement = element;
        }

        mView.HeroNameTagElement.SetNameTag(this.showHero);

        if (mView.HeroFightPointElement == null)
        {
            UI_HeroFightPoint_Element element = GUIBridge.Instance.CreateHeroFightPointElement(mView.HeroFightPointContainer.transform);
            mView.HeroFightPointElement = element;
        }

        mView.HeroFightPointElement.SetFightPoint(this.showHero.FightingPoint);

        this.SetHeroQuality((int)this.showHero.SpriteQuality);

        // A preloaded model at index pos is preferred; null here (no list, empty list or pos out
        // of range) falls back to loading the hero under HeroModelParent.
        mHeroModel = CreatHeroModle(pos);

        if (mHeroModel == null)
        {
            mHeroModel = GameUtils.LoadHero(newHero, mView.HeroModelParent.transform, new Vector3(0, -2f, -1), 11);
        }

        if (mHeroModel != null)
        {
            // The TSprite drives every animation; if it or the model is missing, the quit delegate
            // is called with null and the method returns before any intro coroutine starts, so
            // QuitBtn is never wired.
            heroSprite = mHeroModel.GetComponentInChildren<TSprite>();
            if (heroSprite != null)
            {
                // Ten-chest draws show the LotteryEnd button bound to clearingUI and hide the
                // click tip; single draws hide LotteryEnd, show the tip and play win followed by
                // idle1.
                if (isTenChests)
                {
                    mView.LotteryEnd.SetActive(true);
                    if (mView.ClickTips != null)
                    {
                        mView.ClickTips.gameObject.SetActive(false);
                    }
                    UIEventListener.Get(mView.LotteryEnd).onClick = clearingUI;
                    heroSprite.AnimationPlay(Hero.AnimationName.WIN, true);
                }
                else
                {
                    mView.LotteryEnd.SetActive(false);
                    if (mView.ClickTips != null)
                    {
                        mView.ClickTips.gameObject.SetActive(true);
                    }
                    heroSprite.AnimationPlay(Hero.AnimationName.WIN, Hero.AnimationName.IDLE1, true);
                }

                // These flags arm Update, which waits until the win state is no longer current
                // before acting.
                runStart = true;
                isTenHero = isTenChests;

                isToIdle = true;
                isRunOver = false;
            }
            else
            {
                mQuitDelegate(null);
                LogListener.LogError(" 找不到勇士脚本:" + newHero.ResName);
                return;
            }
        }
        else
        {
            mQuitDelegate(null);
            LogListener.LogError(" 勇士模型资源有问题:" + newHero.ResName);
            return;
        }

        isNewHero = !isPlayerHaveHero;

        // A new hero gets the one-second success intro; an owned one gets the idle panel with a
        // half-second delay.
        if (!isPlayerHaveHero)
        {
            StartCoroutine(RecruitHeroAnim());
        }
        else
        {
            StartCoroutine(GarageKit());
        }

        // Placed at (640, -101) before it is shown.
        mView.SkillCardInfoContainer.transform.localPosition = new Vector3(640, -101);
        mView.SkillCardInfoContainer.SetActive(true);
        SetSkillCardInfo(newHero);

        SetHeroStickers(newHero);

        // Top bar effects stay off while this screen is open; CloseUI turns them back on.
        GUIBridge.Instance.TopController.MyVeiw.SetEffectState(false);
    }

    /// <summary>
    /// 设置神威卡介绍
    /// </summary>
    /// <param name="newHero"></param>
    private void SetSkillCardInfo(Hero newHero)
    {
        // Only the two senior rarities show the three skill-card widgets, each with its own texts
        // and title sprite; every other rarity hides all three.
        if (newHero.HeroRarity == WelbeDex.Classes.DataDesc.Serialize.Hero.Rarity.Senior_Epic)
        {
            mView.BishaRankLabel.gameObject.SetActive(true);
            mView.BishaRankSprite.gameObject.SetActive(true);
            mView.BishaLabel.gameObject.SetActive(true);
            mView.BishaLabel.text = LTLocalization.Get(920070033);
            mView.BishaRankLabel.text = LTLocalization.Get(920070037);
            mView.BishaRankSprite.spriteName = "biaoti14";
        }
        else if (newHero.HeroRarity == WelbeDex.Classes.DataDesc.Serialize.Hero.Rarity.Senior_Legend_Epic)
        {
            mView.BishaRankLabel.gameObject.SetActive(true);
            mView.BishaRankSprite.gameObject.SetActive(true);
            mView.BishaLabel.gameObject.SetActive(true);
            mView.BishaLabel.text = LTLocalization.Get(920070034);
            mView.BishaRankLabel.text = LTLocalization.Get(920070035);
            mView.BishaRankSprite.spriteName = "biaoti13";
        }
        else
        {
            mView.BishaRankLabel.gameObject.SetActive(false);
            mView.BishaRankSprite.gameObject.SetActive(false);
            mView.BishaLabel.gameObject.SetActive(false);
        }
    }

    public void SetBackgroundTransparent(bool transparent)
    {
        // Acts only when true; passing false leaves the sprite colour as it already is.
        if (transparent)
        {
            UISprite sprite = mView.QuitBtn.GetComponent<UISprite>();
            sprite.color = new Color(1, 1, 1, 0.01f);
        }
    }

    public void CloseUI(float delayTime = 0)
    {
        // The delegate and the click handler are cleared first, so a tap during the delayed close
        // does nothing.
        mQuitDelegate = null;
        UIEventListener.Get(mView.QuitBtn).onClick = null;

        // Every preloaded model is destroyed, including the one shown as mHeroModel; the list is
        // emptied but kept, so a later OpenUI without SetHeroModles falls back to loading.
        if (heroModleList != null)
        {
            for (int i = 0; i < heroModleList.Count; i++)
            {

                Destroy(heroModleList[i]);
            }
            heroModleList.Clear();
        }

        this.HideUI();
        gameObject.SetActive(false);
        GUIBridge.Instance.TopController.MyVeiw.SetEffectState(true);
        base.ClosedUI(delayTime);
    }

    public void HideUI()
    {
        mView.HeroInfoParent.transform.parent.gameObject.SetActive(false);

        isRunOver = false;
        runStart = false;

        // Stops the intro, idle-conversion and stamp coroutines wherever they are in their waits.
        this.StopAllCoroutines();

        mView.RecruitSuccessTips.SetActive(false);
        mView.GarageKitTips.SetActive(false);
        mView.IntoFragmentTips.SetActive(false);
        mView.QualityUpTips.SetActive(false);

        if (mDevelopingHero != null)
        {
            Destroy(mDevelopingHero);
        }
        if (mHeroModel != null)
        {
            mHeroModel.SetActive(false);
        }
        if (idleEffect != null)
        {
            Destroy(idleEffect);
        }

        if (effect != null)
        {
            effect.SetActive(false);
        }

        if (heroEffect != null)
        {
            heroEffect.SetActive(false);
        }
        // A null sprite makes Update skip all work until the next OpenUI.
        heroSprite = null;

    }
    List<GameObject> heroModleList;
    /// <summary>
    /// Must be called before OpenUI for the preloaded-model path; the list is held by reference and
    /// CloseUI destroys its contents.
    /// </summary>
    public void SetHeroModles(List<GameObject> heroList)
    {
        heroModleList = heroList;
    }

    private GameObject CreatHeroModle(int pos)
    {

        if (heroModleList == null || heroModleList.Count == 0)
        {
            return null;
        }
        Transform parent = mView.HeroModelParent.transform;
        GameObject heroModle = null;
        // Picks the entry whose index equals pos and turns it to face the camera (180° around y).
        for (int i = 0; i < heroModleList.Count; i++)
        {
            if (i == pos)
            {
                heroModle = heroModleList[i];
                heroModle.transform.localEulerAngles = new Vector3(0, 180, 0);
                heroModle.SetActive(true);
                break;
            }
        }

        // Camera and light setup runs only when HeroModelParent has no camera yet; it still runs
        // when pos matched no model, and the method then returns null.
        Camera camera = parent.GetComponentInChildren<Camera>();
        if (camera == null)
        {
            // Scaling the parent by the inverse of the UI root scale lets its children use
            // world-sized units under the UI hierarchy.
            parent.transform.localScale = new Vector3(1 / GUIBridge.UI_Root.localScale.x, 1 / GUIBridge.UI_Root.localScale.y, 1 / GUIBridge.UI_Root.localScale.z);

            if (camera == null)
            {
                GameObject cameraOBJ = new GameObject();
                cameraOBJ.name = "heroCamera";
                cameraOBJ.transform.SetParent(parent);
                cameraOBJ.transform.localPosition = new Vector3(0, 1, -7f);
                cameraOBJ.transform.localEulerAngles = new Vector3(12.5f, 0, 0);
                camera = cameraOBJ.AddComponent<Camera>();
                // The camera renders only layer 8, clears nothing so the model draws over the UI,
                // and uses depth 1.
                camera.cullingMask = 1 << 8;
                camera.clearFlags = CameraClearFlags.Nothing;
                camera.depth = 1;
            }

            GameObject lightGameObject = null;
            // An existing UI_LightGroup is reused; otherwise any other child light is destroyed
            // before the shared day light is loaded and placed at (0, -2, -1).
            if (parent.Find("UI_LightGroup"))
            {
                lightGameObject = parent.Find("UI_LightGroup").gameObject;
            }
            else
            {
                UnityEngine.Light light = parent.GetComponentInChildren<Light>();
                if (light != null)
                    UnityEngine.Object.Destroy(light.gameObject);

                lightGameObject = GUIBridge.Instance.SharedAssetsLoadUI("UI/UI_Day_light");
                if (lightGameObject != null)
                {
                    lightGameObject.name = "UI_LightGroup";
                    lightGameObject.transform.SetParent(parent);
                    lightGameObject.transform.localScale = Vector3.one;
                    lightGameObject.transform.localPosition = new Vector3(0, -2, -1);
                }
            }
        }
        return heroModle;
    }

    private float speedMove = 4;
    private float speedRot = 8;
    void Update()
    {
        if (runStart && heroSprite != null)
        {
            // The Animator is looked up every frame; nothing happens while the win state plays.
            Animator animator = heroSprite.gameObject.GetComponent<Animator>();
            if (animator != null)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("win"))
                {
                    // A new hero that is not from a ten-chest draw has no branch here, so runStart
                    // stays true and isRunOver stays false.
                    if (isNewHero)
                    {
                        if (isTenHero)
                        {
                            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("run"))
                            {
                                heroSprite.AnimationPlay(Hero.AnimationName.RUN, true);
                            }

                            Transform tempTransform = mHeroModel.transform;

                            // The target is recomputed each frame from the model's current x, so
                            // it shifts as the model moves; at x = 0 the end point is (8, y, 0),
                            // at x = 1 it is (7, y, 0).
                            float targetPos = tempTransform.position.x - 8f;

                            Vector3 end = new Vector3(-targetPos, tempTransform.position.y, 0);
                            mHeroModel.transform.rotation = Quaternion.Slerp(mHeroModel.transform.rotation,
                                Quaternion.LookRotation(end - tempTransform.position), speedRot * Time.deltaTime);

                            // The model moves along its own forward at speedMove units per second
                            // while the slerp turns it toward the end point at a rate of speedRot
                            // per second.
                            tempTransform.position += tempTransform.forward * speedMove * Time.deltaTime;

                            // The run ends once the model is within 0.5 units of the end point
                            // (whose z is 0) and |x| exceeds targetPos.
                            if (Mathf.Abs(mHeroModel.transform.position.x) > targetPos &&
                                Vector3.Distance(tempTransform.position, end) <= 0.5f)
                            {
                                runStart = false;
                                isRunOver = true;
                            }
                        }
                    }
                    else if (isToIdle)
                    {
                        // SetIdleDontFly sets this flag; the branch then stops every coroutine on
                        // this component, including a still-waiting intro or stamp, and skips the
                        // conversion.
                        if (isDontFlyIdle)
                        {
                            this.StopAllCoroutines();
                            isToIdle = false;
                            isDontFlyIdle = false;
                        }
                        else
                        {
                            // Started at most once, because ConvertToIdle clears isToIdle before
                            // its first yield.
                            StartCoroutine(ConvertToIdle());
                        }
                    }
                }
            }
        }
    }

    private void SetHeroQuality(int quality)
    {
        // Row q holds the positions for quality q, which shows q + 1 stars; rows exist for
        // qualities 0 through 4.
        Vector3[][] postions = new Vector3[][]{
			new Vector3[]{new Vector3(0, 22.58f, 0)},
			new Vector3[]{new Vector3(-40, 17.2f, 0), new Vector3(40, 17.2f, 0)},
			new Vector3[]{new Vector3(0, 22.58f, 0), new Vector3(-67, 14.56f, 0), new Vector3(67, 14.56f, 0)},
			new Vector3[]{new Vector3(-40, 17.2f, 0), new Vector3(40, 17.2f, 0), new Vector3(105, 4.27f, 0), new Vector3(-105, 4.27f, 0)},
			new Vector3[]{new Vector3(0, 22.58f, 0), new Vector3(-67, 14.56f, 0), new Vector3(67, 14.56f, 0), new Vector3(-118.6f, -1f, 0), new Vector3(118.6f, -1f, 0)}
		};

        int bigStarWidth = 62;
        int midStarWidth = 52;
        int smallStarWidth = 44;
        int[][] widthTabel = new int[][]{
            new int[]{bigStarWidth},
            new int[]{bigStarWidth, bigStarWidth},
            new int[]{bigStarWidth, midStarWidth, midStarWidth},
            new int[]{bigStarWidth, bigStarWidth, midStarWidth, midStarWidth},
            new int[]{bigStarWidth, midStarWidth, midStarWidth, smallStarWidth, smallStarWidth}
        };

        int offset = quality;

        for (int i = 0; i < mView.QualityStar.Length; ++i)
        {
            // Stars above the quality are hidden. Quality 2 shows stars 0, 1 and 2 at (0, 22.58),
            // (-67, 14.56) and (67, 14.56), with widths 62, 52 and 52, stamped after 0.3, 0.6 and
            // 0.9 s.
            if (i > offset)
            {
                mView.QualityStar[i].gameObject.SetActive(false);
            }
            else
            {
                mView.QualityStar[i].gameObject.SetActive(true);
                mView.QualityStar[i].transform.localPosition = postions[offset][i];
                mView.QualityStar[i].width = widthTabel[offset][i];
                StartCoroutine(StampEffect(mView.QualityStar[i], Vector3.one * 3, 0.3f * (i + 1), 0.2f));
            }
        }
    }

    public IEnumerator StampEffect(UISprite target, Vector3 startSize, float delay, float animTime)
    {
        // The star starts invisible; PreStamp makes it visible only when its tween actually begins
        // after the delay.
        target.transform.localScale = Vector3.one;
        target.alpha = 0;

        Hashtable stampParam = new Hashtable();
        stampParam.Add("scale", startSize);
        stampParam.Add("time", animTime);
        stampParam.Add("delay", delay);
        // ScaleFrom shrinks the star from startSize down to its current scale of one, using
        // easeInBack.
        stampParam.Add("easetype", iTween.EaseType.easeInBack);
        // iTween sends PreStamp to this GameObject with the star as its parameter at tween start.
        stampParam.Add("onstart", "PreStamp");
        stampParam.Add("onstarttarget", gameObject);
        stampParam.Add("onstartparams", target);
        iTween.ScaleFrom(target.gameObject, stampParam);

        // The seal particle appears once the stamp tween has ended, parented to the star at its
        // centre.
        yield return new WaitForSeconds(delay + animTime);

        GameObject stampEffect = GUIBridge.Instance.CreatEffect("Fx_ui_sealparticle");
        if (stampEffect != null)
        {

            stampEffect.SetActive(false);
            stampEffect.transform.parent = target.transform;

            stampEffect.transform.localScale = Vector3.one;
            stampEffect.transform.localPosition = Vector3.zero;


            stampEffect.SetActive(true);
        }
    }

    private void PreStamp(UISprite target)
    {
        target.alpha = 1f;
    }

    // 招募勇士动画
    private IEnumerator RecruitHeroAnim()
    {
        mView.RecruitSuccessTips.SetActive(true);
        yield return new WaitForSeconds(1);
        // QuitBtn accepts taps only after one second, so the success tip cannot be skipped at
        // once.
        UIEventListener.Get(mView.QuitBtn).onClick = mQuitDelegate;
    }

    // 御料坊动画
    private IEnumerator GarageKit()
    {
        mView.GarageKitTips.SetActive(true);
        if (mHeroIdleObj == null)
        {
            // Opened synchronously under GarageKitPanel; the logic component is added when the
            // loaded object lacks it.
            GameObject idle = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroIdle, mView.GarageKitPanel.transform);
            mHeroIdleObj = idle.GetComponent<UI_HeroIdle_Logic>();
            if (mHeroIdleObj == null)
                mHeroIdleObj = idle.AddComponent<UI_HeroIdle_Logic>();
        }
        mHeroIdleObj.SetValue(showHero, null);
        mHeroIdleObj.SetShowName(false);
        yield return new WaitForSeconds(0.5f);
        // Quit is wired after half a second.
        UIEventListener.Get(mView.QuitBtn).onClick = mQuitDelegate;
    }

    // 转换成Idle状态
    private IEnumerator ConvertToIdle()
    {
        // Cleared before the first yield so Update's per-frame check starts this coroutine only
        // once.
        isToIdle = false;

        if (heroEffect == null)
        {
            heroEffect = GUIBridge.Instance.CreatEffect("fx_ui_recruit_turn01");
        }
        if (heroEffect != null)
        {
            heroEffect.SetActive(false);
            heroEffect.transform.parent = mView.HeroModelParent.transform;

            heroEffect.transform.localScale = Vector3.one;
            // The turn effect sits at the model's base, the same (0, -2, -1) offset used when the
            // model is loaded.
            heroEffect.transform.localPosition = new Vector3(0, -2, -1);


            heroEffect.SetActive(true);
        }

        yield return new WaitForSeconds(0.1f);

        // After 0.1 s the UI model is hidden and the trail effect plays 85 units below the hero
        // info.
        mHeroModel.SetActive(false);
        if (effect == null)
        {
            effect = GUIBridge.Instance.CreatEffect("fx_ui_hero_trail");
        }
        if (effect != null)
        {
            effect.SetActive(false);
            effect.transform.SetParent(mView.HeroInfoParent.transform.parent);

            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = Vector3.down * 85f;


            effect.SetActive(true);
        }

        yield return new WaitForSeconds(0.8f);

        if (idleEffect == null)
        {
            idleEffect = GUIBridge.Instance.CreatEffect("fx_ui_recruit_turn02");
        }
        if (idleEffect != null)
        {
            idleEffect.SetActive(false);
            // After 0.8 s the second turn effect is parented to the pedestal at 0.6 up, turned
            // 174° around y.
            idleEffect.transform.parent = mIdleParent;

            idleEffect.transform.localScale = Vector3.one;
            idleEffect.transform.localPosition = Vector3.up * 0.6f;
            idleEffect.transform.localRotation = Quaternion.Euler(new Vector3(0, 174, 0));


            idleEffect.SetActive(true);
        }

        yield return new WaitForSeconds(0.08f);

        // The pedestal hero is spawned 0.08 s later facing 180°, and its Animator is disabled 0.1
        // s after that, freezing its pose.
        mDevelopingHero = AssetsBridge.Instance.ImmediateSpawn<GameObject>(showHero.ResName, mIdleParent);
        mDevelopingHero.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));


        yield return new WaitForSeconds(0.1f);

        mDevelopingHero.GetComponentInChildren<Animator>().enabled = false;

        yield return new WaitForSeconds(1);

        // Completes about 2.1 s after the start (0.1 + 0.8 + 0.08 + 0.1 + 1).
        isRunOver = true;
        runStart = false;
    }

    // 转换成勇士碎片
    private IEnumerator IntoFragmentAnim(Hero recruitHero, int fragmentCount, GameObject heroModel)
    {
        mView.RecruitSuccessTips.SetActive(true);
        yield return new WaitForSeconds(1.2f);
        mView.RecruitSuccessTips.SetActive(false);
        mView.IntoFragmentTips.SetActive(true);
        mView.HeroQualityParent.SetActive(false);
        mView.HeroInfoParent.SetActive(false);

        SkinnedMeshRenderer mesh = heroModel.GetComponentInChildren<SkinnedMeshRenderer>();
        // Switching to a transparent shader lets the alpha steps below show.
        mesh.materials[0].shader = Shader.Find("Transparent/VertexLit");
        Color mainColor = mesh.materials[0].GetColor("_Color");
        float deltaAlpha = mainColor.a;
        for (int i = 0; i < 10; ++i)
        {
            // Ten steps of 0.04 s take alpha from a to zero; with a = 1 the values are 0.9, 0.8,
            // down to 0.
            mainColor.a = deltaAlpha - deltaAlpha / 10 * (i + 1);
            mesh.materials[0].SetColor("_Color", mainColor);
            yield return new WaitForSeconds(0.04f);
        }

        mView.HeroModelParent.SetActive(false);
        mView.IntoFragmentParent.SetActive(true);
        mView.FragmentIcon.gameObject.SetActive(true);
        AsyncLoadBundleCallback<UnityEngine.Texture> _UpdateIconTextureViewFunc = delegate(UnityEngine.Texture tex)
        {
            // The icon keeps its current texture when loading returns null.
            if (tex != null) mView.FragmentIcon.mainTexture = tex;
        };

        AssetsBridge.Instance.AsyncSpawnBunlde<UnityEngine.Texture>(GUIBridge.Tex_HeadPortrait, recruitHero.Icon, _UpdateIconTextureViewFunc);

        mView.FragmentNum.text = fragmentCount.ToString();

        // The icon fades in from 0 to 1 over half a second while the fragment count is shown.
        TweenAlpha tweenAlpha= mView.FragmentIcon.gameObject.AddComponent<TweenAlpha>();
        tweenAlpha.from = 0;
        tweenAlpha.to = 1;
        tweenAlpha.duration = 0.5f;
        tweenAlpha.style = UITweener.Style.Once;
        tweenAlpha.PlayForward();

        yield return new WaitForSeconds(1);

        UIEventListener.Get(mView.QuitBtn).onClick = mQuitDelegate;
    }

    private IEnumerator QualityUpAnim(Hero oriHero, Hero newHero)
    {
        // Both heroes' properties are recomputed first so the old and new numbers below are
        // current.
        GameUtils.CalculatedProperties(oriHero, null);
        GameUtils.CalculatedProperties(newHero, null);
        // Old values go through the localized format strings, while the new values are plain
        // numbers.
        mView.OriHp.text = LTLocalization.Get(920760007, oriHero.Hp.ToString());
        mView.OriHp.MakePixelPerfect();
        mView.NewHp.text = "" + newHero.Hp;
        mView.NewHp.MakePixelPerfect();
        mView.OriPhyAtk.text = LTLocalization.Get(920760008, oriHero.PhysicalAtk.ToString());
        mView.OriPhyAtk.MakePixelPerfect();
        mView.NewPhyAtk.text = "" + newHero.PhysicalAtk;
        mView.NewPhyAtk.MakePixelPerfect();
        mView.OriMagAtk.text = LTLocalization.Get(920760009, oriHero.MagicAtk.ToString());
        mView.OriMagAtk.MakePixelPerfect();
        mView.NewMagAtk.text = "" + newHero.MagicAtk;
        mView.NewMagAtk.MakePixelPerfect();
        mView.OriPhyDef.text = LTLocalization.Get(920760010, oriHero.PhysicalDef.ToString());
        mView.OriPhyDef.MakePixelPerfect();
        mView.NewPhyDef.text = "" + newHero.PhysicalDef;
        mView.NewPhyDef.MakePixelPerfect();
        mView.OriMagDef.text = LTLocalization.Get(920760011, oriHero.MagicDef.ToString());
        mView.OriMagDef.MakePixelPerfect();
        mView.NewMagDef.text = "" + newHero.MagicDef;
        mView.NewMagDef.MakePixelPerfect();
        mView.OriFightPoint.text = LTLocalization.Get(920760001, oriHero.FightingPoint.ToString());
        mView.OriFightPoint.MakePixelPerfect();
        mView.NewFightPoint.text = LTLocalization.Get(920760001, newHero.FightingPoint.ToString());
        mView.NewFightPoint.MakePixelPerfect();

        mView.HeroName.text = newHero.DispTitle + " " + newHero.Name;
        mView.FightPoint.text = "" + newHero.FightingPoint;
        // The attribute panel starts off screen at x = -1000 and slides to (-160, 100) in the
        // third stage.
        mView.AttribuUpInfo.transform.localPosition = new Vector3(-1000, 100, 0);
        mView.RecruitSuccessTips.SetActive(true);
        mView.QualityUpTips.SetActive(false);
        iTween.ScaleFrom(mView.RecruitSuccessTips, iTween.Hash("islocal", true, "scale", new Vector3(3.0f, 3.0f, 3.0f), "time", 0.3f));

        // Stages are 1.5 s of success tip, 1.5 s of quality-up tip with new stars, then 2 s of
        // attribute slide before quit is wired, about 5 s in total.
        yield return new WaitForSeconds(1.5f);

        mView.RecruitSuccessTips.SetActive(false);
        mView.QualityUpTips.SetActive(true);
        iTween.ScaleFrom(mView.QualityUpTips, iTween.Hash("islocal", true, "scale", new Vector3(3.0f, 3.0f, 3.0f), "time", 0.3f));

        SetHeroQuality((int)newHero.SpriteQuality);

        yield return new WaitForSeconds(1.5f);

        mView.AttribuUpInfo.SetActive(true);
        iTween.MoveTo(mView.AttribuUpInfo, iTween.Hash("islocal", true, "position", new Vector3(-160, 100, 0), "time", 0.3f));
        // The model slides right to make room for the attribute panel.
        iTween.MoveTo(mHeroModel, iTween.Hash("islocal", true, "position", new Vector3(1.21f, -1.5f, 0), "time", 0.3f));

        yield return new WaitForSeconds(2);

        UIEventListener.Get(mView.QuitBtn).onClick = mQuitDelegate;
    }

    private void SetHeroStickers(Hero hero)
    {
        int stickerCount = hero.Sticker.Length;
        Transform stickerContainer = mView.HeroStickerContainer.transform;
        // Surplus children are hidden. With 3 stickers and 5 children, children 3 and 4 are hidden
        // and 0–2 are reused.
        for (int i = stickerCount; i < stickerContainer.childCount; ++i)
        {
            stickerContainer.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < stickerCount; ++i)
        {
            GameObject childObject = null;
            if (i < stickerContainer.childCount)
            {
                childObject = stickerContainer.GetChild(i).gameObject;
            }
            else
            {
                // When there are more stickers than children, copies of the template are made and
                // parented at unit scale.
                childObject = UnityEngine.Object.Instantiate(mView.HeroStickerTemplate) as GameObject;
                childObject.transform.SetParent(stickerContainer);
                childObject.transform.localScale = Vector3.one;
            }

            childObject.SetActive(true);
            childObject.transform.GetChild(0).GetComponent<UILabel>().text = hero.Sticker[i];
            // The last sticker gets the biaoqian2 sprite and all earlier ones biaoqian1, e.g.
            // stickers 0 and 1 versus 2 out of three.
            if (i == stickerCount - 1)
            {
                childObject.GetComponent<UISprite>().spriteName = "biaoqian2";
            }
            else
            {
                childObject.GetComponent<UISprite>().spriteName = "biaoqian1";
            }
        }

        mView.HeroStickerTemplate.SetActive(false);
        // Reposition lays the active stickers out in the grid after the changes.
        mView.HeroStickerContainer.GetComponent<UIGrid>().Reposition();
    }

    public void SetIdleDontFly()
    {
        // The flag takes effect in Update only for an owned hero whose conversion has not started;
        // QuitBtn is wired at once either way.
        isDontFlyIdle = true;
        UIEventListener.Get(mView.QuitBtn).onClick = mQuitDelegate;
    }
}
