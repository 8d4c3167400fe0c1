using UnityEngine;
using ElvaZoEngine.Net;

/// <summary>
/// Base of every scene app (GameApp, WorldApp, BattleApp, MultiApp, NewGuideApp, ...). SceneBridge
/// adds one to the root of each loaded level, calls OnLevelLoaded with the level's packet and waits
/// until AppLoaded turns true before it hides the progress bar.
/// </summary>
public class BaseApp : MonoBehaviour
{
    /// <summary>
    /// Stages of a battle scene, kept in BattleApp.mStage. Some code names them otherwise: Start,
    /// where PVEApp's Inited takes the fight button (NewGuideBattleApp sets it once its teams
    /// stand), and Fighting, where PVEApp's Self_Turning runs the rounds (its script reads it for
    /// the round count); BeingBattle, BattleApp's name for that stage before the fight, where a
    /// tap picks a fighter.
    /// </summary>
    public enum BattleStage
    {
        Inited,
        Ready,
        Fight,
        Self_Turning,
        BattleOver,
        Over,
        End,
        SnapEnd,
        Result,
        Closed,
        Start = Inited,
        BeingBattle = Inited,
        Fighting = Self_Turning
    }

    /// <summary>
    /// Set by each app once its scene is set up.
    /// </summary>
    protected bool mAppLoaded;

    /// <summary>
    /// The level root that SceneBridge created for this app.
    /// </summary>
    protected GameObject mGameRoot;

    /// <summary>
    /// The app's main screen, hidden while a battle scene is shown.
    /// </summary>
    protected GameObject mUIRoot;

    public bool AppLoaded
    {
        get
        {
            return mAppLoaded;
        }
    }

    public GameObject GameRoot
    {
        get
        {
            return mGameRoot;
        }
    }

    protected virtual void Awake()
    {
        mAppLoaded = false;
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void FixedUpdate()
    {
    }

    /// <summary>
    /// Called by SceneBridge once the level has loaded; root is the level root that carries this
    /// app, packet the request that opened the level (may be null).
    /// </summary>
    public virtual void OnLevelLoaded(GameObject root, IPacket packet)
    {
        mGameRoot = root;
    }

    protected virtual void OnDestroy()
    {
        mAppLoaded = false;
        mGameRoot = null;
        mUIRoot = null;
    }
}
