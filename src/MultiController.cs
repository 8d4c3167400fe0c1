/*
 * Base component for a player avatar. Init links it to its activity app, caches its GameObject,
 * transform and child TSprite, and stores the move speed. Subclasses fill in the seeker, the path
 * list and the waypoint index that this class exposes. Setting PlayerIdx also records whether this
 * avatar is the local player.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

public class MultiController : MonoBehaviour
{
    public TSprite PlayerSprite
    {
        get
        {
            return mPlayerSprite;
        }
    }
    public Seeker Seeker
    {
        get
        {
            return mSeeker;
        }
    }

    protected int mPlayerIdx;
    protected MultiActivityApp mMultiGameApp;
    protected GameObject mGamePlayer;
    protected Transform mPlayerTransform;
    protected TSprite mPlayerSprite;

    protected Seeker mSeeker;
    protected List<Vector3> mPathNode;

    protected float mMoveSpeed;

    /// <summary>
    /// Index into mPathNode of the waypoint currently being approached.
    /// </summary>
    protected int mCurrentWaypoint;

    protected float mAnimationPlaySpeed;

    protected string mPlayerName;

    public string PlayerName
    {
        get { return mPlayerName; }
        set { mPlayerName = value; }
    }

    protected int mHeroIdx;
    public int HeroIdx
    {
        get { return mHeroIdx; }
        set { mHeroIdx = value; }
    }
    protected string mSkinName;
    public string SkinName
    {
        get { return mSkinName; }
        set { mSkinName = value; }
    }

    public virtual bool IsMove
    {
        get { return true; }
    }

	protected bool mIsCurrentPlayer;
	public int PlayerIdx
	{
		get { return mPlayerIdx; }
		set
		{
			mPlayerIdx = value;
			// Compared against the index stored in PlayerPrefsBridge, so the flag updates whenever
			// PlayerIdx is set.
			mIsCurrentPlayer = (PlayerPrefsBridge.Instance.PlayerIdx == mPlayerIdx);
		}
	}

    public Vector3 StartPathPosition//第一点路径，刷人用
    {
        get
        {
            if (mPathNode != null && mPathNode.Count > 0)
            {
                return mPathNode[0];
            }
            // With no path, returns a point far outside the grid, which spans roughly -45 to 75 on
            // each axis.
            return new Vector3(-2000, 0, -2000);
        }
    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {
    }

    public virtual void Init(MultiActivityApp multiActivityApp, float moveSpeed)
    {
        mMultiGameApp = multiActivityApp;
        mGamePlayer = gameObject;
        mPlayerTransform = transform;
        mPlayerSprite = mGamePlayer.GetComponentInChildren<TSprite>();
        mMoveSpeed = moveSpeed;
        mAnimationPlaySpeed = 2f;
    }
}
