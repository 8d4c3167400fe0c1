/*
 * Holds the kitchen screen's references, all set in the Inspector, and declares no methods, so
 * whatever shows, fills or animates these objects sits outside this class. The fields cover the
 * window frame, the NPC and its tips, building level info, the queue (QueueTemple with the
 * QueuePage grid), the compound page between the Temp Compound and End Temp markers, the reward
 * sequence and the background texture. Unity serializes each public field by name, so renaming one
 * drops the object stored for it in scenes and prefabs.
 */
using UnityEngine;

public class UI_Kitchen_View : MonoBehaviour {

    public GameObject AnimPart;

    /// <summary>
    /// This is an array, as are Tag, NeedGoodsParent, GoodsPageParent, AddExpHeros and HeroExpUp.
    /// Each length is set in the Inspector, so any index used on it must stay below that length.
    /// </summary>
    public GameObject[] CancleSelectBtn;

    public GameObject QuitBtn;

    public GameObject ListPanel;

    public GameObject CompoudPanel;

    public UITexture NPC;

    public GameObject NPCTips;

    public UILabel NPCTipsContent;

    public UILabel KitchenTitle;

    public GameObject BottomBG;

    public GameObject BuildingLvInfoContainer;

    public UI_BuildingLvInfo_Element buildingLvInfoElement;

    public GameObject FreeQueueBtn;

    public UILabel FreeCost;

    public UI_OnHook_CompoundElement  QueueTemple;

    public UIGrid QueuePage;

    // Temp Compound

    public GameObject AddFoodIntoListBtn;

    public GameObject ChooseHeroBtn;

    public Transform TargetFoodParent;

    public UILabel TargetFoodCount;

    public UILabel TagetName;

    public UILabel TagetDsc;

    public UILabel TagetExp;

    public UILabel NeedTime;

    public UILabel NeedGold;

    public Transform[] NeedGoodsParent;

    public UILabel ToltleTime;

    public UI_Tag[] Tag;

    public UIGrid GoodsPage;

    public UIGrid[] GoodsPageParent;

    public GameObject OnChoose;

    public UIGrid ChoosedGoodsParent;

    public UITexture UnlockGoodsSlot;

    public Transform DianParent;

    /// <summary>
    /// Has the same UI_OnHook_CompoundElement type as QueueTemple but is a separate reference, kept
    /// in the compound section.
    /// </summary>
    public UI_OnHook_CompoundElement  CurQueue;

    public GameObject LuckyWord;

    public GameObject RewardNode;

    public GameObject KitchenPan;

    public UILabel SuccessTip;

    public GameObject RewardBg;

    public GameObject RewardBag;

    public Transform RewardsPointParent;

    public UI_Hero_Element[] AddExpHeros;

    public UI_ExpSliderAnimation[] HeroExpUp;

    public UILabel CompoudPageTitle;

    public UI_PageDot PageDotController;

    // End Temp

    public UITexture BgTex;
}
