/*
 * Shows one building's icon, level and tip text, and pops up the tip when the icon is clicked.
 * SetValue must run first, because it stores the building that the three fill methods read and
 * binds the click handler. Update then hides the tip 1.5 seconds after it was shown.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_BuildingLvInfo_Element : MonoBehaviour
{
    public UISprite buildingIconSprite;
    public UILabel buildingLvLabel;
    public GameObject buildingLvTipsContainer;
    public UILabel buildingLvTipsLabel;

    private Building building;
    private bool shouldWaitBuildingTipHide;
    private float buildingTipHideTimer;
    private float buildingTipHideTotalTime = 1.5f;

    public void SetValue(Building building)
    {
        if (building == null)
        {
            LogListener.LogError("城建信息为空！");
            return;
        }
        this.building = building;
    
        SetBuildingIcon();
        SetBuildingLv();
        SetBuildingWord();

        // Each SetValue call rebinds the handler, replacing any earlier one.
        UIEventListener.Get(buildingIconSprite.gameObject).onClick = OnClickedBuildingIcon;
    }

    /// <summary>
    /// Adds frame time while the tip is shown; at 1.5 seconds it hides the tip and resets the timer
    /// for the next click.
    /// </summary>
    void Update()
    {
        if (shouldWaitBuildingTipHide)
        {
            if (buildingTipHideTimer < buildingTipHideTotalTime)
            {
                buildingTipHideTimer += Time.deltaTime;
            }
            else
            {
                buildingTipHideTimer = 0;
                shouldWaitBuildingTipHide = false;
                buildingLvTipsContainer.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clicking while the tip is already shown does not restart the timer, so the tip still hides
    /// 1.5 seconds after the first click.
    /// </summary>
    void OnClickedBuildingIcon(GameObject go)
    {
        buildingLvTipsContainer.SetActive(true);
        shouldWaitBuildingTipHide = true;
    }

    /// <summary>
    /// Joins the first entry of each of the three description arrays with line breaks. Null or
    /// empty arrays are skipped, so a missing first entry leaves a leading line break.
    /// </summary>
    void SetBuildingWord()
    {
        string content = string.Empty;
        if (building.AttributeDesc1 != null && building.AttributeDesc1.Length > 0)
        {
            content += building.AttributeDesc1[0];
        }
        if (building.AttributeDesc2 != null && building.AttributeDesc2.Length > 0)
        {
            content += "\n" + building.AttributeDesc2[0];
        }
        if (building.AttributeDesc3 != null && building.AttributeDesc3.Length > 0)
        {
            content += "\n" + building.AttributeDesc3[0];
        }
        buildingLvTipsLabel.text = content;
    }

    void SetBuildingLv()
    {
        // e.g. level 3 with a maximum of 10 shows "Lv.3/10".
        buildingLvLabel.text = "Lv." + building.Level + "/" + building.MaxLevel;
    }

    void SetBuildingIcon()
    {
        if (building == null)
        {
            LogListener.LogError("出错！城建信息为空！");
            return;
        }

        // Each listed building type maps to a fixed sprite name; any other type keeps the current
        // sprite.
        switch (building.BType)
        {
            case Building.Type.Chapter:
                buildingIconSprite.spriteName = "yuan-yongshita";
                break;
            case Building.Type.DarkVigorValue:
                buildingIconSprite.spriteName = "yuan-damaoxian";
                break;
            case Building.Type.FeverGoldValue:
                buildingIconSprite.spriteName = "yuan-fengkuangjinbi";
                break;
            case Building.Type.Kitchen:
                buildingIconSprite.spriteName = "yuan-meiweichufang";
                break;
            case Building.Type.MaxTeamLifeValue:
                buildingIconSprite.spriteName = "yuan-shengmingquan";
                break;
            case Building.Type.Riches:
                buildingIconSprite.spriteName = "yuan-shijiezhishu";
                break;
        }
    }
}
