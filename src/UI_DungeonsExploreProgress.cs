/*
 * Draws a dungeon's room progress as a row of points under a UIGrid. InitProgress grows or trims
 * the row to the room count by cloning CenterProgressPoint, attaches the left and right background
 * pieces to the first and last points, and then calls UpdateProgress. UpdateProgress gives
 * completed rooms the active sprite. With withActiveAnim it instead plays a flare on the next
 * inactive point and lights only that one.
 */
using UnityEngine;
using System.Collections;

public class UI_DungeonsExploreProgress : MonoBehaviour {

	public UISprite FirstProgressPoint;
	public UISprite FinalProgressPoint;
	public UISprite CenterProgressPoint;

    private string mActiveState = "fangjiantansuojindu2";
    private string mInactiveState = "fangjiantansuojindu1";

	public UIGrid Sorter;

	public Transform LeftBg;
	public Transform RightBg;
	private float bgOffset = 30f;

	public void InitProgress(int totalRoom, int completedRoom)
	{
		//总房间数扩容
		for (int i = 0; i < totalRoom; ++i)
		{
			// Existing points are reused and renamed to their index; missing ones are clones of
			// CenterProgressPoint added to the grid.
			if (i < Sorter.transform.childCount) {
				Sorter.transform.GetChild(i).gameObject.SetActive (true);
				Sorter.transform.GetChild(i).gameObject.name = i + "";
			} else {
				UISprite l_obj = Instantiate(CenterProgressPoint) as UISprite;
				Sorter.AddChild(l_obj.transform);
				l_obj.transform.localScale = Vector3.one;
				l_obj.transform.localPosition = Vector3.zero;
				l_obj.gameObject.name = i + "";
			}
		}

		//将可剩余房间信息隐藏
		if (totalRoom < Sorter.transform.childCount) 
		{
			// Points beyond totalRoom stay in the hierarchy but are hidden, so a later call can
			// reuse them.
			for (int i = totalRoom; i < Sorter.transform.childCount; ++i)
			{
				Sorter.transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		//房间数量为1则没有产生画卷移动感
		if( totalRoom != 1 )
		{
			// The background pieces become children of the end points and sit 30 units outside
			// them, so they move with those points when the grid repositions.
			LeftBg.transform.parent = Sorter.transform.GetChild(0);
			LeftBg.transform.localPosition = Vector3.left * bgOffset;
			RightBg.transform.parent = Sorter.transform.GetChild(totalRoom - 1);
			RightBg.transform.localPosition = Vector3.right * bgOffset;
		}
		else
		{
			LeftBg.gameObject.SetActive(false);
			RightBg.gameObject.SetActive(false);
		}

		// With no room completed, both background pieces are tinted black; UpdateProgress turns
		// them white once completedRoom is above 0.
		if (completedRoom == 0) 
		{
			UISprite l_sprite = LeftBg.gameObject.GetComponent<UISprite>();
			if (l_sprite != null) 
			{
				l_sprite.color = Color.black;
			}
			l_sprite = RightBg.gameObject.GetComponent<UISprite>();
			if (l_sprite != null) 
			{
                l_sprite.color = Color.black;
			}
		}

		// Points keep their hierarchy order, which matches the room indices.
		Sorter.sorting = UIGrid.Sorting.None;
		Sorter.enabled = true;
		Sorter.Reposition();
		
        UpdateProgress(totalRoom, completedRoom);
    }
	
	public void UpdateProgress(int totalRoom, int completedRoom, bool withActiveAnim = false)
	{               
        if(completedRoom > 0)
        {
            UISprite l_sprite = LeftBg.gameObject.GetComponent<UISprite>();
            if (l_sprite != null)
            {
                l_sprite.color = Color.white;
            }
            l_sprite = RightBg.gameObject.GetComponent<UISprite>();
            if (l_sprite != null)
            {
                l_sprite.color = Color.white;
            }
        }

        if (!withActiveAnim) {
            // Points with an index below completedRoom are active, and hidden extra points are
            // updated too. Example: 5 rooms with 2 completed light points 0 and 1 and leave points
            // 2 to 4 inactive.
            for (int i = 0; i < Sorter.transform.childCount; ++i)
            {
                UISprite l_sprite = Sorter.transform.GetChild(i).GetComponent<UISprite>();

                bool active = i <= completedRoom - 1;

                if (l_sprite != null)
                {
                    l_sprite.spriteName = active? mActiveState : mInactiveState;
                    // MakePixelPerfect resizes each point to the native size of its new sprite.
                    l_sprite.MakePixelPerfect();
                }
            }
        } else {
            StartCoroutine(AcitvePointAnim());
        }
	}

    IEnumerator AcitvePointAnim() {
            
        UISprite activePoint = null;
        // The search stops at the first point still showing the inactive sprite; if no point is
        // inactive, the last point is used.
        for (int i = 0; i < Sorter.transform.childCount; ++i)
        {
            activePoint = Sorter.transform.GetChild(i).GetComponent<UISprite>();

            if (activePoint.spriteName == mInactiveState) {
                break;
            }
        }

        var activeEffect = GUIBridge.Instance.CreatEffect("Fx_ui_roomsearch_flare");

        // The effect stays hidden while it is moved onto the point, then it is shown. The 0.35 s
        // wait runs only when the effect was created; otherwise the point lights at once.
        if (activeEffect!=null){
            activeEffect.SetActive(false);             
            activeEffect.transform.parent = activePoint.transform;
            activeEffect.transform.localScale = Vector3.one;
            activeEffect.transform.localPosition = Vector3.zero;
            activeEffect.SetActive(true);

        yield return new WaitForSeconds(0.35f);

            // The effect is removed one second after the wait, while the point switches to the
            // active sprite straight away.
            Destroy(activeEffect, 1f);
            activeEffect = null;
        }

        activePoint.spriteName = mActiveState;
        activePoint.MakePixelPerfect();

    }
}
