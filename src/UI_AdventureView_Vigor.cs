/*
 * Keeps the adventure screen's vigor and gold counters in step with the game and animates their
 * changes. OpenUI sets the starting vigor text and binds the add button. RefreshVigorValue
 * rewrites the label and, unless the change came from auto recovery, floats a text above the
 * player that rises for one second and is then destroyed. AddVigor and AddGold add gains to
 * private counters and restart a coroutine that pops the icon and shows a "+N" label. After two
 * seconds the coroutine adds the total to the parsed label text and clears the counter, so these
 * labels must hold plain integers.
 */
using System.Collections;
using UnityEngine;

public class UI_AdventureView_Vigor : MonoBehaviour
{
    public UI_Adventure_Logic mUIAdventure;

    /// <summary>
    ///已有体力值
    /// </summary> 
    public UILabel VigorValueLabel;

    /// <summary>
    /// 增加体力按钮
    /// </summary>
    public GameObject AddVigorBtn;

    /// <summary>
    ///体力变化时 获得提示
    /// </summary>
    public GameObject EnergyChangeTips;

    public UILabel AddVigorTips;
    private int AddVigorCount;

    public UISprite VigorIcon;
    public UISprite GoldIcon;
    public UILabel GoldValue;
    public UILabel AddGoldTips;
    private int AddGoldCount;

    public void OpenUI(UIEventListener.VoidDelegate addVigorDelegate, int vigorCount)
    {
        VigorValueLabel.text = vigorCount + "";
        UIEventListener.Get(AddVigorBtn).onClick = addVigorDelegate;
    }
    //刷新体力值
    public void RefreshVigorValue(int preVigorCount, int currentVigor, Vector3 playerPos, bool autoRecover = false)
    {
        if (!autoRecover)
        {
            // Auto recovery skips the floating tip, but the label is updated either way.
            VigorChangeTips(preVigorCount, currentVigor, playerPos);
        }

        VigorValueLabel.text = currentVigor.ToString();
    }

    private void VigorChangeTips(int preVigor, int currentVigor, Vector3 playerPos)
    {
        if (currentVigor >= preVigor)
        {
            //只处理减少体力的情况
            return;
        }

        //把预设体放到主角的头顶上
        Vector3 tipPos = Vector3.zero;
        Vector3 localPos = playerPos;
        Vector3 pos_World = Camera.main.WorldToScreenPoint(localPos);
        // WorldToScreenPoint measures pixels from the bottom-left corner, and adding minus half
        // the screen size moves the origin to the centre. For example, on 1280x720 a player at
        // screen point (900,500) gives (260,140). Width and height use integer division.
        Vector2 pos_Screen = new Vector2(-Screen.width / 2, -Screen.height / 2);
        tipPos = new Vector3(pos_World.x + pos_Screen.x, pos_World.y + pos_Screen.y, 0);

        // Each call clones the hidden template and parents it next to the template, keeping local
        // coordinates, so several tips can float at the same time.
        GameObject valuedTips = Instantiate(this.EnergyChangeTips) as GameObject;
        valuedTips.transform.SetParent(this.EnergyChangeTips.transform.parent, false);
        valuedTips.transform.localPosition = tipPos + Vector3.up * 100;//往上拉一点距离
        UILabel uilabel = valuedTips.GetComponent<UILabel>();
        // Past the early return preVigor is the larger value, so a change from 10 to 7 formats the
        // text with 3.
        uilabel.text = (preVigor - currentVigor > 0) ? LTLocalization.Get(920140016, (object)(preVigor - currentVigor)) ://体力减少
                                                     LTLocalization.Get(920140017, (object)(currentVigor - preVigor));//体力增加
        uilabel.fontSize = 40;
        uilabel.MakePixelPerfect();
        valuedTips.SetActive(true);
        valuedTips.transform.localScale = Vector3.one;
        Hashtable param = new Hashtable();
        param.Add("islocal", true);
        param.Add("position", valuedTips.transform.localPosition + Vector3.up * 50);
        param.Add("time", 1f);
        param.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(valuedTips, param);//往上头顶上浮
        // The clone is destroyed after one second, the same length as the upward tween.
        Destroy(valuedTips, 1);


    }



    public void AddVigor(int addValue)
    {
        this.AddVigorCount += addValue;
        // Restarting by name cancels a pending run, so quick gains merge. AddVigor(3) and then
        // AddVigor(2) within two seconds shows +3, then +5, and adds 5 to the label two seconds
        // after the second call.
        StopCoroutine("_AddVigorTips");
        StartCoroutine("_AddVigorTips");
    }

    IEnumerator _AddVigorTips()
    {
        // The scale is reset first so that an interrupted ScaleFrom cannot leave the icon part-way
        // scaled before it tweens from double size back to one.
        VigorIcon.transform.localScale = Vector3.one;
        Hashtable iconScaleParam = new Hashtable();
        iconScaleParam.Add("scale", Vector3.one * 2);
        iconScaleParam.Add("time", 0.3f);
        iconScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(VigorIcon.gameObject, iconScaleParam);
        AddVigorTips.gameObject.SetActive(true);
        AddVigorTips.text = "+"+this.AddVigorCount;
        Hashtable tipsScaleParam = new Hashtable();
        tipsScaleParam.Add("scale", Vector3.one * 2);
        tipsScaleParam.Add("time", 0.3f);
        tipsScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(AddVigorTips.gameObject, tipsScaleParam);
        yield return new WaitForSeconds(2);
        // If RefreshVigorValue overwrote the label during the wait, the pending count is added on
        // top of the new value.
        int curVigor = int.Parse(VigorValueLabel.text) + AddVigorCount;
        VigorValueLabel.text = curVigor.ToString();
        AddVigorTips.gameObject.SetActive(false);
        AddVigorCount = 0;
    }

    public void AddGold(int addValue)
    {
        this.AddGoldCount += addValue;
        StopCoroutine("_AddGoldTips");
        StartCoroutine("_AddGoldTips");
    }

    IEnumerator _AddGoldTips()
    {
        GoldIcon.transform.localScale = Vector3.one;
        Hashtable iconScaleParam = new Hashtable();
        iconScaleParam.Add("scale", Vector3.one * 2);
        iconScaleParam.Add("time", 0.3f);
        iconScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(GoldIcon.gameObject, iconScaleParam);
        AddGoldTips.gameObject.SetActive(true);
        AddGoldTips.text = "+" + this.AddGoldCount;
        Hashtable tipsScaleParam = new Hashtable();
        tipsScaleParam.Add("scale", Vector3.one * 2);
        tipsScaleParam.Add("time", 0.3f);
        tipsScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(AddGoldTips.gameObject, tipsScaleParam);
        yield return new WaitForSeconds(2);
        // GoldValue must already hold an integer; the accumulated gold is added to it once and the
        // counter is reset.
        int curGold = int.Parse(GoldValue.text) + AddGoldCount;
        GoldValue.text = curGold.ToString();
        AddGoldTips.gameObject.SetActive(false);
        AddGoldCount = 0;
    }

}
