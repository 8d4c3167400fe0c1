/*
 * Renders one cell of the guild-battle map as plain ground, road, altar, fort, guild or monster.
 * Each Set method first calls ResetPlot to hide every overlay and stop the timer, then shows its
 * own overlay and picks a base sprite from mPlotIconName. A defeated monster starts a countdown
 * that Update refreshes against the server time. When that time passes, the cell is rebuilt as a
 * live monster with its current point and name texts.
 */
using UnityEngine;
using Device;

public class UI_GVGMap_Plot_View : MonoBehaviour
{

    public UISprite Plot;

    public UILabel PlotName;

    public UISprite AltarBg;

    public UILabel AltarPoint;

    public UISprite AltarIcon;

    public UITexture Guild;

    public UISprite FortBg;

    public UILabel FortLevel;

    public UISprite MonsterIcon;

    public UILabel MonsterPoint;

    public UILabel MonsterTime;

    /// <summary>
    /// Base sprites by index: 0 is plain ground; 1 and 2 are roads chosen by isSingular, and 1 is
    /// also used for unoccupied altars and forts; 3 and 4 mark cells occupied by the non-blue and
    /// blue sides.
    /// </summary>
    private string[] mPlotIconName = new string[] { "gezi_0", "gezi_1", "gezi_2", "gezi_3", "gezi_4" };

    //记录我是否显示怪物时间;
    private bool mIsShowTime = false;
    //记录怪物下次出现时间;
    private long mMonsterTime = 0;

    //记录我是哪个格子类型;
    public UI_GVGMap_Logic.PlotType PType;

    /// <summary>
    /// Counts down only while a defeated monster is shown, and updates on every other frame.
    /// </summary>
    void Update()
    {
        //显示时判断是否该变为显示 怪物 图标;
        if (mIsShowTime && Time.frameCount % 2 == 0)
        {
            string str = GUIBridge.ConvertToTimeString(mMonsterTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.MMSS);
            MonsterTime.text = str;
            // Once the respawn time has passed, SetMonster(false, ...) turns the cell into a live
            // monster with the point and name already on screen. Its ResetPlot call also clears
            // mIsShowTime, which ends the countdown.
            if (mMonsterTime < GameClient.ServerTime)
            {
                SetMonster(false, MonsterPoint.text, 0, PlotName.text);
            }
        }
    }

    /// <summary>
    /// Hides the altar, guild, fort and monster overlays and stops the countdown; Plot's own sprite
    /// and color are left to the caller.
    /// </summary>
    void ResetPlot()
    {
        AltarBg.gameObject.SetActive(false);
        Guild.gameObject.SetActive(false);
        FortBg.gameObject.SetActive(false);
        MonsterIcon.transform.parent.gameObject.SetActive(false);
        mIsShowTime = false;
    }

    /// <summary>
    /// 设置地块格子 isRoad：道路; singular:单双号.
    /// </summary>
    public void SetPlotSprit(bool isRoad, bool isSingular)
    {
        ResetPlot();
        if (isRoad)
        {
            // Roads use index 1 when isSingular is true and 2 otherwise.
            int key = isSingular ? 1 : 2;
            Plot.spriteName = mPlotIconName[key];
        }
        else
        {
            Plot.spriteName = mPlotIconName[0];
        }
    }

    /// <summary>
    /// 设置祭台格子.
    /// </summary>
    public void SetAltar(bool isOccupy, bool isBlue, int altarPoint, string altarIcon, string name)
    {
        ResetPlot();

        AltarBg.gameObject.SetActive(true);
        // An occupied altar shows its side's background and base sprite in white. An unoccupied
        // one uses the blue background and base index 1, both tinted black.
        if (isOccupy)
        {
            string bgName = isBlue ? "jitan2" : "jitan1";
            AltarBg.spriteName = bgName;
            AltarBg.color = Color.white;

            int pKey = isBlue ? 4 : 3;
            Plot.spriteName = mPlotIconName[pKey];
            Plot.color = Color.white;
        }
        else
        {
            string bgName = "jitan2";
            AltarBg.spriteName = bgName;
            AltarBg.color = Color.black;

            Plot.spriteName = mPlotIconName[1];
            Plot.color = Color.black;
        }

        // Shown as a percentage, so 25 becomes "25%".
        AltarPoint.text = altarPoint + "%";
        AltarIcon.spriteName = altarIcon;
        PlotName.text = name;
    }

    /// <summary>
    /// 设置炮台格子.
    /// </summary>
    public void SetFort(bool isOccupy, bool isBlue, int fortLevel, string name)
    {
        ResetPlot();

        FortBg.gameObject.SetActive(true);
        if (isOccupy)
        {
            string bgName = isBlue ? "judian2" : "judian1";
            FortBg.spriteName = bgName;
            FortBg.color = Color.white;

            int pKey = isBlue ? 4 : 3;
            Plot.spriteName = mPlotIconName[pKey];
            Plot.color = Color.white;
        }
        else
        {
            string bgName = "judian2";
            FortBg.spriteName = bgName;
            FortBg.color = Color.black;

            Plot.spriteName = mPlotIconName[1];
            Plot.color = Color.black;
        }
        // The level is shown as a Roman numeral built by Function.
        FortLevel.text = Function(fortLevel);
        PlotName.text = name;
    }

    /// <summary>
    /// 设置公会格子.
    /// </summary>
    public void SetGuild(bool isBlue, string guildIcon, string name)
    {
        ResetPlot();

        Guild.gameObject.SetActive(true);
        int pKey = isBlue ? 4 : 3;
        Plot.spriteName = mPlotIconName[pKey];
        // The flag texture is applied in a callback, and only when one is found.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GuildFlag, guildIcon, tex =>
        {
            if (tex != null)
            {
                Guild.mainTexture = tex;
            }
        });
        PlotName.text = name;
        PlotName.MakePixelPerfect();
    }

    /// <summary>
    ///  设置怪物格子
    /// </summary>
    public void SetMonster(bool isDie, string point, long nextTime, string name)
    {
        ResetPlot();

        MonsterIcon.transform.parent.gameObject.SetActive(true);
        MonsterPoint.gameObject.SetActive(false);
        MonsterTime.gameObject.SetActive(false);
        // nextTime is kept for the countdown in Update.
        mMonsterTime = nextTime;
        // The rotation tween runs only for a live monster. A dead monster is black, has its
        // rotation reset to zero, and shows the countdown instead of its point.
        TweenRotation tt = MonsterIcon.GetComponent<TweenRotation>();
        if (tt != null)
        {
            tt.enabled = !isDie;
        }
        MonsterIcon.color = isDie ? Color.black : Color.white;
        if (isDie)
        {
            MonsterIcon.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            MonsterTime.gameObject.SetActive(true);
            mIsShowTime = true;
        }
        else
        {
            MonsterPoint.gameObject.SetActive(true);
            MonsterPoint.text = point;
        }
        PlotName.text = name;
    }

    /// <summary>
    /// 罗马数字转换.
    /// </summary>
    private string Function(int level)
    {
        //大于39就显得太长了...
        if (level > 39) { return string.Empty; }

        //使用阿拉伯数字控制增减避免出现IIII或VIV情况出现
        string[] t_rNum = { "X", "IX", "V", "IV", "I" };
        // Values run from largest to smallest, so the loop takes the largest that fits each time:
        // 14 gives X with 4 left, then IV, so XIV; 39 gives XXXIX. Zero or negative levels return
        // an empty string.
        int[] t_dNum = { 10, 9, 5, 4, 1 };
        string t_str = string.Empty;
        int t_i = 0;
        // t_i never goes past the last entry, because the value 1 always fits until level reaches
        // zero.
        while (level > 0)
        {
            while (level >= t_dNum[t_i])
            {
                level -= t_dNum[t_i];
                t_str += t_rNum[t_i];
            }
            t_i += 1;
        }
        return t_str;
    }

}
