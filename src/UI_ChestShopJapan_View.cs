/*
 * Holds widget references for the chest shop screen. There is the shop panel with free, diamond
 * and box buttons, the lottery buttons and draw objects, and the hero display with rarity groups
 * and scroll views. There is also the hero-out list with rarity titles, parents, backgrounds and
 * scroll bar. The box section uses the product show view for its rewards.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc;

  public class UI_ChestShopJapan_View : MonoBehaviour
  {
     public GameObject QuitBtn;
     public GameObject ShopPanel;
	 public GameObject FreeButton;
	 public GameObject DiamondButton;
     public GameObject BoxButton;
	 public GameObject DrawAward;
     public GameObject[] LotteryButton; 
     public GameObject LotteryQuitBtn;
	 public GameObject FreeLottery;
	 public GameObject FreeHeroLottery;
	 public GameObject DiamondLottery;
	 public GameObject DiamondHeroLottery;
	 public Transform PetalPanel;
     public UILabel HeroDispTitle;
     public UILabel HeroName;
     public UISprite HeroType;
     public GameObject[] Rarity;
     public GameObject HerosParent;
     public GameObject HeroElement;
	 public UIScrollView scrollView;
     public GameObject HerosOut;
     public UIScrollView RarityScrollView;
     public GameObject HerosOutQuitBtn;
     public GameObject[] HeroRatity;
     public UILabel[] RarityTitle;
     public GameObject[] outHerosParent;
     public UITexture[] outHerosBg;
     public GameObject outHeroElement;
     public UIScrollBar outScrollBar;
     public GameObject CenterRestrictUP;
     public GameObject[] AllRestrictUP;

     //宝箱
     public GameObject BoxOpenBtn;
     public GameObject BoxResetBtn;
     public UI_ChestShopJapan_ProductShow_View BoxProduct;
     public UI_QuestionStateElement BoxAwardStateBtn;
  }
