/*
 * Builds and updates a grid map for a two-side guild contest. OpenUI creates one tile per map cell
 * from a template and keys it in mGroundDic by a position derived from column, row and ground
 * size, then applies the given PlotData records. RefeshPlot finds a tile by that key and switches
 * on the plot type to draw a road, altar, fort, monster or guild base, remembering the blue and
 * red guild plots in mGuildPlot. After each refresh or player move, SetMapMiddle runs on a short
 * delay and scrolls the panel to the viewer's own guild tile, or to the player's tile when that
 * guild is unknown. CloseUI drops the tile dictionary, so the next OpenUI builds a fresh set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.Gameplay.Utils;
using WelbeDex.Classes.Gameplay;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.NetProto;
using WelbeDex.Classes.NetworkAdapter;
using WelbeDex.Classes.DataDesc.Scenes;
using WelbeDex.Classes.Gameplay.Guild;
using ElvaZoEngine.Components.Diagram.Sprites;
using WelbeDex.Classes.DataDesc.Struct;
using WelbeDex.Classes.DataDesc.Serialize.Games;
using WelbeDex.Services;
using WelbeDex.Services.GameNetProto;

public class UI_GVGMap_Logic : BaseUIView
{
    private UI_GVGMap_View mView;
    /// <summary>
    /// Tile objects keyed by (column * mGroundSize.x, 0, row * mGroundSize.y); every lookup must
    /// pass a vector equal to one of these keys, with y = 0, or it finds nothing.
    /// </summary>
    private Dictionary<Vector3, GameObject> mGroundDic;
    /// <summary>
    /// Index 0 holds the last blue guild plot and index 1 the last non-blue one; SetMapMiddle
    /// chooses between them with mIsBlue.
    /// </summary>
    private PlotData[] mGuildPlot = new PlotData[2];
    private bool mIsBlue = true;
    private Vector3 mPlayerPos = Vector3.zero;
    /// <summary>
    /// Map size in cells (x columns, y rows) and ground size in position units per cell; both are
    /// set on each OpenUI before tiles are built.
    /// </summary>
    private Vector2 mMapSize = Vector2.zero;
    private Vector2 mGroundSize = Vector2.zero;


    /// <summary>
    /// If the view component is missing, closeDelegate is invoked with null before logging, so the
    /// caller's close path still runs. Tiles are built only when mGroundDic is null, that is on the
    /// first open or after CloseUI.
    /// </summary>
    public void OpenUI(bool isBlue, Vector2 mapSize, Vector2 groundSize, List<PlotData> plots, UIEventListener.VoidDelegate closeDelegate)
    {
        this.OpenUI();
        mView = this.GetComponent<UI_GVGMap_View>();
        if (mView == null)
        {
            closeDelegate(null);
            LogListener.LogError(" GetComponent<UI_GVGMap_View>()失败，检查prefab!");
            return;
        }
        UIEventListener.Get(mView.Quit).onClick = closeDelegate;

        mMapSize = mapSize;
        mGroundSize = groundSize;
        // One grid line per map row, so tiles wrap after mMapSize.x columns.
        mView.PlotParent.maxPerLine = (int)mMapSize.x;
        if (mGroundDic == null)
        {
            mGroundDic = new Dictionary<Vector3, GameObject>();
            // Rows run from the highest index down and columns left to right, so the top grid line
            // holds the highest z; this is why AdjustPlotName treats z + mGroundSize.y as the cell
            // above.
            for (int i = (int)mMapSize.y - 1; i >= 0; --i)
            {
                for (int j = 0; j < mMapSize.x; ++j)
                {
                    GameObject oneSamll = GameObject.Instantiate(mView.PlotTemp.gameObject) as GameObject;
                    oneSamll.transform.parent = mView.PlotParent.transform;
                    oneSamll.transform.localScale = Vector3.one;
                    oneSamll.gameObject.SetActive(true);
                    // Example: column 2, row 3 with ground size (4, 4) gives key (8, 0, 12) and
                    // name "8|12"; RefeshPlot later parses this name.
                    Vector3 v3 = new Vector3(j * mGroundSize.x, 0, i * mGroundSize.y);
                    oneSamll.gameObject.name = v3.x + "|" + v3.z;
                    if (!mGroundDic.ContainsKey(v3))
                    {
                        mGroundDic.Add(v3, oneSamll);
                    }
                    else
                    {
                        TLog.Trace("{0}已存在mGroundDic中！", v3);
                    }
                }
            }
        }
        mView.PlotParent.repositionNow = true;
        RefeshMorePlot(isBlue, plots);
        SetNameMiddle(plots);
        // Delayed so the grid, told to reposition above, has placed the tiles before SetMapMiddle
        // reads their local positions.
        Invoke("SetMapMiddle", .1f);
    }

    public void CloseUI()
    {
        UIEventListener.Get(mView.Quit).onClick = null;

        // Only the dictionary is released here; later tile lookups find nothing until OpenUI
        // rebuilds it.
        if (mGroundDic != null)
        {
            mGroundDic.Clear();
            mGroundDic = null;
        }
        this.ClosedUI();
    }

    public void RefeshMorePlot(bool isBlue, List<PlotData> plots)
    {
        mIsBlue = isBlue;
        if (plots != null)
        {
            for (int i = 0; i < plots.Count; ++i)
            {
                RefeshPlot(plots[i]);
            }
        }
        Invoke("SetMapMiddle", .1f);
    }

    public void RefeshPlot(PlotData plot)
    {
        if (plot == null)
        { return; }

        UI_GVGMap_Plot_View oneObj = GetPlotObj(plot.position);
        if (oneObj == null)
        { return; }

        // The first two name parts are the tile's x and z and must be whole numbers for int.Parse.
        // Their sum picks the skin: "2|3" sums to 5, not a multiple of 4, so isSKin1 is true,
        // while "1|3" sums to 4 and gives false.
        string[] mess = oneObj.name.Split(new char[] { '|' });
        bool isSKin1 = true;
        if (mess.Length >= 2)
        {
            isSKin1 = (int.Parse(mess[0]) + int.Parse(mess[1])) % 4 != 0;
        }
        // The type is appended on every refresh, so a tile refreshed twice reads like
        // "x|z|Road|Fort"; the parse above uses only the first two parts, so the skin choice is
        // unaffected.
        oneObj.name = (oneObj.name + "|" + plot.plotType.ToString());
        
        if (oneObj != null)
        {
            oneObj.PType = plot.plotType;
            switch (plot.plotType)
            {
                case PlotType.Road:
                    oneObj.SetPlotSprit(true, isSKin1);
                    break;
                case PlotType.Altar:
                    oneObj.SetAltar(plot.isPass, plot.isBlue, plot.plotPoint, plot.plotIcon, plot.plotName);
                    break;
                case PlotType.Fort:
                    oneObj.SetFort(plot.isPass, plot.isBlue, plot.plotPoint, plot.plotName);
                    break;
                case PlotType.Monster:
                    oneObj.SetPlotSprit(true, isSKin1);
                    oneObj.SetMonster(plot.isPass, plot.plotPoint.ToString(), plot.plotTime, plot.plotName);
                    break;
                // Guild plots also update mGuildPlot, which SetMapMiddle uses as its scroll
                // target.
                case PlotType.Guild:
                    if (plot.isBlue)
                    {
                        mGuildPlot[0] = plot;
                    }
                    else
                    {
                        mGuildPlot[1] = plot;
                    }
                    oneObj.SetGuild(plot.isBlue, plot.plotIcon, plot.plotName);
                    break;
                // PlotType.None and any value without a case clear the tile sprite.
                default:
                    oneObj.SetPlotSprit(false, false);
                    break;
            }
        }
    }

    /// <summary>
    /// The marker icon is reparented onto the player's tile so it sits on that cell; if the
    /// position has no tile the icon stays where it was, but mPlayerPos is still stored as the
    /// fallback scroll target.
    /// </summary>
    public void SetPlayerPos(Vector3 playerPos)
    {
        mPlayerPos = playerPos;
        UI_GVGMap_Plot_View oneObj = GetPlotObj(playerPos);
        if (oneObj != null)
        {
            mView.MyIcon.gameObject.SetActive(true);
            mView.MyIcon.transform.parent = oneObj.transform;
            mView.MyIcon.PlayForward();

        }
        Invoke("SetMapMiddle", .1f);
    }

    private void SetMapMiddle()
    {
        UI_GVGMap_Plot_View nowPlot;
        // 0 for blue and 1 for the other side, matching how RefeshPlot fills mGuildPlot.
        int goidx = mIsBlue ? 0:1;
        if (mGuildPlot != null && mGuildPlot[goidx] != null)
        {
            nowPlot = GetPlotObj(mGuildPlot[goidx].position);
        }
        else
        {
            nowPlot = GetPlotObj(mPlayerPos);
        }

        if (nowPlot != null)
        {
            // Drag amount is the tile's distance from the grid origin as a fraction of the full
            // grid span. Example: 10 columns with cellWidth 100 and a tile at local x 450 give
            // 0.45; y uses rows and cellHeight the same way.
            float disx = Mathf.Abs(nowPlot.transform.localPosition.x / (mMapSize.x * mView.PlotParent.cellWidth ));
            float disy = Mathf.Abs(nowPlot.transform.localPosition.y / (mMapSize.y * mView.PlotParent.cellHeight ));
            mView.MapPanel.SetDragAmount(disx, disy, false);
        }
    }

    private void SetNameMiddle(List<PlotData> plots)
    {
        if (plots != null)
        {
            for (int i = 0; i < plots.Count; ++i)
            {
                AdjustPlotName(plots[i].position);
            }
        }
    }
    /// <summary>
    /// Returns null, with a trace, when the dictionary is gone, the key is absent (for example a
    /// neighbour beyond the map edge) or the tile lacks the plot view component.
    /// </summary>
    private UI_GVGMap_Plot_View GetPlotObj(Vector3 position)
    {
        GameObject oneObj = null;
        if (mGroundDic != null && mGroundDic.ContainsKey(position))
        {
            oneObj = mGroundDic[position];
        }
        if (oneObj != null)
        {
            return oneObj.GetComponent<UI_GVGMap_Plot_View>();
        }
        TLog.Trace("{0}不存在", position);
        return null;
    }

    /// <summary>
    /// Checks the eight neighbours in a fixed order (up, down, left, right, then down-left,
    /// down-right, up-left, up-right) and offsets the label 40 units toward the first one whose
    /// type is None. Tiles of type None get no label; neighbours off the map come back null and are
    /// passed over.
    /// </summary>
    private void AdjustPlotName(Vector3 position)
    {
        UI_GVGMap_Plot_View nowObj = GetPlotObj(position);
        if (nowObj == null || nowObj.PType == PlotType.None)
        {
            return;
        }
        UI_GVGMap_Plot_View affterObj;
        Vector3 calcPos = Vector3.zero;
        if (calcPos.Equals(Vector3.zero))
        {
            affterObj = GetPlotObj(new Vector3(position.x, 0, position.z + mGroundSize.y));
            if (affterObj != null && affterObj.PType == PlotType.None)
            {
                calcPos = Vector3.up * 40f;
            }
        }

        if (calcPos.Equals(Vector3.zero))
        {
            affterObj = GetPlotObj(new Vector3(position.x, 0, position.z - mGroundSize.y));
            if (affterObj != null && affterObj.PType == PlotType.None)
            {
                calcPos = Vector3.down * 40f;
            }
        }

        if (calcPos.Equals(Vector3.zero))
        {
            affterObj = GetPlotObj(new Vector3(position.x - mGroundSize.x, 0, position.z));
            if (affterObj != null && affterObj.PType == PlotType.None)
            {
                calcPos = Vector3.left * 40f;
            }
        }

        if (calcPos.Equals(Vector3.zero))
        {
            affterObj = GetPlotObj(new Vector3(position.x + mGroundSize.x, 0, position.z));
            if (affterObj != null && affterObj.PType == PlotType.None)
            {
                calcPos = Vector3.right * 40f;
            }
        }

        if (calcPos.Equals(Vector3.zero))
        {
            affterObj = GetPlotObj(new Vector3(position.x - mGroundSize.x, 0, position.z - mGroundSize.y));
            if (affterObj != null && affterObj.PType == PlotType.None)
            {
                calcPos = new Vector3(-40f, -40f, 0);
            }
        }

        if (calcPos.Equals(Vector3.zero))
        {
            affterObj = GetPlotObj(new Vector3(position.x + mGroundSize.x, 0, position.z - mGroundSize.y));
            if (affterObj != null && affterObj.PType == PlotType.None)
            {
                calcPos = new Vector3(40f, -40f, 0);
            }
        }

        if (calcPos.Equals(Vector3.zero))
        {
            affterObj = GetPlotObj(new Vector3(position.x - mGroundSize.x, 0, position.z + mGroundSize.y));
            if (affterObj != null && affterObj.PType == PlotType.None)
            {
                calcPos = new Vector3(-40f, 40f, 0);
            }
        }

        if (calcPos.Equals(Vector3.zero))
        {
            affterObj = GetPlotObj(new Vector3(position.x + mGroundSize.x, 0, position.z + mGroundSize.y));
            if (affterObj != null && affterObj.PType == PlotType.None)
            {
                calcPos = new Vector3(40f, 40f, 0);
            }
        }

        // When no neighbour is empty, calcPos is still zero and the label is centred on its own
        // tile.
        nowObj.PlotName.transform.localPosition = calcPos;
        nowObj.PlotName.gameObject.SetActive(true);
    }

    /// <summary>
    /// None marks an empty cell: RefeshPlot clears its sprite, and AdjustPlotName may place a
    /// neighbour's label over it.
    /// </summary>
    public enum PlotType
    {
        None = 0,
        Road,
        Altar,
        Fort,
        Monster,
        Guild
    }

    /// <summary>
    /// Describes one map cell. The typed setters overwrite type, name, flags and numbers, and the
    /// meaning of plotPoint and isPass depends on the type: buff percent, fort level or monster
    /// point, and occupied or dead.
    /// </summary>
    public class PlotData
    {
        public PlotType plotType;
        public Vector3 position;
        public string plotName;
        public string plotIcon;
        public bool isPass;
        public bool isBlue;
        public int plotPoint;
        public long plotTime;
        private string[] mAltarEffIconName = new string[] { "physicAtk1", "physicDef1", "magicAtk1", "magicDef1", "hp1" };

        public PlotData()
        { 
        
        }

        /// <summary>
        /// Starts the cell as an unowned road with empty text and zero values; a typed setter can
        /// then turn it into another kind.
        /// </summary>
        public PlotData(Vector3 v3)
        {
            plotType = PlotType.Road;
            position = v3;
            plotName = string.Empty;
            plotIcon = string.Empty;
            isPass = false;
            isBlue = false;
            plotPoint = 0;
            plotTime = 0;
        }
        /// <summary>
        /// buffidx is looked up as a halo skill id; plotPoint and plotIcon are filled from it and
        /// keep their previous values if the skill is not found.
        /// </summary>
        public void AltarData(bool isOccupy, bool isblue, int buffidx, string altarName)
        {
            plotType = PlotType.Altar;
            plotName = altarName;
            GetGuildBuffLis(buffidx, ref plotPoint, ref plotIcon);
            isPass = isOccupy;
            isBlue = isblue;
            plotTime = 0;
        }

        public void FortData(bool isOccupy, bool isblue, int fortLevel, string fortName)
        {
            plotType = PlotType.Fort;
            plotName = fortName;
            plotIcon = null;
            isPass = isOccupy;
            isBlue = isblue;
            plotPoint = fortLevel;
            plotTime = 0;
        }

        public void GuildData(bool isblue, string guildIcon, string guildName)
        {
            plotType = PlotType.Guild;
            plotName = guildName;
            plotIcon = guildIcon;
            isPass = false;
            isBlue = isblue;
            plotPoint = 0;
            plotTime = 0;
        }
        /// <summary>
        /// isDie is stored in isPass and nextTime in plotTime; RefeshPlot passes both, with
        /// plotPoint as text, to the monster view.
        /// </summary>
        public void MonsterData(bool isDie, int monsterPoint, long nextTime, string monsterName)
        {
            plotType = PlotType.Monster;
            plotName = monsterName;
            plotIcon = string.Empty;
            isPass = isDie;
            isBlue = false;
            plotPoint = (int)monsterPoint;
            plotTime = nextTime;
        }

        /// <summary>
        /// Reads only the first halo entry of the skill, since the loop breaks after one pass.
        /// value is always overwritten from that entry, while iconName changes only for the five
        /// guild halo types, which index mAltarEffIconName in the same order.
        /// </summary>
        private void GetGuildBuffLis(int buffId, ref int value, ref string iconName)
        {
            SpecialHaloSkill hateSkill = SpecialHaloSkill.SpecialHaloSkillFetcher.GetSpecialHaloSkillCopy(buffId);
            if (hateSkill != null)
            {
                foreach (KeyValuePair<SpecialHaloSkill.SpecialHalo, float> item in hateSkill.SpecialHaloList)
                {
                    SpecialHaloSkill.SpecialHalo thsHateType = item.Key;
                    // The entry value is taken as a fraction: 0.05 becomes 5 and 0.126 becomes 13.
                    value = Mathf.RoundToInt(item.Value * 100);

                    int temidx = -1;
                    switch (thsHateType)
                    {
                        case SpecialHaloSkill.SpecialHalo.GuildPhysicsAttackSkill:
                            temidx = 0;
                            break;
                        case SpecialHaloSkill.SpecialHalo.GuildPhysicsDefenceSkill:
                            temidx = 1;
                            break;
                        case SpecialHaloSkill.SpecialHalo.GuildMagicAttackSkill:
                            temidx = 2;
                            break;
                        case SpecialHaloSkill.SpecialHalo.GuildMagicDefenceSkill:
                            temidx = 3;
                            break;
                        case SpecialHaloSkill.SpecialHalo.GuildHPSkill:
                            temidx = 4;
                            break;
                        default:
                            TLog.Trace("配置祭坛类型错误：{0}", thsHateType);
                            break;
                    }
                    if (temidx >= 0)
                    {
                        iconName = mAltarEffIconName[temidx];
                    }
                    break;
                }
            }
            else
            {
                TLog.Trace("未找到技能ID：{0}", buffId);
            }
        }
    }
}
