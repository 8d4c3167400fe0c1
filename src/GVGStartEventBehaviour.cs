/*
 * Marks a guild start point in the GVG dungeon with a guild tip 3 units above it. UpdateUI stores
 * the guild name, looks up the banner icon and opens the tip, then arms a timer. Doing checks that
 * timer: once server time reaches the player's GVG cooldown, it hides the tip and disarms the
 * timer. Beging always returns false.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class GVGStartEventBehaviour : EventBehaviour
{

    private GVGApp mGVGApp;
    private bool mIsTimeStart = false;
    protected UI_GVGEvent_Logic mGVGEventUI;
    public string GuildName = string.Empty;
    public string GuildIcon = string.Empty;


    public bool IsBlue
    {
        get { return mGVGApp.IsBlue(GuildName); }
    }

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);



        mGVGApp = (GVGApp)baseApp;

        GameObject gameObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildGVGEvent, this.transform);
        if (gameObj != null)
        {
            gameObj.transform.position = this.transform.position + Vector3.up * 3f;
            gameObj.transform.localScale = Vector3.one;
            mGVGEventUI = gameObj.AddComponent<UI_GVGEvent_Logic>();
        }
    }

    public void UpdateUI(string guildName, int bannerIdx, bool isBlue, bool isSleep, long sleepTime)
    {
        GuildName = guildName;
        GuildFlag gf = GuildFlag.GuildFlagFetcher.GetGuildFlagCopy(bannerIdx);
        if (gf != null)
        {
            // If no flag copy is found for bannerIdx, GuildIcon keeps its previous value.
            GuildIcon = gf.ResName;
        }

        if (mGVGEventUI != null)
        {
            mGVGEventUI.OpenGuildTips(guildName, GuildIcon, isBlue, isSleep, sleepTime);
        }

        mIsTimeStart = true;
    }

    public override bool Beging()
    {
        return false;
    }

    public override void CheckRange(Vector3 playerPos)
    {

    }

    public override void Destroy()
    {

        if (mGVGEventUI != null)
        {
            // The tip's whole game object is destroyed, not just the component.
            GameObject.DestroyImmediate(mGVGEventUI.gameObject);
            mGVGEventUI = null;
        }
    }

    public override void Doing()
    {
        if (mGVGEventUI != null)
        {
            // The tip is hidden only once after each UpdateUI, the first time the cooldown is at
            // or before server time.
            if (mIsTimeStart && PlayerPrefsBridge.Instance.PlayerGVGCD <= GameClient.ServerTime)
            {
                mGVGEventUI.HideUI();
                mIsTimeStart = false;
            }
        }
    }

    public override void End()
    {

    }

    public override void Visible()
    {

    }
}
