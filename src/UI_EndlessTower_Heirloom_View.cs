/*
 * Fills one heirloom row from a goods index. It fetches a goods copy, casts it to an heirloom, and
 * writes the heirloom's name, skill text and description, while the icon arrives later through an
 * asynchronous asset load.
 */
using UnityEngine;

using WelbeDex;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.Goods;

public class UI_EndlessTower_Heirloom_View : MonoBehaviour
{
    
    public UITexture heirloomIcon;                        //秘宝Icon
    public UILabel heirloomName;                            //秘宝名
    public UILabel heirloomType;                       //秘宝类型
    public UILabel heirloomState;                             //状态

    public void SetValue(int heirloomIdx)
    {
        Heirloom SeasonGoods =  GoodsFetcher.GetGoodsCopy(heirloomIdx) as Heirloom;
        // A missing goods entry, or one that is not an heirloom, logs the index and returns,
        // leaving all four widgets as they were.
        if(null == SeasonGoods)
        {
            LogListener.LogError("获取秘宝失败,ID:"+heirloomIdx);
            return;
        }
        // The callback may run after the labels below are set, and the icon stays disabled until
        // its texture arrives.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon,SeasonGoods.Icon,delegate(Texture tex)
            {
                heirloomIcon.mainTexture = tex;
                heirloomIcon.enabled = true;
            });
        heirloomName.text = SeasonGoods.Name;
        // The type label shows the heirloom skill's text, as the map's heirloom element does.
        Skill skill = Skill.SkillFetcher.GetSkillCopy(SeasonGoods.SkillIdx);
        heirloomType.text = skill != null ? skill.Talk : string.Empty;
        heirloomState.text = SeasonGoods.Description;
    }
}
