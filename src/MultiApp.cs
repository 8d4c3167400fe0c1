/*
 * Shared base for multiplayer scenes. It keeps the players keyed by integer index. After a level
 * loads, it builds the A* grid graph that the controllers' seekers search. InitPathSystem sets up
 * a 60 by 60 grid of 2-unit cells with four-way moves only. Cells are blocked by a sphere
 * collision test against one layer, and cells with no ground on another layer count as unwalkable.
 * The grid is scanned once.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiApp : BaseApp
{
    protected string UUID;

    protected Dictionary<int, MultiController> mPlayerList;

    protected GameCamera mFollowCamera;
    protected RaycastHit mRaycastHit;

	public GameObject mResNode;

    protected MultiController mHeroController;

    protected AstarPath mAStarPath;
    protected Pathfinding.GridGraph mGridGraph;

    protected override void Awake()
    {
        mPlayerList = new Dictionary<int, MultiController>();
    }

	protected override void Start()
	{
	}

    public override void OnLevelLoaded(GameObject root, ElvaZoEngine.Net.IPacket iPacket)
    {
        base.OnLevelLoaded(root, iPacket);

        InitPathSystem();
    }

    protected void InitPathSystem()
    {
        GameObject pathFInding = new GameObject("AStarPathFinding");
        pathFInding.transform.parent = transform;
        mAStarPath = pathFInding.AddComponent<AstarPath>();
        mAStarPath.astarData.AddGraph(typeof(Pathfinding.GridGraph));
        mGridGraph = mAStarPath.astarData.gridGraph;
        mGridGraph.nodeSize = 2f;
        mGridGraph.width = 60;
        mGridGraph.depth = 60;
        // With width 60 and node size 2 around x = 15, node centres run from 15 + 1 - 60 = -44 in
        // steps of 2. They therefore fall on even coordinates, as the controller's path check
        // requires.
        mGridGraph.center = Vector3.right * 15f + Vector3.forward * 15f + Vector3.down * 0.1f;
        mGridGraph.maxClimbAxis = 1; ;
        mGridGraph.maxClimb = 0f;
        mGridGraph.cutCorners = false;
        mGridGraph.neighbours = Pathfinding.NumNeighbours.Four;
        mGridGraph.collision.diameter = 0.9f;
        mGridGraph.collision.height = 1f;
        mGridGraph.collision.type = Pathfinding.ColliderType.Sphere;
        mGridGraph.collision.mask = 1 << 9;
        mGridGraph.collision.fromHeight = 10f;
        mGridGraph.collision.heightCheck = true;
        mGridGraph.collision.heightMask = (1 << 10);
        mGridGraph.collision.unwalkableWhenNoGround = true;  //开启之后会出现地图格使用之外的格子被认为不存在物体，但是没有被标识
        mGridGraph.UpdateSizeFromWidthDepth();
        mAStarPath.Scan();
    }

	/// <summary>
	/// Rescans the whole grid, then gives nodes whose stored y exceeds 500 a penalty of 8000. Paths
	/// then avoid those nodes whenever a cheaper route exists.
	/// </summary>
	public virtual void RefreshMap()
	{
		mAStarPath.Scan();
		for (int i = 0; i < mGridGraph.nodes.Length; i++)
		{
			Pathfinding.GraphNode node = mGridGraph.nodes[i];
			if (node.position.y > 500)
			{
				node.Penalty = (uint)8000;			
			}
		}
	}

    protected override void Update()
    {
    }

    /// <summary>
    /// The base cleanup runs first, then the resource node is destroyed and the player map is
    /// cleared.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (mResNode != null)
        {
            Destroy(mResNode);
            this.mResNode = null;
        }
        if (mPlayerList != null)
        {
            mPlayerList.Clear();
            mPlayerList = null;
        }
    }
}
