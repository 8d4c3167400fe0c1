/*
 * Drives a paged shop window for one of three currency types. OpenUI wires the quit and refresh
 * buttons, picks the caption and currency sprite for the shop type, and fills pages through
 * RefreshShop, which lays products out six to a page in UpdateGoodsElements. mShopList holds the
 * element of each placed product in placement order, and UpdateShopElement and
 * OnPlayerCurrencyChanged work over it after a purchase or a currency change. Update counts down
 * to the refresh time and calls the zero-cutdown listener once. mWatingRefreshShop blocks repeat
 * calls until the next layout clears it.
 */
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_CommonShop_Logic : BaseUIView {
  private UI_CommonShop_View mView;
  private int mTotalPage;
  private List<UI_CommonShop_Element_Logic> mShopList = new List<UI_CommonShop_Element_Logic>();
  private string mCurrencyIcon = string.Empty;
  private List<GameObject> mPageList = new List<GameObject>();

  private long mShopRefreshCutdown = 0;
  private UIEventListener.VoidDelegate ZeroCutdownRefreshShopListener;
  private bool mWatingRefreshShop = false;

  private Product.ProductType mType;

  /// <summary>
  /// Static tables shared by every instance and filled by the first Awake. They are indexed by the
  /// enum value cast to int, and entries for any other product type stay null.
  /// </summary>
  private static string[] mShopCaptionTexts = null;
  private static string[] mShopCurrencyIcons = null;

  private void Awake() {
    mView = GetComponent<UI_CommonShop_View>();

    // The arrays are sized by the number of enum names, so indexing by a cast value works only
    // while the enum values run from zero without gaps.
    int len = Enum.GetNames(typeof(Product.ProductType)).Length;

    if (mShopCaptionTexts == null) {
      mShopCaptionTexts = new string[len];
      mShopCaptionTexts[(int)Product.ProductType.LimitedCurrency] = LTLocalization.Get(920370053);
      mShopCaptionTexts[(int)Product.ProductType.Mine] = LTLocalization.Get(920950068);
      mShopCaptionTexts[(int)Product.ProductType.Luck] = LTLocalization.Get(920420005);
    }

    if (mShopCurrencyIcons == null) {
      mShopCurrencyIcons = new string[len];
      mShopCurrencyIcons[(int)Product.ProductType.LimitedCurrency] = "gonghuigongxian1";
      mShopCurrencyIcons[(int)Product.ProductType.Mine] = "z_jinbi1.psd";
      mShopCurrencyIcons[(int)Product.ProductType.Luck] = "xingyuncao1";
    }
  }

  public void OpenUI(List<Product> productList, List<bool> sellouts, long refreshCD, int freshCast, Product.ProductType shopType,
                     UIEventListener.VoidDelegate buyGoodsDelegate,
                     UIEventListener.VoidDelegate refeshShopDelegate, 
                     UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate zeroCutdownRefreshDelegate) {
    base.OpenUI();

    // Covers a call made before Awake has run; without a view component the window closes at once.
    if (mView == null) {
      mView = GetComponent<UI_CommonShop_View>();
    }
    if (mView == null) {
      this.ClosedUI();
      return;
    }

    UIEventListener.Get(mView.QuitShopListener).onClick = quitDelegate;
    UIEventListener.Get(mView.RefreshBtnListenser).onClick = refeshShopDelegate;

    mType = shopType;
    // Relies on Awake having filled the static tables; otherwise these lookups meet a null array.
    mCurrencyIcon = mShopCurrencyIcons[(int)mType];
    mView.Caption.text = mShopCaptionTexts[(int)mType];

    mShopList.Clear();
    // The five-argument overload also sets the refresh price text or hides the refresh button.
    RefreshShop(productList, sellouts, refreshCD, freshCast, buyGoodsDelegate);
    mShopRefreshCutdown = refreshCD;
    ZeroCutdownRefreshShopListener = zeroCutdownRefreshDelegate;

    if (mPageList.Count > 0) {
      if (mView.PageBar != null) {
        mView.PageBar.value = 0;
      }
      mView.DotController.UpdateDotState(mPageList[0]);
    }
  }

  public override void ClosedUI(float delay = 0) {
    GUIBridge.Instance.CloseSystemTips();
    base.ClosedUI(0);
  }

  private void UpdateGoodsElements(List<Product> productList, List<bool> sellouts, UIEventListener.VoidDelegate buyGoodsDelegate) {
    var pageParent = mView.ShopPageTemplate.transform.parent;
    // Ceiling division by six. For example, 13 products give 13/6 = 2 plus 1 for the remainder, so
    // 3 pages; 12 give 2 pages, and 0 give no pages.
    mTotalPage = productList.Count % 6 == 0 ? productList.Count / 6 : productList.Count / 6 + 1;

    // 玩家当前货币
    var goldOwn = PlayerPrefsBridge.Instance.Gold;
    var luckOwn = PlayerPrefsBridge.Instance.Luck;
    var gloryOwn = PlayerPrefsBridge.Instance.Glory;

    mPageList.Clear();
    // Declared outside the loops, so a product with no matching entry in sellouts keeps the
    // previous product's flag, or false if it is the first.
    bool ifSellOut = false;

    for (int i = 0; i < mTotalPage; i++) {
      Transform page;
      // Existing children of the template's parent are reused by index. Extra pages are cloned
      // from the template, reset in transform, and named page_i so that the cleanup below can find
      // them.
      if (i < pageParent.childCount) {
        page = pageParent.GetChild(i);
      }
      else {
        page = Instantiate(mView.ShopPageTemplate).transform;
        page.parent = pageParent;
        page.localRotation = Quaternion.identity;
        page.localScale = Vector3.one;
        page.localPosition = Vector3.zero;
        page.gameObject.name = "page_" + i;
      }

      if (page == null) {
        continue;
      }

      mPageList.Add(page.gameObject);

      for (int j = 0; j < 6; j++) {
        // Flat product index, for example page 1, slot 2 gives 1*6+2 = 8.
        var pos = i * 6 + j;
        if (pos < productList.Count) {
          var p = productList[pos];
          if (p == null) {
            continue;
          }
          var element = page.FindChild("item_" + j).gameObject.GetComponent<UI_CommonShop_Element_Logic>();
          if (element == null) {
            element = page.FindChild("item_" + j).gameObject.AddComponent<UI_CommonShop_Element_Logic>();
          }
          element.gameObject.SetActive(true);

          if (pos < sellouts.Count) {
            ifSellOut = sellouts[pos];
          }

          int cost = 0;
          bool ifPowerEnough = false;
          // The cost is the unit price in the shop's currency times the count, for example Gold 50
          // with Count 3 gives 150, compared with the player's balance read above.
          switch (mType) {
            case Product.ProductType.LimitedCurrency:
              cost = p.Glory * p.Count;
              ifPowerEnough = gloryOwn >= cost;
              break;
            case Product.ProductType.Mine:
              cost = p.Gold * p.Count;
              ifPowerEnough = goldOwn >= cost;
              break;
            case Product.ProductType.Luck:
              cost = p.Luck * p.Count;
              ifPowerEnough = luckOwn >= cost;
              break;
          }

          // The buy handler is attached to every item in stock; SetValue clears the tap of one the
          // player cannot afford, and OnPlayerCurrencyChanged restores it once the player can.
          if (!ifSellOut) {
            element.SetBuyDelegate(buyGoodsDelegate);
          }

          element.SetValue(p, ifSellOut, p.Level, mCurrencyIcon, cost, ifPowerEnough);
          mShopList.Add(element);
        }
        else {
          // Slots past the end of the product list are hidden on the last page.
          page.Find("item_" + j).gameObject.SetActive(false);
        }
      }
    }

    // Pages beyond the new page count are destroyed by name, which assumes they carry the page_i
    // names given at creation.
    if (mTotalPage < pageParent.childCount) {
      for (int i = mTotalPage; i < pageParent.childCount; i++) {
        Destroy(pageParent.Find("page_" + i).gameObject);
      }
    }

    // Clearing the flag lets Update call the zero-cutdown listener again for the new countdown.
    mWatingRefreshShop = false;

    // Pushes the current balance to every placed element so that affordability shows right away.
    OnPlayerCurrencyChanged();

    mView.DotController.Init(mPageList);
    if (mPageList.Count > 0) {
      mView.DotController.UpdateDotState(mPageList[0]);
    }
  }

  public void RefreshShop(List<Product> productList, List<bool> sellouts, long refreshTime, UIEventListener.VoidDelegate buyGoodsDelegate) {
    mShopList.Clear();
    mShopRefreshCutdown = refreshTime;
    UpdateGoodsElements(productList, sellouts, buyGoodsDelegate);
  }

  /// <summary>
  /// A negative refreshCost hides the refresh button. Otherwise the price shows as "x" plus the
  /// cost, tinted red when diamonds fall short: a cost of 20 with 15 diamonds gives "[ff0000]x20".
  /// </summary>
  public void RefreshShop(List<Product> productList, List<bool> sellouts, long refreshTime, int refreshCost, UIEventListener.VoidDelegate buyGoodsDelegate) {
    RefreshShop(productList, sellouts, refreshTime, buyGoodsDelegate);
    if (refreshCost >= 0) {
      if (PlayerPrefsBridge.Instance.TotalDiamond >= refreshCost) {
        mView.RefreshCost.text = "x" + refreshCost;
      }
      else {
        mView.RefreshCost.text = "[ff0000]x" + refreshCost;
      }
    }
    else {
      mView.RefreshBtnListenser.SetActive(false);
    }
  }

  /// <summary>
  /// productPos indexes mShopList, the list of elements in placement order.
  /// </summary>
  public void UpdateShopElement(int productPos, int remainCount, bool sellout) {
    var gold = 0;
    switch (mType) {
      case Product.ProductType.LimitedCurrency:
        gold = PlayerPrefsBridge.Instance.Glory;
        break;
      case Product.ProductType.Mine:
        gold = PlayerPrefsBridge.Instance.Gold;
        break;
      case Product.ProductType.Luck:
        gold = PlayerPrefsBridge.Instance.Luck;
        break;
    }
    
    for (int i = 0; i < mShopList.Count; i++) {
      var element = mShopList[i];
      // Elements still in stock whose Cast exceeds the current balance are switched to the
      // shortage state.
      if (!element.IsSellout && gold < element.Cast) {
        element.PowerShortage();
      }
    }

    var target = mShopList[productPos];
    if (sellout) {
      target.ChangeSellOut();
      // Removing the buy handler keeps a sold-out item from starting another purchase.
      mShopList[productPos].SetBuyDelegate(null);
    }
    target.Count = remainCount;
    
    OnPlayerCurrencyChanged();

    if (mPageList.Count > 0) {
      mView.DotController.UpdateDotState(mPageList[0]);
    }
  }

  // 玩家当前货币变化
  public void OnPlayerCurrencyChanged() {
    var cur = 0;
    switch (mType) {
      case Product.ProductType.Mine:
        cur = PlayerPrefsBridge.Instance.Gold;
        break;
      case Product.ProductType.LimitedCurrency:
        cur = PlayerPrefsBridge.Instance.Glory;
        break;
      case Product.ProductType.Luck:
        cur = PlayerPrefsBridge.Instance.Luck;
        break;
    }

    mView.CurrencyIcon.spriteName = mCurrencyIcon;
    mView.CurrencyValue.text = cur.ToString();

    for (int i = 0; i < mShopList.Count; i++) {
      var element = mShopList[i];
      element.OnPlayerCurrencyChanged(cur);
    }
  }

  private void Update() {
    var lastTime = mShopRefreshCutdown - GameClient.ServerTime;

    mView.RefreshTime.text = GUIBridge.ConvertToTimeString(
      mShopRefreshCutdown, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);

    // Fires once when the countdown reaches zero; the flag holds until UpdateGoodsElements runs
    // again.
    if (lastTime <= 0 && !mWatingRefreshShop && ZeroCutdownRefreshShopListener != null) {
      mWatingRefreshShop = true;
      ZeroCutdownRefreshShopListener(null);
    }
  }
}
