/*
 * Sets up one activity entry in a list. InitGameInfo loads the icon asynchronously, fills the
 * title and description, names the icon object after the activity index and binds the caller's
 * click delegate to it. A null activity instead deactivates the icon button. GetGameIcon maps two
 * activity types to icon names and returns null for any other type.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_BranchActivity_GameItem : MonoBehaviour {

    /// <summary>
    /// 游戏图标
    /// </summary>
    public UITexture GameIcon;
    /// <summary>
    /// 游戏名字
    /// </summary>
    public UILabel Title;
    /// <summary>
    /// 游戏描述
    /// </summary>
    public UILabel Dsc;
    public UILabel ParterCount;

    public UISprite GameMaskIcon;

    public void InitGameInfo(DungeonsActivity activity,UIEventListener.VoidDelegate selectDelegate)
    {
        //初始化一个副本
        if (activity != null)
        {
            //初始化副本图标

            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_BranchActivity, activity.Icon,
            tex =>
            {
                GameIcon.mainTexture = tex;
                
            });
            Title.text = activity.Name;
            Dsc.text = activity.Description;

            // The clicked object is passed to the delegate, so its name carries the activity
            // index.
            GameIcon.name = activity.Idx + "";

            //绑定活动回调替换
            UIEventListener.Get(GameIcon.gameObject).onClick = selectDelegate;

            // The cast throws InvalidCastException if the activity is not a MultiActivity.
            ParterCount.text = "x" + ((MultiActivity)activity).Maxmember;
            

        }
        else
        {
            GUIBridge.DeactiveBtn(GameIcon.gameObject, false, Color.white);
        }
    }

    /// <summary>
    /// 获取副本Icon路径
    /// </summary>
    /// <param name="gameType"></param>
    /// <returns></returns>
    private string GetGameIcon(MultiActivity.Type gameType)
    {
        string iconName = null;
        switch(gameType)
        {
            case MultiActivity.Type.Goblin:
                iconName = "gebulinlieren1";
                break;
            case MultiActivity.Type.Seal:
                iconName = "jiancidiyu1";
                break;
        }
        return iconName;
    }
}
