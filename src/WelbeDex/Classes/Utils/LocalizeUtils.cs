/*
 * Declares only compile-time integer constants: every member is a public const whose value is a
 * nine-digit number, so the type has no state, no methods and no required order of calls. Members
 * are grouped under #region headings. Within most groups the values share one leading run of
 * digits and count upward in the last digits; for example, the Patch group sits in 920010001 to
 * 920010028. Regions only fold text in an editor and change nothing in the compiled type. The
 * using directive is what lets the short name Int32 resolve to System.Int32.
 */
using System;

namespace WelbeDex.Classes.Utils
{
    /// <summary>
    /// Declared as an ordinary public class, yet every const member is implicitly static, so
    /// callers read a value through the type name, as in LocalizeUtils.Common_Confirm; an instance
    /// made with the default constructor would carry nothing. The C# compiler copies a const value
    /// into each referencing assembly at build time. Changing a number here therefore only reaches
    /// code that is rebuilt against it. Renaming a member breaks its callers at compile time, which
    /// shows every place that used it.
    /// </summary>
    public class LocalizeUtils
    {
        #region 通用//
        /// <summary>
        /// The Common group runs from 920000001 to 920000014 and then jumps to 920000017, so
        /// 920000015 and 920000016 are held by no member here. A new member can take a hole or the
        /// next number after 920000020. First check the whole class, because the compiler accepts
        /// two names with one value and will not report the clash.
        /// </summary>
        public const Int32 Common_ClickScreenToReturn = 920000001;
        /// <summary>
        /// Common_Confirm is not the only confirm-style member: Login_Confirm holds 920020008,
        /// Guild_Confirm holds 920370034 and SystemTips_ConfirmWord holds 920190001. Each name
        /// carries its own number, so swapping one for another changes which value a caller passes,
        /// even though the names look alike.
        /// </summary>
        public const Int32 Common_Confirm = 920000002;//确定
        public const Int32 Common_TenTousand = 920000003;//万
        public const Int32 Common_ClickScreenToContinue = 920000004;
        public const Int32 Common_LostConnectionPlaceRelogin = 920000005;
        public const Int32 Common_ClickScreenToLeave = 920000006;
        /// <summary>
        /// Common_LvInfoWithDot (920000007) and Common_LvInfoWithoutDot (920000014) are a matched
        /// pair of names whose values are not adjacent; the first plus 7 gives the second. Nothing
        /// in the numbering ties the two together, so keep them in step by name rather than by
        /// arithmetic.
        /// </summary>
        public const Int32 Common_LvInfoWithDot = 920000007;
        /// <summary>
        /// Common_SubtractNum (920000008) and Common_AddNum (920000012) likewise look like a pair
        /// but sit 4 apart, with NumInfo, PercentInfo and RatioLvInfo between them.
        /// </summary>
        public const Int32 Common_SubtractNum = 920000008;
        /// <summary>
        /// Common_NumInfo, Common_PercentInfo and Common_RatioLvInfo have look-alikes under other
        /// prefixes: Guild_NumInfo is 920380027, Guild_PercentInfo is 920380029, Guild_LvInfo is
        /// 920380025 and AdventureTips_NumInfo is 920400016. The prefix is part of the identifier,
        /// so each of these is a separate number.
        /// </summary>
        public const Int32 Common_NumInfo = 920000009;
        public const Int32 Common_PercentInfo = 920000010;
        public const Int32 Common_RatioLvInfo = 920000011;
        public const Int32 Common_AddNum = 920000012;
        public const Int32 Common_SimpleRatioInfo = 920000013;
        public const Int32 Common_LvInfoWithoutDot = 920000014;
        /// <summary>
        /// The group resumes here at 920000017 after 920000014. The four members from this one to
        /// the end of the group, 017 to 020, are contiguous. The last two differ only in the Again
        /// suffix and hold 019 and 020.
        /// </summary>
        public const Int32 Common_GuanWang = 920000017;
        public const Int32 Common_ShanChuZhangHao = 920000018;
        public const Int32 Common_DeleteWarning = 920000019;
        public const Int32 Common_DeleteWarningAgain = 920000020;
        #endregion

        #region 更新//
        /// <summary>
        /// The Patch group holds 920010001 to 920010010 and then 920010015 to 920010028. Nothing
        /// here holds 920010011 to 920010014.
        /// </summary>
        public const Int32 Patch_InitGameSetting = 920010001;
        public const Int32 Patch_CurrentVersion = 920010002;
        /// <summary>
        /// This member is declared before Patch_FailToUpdataRes although its value, 920010004, is
        /// one higher. Declaration order has no effect on a const, so the two can be swapped
        /// freely, and together they still fill 003 and 004 without a hole.
        /// </summary>
        public const Int32 Patch_IfUpdateRes = 920010004;
        public const Int32 Patch_FailToUpdataRes = 920010003;
        public const Int32 Patch_FailToConnectService = 920010005;
        public const Int32 Patch_NewAppVerion = 920010006;
        public const Int32 Patch_AssetParseError = 920010007;
        public const Int32 Patch_UpdateResBundle = 920010008;
        public const Int32 Patch_AppInitError = 920010009;
        public const Int32 Patch_ResServerError = 920010010;
        /// <summary>
        /// Numbering resumes at 920010015 after Patch_ResServerError at 920010010. From here to
        /// Patch_AffirmNet the values run without a hole up to 920010028.
        /// </summary>
        public const Int32 Patch_Init = 920010015;
        public const Int32 Patch_AssetsLoadedOK = 920010016;
        public const Int32 Patch_SDKCanLogin = 920010017;
        public const Int32 Patch_DungeonsClose = 920010018;
        public const Int32 Patch_ConnectService = 920010019;
        public const Int32 Patch_VersionUpdating = 920010020;
        public const Int32 Patch_UpdateNewVersion = 920010021;
        public const Int32 Patch_UpdateNow = 920010022;
        public const Int32 Patch_UpdateNextTime = 920010023;
        public const Int32 Patch_InsufficientMemorySpace = 920010024;
        public const Int32 Patch_Restart = 920010025;
        public const Int32 Patch_HttpRequestFailed = 920010026;
        public const Int32 Patch_NetError = 920010027;
        public const Int32 Patch_AffirmNet = 920010028;
        #endregion

        #region 登录页面//
        /// <summary>
        /// The Login group is fully contiguous: 34 members from 920020001 to 920020034 in
        /// declaration order. The last digits of each value therefore equal its position; for
        /// example, Login_Account, the ninth member, is 920020009.
        /// </summary>
        public const Int32 Login_LoginGame = 920020001;
        public const Int32 Login_Notice = 920020002;
        public const Int32 Login_WelcomeWords = 920020003;
        public const Int32 Login_ActivationCode = 920020004;
        public const Int32 Login_FenroRex = 920020005;
        public const Int32 Login_Password = 920020006;
        public const Int32 Login_Nickname = 920020007;
        /// <summary>
        /// Login_Confirm (920020008) is separate from Common_Confirm (920000001). Likewise,
        /// Login_Known (920020010) is separate from Notices_Known (920310004).
        /// </summary>
        public const Int32 Login_Confirm = 920020008;
        public const Int32 Login_Account = 920020009;
        public const Int32 Login_Known = 920020010;
        public const Int32 Login_Register = 920020011;
        public const Int32 Login_AccountInput = 920020012;
        public const Int32 Login_PasswordInput = 920020013;
        public const Int32 Login_AutoLogin = 920020014;
        public const Int32 Login_NameInput = 920020015;
        public const Int32 Login_ActivationCodeInput = 920020016;
        public const Int32 Login_Return = 920020017;
        /// <summary>
        /// Login_ClickScreenToEnterGame (920020018) and Login_ClickScreenEnterGame (920020029)
        /// differ only by the word To. GoblinHunter_ClickScreenToEnterGame (920340001) is a third
        /// member with a similar name, so the exact identifier a caller writes decides which of the
        /// three numbers it gets.
        /// </summary>
        public const Int32 Login_ClickScreenToEnterGame = 920020018;
        public const Int32 Login_VersionInfo = 920020019;
        public const Int32 Login_LoginServiseError = 920020020;
        public const Int32 Login_AccountOrPasswodError = 920020021;
        public const Int32 Login_PleaseUpdateClientVersion = 920020022;
        public const Int32 Login_AccountAndPasswordCanotBeNull = 920020023;
        public const Int32 Login_NameCanotBeNull = 920020024;
        public const Int32 Login_NameExistInvaildChar = 920020025;
        public const Int32 Login_PasswordExistInvaildChar = 920020026;
        public const Int32 Login_AccountDontExist = 920020027;
        public const Int32 Login_DontRequestRepeating = 920020028;
        public const Int32 Login_ClickScreenEnterGame = 920020029;
        public const Int32 Login_AccountAlreadyExist = 920020030;
        public const Int32 Login_LoginTimeOut = 920020031;
        public const Int32 Login_ReConnect = 920020032;
        public const Int32 Login_FeachShopDataError = 920020033;
        public const Int32 Login_PleaseFeachDataAgain = 920020034;
        #endregion

        #region 游戏设置
        /// <summary>
        /// The GameSetting group is contiguous from 920030001 to 920030044, one value per
        /// declaration. Several trailing comments repeat within it, but the compiler ignores
        /// comments, so only the name and the number on each declaration matter.
        /// </summary>
        public const Int32 GameSetting_SwithAccount = 920030001;//切换账号
        public const Int32 GameSetting_DisplaySettomh = 920030002;//显示设置
        public const Int32 GameSetting_HighQuality = 920030003;//高品质
        public const Int32 GameSetting_NoamalQuality = 920030004;//中等品质
        public const Int32 GameSetting_LowQuality = 920030005;//低品质
        public const Int32 GameSetting_LockScreen = 920030006;
        public const Int32 GameSetting_Open = 920030007;//开启
        public const Int32 GameSetting_Close = 920030008;//关闭
        public const Int32 GameSetting_Music = 920030009;//音乐
        public const Int32 GameSetting_AudioEffect = 920030010;//音效
        public const Int32 GameSetting_VersionInfo = 920030011;//版本信息
        public const Int32 GameSetting_SystemSetting = 920030012;//系统设置
        public const Int32 GameSetting_Logout = 920030013;//登出
        public const Int32 GameSetting_ContactGM = 920030014;//联系GM
        public const Int32 GameSetting_DengLuFB = 920030015; //登录FB
        public const Int32 GameSetting_TuiChuFB = 920030016; //退出FB
        public const Int32 GameSetting_FaLvFaGui = 920030017; //法律法规
        public const Int32 GameSetting_TuiSongXiaoXi = 920030018;//推送消息
        /// <summary>
        /// GameSetting_OperateTitle (920030019) and GameSetting_OperateContent (920030020) carry
        /// identical trailing comments. The Title and Content suffixes and the two numbers are what
        /// tell them apart.
        /// </summary>
        public const Int32 GameSetting_OperateTitle = 920030019;//操作方式
        public const Int32 GameSetting_OperateContent = 920030020;//操作方式
        public const Int32 GameSetting_voice = 920030021; //声音管理
        public const Int32 GameSetting_PlayerHelp = 920030022; //玩家帮助
        public const Int32 GameSetting_SheZhiYinJiMa = 920030023; //“添加引擎证书图标
        public const Int32 GameSetting_YinJi = 920030024; //验证玩家
        public const Int32 GameSetting_HuoQuShiBai = 920030025; //实名认证二维码信息无效
        public const Int32 GameSetting_YinJiMaYouCuo = 920030026; //账号验证码有误
        public const Int32 GameSetting_YinJiMaID = 920030027; //验证码ID
        public const Int32 GameSetting_YinJiMaSheDing = 920030028; //验证码设置
        public const Int32 GameSetting_FuZhi = 920030029; //复制到剪切板
        public const Int32 GameSetting_FuZhiWanCheng = 920030030; //已复制到粘贴板
        /// <summary>
        /// GameSetting_YinJiShuoMing1 and GameSetting_YinJiShuoMing2 share a trailing comment but
        /// hold 920030031 and 920030032. YinJiShuoMing1 to YinJiShuoMing4 are consecutive, 031 to
        /// 034, so YinJiShuoMing1 plus (n - 1) gives member n only for n from 1 to 4.
        /// </summary>
        public const Int32 GameSetting_YinJiShuoMing1 = 920030031; //1、显示设置，图片显示，分为：低、
        public const Int32 GameSetting_YinJiShuoMing2 = 920030032; //1、显示设置，图片显示，分为：低、
        public const Int32 GameSetting_YinJiShuoMing3 = 920030033; //中、高品质，玩家可自行选择，游戏
        public const Int32 GameSetting_YinJiShuoMing4 = 920030034; //将自动调整至合适的配置
        public const Int32 GameSetting_ShuRuYinJiMa = 920030035; //输入验证码
        public const Int32 GameSetting_ShuJuJiCheng = 920030036; //数据继承
        /// <summary>
        /// YinJiShuoMing5 and YinJiShuoMing6 do not continue the run at 035.
        /// GameSetting_ShuRuYinJiMa (035) and GameSetting_ShuJuJiCheng (036) come first, so
        /// YinJiShuoMing5 is 920030037 and YinJiShuoMing1 plus 4 gives 920030035, which is
        /// GameSetting_ShuRuYinJiMa.
        /// </summary>
        public const Int32 GameSetting_YinJiShuoMing5 = 920030037; //数据继承
        public const Int32 GameSetting_YinJiShuoMing6 = 920030038; //数据继承
        public const Int32 GameSetting_QueDingQianYi = 920030039; //确定迁移
        public const Int32 GameSetting_QianYiDao = 920030040; //确定迁移到
        public const Int32 GameSetting_QianYiHou = 920030041; //迁移后该账号进度将被覆盖、无法找回
        public const Int32 GameSetting_QianYiSuccess = 920030042; // 迁移成功
        public const Int32 GameSetting_SetTokenSuccess = 920030043; // 设置Token成功
        public const Int32 GameSetting_TokenTipsTitle = 920030044; // Token标题
        #endregion

        #region 邮件//
        /// <summary>
        /// The Mail group has thirteen members, 920040001 through 920040013, with no holes.
        /// </summary>
        public const Int32 Mail_TotalMailCount = 920040001;
        public const Int32 Mail_MailTitle = 920040002;
        public const Int32 Mail_HeroInNoMail = 920040003;
        public const Int32 Mail_ReceiveMail = 920040004;
        public const Int32 Mail_ReceivedMail = 920040005;
        public const Int32 Mail_ReceiveAll = 920040006;
        public const Int32 Mail_RemainderSaveTime = 920040007;
        public const Int32 Mail_ReceiveWordsContainBlock = 920040008;
        public const Int32 Mail_MailIsDated = 920040009;
        public const Int32 Mail_Received = 920040010;
        public const Int32 Mail_Dated = 920040011;
        public const Int32 Mail_ComeFrom = 920040012;
        public const Int32 Mail_SendTime = 920040013;
        #endregion

        #region 无尽试炼Endless Towar//
        /// <summary>
        /// The EndlessTowar group runs from 920050001 to 920050098 with several holes: 005, 007,
        /// 010, 016, 017, 038 to 040 and 049 are held by no member here. Before adding a member,
        /// pick a number that no declaration in the class already uses, because reusing a hole
        /// compiles even if another member elsewhere holds the same value.
        /// </summary>
        public const Int32 EndlessTowar_FightLayer = 920050001;
        public const Int32 EndlessTowar_Ranking = 920050002;
        public const Int32 EndlessTowar_FightPointTitle = 920050003;
        public const Int32 EndlessTowar_EndlessTrial = 920050004;
        /// <summary>
        /// Numbering skips from 920050004 to 920050006 at this member and again to 920050008 on the
        /// next. Neighbouring declarations here are therefore not neighbouring numbers.
        /// </summary>
        public const Int32 EndlessTowar_BottingTips = 920050006;
        public const Int32 EndlessTowar_SetHeroFirstly = 920050008;
        public const Int32 EndlessTowar_ProduceResource = 920050009;
        public const Int32 EndlessTowar_SweepWordsWithBlock = 920050011;
        public const Int32 EndlessTowar_Sweep = 920050012;
        public const Int32 EndlessTowar_SweepRequestTips = 920050013;
        public const Int32 EndlessTowar_AddSpeedToSweep = 920050014;
        public const Int32 EndlessTowar_GiveUpSweep = 920050015;
        /// <summary>
        /// EndlessTowar_LockState jumps from 920050015 to 920050018. The numbers between are held
        /// by no member of this group.
        /// </summary>
        public const Int32 EndlessTowar_LockState = 920050018;
        public const Int32 EndlessTowar_FinishAfterSomeTime = 920050019;
        public const Int32 EndlessTowar_MaybeDrop = 920050020;
        public const Int32 EndlessTowar_SweepTimeLength = 920050021;
        public const Int32 EndlessTowar_TheSpecialFloor = 920050022;
        public const Int32 EndlessTowar_UnlockBottingRequest = 920050023;
        public const Int32 EndlessTowar_TrialOpponent = 920050024;
        public const Int32 EndlessTowar_PassLevelRewards = 920050025;
        public const Int32 EndlessTowar_EnterTrial = 920050026;
        public const Int32 EndlessTowar_RandomProduce = 920050027;
        public const Int32 EndlessTowar_AddHeroTips = 920050028;
        public const Int32 EndlessTowar_AddSpeed = 920050029;
        public const Int32 EndlessTowar_ReceiveResource = 920050030;
        public const Int32 EndlessTowar_FightTeam = 920050031;
        public const Int32 EndlessTowar_SetFightTeam = 920050032;
        public const Int32 EndlessTowar_ChallengeTrial = 920050033;
        public const Int32 EndlessTowar_ChangeTeam = 920050034;
        public const Int32 EndlessTowar_EndlessTowarKeysIsnotEnough = 920050035;
        public const Int32 EndlessTowar_TipsBefofeAddSpeedSweep = 920050036;
        public const Int32 EndlessTowar_TheCostForReceiveImmediately = 920050037;
        /// <summary>
        /// EndlessTowar_ProductionIsFull resumes at 920050041 after
        /// EndlessTowar_TheCostForReceiveImmediately at 920050037. The three numbers between are
        /// held by no member of this group.
        /// </summary>
        public const Int32 EndlessTowar_ProductionIsFull = 920050041;
        public const Int32 EndlessTowar_Gold = 920050042;
        public const Int32 EndlessTowar_ThisIsNotVaildCompoundType = 920050043;
        public const Int32 EndlessTowar_ThisIsNotChallenteType = 920050044;
        /// <summary>
        /// EndlessTowar_EndlessTowarTrial (920050045) is a different member from
        /// EndlessTowar_EndlessTrial (920050004) and EndlessTowar_ChallengeTrial (920050033). The
        /// names overlap, but the values are far apart.
        /// </summary>
        public const Int32 EndlessTowar_EndlessTowarTrial = 920050045;
        public const Int32 EndlessTowar_SetTeam = 920050046;
        public const Int32 EndlessTowar_TheRequestForSweep = 920050047;
        public const Int32 EndlessTowar_ReceiveRewards = 920050048;
        /// <summary>
        /// From EndlessTowar_DoubleCost at 920050050 the group is contiguous to its end at
        /// 920050098. This member follows 920050048 on the previous declaration, which leaves 049
        /// open.
        /// </summary>
        public const Int32 EndlessTowar_DoubleCost = 920050050;
        public const Int32 EndlessTowar_DoubleAttack = 920050051;
        public const Int32 EndlessTowar_DoubleCure = 920050052;
        public const Int32 EndlessTowar_SixEnerge = 920050053;
        public const Int32 EndlessTowar_DoubleDefense = 920050054;
        public const Int32 EndlessTowar_DoubleHP = 920050055;
        public const Int32 EndlessTowar_DoubleDeBuff = 920050056;
        /// <summary>
        /// The Double, Half, No and SixEnerge members fill 920050050 to 920050062 in declaration
        /// order and are not grouped by word. A Double member and its No counterpart are therefore
        /// not a fixed distance apart: DoubleCure 052 against NoCure 058 is 6, while DoubleDefense
        /// 054 against NoDefense 062 is 8.
        /// </summary>
        public const Int32 EndlessTowar_NoCost = 920050057;
        public const Int32 EndlessTowar_NoCure = 920050058;
        public const Int32 EndlessTowar_HalfHP = 920050059;
        public const Int32 EndlessTowar_NoDeBuff = 920050060;
        public const Int32 EndlessTowar_HalfAttack = 920050061;
        public const Int32 EndlessTowar_NoDefense = 920050062;
        public const Int32 EndlessTowar_TagDangQianCeng = 920050063;
        public const Int32 EndlessTowar_TagYuShi = 920050064;
        public const Int32 EndlessTowar_TagYongYou = 920050065;
        /// <summary>
        /// StateOne, StateTwo and StateThr are consecutive, 920050066 to 920050068. StateOne plus 1
        /// or plus 2 reaches the other two.
        /// </summary>
        public const Int32 EndlessTowar_StateOne = 920050066;
        public const Int32 EndlessTowar_StateTwo = 920050067;
        public const Int32 EndlessTowar_StateThr = 920050068;
        public const Int32 EndlessTowar_WoDeMingChi = 920050069;
        public const Int32 EndlessTowar_WanJiaMingCheng = 920050070;
        public const Int32 EndlessTowar_CengShu = 920050071;
        public const Int32 EndlessTowar_YiYouMiBao = 920050072;
        public const Int32 EndlessTowar_SaiJiJieSuan = 920050073;
        public const Int32 EndlessTowar_XuanZeJiangLi = 920050074;
        public const Int32 EndlessTowar_JiangLiShuoMing1 = 920050075;
        public const Int32 EndlessTowar_JiangLiShuoMing2 = 920050076;
        public const Int32 EndlessTowar_xuexingzhanchang = 920050077;
        public const Int32 EndlessTowar_jiurishenyuan = 920050078;
        public const Int32 EndlessTowar_wuxianweidu = 920050079;
        public const Int32 EndlessTowar_ShenMiMiBao = 920050080;
        public const Int32 EndlessTowar_BeiDong = 920050081;
        public const Int32 EndlessTowar_ZhengZaiDaSao = 920050082;
        public const Int32 EndlessTowar_TuiKaiDaMen = 920050083;
        public const Int32 EndlessTowar_MeiYouMiBao = 920050084;
        /// <summary>
        /// Fight1 to Fight5 are consecutive (920050085 to 920050089), so EndlessTowar_Fight1 + (n -
        /// 1) equals Fight n for n from 1 to 5. For example, 920050085 + 3 = 920050088, which is
        /// EndlessTowar_Fight4.
        /// </summary>
        public const Int32 EndlessTowar_Fight1 = 920050085;
        public const Int32 EndlessTowar_Fight2 = 920050086;
        public const Int32 EndlessTowar_Fight3 = 920050087;
        public const Int32 EndlessTowar_Fight4 = 920050088;
        public const Int32 EndlessTowar_Fight5 = 920050089;
        /// <summary>
        /// Ranking1 to Ranking5 follow directly at 920050090 to 920050094, and the same offset rule
        /// holds for them. Ranking6 does not continue the run, because the three Heiloom members
        /// take 095 to 097. Ranking1 + 5 is 920050095, the value of EndlessTowar_Heiloom1, while
        /// Ranking6 itself is 920050098.
        /// </summary>
        public const Int32 EndlessTowar_Ranking1 = 920050090;
        public const Int32 EndlessTowar_Ranking2 = 920050091;
        public const Int32 EndlessTowar_Ranking3 = 920050092;
        public const Int32 EndlessTowar_Ranking4 = 920050093;
        public const Int32 EndlessTowar_Ranking5 = 920050094;
        /// <summary>
        /// EndlessTowar_Heiloom1 to EndlessTowar_Heiloom3 are contiguous at 920050095 to 920050097.
        /// Their numbers do not overlap the Heirloom group, which uses 920060001 to 920060013.
        /// </summary>
        public const Int32 EndlessTowar_Heiloom1 = 920050095;
        public const Int32 EndlessTowar_Heiloom2 = 920050096;
        public const Int32 EndlessTowar_Heiloom3 = 920050097;
        public const Int32 EndlessTowar_Ranking6 = 920050098;
        #endregion

        #region 传家宝//
        /// <summary>
        /// The Heirloom group is contiguous, 920060001 to 920060013, thirteen members. Some
        /// declarations here omit the spaces around the equals sign, which the compiler ignores.
        /// </summary>
        public const Int32 Heirloom_Tips = 920060001;
        public const Int32 Heirloom_DevelopTitle = 920060002;
        public const Int32 Heirloom_AdventureTitle = 920060003;
        public const Int32 Heirloom_FightTitle = 920060004;
        public const Int32 Heirloom_Recipe = 920060005;
        public const Int32 Heirloom_HeirloomCollection=920060006;
        public const Int32 Heirloom_Others=920060007;
        public const Int32 Heirloom_All=920060008;
        public const Int32 Heirloom_HeirloomChange = 920060009;
        public const Int32 Heirloom_HeirloomFight= 920060010;
        public const Int32 Heirloom_NowProperties = 920060011;
        public const Int32 Heirloom_NextProperties = 920060012;
        public const Int32 Heirloom_TopLevel = 920060013;
        #endregion

        #region 抽卡//
        /// <summary>
        /// Drawcard values are not declared in numeric order. After 920070032 come 035, 036 and
        /// 037, then 033 and 034, then 039 and 040. The group holds every number from 001 to 037
        /// plus 039 and 040; 920070038 is taken by none of them. Sorting the declarations by value
        /// would change no behaviour.
        /// </summary>
        public const Int32 Drawcard_DestinyDrawCard = 920070001;
        public const Int32 Drawcard_FindDestinyInCards = 920070002;
        public const Int32 Drawcard_DestinyCardTipsInfo = 920070003;
        public const Int32 Drawcard_TaleCardTipsInfo = 920070004;
        public const Int32 Drawcard_TryPlayTips = 920070005;
        public const Int32 Drawcard_PerDrawCardCostFragment= 920070006;
        public const Int32 Drawcard_RemainDiamond= 920070007;
        public const Int32 Drawcard_TaleDrawcard= 920070008;
        public const Int32 Drawcard_PerDrawcardCostDiamond= 920070009;
        public const Int32 Drawcard_CanCheckHeroInHeroList= 920070010;
        /// <summary>
        /// Drawcard_ClickScreenToReturn (920070011) is separate from Common_ClickScreenToReturn
        /// (920000001); the two names share only a suffix.
        /// </summary>
        public const Int32 Drawcard_ClickScreenToReturn= 920070011;
        public const Int32 Drawcard_ActiveHeroHandbook= 920070012;
        /// <summary>
        /// The five stat members from Drawcard_MaxHp to Drawcard_MagicDef (920070013 to 920070017)
        /// have similarly named counterparts elsewhere. Examples are HeroDetail_PhysicsAtk
        /// (920590076) and the Activeties stat members at 920360020 to 920360024. Each counterpart
        /// is its own number, so the prefix chooses the value.
        /// </summary>
        public const Int32 Drawcard_MaxHp= 920070013;
        public const Int32 Drawcard_PhysicsAtk= 920070014;
        public const Int32 Drawcard_MagicAtk= 920070015;
        public const Int32 Drawcard_PhysicsDef= 920070016;
        public const Int32 Drawcard_MagicDef= 920070017;
        public const Int32 Drawcard_Receive= 920070018;
        public const Int32 Drawcard_DestintyDrawcardRewardTips= 920070019;
        public const Int32 Drawcard_GetBiggestRewardWillReplay= 920070020;
        public const Int32 Drawcard_TaleDrawcardRewardTips= 920070021;
        public const Int32 Drawcard_DestinyReward= 920070022;
        public const Int32 Drawcard_FightPoint= 920070023;
        public const Int32 Drawcard_RecruitSuccess= 920070024;
        public const Int32 Drawcard_GetNewHero= 920070025;
        public const Int32 Drawcard_TurnIntoFragment= 920070026;
        public const Int32 Drawcard_HeroQualityUp= 920070027;
        public const Int32 Drawcard_HasBeenRecruited= 920070028;
        public const Int32 Drawcard_UnlockHeroHandBook= 920070029;
        public const Int32 Drawcard_SpecialHeroAddIntoHandBook= 920070030;
        public const Int32 Drawcard_TheQualityOfHeroUp= 920070031;
        public const Int32 Drawcard_DestinyFragment= 920070032;
        /// <summary>
        /// Drawcard_RankSHero, Drawcard_RankSSHero and Drawcard_RankAHero are declared in that
        /// order and hold 035, 036 and 037. The two members after them return to 920070033 and
        /// 920070034.
        /// </summary>
        public const Int32 Drawcard_RankSHero = 920070035;
        public const Int32 Drawcard_RankSSHero = 920070036;
        public const Int32 Drawcard_RankAHero = 920070037;
        public const Int32 Drawcard_BiShaJiaYi = 920070033;
        public const Int32 Drawcard_ChaoBiShaJiaYi = 920070034;
        /// <summary>
        /// Drawcard_FreeTips at 920070039 skips 920070038, which no Drawcard member holds. The
        /// group ends with Drawcard_DiamondTips at 920070040.
        /// </summary>
        public const Int32 Drawcard_FreeTips = 920070039;
        public const Int32 Drawcard_DiamondTips = 920070040;
        #endregion

        #region 每日任务//
        /// <summary>
        /// DailyTask runs 920080001 to 920080014 with no holes. A few declarations omit spaces
        /// around the equals sign, which changes nothing.
        /// </summary>
        public const Int32 DailyTask_DailyTaskTitle = 920080001;
        public const Int32 DailyTask_AchievementTaskTitle = 920080002;
        public const Int32 DailyTask_DailyTaskTips = 920080003;
        public const Int32 DailyTask_AchievementTaskTips=920080004;
        public const Int32 DailyTask_CollectHeirloom= 920080005;
        public const Int32 DailyTask_OwnHero=920080006;
        public const Int32 DailyTask_PassMainChapter = 920080007;
        public const Int32 DailyTask_TheLobbyGrow = 920080008;
        public const Int32 DailyTask_LvUpHero = 920080009;
        public const Int32 DailyTask_QualityUpHero = 920080010;
        public const Int32 DailyTask_Cooking = 920080011;
        public const Int32 DailyTask_LvUpFood = 920080012;
        public const Int32 DailyTask_WinPVP = 920080013;
        public const Int32 DailyTask_TriggerDungeonsEvent = 920080014;
        #endregion

        #region 玩家信息//
        /// <summary>
        /// PlayerInfo runs 920090001 to 920090014. Three of its members use non-Latin letters after
        /// the prefix. C# accepts any Unicode letter in an identifier, so callers must write those
        /// names with the same characters, and the source file has to stay in an encoding that
        /// preserves them.
        /// </summary>
        public const Int32 PlayerInfo_ShootBat = 920090001;
        public const Int32 PlayerInfo_抉择 = 920090002;
        public const Int32 PlayerInfo_寻宝 = 920090003;
        public const Int32 PlayerInfo_抽牌 = 920090004;
        public const Int32 PlayerInfo_WorldTreeLv = 920090005;
        public const Int32 PlayerInfo_ShootLv = 920090006;
        public const Int32 PlayerInfo_ChooseLv = 920090007;
        public const Int32 PlayerInfo_FindChestLv = 920090008;
        public const Int32 PlayerInfo_PromoteHeroLvLimit = 920090009;
        public const Int32 PlayerInfo_ShootLvTips = 920090010;
        public const Int32 PlayerInfo_CardLvTips = 920090011;
        public const Int32 PlayerInfo_OpenChestLvTips = 920090012;
        public const Int32 PlayerInfo_ChooseLvTips = 920090013;
        public const Int32 PlayerInfo_VIPInfo = 920090014;
        #endregion

        #region 顶部UI//
        /// <summary>
        /// TopUI holds three consecutive values, 920100001 to 920100003. TopUI_LoseVigorInfo and
        /// TopUI_AddVigorInfo differ from the Adventure members Adventure_LoseVigorInfo (920140016)
        /// and Adventure_GainVigorInfo (920140017), which pair Lose with Gain rather than Add.
        /// </summary>
        public const Int32 TopUI_LoseVigorInfo = 920100001;
        public const Int32 TopUI_AddVigorInfo = 920100002;
        public const Int32 TopUI_ZhuanShiXianShi = 920100003;
        #endregion

        #region 充值商店//
        /// <summary>
        /// RechargeShop runs 920110001 to 920110012 without a hole. The members from 920110010
        /// onward switch naming style, but the numbering continues unbroken.
        /// </summary>
        public const Int32 RechargeShop_DiamondShopWords = 920110001;
        public const Int32 RechargeShop_ConsumeTips = 920110002;
        public const Int32 RechargeShop_RemainDays = 920110003;
        public const Int32 RechargeShop_FirstConsume = 920110004;
        public const Int32 RechargeShop_MonthWord = 920110005;
        public const Int32 RechargeShop_CanBuyDiamond = 920110006;
        public const Int32 RechargeShop_PaySuccess = 920110007;
        public const Int32 RechargeShop_PayFailture = 920110008;
        public const Int32 RechargeShop_SuperDiamondGift = 920110009;
        public const Int32 RechargeShop_GouMaiChengGong = 920110010;
        public const Int32 RechargeShop_FuHao = 920110011;
        public const Int32 RechargeShop_JiangLi = 920110012;
        #endregion

        #region 转队//
        /// <summary>
        /// ChangeTeam is contiguous from 920120001 to 920120033. One member inside it carries the
        /// Kitchen_ prefix yet takes 920120030 from this run rather than a number from the Kitchen
        /// group (920620001 to 920620052). For that member, grouping by prefix and grouping by
        /// number disagree.
        /// </summary>
        public const Int32 ChangeTeam_FightPointRequest = 920120001;
        public const Int32 ChangeTeam_NoHeroTips = 920120002;
        /// <summary>
        /// ChangeTeam_ChangeTeam (920120003) has look-alikes EndlessTowar_ChangeTeam (920050034)
        /// and Guild_ChangeTeam (920380010). All three are distinct numbers.
        /// </summary>
        public const Int32 ChangeTeam_ChangeTeam = 920120003;
        public const Int32 ChangeTeam_FightTeam = 920120004;
        public const Int32 ChangeTeam_ConfirmTeam = 920120005;
        public const Int32 ChangeTeam_CurFightPoint = 920120006;
        public const Int32 ChangeTeam_GiveUpTrial = 920120007;
        public const Int32 ChangeTeam_ActiveSkillCondition = 920120008;
        public const Int32 ChangeTeam_CurChef = 920120009;
        public const Int32 ChangeTeam_ConfirmChange = 920120010;
        public const Int32 ChangeTeam_TotalTime = 920120011;
        public const Int32 ChangeTeam_CookingList = 920120012;
        public const Int32 ChangeTeam_AttributeAddition = 920120013;
        public const Int32 ChangeTeam_DoubleOutPut = 920120014;
        public const Int32 ChangeTeam_Agility = 920120015;
        public const Int32 ChangeTeam_Technique = 920120016;
        public const Int32 ChangeTeam_GoldCost = 920120017;
        public const Int32 ChangeTeam_CookingTitle = 920120018;
        public const Int32 ChangeTeam_SweepChapterRequest = 920120019;
        public const Int32 ChangeTeam_FightTeamRequest = 920120020;
        public const Int32 ChangeTeam_OutPut = 920120021;
        public const Int32 ChangeTeam_Defense = 920120022;
        public const Int32 ChangeTeam_Assist = 920120023;
        public const Int32 ChangeTeam_Totle = 920120024;
        public const Int32 ChangeTeam_FightHero = 920120025;
        public const Int32 ChangeTeam_SweepChapterTime = 920120026;
        public const Int32 ChangeTeam_CurFightPointInfo = 920120027;
        public const Int32 ChangeTeam_ConstrainedTip = 920120028;
        public const Int32 ChangeTeam_LackLv = 920120029;
        /// <summary>
        /// Kitchen_ShuangBeiShiWu sits between ChangeTeam_LackLv (920120029) and
        /// ChangeTeam_ShenMingHuiMan (920120031) and fills 920120030, which keeps this group free
        /// of holes. Moving the declaration into the Kitchen region would be purely cosmetic, since
        /// regions do not affect values.
        /// </summary>
        public const Int32 Kitchen_ShuangBeiShiWu = 920120030;
        public const Int32 ChangeTeam_ShenMingHuiMan = 920120031;
        public const Int32 ChangeTeam_LiJIHuiMan = 920120032;
        public const Int32 ChangeTeam_HuiManYuShi = 920120033;
        #endregion


        #region ChestMonsterEvent
        /// <summary>
        /// This region holds a single member at 920130001. A second ChestMonsterEvent region
        /// further down uses 928170001 to 928170006. The two share a region title and a prefix but
        /// no numbers; C# only requires the identifiers themselves to differ.
        /// </summary>
        public const int ChestMonsterEvent_HitTips = 920130001;
        #endregion

        #region Adventure 冒险//
        /// <summary>
        /// Adventure members are declared with the keyword int rather than Int32. Both name
        /// System.Int32, so the change of keyword leaves the type unchanged. The group runs
        /// 920140001 to 920140018 with no holes.
        /// </summary>
        public const int Adventure_SwitchViewMode = 920140001;
        public const int Adventure_ExploreDiscover = 920140002;
        public const int Adventure_YourPosition = 920140003;
        public const int Adventure_TreasurePosition = 920140004;
        public const int Adventure_ExitDungeons = 920140005;
        public const int Adventure_Exploring = 920140006;
        public const int Adventure_HasGot = 920140007;
        public const int Adventure_CompleteTast = 920140008;
        public const int Adventure_ClickToReceive = 920140009;
        public const int Adventure_AdviceFindTeasureTips = 920140010;
        public const int Adventure_CollectTreasureMap = 920140011;
        public const int Adventure_FindTeasureTips = 920140012;
        public const int Adventure_GetTreasureMapDebris = 920140013;
        public const int Adventure_TaskList = 920140014;
        public const int Adventure_KillBossToPassLevel = 920140015;
        /// <summary>
        /// Adventure_LoseVigorInfo and Adventure_GainVigorInfo hold 920140016 and 920140017. They
        /// are distinct from TopUI_LoseVigorInfo (920100001) and TopUI_AddVigorInfo (920100002).
        /// </summary>
        public const int Adventure_LoseVigorInfo = 920140016;
        public const int Adventure_GainVigorInfo = 920140017;
        public const int Adventure_DungeonsTaskProgress = 920140018;


        #endregion


        #region PVP 竞技场//

        /// <summary>
        /// The PVP group runs without a hole from 920150001 to 920150025. 920150026 is taken by no
        /// PVP member, and 920150057 is the only other hole up to 920150101. After 920150101 the
        /// numbering jumps to 920150132 and ends at 920150146, so 102 to 131 are not held by any
        /// PVP member.
        /// </summary>
        public const int PVP_SeasonRemianDays = 920150001;
        public const int PVP_SeasonRemianTime = 920150002;
        public const int PVP_QualityUpRequest = 920150003;
        public const int PVP_WinWords = 920150004;
        /// <summary>
        /// PVP_PVPRule1 to PVP_PVPRule7 are contiguous, 920150005 to 920150011, so PVP_PVPRule1 +
        /// (n - 1) gives rule n for n from 1 to 7. For n = 4, 920150005 + 3 = 920150008, which is
        /// PVP_PVPRule4. A second, separately numbered set spelled PVPRules sits at the end of the
        /// group.
        /// </summary>
        public const int PVP_PVPRule1 = 920150005;
        public const int PVP_PVPRule2 = 920150006;
        public const int PVP_PVPRule3 = 920150007;
        public const int PVP_PVPRule4 = 920150008;
        public const int PVP_PVPRule5 = 920150009;
        public const int PVP_PVPRule6 = 920150010;
        public const int PVP_PVPRule7 = 920150011;
        /// <summary>
        /// PVP_Rival1 to PVP_Rival5 follow directly at 920150012 to 920150016, so PVP_Rival1 + (n -
        /// 1) gives Rival n for n from 1 to 5.
        /// </summary>
        public const int PVP_Rival1 = 920150012;
        public const int PVP_Rival2 = 920150013;
        public const int PVP_Rival3 = 920150014;
        public const int PVP_Rival4 = 920150015;
        public const int PVP_Rival5 = 920150016;
        public const int PVP_AtMaxLimit = 920150017;
        public const int PVP_NextLvBigRewards = 920150018;
        public const int PVP_GetRewadsInfo = 920150019;
        public const int PVP_RwardsWord = 920150020;
        public const int PVP_Congratulation = 920150021;
        public const int PVP_ComfortWords = 920150022;
        public const int PVP_YouWin = 920150023;
        public const int PVP_LoseMedalTips = 920150024;
        public const int PVP_YouLose = 920150025;
        /// <summary>
        /// PreparedTeamOne to PreparedTeamFive use words rather than digits and run 920150027 to
        /// 920150031. PVP_YouLose at 920150025 comes directly before them in declaration but not in
        /// value, because 026 is skipped.
        /// </summary>
        public const int PVP_PreparedTeamOne = 920150027;
        public const int PVP_PreparedTeamTwo = 920150028;
        public const int PVP_PreparedTeamThree = 920150029;
        public const int PVP_PreparedTeamFour = 920150030;
        public const int PVP_PreparedTeamFive = 920150031;
        public const int PVP_PromotionEventWord = 920150032;
        public const int PVP_FriendCompetitionWord = 920150033;
        public const int PVP_SelectPVPType = 920150034;
        public const int PVP_FriendPVP = 920150035;
        public const int PVP_InviteFrientInputCipher = 920150036;
        public const int PVP_CanBeginFriendPVP = 920150037;
        public const int PVP_InputCipherToBeginFight = 920150038;
        public const int PVP_CheckBattleRecord = 920150039;
        public const int PVP_InputCipher = 920150040;
        public const int PVP_CustomizeCipher = 920150041;
        public const int PVP_DontExistCipher = 920150042;
        public const int PVP_ResetCipher = 920150043;
        public const int PVP_WaitFriendInputCipher = 920150044;
        public const int PVP_PleaseWaitPatiently = 920150045;
        public const int PVP_AskBeginFight = 920150046;
        public const int PVP_CipherButtman = 920150047;
        public const int PVP_BeginFight = 920150048;
        public const int PVP_WaitFriendBeginFight = 920150049;
        public const int PVP_PlayGameAgain = 920150050;
        public const int PVP_EndFight = 920150051;
        public const int PVP_WaitSelectCountDown = 920150052;
        public const int PVP_WaitRivalSelectCountDown = 920150053;
        public const int PVP_WinStreak = 920150054;
        public const int PVP_LosingStreak = 920150055;
        public const int PVP_YourCipherInfo = 920150056;
        /// <summary>
        /// PVP_Brass through PVP_King occupy 920150058 to 920150064 in declaration order, directly
        /// after the hole at 920150057. Inserting another member among them with a number in that
        /// run would mean renumbering every later member and rebuilding all callers.
        /// </summary>
        public const int PVP_Brass = 920150058;
        public const int PVP_Silver = 920150059;
        public const int PVP_Gold = 920150060;
        public const int PVP_Platinum = 920150061;
        public const int PVP_Master = 920150062;
        public const int PVP_Diamond = 920150063;
        public const int PVP_King = 920150064;
        public const int PVP_SeasonRules = 920150065;
        public const int PVP_BeginAthletics = 920150066;
        public const int PVP_WinStreakWithExclamation = 920150067;
        public const int PVP_CheckRewards = 920150068;
        public const int PVP_CheckRewardWords = 920150069;
        public const int PVP_DanGradingPromote = 920150070;
        public const int PVP_DanGradingDecline = 920150071;
        public const int PVP_Demotion = 920150072;
        public const int PVP_DemotionTo = 920150073;
        public const int PVP_MedalLose = 920150074;
        public const int PVP_PromoteTo = 920150075;
        public const int PVP_SetTeam = 920150076;
        public const int PVP_SeasonReward = 920150077;
        public const int PVP_CancleSearch = 920150078;
        public const int PVP_GetNewMedal = 920150079;
        public const int PVP_SearchRevil = 920150080;
        /// <summary>
        /// PVP_PVPRules10 (920150081) lies inside the main run. It is a different member from
        /// PVP_PVPRules010 (920150146) at the end of the group, and the two names differ only by
        /// the extra zero, so the exact spelling decides which value is used.
        /// </summary>
        public const int PVP_PVPRules10 = 920150081;
        public const int PVP_BattleWinGetMedal = 920150082;
        public const int PVP_LvUpNextDanCondition = 920150083;
        public const int PVP_DemotionPreDanCondition = 920150084;
        public const int PVP_PerBigDanWithinFiveSmallOne = 920150085;
        public const int PVP_ImmediatelyGetRewardIfReachNewBigDan = 920150086;
        public const int PVP_KingDanGetRewardsInfo = 920150087;
        public const int PVP_PredictMatchingTime = 920150088;
        public const int PVP_CurMatchingTime = 920150089;
        public const int PVP_SponsorCompetition = 920150090;
        public const int PVP_TakePartInCompetition = 920150091;
        public const int PVP_CompetitionCipher = 920150092;
        public const int PVP_ApplyForCipher = 920150093;
        public const int PVP_YouCanBeginAfterInputingCipher = 920150094;
        public const int PVP_CanBeginCompetition = 920150095;
        public const int PVP_BeginCompetitionAfterFriendInputTheCipher = 920150096;
        /// <summary>
        /// PVP_ApplyForCipher2 (920150097) and PVP_InputCipher2 (920150099) are separate from
        /// PVP_ApplyForCipher (920150093) and PVP_InputCipher (920150040). The 2 suffix does not
        /// mean an adjacent number.
        /// </summary>
        public const int PVP_ApplyForCipher2 = 920150097;
        public const int PVP_CanBeginCompetitionAfterFriendInputCipher = 920150098;
        public const int PVP_InputCipher2 = 920150099;
        public const int PVP_InputTheCipherFromFriend = 920150100;
        public const int PVP_AddPVPKeyTime = 920150101;
        /// <summary>
        /// The numbering jumps here from 920150101 to 920150132. The members from this one to the
        /// end of the group are contiguous through 920150146.
        /// </summary>
        public const int PVP_NextLvRewards = 920150132;//下一等级奖励
        public const int PVP_DayliRefeshTime = 920150133;
        public const int PVP_ShortViger = 920150134;//体力不足时
        public const int PVP_BuyVigerTips = 920150135;//购买体力提示
        public const int PVP_ZhuanShiFuHuo = 920150136;
        /// <summary>
        /// PVP_PVPRules1 to PVP_PVPRules9 run 920150137 to 920150145, and PVP_PVPRules010 takes
        /// 920150146. PVP_PVPRules1 + (n - 1) therefore reaches all ten members for n from 1 to 10,
        /// even though the tenth is spelled with 010. The older PVPRule1 to PVPRule7 set and
        /// PVPRules10 at 920150081 are separate values.
        /// </summary>
        public const int PVP_PVPRules1 = 920150137;//PVPRules1
        public const int PVP_PVPRules2 = 920150138;//PVPRules2
        public const int PVP_PVPRules3 = 920150139;//PVPRules3
        public const int PVP_PVPRules4 = 920150140;//PVPRules4
        public const int PVP_PVPRules5 = 920150141;//PVPRules5
        public const int PVP_PVPRules6 = 920150142;//PVPRules6
        public const int PVP_PVPRules7 = 920150143;//PVPRules7
        public const int PVP_PVPRules8 = 920150144;//PVPRules8
        public const int PVP_PVPRules9 = 920150145;//PVPRules9
        public const int PVP_PVPRules010 = 920150146;//PVPRules10
        #endregion

        #region 开宝箱//
        /// <summary>
        /// ChestItem members use 920960001 to 920960011 in order. The last member of the region
        /// takes a number from a different range.
        /// </summary>
        public const Int32 ChestItem_Shiwu = 920960001;//餐品
        public const Int32 ChestItem_Liaotian = 920960002;//聊天
        public const Int32 ChestItem_Chengjian = 920960003;//橙箭
        public const Int32 ChestItem_Huobi = 920960004;//货币
        public const Int32 ChestItem_Shicai = 920960005;//食材
        public const Int32 ChestItem_Zhuangbei = 920960006;//装备
        public const Int32 ChestItem_Yuansu = 920960007;//元素
        public const Int32 ChestItem_Baoshi = 920960008;//宝石
        public const Int32 ChestItem_Kuangshi = 920960009;//矿石
        /// <summary>
        /// ChestItem_Buliao and ChestItem_Suiji share the same trailing comment but hold 920960010
        /// and 920960011. The compiler only sees the names and numbers.
        /// </summary>
        public const Int32 ChestItem_Buliao = 920960010;//脑洞
        public const Int32 ChestItem_Suiji = 920960011;//脑洞
        /// <summary>
        /// ChestItem_Cailiao holds 920810005, the same number as Storage_CaiLiao in the Storage
        /// region. Two names with one value compile without complaint. However, they cannot both be
        /// case labels in one switch statement, because the compiler rejects duplicate case values.
        /// Any code that maps a number back to a name also cannot tell which of the two was used.
        /// </summary>
        public const Int32 ChestItem_Cailiao = 920810005;//材料
        #endregion

        #region 商店系统抽卡//
        /// <summary>
        /// ChestShop starts at 920970002 and runs contiguously to 920970045. 920970001 is not held
        /// by any ChestShop member.
        /// </summary>
        public const Int32 ChestShop_FirtTitle = 920970002;//商店标题
        public const Int32 ChestShop_HeroTitle = 920970003;//英雄标题
        public const Int32 ChestShop_ChatTitle = 920970004;//聊天标题
        public const Int32 ChestShop_FoodTitle = 920970005;//食物标题
        public const Int32 ChestShop_MeterialTitle = 920970006;//材料
        public const Int32 ChestShop_EnsureBuyTitle = 920970007;//确认购买标题
        public const Int32 ChestShop_Cost = 920970008;//消耗
        public const Int32 ChestShop_NoFragmentTips = 920970009;//没有碎片提示
        public const Int32 ChestShop_HeroOutOdds = 920970010;//英雄出率
        public const Int32 ChestShop_FreeLottery = 920970011;//免费抽奖
        public const Int32 ChestShop_DiamondLottery = 920970012;//消耗钻石抽奖
        public const Int32 ChestShop_OneLottery = 920970013;//一连抽
        public const Int32 ChestShop_TenLottery = 920970014;//十连抽
        public const Int32 ChestShop_OutOdds = 920970015;//出率提示
        public const Int32 ChestShop_GetHero = 920970016;//获得英雄
        /// <summary>
        /// ChestShop_ZhaoHuan and ChestShop_LianChou share one trailing comment but hold
        /// consecutive numbers, 920970017 and 920970018.
        /// </summary>
        public const Int32 ChestShop_ZhaoHuan = 920970017;//抽卡
        public const Int32 ChestShop_LianChou = 920970018;//抽卡
        public const Int32 ChestShop_XianDingKaiFang = 920970019;
        public const Int32 ChestShop_JieZhiShiJian = 920970020;
        public const Int32 ChestShop_XianDing = 920970021;
        public const Int32 ChestShop_JiLvZhenJia = 920970022;
        public const Int32 ChestShop_XianDingShiJian = 920970023;
        public const Int32 ChestShop_XiaCiMianFei = 920970024;
        public const Int32 ChestShop_XianShi = 920970025;
        public const Int32 ChestShop_XingYunBox = 920970026;
        public const Int32 ChestShop_BoxShiJian = 920970027;
        public const Int32 ChestShop_JinRuBox = 920970028;
        public const Int32 ChestShop_ChongZhiBox = 920970029;
        public const Int32 ChestShop_QueRenChongZhi = 920970030;
        /// <summary>
        /// ChestShop_HuoDongShuoMing is 920970031, and the numbered variants 1 to 3 follow at 032
        /// to 034. The unnumbered member plus n therefore gives variant n for n from 1 to 3.
        /// </summary>
        public const Int32 ChestShop_HuoDongShuoMing = 920970031;
        public const Int32 ChestShop_HuoDongShuoMing1 = 920970032;
        public const Int32 ChestShop_HuoDongShuoMing2 = 920970033;
        public const Int32 ChestShop_HuoDongShuoMing3 = 920970034;
        public const Int32 ChestShop_FanPaiXiaoHao = 920970035;
        public const Int32 ChestShop_WuXuQueRen = 920970036;
        public const Int32 ChestShop_KaPaiDaoJu = 920970037;
        public const Int32 ChestShop_WuXuTanChuang = 920970038;
        public const Int32 ChestShop_FanPaiWuXuQueRen = 920970039;
        public const Int32 ChestShop_QueRenFanPai = 920970040;
        public const Int32 ChestShop_ZuanShiXiaoHao = 920970041;
        public const Int32 ChestShop_YiChouWan = 920970042;
        public const Int32 ChestShop_FanPai = 920970043;
        public const Int32 ChestShop_SuiJiS = 920970044;
        public const Int32 ChestShop_ShengYu = 920970045;

        #endregion

        #region 公会战//
        /// <summary>
        /// GuildCombat is contiguous from 920980001 to 920980082, one value per declaration, so a
        /// member's last three digits equal its position. For example, GuildCombat_MoCha, the
        /// twenty-third member, is 920980023.
        /// </summary>
        public const Int32 GuildCombat_Gonghuizhan = 920980001;
        public const Int32 GuildCombat_YiBaoMing = 920980002;
        public const Int32 GuildCombat_BaoMingJieDuan = 920980003;
        public const Int32 GuildCombat_XiaCiBaoMing = 920980004;
        public const Int32 GuildCombat_DaoJiShi = 920980005;
        public const Int32 GuildCombat_CanJiaGongHuiZhan = 920980006;
        public const Int32 GuildCombat_ShengYu = 920980007;
        public const Int32 GuildCombat_ShengLi = 920980008;
        public const Int32 GuildCombat_XiBai = 920980009;
        public const Int32 GuildCombat_DengDaiJieBao = 920980010;
        public const Int32 GuildCombat_Sheng = 920980011;
        public const Int32 GuildCombat_DiFangChengYuan = 920980012;
        public const Int32 GuildCombat_XiangXiXinXi = 920980013;
        public const Int32 GuildCombat_ZhunBeiZhanDou = 920980014;
        public const Int32 GuildCombat_ZhanDouWanCheng = 920980015;
        public const Int32 GuildCombat_GonghuiShangDian = 920980016;
        public const Int32 GuildCombat_WeiKaiFang = 920980017;
        public const Int32 GuildCombat_BaoMingCanSai = 920980018;
        public const Int32 GuildCombat_RenShuBuZu = 920980019;
        public const Int32 GuildCombat_JinRuZhanDou = 920980020;
        public const Int32 GuildCombat_GongHuiZhanShengLi = 920980021;
        public const Int32 GuildCombat_GonghuizhanJiangLi = 920980022;
        public const Int32 GuildCombat_MoCha = 920980023;
        public const Int32 GuildCombat_JinKu = 920980024;
        public const Int32 GuildCombat_LaDuZi = 920980025;
        public const Int32 GuildCombat_ShouPoLan = 920980026;
        public const Int32 GuildCombat_FaYouXiang = 920980027;
        public const Int32 GuildCombat_XiaCiDaoJiShi = 920980028;
        public const Int32 GuildCombat_TaiKeXiLe = 920980029;
        public const Int32 GuildCombat_GonghuizhanShiBai = 920980030;
        public const Int32 GuildCombat_BaoMingChengGong = 920980031;
        public const Int32 GuildCombat_CuoGuoBaoMing = 920980032;
        public const Int32 GuildCombat_BuNengBaoMing = 920980033;
        public const Int32 GuildCombat_XiaCiKaiQi = 920980034;
        public const Int32 GuildCombat_XiaoShi = 920980035;
        public const Int32 GuildCombat_FenZhong = 920980036;
        public const Int32 GuildCombat_Miao = 920980037;
        public const Int32 GuildCombat_day = 920980038;
        public const Int32 GuildCombat_NextApply = 920980039;
        public const Int32 GuildCombat_DengdaiXiaLun = 920980040;
        public const Int32 GuildCombat_ZhanLing = 920980041;
        public const Int32 GuildCombat_HuanFang = 920980042;
        public const Int32 GuildCombat_WuRenZhanLing = 920980043;
        public const Int32 GuildCombat_FuHuoHaiYou = 920980044;
        public const Int32 GuildCombat_JuDianZhanLing = 920980045;
        public const Int32 GuildCombat_DiFangJiaCheng = 920980046;
        public const Int32 GuildCombat_JiShaHuoDe = 920980047;
        public const Int32 GuildCombat_QuanYuanSouYi = 920980048;
        public const Int32 GuildCombat_TuiJianZhanLi = 920980049;
        public const Int32 GuildCombat_JiTanXiaoGuo = 920980050;
        public const Int32 GuildCombat_ShenMiLiLiang = 920980051;
        public const Int32 GuildCombat_PaoXiaoYeGuai = 920980052;
        public const Int32 GuildCombat_BeiJiBai = 920980053;
        public const Int32 GuildCombat_ShiBaiXuanZhe = 920980054;
        public const Int32 GuildCombat_HuiJiaXiuZheng = 920980055;
        public const Int32 GuildCombat_FangQiZhanLing = 920980056;
        public const Int32 GuildCombat_ShouJunJiBai = 920980057;
        public const Int32 GuildCombat_ZhanLingJuDian = 920980058;
        public const Int32 GuildCombat_JiTan = 920980059;
        public const Int32 GuildCombat_JuDian = 920980060;
        public const Int32 GuildCombat_XuanZheHuanFang = 920980061;
        public const Int32 GuildCombat_HuanJuDian = 920980062;
        public const Int32 GuildCombat_QuDeShengLi = 920980063;
        public const Int32 GuildCombat_JingGong = 920980064;
        public const Int32 GuildCombat_JiTanZhanLing = 920980065;
        public const Int32 GuildCombat_DaDiTu = 920980066;
        public const Int32 GuildCombat_WeiZhanLing = 920980067;
        public const Int32 GuildCombat_WoFangZhanLing = 920980068;
        public const Int32 GuildCombat_DiFangZhanLing = 920980069;
        /// <summary>
        /// GuildCombat_Yi, GuildCombat_Er and GuildCombat_San are consecutive at 920980070 to
        /// 920980072, so GuildCombat_Yi + 2 = 920980072, which is GuildCombat_San.
        /// </summary>
        public const Int32 GuildCombat_Yi = 920980070;
        public const Int32 GuildCombat_Er = 920980071;
        public const Int32 GuildCombat_San = 920980072;
        public const Int32 GuildCombat_YiBeiJiSha = 920980073;
        public const Int32 GuildCombat_GongHuiZhanJieShu = 920980074;
        public const Int32 GuildCombat_GuiZhe = 920980075;
        public const Int32 GuildCombat_YeGuaiJiFen = 920980076;
        public const Int32 GuildCombat_JiTanBianQiang = 920980077;
        public const Int32 GuildCombat_ZhengZhangJiFen = 920980078;
        public const Int32 GuildCombat_JiFenGaoShengLi = 920980079;
        public const Int32 GuildCombat_ZhanLingYiGe = 920980080;
        public const Int32 GuildCombat_YeGuai = 920980081;
        public const Int32 GuildCombat_QiangDi = 920980082;
        #endregion

        #region BossLevel
        /// <summary>
        /// BossLevel uses 920990001 to 920990008. BossLevel_JiangLinHuoDong (001) and
        /// BossLevel_JiangLingHuoDong (008) differ by a single letter. A one-character slip in a
        /// caller therefore silently selects the other number instead of failing to compile.
        /// </summary>
        public const Int32 BossLevel_JiangLinHuoDong = 920990001;
        public const Int32 BossLevel_JieSuoXianSuo = 920990002;
        public const Int32 BossLevel_XianSuoShuoMing = 920990003;
        public const Int32 BossLevel_JiLvJieSuoXianSuo = 920990004;
        public const Int32 BossLevel_XianSuoTongYong = 920990005;
        public const Int32 BossLevel_KeNengXianSuo = 920990006;
        public const Int32 BossLevel_XianSuoWeiJieSuo = 920990007;
        public const Int32 BossLevel_JiangLingHuoDong = 920990008;
        #endregion

        #region +新手引导

        /// <summary>
        /// Only two members, 920160001 and 920160002. Their range falls between the PVP group
        /// (92015) and RecruitTips (92017) even though the region is declared much later, because a
        /// declaration's position and its value are independent.
        /// </summary>
        public const Int32 NewGuideTask_ReceiveReward = 920160001;//领取奖励
        public const Int32 NewGuideTask_GuideTask = 920160002;//新手任务

        #endregion
        /// <summary>
        /// 招募提示
        /// </summary>
        #region RecruitTips
        public const Int32 RecruitTips_GoBackLobbyRecruitHero = 920170001;//回主城招募新英雄
        /// <summary>
        /// RecruitTips runs 920170001 to 920170004, continuing directly after the 92016 range used
        /// by the NewGuideTask members.
        /// </summary>
        public const Int32 RecruitTips_TheHeroJoinTeam = 920170002;//该英雄已成为你的伙伴
        public const Int32 RecruitTips_GetHeroFragment = 920170003;//获得该英雄碎片
        public const Int32 RecruitTips_HaveNotRecruited = 920170004;//你尚未招募该英雄
        #endregion

        /// <summary>
        /// 完成任务提示
        /// </summary>
        #region CompleteTaskTips
        public const Int32 CompleteTaskTips_GetNewAchievement = 920180001;//获得新的成就
        /// <summary>
        /// CompleteTaskTips uses 920180001 to 920180005. The blank line before the daily-task
        /// members only separates them visually; their numbers, 004 and 005, continue the same
        /// sequence.
        /// </summary>
        public const Int32 CompleteTaskTips_GotoAchievementTaskReceiveReward = 920180002;//前往成就任务领取奖励
        public const Int32 CompleteTaskTips_CompleteAchievementTask = 920180003;//完成成就任务

        public const Int32 CompleteTaskTips_GotoDailyTaskReceiveReward = 920180004;//前往每日任务领取奖励
        public const Int32 CompleteTaskTips_DailyTaskHasCompleted = 920180005;//每日任务已完成

        #endregion

        /// <summary>
        /// 通用系统提示
        /// </summary>
        #region SystemTips
        public const Int32 SystemTips_ConfirmWord = 920190001;//提示界面的确定按钮
        /// <summary>
        /// SystemTips covers 920190001 to 920190005. SystemTips_ConfirmWord and
        /// SystemTips_CancleWord are distinct from Common_Confirm and from the many other confirm
        /// and cancel members in later groups.
        /// </summary>
        public const Int32 SystemTips_CancleWord = 920190002;//提示界面的取消按钮
        public const Int32 SystemTips_SystemTipsWord = 920190003;//系统提示
        public const Int32 SystemTips_EvaluateTitle = 920190004;//评价游戏
        public const Int32 SystemTips_EvaluateContext = 920190005;//评级游戏内容
        #endregion
        /// <summary>
        /// 体力回复提示
        /// </summary>
        #region IncreaseVigor
        public const Int32 IncreaseVigor_ReachMaxVigorValue = 920200001;//已达到最大体力值
        /// <summary>
        /// IncreaseVigor has two consecutive members, 920200001 and 920200002.
        /// </summary>
        public const Int32 IncreaseVigor_ReceiveVigor = 920200002;//领取体力已到账
        #endregion

        /// <summary>
        /// 潜伏者陷阱
        /// </summary>
        #region LurkerTrap
        public const Int32 LurkerTrap_SelectPlaceAvoidTrap = 920210001;//选择场景躲藏陷阱
        /// <summary>
        /// LurkerTrap runs 920210001 to 920210005 without a hole. LurkerTrap_AvoidSuccess and
        /// LurkerTrap_AvoidFailture are adjacent at 003 and 004.
        /// </summary>
        public const Int32 LurkerTrap_LurkerTrapWord = 920210002;//潜伏者陷阱
        public const Int32 LurkerTrap_AvoidSuccess = 920210003;//躲避成功
        public const Int32 LurkerTrap_AvoidFailture = 920210004;//躲避失败
        public const Int32 LurkerTrap_ClickToDodge = 920210005;//点击躲藏
        #endregion


        #region SkillCard//
        /// <summary>
        /// SkillCard has four consecutive members, 920220001 to 920220004. SkillCard_NormalAtkCard
        /// + k reaches the later ones for k from 1 to 3.
        /// </summary>
        public const Int32 SkillCard_NormalAtkCard = 920220001;
        public const Int32 SkillCard_NormalSkillCard = 920220002;
        public const Int32 SkillCard_UniqueSkillCard=920220003;
        public const Int32 SkillCard_UltimateSkillCard = 920220004;
        #endregion


        #region HeirloomEvent//
        /// <summary>
        /// This HeirloomEvent region uses 920230001 to 920230004. A second HeirloomEvent region
        /// later holds 928200001 to 928200003 with different member names, so the two never share a
        /// number.
        /// </summary>
        public const Int32 HeirloomEvent_YouCanCheckHeirloomsInHeirloomRoom = 920230001;//完成此次冒险后可前往传家宝屋查看收集的传家宝
        public const Int32 HeirloomEvent_NewHeirloom = 920230002;//新传家宝
        public const Int32 HeirloomEvent_HeirloomLvUp = 920230003;
        public const Int32 HeirloomEvent_HeirloomAddExp = 920230004;
        #endregion

        #region SpinousBallTrap
        /// <summary>
        /// SpinousBallTrap has two consecutive members, 920240001 and 920240002.
        /// </summary>
        public const Int32 SpinousBallTrap_DragTips = 920240001;//拖拽提示
        public const Int32 SpinousBallTrap_SpinousBallTrap = 920240002;//多刺球陷阱
        #endregion

        #region 建造完成提示//
        /// <summary>
        /// CompleteBuildingTips has two consecutive members, 920250001 and 920250002.
        /// </summary>
        public const Int32 CompleteBuildingTips_LvUpTips = 920250001;//升级提示
        public const Int32 CompleteBuildingTips_BuildingLvUpTips = 920250002;
        #endregion

        #region 战斗结算
        /// <summary>
        /// AfterFight holds 920260001 to 920260005. AfterFight_BattleWin (001) and
        /// AfterFight_Victory (004) are two different values, and so are AfterFight_BattleFail
        /// (002) and AfterFight_LOSE (003).
        /// </summary>
        public const Int32 AfterFight_BattleWin = 920260001;
        public const Int32 AfterFight_BattleFail = 920260002;
        public const Int32 AfterFight_LOSE = 920260003;
        public const Int32 AfterFight_Victory = 920260004;
        public const Int32 AfterFight_WaitLoad = 920260005;
        #endregion

        #region FrozenTrap
        /// <summary>
        /// FrozenTrap runs 920270001 to 920270009 without a hole.
        /// </summary>
        public const Int32 FrozenTrap_ClickScreenTips = 920270001;//点击屏幕摆脱冰冻状态
        public const Int32 FrozenTrap_FrozenTrapTitle = 920270002;//冰冻陷阱
        public const Int32 FrozenTrap_ClickIceCake = 920270003;//点击冰块
        public const Int32 FrozenTrap_GetRidOfFailture = 920270004;//未摆脱冰冻
        public const Int32 FrozenTrap_GetRidOfSuccess = 920270005;//成功摆脱
        public const Int32 FrozenTrap_CountDown = 920270006;//倒计时
        /// <summary>
        /// FrozenTrap_QTESuccess (007) and FrozenTrap_QTEFail (008) are separate from
        /// FrozenTrap_GetRidOfSuccess (005) and FrozenTrap_GetRidOfFailture (004). The success and
        /// failure members are ordered differently in the two pairs.
        /// </summary>
        public const Int32 FrozenTrap_QTESuccess = 920270007;//成功摆脱冰冻
        public const Int32 FrozenTrap_QTEFail = 920270008;//未成功摆脱
        public const Int32 FrozenTrap_DoubleHit = 920270009;//暴击
        #endregion

        #region TaskElement
        /// <summary>
        /// TaskElement has three consecutive members, 920280001 to 920280003. TaskElement_Goto is
        /// distinct from Activeties_Goto (920360009).
        /// </summary>
        public const Int32 TaskElement_Goto = 920280001;//前往
        public const Int32 TaskElement_Receive = 920280002;//领取
        public const Int32 TaskElement_Complete = 920280003;//已完成
        #endregion


        #region 冒险预事件Tip
        /// <summary>
        /// PreEventTips has two members, 920290001 and 920290002.
        /// </summary>
        public const Int32 PreEventTips_CurVigor = 920290001;//当前体力
        public const Int32 PreEventTips_Cancle = 920290002;//取消
        #endregion

        #region 英雄信息提示
        /// <summary>
        /// HeroElement has two members, 920300001 and 920300002.
        /// </summary>
        public const Int32 HeroElement_HeroWord = 920300001;//英雄
        public const Int32 HeroElement_Recruitable = 920300002;//可招募
        #endregion

        #region 公告
        /// <summary>
        /// Notices covers 920310001 to 920310006. Its first member's identifier uses non-Latin
        /// letters after the prefix, which C# allows. Notices_Known (920310004) is separate from
        /// Login_Known (920020010).
        /// </summary>
        public const Int32 Notices_公告 = 920310001;
        public const Int32 Notices_WelcomeFenroRex = 920310002;// "欢迎进入魔幻乱斗~"
        public const Int32 Notices_CallFriendsTogetherAdventure = 920310003;// "勇敢者最悠久故事往往从呼朋引伴打响第一枪"
        public const Int32 Notices_Known = 920310004;// "知道了"
        public const Int32 Notices_DontShowThisNoticeAgain = 920310005;// "不再显示此公告"
        public const Int32 Notices_GameNotice = 920310006;// "游戏公告"
        #endregion

        #region SmallEvent
        /// <summary>
        /// All four SmallEvent members carry the same trailing comment, yet each holds its own
        /// value, from 920320001 to 920320004.
        /// </summary>
        public const Int32 SmallEvent_SomethingUnderJar = 920320001;//公告
        public const Int32 SmallEvent_ClickScreenToReceive = 920320002;//公告
        public const Int32 SmallEvent_GetGold = 920320003;//公告
        public const Int32 SmallEvent_GetVigor = 920320004;//公告
        #endregion


        #region ChestEvent
        /// <summary>
        /// This ChestEvent region uses 920330001 to 920330004. A second ChestEvent region later
        /// uses 928160001 to 928160003 with different member names.
        /// </summary>
        public const Int32 ChestEvent_ChestLvUp = 920330001;
        public const Int32 ChestEvent_ChestRewardCountPromoted = 920330002;
        public const Int32 ChestEvent_FindChest = 920330003;
        public const Int32 ChestEvent_FindChestExpPromote = 920330004;
        #endregion

        #region GoblinHunter
        /// <summary>
        /// GoblinHunter runs 920340001 to 920340008 without a hole.
        /// GoblinHunter_ClickScreenToEnterGame is distinct from Login_ClickScreenToEnterGame
        /// (920020018).
        /// </summary>
        public const Int32 GoblinHunter_ClickScreenToEnterGame = 920340001;
        public const Int32 GoblinHunter_CatchingTheEscapeGoblin = 920340002;//抓捕逃脱的地精
        public const Int32 GoblinHunter_GotScore = 920340003;//已获得分数
        public const Int32 GoblinHunter_RemainTime = 920340004;//剩余时间
        public const Int32 GoblinHunter_CurGoblinCount = 920340005;//当前存活地精数量
        public const Int32 GoblinHunter_CompleteChallenge = 920340006;//完成挑战
        public const Int32 GoblinHunter_GetChallengeScore = 920340007;//获得挑战分数
        public const Int32 GoblinHunter_ClickScreenLeaveLevel = 920340008;//点击屏幕离开关卡
        #endregion

        #region PlayerIcon
        /// <summary>
        /// PlayerIcon runs 920350001 to 920350005. PlayerIcon_ConfirmChange (004) is distinct from
        /// ChangeTeam_ConfirmChange (920120010).
        /// </summary>
        public const Int32 PlayerIcon_HasRecruitedHero = 920350001;//已招募英雄
        public const Int32 PlayerIcon_ChangePortrait = 920350002;//更改头像
        public const Int32 PlayerIcon_SelectedPortrait = 920350003;//所选标志
        public const Int32 PlayerIcon_ConfirmChange = 920350004;//确认更换
        public const Int32 PlayerIcon_CanotUseThisPortraitForYetNotRecruited = 920350005;//暂时不能使用该英雄头像
        #endregion

        #region 活动
        #region 福利

        /// <summary>
        /// Activeties starts at 920360001 and runs to 009, then continues with 011, 014 to 045, 048
        /// to 050, 056 and 060 to 063. The numbers 010, 012, 013, 046, 047, 051 to 055 and 057 to
        /// 059 are held by no Activeties member. The two nested regions close together after the
        /// last member.
        /// </summary>
        public const Int32 Activeties_SignTimes = 920360001;//每次签到奖励
        public const Int32 Activeties_ShouCiDengLu = 920360002;//首次登录
        public const Int32 Activeties_CiDenglu = 920360003;//次登陆
        public const Int32 Activeties_AddDayChest = 920360004;//第三天完成每日任务自动领取每日宝箱
        public const Int32 Activeties_FourthDay = 920360005;//第四天完成1个任务
        public const Int32 Activeties_FifthDay = 920360006;//第五天击败大于等于35波怪物
        public const Int32 Activeties_SixthDay = 920360007;//第六天升到15级
        public const Int32 Activeties_SeventhDay = 920360008;//第七天使用1次聊天权
        public const Int32 Activeties_Goto = 920360009;//前往
        /// <summary>
        /// Activeties_Progress jumps from 920360009 to 920360011.
        /// </summary>
        public const Int32 Activeties_Progress = 920360011;//进度：%d/%d
        /// <summary>
        /// Numbering jumps again here from 920360011 to 920360014, then runs without a hole to
        /// 920360045.
        /// </summary>
        public const Int32 Activeties_BeforeTheEndOfActivityRemainTime = 920360014;//距离活动结束还有:
        public const Int32 Activeties_BeforeTheEndOfRecieveRewardRemainTime = 920360015;//距离领取奖励结束还有:
        public const Int32 Activeties_ReceiveRewardRequestLvInfo = 920360016;//通关至少% d - 1章才能领取奖励
        public const Int32 Activeties_Receive = 920360017;//领取
        public const Int32 Activeties_BuyServiceOpenFund = 920360018;//购买服务开放基金
        public const Int32 Activeties_TotalRewardCanGet = 920360019;//累计奖励可领取30钻石,英雄数值永久提升：
        /// <summary>
        /// The five stat members from Activeties_MaxHP to Activeties_MagicDef keep the same order
        /// as Drawcard_MaxHp to Drawcard_MagicDef but use their own numbers, 920360020 to
        /// 920360024.
        /// </summary>
        public const Int32 Activeties_MaxHP = 920360020;//最大HP
        public const Int32 Activeties_PhysicAtk = 920360021;//物理攻击
        public const Int32 Activeties_MagicAtk = 920360022;//魔法攻击
        public const Int32 Activeties_PhysicDef = 920360023;//物理防御
        public const Int32 Activeties_MagicDef = 920360024;//魔法防御
        public const Int32 Activeties_SingleDamage = 920360025;//单体伤害
        public const Int32 Activeties_RechargeToReceive = 920360026;//充值即可领取：
        public const Int32 Activeties_StarHeroWord = 920360027;//%s英雄传
        public const Int32 Activeties_HeroGift = 920360028;//英雄赠礼：可领取精灵的祝福x10 
        public const Int32 Activeties_HaveReceived = 920360029;//已领取
        public const Int32 Activeties_Complete = 920360030;//完成
        public const Int32 Activeties_ActivityHasBeenCompleted = 920360031;//活动已完结，无法领取
        public const Int32 Activeties_YouHaveReceivedRewardAlready = 920360032;//您已领取此奖励
        public const Int32 Activeties_LevelCannotMeetRequest = 920360033;//等级未达到要求
        public const Int32 Activeties_ReceiveDiamondInfo = 920360034;//领取后可以获得%d钻石
        public const Int32 Activeties_DiamondInfo = 920360035;//累计获得%d钻石兑换50%
        /// <summary>
        /// Activeties_DiamondInfo2 (920360036) directly follows Activeties_DiamondInfo (920360035).
        /// Activeties_RechargeToReceive2 (920360038), by contrast, is twelve away from
        /// Activeties_RechargeToReceive (920360026).
        /// </summary>
        public const Int32 Activeties_DiamondInfo2 = 920360036;//累计获得%d钻石兑换%50%%
        public const Int32 Activeties_LevelInfo = 920360037;//%d级可领取
        public const Int32 Activeties_RechargeToReceive2 = 920360038;//充值%d钻石可领取
        public const Int32 Activeties_ReceiveImmediately = 920360039;//立即领取
        public const Int32 Activeties_DailySign = 920360040;//每日签到，超精美奖励免费拿到手软
        public const Int32 Activeties_ClickSign = 920360041;//点击签到
        public const Int32 Activeties_NewPlayerWelfare = 920360042;//新手福利
        public const Int32 Activeties_TheDayInfo = 920360043;//当日签到
        public const Int32 Activeties_Purchased = 920360044;//已购买
        public const Int32 Activeties_BugAtOnce = 920360045;//立即购买
        /// <summary>
        /// Activeties_SendGift jumps from 920360045 to 920360048.
        /// </summary>
        public const Int32 Activeties_SendGift = 920360048;//赠送了%d药水礼包
        public const Int32 Activeties_NewPlayerTask = 920360049;//新手任务
        public const Int32 Activeties_Signed = 920360050;//已签到
        /// <summary>
        /// Activeties_ShareFBRule jumps from 920360050 to 920360056. The next member jumps again to
        /// 920360060, and the group ends at 920360063.
        /// </summary>
        public const Int32 Activeties_ShareFBRule = 920360056;//活跃度≥40再分享，反作弊丢弃24小时以内重复信息
        public const Int32 Activeties_ShareFB = 920360060;//分享Facebook
        public const Int32 Activeties_AlreadyShared = 920360061;//你已经分享过了
        public const Int32 Activeties_HuoDongJieShao = 920360062;//活动介绍
        public const Int32 Activeties_BuZaiXianShi = 920360063;//不再显示
        #endregion
        #endregion
        #region 公会
        /// <summary>
        /// The Guild group runs from 920370001 to 920370129. Inside it, 920370010, 920370084 and
        /// 920370104 are held by no Guild member. More Guild_ members appear in the next region but
        /// take numbers from 920380007 onward, so the prefix alone does not say which range a Guild
        /// member belongs to.
        /// </summary>
        public const Int32 Guild_GuildNameIsUsed = 920370001; //所填写的公会名称已被使用
        public const Int32 Guild_InputCharIsNotEnouth = 920370002; //输入字符数量不足
        public const Int32 Guild_WorldTreeLvTooLow = 920370003; //公会世界树等级过低
        public const Int32 Guild_PleaseSetFlag = 920370004; //请先设置您的公会旗帜
        public const Int32 Guild_LackTheSpecialGoods = 920370005; //缺少创建所需特殊道具
        public const Int32 Guild_GoldIsnotEnough = 920370006; //金币不足
        public const Int32 Guild_GuildNameExistInvaildChar = 920370007; //公会名称存在不合法字符
        public const Int32 Guild_RemainInputCount = 920370008; //剩余兑换次数
        /// <summary>
        /// Guild_搜索公会 and the two members after it use non-Latin letters after the prefix.
        /// Guild_搜索公会 (920370009) is a different member from Guild_SearchGuild (920370045),
        /// Guild_SearchGuildName (920370047) and Guild_Search (920370116).
        /// </summary>
        public const Int32 Guild_搜索公会 = 920370009;
        /// <summary>
        /// Numbering goes from 920370009 straight to 920370011 here.
        /// </summary>
        public const Int32 Guild_申请加入 = 920370011;
        public const Int32 Guild_取消申请 = 920370012;
        public const Int32 Guild_SearchResult = 920370013;//搜索结果
        public const Int32 Guild_MemberInfo = 920370014;//0/16
        public const Int32 Guild_HonorValue = 920370015;
        public const Int32 Guild_CreateGuild = 920370016;//创建公会
        public const Int32 Guild_InputGuildName = 920370017;//输入公会名称
        public const Int32 Guild_ZuiDuoZiFu = 920370018;//×0/3
        public const Int32 Guild_SelectYourGuildFlag = 920370019;//选择公会旗帜
        public const Int32 Guild_CreateGuildNeedGoldAndMaterial = 920370020;//创建公会需要金币和材料
        public const Int32 Guild_ChangeGuildFlag = 920370021;//修改公会旗帜
        public const Int32 Guild_Change = 920370022;
        public const Int32 Guild_MemberManager = 920370023;//成员管理
        public const Int32 Guild_PortManager = 920370024;//职务管理
        public const Int32 Guild_CanExpelNormalMember = 920370025;//该玩家可被提排选
        public const Int32 Guild_Expel = 920370026;//踢出公会
        public const Int32 Guild_LastestLogin = 920370027;//最近登录
        public const Int32 Guild_ChairmanRights = 920370028;//会长权限交换
        public const Int32 Guild_DismissSbFromHisPort = 920370029;//排
        public const Int32 Guild_CareOfChairman = 920370030;//长确认将职务
        public const Int32 Guild_PromoteSomeonePort = 920370031;//务任命调整
        public const Int32 Guild_GuildRanking = 920370032;
        public const Int32 Guild_NearbyRanking = 920370033;
        public const Int32 Guild_Confirm = 920370034;
        public const Int32 Guild_ThePersonnelHall = 920370035;
        public const Int32 Guild_Notices = 920370036;
        public const Int32 Guild_ExistGuild = 920370037;
        public const Int32 Guild_GuildMember = 920370038;
        public const Int32 Guild_GuildMnager = 920370039;
        public const Int32 Guild_ApplicationForMembership = 920370040;
        public const Int32 Guild_NumberOfApplicants = 920370041;
        public const Int32 Guild_ClearAllApplicants = 920370042;
        public const Int32 Guild_RefuseApplication = 920370043;
        public const Int32 Guild_ReceiveApplication = 920370044;
        public const Int32 Guild_SearchGuild = 920370045;
        public const Int32 Guild_MemberIsFull = 920370046;
        public const Int32 Guild_SearchGuildName = 920370047;
        public const Int32 Guild_HasBeenApplied = 920370048;
        public const Int32 Guild_RecommendGuild = 920370049;
        public const Int32 Guild_YouCanCreateOrJoinGuild = 920370050;
        public const Int32 Guild_RequirementOfWorldTreeForCreateGuild = 920370051;
        public const Int32 Guild_HeirloomRoom = 920370052;
        public const Int32 Guild_GuildShoop = 920370053;
        public const Int32 Guild_GuildDungeons = 920370054;
        public const Int32 Guild_GuildDonate = 920370055;
        public const Int32 Guild_ChampionShip = 920370056;
        public const Int32 Guild_GuildManager = 920370057;
        public const Int32 Guild_ChairmanInfo = 920370058;
        public const Int32 Guild_OfficerInfo = 920370059;
        public const Int32 Guild_MemnerInfo = 920370060;
        public const Int32 Guild_ManageMember = 920370061;
        public const Int32 Guild_EditNotice = 920370062;
        public const Int32 Guild_ManageApplications = 920370063;
        public const Int32 Guild_GuildTask = 920370064;
        public const Int32 Guild_MondayWillResetAllTask = 920370065;//*周一会刷新所有任务
        public const Int32 Guild_PleaseSelectGuildTask = 920370066;//请选择公会任务
        public const Int32 Guild_TaskHasNotBeenStart = 920370067;//任务还未开始
        public const Int32 Guild_WaitOfficerSelectTask = 920370068;//请等待一下官选择任务
        public const Int32 Guild_GiveUpTask = 920370069;//放弃任务
        public const Int32 Guild_ChangeTask = 920370070;//更换任务
        public const Int32 Guild_SuccessRate = 920370071;//成功率
        public const Int32 Guild_DifficutyInfo = 920370072;//难度等级
        public const Int32 Guild_TaskRewards = 920370073;//KPI奖
        public const Int32 Guild_Double = 920370074;//双倍
        public const Int32 Guild_CountDonwForRecruit = 920370075;//间到招募结束，剩
        public const Int32 Guild_SelectTaskWord = 920370076;//将选择
        public const Int32 Guild_Output = 920370077;//输出
        public const Int32 Guild_Defense = 920370078;//防御
        public const Int32 Guild_Assist = 920370079;//辅助
        public const Int32 Guild_LackTaskMember = 920370080;//人数不足
        public const Int32 Guild_SpecialRule = 920370081;// "特殊
        public const Int32 Guild_TaskRewardHasBeenPost = 920370082;//任务奖金已发快件，快去
        public const Int32 Guild_WaitStartAgain = 920370083;//等说可以开
        /// <summary>
        /// 920370084 is skipped: Guild_WaitStartAgain is 083 and this member is 085.
        /// </summary>
        public const Int32 Guild_StartAfterFinishPreviousTask = 920370085;//前次冒险指令
        public const Int32 Guild_CanotEnterNewGuildRecently = 920370086;//近28小时内无法加入其他公会
        public const Int32 Guild_MakeSureToEnterThisGuild = 920370087;//请确认是否加入此公会
        public const Int32 Guild_ConfirmApplication = 920370088;//确认申请
        public const Int32 Guild_NeedCost = 920370089;//消
        public const Int32 Guild_AreYouSureCreateGuild = 920370090;//确认要创建该公会
        public const Int32 Guild_ConfirmCreate = 920370091;//确认创建
        public const Int32 Guild_AreYouSureExitGuild = 920370092;//确定退出公会
        public const Int32 Guild_ExitGuildTips = 920370093;//退出公会后24小时内无法加入其他公会
        public const Int32 Guild_YouAreLastOne = 920370094;//您是公会内最后一名成员，退出公会
        public const Int32 Guild_ConfirmExit = 920370095;//则该公会将不复存在，是否确
        public const Int32 Guild_CreateGuildSuccess = 920370096;//公会创建成功
        public const Int32 Guild_AreYouSureToBuyWorldTree = 920370097;//是否确认购买此世界之树升级材料
        public const Int32 Guild_ConfirmBuy = 920370098;//确认购买
        public const Int32 Guild_Cancle = 920370099;//取消
        public const Int32 Guild_BuyImmediately = 920370100;//立即购买
        public const Int32 Guild_GetWay = 920370101;//(获得途径:公会任务)
        public const Int32 Guild_Publish = 920370102;//发布
        public const Int32 Guild_CanInputOneHundredWord = 920370103;//*最多可输入100字
        /// <summary>
        /// 920370104 is skipped: Guild_CanInputOneHundredWord is 103 and this member is 105.
        /// </summary>
        public const Int32 Guild_WorldTreeMeterial = 920370105;//世界树升级材料
        public const Int32 Guild_Guild = 920370106;//公会
        public const Int32 Guild_ThinkAgain = 920370107;
        public const Int32 Guild_RankingInfo = 920370108;//世界树等级排名
        public const Int32 Guild_CannotFindMatchedData = 920370109;//暂无匹配数据
        public const Int32 Guild_CurWorldTreeMaterialInfo = 920370110;//当前世界树材料提供量：
        public const Int32 Guild_NeedWaitTimeInfo = 920370111;//距离下次购买等待时间：
        public const Int32 Guild_OnesGuild = 920370112;//的公会
        public const Int32 Guild_PublishNewNotice = 920370113;//已发布新的公会公告
        public const Int32 Guild_TaskCompleteSuccess = 920370114;//任务完成成功
        public const Int32 Guild_TaskCompleteFail = 920370115;//任务完成失败
        public const Int32 Guild_Search = 920370116;//搜索
        public const Int32 Guild_PleaseExpect = 920370117;//敬请期待
        public const Int32 Guild_UnlockNeedGuildLv = 920370118;//解锁需要公会等级
        public const Int32 Guild_HonorValueWord = 920370119;//公会荣耀值
        /// <summary>
        /// Guild_ChairmanInfo2 (920370120) and Guild_ChairmanInfo3 (920370121) are adjacent to each
        /// other but far from Guild_ChairmanInfo (920370058).
        /// </summary>
        public const Int32 Guild_ChairmanInfo2 = 920370120;//会
        public const Int32 Guild_ChairmanInfo3 = 920370121;//会长
        public const Int32 Guild_WaitTaskStart = 920370122;//距离任务开始
        public const Int32 Guild_HonorValueInfo2 = 920370123;//公会战获奖励
        public const Int32 Guild_MemberNumInfo = 920370124;//成员上限：
        public const Int32 Guild_QueDingGengHuan = 920370125;//确认租借新的
        public const Int32 Guild_GengHuanHuaFei = 920370126;//参与公会战
        public const Int32 Guild_GeRenGondXian = 920370127;//个人贡献度
        public const Int32 Guild_ZhengZaiFangShou = 920370128;//当前地区镇守中
        public const Int32 Guild_WeiNengFangShou = 920370129;//暂时不能被分配镇守
        #endregion

        #region 地图//
        /// <summary>
        /// This region mixes WorldMap_ and Guild_ members in one numeric run: 920380001 to 030,
        /// then 032 to 038, then 045 to 062. Members such as Guild_SetTeam (920380007) and
        /// Guild_Sweep (920380020) take numbers from this range rather than the 92037 Guild range.
        /// Code comparing values therefore has to go by member names, not by assumptions about the
        /// prefix.
        /// </summary>
        public const Int32 WorldMap_AdventureTitle = 920380001;//冒险
        public const Int32 WorldMap_EasyMode = 920380002;//简单
        public const Int32 WorldMap_MiddleMode = 920380003;//中等
        public const Int32 WorldMap_HardMode = 920380004;//困难
        public const Int32 WorldMap_Hard2Mode = 920380005;//修罗
        public const Int32 WorldMap_Hard3Mode = 920380006;//地狱
        public const Int32 Guild_SetTeam = 920380007;//设置队伍
        public const Int32 Guild_EnterDungeons = 920380008;//进入副本
        public const Int32 Guild_RoomExplorProgress = 920380009;//订阅更新失败
        public const Int32 Guild_ChangeTeam = 920380010;//更换队伍
        public const Int32 Guild_CompleteExplore = 920380011;//完成扫荡
        public const Int32 Guild_MayDropAfterSweeping = 920380012;//扫荡后可能获得奖励
        public const Int32 Guild_ExploreDiscover = 920380013;//探索
        public const Int32 Guild_MapDrop = 920380014;//地图/遗物等
        public const Int32 Guild_Gotten = 920380015;//已获得
        public const Int32 Guild_Exploring = 920380016;//地图探索进度
        public const Int32 Guild_Difficult = 920380017;//困难难度锁定
        /// <summary>
        /// Guild_Easy (920380018) is a different value from WorldMap_EasyMode (920380002).
        /// </summary>
        public const Int32 Guild_Easy = 920380018;//简单
        public const Int32 Guild_Hell = 920380019;//地狱
        public const Int32 Guild_Sweep = 920380020;//扫荡
        public const Int32 Guild_AddSpeedToSweep = 920380021;//加速扫荡
        public const Int32 Guild_GiveUpSweep = 920380022;//放弃扫荡
        public const Int32 Guild_DoubleRewards = 920380023;//双倍奖励
        public const Int32 Guild_RewardsList = 920380024;//获奖列表
        public const Int32 Guild_LvInfo = 920380025;//等级
        public const Int32 Guild_UnlockNeedPassLv = 920380026;//通关8-2解锁
        public const Int32 Guild_NumInfo = 920380027;//数量
        public const Int32 Guild_TreasureMap = 920380028;//寻宝地图
        public const Int32 Guild_PercentInfo = 920380029;//百分比
        /// <summary>
        /// Guild_SweepWord (920380030) is separate from Guild_Sweep (920380020).
        /// </summary>
        public const Int32 Guild_SweepWord = 920380030;//扫荡
        /// <summary>
        /// Guild_DoubleRewardTeam jumps from 920380030 to 920380032.
        /// </summary>
        public const Int32 Guild_DoubleRewardTeam = 920380032;//双倍奖励队伍
        public const Int32 Guild_RequireFightPoint = 920380033;//需要战力
        public const Int32 Guild_CompleteSweepNeedTime = 920380034;//完成扫荡需要时间
        public const Int32 Guild_ExploreTime = 920380035;//总探索时长
        public const Int32 Guild_CurFightPoint = 920380036;//当前战力:
        public const Int32 Guild_BattleTeam = 920380037;//战斗队伍
        public const Int32 Guild_SweepTeam = 920380038;//扫荡队伍
        /// <summary>
        /// Guild_CannotGet jumps from 920380038 to 920380045, leaving 039 to 044 held by no member
        /// of this region.
        /// </summary>
        public const Int32 Guild_CannotGet = 920380045;//不可领取-达成条件的时候才能领取。
        public const Int32 Guild_CanGet = 920380046;//可领取-为了营造开宝箱的爽快感。
        public const Int32 Guild_AlreadyGet = 920380047;//已领取-领取了就一定能看到的状态。
        public const Int32 Guild_Hint = 920380048;//<color=#f7f419ff>提示</color>
        /// <summary>
        /// WorldMap_FreeLockLv (920380049) and the three WorldMap members at 056 to 058 sit between
        /// Guild members in the same run. The numbering does not follow the prefix.
        /// </summary>
        public const Int32 WorldMap_FreeLockLv = 920380049;
        public const Int32 Guild_TreasureWait = 920380050;//寻宝等一等等待
        public const Int32 Guild_TreasureStar = 920380051;//寻宝明星
        public const Int32 Guild_ShengYuCiShu = 920380052;//剩余次数
        public const Int32 Guild_ZhengZaiZhanLing = 920380053;//占领中
        public const Int32 Guild_BeiGongJi = 920380054;//被攻击中
        public const Int32 Guild_ChaKanDiTu = 920380055;//查看地图
        public const Int32 WorldMap_TongGuanJieSuo = 920380056;
        public const Int32 WorldMap_ChongZhiCiShu = 920380057;
        public const Int32 WorldMap_CiShuBuZhu = 920380058;
        public const Int32 Guild_DuiWuXiuXi = 920380059;
        public const Int32 Guild_DaoHang = 920380060;
        public const Int32 Guild_ZhangJieXuanZhe = 920380061;
        public const Int32 Guild_SuCaiDaoHang = 920380062;
        #endregion
        #region 冒险结算
        /// <summary>
        /// AdventureSettlement begins at 920390005. No member of this group holds 920390001 to
        /// 920390004, and the rest run contiguously to 920390017.
        /// </summary>
        public const Int32 AdventureSettlement_MissonComplete = 920390005;
        /// <summary>
        /// AdventureSettlement_RewardsList (920390006) is distinct from Guild_RewardsList
        /// (920380024).
        /// </summary>
        public const Int32 AdventureSettlement_RewardsList = 920390006;
        public const Int32 AdventureSettlement_ExploreTimeInfo = 920390007;//探索时长
        public const Int32 AdventureSettlement_RetureWorldMap = 920390008;//返回世界地图
        public const Int32 AdventureSettlement_CompletewExplore = 920390009;//成功探索
        public const Int32 AdventureSettlement_CompletewExploreWords = 920390010;//啊,成功解开谜题啦！获得神秘的秘宝！！！
        public const Int32 AdventureSettlement_SeekTime = 920390011;
        public const Int32 AdventureSettlement_GetGold = 920390012;
        public const Int32 AdventureSettlement_Food = 920390013;
        public const Int32 AdventureSettlement_FoodMaterial = 920390014;
        public const Int32 AdventureSettlement_ChatMaterial = 920390015;
        public const Int32 AdventureSettlement_BuildingMaterial = 920390016;
        public const Int32 AdventureSettlement_Others = 920390017;
        #endregion

        #region AdventureTips
        /// <summary>
        /// AdventureTips runs 920400001 to 920400028 without a hole.
        /// </summary>
        public const int AdventureTips_PromoteLv = 920400001;
        public const int AdventureTips_CanLvHeroInfo = 920400002;
        public const int AdventureTips_BattleFailTips = 920400003;
        public const int AdventureTips_PromoteHeroQuality = 920400004;
        public const int AdventureTips_CanPromoteEquipmentHeroInfo = 920400005;
        public const int AdventureTips_PromoteEquipment = 920400006;
        public const int AdventureTips_CanQualityUpHeroInfo = 920400007;
        public const int AdventureTips_RecruitHero = 920400008;
        public const int AdventureTips_GiveUpPromoteHero = 920400009;
        public const int AdventureTips_UnlockNewAreaTips = 920400010;
        public const int AdventureTips_UnlockNewArea = 920400011;
        public const int AdventureTips_ClickScreenToSettlement = 920400012;
        public const int AdventureTips_AreYouWantMoreVigor = 920400013;
        public const int AdventureTips_CurVigorInfo = 920400014;
        public const int AdventureTips_CollectLobbyVigor = 920400015;
        public const int AdventureTips_NumInfo = 920400016;
        public const int AdventureTips_CostDiamondBuyVigorTimes = 920400017;
        public const int AdventureTips_UseVigorBag = 920400018;
        public const int AdventureTips_CostInfo = 920400019;
        /// <summary>
        /// The four Immune members are consecutive, 920400020 to 920400023, so
        /// AdventureTips_ImmuneTrap + k reaches the other three for k from 1 to 3.
        /// </summary>
        public const int AdventureTips_ImmuneTrap = 920400020;
        public const int AdventureTips_ImmuneFrozenTrap = 920400021;
        public const int AdventureTips_ImmuneLurkerTrap = 920400022;
        public const int AdventureTips_ImmuneSpineBallTrap = 920400023;
        public const int AdventureTips_FindBOSS = 920400024;
        public const int AdventureTips_YouTriggerTrap = 920400025;
        public const int AdventureTips_AroundTurnedCold = 920400026;
        public const int AdventureTips_QuickHide = 920400027;
        public const int AdventureTips_YouTriggeredLurkerTrap = 920400028;
        #endregion


        #region Before Fight
         /// <summary>
        /// 战前遭遇战
        /// </summary>
        public const Int32 BeforeFight_Fight = 920410001;
        /// <summary>
        /// BeforeFight runs contiguously from 920410001 (the member under the summary) to
        /// 920410020. This member is 920410002.
        /// </summary>
        public const Int32 BeforeFight_HeroLv = 920410002;
        public const Int32 BeforeFight_HeroHp = 920410003;
        public const Int32 BeforeFight_HeroAtk = 920410004;
        public const Int32 BeforeFight_HeroMagic = 920410005;
        public const Int32 BeforeFight_HeroWdef = 920410006;
        public const Int32 BeforeFight_HeroMdef = 920410007;
        public const Int32 BeforeFight_HeroCard = 920410008;
        public const Int32 BeforeFight_FightPoint = 920410009;
        public const Int32 BeforeFight_HeroDsc = 920410010;
        public const Int32 BeforeFight_CostAP = 920410011;
        public const Int32 BeforeFight_NormalCard = 920410012;
        public const Int32 BeforeFight_UltimateSkill = 920410013;
        public const Int32 BeforeFight_SuperSkill = 920410014;
        public const Int32 BeforeFight_Locked = 920410015;
        public const Int32 BeforeFight_Flee = 920410016;
        public const Int32 BeforeFight_ChangePosTips = 920410017;
        public const Int32 BeforeFight_ChangePos = 920410018;
        public const Int32 BeforeFight_UniqueSkillTip = 920410019;
        public const Int32 BeforeFight_UltimatTip = 920410020;
        #endregion

        #region 限时活动
        //越战越强
        public const int BranchActivity_AllGoodsWillBeReplace = 920420001;
        /// <summary>
        /// BranchActivity is one numeric run that plain line comments split into three groups:
        /// 920420001 to 004, then 005 to 007, then 008 onward. Those line comments have no effect
        /// on values.
        /// </summary>
        public const int BranchActivity_TheGoodsOfShopWillLose = 920420002;
        public const int BranchActivity_Refresh = 920420003;
        /// <summary>
        /// BranchActivity_Cancle (920420004) and BranchActivity_Cancle2 (920420043) are separate
        /// members far apart in value.
        /// </summary>
        public const int BranchActivity_Cancle = 920420004;

        //幸运商店
        public const int BranchActivity_LuckyShop = 920420005;
        public const int BranchActivity_RequirementOfWorldTree = 920420006;
        public const int BranchActivity_Sellout = 920420007;

        //勇士竞技场
        public const int BranchActivity_RefreshBeforeNextTime = 920420008;
        public const int BranchActivity_LackTicket = 920420009;
        public const int BranchActivity_SelectChallengeMode = 920420010;
        public const int BranchActivity_RefreshImmediately = 920420011;
        public const int BranchActivity_BeforeNextChallenge = 920420012;
        public const int BranchActivity_SingleMode = 920420013;
        public const int BranchActivity_BaseGain = 920420014;
        public const int BranchActivity_GainScoreBestWay = 920420015;
        public const int BranchActivity_LackTicketTips = 920420016;
        public const int BranchActivity_ComeHereToPlayWithOthers = 920420017;
        public const int BranchActivity_BaseMultiPlayerMode = 920420018;
        public const int BranchActivity_AdvanceMultiMode = 920420019;
        public const int BranchActivity_BestGainIsTenTimes = 920420020;
        public const int BranchActivity_PlayWithMoreProfessionalPlayer = 920420021;
        public const int BranchActivity_ScoreShop = 920420022;
        public const int BranchActivity_SelectGame = 920420023;
        public const int BranchActivity_BeginChallenge = 920420024;
        public const int BranchActivity_AutoConfige = 920420025;
        public const int BranchActivity_EnterGame = 920420026;
        public const int BranchActivity_RequiementOfActiveSkill = 920420027;
        public const int BranchActivity_Actor = 920420028;
        public const int BranchActivity_ConfigePlayer = 920420029;
        public const int BranchActivity_Activerd = 920420030;
        public const int BranchActivity_GiveUpChallenge = 920420031;
        public const int BranchActivity_SetPlayerToActiveTheseSkills = 920420032;
        public const int BranchActivity_HerosAreInPreparation = 920420033;
        public const int BranchActivity_GetTicketWays = 920420034;
        public const int BranchActivity_EveryOneEveryDayCanGetTwoTicketFreely = 920420035;
        public const int BranchActivity_VIP3CanGetExtra8Ticket = 920420036;
        public const int BranchActivity_PlayerCanotGetTicketIfHeHasTenAlreadyButVipCan = 920420037;
        public const int BranchActivity_CanGet3TicketIfCompleteSomeTask = 920420038;
        public const int BranchActivity_CanGetOneTicketAfterSweeping = 920420039;
        /// <summary>
        /// Numbering jumps here from 920420039 to 920420041; 920420040 is held by no BranchActivity
        /// member.
        /// </summary>
        public const int BranchActivity_NeedTicket = 920420041;
        public const int BranchActivity_Enter = 920420042;
        public const int BranchActivity_Cancle2 = 920420043;
        public const int BranchActivity_TicketIsNotEnough = 920420044;
        public const int BranchActivity_CanGetByTheseWay = 920420045;
        public const int BranchActivity_BecomeVIP3 = 920420046;
        public const int BranchActivity_VIP3CanGetExtraTicket = 920420047;
        public const int BranchActivity_SpecialDailyTask = 920420048;
        public const int BranchActivity_CanGetTicketInfoAfterTask = 920420049;
        public const int BranchActivity_SweepChapter = 920420050;
        public const int BranchActivity_MayDropInfo = 920420051;
        public const int BranchActivity_Close = 920420052;
        public const int BranchActivity_AreYouSureGiveUpThisChallenge = 920420053;
        public const int BranchActivity_GiveUpChllengeTips = 920420054;
        public const int BranchActivity_GiveUpChallengeTips2 = 920420055;
        public const int BranchActivity_ContinueChallenge = 920420056;
        /// <summary>
        /// BranchActivity_GiveUpChallenge2 (057) is separate from BranchActivity_GiveUpChallenge
        /// (031). BranchActivity_GiveUpChllengeTips (054) and BranchActivity_GiveUpChallengeTips2
        /// (055) are spelled differently, and the compiler treats them as unrelated identifiers.
        /// </summary>
        public const int BranchActivity_GiveUpChallenge2 = 920420057;
        public const int BranchActivity_AreYouSureToChallenge = 920420058;
        public const int BranchActivity_AreYouSureToBeginChallenge = 920420059;
        public const int BranchActivity_StopChallengeTips = 920420060;
        public const int BranchActivity_StartChallenge = 920420061;
        public const int BranchActivity_SearchingOpponent = 920420062;
        public const int BranchActivity_PleaseWaitInPatience = 920420063;
        public const int BranchActivity_PredictMatchTime = 920420064;
        public const int BranchActivity_CurMatchTime = 920420065;
        public const int BranchActivity_HavenTicket = 920420066;
        public const int BranchActivity_MultiTimesGain = 920420067;
        public const int BranchActivity_EvenBecomeAMushroomIAmTheFaster = 920420068;
        public const int BranchActivity_ShengYuHuoDongShiJian = 920420069;//残存活动时间
        /// <summary>
        /// 920420070 is skipped: the previous member is 069 and this one is 071.
        /// </summary>
        public const int BranchActivity_ActitivityInCD = 920420071;//”活动暂缓一下，10分钟后再来

        #endregion

        #region 建造建造
        /// <summary>
        /// BuildingDevelop runs 920430001 to 920430031 without a hole.
        /// </summary>
        public const Int32 BuildingDevelop_WorkTeam = 920430001;//当前队伍
        public const Int32 BuildingDevelop_OnLvupTips = 920430002;//正在升级UP
        public const Int32 BuildingDevelop_WorldTree = 920430003;//世界之树
        public const Int32 BuildingDevelop_Kichen = 920430004;//厨房
        public const Int32 BuildingDevelop_EndlessTower = 920430005;//试炼之塔
        public const Int32 BuildingDevelop_Warrior = 920430006;//冒险者训练营
        public const Int32 BuildingDevelop_Vigor = 920430007;//体力恢复
        public const Int32 BuildingDevelop_Adventrue = 920430008;//冒险
        public const Int32 BuildingDevelop_MushRoom = 920430009;//蘑菇
        public const Int32 BuildingDevelop_Forge = 920430010;//锻造工坊
        public const Int32 BuildingDevelop_CrazyGold = 920430011;//疯狂黄金屋
        /// <summary>
        /// BuildingDevelop_Level (920430012) and BuildingDevelop_Lv (920430013) are adjacent but
        /// separate values.
        /// </summary>
        public const Int32 BuildingDevelop_Level = 920430012;//等级
        public const Int32 BuildingDevelop_Lv = 920430013;//Lv
        public const Int32 BuildingDevelop_LvTime = 920430014;//升级时长
        public const Int32 BuildingDevelop_MaxLvTips = 920430015;//已达到最大等级
        public const Int32 BuildingDevelop_BuildingDetail = 920430016;//功能加成
        public const Int32 BuildingDevelop_CurAttrib = 920430017;//当前
        public const Int32 BuildingDevelop_NextAttrib = 920430018;//下一
        /// <summary>
        /// BuildingDevelop_MAX (920430019) is separate from BuildingDevelop_AlreadyMAX (020) and
        /// from Equipment_MAX (920510010).
        /// </summary>
        public const Int32 BuildingDevelop_MAX = 920430019;//MAX
        public const Int32 BuildingDevelop_AlreadyMAX = 920430020;//已满级
        public const Int32 BuildingDevelop_LvUp = 920430021;//升级
        public const Int32 BuildingDevelop_LvUpRequst = 920430022;//升级要求
        public const Int32 BuildingDevelop_SpeedUp = 920430023;//加速
        public const Int32 BuildingDevelop_OnLvUp = 920430024;//正在升级
        public const Int32 BuildingDevelop_LvUpOver = 920430025;//升级结束
        public const Int32 BuildingDevelop_LvTeamFull = 920430026;//升级队伍已满
        public const Int32 BuildingDevelop_Team = 920430027;//队伍
        public const Int32 BuildingDevelop_BuildingLvInfo = 920430028;//建筑等级信息
        public const Int32 BuildingDevelop_JianZaoTu = 920430029;//建造`
        public const Int32 BuildingDevelop_BuZu = 920430030;//部族
        public const Int32 BuildingDevelop_ChaKan = 920430031;//查看
        #endregion

        #region BuyGold
        /// <summary>
        /// BuyGold holds 920440001 to 920440003, then jumps to 920440008 and runs without a hole to
        /// 920440025. 920440004 to 920440007 are held by no member of this group.
        /// </summary>
        public const Int32 BuyGold_LetUsRock = 920440001;
        public const Int32 BuyGold_DiscoverRockBaby = 920440002;
        public const Int32 BuyGold_EnterCreazyMode = 920440003;
        /// <summary>
        /// BuyGold_DoubleTimes is where the jump from 003 to 008 happens.
        /// </summary>
        public const Int32 BuyGold_DoubleTimes = 920440008;
        public const Int32 BuyGold_FreePlayAgain = 920440009;
        public const Int32 BuyGold_GainGoldNum = 920440010;
        public const Int32 BuyGold_ClickSceenToReturn = 920440011;
        public const Int32 BuyGold_DrawGold = 920440012;
        public const Int32 BuyGold_DrawGoldTimesInfo = 920440013;
        public const Int32 BuyGold_GetRockBabyCanEnterCreazyRockMode = 920440014;
        public const Int32 BuyGold_BuildingEffect = 920440015;
        public const Int32 BuyGold_SharkItOff = 920440016;
        public const Int32 BuyGold_ClickScreenToStart = 920440017;
        public const Int32 BuyGold_CreazyModeCanMissAnyTime = 920440018;
        public const Int32 BuyGold_CreazyGoldWords = 920440019;
        public const Int32 BuyGold_CreazyRockWords = 920440020;
        public const Int32 BuyGold_FreeDrawGoldTimes = 920440021;
        /// <summary>
        /// The four Quit members are consecutive, 920440022 to 920440025, and close the group.
        /// </summary>
        public const Int32 BuyGold_QuitTitle = 920440022;
        public const Int32 BuyGold_QuitDsc = 920440023;
        public const Int32 BuyGold_QuitSure = 920440024;
        public const Int32 BuyGold_QuitCancle = 920440025;

        #endregion

        #region + DrawCardEvent
        /// <summary>
        /// DrawCardEvent runs 920450001 to 920450022 without a hole. The next region, DuoBao,
        /// continues in the same 92045 range from 920450024, and 920450023 is held by neither.
        /// DrawCardEvent therefore has just one free number left before it would collide with
        /// DuoBao_ZhaoDaoGuoWangPai.
        /// </summary>
        public const Int32 DrawCardEvent_DrawRightCard = 920450001;//抽到雷卡惩罚
        public const Int32 DrawCardEvent_Congratulation = 920450002;//恭喜通关本层
        public const Int32 DrawCardEvent_ChouDaoHuangGuanPai = 920450003;//抽到心灵牌
        public const Int32 DrawCardEvent_MeiChouDaoHuangGuanPai = 920450004;//没抽到心灵牌
        public const Int32 DrawCardEvent_TiaoZhanChengGong = 920450005;//挑战成功
        public const Int32 DrawCardEvent_TiaoZhanShiBai = 920450006;//挑战失败
        public const Int32 DrawCardEvent_LeiJiJiangLi = 920450007;//累计
        public const Int32 DrawCardEvent_XiaGuanJiangLi = 920450008;//下关
        public const Int32 DrawCardEvent_NaJiangZouRen = 920450009;//拿奖走人
        public const Int32 DrawCardEvent_JiXuTiaoZhanTiShi = 920450010;//你确定要接受挑战?
        public const Int32 DrawCardEvent_JiXuTiaoZhan = 920450011;//继续挑战
        public const Int32 DrawCardEvent_ZaiShiYiCi = 920450012;//再试一次
        public const Int32 DrawCardEvent_FangQiLiKai = 920450013;//放弃离开
        public const Int32 DrawCardEvent_TiaoZhanShiBaiTiShi = 920450014;//抽卡已被中断,你的鸡贼被发现了!活该你抽不到卡!!!
        public const Int32 DrawCardEvent_ChouPaiShengJiTiShi = 920450015;//抽牌可提升档位
        /// <summary>
        /// ForstChallegeUp has no group prefix, unlike its neighbours, but its value 920450016
        /// keeps the DrawCardEvent sequence unbroken between 015 and 017. Callers reach it as
        /// LocalizeUtils.ForstChallegeUp.
        /// </summary>
        public const Int32 ForstChallegeUp = 920450016;
        public const Int32 DrawCardEvent_ChouKa = 920450017;//抽卡    
        public const Int32 DrawCardEvent_ChouPaiJingYanZengJia = 920450018;//抽牌经验增加
        public const Int32 DrawCardEvent_DiJiGuan = 920450019;//抵挡观澜之地宙法师降生！
        public const Int32 DrawCardEvent_TongGuanTiShi = 920450020;//您需要通关第一章才能解锁限定卡！
        public const Int32 DrawCardEvent_ChouXingPai=920450021;//抽幸能
        public const Int32 DrawCardEvent_ShengLiTiaoJian=920450022;//胜利条件   


        #endregion

        #region 夺宝奇兵
        /// <summary>
        /// These DuoBao members take 920450024 to 920450044 from the range shared with
        /// DrawCardEvent. A second DuoBao group later uses numbers from 920500001, so the DuoBao
        /// prefix spans two separate ranges.
        /// </summary>
        public const Int32 DuoBao_ZhaoDaoGuoWangPai = 920450024;
        public const Int32 DuoBao_ChouDaoLeGuoWangPai = 920450025;
        public const Int32 DuoBao_ChouDaoLeWuYaPaoPai = 920450026;
        public const Int32 DuoBao_ChouDaoLeHaoYunPai = 920450027;
        public const Int32 DuoBao_ChouDaoLeKuiShiPai = 920450028;
        public const Int32 DuoBao_ChouDaoLeShuangBeiPai = 920450029;
        public const Int32 DuoBao_HaoYunHuanPai = 920450030;
        public const Int32 DuoBao_WuXuHuanPai = 920450031;
        public const Int32 DuoBao_ChouDaoLeMingYunPai = 920450032;
        public const Int32 DuoBao_KuiShiPai = 920450033;
        public const Int32 DuoBao_ShuangBei =920450034;
        /// <summary>
        /// DuoBao_ChouDaoLeKuiShiPai (028), DuoBao_KuiShiPai (033) and DuoBao_KuiShiPaiXiaoGuo
        /// (038) are three separate values. The XiaoGuo members are declared in the order
        /// ShuangBei, MingYun, HaoYun, KuiShi (035 to 038), which differs from the ChouDaoLe order
        /// earlier, so no single offset maps one set onto the other.
        /// </summary>
        public const Int32 DuoBao_ShuangBeiPaiXiaoGuo =920450035;
        public const Int32 DuoBao_MingYunPaiXiaoGuo=920450036;
        public const Int32 DuoBao_HaoYunPaiXiaoGuo=920450037;
        public const Int32 DuoBao_KuiShiPaiXiaoGuo=920450038;
        public const Int32 DuoBao_GongNengKa = 920450039;
        public const Int32 DuoBao_MingYunHuHuan = 920450040;
        public const Int32 DuoBao_NiChouDaoLeMingYunPai = 920450041;
        public const Int32 DuoBao_ShengLi = 920450042;
        public const Int32 DuoBao_ShiBai = 920450043;
        public const Int32 DuoBao_TiaoZhanDengJi = 920450044;



        #endregion

        #region BossActivity
        /// <summary>
        /// BossActivity covers 920460001 to 920460008 and then 920460015 to 920460018. 920460009 to
        /// 920460014 are held by no member of this group.
        /// </summary>
        public const Int32 BossActivity_Title = 920460001;
        public const Int32 BossActivity_CountDown = 920460002;
        public const Int32 BossActivity_Rank =920460003;
        public const Int32 BossActivity_Level = 920460004;
        public const Int32 BossActivity_People = 920460005;
        public const Int32 BossActivity_Reward = 920460006;
        public const Int32 BossActivity_LuckyReward = 920460007;
        public const Int32 BossActivity_RemainStartTime = 920460008;
        /// <summary>
        /// BossActivity_Damage is where the jump from 008 to 015 happens.
        /// </summary>
        public const Int32 BossActivity_Damage = 920460015;
        public const Int32 BossActivity_NoFight = 920460016;
        public const Int32 BossActivity_Lucky = 920460017;
        public const Int32 BossActivity_NoLucky = 920460018;
        #endregion

        #region Lv升级提示
        /// <summary>
        /// UIChest has three consecutive values, 920470001 to 920470003.
        /// </summary>
        public const Int32 UIChest_LvUp = 920470001;      
        public const int UIChest_TaskSuccess = 920470002;//探宝成功提示
        public const int UIChest_TaskFail = 920470003;//探宝失败提示
        #endregion

        #region 抉择
        /// <summary>
        /// This ChooseEvent region uses 920480001 to 920480006. A second ChooseEvent region later
        /// holds 928180001 to 928180003 with different member names.
        /// </summary>
        public const int ChooseEvent_WinTitle = 920480001;
        public const int ChooseEvent_ChooseLv = 920480002;
        public const int ChooseEvent_AddExp = 920480003;
        public const int ChooseEvent_RewardUp = 920480004;
        public const int ChooseEvent_LvUp = 920480005;
        public const int ChooseEvent_FailTitle = 920480006;
        #endregion

        #region 夺宝奇兵大师
        /// <summary>
        /// This second DuoBao group uses 920500001 to 017, 019 to 026 and 039 to 046. 920500018 and
        /// 920500027 to 920500038 are held by no member here.
        /// </summary>
        public const Int32 DuoBao_JinRiMianFeiCiShu = 920500001;//今日可免费夺宝%d次
        public const Int32 DuoBao_TouZhi = 920500002;//投注 
        public const Int32 DuoBao_JinRiJiHuiYongJin = 920500003;//今日剩余幸运夺宝次数
        public const Int32 DuoBao_QuDian = 920500004;//去店
        public const Int32 DuoBao_QiRiDuoBao = 920500005;//七日夺宝 
        public const Int32 DuoBao_FangQi = 920500006;//放弃
        public const Int32 DuoBao_ChongZhi = 920500007;//充值
        public const int DuoBao_JinRiKeFuFeiCiShuXinXi = 920500008;//今日可消费免费%d次
        public const int DuoBao_TouChuDianShu = 920500009;//投出点数
        public const int DuoBao_ZaiLiaYiCi = 920500010;// 再来一次
        public const int DuoBao_QueDing = 920500011;//确定
        public const int DuoBao_JinRiCiShuYiYongJin = 920500012;//你今日幸运次数已用尽！
        public const int DuoBao_ChenQieZuoBuDaoA = 920500013;//摸鱼或日常任务赚钻石，查看VIP特权了解神秘宝箱！
        public const int DuoBao_QueRenHuaFeiDuoShaoZuanShiTouZhi = 920500014;//确定花费多少钻石投注？
        public const int DuoBao_NinDangQinVIPXinXi = 920500015;//你当前VIP%d，每日有%d次免费使用次数 
        public const int DuoBao_YouXiTiShi = 920500016;//游戏提示
        public const int DuoBao_QiRiDuoBaoShengYuShiJian = 920500017;//7日夺宝剩余时间： 
        /// <summary>
        /// DuoBao_ChenQieZuoBuDaoA2 jumps from 920500017 to 920500019. It is also far from
        /// DuoBao_ChenQieZuoBuDaoA at 920500013.
        /// </summary>
        public const int DuoBao_ChenQieZuoBuDaoA2 = 920500019;//累计投注达到指定数量可获得额外奖励
        public const int DuoBao_QiRiDuoBaoShuXinShiJian = 920500020;//7日夺宝下次刷新时间： 
        /// <summary>
        /// DuoBao_GuiZe1 to DuoBao_GuiZe6 are consecutive, 920500021 to 920500026, so DuoBao_GuiZe1
        /// + (n - 1) gives member n for n from 1 to 6. For example, 920500021 + 3 = 920500024,
        /// which is DuoBao_GuiZe4.
        /// </summary>
        public const int DuoBao_GuiZe1 = 920500021;
        public const int DuoBao_GuiZe2 = 920500022;
        public const int DuoBao_GuiZe3 = 920500023;
        public const int DuoBao_GuiZe4 = 920500024;
        public const int DuoBao_GuiZe5 = 920500025;
        public const int DuoBao_GuiZe6 = 920500026;
        /// <summary>
        /// DuoBao_UseDimond jumps from 920500026 to 920500039.
        /// </summary>
        public const int DuoBao_UseDimond = 920500039;
        public const int DuoBao_CostDimond = 920500040;
        /// <summary>
        /// DuoBao_BaoXiao1 to DuoBao_BaoXiao6 are consecutive, 920500041 to 920500046, so
        /// DuoBao_BaoXiao1 + 5 = 920500046, which is DuoBao_BaoXiao6.
        /// </summary>
        public const int DuoBao_BaoXiao1 = 920500041;
        public const int DuoBao_BaoXiao2 = 920500042;
        public const int DuoBao_BaoXiao3 = 920500043;
        public const int DuoBao_BaoXiao4 = 920500044;
        public const int DuoBao_BaoXiao5 = 920500045;
        public const int DuoBao_BaoXiao6 = 920500046;
        #endregion

        #region Equipment
        /// <summary>
        /// Equipment runs 920510001 to 920510060 without a hole, one value per declaration.
        /// </summary>
        public const int Equipment_TuPoZhuangBei = 920510001;
        public const int Equipment_XiaYiJi = 920510002;
        public const int Equipment_ShengJiXuYao = 920510003;
        public const int Equipment_TuPoXuQiu = 920510004;
        public const int Equipment_TuPoDuoShaoJiKaiQi = 920510005;
        public const int Equipment_ShengJiChengGong = 920510006;
        public const int Equipment_TuPoChengGong = 920510007;
        /// <summary>
        /// Equipment_XiaYiJi2 (920510008) is six away from Equipment_XiaYiJi (920510002), not
        /// adjacent.
        /// </summary>
        public const int Equipment_XiaYiJi2 = 920510008;
        public const int Equipment_DianJiWuPinKeChaKanXinXi = 920510009;
        public const int Equipment_MAX = 920510010;
        public const int Equipment_PinZhiXinXi = 920510011;
        public const int Equipment_ZhanDouLiXinXi = 920510012;
        public const int Equipment_YiJiHuo = 920510013;
        public const int Equipment_WuLiGongJiXinXi = 920510014;
        public const int Equipment_MoFaGongJiXinXi = 920510015;
        public const int Equipment_WuLiFangYuXinXi = 920510016;
        public const int Equipment_MoFaFangYuXinXi = 920510017;
        public const int Equipment_ShengMingShangXianXinXi = 920510018;
        /// <summary>
        /// Equipment_Tong, Equipment_Yin, Equipment_Jin and Equipment_Zi are consecutive, 920510019
        /// to 920510022, in declaration order.
        /// </summary>
        public const int Equipment_Tong = 920510019;
        public const int Equipment_Yin = 920510020;
        public const int Equipment_Jin = 920510021;
        public const int Equipment_Zi = 920510022;
        public const int Equipment_WuQiLei = 920510023;
        public const int Equipment_FangJuLei = 920510024;
        public const int Equipment_ShiPinLei = 920510025;
        public const int Equipment_YiDaZuiDaDengJi = 920510026;
        public const int Equipment_ZuiDa = 920510027;
        public const int Equipment_ShengJiZhuangBei = 920510028;
        public const int Equipment_WuQi = 920510029;
        public const int Equipment_HuJia = 920510030;
        public const int Equipment_ShouShi = 920510031;
        public const int Equipment_TaoZhuangXiaoGuo = 920510032;
        public const int Equipment_Wu = 920510033;
        public const int Equipment_TaoZhuangShuXing = 920510034;
        public const int Equipment_ZhuangBeiKu = 920510035;
        public const int Equipment_KuoChongRongLiang = 920510036;
        public const int Equipment_WuZhuangBei = 920510037;
        public const int Equipment_QiangHua = 920510038;
        public const int Equipment_XieXia = 920510039;
        public const int Equipment_ZhuangBeiDengJi = 920510040;
        public const int Equipment_DianJiKuoChong = 920510041;
        public const int Equipment_WeiJiHuoTaoZhuang = 920510042;
        public const int Equipment_JianTaoShuXing = 920510043;
        public const int Equipment_XuQiuDengJi = 920510044;
        public const int Equipment_YiJianCaiZhuang = 920510045;
        public const int Equipment_CaiZhuangBei = 920510046;
        public const int Equipment_ShenZhongXuanZe = 920510047;
        /// <summary>
        /// Equipment_BaiShePingZhi, Equipment_LanShePingZhi and Equipment_JinShePingZhi are
        /// consecutive, 920510048 to 920510050.
        /// </summary>
        public const int Equipment_BaiShePingZhi = 920510048;
        public const int Equipment_LanShePingZhi = 920510049;
        public const int Equipment_JinShePingZhi = 920510050;
        public const int Equipment_ChaiJieWeiQiangHua = 920510051;
        public const int Equipment_ChaiJieZhuangBei = 920510052;
        public const int Equipment_QueRenChaiJie = 920510053;
        public const int Equipment_HuoDeShuiJin = 920510054;
        public const int Equipment_SuoShuTaoZhuang = 920510055;
        public const int Equipment_EWaiShuXing = 920510056;
        public const int Equipment_YuanKuang = 920510057;
        public const int Equipment_KuangShiShengXing = 920510058;
        public const int Equipment_NpcTalk1 = 920510059;
        public const int Equipment_NpcTalk2 = 920510060;
        #endregion

        #region FullHero
        /// <summary>
        /// FullHero runs 920520001 to 920520010. FullHero_YingXiongPingJia (003) is separate from
        /// HeroDetail_YingXiongPingJia (920590002).
        /// </summary>
        public const int FullHero_ChaKanPingJia = 920520001;//"查看评价"
        public const int FullHero_DanMuKaiGuang = 920520002;//"弹幕开关"
        public const int FullHero_YingXiongPingJia = 920520003;//"英雄评价"
        public const int FullHero_PingJia = 920520004;//"评价"
        public const int FullHero_FanHui = 920520005;//"返回"
        public const int FullHero_LiuYanNeiRong = 920520006;//"留言内容"
        public const int FullHero_ShengYuKeShuRuZiShu = 920520007;//"剩余可输入0字"
        public const int FullHero_DianJiZheLiShuRuWenZi = 920520008;//"点击这里输入文字…"
        public const int FullHero_PingJiaXinXi = 920520009;//"评价信息_"
        public const int FullHero_LengQueShiJianWeiDao = 920520010;//冷却时间未到，不能留言
        #endregion

        #region 游戏提示
        /// <summary>
        /// GameTips has four consecutive members, 920530001 to 920530004.
        /// </summary>
        public const int GameTips_HaoFeiAP = 920530001;//消费AP
        public const int GameTips_HuiFuYaoShiXinXi = 920530002;//回复药水信息
        public const int GameTips_XiaGeYaoShiHuiFuShiJian = 920530003;//下个药水回复时间
        public const int GameTips_YaoShiYiDaShangXian = 920530004;//药水已达上限
        #endregion

        #region GetTips
        /// <summary>
        /// GetTips runs 920540001 to 007, skips 008, takes 009 and 010, skips 011 to 013 and
        /// continues from 014 to 024.
        /// </summary>
        public const int GetTips_ShouHuo = 920540001;//收获
        public const int GetTips_HuoDeTanSuoLiBao = 920540002;//已获得以下道具：
        public const int GetTips_FangQi = 920540003;//放弃
        public const int GetTips_ChongZhi = 920540004;//充值
        public const int GetTips_QueDingYongZuanShiChongZhi = 920540005;//是否确认使用%d钻石进行充值？确认过后物品将及时发送到邮箱。
        public const int GetTips_KeChongZhiCiShu = 920540006;//可充值次数:
        public const int GetTips_DangQianYongYou = 920540007;//当前拥有:
        /// <summary>
        /// GetTips_WeiKaiQi is where the group skips 920540008.
        /// </summary>
        public const int GetTips_WeiKaiQi = 920540009;//未开启
        public const int GetTips_HuoDeTuJing = 920540010;//获得图鉴解锁名：
        /// <summary>
        /// GetTips_ZhiYinRenWuJiangLi is where the group jumps from 010 to 014.
        /// </summary>
        public const int GetTips_ZhiYinRenWuJiangLi = 920540014;//获得指引任务奖励：
        public const int GetTips_DangQianVIPXinXi = 920540015;//当前为%sVIP，该功能未解锁。
        public const int GetTips_GaiGongNengWeiJieSuo = 920540016;//该功能未解锁。
        public const int GetTips_VIP5KeJieSuoChongZhiLiaoTian = 920540017;//VIP5可解锁“充值聊天”，目前尚未解锁此功能，可充值直接解锁。
        /// <summary>
        /// GetTips_ChongZhi2 (018) and GetTips_FangQi2 (019) come in the order ChongZhi then
        /// FangQi, while the unsuffixed pair is FangQi (003) then ChongZhi (004). No single offset
        /// turns one pair into the other.
        /// </summary>
        public const int GetTips_ChongZhi2 = 920540018;//VIP5可解锁“充值聊天”
        public const int GetTips_FangQi2 = 920540019;//目前尚未解锁此功能
        public const int GetTips_QueDingGengHuanChuShi = 920540020;//是否确定切换选择为至更换初始夥伴
        public const int GetTips_GengHuanChuShiTiShi = 920540021;//你选择的为更换初始夥伴，请在“冒险”页面中的‘更换初始夥伴’中进行相关操作。
        public const int GetTips_JiXuPengRen = 920540022;//继续按摩
        public const int GetTips_GengHuan = 920540023;//更换
        public const int GetTips_HuanRenJinBiXiaoHao = 920540024;//更换候补人员、人数变更，将花费%d金币
        #endregion
        #region DungeonsMission
        /// <summary>
        /// DungeonsMission runs 920550001 to 920550007 without a hole.
        /// </summary>
        public const Int32 DungeonsMission_RenWuMuBiao = 920550001;
        public const Int32 DungeonsMission_RenWuXinXi = 920550002;
        public const Int32 DungeonsMission_XianShiXinXi = 920550003;
        public const Int32 DungeonsMission_RenWuLieBiao = 920550004;
        public const Int32 DungeonsMission_LingQuJiangLi = 920550005;
        public const Int32 DungeonsMission_RenWuJiangLi = 920550006;
        public const Int32 DungeonsMission_XianShiRenWu = 920550007;
        #endregion

        #region GuildChat
        /// <summary>
        /// GuildChat uses 920550001 to 009 and then 011; 920560010 is held by no member here.
        /// </summary>
        public const Int32 GuildChat_GongHuiLiaoTian = 920560001;//公会聊天
        public const Int32 GuildChat_FaSongShiBai = 920560002;//发送失败
        public const Int32 GuildChat_DianJiFaSong = 920560003;//点击发送
        public const Int32 GuildChat_ShuRuNeiRong = 920560004;//输入内容
        public const Int32 GuildChat_KeShuRuZiShu = 920560005;//可输入0字
        public const Int32 GuildChat_FaSong = 920560006;//发送
        public const Int32 GuildChat_ShiJieLiaoTian = 920560007;//世界聊天
        public const Int32 GuildChat_ShiJieQianZhui = 920560008;//[世]
        public const Int32 GuildChat_GongHuiQianZhui = 920560009;//[会]
        /// <summary>
        /// GuildChat_YingDiQianZhui is the member after the skipped 920560010.
        /// </summary>
        public const Int32 GuildChat_YingDiQianZhui = 920560011;//[营]
        #endregion

        #region HeroConversine
        /// <summary>
        /// HeroConversine runs 920570001 to 920570021 without a hole. The tabs around the equals
        /// signs and before some comments are whitespace only.
        /// </summary>
        public const Int32	HeroConversine_ShengYuCiShu		=	920570001;	//剩余次数 %d
        public const Int32	HeroConversine_HaoGanDuTiSheng		=	920570002;	//好感度提升
        public const Int32	HeroConversine_HaoGanDuJiangDi		=	920570003;	//好感度降低
        public const Int32	HeroConversine_KaiShiLiaoTian		=	920570004;	//开始聊天
        public const Int32	HeroConversine_LiaoTianXuYao		=	920570005;	//聊天需要 %d
        public const Int32	HeroConversine_QingKongDengDaiCD		=	920570006;	//清空等待CD
        public const Int32	HeroConversine_LiaoTianCD		=	920570007;	//聊天CD %ds
        public const Int32	HeroConversine_KeQingKongCDCiShu		=	920570008;	//可清空CD次数:
        public const Int32	HeroConversine_FangQi		=	920570009;	//放弃
        public const Int32	HeroConversine_ChongZhi		=	920570010;	//充值
        public const Int32	HeroConversine_QueDingChongZhiCiShu		=	920570011;	//确定后将刷新消耗次数%d次
        public const Int32	HeroConversine_JinRiKeChongZhiCiShu		=	920570012;	//今日可充值次数
        public const Int32	HeroConversine_DangQianVIPXinXi		=	920570013;	//当前为%sVIP。
        public const Int32	HeroConversine_ShengYuCiShuXinXi		=	920570014;	//剩余次数:%d	剩（%d）
        public const Int32	HeroConversine_LiaoTianDengDai		=	920570015;	//聊天等待
        public const Int32	HeroConversine_Wo		=	920570016;	//我
        public const Int32	HeroConversine_LiaoTianCiShuBuZu		=	920570017;	//聊天次数不足
        public const Int32	HeroConversine_QueDingGouMaiLiaoTianCiShu		=	920570018;	//确定购买聊天次数?
        public const Int32	HeroConversine_KeGouMaiCiShu		=	920570019;	//可购买次数
        public const Int32	HeroConversine_GouMai		=	920570020;	//购买
        public const Int32 HeroConversine_QuXiao = 920570021;//取消
        #endregion

        #region HeroDestiny  
        /// <summary>
        /// HeroDestiny covers 920580001 to 015, then 020 to 027. The blank line before the second
        /// set marks where 016 to 019 are skipped.
        /// </summary>
        public const Int32 HeroDestiny_YiJiHuo		=	920580001;	//已激活
        public const Int32 HeroDestiny_KeJiHuo		=	920580002;	//可激活
        public const Int32 HeroDestiny_XueLiangShangXian		=	920580003;	//血量上限
        public const Int32 HeroDestiny_QianWangXingPan		=	920580004;	//前往星盘
        public const Int32 HeroDestiny_SouJiJueSeTiShi		=	920580005;	//搜集更多角色碎片可以激活更多的属性
        public const Int32 HeroDestiny_XingPanJiHuoTiShi		=	920580006;	//在星盘中激活属性
        public const Int32 HeroDestiny_WeiZhaoMu		=	920580007;	//未招募
        public const Int32 HeroDestiny_WeiJieSuo		=	920580008;	//未解锁
        public const Int32 HeroDestiny_WuLiGongJi		=	920580009;	//物理攻击：
        public const Int32 HeroDestiny_MoFaGongJi		=	920580010;	//魔法攻击：
        public const Int32 HeroDestiny_WuLiFangYu		=	920580011;	//物理防御：
        public const Int32 HeroDestiny_MoFaFangYu		=	920580012;	//魔法防御：
        public const Int32 HeroDestiny_ZuHeCaoZuoTiShi		=	920580013;	//组合操作提示：长按不放，松手结束。
        /// <summary>
        /// Despite the names, HeroDestiny_LeftLimit and HeroDestiny_RightLimit hold nine-digit
        /// numbers in the same run as the other members, 920580014 and 920580015.
        /// </summary>
        public const Int32 HeroDestiny_LeftLimit		=	920580014;	//星盘滑动最大左边界
        public const Int32 HeroDestiny_RightLimit		=	920580015;	//星盘滑动最大有边界

        /// <summary>
        /// The 2-suffixed stat members follow the same order as the unsuffixed ones at 920580009 to
        /// 920580012, so each pair differs by exactly 11. For example, HeroDestiny_WuLiGongJi + 11
        /// = 920580020, which is HeroDestiny_WuLiGongJi2.
        /// </summary>
        public const Int32 HeroDestiny_WuLiGongJi2		=	920580020;	//物理攻击
        public const Int32 HeroDestiny_MoFaGongJi2		=	920580021;	//魔法攻击
        public const Int32 HeroDestiny_WuLiFangYu2		=	920580022;	//物理防御
        public const Int32 HeroDestiny_MoFaFangYu2		=	920580023;	//魔法防御
        public const Int32 HeroDestiny_WenHao		=	920580024;	//"？"	
        /// <summary>
        /// HeroDestiny_XueLiangShangXian2 (025) and HeroDestiny_XueLiangShangXian3 (026) do not
        /// follow the offset of 11 used by the stat pairs. HeroDestiny_XueLiangShangXian is
        /// 920580003.
        /// </summary>
        public const Int32 HeroDestiny_XueLiangShangXian2		=	920580025;	//额外增加30%%血量上限（当前总增加%s%）
        public const Int32 HeroDestiny_XueLiangShangXian3		=	920580026;	//小兵星盘解锁成功，可以在小兵的各个Lv界面查看星盘中已激活的属性
        public const Int32 HeroDestiny_WeiJiHuo		=	920580027;	//未激活
        #endregion

        #region HeroDetail  
        /// <summary>
        /// HeroDetail runs contiguously from 920590001 to 065, then uses 076 to 080, 082 to 088 and
        /// 094. 066 to 075, 081 and 089 to 093 are held by no member of this group.
        /// </summary>
        public const Int32 HeroDetail_ZhaoMuXuYao		=	920590001;	//招募需要：
        public const Int32 HeroDetail_YingXiongPingJia		=	920590002;	//英雄评价            
        public const Int32 HeroDetail_TaoZhuangDengJi		=	920590003;	//套装等级
        public const Int32 HeroDetail_TaoZhuangJiHuoKaPai		=	920590004;	//套装激活卡牌：
        public const Int32 HeroDetail_SuiPian		=	920590005;	//碎片:
        public const Int32 HeroDetail_ZhanDouLi		=	920590006;	//战斗力:
        public const Int32 HeroDetail_KeZhaoMu		=	920590007;	//可招募
        /// <summary>
        /// HeroDetail_KeZhaoMu2 (008) directly follows HeroDetail_KeZhaoMu (007).
        /// HeroDetail_SuiPian2 (063), by contrast, is far from HeroDetail_SuiPian (005).
        /// </summary>
        public const Int32 HeroDetail_KeZhaoMu2		=	920590008;	//可招募碎片
        public const Int32 HeroDetail_WeiZhaoMu		=	920590009;	//未招募
        public const Int32 HeroDetail_ZhaoMuChengGong		=	920590010;	//招募成功
        public const Int32 HeroDetail_TiZhi		=	920590011;	//体质
        public const Int32 HeroDetail_LiLiang		=	920590012;	//力量
        public const Int32 HeroDetail_ZhiLi		=	920590013;	//智力
        public const Int32 HeroDetail_JiQiao		=	920590014;	//技巧
        public const Int32 HeroDetail_YunQi		=	920590015;	//运气
        public const Int32 HeroDetail_MinRui		=	920590016;	//敏锐
        public const Int32 HeroDetail_JiChuKa		=	920590017;	//基础卡:
        public const Int32 HeroDetail_BeiDongKa		=	920590018;	//被动卡:
        public const Int32 HeroDetail_ChaoBiShaKa		=	920590019;	//超必杀卡:
        public const Int32 HeroDetail_ZhaoMuYongShiXuYao		=	920590020;	//招募用石需要：
        public const Int32 HeroDetail_JiXingJieSuo		=	920590021;	//极性解锁编码：
        public const Int32 HeroDetail_ZhanDouXiangXiShuXing	=	920590022;	//战斗详细属性：
        public const Int32 HeroDetail_XueLiangShngXian		=	920590023;	//血量上限：
        public const Int32 HeroDetail_WuLiMoXing		=	920590024;	//物理模型：
        public const Int32 HeroDetail_MoFaGongJi		=	920590025;	//魔法攻击：
        public const Int32 HeroDetail_WuLiFangYu		=	920590026;	//物理防御：
        public const Int32 HeroDetail_MoFaFangYu		=	920590027;	//魔法防御：
        public const Int32 HeroDetail_MaoXianXiangXiShuXing		=	920590028;	//冒险详细属性：
        public const Int32 HeroDetail_TiZhiChengZhang		=	920590029;	//体质成长度：
        public const Int32 HeroDetail_LiLiangChengZhang		=	920590030;	//力量成长度：
        public const Int32 HeroDetail_ZhiLiChengZhang		=	920590031;	//智力成长度：
        public const Int32 HeroDetail_JiQiaoChengZhang		=	920590032;	//技巧成长度：
        public const Int32 HeroDetail_YunQiChengZhang		=	920590033;	//运气成长度：
        public const Int32 HeroDetail_MinRuiChengZhang		=	920590034;	//敏锐成长度：
        public const Int32 HeroDetail_YongShiShengXing		=	920590035;	//用石升星：
        public const Int32 HeroDetail_YongShiShengJi		=	920590036;	//用石升级：
        public const Int32 HeroDetail_ZhaoMuYongShi		=	920590037;	//招募用石：
        public const Int32 HeroDetail_HuoDeTuJing		=	920590038;	//获得图鉴：
        public const Int32 HeroDetail_JiChuShuXing		=	920590039;	//基础属性:
        public const Int32 HeroDetail_XiangXiShuXing		=	920590040;	//详细属性:
        public const Int32 HeroDetail_KaPaTiaoZheng		=	920590041;	//卡牌调整
        public const Int32 HeroDetail_JiJieTaoZhuangJieSuo		=	920590042;	//激石套装解锁：
        public const Int32 HeroDetail_JiNengXinXiWeiKong		=	920590043;	//技能信息为空
        public const Int32 HeroDetail_KaCaoWeiJieSuo		=	920590044;	//卡槽未解锁
        public const Int32 HeroDetail_KaCaoYiMan		=	920590045;	//卡槽已满
        public const Int32 HeroDetail_DaiJiHuo		=	920590046;	//待激活
        public const Int32 HeroDetail_WuGongXing		=	920590047;	//物攻型:
        public const Int32 HeroDetail_MoGongXing		=	920590048;	//魔攻型:
        public const Int32 HeroDetail_WuFangXing		=	920590049;	//物防型:
        public const Int32 HeroDetail_MoFangXing		=	920590050;	//魔防型:
        public const Int32 HeroDetail_WuFuXing		=	920590051;	//物辅型:
        public const Int32 HeroDetail_MoFuXing		=	920590052;	//魔辅型:
        public const Int32 HeroDetail_PengRenZhong		=	920590053;	//烹饪中
        public const Int32 HeroDetail_DuanZaoZhong		=	920590054;	//锻造中
        public const Int32 HeroDetail_ShiLianZhong		=	920590055;	//试炼中
        public const Int32 HeroDetail_SaoDangZhong		=	920590056;	//扫荡中
        public const Int32 HeroDetail_ShengXingRenWuZhong		=	920590057;	//升星任务中
        public const Int32 HeroDetail_ZuDuiRenWuZhong		=	920590058;	//组队任务中
        public const Int32 HeroDetail_GongHuiDiXiaCheng		=	920590059;	//公会地下城
        public const Int32 HeroDetail_QueRenTiaoZheng		=	920590060;	//确认调整
        public const Int32 HeroDetail_LiaoTian		=	920590061;	//聊天
        public const Int32 HeroDetail_Exp		=	920590062;	//Exp
        public const Int32 HeroDetail_SuiPian2		=	920590063;	//碎片
        public const Int32 HeroDetail_YuanFenYongShi		=	920590064;	//缘分用石
        public const Int32 HeroDetail_JieSuoDengJiXinXi		=	920590065;	//解锁等级信息
        /// <summary>
        /// HeroDetail_PhysicsAtk is where the numbering jumps from 065 to 076.
        /// </summary>
        public const Int32 HeroDetail_PhysicsAtk		=	920590076;	//物理攻击
        public const Int32 HeroDetail_MagicAtk		=	920590077;	//魔法攻击
        public const Int32 HeroDetail_PhysicsDef		=	920590078;	//物理防御
        public const Int32 HeroDetail_MagicDef		=	920590079;	//魔法防御
        public const Int32 HeroDetail_HP		=	920590080;	//血量
        /// <summary>
        /// The English-named stat members come in two runs of five in the same order. PhysicsAtk,
        /// MagicAtk, PhysicsDef, MagicDef and HP sit at 076 to 080, and their Grown forms at 082 to
        /// 086, so each Grown member is its base plus 6. For example, HeroDetail_PhysicsAtk + 6 =
        /// 920590082, which is HeroDetail_PhysicsAtkGrown.
        /// </summary>
        public const Int32 HeroDetail_PhysicsAtkGrown		=	920590082;	//物理攻击成长
        public const Int32 HeroDetail_MagicAtkGrown		=	920590083;	//魔法攻击成长
        public const Int32 HeroDetail_PhysicsDefGrown		=	920590084;	//物理防御成长
        public const Int32 HeroDetail_MagicDefGrown		=	920590085;	//魔法防御成长
        public const Int32 HeroDetail_HPGrown		=	920590086;	//血量成长
        public const Int32 HeroDetail_CardExplain		=	920590087;	//系统卡说明：
        public const Int32 HeroDetail_JieSuo		=	920590088;	//解锁
        /// <summary>
        /// HeroDetail_BeiJingJieShao jumps from 920590088 to 920590094 and closes the group.
        /// </summary>
        public const Int32 HeroDetail_BeiJingJieShao = 920590094;//"背景介绍"
        #endregion

        #region HeroLvUp
        /// <summary>
        /// HeroLvUp runs 920600001 to 920600015 without a hole. One more member with no prefix
        /// follows at the end of the region.
        /// </summary>
        public const Int32 HeroLvUp_ZhanDouLi		=	920600001	;//战斗力
        public const Int32 HeroLvUp_TiZhi		=	920600002	;//体制：
        public const Int32 HeroLvUp_LiLiang		=	920600003	;//力量：
        public const Int32 HeroLvUp_ZhiLi		=	920600004	;//智力：
        public const Int32 HeroLvUp_JiQiao		=	920600005	;//技巧：
        public const Int32 HeroLvUp_YunQi		=	920600006	;//运气：
        public const Int32 HeroLvUp_MinRui		=	920600007	;//敏锐：
        public const Int32 HeroLvUp_JingYan		=	920600008	;//经验值：
        public const Int32 HeroLvUp_YiXuanShiWu		=	920600009	;//已选食物:
        public const Int32 HeroLvUp_DianJiShiWuXiaoGuo		=	920600010	;//点击食物效果
        public const Int32 HeroLvUp_XiangYongShengJi		=	920600011	;//想用升级：
        public const Int32 HeroLvUp_XiaoTiShi		=	920600012	;//小贴士：
        public const Int32 HeroLvUp_QuXiaoXuanZhongFangFa		=	920600013	;//取消选中方法
        public const Int32 HeroLvUp_YingXiongDengJiYiDaShangXian		=	920600014	;//英雄等级已达上限！
        public const Int32 HeroLvUp_QingTiShengYongShiTaDengJi		=	920600015	;//请提升用石塔等级
        /// <summary>
        /// FreeSkillCardLv has no group prefix and takes 920600021, leaving 920600016 to 920600020
        /// held by no member of this region. Callers refer to it as LocalizeUtils.FreeSkillCardLv.
        /// </summary>
        public const Int32 FreeSkillCardLv		= 920600021;	//提升英雄带2张消耗0技能卡
        #endregion

        #region HeroQualityUp
        /// <summary>
        /// HeroQualityUp runs 920610001 to 047 without a hole and ends with 050, so 048 and 049 are
        /// held by no member here. The stat names appear three times in the same order: with
        /// ChengZhang at 002 to 007, bare at 008 to 013 and with a 2 suffix at 014 to 019. Any one
        /// set plus 6 gives the next; for example, HeroQualityUp_TiZhi 920610008 + 6 = 920610014,
        /// which is HeroQualityUp_TiZhi2.
        /// </summary>
        public const Int32 HeroQualityUp_ZhanDouLi		=	920610001	;//战斗力：
        public const Int32 HeroQualityUp_TiZhiChengZhang		=	920610002	;//体制成长：
        public const Int32 HeroQualityUp_LiLiangChengZhang		=	920610003	;//力量成长：
        public const Int32 HeroQualityUp_ZhiLiChengZhang		=	920610004	;//智力成长：
        public const Int32 HeroQualityUp_JiQiaoChengZhang		=	920610005	;//技巧成长：
        public const Int32 HeroQualityUp_YunQiChengZhang		=	920610006	;//运气成长：
        public const Int32 HeroQualityUp_MinRuiChengZhang		=	920610007	;//敏锐成长：
        public const Int32 HeroQualityUp_TiZhi		=	920610008	;//体制
        public const Int32 HeroQualityUp_LiLiang		=	920610009	;//力量
        public const Int32 HeroQualityUp_ZhiLi		=	920610010	;//智力
        public const Int32 HeroQualityUp_JiQiao		=	920610011	;//技巧
        public const Int32 HeroQualityUp_YunQi		=	920610012	;//运气
        public const Int32 HeroQualityUp_MinRui		=	920610013	;//敏锐
        public const Int32 HeroQualityUp_TiZhi2		=	920610014	;//体制：
        public const Int32 HeroQualityUp_LiLiang2		=	920610015	;//力量：
        public const Int32 HeroQualityUp_ZhiLi2		=	920610016	;//智力：
        public const Int32 HeroQualityUp_JiQiao2		=	920610017	;//技巧：
        public const Int32 HeroQualityUp_YunQi2		=	920610018	;//运气：
        public const Int32 HeroQualityUp_MinRui2		=	920610019	;//敏锐
        public const Int32 HeroQualityUp_HuoDeTuJing		=	920610020	;//获得图鉴：
        public const Int32 HeroQualityUp_YingXiongDengJiShangXian		=	920610021	;//英雄等级上限：
        public const Int32 HeroQualityUp_SuiPian		=	920610022	;//碎片：
        public const Int32 HeroQualityUp_JiXingJieSuo		=	920610023	;//极性解锁：
        public const Int32 HeroQualityUp_KaiQiShengXingRenWuXuYao		=	920610024	;//开启升星任务需要：
        public const Int32 HeroQualityUp_ChengChengShengXingRenWu		=	920610025	;//城镇升星任务
        public const Int32 HeroQualityUp_NanDu		=	920610026	;//难度：
        public const Int32 HeroQualityUp_CanYuRenShu		=	920610027	;//参与人数：
        public const Int32 HeroQualityUp_RenWuJiangLi		=	920610028	;//任务奖励：
        public const Int32 HeroQualityUp_ChengGongLv		=	920610029	;//成功率：
        public const Int32 HeroQualityUp_KaiShiShengXing		=	920610030	;//开始升星
        public const Int32 HeroQualityUp_RenWuJieSuan		=	920610031	;//任务结算
        public const Int32 HeroQualityUp_DianJiChaKanJieGuo		=	920610032	;//点击查看结果
        public const Int32 HeroQualityUp_XuQiuShiJian		=	920610033	;//需求时间：
        public const Int32 HeroQualityUp_HuoDeGaoJieYingXiongErJieShu		=	920610034	;//获得“高界英雄”二阶书
        public const Int32 HeroQualityUp_YongShiShengXingZhong		=	920610035	;//用石升星中
        public const Int32 HeroQualityUp_ShengXingShiBai		=	920610036	;//升星失败
        public const Int32 HeroQualityUp_ShengXingChengGong		=	920610037	;//升星成功
        public const Int32 HeroQualityUp_SuiPianZiYuanZhaoBuDao		=	920610038	;//重置用石塔，碎片资源找不到
        public const Int32 HeroQualityUp_ShengXingRenWuWanCheng		=	920610039	;//升星任务已完成，领取专属奖励
        public const Int32 HeroQualityUp_YongShiShuJuCunZaiCuoWu		=	920610040	;//用石数据存在错误，请联系GM
        public const Int32 HeroQualityUp_YongShiWuFaJiaZai		=	920610041	;//用石数据无法加载，刷新用石塔，如仍不行，联系GM
        public const Int32 HeroQualityUp_ShengXingTiaoJianWeiManZu		=	920610042	;//升星条件未满足
        public const Int32 HeroQualityUp_QueDingKaiShiShengXingRenWu		=	920610043	;//确定要开始0升星任务?任务开始后将立即对继续任务/摸鱼产生影响
        public const Int32 HeroQualityUp_QueDingKaiShiRenWu		=	920610044	;//确定开始要0任务?
        public const Int32 HeroQualityUp_RenWuBuKeQuXiao		=	920610045	;//（任务不可取消）
        public const Int32 HeroQualityUp_XuYaoXiaoHao		=	920610046	;//需要消耗：
        public const Int32 HeroQualityUp_DianJiJieShuRenWu		=	920610047	;//点击结束任务，进行任务结算
        /// <summary>
        /// HeroQualityUp_HaoGanDu jumps from 920610047 to 920610050.
        /// </summary>
        public const Int32 HeroQualityUp_HaoGanDu		=	920610050	;//好感度:
        #endregion

        #region Kitchen 厨房
        /// <summary>
        /// Kitchen covers 920620001 to 920620052 without a hole. One more member with the Kitchen_
        /// prefix, Kitchen_ShuangBeiShiWu, lives in the ChangeTeam region with 920120030.
        /// </summary>
        public const Int32 Kitchen_ChuShi		=	920620001	;//厨师
        public const Int32 Kitchen_JiaSu		=	920620002	;//加速
        public const Int32 Kitchen_TianJiaShiWu		=	920620003	;//添加食物
        public const Int32 Kitchen_QuXiaoPengRen		=	920620004	;//取消烹饪
        public const Int32 Kitchen_ShouQuShiWu		=	920620005	;//收取食物
        public const Int32 Kitchen_JieSuoPengRenTai		=	920620006	;//解锁烹饪台
        public const Int32 Kitchen_WeiJieSuo		=	920620007	;//未解锁
        public const Int32 Kitchen_XuanZeShiPu		=	920620008	;//选择食谱
        public const Int32 Kitchen_XuanZeShiPuDaoLieBiao		=	920620009	;//确定后直接跳转至‘烹饪’列表
        public const Int32 Kitchen_ShiPu		=	920620010	;//食谱
        public const Int32 Kitchen_YiYongYou		=	920620011	;//已拥有:
        public const Int32 Kitchen_JingYanZhi		=	920620012	;//经验值：
        public const Int32 Kitchen_PengRenXuQiu		=	920620013	;//烹饪需求
        public const Int32 Kitchen_ShiJianDuoShaoFenZhong		=	920620014	;//时间多少分钟
        public const Int32 Kitchen_QuanBu		=	920620015	;//全部
        /// <summary>
        /// Kitchen_YiJie to Kitchen_SiJie are consecutive, 920620016 to 920620019. Storage_YiJie to
        /// Storage_SiJie carry the same suffixes but hold 920810007 to 920810010.
        /// </summary>
        public const Int32 Kitchen_YiJie		=	920620016	;//一阶
        public const Int32 Kitchen_ErJie		=	920620017	;//二阶
        public const Int32 Kitchen_SanJie		=	920620018	;//三阶
        public const Int32 Kitchen_SiJie		=	920620019	;//四阶
        public const Int32 Kitchen_ZongShiJian		=	920620020	;//总时间：
        public const Int32 Kitchen_PengRenLieBiao		=	920620021	;//烹饪列表
        public const Int32 Kitchen_TiaoXuanChuShi		=	920620022	;//选择厨师
        public const Int32 Kitchen_PengRenChengGong		=	920620023	;//烹饪成功！
        public const Int32 Kitchen_ShengJi		=	920620024	;//升级
        public const Int32 Kitchen_ShiWuPengRen		=	920620025	;//食物烹饪
        public const Int32 Kitchen_JiDeShouQuShiWu		=	920620026	;//记得收取食物
        public const Int32 Kitchen_DengJiXinxI		=	920620027	;//等级信息
        /// <summary>
        /// Kitchen_HeChengDuiLieYiMan (028) and Kitchen_HeChengDuiLieYiMan2 (031) are three apart,
        /// with other members in between.
        /// </summary>
        public const Int32 Kitchen_HeChengDuiLieYiMan		=	920620028	;//合成队列已满
        public const Int32 Kitchen_ShiPuWeiJieSuo		=	920620029	;//食谱未解锁
        public const Int32 Kitchen_CaiLiaoBuZu		=	920620030	;//材料不足
        public const Int32 Kitchen_HeChengDuiLieYiMan2		=	920620031	;//合成队列已满
        public const Int32 Kitchen_JiFenZhong		=	920620032	;//{0}分钟
        public const Int32 Kitchen_WenHao		=	920620033	;//?
        public const Int32 Kitchen_ZiYuanXiaZaiShiBai		=	920620034	;//资源下载失败
        public const Int32 Kitchen_ShengYuShiJian		=	920620035	;//剩余时间
        public const Int32 Kitchen_BuNengJieSuo		=	920620036	;//不能解锁
        public const Int32 Kitchen_QueDingFangQiPengRen		=	920620037	;//确定放弃烹饪
        public const Int32 Kitchen_FangQiPengRenTiShi		=	920620038	;//是否确认放弃烹饪?
        public const Int32 Kitchen_FangQiPengRen		=	920620039	;//放弃烹饪
        public const Int32 Kitchen_JiXuPengRen		=	920620040	;//继续烹饪
        public const Int32 Kitchen_PengRenQuanBuWanCheng		=	920620041	;//烹饪全部完成
        public const Int32 Kitchen_ShiJianWeiZhi		=	920620042	;//时间未知
        public const Int32 Kitchen_Xingyun		=	920620043	;//幸运
        public const Int32 Kitchen_DuoGeShiWu		=	920620044	;//多个食物
        public const Int32 Kitchen_YiYou		=	920620045	;//已有:
        public const Int32 Kitchen_XuQiuCaiLiao		=	920620046	;//需求材料
        public const Int32 Kitchen_XuQiuJinBi		=	920620047	;//需求金币
        public const Int32 Kitchen_XuQiuShiJian		=	920620048	;//需求时间
        public const Int32 Kitchen_KaiShiPengRen		=	920620049	;//开始烹饪
        public const Int32 Kitchen_ZuoGe		=	920620050	;//做个
        public const Int32 Kitchen_ShuangBeiJiLv		=	920620051	;//双倍几率：
        public const Int32 Kitchen_ShiPuJieSuo		=	920620052	;//食谱解锁：
        #endregion

        #region Main 主界面
        /// <summary>
        /// Main runs 920640001 to 024 and 026 to 037; 920640025 is held by no member of this group.
        /// </summary>
        public const Int32 Main_MeiRiRenWu		=	920640001	;//每日任务
        public const Int32 Main_ChengJiuRenWu		=	920640002	;//成就任务
        public const Int32 Main_JingCaiHuoDong		=	920640003	;//精彩活动
        public const Int32 Main_QiRiDuoBao		=	920640004	;//7日夺宝
        public const Int32 Main_GuaJiWeiTuo		=	920640005	;//挂机委托
        public const Int32 Main_DaMaoXian		=	920640006	;//大冒险
        public const Int32 Main_JianZaoTu		=	920640007	;//建造图
        public const Int32 Main_YongShiTa		=	920640008	;//用石塔
        public const Int32 Main_GongHui		=	920640009	;//公会
        public const Int32 Main_MoGuJingJi		=	920640010	;//蘑菇竞技
        public const Int32 Main_YongZheZhengBa		=	920640011;	//勇者争霸
        public const Int32 Main_MingYunChouKa		=	920640012	;//命运抽卡
        public const Int32 Main_DuanZaoGongFang		=	920640013	;//锻造工坊
        public const Int32 Main_CangKu		=	920640014	;//仓库
        public const Int32 Main_MeiWeiChuFang		=	920640015	;//美味厨房
        public const Int32 Main_YingXiongZuHe		=	920640016	;//英雄组合
        public const Int32 Main_JinJiSai 		=	920640017	;//金箍棒竞技赛
        public const Int32 Main_QianCengShiLian		=	920640018	;//千层一练
        public const Int32 Main_MiBao		=	920640019	;//秘宝
        public const Int32 Main_DuoRenMaoXian		=	920640020	;//多人冒险
        public const Int32 Main_JiaRuQQun		=	920640021	;//加入Q群
        public const Int32 Main_YongShiZhengBa 		=	920640022	;//勇士争霸赛
        public const Int32 Main_YongShiLuanDou		=	920640023	;//勇士乱斗
        public const Int32 Main_DuoRenHuoDongKaiFang		=	920640024	;//多人活动开放
        /// <summary>
        /// Main_QuestionnaireTitle is where the group skips 920640025.
        /// </summary>
        public const Int32 Main_QuestionnaireTitle		=	920640026	;//调查问卷
        public const Int32 Main_QuestionnaireContent		=	920640027	;//尊敬的用户您好！诚挚的感谢您的支持！ 我们期待您的反馈，现在就填写吧
        public const Int32 Main_QuestionnaireStart		=	920640028	;//开始填写
        public const Int32 Main_ActivityList		=	920640029	;//活动列表
        public const Int32 Main_ZaiXianJiangLi		=	920640030	;//在线奖励
        public const Int32 Main_DianJiLingJiang		=	920640031	;//点击領獎
        public const Int32 Main_CiRiLingJiang		=	920640032	;//次日領獎
        public const Int32 Main_JiLeiShiChang		=	920640033	;//积累时长
        public const Int32 Main_JiangLiLingWan		=	920640034	;//奖励领完
        public const Int32 Main_CaiDan		=	920640035	;//彩蛋
        public const Int32 Main_KaiFang		=	920640036	;//开放
        public const Int32 Main_WuBaoXiang		=	920640037	;//无宝箱

        #endregion

        #region 联机玩法
        /// <summary>
        /// This MultiActivity group holds 920650001 to 920650011. Another MultiActivity region
        /// later uses 928280001 to 928280020, and the same region title is reused for the
        /// MultiDungeons groups, so a region heading does not identify a single number range.
        /// </summary>
        public const Int32 MultiActivity_DianJiPingMuJinRuYouXi		=	920650001;	//点击屏幕进入游戏
        public const Int32 MultiActivity_ZhuaZhuGeBuLin		=	920650002;	//左坐标 中坐标	正右坐标抓住哥布林不仁得分相应增加，左右坐标击日本坐标可获得奖励金币
        public const Int32 MultiActivity_DuoHuiYinBi		=	920650003;	//抢夺他人硬币之后可对胸口进行格挡反击
        public const Int32 MultiActivity_YouXiShengYuShiJian		=	920650004;	//游戏剩余时间0:49	对手伤害/自已伤害
        public const Int32 MultiActivity_GeBuLinShuLiang		=	920650005;	//地精数量
        public const Int32 MultiActivity_TiaoZhanWanCheng		=	920650006;	//挑战完成	高光时刻，截图并分享
        public const Int32 MultiActivity_TiaoZhanHuoDeJiFen		=	920650007;	//挑战获得（S.L)积分	（Rank　名次赛如未进入前N名，将提示未进入排行榜）
        public const Int32 MultiActivity_DianJiPingMuTuiChuGuanQia		=	920650008;	//点击屏幕退出关卡
        public const Int32 MultiActivity_ShengYuShengMing		=	920650009;	//剩余生命：
        public const Int32 MultiActivity_ZuiZhongMingCi		=	920650010;	//您的最终名次：
        public const Int32 MultiActivity_DuoBiJianCi		=	920650011;	//《多比的剑刺》	您获得X点伤害	造成X点伤害	XX点	造成0点伤害	重新挑战	继续玩
        #endregion

        #region 好友模块
	    /// <summary>
	    /// Friend runs 920660001 to 920660036 without a hole; indentation mixes tabs and spaces,
	    /// which has no effect. The DengLuShiJian members are not consecutive: 1 is 005, 2 is 010,
	    /// 3 is 011, 4 is 012 and 0 is 036. No fixed offset maps the digit suffix to a value.
	    /// </summary>
	    public const Int32	Friend_HaoYou		=	920660001	;	//好友
	    public const Int32	Friend_HaoYouLieBiao		=	920660002	;	//好友列表
	    public const Int32	Friend_ShouDaoShenQing		=	920660003	;	//0收到	0申请
        public const Int32	Friend_SouSuoHaoYou		=	920660004	;	//搜索0好友
	    public const Int32	Friend_DengLuShiJian1		=	920660005	;	//0正在登录
	    public const Int32	Friend_YouLiWu		=	920660006	;	//, 有礼物
	    public const Int32	Friend_YiHuZeng		=	920660007	;	//已互赠
	    public const Int32	Friend_WanJiaXinXi		=	920660008	;	//玩家信息
	    public const Int32	Friend_MeiYouHaoYou		=	920660009	;	//0你还没有好友，快去添加吧这里允许最多添加50个好友
	    public const Int32	Friend_DengLuShiJian2		=	920660010	;	//0或更早之间登录
	    public const Int32	Friend_DengLuShiJian3		=	920660011	;	//昨天登录的
	    public const Int32	Friend_DengLuShiJian4		=	920660012	;	//今天登录的
	    public const Int32	Friend_YiJianShouLiWu		=	920660013	;	//一键收礼物
	    public const Int32	Friend_YiJianZengSongLiWu		=	920660014	;	//一键赠送礼物
	    public const Int32	Friend_ShanChuHaoYou		=	920660015	;	//删除好友
	    public const Int32	Friend_GeRenJianJie		=	920660016	;	//个人简介
	    public const Int32	Friend_SouSuoWanJia		=	920660017	;	//搜索玩家
	    public const Int32	Friend_ShenQingHaoYou		=	920660018	;	//申请好友
	    public const Int32	Friend_MeiYouFuHeTiaoJian		=	920660019	;	//没有符合条件的玩家名为关键词的玩家
	    public const Int32	Friend_DuiFangLieBiaoMan		=	920660020	;	//,对方的列表已满，无法接受申请怎么办？
	    public const Int32	Friend_NiDeLieBiaoMan		=	920660021	;	//你的列表已满，无法继续添加
	    public const Int32	Friend_WuFaTianJiaHaoYou		=	920660022	;	//无法添加好友
	    public const Int32	Friend_QueDingShanChuHaoYou		=	920660023	;	//你确定要删除该好友吗？
	    public const Int32	Friend_ShanChu		=	920660024	;	//删除
	    public const Int32	Friend_BianJiJianJie		=	920660025	;	//编辑简介
	    public const Int32	Friend_LiWuDaShangXian		=	920660026	;	//礼物达上限
	    public const Int32	Friend_TongGuo		=	920660027	;	//通过
	    public const Int32	Friend_WanJiaID		=	920660028	;	//玩家ID：
	    public const Int32	Friend_ZengSongChengGong		=	920660029	;	//赠 送成功
	    public const Int32	Friend_YiJianJuJue		=	920660030	;	//一键拒绝
	    public const Int32	Friend_TianJiaHaoYou		=	920660031	;	//添加好友
	    public const Int32	Friend_MeiYouShenQing		=	920660032	;	//没有申请
	    /// <summary>
	    /// Friend_GetGiftCount (920660033) and Friend_SetGiftCount (920660034) are adjacent, but
	    /// their names differ only in the first letter. A one-letter slip in a caller selects the
	    /// other value.
	    /// </summary>
	    public const Int32	Friend_GetGiftCount = 920660033; // 领取礼物次数
        public const Int32	Friend_SetGiftCount = 920660034; //赠送礼物次数
	    public const Int32	Friend_FaSongShenQing		=	920660035;	//请发送申请
	    public const Int32	Friend_DengLuShiJian0		=	920660036;	//0以前登录
        #endregion
        #region 新手引导
        /// <summary>
        /// NewbieGuide has one member, 920700001. It is separate from the NewGuideTask members at
        /// 920160001 and 920160002.
        /// </summary>
        public const Int32 NewbieGuide_DianJiKaiShiRenWu = 920700001;//“点击开始任务”
        #endregion

        #region 作战
        /// <summary>
        /// OnFight runs 920710001 to 920710014. OnFight_ChaoFeng (003), OnFight_XuanYun (011),
        /// OnFight_BianGu (012) and OnFight_ChenMo (013) share suffixes with PopNum members but not
        /// values. The PopNum ones are 920730013, 012, 015 and 014.
        /// </summary>
        public const Int32 OnFight_HuiHeShu		=	920710001	;	//第%d回合
        public const Int32 OnFight_ApZhi		=	920710002	;	//AP值：
        public const Int32 OnFight_ChaoFeng		=	920710003	;	//嘲讽
        public const Int32 OnFight_ZhenWang		=	920710004	;	//阵亡
        public const Int32 OnFight_DiFangQuanTi		=	920710005	;	//敌方全体
        public const Int32 OnFight_TaoPao		=	920710006	;	//逃跑
        public const Int32 OnFight_BiSha		=	920710007	;	//必杀
        public const Int32 OnFight_ChaoBiSha		=	920710008	;	//超必杀
        public const Int32 OnFight_BiShaJiNeng		=	920710009	;	//必杀技能
        public const Int32 OnFight_ChaoBiShaJiNeng		=	920710010	;	//超必杀技能
        public const Int32 OnFight_XuanYun		=	920710011	;	//昏眩
        public const Int32 OnFight_BianGu		=	920710012	;	//鞭骨
        public const Int32 OnFight_ChenMo		=	920710013	;	//沉默
        public const Int32 OnFight_ZiDong		=	920710014	;	//自动
        #endregion

        #region OnHookManager
        /// <summary>
        /// OnHookManager runs 920720001 to 015, skips 016, runs 017 to 029, skips 030 and then
        /// continues without a hole from 031 to 093.
        /// </summary>
        public const Int32 OnHookManager_WeiTuoWanCheng		=	920720001	;	//挂机委托已完成
        public const Int32 OnHookManager_ZuDuiRenWu		=	920720002	;	//组队任务
        /// <summary>
        /// OnHookManager_GaoJirenWu (003) and OnHookManager_GaoJiRenWu (060) differ only in the
        /// case of one letter. C# identifiers are case-sensitive, so these are two separate members
        /// with different values.
        /// </summary>
        public const Int32 OnHookManager_GaoJirenWu		=	920720003	;	//高级任务
        public const Int32 OnHookManager_GuaJiWeiTuo		=	920720004	;	//挂机委托
        public const Int32 OnHookManager_SaoDangWeiTuo		=	920720005	;	//扫荡委托
        public const Int32 OnHookManager_PengRenWeiTuo		=	920720006	;	//烹饪委托
        public const Int32 OnHookManager_DuanZaoWeiTuo		=	920720007	;	//锻造委托
        public const Int32 OnHookManager_ShiLianWeiTuo		=	920720008	;	//试炼委托
        public const Int32 OnHookManager_ZuDuiWeiTuo		=	920720009	;	//组队委托
        public const Int32 OnHookManager_GongHuiRenWu		=	920720010	;	//公会任务
        public const Int32 OnHookManager_ShengXingRenWu		=	920720011	;	//升星任务
        public const Int32 OnHookManager_PengRen		=	920720012	;	//烹饪
        public const Int32 OnHookManager_WeiTuoPengRenDeShiWu		=	920720013	;	//委托烹饪的食物
        public const Int32 OnHookManager_ShengYuZongShiJian		=	920720014	;	//剩余总时间:
        public const Int32 OnHookManager_KongXianZhong		=	920720015	;	//可选择
        /// <summary>
        /// OnHookManager_DuanZao is where the group skips 920720016.
        /// </summary>
        public const Int32 OnHookManager_DuanZao		=	920720017	;	//锻造：
        public const Int32 OnHookManager_DuanZaoDeZhuangBeiCaiLiao		=	920720018	;	//锻造得装备材料：
        public const Int32 OnHookManager_DiTuSaoDang		=	920720019	;	//地图扫荡
        public const Int32 OnHookManager_SaoDangChanChu		=	920720020	;	//扫荡产出:
        public const Int32 OnHookManager_KeNengChanChu		=	920720021	;	//可能产出
        public const Int32 OnHookManager_ShouQu		=	920720022	;	//收取
        public const Int32 OnHookManager_SaoDangZhong		=	920720023	;	//扫荡中
        public const Int32 OnHookManager_JiaSu		=	920720024	;	//加速
        public const Int32 OnHookManager_XuanZeDiTuSaoDang		=	920720025	;	//选择地图扫荡
        public const Int32 OnHookManager_QianCengShiLian		=	920720026	;	//千层试炼
        public const Int32 OnHookManager_ShiLianCengChanChu		=	920720027	;	//试炼层产出：
        public const Int32 OnHookManager_MeiGuoShiCengKaiQiXinChanChuCeng		=	920720028;	//每过10层开启新产出层
        public const Int32 OnHookManager_WeiJieSuo		=	920720029	;	//未解锁
        /// <summary>
        /// OnHookManager_SaoDangShiJian is where the group skips 920720030.
        /// </summary>
        public const Int32 OnHookManager_SaoDangShiJian		=	920720031	;	//扫荡时间：
        public const Int32 OnHookManager_KeNengDiaoLuo		=	920720032	;	//可能掉落：
        public const Int32 OnHookManager_PeiZhiYongShi		=	920720033	;	//配置用石
        public const Int32 OnHookManager_SaoDangXuYao		=	920720034	;	//扫荡需要：
        public const Int32 OnHookManager_SaoDangXuYaoXinXi		=	920720035	;	//扫荡需要信息：
        public const Int32 OnHookManager_NanDuXinXi		=	920720036	;	//难度信息：
        public const Int32 OnHookManager_CanYuRenShu		=	920720037	;	//参与人数：
        public const Int32 OnHookManager_RenWuJiangLi		=	920720038	;	//任务奖励:
        public const Int32 OnHookManager_ChengGongLvXinXi		=	920720039	;	//成功率信息:
        public const Int32 OnHookManager_KaiShiShengXing		=	920720040	;	//开始升星
        public const Int32 OnHookManager_DianJiChaKanJieGuo		=	920720041	;	//点击查看结果
        public const Int32 OnHookManager_RenWuJieShu		=	920720042	;	//任务结束
        public const Int32 OnHookManager_XuQiuShiJianXinXi		=	920720043	;	//需求时间信息
        public const Int32 OnHookManager_DianJiJieShuRenWu		=	920720044	;	//点击结束任务
        public const Int32 OnHookManager_YouYuHuoDeGaoJieYingXiongJieShuRenWu		=	920720045;	//由于获得高界英雄，结束任务，重新开启任务
        public const Int32 OnHookManager_WanChengShengXingRenWuCaiNengShengXing		=	920720046;	//完成0升星任务才能升星
        public const Int32 OnHookManager_QueDingKaiShiShengXingRenWu		=	920720047;	//确定开始0升星任务?任务开始后将立即对继续任务/摸鱼产生影响
        public const Int32 OnHookManager_ShengXingKaiShiHouBuKeQuXiao		=	920720048;	//（升星开始后不可取消）
        public const Int32 OnHookManager_QuXiao		=	920720049;	//取消
        public const Int32 OnHookManager_RenWuShuLiang		=	920720050;	//任务数量
        public const Int32 OnHookManager_DaoJiShiXinXi		=	920720051;	//倒计时信息
        public const Int32 OnHookManager_XunZhaoRenWu		=	920720052;	//寻找任务
        public const Int32 OnHookManager_HeTaRenYiQiDuoRenRenWu		=	920720053;	//和他人一起的多任务
        /// <summary>
        /// OnHookManager_ZuDuiRenWu2 (054) is far from OnHookManager_ZuDuiRenWu (002). Likewise,
        /// OnHookManager_DianJiChaKanJieGuo2 (059) is far from the unsuffixed member (041).
        /// </summary>
        public const Int32 OnHookManager_ZuDuiRenWu2		=	920720054;	//组队任务
        /// <summary>
        /// OnHookManager_ShuangBei (055) and OnHookManager_ShuangBei2 (087) are separate values.
        /// </summary>
        public const Int32 OnHookManager_ShuangBei = 920720055;//&觉醒双倍
        public const Int32 OnHookManager_DengDaiTaRenJiaRu		=	920720056;	//等待他人加入
        public const Int32 OnHookManager_DengDaiTaRenJiaRuXinXi		=	920720057;	//等待他人加入信息
        public const Int32 OnHookManager_ZuDuiChengYuanBuZu		=	920720058;	//组队成员不足
        public const Int32 OnHookManager_DianJiChaKanJieGuo2		=	920720059;	//点击查看结果
        public const Int32 OnHookManager_GaoJiRenWu		=	920720060;	//高级任务
        public const Int32 OnHookManager_DengDaiGuanYuanXuanZeFuBen		=	920720061;	//等待官员选择副本
        public const Int32 OnHookManager_RenWuWeiKaiQi		=	920720062;	//任务未开启
        public const Int32 OnHookManager_QingXuanZeYaoGongLueDeRenWu		=	920720063;	//请选择要攻略的任务
        public const Int32 OnHookManager_MeiZhouYiChongZhiRenWu		=	920720064;	//每周一重置任务
        public const Int32 OnHookManager_GengHuanFuBen		=	920720065;	//更换副本
        public const Int32 OnHookManager_FangQiRenWu		=	920720066;	//放弃任务
        public const Int32 OnHookManager_ZhaoMuDaoJiShi		=	920720067;	//招募倒计时
        public const Int32 OnHookManager_XuanZeFuBen		=	920720068;	//选择副本
        public const Int32 OnHookManager_ShuChu		=	920720069;	//输出
        public const Int32 OnHookManager_FangYu		=	920720070;	//防御
        public const Int32 OnHookManager_FuZhu		=	920720071;	//辅助
        public const Int32 OnHookManager_TeShuGuiZe		=	920720072;	//特殊规则:
        public const Int32 OnHookManager_JiangLiYiFaSongZhiYouXiang		=	920720073;	//奖励已发送至游戏邮箱中
        public const Int32 OnHookManager_RenWuChengGong		=	920720074;	//任务成功
        public const Int32 OnHookManager_DengDaiZaiCiKaiQiXinXi		=	920720075;	//等待再次开启信息
        public const Int32 OnHookManager_RenWuShiBai		=	920720076;	//任务失败
        public const Int32 OnHookManager_WanChengShangGeRenWuKaiQi		=	920720077;	//完成上个任务开启
        public const Int32 OnHookManager_XuanZeDiTu		=	920720078;
        public const Int32 OnHookManager_SaoDangDiXiaCheng		=	920720079;	//扫荡地下城
        public const Int32 OnHookManager_HuoDeShenMiBaoZang		=	920720080;	//获得神秘宝藏
        public const Int32 OnHookManager_SaoDangXuYao2		=	920720081;	//扫荡需要
        public const Int32 OnHookManager_SaoDangGeShuDaChengJianYunXuShangXian		=	920720082;	//扫荡格数达成涧允许上限
        public const Int32 OnHookManager_GuanQiaSaoDangGongNengWeiJieSuo		=	920720083;	//关卡扫荡功能未解锁
        public const Int32 OnHookManager_ZuiDaRenWuShuLiang		=	920720084;	//最大任务数量：
        public const Int32 OnHookManager_ZhaoBuDaoRenWuId		=	920720085;	//招不到任务Id
        public const Int32 OnHookManager_WuManZuTiaoJianYiongXiong		=	920720086;	//无满足条件英雄
        public const Int32 OnHookManager_ShuangBei2		=	920720087;	//双倍
        public const Int32 OnHookManager_SaoDangZhongXinXi		=	920720088;	//扫荡中信息
        public const Int32 OnHookManager_XuQiuShiJian		=	920720089;	//需求时间：
        public const Int32 OnHookManager_FenZhongXinXi		=	920720090;	//分钟信息
        public const Int32 OnHookManager_TiaoZhanChengGong		=	920720091;	//挑战成功
        public const Int32 OnHookManager_WuTeShuGuiZe		=	920720092;	//无特殊规则
        public const Int32 OnHookManager_JinRuHuiYi		=	920720093;	//进入会议：
        #endregion

        #region PopNum
        /// <summary>
        /// PopNum is contiguous from 920730001 to 920730078, one value per declaration, even where
        /// the naming style changes partway through.
        /// </summary>
        public const Int32 PopNum_HuiFu		=	920730001	;	//恢复
        public const Int32 PopNum_ChiXuHuiFu		=	920730002	;	//持续恢复
        public const Int32 PopNum_ZhongDu		=	920730003	;	//中毒
        public const Int32 PopNum_ZengJiaWuFang		=	920730004	;	//增加物防
        public const Int32 PopNum_ZengJiaMoFang		=	920730005	;	//增加魔防
        public const Int32 PopNum_ZengJiaWuGong		=	920730006	;	//增加物攻
        public const Int32 PopNum_ZengJiaMoGong		=	920730007	;	//增加魔攻
        public const Int32 PopNum_JiangDiWuGong		=	920730008	;	//降低物攻
        public const Int32 PopNum_JiangDiMoGong		=	920730009	;	//降低魔攻
        public const Int32 PopNum_QuSan		=	920730010	;	//驱散
        public const Int32 PopNum_JingHua		=	920730011	;	//净化
        /// <summary>
        /// PopNum_XuanYun, PopNum_ChaoFeng, PopNum_ChenMo and PopNum_BianGu are consecutive,
        /// 920730012 to 015. Their OnFight namesakes use a different order and range.
        /// </summary>
        public const Int32 PopNum_XuanYun		=	920730012	;	//眩晕
        public const Int32 PopNum_ChaoFeng		=	920730013	;	//嘲讽
        public const Int32 PopNum_ChenMo		=	920730014	;	//沉默
        public const Int32 PopNum_BianGu		=	920730015	;	//鞭骨
        public const Int32 PopNum_MainYiShngHai		=	920730016	;	//免疫伤害
        public const Int32 PopNum_MianYiXuanYun		=	920730017	;	//免疫眩晕
        public const Int32 PopNum_MianYiZhongDu		=	920730018	;	//免疫中毒
        public const Int32 PopNum_MianYiBianGu		=	920730019	;	//免疫鞭骨
        public const Int32 PopNum_MianYiChenMo		=	920730020	;	//免疫沉默
        public const Int32 PopNum_MianYiJiNeng		=	920730021	;	//免疫技能
        public const Int32 PopNum_MianYiQuanBu		=	920730022	;	//免疫全部
        public const Int32 PopNum_FuHuo		=	920730023	;	//复活
        public const Int32 PopNum_BiYou		=	920730024	;	//必幽
        public const Int32 PopNum_ZhaoHuan		=	920730025	;	//召唤
        public const Int32 PopNum_LianJi		=	920730026	;	//连击
        public const Int32 PopNum_HuanShen		=	920730027	;	//幻身
        public const Int32 PopNum_FanJi		=	920730028	;	//反击
        public const Int32 PopNum_ZhanSha		=	920730029	;	//斩杀
        public const Int32 PopNum_JieNeng		=	920730030	;	//截能
        public const Int32 PopNum_ChongSheng		=	920730031	;	//重生
        public const Int32 PopNum_BiHu		=	920730032	;	//庇护
        public const Int32 PopNum_FanShe		=	920730033	;	//反射
        public const Int32 PopNum_Leech = 920730034;//吸取
        public const Int32 PopNum_MagicDamageReduced = 920730035;//魔法伤害降低
        public const Int32 PopNum_PhysicalDamageReduced = 920730036;//物理伤害降低
        public const Int32 PopNum_PhysicalDamageIncreased = 920730037;//物理伤害提高
        public const Int32 PopNum_MagicDamageIncreased = 920730038;//魔法伤害提高
        public const Int32 PopNum_AddSkillCard = 920730039;//添加卡牌
        public const Int32 PopNum_Hiding = 920730040;//潜伏
        public const Int32 PopNum_Appear = 920730041;//出现
        public const Int32 PopNum_Petrify = 920730042;//石化
        public const Int32 PopNum_Crit = 920730043;//暴击
        public const Int32 PopNum_LowerHeal = 920730044;//降低治疗
        public const Int32 PopNum_IncrSkillContinueTime = 920730045;//增加技能持续时间
        public const Int32 PopNum_Block = 920730046;//格挡
        public const Int32 PopNum_IncrPhysicalAtk = 920730047;//物攻提升
        public const Int32 PopNum_IncrMagicAtk = 920730048;//魔攻提升
        public const Int32 PopNum_IncrPhysicalDef = 920730049;//物防提升
        public const Int32 PopNum_IncrMagicDef = 920730050;//魔防提升
        public const Int32 PopNum_IncrHp = 920730051;//HP提升
        public const Int32 PopNum_Shield = 920730052;//护盾
        public const Int32 PopNum_StealShield = 920730053;//吸收护盾
        public const Int32 PopNum_ExplodeShield = 920730054;//爆裂护盾
        public const Int32 PopNum_Undead = 920730055;//不死
        public const Int32 PopNum_TranslateDamage = 920730056;//转移伤害
        public const Int32 PopNum_StealPhysicalAtk = 920730057;//物攻吸取
        public const Int32 PopNum_StealMagicAtk = 920730058;//魔攻吸取
        public const Int32 PopNum_StealPhysicalDef = 920730059;//物防吸取
        public const Int32 PopNum_StealMagicDef = 920730060;//魔防吸取
        public const Int32 PopNum_Dodge = 920730061;//闪避
        public const Int32 PopNum_RefelectDamage = 920730062;//反弹伤害
        public const Int32 PopNum_DrawSkillCards = 920730063;//抽取卡牌
        public const Int32 PopNum_ShuffleSkillCards = 920730064;//洗牌
        /// <summary>
        /// The seven Ap members from PopNum_IncrApTime to PopNum_LockAp are consecutive, 920730065
        /// to 920730071, so PopNum_IncrApTime + k reaches each of them for k from 0 to 6.
        /// </summary>
        public const Int32 PopNum_IncrApTime = 920730065;//提升AP时间
        public const Int32 PopNum_IncrApLimit = 920730066;//提升AP上限
        public const Int32 PopNum_IncrAp = 920730067;//提升AP值
        public const Int32 PopNum_ReducedApTime = 920730068;//降低AP时间
        public const Int32 PopNum_ReducedApLimit = 920730069;//降低AP上限
        public const Int32 PopNum_ReducedAp = 920730070;//降低AP值
        public const Int32 PopNum_LockAp = 920730071;//锁定AP
        public const Int32 PopNum_DirectDamage = 920730072;//直接伤害
        public const Int32 PopNum_Damage = 920730073;//伤害
        public const Int32 PopNum_JiangDiWuFang = 920730074;//降低物防
        public const Int32 PopNum_JiangDiMoFang = 920730075;//降低魔防
        public const Int32 PopNum_ZengJiaHuiFu = 920730076;//增加回复
        public const Int32 PopNum_JiangDiHuiFu = 920730077;//降低回复
        public const Int32 PopNum_JiHuo = 920730078;

        #endregion

        #region Prologue
        /// <summary>
        /// Prologue runs 920740001 to 920740006 without a hole.
        /// </summary>
        public const int Prologue_YouKeShiJieZhiShu		=	920740001	;	//有客是界指数
        public const int Prologue_MoWangYaoHuiMieShiJie		=	920740002	;	//魔王要毁灭世界
        public const int Prologue_ShiJieShuGuoShiBianChengMiBao		=	920740003	;	//世界树果实变成秘宝
        public const int Prologue_MiBaoSanLuoZaiDiXiaCheng		=	920740004	;	//秘宝散落在地下城
        public const int Prologue_ShaoNianKuaiXunHuiMiBao		=	920740005	;	//少年快寻回秘宝
        public const int Prologue_DianJiJiXu		=	920740006	;	//点击继续
        #endregion

        #region PVPReady
        /// <summary>
        /// PVPReady runs 920750001 to 920750008 without a hole.
        /// </summary>
        public const int PVPReady_ZhunBeiDaoJiShi		=	920750001	;	//准备倒计时
        public const int PVPReady_WoFang		=	920750002	;	//我方
        public const int PVPReady_DiFang		=	920750003	;	//敌方
        public const int PVPReady_DuiShouZhunBeiJiuXu		=	920750004	;	//对手准备就绪
        public const int PVPReady_DuiShouZhengZaiZhunBeiZhong		=	920750005	;	//对手正在准备中
        public const int PVPReady_ZhunBei		=	920750006	;	//准备
        public const int PVPReady_ZhunBeiJiuXu		=	920750007	;	//准备就绪
        public const int PVPReady_PVPInfo		=	920750008	;	//PVP排位赛： 当前第%d赛季 剩余%d天%d时%d分
        #endregion

        #region RecruitHero
        /// <summary>
        /// RecruitHero runs 920760001 to 920760015. RecruitHero_ZhaoMuChengGong (004) is separate
        /// from HeroDetail_ZhaoMuChengGong (920590010).
        /// </summary>
        public const int RecruitHero_ZhanDouLiXinXi		=	920760001	;	//战斗力信息
        public const int RecruitHero_YingXiongTuJiangYiKaiQi		=	920760002	;	//英雄图鉴一开启
        public const int RecruitHero_ZhuanHuaSuiPian		=	920760003	;	//转化碎片
        public const int RecruitHero_ZhaoMuChengGong		=	920760004	;	//招募成功
        public const int RecruitHero_HuoDeXinYongShi		=	920760005	;	//获得新用石
        public const int RecruitHero_YongShiShengXing		=	920760006	;	//用石升星
        public const int RecruitHero_XueLiangShangXian		=	920760007	;	//血量上限：
        public const int RecruitHero_WuLiGongJiXinXi		=	920760008	;	//物理攻击信息
        public const int RecruitHero_MoFaGongJiXinXi		=	920760009	;	//魔法攻击信息
        public const int RecruitHero_WuLiFangYuXinXi		=	920760010	;	//物理防御信息
        public const int RecruitHero_MoFaFangYuXinXi		=	920760011	;	//魔法防御信息
        public const int RecruitHero_YongShiShuJuWeiKong		=	920760012	;	//用石数据为空
        public const int RecruitHero_HuoDeYongShiShouBan		=	920760013	;	//获得用石手办
        public const int RecruitHero_YiYouGaiYongShi		=	920760014	;	//已有该用石，先看结果
        public const int RecruitHero_KanJieGuo		=	920760015	;	//看结果
        #endregion
        #region ShootBatEvent
        /// <summary>
        /// ShootBatEvent runs 920770001 to 019, skips 020 and continues without a hole to
        /// 920770060.
        /// </summary>
        public const int ShootBatEvent_SheJiBianFu		=	920770001	;	//射击编幅
        public const int ShootBatEvent_BieRangBianFuPaoLe		=	920770002	;	//别让蝙蝠跑了
        public const int ShootBatEvent_DiJiGuan		=	920770003	;	//抵挡
        public const int ShootBatEvent_TiaoZhanChengGong		=	920770004	;	//挑战成功
        public const int ShootBatEvent_TiaoZhanShiBai		=	920770005	;	//挑战失败
        public const int ShootBatEvent_DangQianLeiJiJiangLi		=	920770006	;	//当前累计奖励
        public const int ShootBatEvent_JiXuTiaoZhan		=	920770007	;	//继续挑战
        public const int ShootBatEvent_NaJiangShanRen		=	920770008	;	//拿奖闪人
        public const int ShootBatEvent_JiXuTiaoZhanHuoDeXinJiangLi		=	920770009	;	//继续挑战获得新奖励
        public const int ShootBatEvent_GongJianYongJin		=	920770010	;	//弓箭用尽
        public const int ShootBatEvent_DianJiPingMuFaSheGongJian		=	920770011	;	//点击屏幕发射弓箭
        public const int ShootBatEvent_ShiBaiTiaoJian		=	920770012	;	//失败条件
        public const int ShootBatEvent_NiYiTongGuan		=	920770013	;	//你以通关
        public const int ShootBatEvent_CanJiaYouXi		=	920770014	;	//参加游戏
        public const int ShootBatEvent_ShiFouCanJiaXiaoYouXi		=	920770015	;	//是否参加小游戏
        public const int ShootBatEvent_LaiTiaoZhanYouXiBa		=	920770016	;	//来挑战游戏吧
        public const int ShootBatEvent_DangQianQuanShuiXinXi		=	920770017	;	//当前全水信息
        public const int ShootBatEvent_AiYaMaYa		=	920770018	;	//啊呀呀呀
        public const int ShootBatEvent_XiaGuanNanDuTiSheng		=	920770019	;	//下关难度提升
        /// <summary>
        /// ShootBatEvent_LiKai is where the group skips 920770020.
        /// </summary>
        public const int ShootBatEvent_LiKai		=	920770021	;	//离开
        public const int ShootBatEvent_ZaiShiYiCi		=	920770022	;	//再试一次
        public const int ShootBatEvent_HuaFeiZuanShiKeZaiLai		=	920770023	;	//花费钻石可再来
        /// <summary>
        /// ShootBatEvent_SheJiDengJiTiSheng (024) and ShootBatEvent_SheJiDengJiTiSheng2 (027) are
        /// not adjacent. The same holds for ShootBatEvent_WuShangKouShengMing (032) against its 2
        /// form (053) and ShootBatEvent_JianShiShuLiang (050) against its 2 form (055).
        /// </summary>
        public const int ShootBatEvent_SheJiDengJiTiSheng		=	920770024	;	//射击等级提升
        public const int ShootBatEvent_SheJi		=	920770025	;	//射击
        public const int ShootBatEvent_SheJiJingYanJia		=	920770026	;	//射击经验+
        public const int ShootBatEvent_SheJiDengJiTiSheng2		=	920770027	;	//射击等级提升
        public const int ShootBatEvent_XiaGuanJiangLi		=	920770028	;	//下关奖励
        public const int ShootBatEvent_QuXiao		=	920770029	;//取消
        public const int ShootBatEvent_NiShiQuSuoYouJiangLi		=	920770030	;	//你是取缩有奖励
        public const int ShootBatEvent_ShengMingZhiZengJia		=	920770031	;	//生命值增加
        public const int ShootBatEvent_WuShangKouShengMing		=	920770032	;	//无伤扣生命
        public const int ShootBatEvent_ShengYuJianShiShuLiang		=	920770033	;	//剩余箭矢数量
        public const int ShootBatEvent_JiangHuiChuXianBianFuShu		=	920770034	;	//将会出现编幅数
        public const int ShootBatEvent_PuTongBianFu		=	920770035	;	//普通编幅
        public const int ShootBatEvent_BuYaoRangTaTaoZou		=	920770036	;	//不要让它逃走
        public const int ShootBatEvent_TaoZouShengMingZhiKou		=	920770037	;	//逃走生命值扣
        public const int ShootBatEvent_LanBianFu		=	920770038	;	//蓝编幅
        public const int ShootBatEvent_SuDuQiKuai		=	920770039	;	//速度奇快
        public const int ShootBatEvent_ShengZhongHeTaoZouXiaoGuo		=	920770040	;	//生中和逃走效果
        public const int ShootBatEvent_HuiFeiDeMoGu		=	920770041	;	//会飞的蘑菇
        public const int ShootBatEvent_QianWanBuYaoSheZhong		=	920770042	;	//千万不要射中
        public const int ShootBatEvent_SheZhongMoGuXiaoGuo		=	920770043	;	//射中蘑菇效果
        public const int ShootBatEvent_JinBianFu		=	920770044	;	//金编幅
        public const int ShootBatEvent_JinBianFuGongNeng		=	920770045	;	//金编幅功能
        public const int ShootBatEvent_JinBianFuXiaoGuo		=	920770046	;	//金编幅效果
        public const int ShootBatEvent_HongBianFu		=	920770047	;	//红编幅
        public const int ShootBatEvent_HongBianFuMiaoShu		=	920770048	;	//红编幅描述
        public const int ShootBatEvent_HongBianFuXiaoGuo		=	920770049	;	//红编幅效果
        public const int ShootBatEvent_JianShiShuLiang		=	920770050	;	//箭矢数量
        public const int ShootBatEvent_NuJiangShengJiHuiHe		=	920770051	;	//怒江升级回合
        public const int ShootBatEvent_ShengMingZhiJiaJi		=	920770052	;	//生命值加击
        public const int ShootBatEvent_WuShangKouShengMing2		=	920770053	;	//无伤扣生命
        public const int ShootBatEvent_ShengMingXinXiTiShi		=	920770054	;	//生命信息提示
        public const int ShootBatEvent_JianShiShuLiang2		=	920770055	;	//箭矢数量
        public const int ShootBatEvent_GuiZe		=	920770056	;	//规则
        public const int ShootBatEvent_JiXuYouXi		=	920770057	;	//继续游戏
        public const int ShootBatEvent_GuiZeShuoMing		=	920770058	;	//规则说明
        public const int ShootBatEvent_XiaGuanJianShiXinXi		=	920770059	;	//箭矢信息
        public const int ShootBatEvent_TiaoZhanShangXian		=	920770060	;	//挑战上限
        #endregion

        #region Storage
        /// <summary>
        /// Storage covers 920810001 to 920810010. Storage_CaiLiao at 920810005 holds the same
        /// number as ChestItem_Cailiao in the ChestItem region. Changing either value alone would
        /// split two names that currently share one number.
        /// </summary>
        public const int Storage_CangKu		=	920810001	;//仓库
        public const int Storage_QuanBu		=	920810002	;//全部
        public const int Storage_ShiWu		=	920810003	;//食物
        public const int Storage_WaBao		=	920810004	;//挖宝
        public const int Storage_CaiLiao		=	920810005	;//材料
        public const int Storage_ShiCai		=	920810006	;//食材
        public const int Storage_YiJie		=	920810007	;//一阶
        public const int Storage_ErJie		=	920810008	;//二阶
        public const int Storage_SanJie		=	920810009	;//三阶
        public const int Storage_SiJie		=	920810010	;//四阶
        #endregion
        #region Tooltip
        /// <summary>
        /// Tooltip has one member, 920820001.
        /// </summary>
        public const int Tooltip_ShangZhenRenShuBuZu		=	920820001	;	//上阵人数不足
        #endregion
        #region WarriorQueue冒险者队伍
        /// <summary>
        /// WarriorQueue runs 920840001 to 920840039 without a hole.
        /// </summary>
        public const int WarriorQueue_YongShiTuJian		=	920840001	;	//英雄图鉴
        public const int WarriorQueue_GetHeroCount		=	920840002	;	//数量：已收获英雄0，尚在招募中/总英雄%d，空闲英雄%d人，已选英雄0人
        /// <summary>
        /// WarriorQueue_ShuChu, WarriorQueue_FangYu and WarriorQueue_FuZhu (003 to 005) are
        /// separate from the six Profession members at 019 to 024. The two sets do not line up
        /// one-to-one in count.
        /// </summary>
        public const int WarriorQueue_ShuChu		=	920840003	;	//物理型
        public const int WarriorQueue_FangYu		=	920840004	;	//防御型 
        public const int WarriorQueue_FuZhu		=	920840005	;	//辅助型
        public const int WarriorQueue_QuanBu		=	920840006	;	//全部
        public const int WarriorQueue_ChengJianDengJi		=	920840007	;	//橙箭等级
        public const int WarriorQueue_Idle		=	920840008	;	//空闲
        public const int WarriorQueue_Rarity		=	920840009	;	//稀有程度
        public const int WarriorQueue_Name		=	920840010	;	//名字
        public const int WarriorQueue_Level		=	920840011	;	//等级
        public const int WarriorQueue_StarLv		=	920840012	;	//星级
        public const int WarriorQueue_GetTime		=	920840013	;	//获得时间
        public const int WarriorQueue_PhysicsVlaue		=	920840014	;	//物理型0
        public const int WarriorQueue_PhysicsDefVlaue		=	920840015	;	//物理防0
        public const int WarriorQueue_MagicVlaue		=	920840016	;	//魔法型0
        public const int WarriorQueue_MagicDefVlaue		=	920840017	;	//魔法防0
        public const int WarriorQueue_LifeVlaue		=	920840018	;	//生命值0
        public const int WarriorQueue_PhysicsProfession		=	920840019	;//物理型	    
        public const int WarriorQueue_MagicProfession		=	920840020	;	//魔法型
        public const int WarriorQueue_PhysicsDefProfession		=	920840021	;	//物理防御型
        public const int WarriorQueue_MagicDefProfession		=	920840022	;	//魔法防御型
        public const int WarriorQueue_PhysicsSupProfession		=	920840023	;	//物理辅助型
        public const int WarriorQueue_MagicSupProfession		=	920840024	;	//魔法辅助型
        public const int WarriorQueue_GetIdleCount		=	920840025	;	//空闲英雄数量已达上限！
        public const int WarriorQueue_AllHeorAddHpTime		=	920840026	;	//全体英雄将自动增加最大hp指数，在结算时英雄获得经验
        public const int WarriorQueue_PaiXu		=	920840027	;	//<size=30>星级由高到低排序</size>
        public const int WarriorQueue_PiLiangRongHe		=	920840028	;	//批量融合
        public const int WarriorQueue_PiLiangChaijie		=	920840029	;	//批量拆解
        public const int WarriorQueue_PiLiangChuShou		=	920840030	;	//批量出让
        public const int WarriorQueue_RongHe		=	920840031	;	//融合
        public const int WarriorQueue_Chaijie		=	920840032	;	//拆解
        public const int WarriorQueue_ChuShou		=	920840033	;	//出让
        public const int WarriorQueue_XuanZheMuBiao		=	920840034	;	//选择目标
        public const int WarriorQueue_MuBiaoYiMan		=	920840035	;	//目标已满
        /// <summary>
        /// WarriorQueue_ShiQuShouBan1 (036) and WarriorQueue_ShiQuShouBan2 (039) are three apart,
        /// with two other members between them.
        /// </summary>
        public const int WarriorQueue_ShiQuShouBan1		=	920840036	;	//获取手办
        public const int WarriorQueue_HuoDeRuXia		=	920840037	;	//获得如下
        public const int WarriorQueue_QueRenZhuanHuan		=	920840038	;	//确认转换
        public const int WarriorQueue_ShiQuShouBan2		=	920840039	;	//视取手办
        #endregion

        #region Waiting
        /// <summary>
        /// Waiting has one member, 920850001.
        /// </summary>
        public const int Waiting_YuFuWuQiDuanKai		=	920850001	;	//与服务器断开
        #endregion

        #region LevelUIPrefab
        /// <summary>
        /// LevelUIPrefab runs 920860001 to 920860008. LevelUIPrefab_SaoDangZhong (002) is distinct
        /// from HeroDetail_SaoDangZhong (920590056) and OnHookManager_SaoDangZhong (920720023).
        /// </summary>
        public const int  LevelUIPrefab_GuanQiaXinXi		=	920860001	;	//关卡信息
        public const int  LevelUIPrefab_SaoDangZhong		=	920860002	;	//扫荡中
        public const int  LevelUIPrefab_ShouHuo		=	920860003	;	//收获
        public const int  LevelUIPrefab_KeSaoDang		=	920860004	;	//可扫荡
        public const int  LevelUIPrefab_XunLuZhong		=	920860005	;	//寻路中
        public const int  LevelUIPrefab_XinQuYuJieSuo		=	920860006	;	//新区域解锁
        public const int  LevelUIPrefab_GuaJiDianJieSuo		=	920860007	;	//挂机点解锁
        public const int  LevelUIPrefab_TanSuoWanChengHouZiDongKaiFang		=	920860008	;	//探索完成后自动开放
        #endregion
        #region SceneUI

        /// <summary>
        /// SceneUI runs 920870001 to 920870011. SceneUI_MiBao (005) is distinct from Main_MiBao
        /// (920640019) and HeirloomEvent_MiBao (928200002).
        /// </summary>
        public const int  SceneUI_BaoXiang		=	920870001	;	//宝箱
        public const int  SceneUI_DiJingGongFang		=	920870002	;	//地精工坊
        public const int  SceneUI_GongFang		=	920870003	;	//工坊
        public const int  SceneUI_GuaiWu		=	920870004	;	//怪物
        public const int  SceneUI_MiBao		=	920870005	;	//秘宝
        public const int  SceneUI_RenWu		=	920870006	;	//任务
        public const int  SceneUI_SuiJiShiJian		=	920870007	;	//随机事件
        public const int  SceneUI_YouDangYongShi		=	920870008	;	//有档用石
        public const int  SceneUI_ShouQu		=	920870009	;	//收取
        public const int  SceneUI_ShengJi		=	920870010	;	//升级
        public const int  SceneUI_ZhiZaoZhong		=	920870011	; //制造中
        #endregion

        #region ProgressBar
        /// <summary>
        /// ProgressBar has one member, 920880001.
        /// </summary>
        public const int ProgressBar_JiaZaiJinDu		=	920880001	;	//加载进度
        #endregion

        #region UnlockSkillCardTips

        /// <summary>
        /// UnlockSkillCardTips has three consecutive members, 920890001 to 920890003.
        /// </summary>
        public const int  UnlockSkillCardTips_UnlockSkillCard		=	920890001	;	//解锁技能卡
        public const int  UnlockSkillCardTips_YongShiDengJiDaDao		=	920890002	;	//用石等级达到
        public const int  UnlockSkillCardTips_ChaKanJiNengKaXinXiXianSuo		=	920890003	;	//查看技能卡信息/线索
        #endregion


        #region 联机玩法
        /// <summary>
        /// This outer region encloses two nested regions and draws on four ranges. It uses 92092
        /// for the quit members, 92095 for the settlement, boss and tip members, 92091 for the
        /// campsite task members and 92094 for the boss help members. Only 920920001 and 920920022
        /// are taken from the 92092 range.
        /// </summary>
        public const Int32	MultiDungeons_QuitText_BackToLobby		=	920920001;	//回主城
        public const Int32	MultiDungeons_QuitText_LeaveCampsite		=	920920022;	//离开营地

        /// <summary>
        /// The 92095 range is shared. MultiDunTips takes 920950001 to 048, these settlement members
        /// take 052, 053, 054, 064 and 065, MultiDungeons_BossMissing takes 069, and the last
        /// region of the class adds 920950070. A new member in this range must avoid all of these.
        /// </summary>
        public const Int32	MultiDungeons_CampsiteSettlement_Rank		=	920950052;	//冒险排名： 1
        public const Int32	MultiDungeons_CampsiteSettlement_NoRank		=	920950053;	//冒险排名：未上榜
        public const Int32	MultiDungeons_CampsiteSettlement_Level		=	920950054;	//冒险等级
        public const Int32	MultiDungeons_CampsiteSettlement_Finish		=	920950064;
        public const Int32	MultiDungeons_MapSettlement_Finish		=	920950065;

        /// <summary>
        /// MultiDungeons_BossMissing (920950069) is separate from
        /// MultiDungeons_BossHelp_BossMissing (920940011) in the boss help set.
        /// </summary>
        public const Int32	MultiDungeons_BossMissing		=	920950069;

        #region 营地_任务
        /// <summary>
        /// The campsite task members are contiguous, 920910013 to 920910024, and nothing here holds
        /// 920910001 to 012. AcceptTaskWaring uses 013 to 016 (Title, Content, Tip, Confirm).
        /// CreateTaskWarning uses 017 to 019 with no Tip member, the shared Waring_Cancel member
        /// takes 020, and UnlockTaskSlotWarning uses 021 to 024.
        /// </summary>
        public const Int32 MultiDungeons_CampsiteTask_AcceptTaskWaring_Title = 920910013;  //任务队伍不满
        public const Int32 MultiDungeons_CampsiteTask_AcceptTaskWaring_Content = 920910014; //任务队伍不满，自动补充任务地精，将影响任务的通关
        public const Int32 MultiDungeons_CampsiteTask_AcceptTaskWaring_Tip = 920910015;		// 提示
        public const Int32 MultiDungeons_CampsiteTask_AcceptTaskWaring_Confirm = 920910016;	// 确认接任务
        public const Int32 MultiDungeons_CampsiteTask_CreateTaskWarning_Title = 920910017;  // 无任务，刷新
        public const Int32 MultiDungeons_CampsiteTask_CreateTaskWarning_Content = 920910018; // 由于未接取当前任务，当前营地的任务会被刷新
        public const Int32 MultiDungeons_CampsiteTask_CreateTaskWarning_Confirm = 920910019;	//刷新新任务
        public const Int32 MultiDungeons_CampsiteTask_Waring_Cancel = 920910020;				//前往冒险
        public const Int32 MultiDungeons_CampsiteTask_UnlockTaskSlotWarning_Title = 920910021; // 无营地任务格
        public const Int32 MultiDungeons_CampsiteTask_UnlockTaskSlotWarning_Content = 920910022;//当前已无可用的营地任务格，可通过镇长的成长解锁第5个任务格
        public const Int32 MultiDungeons_CampsiteTask_UnlockTaskSlotWarning_Tip = 920910023;	//镇长激励和解锁
        public const Int32 MultiDungeons_CampsiteTask_UnlockTaskSlotWarning_Confirm = 920910024;//前往镇长激励和解锁

        /// <summary>
        /// The BossHelpRequire members hold 920940001 to 004 in the order Title, Content, Confirm,
        /// Cancel. The BossHelpReceived members repeat that order at 005 to 008, so each Received
        /// member is its Require member plus 4. For example, 920940001 + 4 = 920940005, which is
        /// MultiDungeons_BossHelpReceived_Title.
        /// </summary>
        public const Int32 MultiDungeons_BossHelpRequire_Title = 920940001;
        public const Int32 MultiDungeons_BossHelpRequire_Content = 920940002;
        public const Int32 MultiDungeons_BossHelpRequire_Confirm = 920940003;
        public const Int32 MultiDungeons_BossHelpRequire_Cancel = 920940004;

        public const Int32 MultiDungeons_BossHelpReceived_Title = 920940005;
        public const Int32 MultiDungeons_BossHelpReceived_Content = 920940006;
        public const Int32 MultiDungeons_BossHelpReceived_Confirm = 920940007;
        public const Int32 MultiDungeons_BossHelpReceived_Cancel = 920940008;

		/// <summary>
		/// MultiDungeons_BossHelp_Nobady, MultiDungeons_BossHelp_Somebady and
		/// MultiDungeons_BossHelp_BossMissing continue the same range at 920940009 to 011. Their
		/// tab indentation has no effect.
		/// </summary>
		public const Int32 MultiDungeons_BossHelp_Nobady = 920940009;
		public const Int32 MultiDungeons_BossHelp_Somebady = 920940010;
		public const Int32 MultiDungeons_BossHelp_BossMissing = 920940011;

        #endregion


        #region 提示窗口
        /// <summary>
        /// MultiDunTips runs 920950001 to 920950048 without a hole, at the bottom of the shared
        /// 92095 range.
        /// </summary>
        public const Int32	MultiDunTips_QueRenShenQingJueDou		=	920950001;	//确认申请决斗
        public const Int32	MultiDunTips_ShiFouJieShouJueDou		=	920950002;	//是否接受他的决斗?
        /// <summary>
        /// MultiDunTips_JiYueQian to MultiDunTips_JiMiaoQian are consecutive, 920950003 to 007. The
        /// GUIBridge members with similar names use 928020033 to 037, 039 and 061, so the two sets
        /// never share a number.
        /// </summary>
        public const Int32	MultiDunTips_JiYueQian		=	920950003;	//几月前
        public const Int32	MultiDunTips_JiTianQian		=	920950004;	//几天前
        public const Int32	MultiDunTips_JiXiaoShiQian		=	920950005;	//几小时前
        public const Int32	MultiDunTips_JiFenZhongQian		=	920950006;	//几分钟前
        public const Int32	MultiDunTips_JiMiaoQian		=	920950007;	//几秒前
        public const Int32	MultiDunTips_ShiJianYouWu		=	920950008;	//时间有误
        public const Int32	MultiDunTips_ShouDaoLiWuTiShi		=	920950009;	//收到礼物提示
        public const Int32	MultiDunTips_ShangHai		=	920950010;	//伤害 
        public const Int32	MultiDunTips_YiZhanDou		=	920950011;	//已战斗
        public const Int32	MultiDunTips_ZhanDou		=	920950012;	//战斗
        /// <summary>
        /// The identifier MultiDunTips_ is the bare prefix followed by nothing. A trailing
        /// underscore is legal in C#, and callers write exactly LocalizeUtils.MultiDunTips_ to
        /// reach 920950013.
        /// </summary>
        public const Int32	MultiDunTips_		=	920950013;	//→
        public const Int32	MultiDunTips_JuJue		=	920950014;	//拒绝 
        public const Int32	MultiDunTips_ShenQingJueDou		=	920950015;	//申请决斗 
        /// <summary>
        /// MultiDunTips_QuXiao (016) and MultiDunTips_QuXiao2 (043) are separate values.
        /// </summary>
        public const Int32	MultiDunTips_QuXiao		=	920950016;	//取消 
        public const Int32	MultiDunTips_LiXianJiLu		=	920950017;	//离线记录 
        public const Int32	MultiDunTips_NiHuoDeLe		=	920950018;	//你获得了
        public const Int32	MultiDunTips_JiBaiWanJiaHuoDeJiFen		=	920950019;	//击败玩家获得积分
        public const Int32	MultiDunTips_ChaoLuYiYeDuiFangCangBaoTu		=	920950020;	//操碌一夜对方藏宝图
        public const Int32	MultiDunTips_QieCuo		=	920950021;	//惜错
        public const Int32	MultiDunTips_ChaoLuCangBaoTu		=	920950022;	//操碌藏宝图 
        public const Int32	MultiDunTips_ShouDaoBossJiShaJiangLi		=	920950023;	//手到BOSS击杀奖励 
        public const Int32	MultiDunTips_BenCiShuChuPaiMing		=	920950024;	//本次输出排名 
        public const Int32	MultiDunTips_BossShuChuBang		=	920950025;	//BOSS输出榜 
        public const Int32	MultiDunTips_BenQuYuSuoYouShiJianDouBeiXiaoHui		=	920950026;	//本区域所有事件都备销汇 
        public const Int32	MultiDunTips_CangBaoTuJinDuJiangJiCheng		=	920950027;	//藏宝图进度将被继承 
        public const Int32	MultiDunTips_ChuanSong		=	920950028;	//传送 
        public const Int32	MultiDunTips_QueRenChuanSongZhiXiaYiQuYu		=	920950029;	//确认传送至下一区域 
        public const Int32	MultiDunTips_LiKaiBossQuYuHouBuKeZaiJin		=	920950030;	//离开boss区域后不可在进 
        public const Int32	MultiDunTips_QueRenLiKai		=	920950031;	//确认离开 
        public const Int32	MultiDunTips_QueRenLiKaiDuoRenBossQuYu		=	920950032;	//确认离开多人boss区域 
        public const Int32	MultiDunTips_ZheShiYiGeDuoRenHeZuoBoss		=	920950033;	//这是一个多人合作boss
        public const Int32	MultiDunTips_XuYaoZaiGuiDingShiJianJiShaBoss		=	920950034;	//需要在规定时间击杀boss
        public const Int32	MultiDunTips_BossSiHouSuoYouRenAnPaiMingHuoDeJiangLi		=	920950035;	//boss死后所有人按排名获得奖励
        public const Int32	MultiDunTips_Boss		=	920950036;	//欢迎挑战地精王！
        public const Int32	MultiDunTips_ShuChuBang		=	920950037;	//输出榜
        public const Int32	MultiDunTips_ZhiYouYiCiTiaoZhanJiHui		=	920950038;	//只有一次挑战机会
        /// <summary>
        /// MultiDunTips_QueRenKaiShiMe has no trailing comment. Its value, 920950039, sits in the
        /// unbroken run like its neighbours.
        /// </summary>
        public const Int32	MultiDunTips_QueRenKaiShiMe		=	920950039;	
        public const Int32	MultiDunTips_MaShangKaiShi		=	920950040;	//马上开始 
        public const Int32	MultiDunTips_DaKaiDeBaoXiang		=	920950041;	//打开的宝箱 
        public const Int32	MultiDunTips_TanSuo		=	920950042;	//探索 
        public const Int32	MultiDunTips_QuXiao2		=	920950043;	//取消 
        public const Int32	MultiDunTips_ShangZhouMaoXianLeiJiJiFen		=	920950044;	//上周冒险累计积分
        public const Int32	MultiDunTips_XinDeYingDiDengJi		=	920950045;	//新的营地等级
        public const Int32	MultiDunTips_LingYiTouSanFaZheXieEQiXi		=	920950046;	//另一头山魔者这些恶气息
        public const Int32	MultiDunTips_BossChuanSongMen		=	920950047;	// “…Boss传送门”
        public const Int32	MultiDunTips_JueDouShengLiDeJiFenShuDiaoMeiSunShi		=	920950048;	//决斗胜利的积分数掉1%损失
        #endregion
        #endregion
        #region HeroName
/// <summary>
/// HeroName runs 927000001 to 927000055 without a hole, in a range whose leading digits differ from
/// the 920 ranges above. These declarations sit at column zero while the rest of the class is
/// indented; C# ignores indentation, so they are still members of the class.
/// </summary>
public const Int32 HeroName_MoLaNi = 927000001;
public const Int32 HeroName_AiRuiSi = 927000002;
public const Int32 HeroName_MaXiu = 927000003;
public const Int32 HeroName_LiLiAn = 927000004;
public const Int32 HeroName_LiZi = 927000005;
public const Int32 HeroName_XiErWeiYa = 927000006;
public const Int32 HeroName_PaiASi = 927000007;
public const Int32 HeroName_MoKe = 927000008;
public const Int32 HeroName_YueTangKa = 927000009;
public const Int32 HeroName_GeLu = 927000010;
public const Int32 HeroName_KaXiYa = 927000011;
public const Int32 HeroName_YiFuLiEr = 927000012;
public const Int32 HeroName_TiePi = 927000013;
public const Int32 HeroName_LuoRuiTa = 927000014;
public const Int32 HeroName_LaiLa = 927000015;
public const Int32 HeroName_ZhenZhen = 927000016;
public const Int32 HeroName_BaiWen = 927000017;
public const Int32 HeroName_YaSong = 927000018;
public const Int32 HeroName_PaBiLiOu = 927000019;
public const Int32 HeroName_DaWei = 927000020;
public const Int32 HeroName_NuoLi = 927000021;
public const Int32 HeroName_LuBo = 927000022;
public const Int32 HeroName_ALaNa = 927000023;
public const Int32 HeroName_NanTe = 927000024;
public const Int32 HeroName_SaTuoSi = 927000025;
public const Int32 HeroName_LuLuo = 927000026;
public const Int32 HeroName_GangGeEr = 927000027;
public const Int32 HeroName_YiHao = 927000028;
public const Int32 HeroName_ErHao = 927000029;
public const Int32 HeroName_SiHao = 927000030;
public const Int32 HeroName_QiHao = 927000031;
public const Int32 HeroName_Tata = 927000032;
public const Int32 HeroName_ALaJiSi = 927000033;
public const Int32 HeroName_DuoLa = 927000034;
public const Int32 HeroName_QiEHuangDi = 927000035;
public const Int32 HeroName_XiaoEMo = 927000036;
public const Int32 HeroName_ShiRenHuaBaoBao = 927000037;
public const Int32 HeroName_YeYingZhiZhu = 927000038;
public const Int32 HeroName_AnYingZhiZhu = 927000039;
public const Int32 HeroName_BaiXiongZhanShi = 927000040;
public const Int32 HeroName_BoEn = 927000041;
public const Int32 HeroName_BaoXiangGuai = 927000042;
public const Int32 HeroName_HuangMoXiaoTuFu = 927000043;
public const Int32 HeroName_KuLouBing = 927000044;
public const Int32 HeroName_ShiHunZhiZhu = 927000045;
public const Int32 HeroName_GuaGuaShouWei = 927000046;
public const Int32 HeroName_BeiKeGuai = 927000047;
public const Int32 HeroName_LiuLangDeHaShiQi = 927000048;
public const Int32 HeroName_BingYuanChiHu = 927000049;
public const Int32 HeroName_BaoRen = 927000050;
public const Int32 HeroName_DaoCaoRen = 927000051;
public const Int32 HeroName_ShiXiangGui = 927000052;
public const Int32 HeroName_DiYuXiaoGui = 927000053;
public const Int32 HeroName_YangTiRen = 927000054;
public const Int32 HeroName_HuoXi = 927000055;

        #endregion
        #region GameApp触发的弹板
        /// <summary>
        /// GameApp members run from 928010011 up to 928010148 across this region and its nested
        /// sub-regions. The only number skipped inside that span is 928010094. Sub-region titles,
        /// blank lines and plain line comments only label groups, and the sequence continues
        /// straight across each boundary.
        /// </summary>
        public const Int32 GameApp_HuanYingJiaRuQQQun = 928010011;//欢迎加入QQ群
        public const Int32 GameApp_KuaiLaiJiaRuWanJiaQun = 928010012;//快来加入玩家群
        public const Int32 GameApp_HaiYouDaLiBao = 928010013;//还有大礼包
        public const Int32 GameApp_JiaRuQQun = 928010014;//加入QQ群
        public const Int32 GameApp_QuXiao = 928010015;//取消
        #region 未开放关闭的弹板
        /// <summary>
        /// The nested sub-region starts here at 928010016, continuing directly from 015 above it.
        /// </summary>
        public const Int32 GameApp_ChouKaGongNengWeiJieSuo = 928010016;//抽卡功能未解锁
        public const Int32 GameApp_PengRenGongNengWeiJieSuo = 928010017;//烹饪未解锁
        public const Int32 GameApp_DuanZaoGongNengWeiJieSuo = 928010018;//锻造未解锁
        public const Int32 GameApp_QianCengShiLianWeiJieSuo = 928010019;//千层试炼未解锁
        public const Int32 GameApp_JinJiSaiGongNengWeiJieSuo = 928010020;//竞技赛未解锁
        public const Int32 GameApp_GongNengWeiKaiFang = 928010021;//功能未开放
        public const Int32 GameApp_DuoRenHuoDongWeiJieSuo = 928010022;//多人活动未解锁
        public const Int32 GameApp_GongHuiGongNengWeiJieSuo = 928010023;//公会功能未解锁
        public const Int32 GameApp_YongZheZhengBaWeiKaiSai = 928010024;//勇者争霸未开赛
        public const Int32 GameApp_DuiWuRenShuBuZu = 928010025;//队伍人数不足
        public const Int32 GameApp_YingXiongShengXingWeiJieSuo = 928010026;//英雄升星未解锁

        /// <summary>
        /// The blank lines around GameApp_YingXiongYiShiZuiGaoJie and the members after it split
        /// nothing; values continue 027, 028, 029 in order.
        /// </summary>
        public const Int32 GameApp_YingXiongYiShiZuiGaoJie = 928010027;//英雄已是最高阶
        public const Int32 GameApp_YongShiLuanDouWeiKaiFang = 928010028;//用石乱斗未开放

        public const Int32 GameApp_MeiYouDuiLieLe = 928010029;//没有队列啦

        public const Int32 GameApp_QueDingJieSuoPengRenTai = 928010030;//确认解锁烹饪台
        public const Int32 GameApp_JieSuoPengRenTaiXiaoHao = 928010031;//解锁烹饪台消耗
        public const Int32 GameApp_JieSuoPengRenTaiTiShi = 928010032;//烹饪台
        public const Int32 GameApp_QueDing = 928010033;//确定
        public const Int32 GameApp_ZengJiaHeChengDuiXieXuYaoZuanShiShu = 928010034;//增加合成队列需要钻石数

        /// <summary>
        /// GameApp_ZuanShiBuZu (035) is distinct from CardEvent_ZuanShiBuZu (928150009),
        /// MultiActivity_ZuanShiBuZu (928280011) and ServerInfo_ZuanShiBuZu (929990024).
        /// </summary>
        public const Int32 GameApp_ZuanShiBuZu = 928010035;//钻石不足

        public const Int32 GameApp_QueDingJiaSuPengRen = 928010036;//确定加速烹饪

        public const Int32 GameApp_LiKeWanCengPengRen = 928010037;//立刻完成烹饪
        public const Int32 GameApp_JianZaoGongNengWeiJieSuo = 928010038;//建造功能未解锁
        public const Int32 GameApp_DangQianBuNengJianShe = 928010039;//当前不能建满
        public const Int32 GameApp_ZuanShiBuZuWuFaJiaSu = 928010040;//钻石不足无法加速
        public const Int32 GameApp_QueDingJiaSuShengJiJianZhu = 928010041;//确定加速升级建筑
        public const Int32 GameApp_LiJiWanChengJianZhuShengJi = 928010042;//立即完成建筑升级
        public const Int32 GameApp_QueRenJiaSu = 928010043;//确认加速
        public const Int32 GameApp_GaiYouJianWuFaLingQu = 928010044;//该邮件无法领取
        public const Int32 GameApp_YingXiongYiManJi = 928010045;//英雄已满级
        public const Int32 GameApp_YingXiongDengJiYiDaShangXian = 928010046;//英雄等级已达上限
        public const Int32 GameApp_QingXuanZeShiWu = 928010047;//请选择食物
        public const Int32 GameApp_YiHuiHeZhiNengZhiChiYiRen = 928010048;//已回合只能支持一人
        public const Int32 GameApp_NiYiJingShiTaDeFenSi = 928010049;//你已经是TA的粉丝
        public const Int32 GameApp_DiFangDuiWu = 928010050;//地方队伍
        public const Int32 GameApp_JiangLiYiLingQu = 928010051;//奖励已领取
        public const Int32 GameApp_NiDeDuiWuYiQuanJunFuMo = 928010052;//你的队伍已全军覆没

        public const Int32 GameApp_YingXiongZuHeWeiJieSuo = 928010053;//英雄组合未解锁

        public const Int32 GameApp_JinRiCiShuYongJie = 928010054;//今日次数用竭
        public const Int32 GameApp_JinRiChouJinBiCiShu = 928010055;//今日抽金币次数
        public const Int32 GameApp_VIPYouGengDuoChouJinBiJiHui = 928010056;//VIP有更多抽金币机会
        public const Int32 GameApp_ChongZhi = 928010057;//充值
        public const Int32 GameApp_FangQi = 928010058;//放弃
        public const Int32 GameApp_ZuanShiShuLiangBuZu = 928010059;//钻石数量不足
        public const Int32 GameApp_XuYaoXiaoHao = 928010060;//需要消耗
        public const Int32 GameApp_DangQianYongYouShuMu = 928010061;//当前拥有数目

        //军团相关
        public const Int32 GameApp_HaiMeiJiaRuGongHui = 928010062;//还没有加入公会哎
        /// <summary>
        /// The member above this one, under the line comment, is 928010062, and this one is 063.
        /// The comment labels them without affecting numbering.
        /// </summary>
        public const Int32 GameApp_FaSongXiaoXiBuKeYiWeiKong = 928010063;//发送消息不能为空
        #endregion
        #region 世界地图
        /// <summary>
        /// The next sub-region continues at 928010064, immediately after 063 in the previous one.
        /// </summary>
        public const Int32 GameApp_GongHuiRenWu = 928010064;//公会任务
        public const Int32 GameApp_DuoRenRenWu = 928010065;//多人任务
        public const Int32 GameApp_GongNengShangWeiKaiFang = 928010066;//功能尚未开放
        public const Int32 GameApp_DiaXiaChengGuaJiSaoDang = 928010067;//地下城挂机扫荡
        /// <summary>
        /// GameApp_QianCengTaWeiJieSuo (068) and GameApp_QianCengTaWeiJieSuo2 (138) are seventy
        /// apart.
        /// </summary>
        public const Int32 GameApp_QianCengTaWeiJieSuo = 928010068;//千层塔未解锁
        public const Int32 GameApp_TiShengYingXiongXingJi = 928010069;//提升英雄星级
        public const Int32 GameApp_ShengXingRenWuJieShu = 928010070;//升星任务结束
        public const Int32 GameApp_TiQianJieShuShengXing = 928010071;//提前结束升星
        public const Int32 GameApp_JinBiSuiPianYiGuiHuan = 928010072;//金币碎片已归还
        public const Int32 GameApp_ZhiZuoJingYanShiWu = 928010073;//制作经验食物
        public const Int32 GameApp_DuanZaoWeiKaiQi = 928010074;//锻造未开启
        public const Int32 GameApp_SaoDangWeiJieSuo = 928010075;//扫荡未解锁
        public const Int32 GameApp_PeiZhiDuiLie = 928010076;//配置队列

        /// <summary>
        /// GameApp_QueDingFangQiSaoDang (077) and GameApp_QueDingFangQiSaoDang2 (078) are adjacent.
        /// Both are separate from WorldApp_QueDingFangQiSaoDang (928090001).
        /// </summary>
        public const Int32 GameApp_QueDingFangQiSaoDang = 928010077;//确定放弃扫荡
        public const Int32 GameApp_QueDingFangQiSaoDang2 = 928010078;//？确定放弃？扫荡
        public const Int32 GameApp_FangQiSaoDangMeiJiangLi = 928010079;//放弃扫荡没奖励
        public const Int32 GameApp_QueDingJiaSuSaoDang = 928010080;//确定加速扫荡
        public const Int32 GameApp_LiJiWanChengSaoDang = 928010081;//立即完成扫荡
        #endregion
        #region 英雄招募失败
        /// <summary>
        /// GameApp_XuanZeYongShi (928010082) is separate from GuildTaskController_XuanZeYongShi
        /// (928050002).
        /// </summary>
        public const Int32 GameApp_XuanZeYongShi = 928010082;//选择用石
        public const Int32 GameApp_KaiShiShengXingShiBai = 928010083;//开始升星失败

        public const Int32 GameApp_GaiYongShiZhengZaiGuaJi = 928010084;//该英雄正在挂机

        public const Int32 GameApp_YongShiMeiFenShenShu = 928010085;//英雄每粉深数
        public const Int32 GameApp_ChaKanGuaJi = 928010086;//查看挂机

        public const Int32 GameApp_YongShiYiZaiDuanZaoZhong = 928010087;//英雄已在锻造中
        public const Int32 GameApp_YongShiYiZaiDuShuZhong = 928010088;//英雄已在读书中

        public const Int32 GameApp_ZhaoBuDaoYingXiong = 928010089;//招不到英雄

        public const Int32 GameApp_DuiWuYingXiongBuGou = 928010090;//队伍英雄不够

        //竞技场
        public const Int32 GameApp_JingJiChangYaoShiBuZu = 928010091;//竞技场钥匙不足
        /// <summary>
        /// GameApp_NiDeDuiShouYiQuXiaoPiPei is 092, following 091 on the member just under the line
        /// comment.
        /// </summary>
        public const Int32 GameApp_NiDeDuiShouYiQuXiaoPiPei = 928010092;//你的对手已取消匹配

        public const Int32 GameApp_DengDaiHaoYouKaiShi = 928010093;//等待好友开始

        /// <summary>
        /// 928010094 is skipped: GameApp_DengDaiHaoYouKaiShi is 093 and this member is 095. It is
        /// the only hole in the GameApp run.
        /// </summary>
        public const Int32 GameApp_DengHaoYouShuRuAnHao = 928010095;//等好友输入暗号
        public const Int32 GameApp_ZhunBeiZhong = 928010096;//准备中
        public const Int32 GameApp_DuiZhanHaoYou = 928010097;//对战好友
        public const Int32 GameApp_ZaiLaiYiJu = 928010098;//再来一剧
        public const Int32 GameApp_WoRenSong = 928010099;//我认怂
        public const Int32 GameApp_FeiChuangJianZheTuiChu = 928010100;//非创建者退出

        public const Int32 GameApp_AnHaoShiXiao = 928010101;//暗号失效
        #endregion
        #region 抽卡
        /// <summary>
        /// The sub-region continues at 928010102 after 101.
        /// </summary>
        public const Int32 GameApp_NinHaiMeiZhaoMuCiYongShi = 928010102;//你还没招募此用石
        public const Int32 GameApp_MeiCiYongShi = 928010103;//每次用石
        public const Int32 GameApp_ZhuangBeiWeiJieSuo = 928010104;//装备未解锁
        public const Int32 GameApp_QiangHuaSuoXuCaiLiaoBuZu = 928010105;//强化所需材料不足
        public const Int32 GameApp_QiangHuaJueSeDengJiBuZu = 928010106;//强化角色等级不足
        public const Int32 GameApp_GengHuanDuiLie = 928010107;//更换队列
        public const Int32 GameApp_QingXuanZeYaoHeChengDeShiWu = 928010108;//请选择要合成的食物

        public const Int32 GameApp_PengRenZhongBuKeGengHuanYingXiong = 928010109;//烹饪中不可更换英雄
        public const Int32 GameApp_ShiLianZhongBuKeGengHuanYingXiong = 928010110;//试炼中不可更换英雄
        public const Int32 GameApp_PeiZhiYingXiong = 928010111;//配置英雄
        public const Int32 GameApp_TiaoXuanChuShi = 928010112;//挑选厨师
        public const Int32 GameApp_QingXuanZeYingXiong = 928010113;//请选择英雄
        #endregion
        #region VIP
        /// <summary>
        /// The VIP sub-region holds 928010114 and 928010115.
        /// </summary>
        public const Int32 GameApp_QingXianChongZhiVIP = 928010114;//请先充值VIP
        public const Int32 GameApp_QianWang = 928010115;//前往
        #endregion
        #region 任务
        /// <summary>
        /// The task sub-region holds 928010116 to 928010120. GameApp_LingQu and GameApp_YiLingQu
        /// are separate from TaskElement_Receive (920280002) and Activeties_HaveReceived
        /// (920360029).
        /// </summary>
        public const Int32 GameApp_LingQu = 928010116;//领取
        public const Int32 GameApp_YiLingQu = 928010117;//已领取
        public const Int32 GameApp_DangQianJiangLiYiBeiLingQu = 928010118;//当前奖励已被领取
        public const Int32 GameApp_JinTinBuZaiLingJiangTianShuNei = 928010119;//仅在领奖天数内
        public const Int32 GameApp_DangQianBuZaiRenWuShiJian = 928010120;//当前不在任务时间
        #endregion
        #region 聊天
        /// <summary>
        /// The chat sub-region holds 928010121 to 928010125.
        /// </summary>
        public const Int32 GameApp_YingXiongLiaoTianWeiJieSuo = 928010121;//英雄聊天未解锁
        public const Int32 GameApp_QueDingQingKongDengDaiShiJian = 928010122;//确定清空等待时间
        public const Int32 GameApp_QingKongDengDaiXiaoHao = 928010123;//清空等待消耗
        public const Int32 GameApp_QueDingChongZhiLiaoTian = 928010124;//确定充值聊天
        public const Int32 GameApp_ChongZhiLiaoTianCiShu = 928010125;//充值聊天次数
        #endregion
        #region 金币
        /// <summary>
        /// This sub-region holds 928010126 to 928010131.
        /// </summary>
        public const Int32 GameApp_MeiYouLeiJiQuanShui = 928010126;//没有累计全水
        public const Int32 GameApp_QuanShuiYiDaShangXian = 928010127;//全水已达上限
        public const Int32 GameApp_NinDeJinBiBuZu = 928010128;//你的金币不足
        public const Int32 GameApp_FengKuangJinBiHuoQuJinBi = 928010129;//疯狂金币获取金币
        public const Int32 GameApp_YaoJinBi = 928010130;//要金币
        public const Int32 GameApp_MingZiBuKeYiWeiKong = 928010131;//名字不可以为空
        #endregion
        #region 全水
        /// <summary>
        /// This sub-region holds 928010132 to 928010134.
        /// </summary>
        public const Int32 GameApp_NinDeQuanShuiBuZu = 928010132;//你的全水不足
        public const Int32 GameApp_KeZaiQuanShuiYeMianHuoQuQuanShui = 928010133;//可在全水页面获取全水
        public const Int32 GameApp_GengDuoQuanShui = 928010134;//更多全水
        #endregion
        #region 英雄详细信息
        /// <summary>
        /// This sub-region holds 928010135 to 928010139.
        /// </summary>
        public const Int32 GameApp_YingXiongShengJiWeiJieSuo = 928010135;//英雄升级未解锁
        public const Int32 GameApp_DangQianYingXiongYiManJi = 928010136;//当前英雄已满级
        public const Int32 GameApp_YongShiYiZaiShengXing = 928010137;//英雄已在升星
        public const Int32 GameApp_QianCengTaWeiJieSuo2 = 928010138;// 千层塔未解锁
        public const Int32 GameApp_DangQianDengJiBuKeLingQu = 928010139; //当前等级不可领取
        #endregion
        #region 地图寻路
        /// <summary>
        /// The final sub-region holds 928010140 to 928010148. GameApp_QueDingJiaSu (141) and
        /// GameApp_QueDingJiaSu2 (143) are separate from GameApp_QueDingJiaSuPengRen (036).
        /// </summary>
        public const Int32 GameApp_PeiZhiDuiWu = 928010140;//配置队伍
        public const Int32 GameApp_QueDingJiaSu = 928010141;//确定加速试炼
        public const Int32 GameApp_LiJiWanCheng = 928010142;//立即完成
        public const Int32 GameApp_QueDingJiaSu2 = 928010143;//确定加速烹饪
        //天梦
        public const Int32 GameApp_DiTuXunLu = 928010144;//地图寻路
        public const Int32 GameApp_YongShiShengXing = 928010145;//用石升星
        /// <summary>
        /// GameApp_MuitiDungoensLocked, GameApp_CantLvBuilding and GameApp_NameUnavailable take
        /// 146, 147 and 148. They are the highest values in the GameApp run.
        /// </summary>
        public const Int32 GameApp_MuitiDungoensLocked = 928010146; // 功能未开启
        public const Int32 GameApp_CantLvBuilding = 928010147; // 请先升级前置建筑
        public const Int32 GameApp_NameUnavailable = 928010148; // 名字不可用
        #endregion
        #endregion
        #region GUIBridge  spy界面
        /// <summary>
        /// GUIBridge runs 928020001 to 928020066 without a hole.
        /// </summary>
        public const Int32 GUIBridge_FangQiSaoDang = 928020001;  //放弃扫荡
        public const Int32 GUIBridge_JiXuSaoDang = 928020002;    //继续扫荡
        public const Int32 GUIBridge_TianShu = 928020003;        //天
        public const Int32 GUIBridge_ShiFenMiao = 928020004;     //:时:分:秒
        public const Int32 GUIBridge_NinYiCongPingTaiZhuXiao = 928020005; //"你的账号尚未和其他平台绑定，如果卸载游戏或更换手机,将无法找回角色，确定注销账号吗?"
        public const Int32 GUIBridge_GuanQia = 928020006; //关卡
        public const Int32 GUIBridge_TiZhi = 928020007; //体质
        public const Int32 GUIBridge_LiLiang = 928020008; //力量
        public const Int32 GUIBridge_XingYun = 928020009; //幸运
        public const Int32 GUIBridge_MinRui = 928020010; //敏锐
        public const Int32 GUIBridge_JiQiao = 928020011; //技巧
        public const Int32 GUIBridge_ZhiLi = 928020012; //智力
        public const Int32 GUIBridge_MoFuLei = 928020013; //魔辅类
        public const Int32 GUIBridge_WuFuLei = 928020014; //物辅类
        public const Int32 GUIBridge_MoGongLei = 928020015; //魔攻类
        public const Int32 GUIBridge_WuGongLei = 928020016; //物攻类
        public const Int32 GUIBridge_MoFangLei = 928020017; //魔防类
        public const Int32 GUIBridge_WuFangLei = 928020018; //物防类
        /// <summary>
        /// The eleven members from GUIBridge_SSS to GUIBridge_F are consecutive, 928020019 to
        /// 928020029, in declaration order, so GUIBridge_SSS + k selects the k-th later one for k
        /// from 0 to 10. For example, 928020019 + 4 = 928020023, which is GUIBridge_A.
        /// </summary>
        public const Int32 GUIBridge_SSS = 928020019; //SSS-
        public const Int32 GUIBridge_SS = 928020020; //SS
        public const Int32 GUIBridge_S = 928020021; //S
        public const Int32 GUIBridge_APlus = 928020022; //A+
        public const Int32 GUIBridge_A = 928020023; //A
        public const Int32 GUIBridge_BPlus = 928020024; //B+
        public const Int32 GUIBridge_B = 928020025; //B
        public const Int32 GUIBridge_C = 928020026; //C
        public const Int32 GUIBridge_D = 928020027; //D
        public const Int32 GUIBridge_E = 928020028; //E
        public const Int32 GUIBridge_F = 928020029; //新增等级：F
        public const Int32 GUIBridge_DengJi = 928020030; //：
        public const Int32 GUIBridge_FuHuiZhang = 928020031; //恢复章
        public const Int32 GUIBridge_HuiYuan = 928020032; //回元
        /// <summary>
        /// The GUIBridge members ending in Qian are spread out. GUIBridge_ZhiShaoYiNianQian is 033,
        /// GUIBridge_JiTianQian to GUIBridge_JiMiaoQian are 034 to 037, GUIBridge_YiTianQian is 039
        /// and GUIBridge_JiYueQian is 061.
        /// </summary>
        public const Int32 GUIBridge_ZhiShaoYiNianQian = 928020033; //一年前
        public const Int32 GUIBridge_JiTianQian = 928020034; //几天前
        public const Int32 GUIBridge_JiXiaoShiQian = 928020035; //几小时前
        public const Int32 GUIBridge_JiFenZhongQian = 928020036; //几分钟前
        public const Int32 GUIBridge_JiMiaoQian = 928020037; //几秒前
        public const Int32 GUIBridge_ShiJianFaShengShiJianYouWu = 928020038; //时间发生时间有误
        public const Int32 GUIBridge_YiTianQian = 928020039; //1天前
        /// <summary>
        /// GUIBridge_RenZu to GUIBridge_JingLingZu are consecutive, 928020040 to 043. The ten Zhe
        /// members follow at 044 to 053 and the seven Xi members at 054 to 060.
        /// </summary>
        public const Int32 GUIBridge_RenZu = 928020040; //人族
        public const Int32 GUIBridge_ShouZu = 928020041; //兽族
        public const Int32 GUIBridge_EMoZu = 928020042; //恶魔族
        public const Int32 GUIBridge_JingLingZu = 928020043; //精灵族
        public const Int32 GUIBridge_ShouWangZhe = 928020044; //守王者
        public const Int32 GUIBridge_PoFaZhe = 928020045; //魄法者
        public const Int32 GUIBridge_TiaoZhanZhe = 928020046; //挑战者
        public const Int32 GUIBridge_ShenPanZhe = 928020047; //神判者
        public const Int32 GUIBridge_LueDuoZhe = 928020048; //掠夺者
        public const Int32 GUIBridge_MoDaoXueZhe = 928020049; //魔导学者
        public const Int32 GUIBridge_ShenYuZhe = 928020050; //神域者
        public const Int32 GUIBridge_GanRaoZhe = 928020051; //感扰者
        public const Int32 GUIBridge_TianQiZhe = 928020052; //天启者
        public const Int32 GUIBridge_ZhuiLieZhe = 928020053; //追猎者
        public const Int32 GUIBridge_MaoXianXi = 928020054; //冒险系
        public const Int32 GUIBridge_CongLinXi = 928020055; //丛林系
        public const Int32 GUIBridge_XueYuanXi = 928020056; //学苑系
        public const Int32 GUIBridge_HaiYangXi = 928020057; //海洋系
        public const Int32 GUIBridge_ShaMoXi = 928020058; //沙漠系
        public const Int32 GUIBridge_ChengBaoXi = 928020059; //城堡系
        public const Int32 GUIBridge_DiLaoXi = 928020060; //地牢系
        public const Int32 GUIBridge_JiYueQian = 928020061; //几月前
        /// <summary>
        /// GUIBridge_QueRen (062) and GUIBridge_QuXiao (063) are adjacent. They are only two of
        /// many confirm and cancel members spread across the class, each with its own value.
        /// </summary>
        public const Int32 GUIBridge_QueRen = 928020062; //确认
        public const Int32 GUIBridge_QuXiao = 928020063; //取消
        public const Int32 GUIBridge_NinDeZuanShiBuZu = 928020064; //你的钻石不足！
        public const Int32 GUIBridge_ZuanShiShangDianGuangGao = 928020065; //钻石商店光顾
        public const Int32 GUIBridge_GengDuoZuanShi = 928020066; //更多钻石
        #endregion
        #region gamelauncher
        /// <summary>
        /// GameLauancher has two members, 928030001 and 928030002.
        /// GameLauancher_NinYiCongPingTaiZhuXiao shares its suffix and trailing comment with
        /// GUIBridge_NinYiCongPingTaiZhuXiao, but that member holds 928020005.
        /// </summary>
        public const Int32 GameLauancher_ZhengJianChaDengLuZhuangTai = 928030001; //正检查登陆状态中...
        public const Int32 GameLauancher_NinYiCongPingTaiZhuXiao = 928030002;		//"你的账号尚未和其他平台绑定，如果卸载游戏或更换手机,将无法找回角色，确定注销账号吗?"
        #endregion


        #region 指引工会
        /// <summary>
        /// GuideController runs 928040001 to 928040014 without a hole.
        /// </summary>
        public const Int32 GuideController_DangQianQiZhiHeYiQianYiZhi = 928040001;			// 当前齐智和伊千伊智
        public const Int32 GuideController_QuanXianBuGouJinRuGongHuiGuanLi = 928040002;	// 限不勾进入公会管理
        public const Int32 GuideController_FaSongNeiRongBuNengWeiKong = 928040003;		// 发送内容不能为空
        public const Int32 GuideController_FaSongGongHuiGongGaoChengGong = 928040004;		// 发送公会公告成功
        public const Int32 GuideController_FaSongGongHuiGongGaoShiBai = 928040005;			// 发送公会公告失败
        public const Int32 GuideController_TianJiaChengYuanShiBai = 928040006;		        // 添加成员失败
        public const Int32 GuideController_QueDingQuZhuXiaLieWanJia = 928040007;			// 确定驱逐下列玩家
        public const Int32 GuideController_QuZhu = 928040008;		                        // 驱逐
        public const Int32 GuideController_QuXiao = 928040009;			                    // 取消
        public const Int32 GuideController_QueDingZhuanJiaoHuiZhang = 928040010;            // 确定转交会长
        public const Int32 GuideController_ZhuanJiaoHuiZhangTiShi = 928040011;              // 转交会长提示
        public const Int32 GuideController_ZhuanJiaoHuiZhang = 928040012;                   // 转交会长
        /// <summary>
        /// GuideController_ZaiXiangXiang (928040013) is separate from
        /// GuildTaskController_ZaiXiangXiang (928050007).
        /// </summary>
        public const Int32 GuideController_ZaiXiangXiang = 928040013;                       // 再想想
        public const Int32 GuideController_ViceChairmanLimited = 928040014;                 // 会长上限
        #endregion

        #region 公会任务
        /// <summary>
        /// GuildTaskController runs 928050001 to 928050007 without a hole.
        /// </summary>
        public const Int32 GuildTaskController_RenWuBuZaiZhaoMuZhuangTai = 928050001;       // 任务不在招募状态
        public const Int32 GuildTaskController_XuanZeYongShi = 928050002;                   // 请选择英雄
        public const Int32 GuildTaskController_QueDingFangQiRenWu = 928050003;              // 确定放弃任务
        public const Int32 GuildTaskController_FuBenRenWuYiKaiQi = 928050004;               // 副本任务已开启
        public const Int32 GuildTaskController_FangQiRenWuHouDeTiShi = 928050005;           // 放弃任务后的提示
        public const Int32 GuildTaskController_FangQiRenWu = 928050006;                     // 放弃任务
        public const Int32 GuildTaskController_ZaiXiangXiang = 928050007;                   // 再想想
        #endregion

        #region 引导桥
        /// <summary>
        /// NewGuideBridge runs 928060001 to 928060012 without a hole.
        /// </summary>
        public const Int32 NewGuideBridge_HuiZhuChengZhaoMuXinYongShi = 928060001;         // 回主城招募新用石
        public const Int32 NewGuideBridge_XinShouYinDaoShuJuCuoWu = 928060002;              // 新手引导数据错误
        public const Int32 NewGuideBridge_XinShouYinDaoLeiXingCuoWu = 928060003;            // 新手引导类型错误
        public const Int32 NewGuideBridge_QianCengShiLian = 928060004;                      // 开启千层塔试炼
        public const Int32 NewGuideBridge_MingYunChouKa = 928060005;                        // 开放命运抽卡
        public const Int32 NewGuideBridge_PengRen = 928060006;                              // 开放烹饪
        public const Int32 NewGuideBridge_MaoXian = 928060007;                              // 开放冒险
        public const Int32 NewGuideBridge_YongShi = 928060008;                              // 开放用石
        public const Int32 NewGuideBridge_DuanZao = 928060009;                              // 开放锻造
        public const Int32 NewGuideBridge_MiBao = 928060010;                                // 开放秘宝
        public const Int32 NewGuideBridge_CangKu = 928060011;                               // 开放仓库
        public const Int32 NewGuideBridge_JinJiSai = 928060012;                             // 开放金箍棒竞技赛
        #endregion

        #region PVEApp
        /// <summary>
        /// PVEApp has one member, 928070001.
        /// </summary>
        public const Int32 PVEApp_HuiHeShu = 928070001; //"回合数"
        #endregion

        #region PVPApp
        /// <summary>
        /// PVPApp has one member, 928080001.
        /// </summary>
        public const Int32 PVPApp_TongBuJinNengChuCuo = 928080001; //"同步仅能出错"
        #endregion

        #region WorldApp
        /// <summary>
        /// WorldApp runs 928090001 to 928090025 without a hole.
        /// </summary>
        public const Int32 WorldApp_QueDingFangQiSaoDang = 928090001; //"确定放弃扫荡"
        public const Int32 WorldApp_QueDingFangQiCiCiSaoDang = 928090002; //"确定放弃此次扫荡"
        public const Int32 WorldApp_FangQiSaoDangJiangMeiYouJiangLi = 928090003; //"放弃扫荡将没有奖励"
        public const Int32 WorldApp_GuanQiaSaoDangWeiJieSuo = 928090004; //"关卡扫荡未解锁"
        public const Int32 WorldApp_GuaJiLanYiManQingShengJiChengJian = 928090005; //	"挂机栏已满,请升级橙箭。"
        public const Int32 WorldApp_LevelCanotRake = 928090006; //	"当前层不可扫荡"
        public const Int32 WorldApp_JianZhuDengJiBuZuYiJieSuo = 928090007; //	"建筑等级不足"
        public const Int32 WorldApp_LevelLocked = 928090008; //	"锁定中"
        /// <summary>
        /// WorldApp_PeiZhiDuiLie (928090009) is separate from GameApp_PeiZhiDuiLie (928010076).
        /// </summary>
        public const Int32 WorldApp_PeiZhiDuiLie = 928090009; //	"配置队列"
        public const Int32 WorldApp_DuiWuRenShuBuZuKuaiHuiChengZhaoMu = 928090010;	//"队伍人数不足，可在冒险训练营招募"
        public const Int32 WorldApp_DuiWuRenShuBuZu = 928090011; //	"队伍人数不足"
        public const Int32 WorldApp_QueDingJiaSuSaoDang = 928090012;//"确定加速扫荡"
        public const Int32 WorldApp_LiJiWanChengSaoDang = 928090013;//	"立即完成扫荡"
        public const Int32 WorldApp_HeroNotInBag = 928090014;//"英雄未拥有"
        public const Int32 WorldApp_ForceHero = 928090015;//"推荐英雄"
        public const Int32 WorldApp_AlreadyChanllenged = 928090016;//"已挑战过
        public const Int32 WorldApp_MaxHeirloomLV = 928090017;//"传家宝已达上限"
        public const Int32 WorldApp_RFightPoint = 928090018;//"推荐战斗力：{0}"
        public const Int32 WorldApp_FreeHeirloom = 928090019;//"收集以及每日免费获取"
        public const Int32 WorldApp_FreeHeirloomCost = 928090020;//"免费获取"
        public const Int32 WorldApp_NullHeirlooms = 928090021;//"外出挖宝可能会获得"
        public const Int32 WorldApp_LevelLimit = 928090022;//"传家宝对关卡是有限的"
        public const Int32 WorldApp_LevelPass = 928090023;//"通关{0}可解锁"
        public const Int32 WorldApp_JieSuoMiBao = 928090024;//"解锁关卡：%d"
        public const Int32 WorldApp_YingXiong = 928090025;//"英雄增益"
        #endregion

        #region ExplorChapterNotification
        /// <summary>
        /// This region has one member, 928100001.
        /// </summary>
        public const Int32 ExplorChapterNotification_XinGuanQiaXunLuWanCheng = 928100001;//"新关卡寻路已完成"
        #endregion

        #region PvpKeyNotification
        /// <summary>
        /// This region has one member, 928110001.
        /// </summary>
        public const Int32 PvpKeyNotification_PVPYaoShiYiMan = 928110001;//"PVP钥匙已满"
        #endregion

        #region TowerKeyNofication
        /// <summary>
        /// This region has one member, 928120001.
        /// </summary>
        public const Int32 TowerKeyNofication_QianCengTaYaoShiYiMan = 928120001;//"千层塔钥匙已满"
        #endregion

        #region VigorNotification
        /// <summary>
        /// VigorNotification runs 928130001 to 928130008 without a hole.
        /// </summary>
        public const Int32 VigorNotification_QuanShuiYiMan = 928130001;//"全水已满"
        public const Int32 VigorNotification_PengRenYiWanCheng = 928130002;//"烹饪已完成"
        public const Int32 VigorNotification_SaoDangGuaJiYiWanCheng = 928130003;//"扫荡挂机已完成"
        public const Int32 VigorNotification_QianCengTaGuaJiWanCheng = 928130004;//"千层塔挂机已完成"
        public const Int32 VigorNotification_ShengXingRenWuWanCheng = 928130005;//"升星任务已完成"
        public const Int32 VigorNotification_YuanZhengRenWuWanCheng = 928130006;//"远征任务已完成"
        public const Int32 VigorNotification_GongHuiRenWuZhuangRaiGengXin = 928130007;//"公会任务状态更新"
        public const Int32 VigorNotification_JieSuoTuiChu = 928130008;//"解锁退出"
        #endregion

        #region BossEvent
        /// <summary>
        /// BossEvent has three consecutive members, 928140001 to 928140003.
        /// </summary>
        public const Int32 BossEvent_BOSS = 928140001;//" BOSS"
        public const Int32 BossEvent_QueDingYaoTiaoZhanBoss = 928140002;//"确定要挑战BOSS吗？"
        public const Int32 BossEvent_JiuShiGan = 928140003;//"酒是肝"
        #endregion

        #region CardEvent
        /// <summary>
        /// CardEvent uses 928150001 to 006, skips 007 and ends with 008 and 009.
        /// </summary>
        public const Int32 CardEvent_XiaoYouXi = 928150001;//"小游戏"
        public const Int32 CardEvent_KaoYanShiKeYiDao = 928150002;//"烤炎蛇肯一刀切了它"
        public const Int32 CardEvent_CanJia = 928150003;//"参加"
        public const Int32 CardEvent_QueDingZaiLaiYiCi = 928150004;//"确定再来一次"
        public const Int32 CardEvent_ZaiLaiYiCiXuXiaoHao = 928150005;//"再来一次须消耗"
        public const Int32 CardEvent_QueRenXiaoHao = 928150006;//"确认消耗"
        /// <summary>
        /// CardEvent_QuXiao is where the group skips 928150007.
        /// </summary>
        public const Int32 CardEvent_QuXiao = 928150008;//"取消"
        public const Int32 CardEvent_ZuanShiBuZu = 928150009;//"钻石不足"
        #endregion

        #region ChestEvent
        /// <summary>
        /// This ChestEvent region holds 928160001 to 003. ChestMonsterEvent_BaoXiang,
        /// ChestMonsterEvent_DaKaiYouJingXi and ChestMonsterEvent_DaKai reuse the same suffixes at
        /// 928170001 to 003.
        /// </summary>
        public const Int32 ChestEvent_BaoXiang = 928160001;//"宝箱"
        public const Int32 ChestEvent_DaKaiYouJingXi = 928160002;//"打开有惊喜"
        public const Int32 ChestEvent_DaKai = 928160003;//"打开"
        #endregion

        #region ChestMonsterEvent
        /// <summary>
        /// ChestMonsterEvent runs 928170001 to 928170006. ChestMonsterEvent_ZhanDou (006) is
        /// separate from MonsterEvent_ZhanDou (928210003).
        /// </summary>
        public const Int32 ChestMonsterEvent_BaoXiang = 928170001;//"宝箱"
        public const Int32 ChestMonsterEvent_DaKaiYouJingXi = 928170002;//"打开有惊喜"
        public const Int32 ChestMonsterEvent_DaKai = 928170003;//"打开"
        public const Int32 ChestMonsterEvent_GuaiWu = 928170004;//"怪物"
        public const Int32 ChestMonsterEvent_GuaiWuDuiNiHouJiao = 928170005;//"怪物对你厚交"
        public const Int32 ChestMonsterEvent_ZhanDou = 928170006;//"战斗"
        #endregion

        #region ChooseEvent
        /// <summary>
        /// This ChooseEvent region holds 928180001 to 003, apart from the earlier ChooseEvent
        /// members at 920480001 to 006.
        /// </summary>
        public const Int32 ChooseEvent_NiYouXuanZeKunNanZhengMe = 928180001;//"你有选择困难症吗?"
        public const Int32 ChooseEvent_YiQieYouNiXuanZe = 928180002;//"一切由你选择"
        public const Int32 ChooseEvent_JueZeShiJian = 928180003;//"抉择时间"
        #endregion

        #region GoblinEvent
        /// <summary>
        /// GoblinEvent has two members, 928190001 and 928190002.
        /// </summary>
        public const Int32 GoblinEvent_JinBi = 928190001;//"金币"
        public const Int32 GoblinEvent_ZuanShi = 928190002;//"钻石"
        #endregion

        #region HeirloomEvent
        /// <summary>
        /// This HeirloomEvent region holds 928200001 to 003. HeirloomEvent_DaKai (003) is separate
        /// from ChestEvent_DaKai (928160003).
        /// </summary>
        public const Int32 HeirloomEvent_BaoXiangZhongLouChuLiuGuang = 928200001;//"宝箱中漏出流光"
        public const Int32 HeirloomEvent_MiBao = 928200002;//"秘宝"
        public const Int32 HeirloomEvent_DaKai = 928200003;//"打开"
        #endregion

        #region MonsterEvent
        /// <summary>
        /// MonsterEvent has three consecutive members, 928210001 to 928210003.
        /// </summary>
        public const Int32 MonsterEvent_GuaiWu = 928210001;//"怪物"
        public const Int32 MonsterEvent_GuaiWuChaoNiHouJiao = 928210002;//"怪物巢尼厚交"
        public const Int32 MonsterEvent_ZhanDou = 928210003;//"战斗"
        #endregion

        #region ShootBatBehaviour
        /// <summary>
        /// ShootBatBehaviour runs 928220001 to 928220006 without a hole.
        /// </summary>
        public const Int32 ShootBatBehaviour_QueDingZaiZhuaYiCi = 928220001;//"确定再抓一次"
        public const Int32 ShootBatBehaviour_ZaiJinXingYouXiXiaoHao = 928220002;//"再进行游戏须消耗"
        public const Int32 ShootBatBehaviour_QueRenKaiShi = 928220003;//"确认开始"
        public const Int32 ShootBatBehaviour_QuXiao = 928220004;//"取消"
        public const Int32 ShootBatBehaviour_ZuanShiBuGouZaiCiYouXi = 928220005;//"钻石不够再次游戏"
        public const Int32 ShootBatBehaviour_SheJiJingYanZengJia = 928220006;//"射精经验增加"
        #endregion

        #region SmallEventBehaviour
        /// <summary>
        /// SmallEventBehaviour has one member, 928230001.
        /// </summary>
        public const Int32 SmallEventBehaviour_GuanZiXiaMianYinCangLeShenMe = 928230001;//"罐子下面隐藏了什么？"
        #endregion

        #region ToggleEventBehaviour
        /// <summary>
        /// ToggleEventBehaviour runs 928240001 to 928240004 without a hole.
        /// </summary>
        public const Int32 ToggleEventBehaviour_QuYuTanSuo = 928240001;//"区域探索"
        public const Int32 ToggleEventBehaviour_ShiYongQuanShuiKaiLu = 928240002;//"使用全水开路"
        public const Int32 ToggleEventBehaviour_TanSuo = 928240003;//"探索"
        public const Int32 ToggleEventBehaviour_TanSuoWeiWanCheng = 928240004;//"探索未完成"
        #endregion

        #region TransmitPortalBehaviour
        /// <summary>
        /// TransmitPortalBehaviour takes 928250001 and 002, then 004 and 005; 928250003 is held by
        /// no member here. TransmitPortalBehaviour_ChuanSong is separate from
        /// MultiDunTips_ChuanSong (920950028).
        /// </summary>
        public const Int32 TransmitPortalBehaviour_ChuanSongMen = 928250001;//"传送门"
        public const Int32 TransmitPortalBehaviour_ChuanSong = 928250002;//"传送"
        public const Int32 TransmitPortalBehaviour_HuanYingShiYongChuanSongZhen = 928250004;//"幻影使用时使用传送阵"
        public const Int32 TransmitPortalBehaviour_ChuanSongZhenWeiJiHuo = 928250005;//"传送阵未激活"
        #endregion

        #region WarriorEvent
        /// <summary>
        /// WarriorEvent has three consecutive members, 928260001 to 928260003.
        /// </summary>
        public const Int32 WarriorEvent_YouDangDeYouShi = 928260001;//"有党的友师"
        public const Int32 WarriorEvent_DuiHua = 928260002;//"对话"
        public const Int32 WarriorEvent_YongShiJingJingZhanZaiNa = 928260003;//"英师敬精展放于"
        #endregion

        #region UIDrop
        /// <summary>
        /// UIDrop has two members, 928270001 and 928270002.
        /// </summary>
        public const Int32 UIDrop_HuoDeJinBi = 928270001;//"货得金币"
        public const Int32 UIDrop_HuoDeQuanShui = 928270002;//"获得全水"
        #endregion

        #region MultiActivity
        /// <summary>
        /// This MultiActivity group runs 928280001 to 928280020 without a hole. It is apart from
        /// the earlier MultiActivity members at 920650001 to 011.
        /// </summary>
        public const Int32 MultiActivity_MenPiaoBuZu = 928280001;//"门票不足"
        public const Int32 MultiActivity_SuoXuanYingXiongBuHeYaoQiu = 928280002;//"所选英雄不符合要求"
        public const Int32 MultiActivity_QueDingTiaoZhan = 928280003;//"确定挑战"
        public const Int32 MultiActivity_QueDingKaiShiTiaoZhan = 928280004;//"确定开始挑战"
        public const Int32 MultiActivity_ZaiCiYouXiTiaoJian = 928280005;//"再次游戏条件"
        public const Int32 MultiActivity_KaiShiTiaoZhan = 928280006;//"开始挑战"
        public const Int32 MultiActivity_QuXiao = 928280007;//"取消"
        public const Int32 MultiActivity_QueDingShuaXinShangPin = 928280008;//"确定刷新商品"
        public const Int32 MultiActivity_ShuaXinShangPinXiaoHao = 928280009;//"刷新商品消耗"
        public const Int32 MultiActivity_DangQianShangPinJiangQuanShuaXin = 928280010;//"当前商品将全刷新"
        public const Int32 MultiActivity_ZuanShiBuZu = 928280011;//"钻石不足"
        public const Int32 MultiActivity_QueRen = 928280012;//"确认"
        public const Int32 MultiActivity_FangQiYiZhiXianHuoDong = 928280013;//"放弃仍旧限活动"
        public const Int32 MultiActivity_QueDingFangQiBenCiTiaoZhan = 928280014;//"确定放弃本次挑战"
        public const Int32 MultiActivity_FangQiTiaoZhanZhiNengHuoDe = 928280015;//"放弃挑战只能获得"
        public const Int32 MultiActivity_FangQiTiaoZhanBuTuiMenPiao = 928280016;//"放弃挑战不退门票"
        public const Int32 MultiActivity_FangQiTiaoZhan = 928280017;//"放弃挑战"
        public const Int32 MultiActivity_JiXuTiaoZhan = 928280018;//"继续挑战"
        public const Int32 MultiActivity_FuFeiShuaXin = 928280019;//"付费刷新"
        public const Int32 MultiActivity_BuYingXiang = 928280020;//"不影响"
        #endregion

        #region UITopController
        /// <summary>
        /// UITopController runs 928290001 to 928290008 without a hole.
        /// </summary>
        public const Int32 UITopController_QueDingGouMaiQuanShuiMe = 928290001;//"确定购买全水么？"
        public const Int32 UITopController_GouMaiQuanShuiXiaoHao = 928290002;//"购买全水消耗XXXXX钻石"
        public const Int32 UITopController_GouMaiDeQuanShuiWuShangXian = 928290003;//"购买的全水没有上限。"
        public const Int32 UITopController_QueDingShiYongQuanShuiDai = 928290004;//"确定使用全水袋?"
        public const Int32 UITopController_ShiYongChuShuiDai = 928290005;//"使用除水袋"
        public const Int32 UITopController_ChuShuiDaiQuanShuiWuShangXian = 928290006;//"除水袋全水没有上限"
        public const Int32 UITopController_ChuShuiDaiBuGou = 928290007;//"除水袋不够"
        public const Int32 UITopController_WuFaShiYong = 928290008;//""无法使用""
        #endregion

        #region DungeonsApp
        /// <summary>
        /// DungeonsApp has one member, 928300001.
        /// </summary>
        public const Int32 DungeonsApp_FangJianTanSuoWanCheng = 928300001;//"房间探索完成"
        #endregion

        #region FB
        /// <summary>
        /// The FB members are sparse: 928310004, then 008 to 019 and 021 to 024. 928310001 to 003,
        /// 005 to 007 and 020 are held by no member of this group.
        /// </summary>
        public const Int32 FB_Login = 928310004;
        public const Int32 FB_Send = 928310008;
        public const Int32 FB_AlreadySend = 928310009;
        public const Int32 FB_Level = 928310010;
        /// <summary>
        /// FB_LastDay, FB_LastHour and FB_LastMin are consecutive, 928310011 to 013.
        /// </summary>
        public const Int32 FB_LastDay = 928310011;
        public const Int32 FB_LastHour = 928310012;
        public const Int32 FB_LastMin = 928310013;
        public const Int32 FB_InviteTitle = 928310014;
        public const Int32 FB_InviteDsc = 928310015;
        public const Int32 FB_LoginFailed = 928310016;
        public const Int32 FB_InviteFailed = 928310017;
        public const Int32 FB_InviteSuccsed = 928310018;
        public const Int32 FB_ShareFailed = 928310019;
        /// <summary>
        /// FB_BindFailed is where the group skips 928310020.
        /// </summary>
        public const Int32 FB_BindFailed = 928310021;
        public const Int32 FB_ShareSuccess = 928310022;
        public const Int32 FB_SyncSuccess = 928310023;
        public const Int32 FB_SyncFailed = 928310024;
        #endregion

        #region ServerInfo
        /// <summary>
        /// ServerInfo runs contiguously from 929990001 to 929990148 and then jumps to 154 and 155,
        /// leaving 149 to 153 held by no member here. Several members repeat an earlier name with a
        /// 2 suffix, and each of those holds its own number.
        /// </summary>
        public const Int32 ServerInfo_XiTongCuoWu = 929990001;//"系统错误"
        public const Int32 ServerInfo_FuWuQiChuLiShiBai = 929990002;//"服务器处理失败"
        public const Int32 ServerInfo_ZhuangTaiYiShiXiao = 929990003;//"状态已失效"
        public const Int32 ServerInfo_MenPiaoShuLiangBuZu = 929990004;//"门票数量不足"
        public const Int32 ServerInfo_HuoDongCanShuYiChang = 929990005;//"活动参数异常"
        public const Int32 ServerInfo_HuoDongIDCuoWu = 929990006;//"活动Id错误"
        public const Int32 ServerInfo_WanJiaXinXiCuoWu = 929990007;//"玩家信息错误"
        public const Int32 ServerInfo_JingLiYaoShiBuZu = 929990008;//"竞技钥匙不足"
        public const Int32 ServerInfo_CanZhanYingXiongShuJuYiChang = 929990009;//"参战英雄数据异常"
        public const Int32 ServerInfo_JinJiSaiYiGuoQi = 929990010;//"金箍棒次竞已过期"
        public const Int32 ServerInfo_JinJiSaiZhuangTaiCuoWu = 929990011;//"金箍棒次竞状态错误"
        public const Int32 ServerInfo_YaoQingMaYiShiXiao = 929990012;//"邀请码已失效"
        public const Int32 ServerInfo_CDShiJianWeiDao = 929990013;//"CD时间未到"
        public const Int32 ServerInfo_GaiDiTuWeiJieSuo = 929990014;//"该地图未解锁"
        public const Int32 ServerInfo_GuanQiaBuCunZai = 929990015;//"关卡不存在"
        public const Int32 ServerInfo_ShiJieShuDengJiBuGou = 929990016;//"世界树等级不够"
        public const Int32 ServerInfo_DiChengBuCunZai = 929990017;//"地城不存在"
        public const Int32 ServerInfo_GaiGuanQiaYiTongGuan = 929990018;//"该关卡已通关"
        public const Int32 ServerInfo_CangBaoTuWeiShouJiMan = 929990019;//"藏宝图未收集满"
        public const Int32 ServerInfo_GaiShiJianYiChuFa = 929990020;//"该事件已触发"
        public const Int32 ServerInfo_ShiJianYiChang = 929990021;//"事件异常"
        public const Int32 ServerInfo_QuanShuiBuZu = 929990022;//"全水不足"
        public const Int32 ServerInfo_DiaoLuoShuJuYiChang = 929990023;//"掉落数据异常"
        public const Int32 ServerInfo_ZuanShiBuZu = 929990024;//"钻石不足"
        public const Int32 ServerInfo_ChangZhangShuJuYiChang = 929990025;//"长长数据异常"
        public const Int32 ServerInfo_ZhuangTaiKuBuCunZai = 929990026;//"状态库不存在"
        public const Int32 ServerInfo_PeiZhiYiChang = 929990027;//"配置异常"
        public const Int32 ServerInfo_RenWuShangWeiWanCheng = 929990028;//"任务尚未完成"
        public const Int32 ServerInfo_GaiGuaJiBuCunZai = 929990029;//"该挂机不存在"
        public const Int32 ServerInfo_ZhiZuoShangWeiWanCheng = 929990030;//"制作尚未完成"
        public const Int32 ServerInfo_GaiShiJianWeiChuFa = 929990031;//"该事件未触发"
        public const Int32 ServerInfo_QingXianTanSuoWanKaiQiDeQuYu = 929990032;//"请先探索完开启的区域"
        public const Int32 ServerInfo_ShuJuYiChang = 929990033;//"数据异常"
        public const Int32 ServerInfo_QingShuRuZhengQueNeiRong = 929990034;//"请输入正确内容"
        public const Int32 ServerInfo_HuoQuShuJuShiBai = 929990035;//"获取数据失败"
        public const Int32 ServerInfo_BuNengChuangJianGongHui = 929990036;//"不能创建公会"
        public const Int32 ServerInfo_GongHuiChuangJianShiBai = 929990037;//"公会创建失败"
        public const Int32 ServerInfo_QingWuChongFuShenQing = 929990038;//"请勿重复申请"
        public const Int32 ServerInfo_ZanShiBuNengShenQingGongHui = 929990039;//"暂时不能申请公会"
        public const Int32 ServerInfo_GongHuiBuCunZai = 929990040;//"公会不存在"
        /// <summary>
        /// ServerInfo_YiRuHui (041) and ServerInfo_YiRuHui2 (046) are five apart.
        /// ServerInfo_CaoZuoShiBai (045) and ServerInfo_CaoZuoShiBai2 (047) are two apart, so the 2
        /// suffix implies no fixed offset.
        /// </summary>
        public const Int32 ServerInfo_YiRuHui  = 929990041;//"已入会"
        public const Int32 ServerInfo_GongHuiChengYuanYiMan  = 929990042;//"公会成员已满"
        public const Int32 ServerInfo_QuanXianBuZu  = 929990043;//"权限不足"
        public const Int32 ServerInfo_GaiWanJiaYiJiaRuQiTaGongHui  = 929990044;//"该玩家已加入其他公会"
        public const Int32 ServerInfo_CaoZuoShiBai  = 929990045;//"操作失败"
        public const Int32 ServerInfo_YiRuHui2  = 929990046;//"已入会"
        public const Int32 ServerInfo_CaoZuoShiBai2  = 929990047;//"操作失败"
        public const Int32 ServerInfo_GongGaoNeiRongBuHeFa  = 929990048;//"公告内容不合法"
        public const Int32 ServerInfo_BuNengSheZhiZiJiZhiWei  = 929990049;//"不能设置自己职位"
        public const Int32 ServerInfo_JinBiBuZu  = 929990050;//"金币不足"
        public const Int32 ServerInfo_QingXianJiaRuGongHui  = 929990051;//"请先加入公会"
        public const Int32 ServerInfo_GongHuiDengJiBuGou  = 929990052;//"公会等级不够"
        public const Int32 ServerInfo_GongHuiRenWuBuCunZai  = 929990053;//"公会任务不存在"
        public const Int32 ServerInfo_GaiRenWuYiBeiFangQi  = 929990054;//"该任务已被放弃"
        public const Int32 ServerInfo_RuZhuWeiZhiBuCunZai  = 929990055;//"入驻位置不存在"
        public const Int32 ServerInfo_RuZhuWeiZhiYiBeiZhanLing  = 929990056;//"入驻位置已被占领"
        public const Int32 ServerInfo_BuNengChongFuRuZhuYongShi  = 929990057;//"不能重复入驻用石"
        public const Int32 ServerInfo_YongShiTiaoJianBuPiPei  = 929990058;//"用石条件不匹配"
        public const Int32 ServerInfo_RenWuBuZaiZhaoMuQi  = 929990059;//"任务不在招募期"
        public const Int32 ServerInfo_RenWuShangWeiSheZhi  = 929990060;//"任务尚未设置"
        /// <summary>
        /// ServerInfo_RenWuShuJuBuCunZai and ServerInfo_RenWuShuJuBuCunZai2 are adjacent, 061 and
        /// 062. So are the QingShuRuZhengQueNiCheng pair (064, 065), the QingZhengQuePeiZhiKaPai
        /// pair (088, 089) and the DuoBaoCiShuDaShangXian pair (090, 091).
        /// </summary>
        public const Int32 ServerInfo_RenWuShuJuBuCunZai  = 929990061;//"任务数据不存在"
        public const Int32 ServerInfo_RenWuShuJuBuCunZai2  = 929990062;//"任务数据不存在"
        public const Int32 ServerInfo_LiaoTianNeiRongChaoChang  = 929990063;//"聊天内容超长"
        public const Int32 ServerInfo_QingShuRuZhengQueNiCheng  = 929990064;//"请输入正确昵称"
        public const Int32 ServerInfo_QingShuRuZhengQueNiCheng2  = 929990065;//"请输入正确昵称"
        public const Int32 ServerInfo_MeiYouZheGeicon  = 929990066;//"没有这个icon"
        public const Int32 ServerInfo_BeiBaoZhongMeiZheGeYongShi  = 929990067;//"背包中没这个用石"
        public const Int32 ServerInfo_CaiLiaoBuZu  = 929990068;//"材料不足"
        public const Int32 ServerInfo_QingXianXuanZeShiWu  = 929990069;//"请先选择食物"
        public const Int32 ServerInfo_YingXiongDengJiYiDaShangXian  = 929990070;//"英雄等级已达上限"
        public const Int32 ServerInfo_ShiWuBuZu  = 929990071;//"食物不足"
        public const Int32 ServerInfo_GaiRenWuYiCunZai  = 929990072;//"该任务已存在"
        public const Int32 ServerInfo_YingXiongYiZhiDingJie  = 929990073;//"英雄已指定界"
        public const Int32 ServerInfo_YingXiongDengJiBuZu  = 929990074;//"英雄等级不足"
        public const Int32 ServerInfo_GuaJiDuiLieBuCunZai  = 929990075;//"挂机队列不存在"
        public const Int32 ServerInfo_GuaJiYiKaiShi  = 929990076;//"挂机已开始"
        public const Int32 ServerInfo_YongShiZaiQiTaGuaJiZhong  = 929990077;//"英雄在其它挂机中"
        public const Int32 ServerInfo_YongShiYiCunZai  = 929990078;//"英雄已存在"
        public const Int32 ServerInfo_YiShiDingJiZhuangBei  = 929990079;//"以识定级装备"
        public const Int32 ServerInfo_LiaoTianCiShuYiDaShangXian  = 929990080;//"聊天次数已达上限"
        public const Int32 ServerInfo_VIPDengJiWeiKaiQiCiGongNeng  = 929990081;//"VIP等级未开启次功能"
        public const Int32 ServerInfo_YongShiWeiJiaRuTuJian  = 929990082;//"用石未加入图鉴"
        public const Int32 ServerInfo_ChongZhiCiShuDaShangXian  = 929990083;//"充值次数过上限"
        public const Int32 ServerInfo_XingPanGeZiBuCunZai  = 929990084;//"星盘格子不存在"
        public const Int32 ServerInfo_XingPanYiMan  = 929990085;//"星盘已满"
        public const Int32 ServerInfo_GaiWeiZhiYiBeiZhan  = 929990086;//"该位置已被占"
        public const Int32 ServerInfo_JiNengKaShuLiangBuDui  = 929990087;//"技能卡数量不对"
        public const Int32 ServerInfo_QingZhengQuePeiZhiKaPai  = 929990088;//"请正确配置卡牌"
        public const Int32 ServerInfo_QingZhengQuePeiZhiKaPai2  = 929990089;//"请正确配置卡牌"
        public const Int32 ServerInfo_DuoBaoCiShuDaShangXian  = 929990090;//"夺宝次数达上限"
        public const Int32 ServerInfo_DuoBaoCiShuDaShangXian2  = 929990091;//"夺宝次数达上限"
        public const Int32 ServerInfo_YiQianDao  = 929990092;//"已签到"
        public const Int32 ServerInfo_GaiHuoDongYiGuoQi  = 929990093;//"该活动已过期"
        public const Int32 ServerInfo_QianDaoJiangLiBuCunZai  = 929990094;//"签到奖励不存在"
        public const Int32 ServerInfo_FanLiJiJinBuNengChongFuMai  = 929990095;//"返利基金不能重复购买"
        public const Int32 ServerInfo_QingXianMaiFanLiJiJin  = 929990096;//"请先买返利基金"
        public const Int32 ServerInfo_JiangLiYiQuanLingQu  = 929990097;//"奖励已全领取"
        public const Int32 ServerInfo_DengJiBuZuYiLingCiFanLiJiJin  = 929990098;//"等级不足，不能领此返利基金"
        public const Int32 ServerInfo_JiangLiYiLingQu  = 929990099;//"奖励已领取"
        public const Int32 ServerInfo_RenWuJiangLiYiLing  = 929990100;//"任务奖励已领"
        public const Int32 ServerInfo_GaiRenWuBuNengLingQu  = 929990101;//"该任务不能领取"
        public const Int32 ServerInfo_MeiYouWeiDuYouJian  = 929990102;//"没有未读邮件"
        public const Int32 ServerInfo_GaiYouJianYiLingQu  = 929990103;//"该邮件已领取"
        public const Int32 ServerInfo_GaiYouJianYiGuoQi  = 929990104;//"该邮件已过期"
        public const Int32 ServerInfo_QuanShuiShuLiangDaShangXian  = 929990105;//"全水数量达上限"
        public const Int32 ServerInfo_GouMaiCiShuDaShangXian  = 929990106;//"购买次数达上限"
        public const Int32 ServerInfo_YaoShiBuZu  = 929990107;//"药水不足"
        public const Int32 ServerInfo_QingWuChongFuGouMai  = 929990108;//"请勿重复购买"
        public const Int32 ServerInfo_XingYunCaoBuZu  = 929990109;//"幸运草不足"
        public const Int32 ServerInfo_ShuXinCiShuDaShangXian  = 929990110;//"刷新次数达上限"
        public const Int32 ServerInfo_SuiPianBuZu  = 929990111;//"碎片不足"
        public const Int32 ServerInfo_ZhengZaiShengJiZhong  = 929990112;//"正在升级中"
        /// <summary>
        /// ServerInfo_ChengJianYiDaZuiDaDengJi (113) and ServerInfo_ChengJianYiDaZuiDaDengJi2 (116)
        /// are three apart.
        /// </summary>
        public const Int32 ServerInfo_ChengJianYiDaZuiDaDengJi  = 929990113;//"橙箭已达最大等级"
        public const Int32 ServerInfo_MeiYouShengJiSuoXuMiBao  = 929990114;//"没有升级所需秘宝"
        public const Int32 ServerInfo_YiLaiJianZhuDengJiBuGou  = 929990115;//"依赖建筑等级不够"
        public const Int32 ServerInfo_ChengJianYiDaZuiDaDengJi2  = 929990116;//"橙箭已达最大等级"
        public const Int32 ServerInfo_MeiKeLingJiangLi  = 929990117;//"没有可领奖励"
        public const Int32 ServerInfo_GaiGuanQiaShaWeiTongGuan  = 929990118;//"该关卡尚未通关"
        public const Int32 ServerInfo_SaoDangDuiLieYiMan  = 929990119;//"扫荡队列已满"
        public const Int32 ServerInfo_CiDiTuBuKeSaoDang  = 929990120;//"此地图不可扫荡"
        public const Int32 ServerInfo_GuaJiSuoXuYongShiBuGou  = 929990121;//"挂机所需用石不够"
        public const Int32 ServerInfo_YongShiZaiQiTaGuaJi2  = 929990122;//"英雄在其他挂机中"
        public const Int32 ServerInfo_ZhanLiBuZu  = 929990123;//"战力不足"
        public const Int32 ServerInfo_GuaJiShiJianWeiDao  = 929990124;//"挂机时间未到"
        public const Int32 ServerInfo_GaiLouCengWeiJieSuo  = 929990125;//"该楼层未解锁"
        public const Int32 ServerInfo_GaiDuiLieYiYouYongShi  = 929990126;//"该队列已有用石"
        public const Int32 ServerInfo_GaiYongShiBuShiKongXianZhuangTai  = 929990127;//"该用石不是空闲状态"
        public const Int32 ServerInfo_ShuXingBuZu  = 929990128;//"属性不足"
        public const Int32 ServerInfo_GuJiJiangLiKeLingQu  = 929990129;//"估计奖励可领取"
        public const Int32 ServerInfo_HeChengShangWeiWanCheng  = 929990130;//"合成尚未完成"
        public const Int32 ServerInfo_PengRenZongLiangChaoShangXian  = 929990131;//"烹饪总量超上限"
        public const Int32 ServerInfo_YouShiWuZhengZaiHeCheng  = 929990132;//"有食物正在合成"
        public const Int32 ServerInfo_ChengJianDengJiBuGou  = 929990133;//"橙箭等级不够"
        public const Int32 ServerInfo_MeiKeFangQiDePengRen  = 929990134;//"没可放弃的烹饪"
        public const Int32 ServerInfo_VIPDengJiBuGou  = 929990135;//"VIP等级不够"
        public const Int32 ServerInfo_MeiYouKeMiaoDaoJu  = 929990136;//"没有可秒道具"
        public const Int32 ServerInfo_MeiZhengZaiHeChengDaoJu  = 929990137;//"没正在合成道具"
        public const Int32 ServerInfo_HeChengDuiLieDaShangXian  = 929990138;//"合成队列达上限"
        public const Int32 ServerInfo_RenWuWeiKaiShi  = 929990139;//"任务未开始"
        public const Int32 ServerInfo_YuanZhengRenWuShuLiangDaShangXian  = 929990140;//"远证任务数量达上限"
        public const Int32 ServerInfo_YongShiBeiBaoChengJianDengJiBuZu  = 929990141;//"用石橙箭等级不足"
        public const Int32 ServerInfo_YongShi  = 929990142;//"用石"
        public const Int32 ServerInfo_RenWuYiKaiQi  = 929990143;//"任务已开启"
        public const Int32 ServerInfo_GaiRenWuShuJuYiGuoQi  = 929990144;//"该任务数据已过期"
        public const Int32 ServerInfo_YuanZhengRenWuBuNengQuXiao  = 929990145;//"远征任务不能取消"
        public const Int32 ServerInfo_FuWuQiZhengTingJiWeiHu  = 929990146;//"服务器正停机维护"
        public const Int32 ServerInfo_DengLuZhuangTaiShiXiao  = 929990147;//"登录状态失效"
        public const Int32 ServerInfo_FuWuQiWeiKaiFangCiGongNeng  = 929990148;//"服务器未开放此功能"
        /// <summary>
        /// ServerInfo_YiLingQuLiWu jumps from 929990148 to 929990154.
        /// </summary>
        public const Int32 ServerInfo_YiLingQuLiWu				=929990154;//"已领取礼物"
        public const Int32 ServerInfo_YiZengSongLiWu= 929990155;	//"已赠送礼物"
        #endregion

        #region SystemName
        /// <summary>
        /// SystemName has no group prefix. Its value, 929991000, is larger than every ServerInfo
        /// value (the highest is 929990155) while sharing the leading digits 92999.
        /// </summary>
        public const Int32 SystemName = 929991000;
        #endregion

        #region Common_Error
        /// <summary>
        /// Common_Error_QingQiuFuWuQiShiBai holds 940000001, the largest value in the class, still
        /// far below Int32.MaxValue of 2147483647. A ten-digit literal such as 9400000001 would not
        /// fit: it is typed long, and the compiler rejects it for an Int32 const.
        /// </summary>
        public const Int32 Common_Error_QingQiuFuWuQiShiBai = 940000001;
        /// <summary>
        /// Common_Warning_WanJiaShuJuYiChang sits in the Common_Error region with 930000005. It
        /// shares the Common_ prefix with the 920000 group at the top of the class, but its number
        /// is unrelated to that range.
        /// </summary>
        public const Int32 Common_Warning_WanJiaShuJuYiChang = 930000005; //"玩家数据异常"
        #endregion

        #region LoginUI
        /// <summary>
        /// LoginUI holds 930020002 to 930020004. It is separate from the Login group at 920020001
        /// to 034, and nothing here holds 930020001.
        /// </summary>
        public const Int32 LoginUI_Warning_YongHuBuCunZai = 930020002;
        public const Int32 LoginUI_Warning_MiMaCuoWu = 930020003;
        public const Int32 LoginUI_Warning_ChongFuDengLu = 930020004;
        #endregion

        

        #region 联机玩法
        /// <summary>
        /// MultiDungeons_Warning_FuWuQiChuLiShiBai holds 930950002, whose leading digits differ
        /// from the 920950070 held by the other member of this region.
        /// </summary>
        public const Int32 MultiDungeons_Warning_FuWuQiChuLiShiBai = 930950002;
		/// <summary>
		/// MultiDungeons_Warning_LiWuTaiPinFan is declared with int and holds 920950070. That
		/// number comes from the 92095 run used by the earlier MultiDungeons and MultiDunTips
		/// members, directly after MultiDungeons_BossMissing at 920950069, so the two members of
		/// this region come from different ranges.
		/// </summary>
		public const int MultiDungeons_Warning_LiWuTaiPinFan = 920950070;
        #endregion

    }
}
