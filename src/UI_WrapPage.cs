/*
 * Recycles a few child pages to show a longer list along one axis. Awake lays the children out
 * Width apart and names each one with its index. Start measures how far the farthest page is from
 * Parent and uses that distance as the wrap threshold. Each FixedUpdate runs OnMove, which moves
 * one page past the threshold to the far end and renames it with its new data index. SetOriIdx
 * renumbers the pages around the one aligned with Parent so that it shows oriIdx. Page names hold
 * data indexes, and mOnMoveDelegate receives each page's slot and index so it can refresh the
 * content.
 */
using UnityEngine;


//页面滑动，滑动一页后，把上一页放到最右侧
public class UI_WrapPage : MonoBehaviour {

    /// <summary>
    /// go is the page, wrapIndex its slot in Pages, and realIndex the data index it now shows.
    /// </summary>
    public delegate void OnMoveDelegate(GameObject go, int wrapIndex, int realIndex);

    public bool IsHorizontal = true;//horizontal   vertical
    public Transform Parent;
    public int MaxCount;
    public float Width;
	private GameObject[] Pages;
	float mWorldWith = 0f;
	public OnMoveDelegate mOnMoveDelegate;
	// Use this for initialization
	void Awake () {
		Pages = new GameObject[transform.childCount];
        Vector3 temp = IsHorizontal ? Vector3.right : Vector3.down;
		for(int i=0;i<Pages.Length;i++)
		{
			Pages[i] = transform.GetChild(i).gameObject;
			// Horizontal pages step right along x and vertical pages step down along y, so with
			// Width 100 they sit at 0, 100 and 200. Child order at Awake fixes each page's slot.
			Pages[i].transform.localPosition = temp * i * Width;
            Pages[i].name = i + "";
		}
	}

	void Start () {
		Transform tr = Pages[Pages.Length-1].transform;
		for(int i=0;i<Pages.Length;i++)
		{
            if (IsHorizontal)
            {
                // Keeps whichever page is farthest from Parent on the axis, starting from the last
                // page.
                if (Mathf.Abs(tr.position.x - Parent.transform.position.x) < Mathf.Abs(Pages[i].transform.position.x - Parent.transform.position.x))
                    tr = Pages[i].transform;
            }
            else
            {
                if (Mathf.Abs(tr.position.y - Parent.transform.position.y) < Mathf.Abs(Pages[i].transform.position.y - Parent.transform.position.y))
                    tr = Pages[i].transform;
            }
		}
        if (IsHorizontal)
        {
            // The wrap threshold is the distance from Parent to the page farthest from Parent
            // on the axis. For example, three pages 100 apart with Parent at 0 gives 200.
            mWorldWith = Mathf.Abs(Parent.transform.position.x - tr.position.x);
        }
        else
        {
            mWorldWith = Mathf.Abs(Parent.transform.position.y - tr.position.y);
        }
	}
    void FixedUpdate()
    {
        OnMove();
    }
    public void SetOriIdx(int oriIdx)
    {

        int subValue = 0;
        int count;
        int realIndex;
        int idx;//索引
        Vector3 vec = Vector3.zero;
        int dis;
        
        //如果滑动产生的影响覆盖了隐藏的框，复原跟现在的相对位置关系一致的值
        count = Mathf.Min(Pages.Length, MaxCount);
        for (int i = 0; i < count; i++)
        {
            //移动一页的结果，找到差值为0的那个
            if (IsHorizontal)
            {
                // A page counts as aligned when its rounded distance to Parent is 0. If no page is
                // aligned, nothing changes.
                subValue = Mathf.RoundToInt((Parent.transform.position.x - Pages[i].transform.position.x));
            }
            else
            {
                subValue = Mathf.RoundToInt((Parent.transform.position.y - Pages[i].transform.position.y));
            }

            if (subValue == 0)
            {
                realIndex = int.Parse(Pages[i].name);// 表示移动的值  

                for (int j = 0; j < count; j ++ )// wrapindex 表示循环移动的值
                {
                    dis = int.Parse(Pages[j].name); 
                    if (Pages[i] == Pages[j])
                    {
                        Pages[j].name = oriIdx + "";
                        mOnMoveDelegate(Pages[j], j, oriIdx);
                    }
                    else 
                    {
                        // Other pages keep their offset from the aligned one: with realIndex 5 and
                        // oriIdx 0, page "6" becomes 1 and page "4" becomes -1.
                        idx = oriIdx + dis - realIndex;
                        Pages[j].name = idx + "";
                        if (idx >= MaxCount || idx < 0)//该索引不在波动的范围内将其放置到波动范围内
                        {
                            vec = Vector3.zero;
                            if (IsHorizontal) 
                            {
                                vec.x = Width;
                            }
                            else
                            {
                                vec.y = -Width;
                            }
                            if (idx < 0)
                            {
                                // An out-of-range index wraps by count. For example, -1 with count
                                // 3 becomes 2, and that page is placed (2 - oriIdx) widths from
                                // the aligned page along the axis.
                                subValue = idx + count;
                            }
                            else
                            {
                                subValue = idx - count;
                            }
                            Pages[j].transform.localPosition = Pages[i].transform.localPosition + vec * (subValue - oriIdx);
                            Pages[j].name = subValue + "";
                        }
                        mOnMoveDelegate(Pages[j], j, int.Parse(Pages[j].name));
                    }
                }
                break;
            }
        }

    }

	public void OnMove()
	{
		int idx = 0;
        Vector3 tempPosistion;
        float subValue;
        int index = 0;//索引
        
		for(int i=0,length=Pages.Length;i<length;i++)
		{
            tempPosistion = Pages[i].transform.position;
            if (IsHorizontal)
            {
                subValue = tempPosistion.x - Parent.transform.position.x;
            }
            else
            {
                subValue = tempPosistion.y - Parent.transform.position.y;
            }

            // A page at or past the threshold wraps. The break below moves at most one page per
            // call, the first in slot order.
            if (Mathf.Abs(subValue) >= mWorldWith)
			{
                index = int.Parse(Pages[i].name);
				
                //当页面反向翻转时反向改变
                if (IsHorizontal)
                {
                    // For a horizontal list with 3 pages, a page named 5 that drifted right
                    // becomes 2, and one that drifted left becomes 8.
                    index = subValue > 0 ? index - length : index + length;
                }
                else
                {
                    index = subValue < 0 ? index - length : index + length;
                }

                // This return ends the whole scan, so no page moves in this call.
                if (index >= MaxCount || index < 0) return; //过滤逃离left bounds

				if(subValue > 0) 
				{
					tempPosistion = Vector3.zero;
                    if (IsHorizontal)
                    {
                        // The next slot, wrapping from the last slot to slot 0; the page goes one
                        // Width to the left of it.
                        idx = (i - (length - 1) < 0 ? i + 1 : i - (length - 1));
                        tempPosistion.x = -Width;
                    }
                    else
                    {
                        // The previous slot, wrapping from slot 0 to the last; the page goes one
                        // Width below it.
                        idx = (i + (length - 1) > (length - 1) ? i - 1 : i + (length - 1));
                        tempPosistion.y = -Width;
                    }
				}
				else
				{
					tempPosistion = Vector3.zero;
                    if (IsHorizontal)
                    {
                        // The previous slot, wrapping from slot 0 to the last; the page goes one
                        // Width to the right of it.
                        idx = i + (length - 1) > (length - 1) ? i - 1 : i + (length - 1);
                        tempPosistion.x = Width;
                    }
                    else
                    {
                        // The next slot, wrapping from the last slot to 0; the page goes one Width
                        // above it. These neighbour rules rely on slot order matching the cyclic
                        // layout order.
                        idx = i - (length - 1) < 0 ? i + 1 : i - (length - 1);
                        tempPosistion.y = Width;
                    }
				}
                
                Pages[i].name = index + "";

                Pages[i].transform.localPosition = Pages[idx].transform.localPosition + tempPosistion;


				if(mOnMoveDelegate != null)
				{
                    // Passes the slot and the new data index so the page's content can be
                    // refreshed.
                    mOnMoveDelegate(Pages[i], i, index);
				}
				break;
			}
		}
	}
}
