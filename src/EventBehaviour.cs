using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// Base of the event scripts that sit on a dungeon ground (chest, monster, trap, toggle, GVG
/// points, ...). The app creates one per event ground, calls Init and Visible, caches it under its
/// ground index and calls Beging when the player steps onto it; Doing runs every frame, End closes
/// the event and Destroy tears it down.
/// </summary>
public abstract class EventBehaviour : MonoBehaviour
{
    /// <summary>
    /// Index of the event's ground.
    /// </summary>
    protected int mId;

    /// <summary>
    /// Index of the ground group (layer) the event lies in.
    /// </summary>
    protected int mGid;

    protected BaseEvent mEvent;

    protected BaseApp mBaseApp;

    public int Id
    {
        get
        {
            return mId;
        }
        protected set
        {
            mId = value;
        }
    }

    public int Gid
    {
        get
        {
            return mGid;
        }
    }

    public BaseEvent Event
    {
        get
        {
            return mEvent;
        }
    }

    /// <summary>
    /// Id of the event's record, 0 for a behaviour without an event.
    /// </summary>
    public int EventIdx
    {
        get
        {
            return mEvent != null ? mEvent.Idx : 0;
        }
    }

    /// <summary>
    /// Tints the event's ground marks (its shadow); white shows no tint.
    /// </summary>
    public Color Color
    {
        set
        {
            if (mEvent == null || mEvent.Ground == null)
            {
                return;
            }
            Renderer[] renderers = mEvent.Ground.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.color = value;
            }
        }
    }

    /// <summary>
    /// Factor by which a battle started from this event weakens enemies that are much stronger
    /// than the player's heroes; events without their own factor use the game's fixed one.
    /// </summary>
    public virtual float _GetSuppressionCoeff
    {
        get
        {
            return GameSetting.Instance.SuppressionFix;
        }
    }

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Runs the event's per-frame work once Init has set it up.
    /// </summary>
    protected virtual void Update()
    {
        if (mBaseApp == null)
        {
            return;
        }
        Doing();
    }

    public virtual void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        mId = id;
        mGid = gid;
        mEvent = e;
        mBaseApp = baseApp;
    }

    /// <summary>
    /// Shows the event on its ground.
    /// </summary>
    public abstract void Visible();

    /// <summary>
    /// The player reached the event; true when the player may walk onto its ground.
    /// </summary>
    public abstract bool Beging();

    /// <summary>
    /// Per-frame work of a running event.
    /// </summary>
    public abstract void Doing();

    public abstract void CheckRange(Vector3 playerPos);

    public abstract void End();

    public abstract void Destroy();

    /// <summary>
    /// Called when the battle that this event started is over; the event ends.
    /// </summary>
    public virtual void _OnReturnToDungeons(bool isWin)
    {
        End();
    }
}
