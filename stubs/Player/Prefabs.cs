// Stand-in for the content of the game's prefabs (the prefab files are not written): what a
// placeholder view must hold beyond blank objects for the code's own path to run. Each entry
// follows what the code shows of the view (the names it compares, the counts its data gives,
// what it shows hidden until it opens it); where the code shows nothing it is the plainest form
// that lets that path run, and says so. The engine stand-in asks for it while it fills a
// placeholder (EngineHost.PrefabArrayLength, EngineHost.PrefabContent).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public static class Prefabs
{
    /// <summary>Hands the prefabs' content to the engine's placeholder filling.</summary>
    public static void Install()
    {
        EngineHost.PrefabArrayLength = ArrayLength;
        EngineHost.PrefabContent = Fill;
    }

    /// <summary>
    /// The length of a view's array as the code's data gives it ("view.field"), else 0 (unknown).
    /// </summary>
    static int ArrayLength(FieldInfo field)
    {
        switch (field.DeclaringType.Name + "." + field.Name)
        {
            // UI_Prologue_Logic.OpenUI types five story texts onto the pages.
            case "UI_Prologue_View.StoryTex":
            case "UI_Prologue_View.StoryContent":
                return 5;
            // DuobaoUIController: mPointCount (25) board points, five mushrooms and five
            // collection rewards (CheckDuobaoRewards); the six-throw tip has three lines.
            case "UI_Snatch7Days_View.PointArray":
                return 25;
            case "UI_Snatch7Days_View.MushroomCollection":
            case "UI_Snatch7Days_View.RewardsInfoArray":
                return 5;
            case "UI_Snatch7Days_View.SpecialNumTips":
                return 3;
            // The smithy's and a hero's equipment type tabs: the code casts a tab's index to its
            // tab kind (UI_EquipSmithing_Logic.EquipSmithingTabs All, Weapon, Armor, Accessory, the
            // Gem page being the ore button's; UI_HeroEquip_Logic.EquipTabs, the same four).
            case "UI_EquipSmithing_View.TypeTabs":
            case "UI_HeroEquip_View.TypeTabs":
                return 4;
            // The quality-up page's name tags, fight points and stars: one slot per side, before
            // and after the upgrade (the view's own summary; UI_HeroQualityUp_InfoPage_Logic shows
            // the next star in every slot past the first).
            case "UI_HeroQualityUp_InfoPage_View.HeroNameTagParent":
            case "UI_HeroQualityUp_InfoPage_View.HeroFightPointParent":
            case "UI_HeroQualityUp_InfoPage_View.HeroStarParent":
                return 2;
            // UI_HeroLvUp_Logic: a hero has at most three skill cards.
            case "UI_HeroLvUp_View.SkillCardsInfo":
                return 3;
            // UI_KitchenNew_CookFood_Logic offers three quantities to cook (its foodNum: 1, 3, 10).
            case "UI_KitchenNew_CookFood_View.DoFoodNum":
            case "UI_KitchenNew_CookFood_View.FoodNumChoose":
                return 3;
            // PVPUIController hands the arena pages five preset teams.
            case "UI_NormalPVP_View.BattleTeam":
            case "UI_FriendPVP_View.BattleTeam":
                return 5;
            // PVPUIController._OnOpenDanGradingRewardsPageDelegate: the rewards of six stages.
            case "UI_NormalPVP_View.DanGradingRewards":
                return 6;
            // A key per ticket up to full: UI_NormalPVP_Logic.UpdatePVPKeys darkens the keys past
            // the tickets held and counts the next ticket down while one is dark.
            case "UI_NormalPVP_View.PvpKeys":
                return WelbeDex.Classes.DataDesc.Serialize.Setting.PvpSetting.Instance.MaxTicket;
            // UI_ChestRewardNew_Logic drops a chest list in waves of one to three chests, each
            // into the container for its wave's size.
            case "UI_ChestRewardNew_View.chestContainers":
                return 3;
            // The card house's draw buttons: one per draw of the DrawCard table (the buttons are
            // matched to the draws by quality, UI_ChestShopJapan_Logic.SetLotteryBtn).
            case "UI_ChestShopJapan_View.LotteryButton":
                return ConfigDatabase.Instance.GetList<DrawCard>().Count;
            // The guild war's lobby shows three enemy cards: the last round's, this one's and the
            // next one's (UI_GuildCombat_Lobby_Logic.RefreshEnemy).
            case "UI_GuildCombat_Lobby_View.EnemyTemp":
                return 3;
            // The teams screen before a fight: a swap button per place of the player's team and a
            // detail button per place of both teams, the enemy's after the player's
            // (UI_BeforeFight_Logic.UpdateChangePosInfo, DetailBtnListener[3 + n]).
            case "UI_BeforeFight_View.ChangPosListener":
                return BattleData.MAX_QUEUE_NUMBER;
            case "UI_BeforeFight_View.DetailBtnListener":
                return 2 * BattleData.MAX_QUEUE_NUMBER;
            // The fight's speed switch: its 2x button and its 1x button (UI_OnFight_Logic.
            // OnBattleSpeedChange shows one of the two, both hidden below UnlockQuickBattle).
            case "UI_OnFight_View.SwichSpeed":
                return 2;
            // The guild join's two tabs: the search and recommend page and the ranking
            // (UI_GuildJoin_Logic.OpenUI sets TagBtn[0] and TagBtn[1], ChooseTag shows their pages).
            case "UI_GuildJoin_View.TagBtn":
                return 2;
            // A fight's target slots, one per front place of the picked card's side, each with its
            // parts (UI_OnFight_Logic.SetSkillTarget fills three).
            case "UI_OnFight_View.SkillTaget":
            case "UI_OnFight_View.TargetIcon":
            case "UI_OnFight_View.TargetHp":
            case "UI_OnFight_View.SkilType":
            case "UI_OnFight_View.TargetState":
            case "UI_OnFight_View.LackHp":
            case "UI_OnFight_View.TargetDead":
            case "UI_OnFight_View.TargetSlecet":
                return 3;
        }
        return 0;
    }

    /// <summary>The content of a placeholder view once its fields are filled, or of a loaded
    /// prefab (its root's Transform).</summary>
    static void Fill(Component c)
    {
        if (c is UI_Main_View) Main((UI_Main_View)c);
        else if (c is UI_Top_View) Top((UI_Top_View)c);
        else if (c is UI_OnHookManager_View) OnHookManager((UI_OnHookManager_View)c);
        // A mail's page is shown when a mail is opened (UI_Mail_Logic); Back closes it first.
        else if (c is UI_Mail_View) ((UI_Mail_View)c).MailDetailPanel.SetActive(false);
        else if (c is UI_KitchenNew_View) Kitchen((UI_KitchenNew_View)c);
        // The no-such-player hint is shown when a search finds nobody (UI_PlayerFriend_Logic).
        else if (c is UI_PlayerFriend_View) ((UI_PlayerFriend_View)c).S_NoSuchPlayer.SetActive(false);
        else if (c is UI_BuildingDevelop_View) BuildingDevelop((UI_BuildingDevelop_View)c);
        // The shop's first page is its page template, named as the pages cloned from it
        // ("page_N", UI_CommonShop_Logic); a buy reads its row from that name (CommonShopApp).
        else if (c is UI_CommonShop_View) ((UI_CommonShop_View)c).ShopPageTemplate.name = "page_0";
        else if (c is UI_ChestShopJapan_View) ChestShop((UI_ChestShopJapan_View)c);
        // The friend battle page is shown when it is chosen (UI_PVP_Logic.OpenFriendPVP).
        else if (c is UI_PVP_View) ((UI_PVP_View)c).FriendPVPView.gameObject.SetActive(false);
        else if (c is UI_EndlessTower_View) EndlessTower((UI_EndlessTower_View)c);
        // The arena's search part is shown when a search starts (UI_NormalPVP_Logic.ShowSearchDelegate).
        else if (c is UI_NormalPVP_View) ((UI_NormalPVP_View)c).Search.SetActive(false);
        // The gold machine's result confirm shows once a spin's reward is counted
        // (UI_BuyGold_Logic.WaitToRetry); Rebegin hides it again.
        else if (c is UI_BuyGold_View) ((UI_BuyGold_View)c).ConfirmRewardsBtn.SetActive(false);
        else if (c is UI_EquipSmithing_View) EquipSmithing((UI_EquipSmithing_View)c);
        else if (c is UI_ChestRewardNew_View) ChestReward((UI_ChestRewardNew_View)c);
        else if (c is UI_GameEvent_Chest) Chest((UI_GameEvent_Chest)c);
        // A card of the card game is tapped on its frame, which stands on the card itself
        // (UI_CardEvent_Logic.SelectCard finds the card as the frame's parent).
        else if (c is UI_CardEvent_Card_View) ((UI_CardEvent_Card_View)c).CardFrame.transform.SetParent(c.transform, false);
        else if (c is UI_CardEvent_View) CardEvent((UI_CardEvent_View)c);
        else if (c is UI_ShootBatEvent_View) ShootBatEvent((UI_ShootBatEvent_View)c);
        // The traps' won and lost banners show when a trap ends (ShowQteResultTips).
        else if (c is UI_FrozenTrapEvent_View) FrozenTrapEvent((UI_FrozenTrapEvent_View)c);
        else if (c is UI_LurkerTrapEvent_View) Hide(((UI_LurkerTrapEvent_View)c).LurkerTrapQTESucessTips, ((UI_LurkerTrapEvent_View)c).LurkerTrapQTEFailTips);
        // A mini-game's summary shows its exit once the game's exp is counted
        // (UI_EventSettlement_Logic._AddExpAnim).
        else if (c is UI_EventSettlement_View) ((UI_EventSettlement_View)c).ExitBtn.SetActive(false);
        // A UI effect (bundle fx_ui, GUIBridge.CreatEffect) is drawn over the widgets by its
        // RenderQueueModifiers, which the code sets (UI_DailyTaskView_Task_Logic.SetEffectQueue
        // reads the first): the plainest effect carries one on its root.
        else if (c is Transform && c.name.StartsWith("Fx_ui_")) c.gameObject.AddComponent<RenderQueueModifier>();
        // The treasure spot's relic (a dungeon's HEIRLOOM event, ResName mibao_UI): its first child,
        // the chest that rises, holds the child that MultiHeirloomEventBehaviour._RiseHeirloom
        // carries the light effect on (the effect is made under the chest, so without that child
        // the chest's first child was the effect itself).
        else if (c is Transform && c.name == "mibao_UI") ((Transform)c).GetChild(0).GetChild(0);
        else if (c is UI_GuildJoin_View) GuildJoin((UI_GuildJoin_View)c);
        else if (c is UI_GuildCombat_Prepare_View) HeirloomSlots(((UI_GuildCombat_Prepare_View)c).HeirloomParent.transform);
        else if (c is UI_OnFight_View) OnFight((UI_OnFight_View)c);
        else if (c is UI_PlayerHelp_View) PlayerHelp((UI_PlayerHelp_View)c);
        else if (c is UI_SkillCardGroupManager_View) SkillCardGroup((UI_SkillCardGroupManager_View)c);
        // The banner picker's grid holds its template cell, the first banner's (UI_GuildBanner_Logic
        // fills the grid's children and copies the first for the others).
        else if (c is UI_GuildBanner_View) ((UI_GuildBanner_View)c).IconTemp.transform.SetParent(((UI_GuildBanner_View)c).IconGrid.transform, false);
        else if (c is UI_PVP_Popup_View) PvpPopups((UI_PVP_Popup_View)c);
        else if (c is UI_RollNotification_View) RollNotification((UI_RollNotification_View)c);
        else if (c is UI_Equip_Element) EquipElement((UI_Equip_Element)c);
        else if (c is UI_HeroQualityUp_InfoPage_View) HeroQualityUpInfoPage((UI_HeroQualityUp_InfoPage_View)c);
        else if (c is UI_Goods_Element) GoodsElement((UI_Goods_Element)c);
        // A tab's new mark shows where the code shows it (UI_DailyTask_Logic's task tabs); the
        // guild join's, the smithy's and a hero's equipment tabs never show it.
        else if (c is UI_TitleTab_View) ((UI_TitleTab_View)c).NewTips.SetActive(false);
        // The rake's speed-up button bears the name RakeMapUIController._GetRakeRewardDelegate
        // tells it from the collect button by ("AddSpeed").
        else if (c is UI_RakeLevel_View) ((UI_RakeLevel_View)c).AddSpeedBtn.name = "AddSpeed";
        // A hero card's recruit progress (its bar and count) stands in the container that the card
        // hides for a held hero (UI_Hero_Element_Logic.Reset; the count is never cleared).
        else if (c is UI_Hero_Element_View) HeroElement((UI_Hero_Element_View)c);
        // A wheel's drag area lies on its scroll view, the panel its spring moves: UI_Wheels turns
        // the wheel by sending the drag area OnScroll, which scrolls the scroll view above it.
        else if (c is UI_Wheels) ((UI_Wheels)c).scrollView.transform.SetParent(((UI_Wheels)c).mSpringPanel.GetComponent<UIScrollView>().transform, false);
        // The recharge shop's pages sit in a grid, which holds none until the code makes them from
        // the page template (UI_RechargeShop_Logic.CreatePage; a dot per page, InitPagePot).
        else if (c is UI_RechargeShop_New_View) ((UI_RechargeShop_New_View)c).PageParent.GetComponent<UIGrid>();
        // The transfer code window's code is an input field's label: shown in its get mode, typed
        // in its set mode, whose collider on the label takes the tap (UI_TokenTips_Logic.OpenSetUI).
        else if (c is UI_TokenTips_View) ((UI_TokenTips_View)c).TokenLabel.GetComponent<UIInput>().label = ((UI_TokenTips_View)c).TokenLabel;
        // A hero model's TSprite names its hero (nothing in the code sets Idx): the first hero
        // row of the model's resource (UI_HeroEquip_Logic.RefreshUI finds the hero by it).
        else if (c is TSprite) ((TSprite)c).Idx = HeroOfModel(c.name.Replace("(Clone)", ""));
        // A fight's camera path (a prefab of the CameraPath folder, loaded at the root) runs
        // between the two points the code sets: a fight's entry ends its second leg on the
        // battle's view (MultiMonsterEventBehaviour._EnterBattle, BattleCamera's
        // BATTLE_DEFAULT_ATTACKER_POSITON), BattleCamera.SetResetMovement and the dynamic roam set
        // both, OverTurnCameraPath turns both. Blank points past them ran the camera on to the
        // origin, behind the player's fighters, whose tap then found the monster in front.
        else if (c is CameraPath && c.transform.parent == null)
        {
            while (((CameraPath)c).numberOfPoints > 2) ((CameraPath)c).RemovePoint(2);
        }
    }

    static int HeroOfModel(string resName)
    {
        Hero row = ConfigDatabase.Instance.GetList<Hero>().Find(h => h.ResName == resName);
        return row != null ? row.Idx : 0;
    }

    /// <summary>
    /// The names FocusOnBuilding and UI_Main_Logic.JudgeCanOpen compare for the icons that
    /// MainIconDelegate hands on by name (a house's icon opens what the house opens).
    /// </summary>
    static readonly Dictionary<UI_Main_LobbyIcon_View.IconType, string> IconNames = new Dictionary<UI_Main_LobbyIcon_View.IconType, string>
    {
        { UI_Main_LobbyIcon_View.IconType.DrawCard, "Card" },
        { UI_Main_LobbyIcon_View.IconType.PVP, "JJC" },
        { UI_Main_LobbyIcon_View.IconType.EndlessTowar, "EndLessTower" },
        { UI_Main_LobbyIcon_View.IconType.Adventrue, "Dungeons" },
        { UI_Main_LobbyIcon_View.IconType.Guild, "guild" },
        { UI_Main_LobbyIcon_View.IconType.Storege, "storage" },
        { UI_Main_LobbyIcon_View.IconType.Champions, "championship" },
        { UI_Main_LobbyIcon_View.IconType.MutiAdventure, "multiDun" },
        { UI_Main_LobbyIcon_View.IconType.BranchActivity, "Branch" },
    };

    /// <summary>
    /// The lobby's main screen. Each icon bears the name its kind is compared by (the others,
    /// which the code routes by kind alone, their kind's name: Kitchen, Smithy, Warrior and
    /// Heirloom are the names FocusOnBuilding knows too), and stands on the screen itself: a
    /// guide's hint passes its tap on to an icon whose own and parent's names its path holds
    /// (NewGuideBridge.OnClickTarget; the guide task's, "UI Root/UI_Main/Dungeons"). The dial
    /// (CenterParent) is held closed: the code opens it (BottomWheel → PlayForward, OpenDial) and
    /// closes it when the outer ring's last TweenPosition ends (PlayNext2); each ring holds one,
    /// not playing until the dial turns (the plainest ring).
    /// </summary>
    static void Main(UI_Main_View view)
    {
        foreach (UI_Main_LobbyIcon_View icon in view.Icons)
        {
            string name;
            icon.name = IconNames.TryGetValue(icon.Type, out name) ? name : icon.Type.ToString();
            icon.transform.SetParent(view.transform, false);
            // An icon's red dot and lock show only where the code sets them (UpdateIconMsgState,
            // SetFunctionIconState).
            icon.NewMsgTips.gameObject.SetActive(false);
            icon.LockIcon.SetActive(false);
        }
        view.CenterParent.SetActive(false);
        view.InSideCircle.GetComponentInChildren<TweenPosition>().enabled = false;
        view.OutSideCircle.GetComponentInChildren<TweenPosition>().enabled = false;
        // The Activs icon slides the activity tray (the tweens under ActivsBtn, ShowActivs) in
        // and out: the plainest tray holds one tween.
        view.ActivsBtn.GetComponentInChildren<UITweener>();
    }

    /// <summary>
    /// The top bar's add-gold button hands its name on to MainIconDelegate, which opens the gold
    /// machine by it (FocusOnBuilding("addGold")) because the button carries no lobby icon view.
    /// </summary>
    static void Top(UI_Top_View view)
    {
        view.AddGoldBtn.name = "addGold";
        EngineHost.EndPlaceholder(view.AddGoldBtn);
    }

    /// <summary>
    /// The on-hook manager: OnHookUIController._OnSlectOnHookTag picks the page by the tab
    /// button's name. The chapter picker (RakeMapPanel) is hidden until OpenRakeMap shows it, and
    /// the team task card is a template whose copies the code shows (OpenFormTeamTask).
    /// </summary>
    static void OnHookManager(UI_OnHookManager_View view)
    {
        view.KitchenTag.Btn.name = "Kitchen";
        view.SmithyTag.Btn.name = "Smithy";
        view.ChapterBottingTag.Btn.name = "ChapterBotting";
        view.EndlessTowerTag.Btn.name = "EndLessTower";
        view.FormTeamTag.Btn.name = "Team";
        view.UnionTag.Btn.name = "Union";
        view.QualityUpTag.Btn.name = "QualityUp";
        view.RakeMapPanel.SetActive(false);
        view.FormTaskTemplate.gameObject.SetActive(false);
        // The kitchen's, the smithy's and the chapter page's tasks and the picker's chapters are
        // copies of a template, laid out by the grid that holds it, and the code clears the
        // template's siblings before it copies (OpenKitchenWnd, OpenSmithy, OpenChapterBotting,
        // CreateChapterBotting): each template stands hidden in a list of its own on its page (the
        // chapter page's holds its free-slot button too). The plainest list: one UIGrid.
        view.RakeFreeBtn.transform.SetParent(List(view.ChapterBottingInfoWnd, view.Templates[(int)UI_OnHookManager_Logic.StayType.ChapterBotting]), false);
        List(view.KitchenInfoWnd, view.Templates[(int)UI_OnHookManager_Logic.StayType.Kitchen]);
        List(view.SmithyInfoWnd, view.Templates[(int)UI_OnHookManager_Logic.StayType.Smithy]);
        List(view.RakeMapPanel, view.MapTemple);
    }

    /// <summary>A list (its grid) on the page, holding the template, hidden.</summary>
    static Transform List(GameObject page, GameObject template)
    {
        Transform list = page.transform.Find("List");
        list.GetComponent<UIGrid>();
        template.transform.SetParent(list, false);
        template.SetActive(false);
        return list;
    }

    /// <summary>
    /// The kitchen: the served dish's plate is shown when a dish is served (UI_KitchenNew_Logic).
    /// Its Begin button stands on the cook page, one button that both views name (the kitchen sets
    /// its click, the cook page turns it off when a material is short), and the cook page's
    /// material grid holds none until the page makes them (UI_KitchenNew_CookFood_Logic.CreateGoodsObj).
    /// </summary>
    static void Kitchen(UI_KitchenNew_View view)
    {
        view.RewardNode.SetActive(false);
        UI_KitchenNew_CookFood_View cook = view.CookFood;
        view.BeginBtn.transform.SetParent(cook.BeginBtn.transform.parent, false);
        Object.DestroyImmediate(cook.BeginBtn);
        cook.BeginBtn = view.BeginBtn;
        cook.FoodMatParent.GetComponent<UIGrid>();
    }

    /// <summary>
    /// A hero's skill card pools: each a grid (UI_SkillCardGroupManager_Logic.RestPosition lays its
    /// cards out) that holds no card until SetHeroCard makes them from the card template. The
    /// cancel button and the pools' drop backgrounds are off until the cards are arranged
    /// (StartDrag shows and turns them on, StopDrag off).
    /// </summary>
    static void SkillCardGroup(UI_SkillCardGroupManager_View view)
    {
        view.NormalSkillParent.GetComponent<UIGrid>();
        view.UniqueSkillParent.GetComponent<UIGrid>();
        view.SuperSkillParent.GetComponent<UIGrid>();
        view.CancelAllocBtn.SetActive(false);
        view.NormalSkillDropBg.enabled = false;
        view.UniqueSkillDropBg.enabled = false;
        view.SuperSkillDropBg.enabled = false;
    }

    /// <summary>
    /// The arena's result popups: each one's parts stand in its AnimPart, hidden until the code
    /// opens that popup (its OpenUI shows and scales in the AnimPart).
    /// </summary>
    static void PvpPopups(UI_PVP_Popup_View view)
    {
        PvpPopup(view.BattleWinPopup, view.BattleWinPopup.AnimPart);
        PvpPopup(view.BattleFailPopup, view.BattleFailPopup.AnimPart);
        PvpPopup(view.StageUpPopup, view.StageUpPopup.AnimPart);
        PvpPopup(view.StageDownPopup, view.StageDownPopup.AnimPart);
        PvpPopup(view.SeasonSettlementPopup, view.SeasonSettlementPopup.AnimPart);
    }

    static void PvpPopup(Component popup, GameObject animPart)
    {
        Transform part = animPart.transform;
        foreach (Transform child in popup.transform)
        {
            if (!part.IsChildOf(child)) child.SetParent(part, false);
        }
        animPart.SetActive(false);
    }

    /// <summary>
    /// The roll ticker's places: a line starts at the screen's right edge (the UI root's 960-wide
    /// design screen) and scrolls past its left one; two lines keep a gap between them.
    /// </summary>
    static void RollNotification(UI_RollNotification_View view)
    {
        view.CreatePos = new Vector3(480f, 0f, 0f);
        view.Distance = 100f;
    }

    /// <summary>
    /// An equipment slot's detail area holds its detail table and its button row, which the slot
    /// swaps (UI_Equip_Element.SetDetailEquip: a worn piece shows its buttons once chosen); the
    /// piece's detail stands in the table, its level-up and take-off buttons in the row, so they
    /// take a tap only for the chosen piece (the level-up reads it, HeroTrainingUIController). The
    /// chosen marks (a worn piece's, a smithy piece's) show only for the chosen piece
    /// (SetChooseEquip).
    /// </summary>
    static void EquipElement(UI_Equip_Element element)
    {
        element.ChooseEquip.SetActive(false);
        element.ChooseGoods.SetActive(false);
        // The detail's own fields, filled now if the placeholder's fill left them for later.
        UI_HeroEquip_Detail_View detail = element.EquipDetail.GetComponent<UI_HeroEquip_Detail_View>();
        Transform table = element.DetailTable.transform;
        element.DetailBtnNode.transform.SetParent(table.parent, false);
        detail.transform.SetParent(table, false);
        detail.LvUpBtn.transform.SetParent(element.DetailBtnNode.transform, false);
        detail.FitOrOutBtn.transform.SetParent(element.DetailBtnNode.transform, false);
    }

    /// <summary>
    /// A goods slot's marks show only where the code shows them: the new mark, the chosen frame
    /// (UI_Storage_Logic, UI_Kitchen_Logic), the unknown cover (SetUnknownState), the tick
    /// (SetCheck), the add and minus tips (ActiveAddTips, ActiveMinusTips) and the disabled cover
    /// (SetCheck, UI_Kitchen_Logic, UI_KitchenNew_CookFood_Logic, UI_GuildCreate_Logic, the card
    /// house's awards).
    /// </summary>
    static void GoodsElement(UI_Goods_Element element)
    {
        Hide(element.New, element.Choosed, element.Unknown, element.TickIcon, element.AddTips, element.MinusTips, element.Disable.transform);
    }

    /// <summary>
    /// The hero quality-up page's cost (its star-up button, its fragment button, the gold and
    /// fragment counts and bar) stands in its cost panel, which UI_HeroQualityUp_InfoPage_Logic
    /// shows when no trial runs and hides, for the task panel, while one runs.
    /// </summary>
    static void HeroQualityUpInfoPage(UI_HeroQualityUp_InfoPage_View view)
    {
        foreach (Component part in new Component[] { view.DoTaskBtn.transform, view.AddFragBtn.transform, view.GoldValue, view.FragValue, view.FragSlider })
        {
            part.transform.SetParent(view.RequirePanel.transform, false);
        }
    }

    static void HeroElement(UI_Hero_Element_View view)
    {
        view.progressBarBackground.transform.SetParent(view.recruitProgressContainer.transform, false);
        view.recruitProgressLabel.transform.SetParent(view.recruitProgressContainer.transform, false);
    }

    /// <summary>
    /// The smithy: its list scrolls by its bar (UI_EquipSmithing_Logic.SetBar reads the bar's
    /// alpha), and its type tabs stand in one row, which the ore page hides
    /// (ChangeScrollViewState hides the first tab's parent: "the gem page has no tab row").
    /// </summary>
    static void EquipSmithing(UI_EquipSmithing_View view)
    {
        view.EquipHouseScroll.verticalScrollBar = view.EquipHouseBar;
        for (int i = 1; i < view.TypeTabs.Length; i++)
        {
            view.TypeTabs[i].transform.SetParent(view.TypeTabs[0].transform.parent, false);
        }
    }

    /// <summary>
    /// The tower's team panel is shown when a floor is chosen (UI_EndlessTower_Logic.SetFightPanelState),
    /// and its enter button stands on it: the code never shows or hides the button, and its path
    /// runs only there (EndlessTowerUIController.C2S_EnterEndlessTower reads the signed-up floor,
    /// and a team short of living heroes goes to the team window, whose answer fills the panel's
    /// hero grid: elements made while the panel is hidden would not wake). The floor card's
    /// template is the first card of the floors' grid, hidden: UI_EndlessTower_Logic shows it as the
    /// lower floor's card (unmoved, laid out by the grid's Reposition) and shows each clone it makes
    /// of it, so with no lower floor it stays hidden.
    /// </summary>
    static void EndlessTower(UI_EndlessTower_View view)
    {
        view.Teampanel.gameObject.SetActive(false);
        view.EnterFightBtn.transform.SetParent(view.Teampanel.transform, false);
        view.FightTemple.transform.SetParent(view.FightTempleParent.transform, false);
        view.FightTemple.gameObject.SetActive(false);
    }

    /// <summary>
    /// The building screen's icons: BuildingUIController._OnSelectIconDelegate picks the building
    /// by the tapped icon's name (the six that UI_BuildingDevelop_Logic.Refresh lists).
    /// </summary>
    static void BuildingDevelop(UI_BuildingDevelop_View view)
    {
        view.WorldTree.ParentNode.name = "World";
        view.WarroirTower.ParentNode.name = "Barracks";
        view.VigorSpring.ParentNode.name = "Vigor";
        view.BuyGold.ParentNode.name = "Gold";
        view.Kitchen.ParentNode.name = "Kitchen";
        view.Adventure.ParentNode.name = "Dungeons";
    }

    /// <summary>
    /// The card house's draw buttons, one per draw in the table's order, each with its quality.
    /// The lucky box's refill button bears the name its confirm hands on to the box's request
    /// (GameApp.C2S_BoxCardInfo asks a refill for "RefeshBox").
    /// </summary>
    static void ChestShop(UI_ChestShopJapan_View view)
    {
        view.BoxResetBtn.name = "RefeshBox";
        List<DrawCard> draws = ConfigDatabase.Instance.GetList<DrawCard>();
        for (int i = 0; i < view.LotteryButton.Length; i++)
        {
            view.LotteryButton[i].GetComponent<UI_ChestJapanButton_View>().BtnQuality = draws[i].Quality;
        }
    }

    /// <summary>
    /// The chest screen's wave containers: container k holds a slot for each of the wave's k + 1
    /// chests (UI_ChestRewardNew_Logic.CreateChestObjects spawns one chest per slot).
    /// </summary>
    static void ChestReward(UI_ChestRewardNew_View view)
    {
        for (int k = 0; k < view.chestContainers.Length; k++)
        {
            view.chestContainers[k].transform.GetChild(k);
        }
    }

    /// <summary>
    /// A chest's model: its renderer's second material carries the chest's icon
    /// (UI_GameEvent_Chest.InitChestData and OnDestroy use slot 1).
    /// </summary>
    static void Chest(UI_GameEvent_Chest chest)
    {
        Material model = chest.MeshRenderer.sharedMaterial;
        Material icon = new Material(model);
        icon.name = "icon";
        chest.MeshRenderer.sharedMaterials = new Material[] { model, icon };
    }

    /// <summary>
    /// The card game's round result: its buttons stand in the result window, which the game shows
    /// when a round ends (UI_CardEvent_Logic.GameWin/GameFail) and hides while cards are played.
    /// </summary>
    static void CardEvent(UI_CardEvent_View view)
    {
        foreach (GameObject button in new[] { view.WContinueChallengeBtn, view.WCancleChallengeBtn, view.FContinueChallengeBtn, view.FCancleChallengeBtn })
        {
            button.transform.SetParent(view.SettlementWnd.transform, false);
        }
    }

    /// <summary>Parts a view shows only when the code shows them.</summary>
    static void Hide(params Component[] parts)
    {
        foreach (Component part in parts) part.gameObject.SetActive(false);
    }

    /// <summary>
    /// The frost trap: its won and lost banners show when the trap ends (ShowQteResultTips), and
    /// its snowflake anchors stand at places of their own, as UI_FrozenTrapEvent_Logic keeps one
    /// flake per distinct place (CreateRandomSnowflakePos). The plainest places: two rows of four
    /// across the screen.
    /// </summary>
    static void FrozenTrapEvent(UI_FrozenTrapEvent_View view)
    {
        Hide(view.FrozenTrapQTESucessTips, view.FrozenTrapQTEFailTips);
        for (int i = 0; i < view.SnowflakePos.Length; i++)
        {
            view.SnowflakePos[i].localPosition = new Vector3(-300f + 200f * (i % 4), 100f - 200f * (i / 4), 0f);
        }
    }

    /// <summary>
    /// The crossbow game's level result: its buttons stand in the result window, hidden until a
    /// level ends (UI_ShootBatEvent_Logic.GameWin/GameFail show it).
    /// </summary>
    static void ShootBatEvent(UI_ShootBatEvent_View view)
    {
        foreach (GameObject button in new[] { view.WinContinueBtn, view.WinGiveUpBtn, view.FailContinueBtn, view.FailGiveUpBtn })
        {
            button.transform.SetParent(view.GameResultParent.transform, false);
        }
        view.GameResultParent.SetActive(false);
    }

    /// <summary>
    /// The join screen's recommend block holds its background and its list panel
    /// (UI_GuildJoin_Logic.SetRecomendState moves the block and sizes these with it), not rows:
    /// ApplyGuild/CancleApplyGuild look through its children for rows (RefeshBtnState) and find
    /// none there. The two hold what the prefab held.
    /// </summary>
    static void GuildJoin(UI_GuildJoin_View view)
    {
        Transform block = view.RecommendGuildParent.transform;
        view.RecommendBg.transform.SetParent(block, false);
        view.RecommendList.transform.SetParent(block, false);
        EngineHost.EndPlaceholder(view.RecommendBg.gameObject);
        EngineHost.EndPlaceholder(view.RecommendList.gameObject);
    }

    /// <summary>
    /// A fight preparation's heirloom grid holds a slot per heirloom place (three,
    /// PlayerPrefsBridge.HeirloomPosLockState), each a fight heirloom element whose logic woke
    /// with the screen: the preparation is filled while its panel is still hidden
    /// (GuildController._OnOpenFight shows it after), and a slot's click is set before its value
    /// (UI_GuildCombat_Prepare_Logic.RefeshHeirloom), so a slot made then would not have woken.
    /// </summary>
    static void HeirloomSlots(Transform grid)
    {
        for (int i = 0; i < PlayerPrefsBridge.Instance.HeirloomPosLockState.Length; i++)
        {
            grid.GetChild(i).GetComponent<UI_heirloomFightElement_Logic>();
        }
    }

    /// <summary>
    /// A fight's target slots are named by their place: a tap on one casts the picked card on the
    /// fighter there (BattleApp._OnCastSpellDelegate reads the place from the slot's name). They
    /// and the picked card's tip are hidden until a card is picked (SetSkillTarget shows them,
    /// HideSkillTaget hides them again).
    /// </summary>
    static void OnFight(UI_OnFight_View view)
    {
        for (int i = 0; i < view.SkillTaget.Length; i++)
        {
            view.SkillTaget[i].name = i.ToString();
            view.SkillTaget[i].SetActive(false);
        }
        view.SelectedSkillCardTips.SetActive(false);
    }

    /// <summary>
    /// The help's document page fades in over the topic list and out again (SetContentShow plays
    /// both panels' TweenAlpha: forward when the page closes, back when it opens), and Quit reads
    /// the page's alpha to know it is open (CloseTitle): the page's fade goes from shown to hidden,
    /// the list's from hidden to shown, and the page starts closed.
    /// </summary>
    static void PlayerHelp(UI_PlayerHelp_View view)
    {
        TweenAlpha page = view.ContentUpParent.GetComponent<TweenAlpha>();
        page.from = 1f;
        page.to = 0f;
        view.ContentUpParent.alpha = 0f;
        TweenAlpha list = view.HelpTempParent.GetComponent<TweenAlpha>();
        list.from = 0f;
        list.to = 1f;
    }
}
