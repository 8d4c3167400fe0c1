/*
 * Builds the vigor top-up dialog. OpenUI looks up the view on the same object and binds the
 * caller's four click handlers. It then fills the current-vigor label and the water-bag and
 * diamond sections, hides the lobby button and shows the window. CloseAddVigorWnd clears those
 * bindings before closing, so it depends on OpenUI having set the view first. Buttons here are
 * only ever greyed out, based on counts the caller passes in.
 */
using UnityEngine;

public class UI_AddVigorTips_Logic : BaseUIView 
{
    private UI_AddVigorTips_View mAddVigor;


    public void OpenUI(int  currentVigorCount,
                       int  LobbyVigorAddVigorNum,
                       int  DiamondVigorCostValue,
                       int  DiamondVigorAddVigorNum,
                       int  CurrentDiamondCount,
                       int  HasAddedVigorNum,
                       int  AddVigorTotalNum,
                       int  vigorBagCount,
                       int  addvigor ,
                       UIEventListener.VoidDelegate ReciveLobbyVigorDelegate,
                       UIEventListener.VoidDelegate CostDiamonAddVigorDelegate,
                       UIEventListener.VoidDelegate closeAddVigorDelegate,
                       UIEventListener.VoidDelegate usebagDelegate
                       ) 
    {
        mAddVigor = GetComponent<UI_AddVigorTips_View>();

        // Clicking the blocking backdrop runs the caller's close handler, so tapping outside the
        // panel closes the dialog.
        UIEventListener.Get(mAddVigor.LobbyVigor).onClick  = ReciveLobbyVigorDelegate;
        UIEventListener.Get(mAddVigor.DiamondVigor).onClick  = CostDiamonAddVigorDelegate;
        UIEventListener.Get(mAddVigor.WaterBag).onClick  = usebagDelegate;
        UIEventListener.Get(mAddVigor.BlockScene).onClick  = closeAddVigorDelegate;
        
        mAddVigor.CurrentVigorCount.text = LTLocalization.Get(920400014, new object[] { currentVigorCount.ToString() });

        UseWaterBag(vigorBagCount, addvigor);
        UseDiamonAddVigor(DiamondVigorCostValue, DiamondVigorAddVigorNum, CurrentDiamondCount, HasAddedVigorNum, AddVigorTotalNum);
        // The lobby button is hidden after its handler is bound, so that handler cannot fire while
        // the button stays inactive.
        mAddVigor.LobbyVigor.gameObject.SetActive(false);
        OpenUI();
    }
    /// <summary>
    /// Closes with argument 0 and leaves the click bindings in place; CloseAddVigorWnd clears them
    /// before closing.
    /// </summary>
    public void ClosedUI()
    {
        ClosedUI(0);
    }

    public void CloseAddVigorWnd(GameObject btn)
    {
        UIEventListener.Get(mAddVigor.LobbyVigor).onClick = null;
        UIEventListener.Get(mAddVigor.DiamondVigor).onClick = null;
        UIEventListener.Get(mAddVigor.WaterBag).onClick = null;
        UIEventListener.Get(mAddVigor.BlockScene).onClick = null;
        ClosedUI();
    }

    public void UseLobbyVigor(int LobbyVigorAddVigorNum, int currentVigorCount) 
    {
        // A zero or negative amount greys the button out instead of filling its label.
        if (LobbyVigorAddVigorNum > 0)
        {
            mAddVigor.LobbyVigorAddVigorNum.text = LTLocalization.Get(920400016, new object[] { LobbyVigorAddVigorNum.ToString() });
        }
        else
        {
            GUIBridge.DeactiveBtn(mAddVigor.LobbyVigor, false, Color.white);
        }
       
    }
    
    public void UseDiamonAddVigor(int DiamondVigorCostValue,int DiamondVigorAddVigorNum,int CurrentDiamondCount,int HasAddedVigorNum, int AddVigorTotalNum)
    {
        mAddVigor.DiamondVigorCostValue.text = LTLocalization.Get(920400019, new object[] { DiamondVigorCostValue.ToString() });
        mAddVigor.DiamondVigorAddVigorNum.text = LTLocalization.Get(920400016, new object[] { DiamondVigorAddVigorNum.ToString() });
        // Remaining purchases are the total minus the number used, e.g. a total of 5 with 3 used
        // shows 2.
        mAddVigor.RemainsBuyNum.text = LTLocalization.Get(920400017, new object[] { (AddVigorTotalNum - HasAddedVigorNum).ToString() });

        // The diamond button is greyed out when the player cannot afford the cost or has used
        // every purchase; nothing in this method turns it back on.
        if (CurrentDiamondCount < DiamondVigorCostValue ||AddVigorTotalNum<=HasAddedVigorNum)
        {
            GUIBridge.DeactiveBtn(mAddVigor.DiamondVigor, false, Color.white);
        }
    }

    private void UseWaterBag(int bagCount, int WaterBagAddVigorNum) 
    {
        
        // Greys out the water-bag button when there is no bag or the bag would add no vigor; the
        // labels below are still filled in either case.
        if (bagCount <= 0 || WaterBagAddVigorNum <= 0)
        {
            GUIBridge.DeactiveBtn(mAddVigor.WaterBag, false, Color.white);
        }
        // Both labels are optional on the view and are skipped when they are not assigned.
        if (mAddVigor.WaterBagAddVigorNum != null) 
        {
            mAddVigor.WaterBagAddVigorNum.text = "x" + WaterBagAddVigorNum;
        }
        if (mAddVigor.WaterBagNum != null) 
        {
            mAddVigor.WaterBagNum.text = LTLocalization.Get(920400018, new object[] { bagCount + "/1" });
        }

        
    }

}
