/*
 * Drives the top bar's vigor and gold counters and their animated change tips. Vigor drops
 * reported through RefreshVigorValue spawn a short-lived floating label near the player. Gains
 * passed to AddVigor or AddGold are summed into a pending count and shown as a "+N" tip. That sum
 * is added to the displayed value only after two seconds pass with no further gain. The labels
 * hold the running totals, so their text must parse as an integer.
 */
using UnityEngine;
using System.Collections;

public class UI_AdventureView_TopInfo : MonoBehaviour
{
    public UI_Adventure_Logic mUIAdventure;

    public UILabel VigorValueLabel;
    public GameObject AddVigorBtn;
    public GameObject EnergyChangeTips;
    public UILabel AddVigorTips;

    /// <summary>
    /// This is the gain not yet added to VigorValueLabel. It resets to zero when the tip finishes.
    /// </summary>
    private int AddVigorCount;

    public UISprite VigorIcon;
    public UISprite GoldIcon;
    public UILabel GoldValue;

    public UILabel AddGoldTips;

    private int AddGoldCount;

    public void OpenUI(UIEventListener.VoidDelegate addVigorDelegate, int vigorCount)
    {
        VigorValueLabel.text = vigorCount.ToString();
        UIEventListener.Get(AddVigorBtn).onClick = addVigorDelegate;
    }

    public void RefreshVigorValue(int preVigorCount, int currentVigor, Vector3 playerPos, bool autoRecover = false)
    {
        if (!autoRecover)
        {
            VigorChangeTips(preVigorCount, currentVigor, playerPos);
        }
        VigorValueLabel.text = currentVigor.ToString();
    }

    private void VigorChangeTips(int preVigor, int currentVigor, Vector3 playerPos)
    {
        // Only decreases get a tip; equal or higher values return early.
        if (currentVigor >= preVigor)
        {
            return;
        }
        Vector3 pos = Vector3.zero;
        Vector3 targetPos = playerPos;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(targetPos);
        // Shifts the screen point to a centre origin. On a 1920x1080 screen, a player at pixel
        // (960, 540) maps to (0, 0), is placed at (0, 100) and drifts to (0, 150) over one second.
        Vector2 screenDelta = new Vector2(-Screen.width / 2, -Screen.height / 2);
        pos = new Vector3(screenPos.x + screenDelta.x, screenPos.y + screenDelta.y, 0f);

        // Each drop gets its own clone of the template, made under the template's parent, so
        // overlapping drops don't share a label. Each clone is destroyed after one second, when
        // its move ends.
        GameObject energyTipsObj = (GameObject)Object.Instantiate(EnergyChangeTips);
        energyTipsObj.transform.SetParent(EnergyChangeTips.transform.parent, false);
        energyTipsObj.transform.localPosition = pos + Vector3.up * 100f;

        UILabel label = energyTipsObj.GetComponent<UILabel>();
        label.text = preVigor - currentVigor > 0 ? LTLocalization.Get(920140016, preVigor - currentVigor) : LTLocalization.Get(920140017, currentVigor - preVigor);
        label.fontSize = 40;
        label.MakePixelPerfect();
        energyTipsObj.SetActive(true);
        energyTipsObj.transform.localScale = Vector3.one;

        Hashtable ht = new Hashtable();
        ht.Add("islocal", true);
        ht.Add("position", energyTipsObj.transform.localPosition + Vector3.up * 50);
        ht.Add("time", 1f);
        ht.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(energyTipsObj, ht);

        Object.Destroy(energyTipsObj, 1f);
    }

    public void AddVigor(int addValue)
    {
        AddVigorCount += addValue;
        // Both calls use the method name, so the stop finds the running instance. A gain during
        // the wait restarts it with the larger sum: +5 and then +3 a second later shows +8, and
        // adds 8 two seconds after the second call.
        StopCoroutine("_AddVigorTips");
        StartCoroutine("_AddVigorTips");
    }

    private IEnumerator _AddVigorTips()
    {
        // ScaleFrom animates from double size back to the current scale. Resetting to one first
        // keeps an interrupted tween from leaving a partial scale as the end point.
        VigorIcon.transform.localScale = Vector3.one;
        Hashtable iconScaleParam = new Hashtable();
        iconScaleParam.Add("scale", Vector3.one * 2f);
        iconScaleParam.Add("time", 0.3f);
        iconScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(VigorIcon.gameObject, iconScaleParam);

        AddVigorTips.gameObject.SetActive(true);

        AddVigorTips.text = "+" + AddVigorCount;

        Hashtable tipsScaleParam = new Hashtable();
        tipsScaleParam.Add("scale", Vector3.one * 2f);
        tipsScaleParam.Add("time", 0.3f);
        tipsScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(AddVigorTips.gameObject, tipsScaleParam);

        yield return new WaitForSeconds(2f);

        // The total is read back from the label. If RefreshVigorValue replaces the text during the
        // wait, the pending sum is added on top of the new value.
        int curVigor = int.Parse(VigorValueLabel.text) + AddVigorCount;
        VigorValueLabel.text = curVigor.ToString();

        AddVigorTips.gameObject.SetActive(false);
        AddVigorCount = 0;
    }


    public void AddGold(int addValue)
    {
        // Uses the same accumulate-and-restart scheme as AddVigor, applied to GoldValue, whose
        // text must already be an integer.
        AddGoldCount += addValue;
        StopCoroutine("_AddGoldTips");
        StartCoroutine("_AddGoldTips");
    }

    private IEnumerator _AddGoldTips()
    {
        GoldIcon.transform.localScale = Vector3.one;
        Hashtable iconScaleParam = new Hashtable();
        iconScaleParam.Add("scale", Vector3.one * 2f);
        iconScaleParam.Add("time", 0.3f);
        iconScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(GoldIcon.gameObject, iconScaleParam);

        AddGoldTips.gameObject.SetActive(true);

        AddGoldTips.text = "+" + AddGoldCount;

        Hashtable tipsScaleParam = new Hashtable();
        tipsScaleParam.Add("scale", Vector3.one * 2f);
        tipsScaleParam.Add("time", 0.3f);
        tipsScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(AddGoldTips.gameObject, tipsScaleParam);

        yield return new WaitForSeconds(2f);

        int curGold = int.Parse(GoldValue.text) + AddGoldCount;
        GoldValue.text = curGold.ToString();

        AddGoldTips.gameObject.SetActive(false);
        AddGoldCount = 0;
    }
}
