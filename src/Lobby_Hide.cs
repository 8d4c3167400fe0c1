/*
 * Groups scene objects into numbered points and turns them on or off as the lobby view moves.
 * Objects whose names contain either of the two JJC markers are always skipped. SetPoint switches
 * one whole point and records the last point below 7 that was hidden. CrossPoint shows the objects
 * of two points while hiding the ones they share. ScanPoint walks one point at a time from a leave
 * point to a target point.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_Hide : MonoBehaviour
{
    public LobbyPoint[] Points;

    /// <summary>
    /// Starts at 2 and changes only through SetPoint hiding a point below 7.
    /// </summary>
    private int mLastPoint = 2;

    public int LastPoint
    {
        get { return mLastPoint; }
    }

    [System.Serializable]
    public class LobbyPoint
    {
        public GameObject[] Objs;
    }

    public void SetPoint(int point, bool bo)
    {
        if (Points!=null&&Points.Length > point)
        {
            GameObject[] objsArry = Points[point].Objs;
            for (int i = 0; i < objsArry.Length; i++)
            {
				if( objsArry[i] != null )
				{
                    if (objsArry[i].name.Contains("Fx_jjc_portal_") || objsArry[i].name.Contains("Lobby_JJC_tengman"))
                    {
                        continue;
                    }
					objsArry[i].SetActive(bo);
				}
            }
            // Only hides of points 0 to 6 are recorded, so SetPoint(24, false) leaves LastPoint as
            // it was.
            if (!bo && point<7)
            {
                mLastPoint = point;
            }
        }
        else
        {
            LogListener.LogWarning("point = " + point + " Lobby_Hide中没有这个点，长度越界");
        }
    }

    public void CrossPoint(int point1, int point2)
    {
        // Returning early matters here: with the same point on both sides, every object would
        // count as shared and be hidden.
        if(point1 == point2)
        {
            return;
        }
        if (Points != null && Points.Length > point1 && Points.Length > point2)
        {
            // Objects are matched by reference. For example, if point1 has {A, B} and point2 has
            // {B, C}, then B is hidden while A and C are shown.
            List<GameObject> crossList = new List<GameObject>();
            GameObject[] objsArry1 = Points[point1].Objs;
            GameObject[] objsArry2 = Points[point2].Objs;
            for(int i = 0; i<objsArry1.Length; i++)
            {
                if (objsArry1[i] != null)
                {
                    for(int j= 0; j<objsArry2.Length; j++)
                    {
                        if (objsArry1[i] == objsArry2[j])
                        {
                            crossList.Add(objsArry1[i]);
                            break;
                        }           
                    }       
                }
            }
            SetPoint(objsArry1, crossList);
            SetPoint(objsArry2, crossList);
        }
        else
        {
            LogListener.LogWarning("point1 = " + point1 +" point2 = "+point2 + " Lobby_Hide中没有这个点，长度越界");
        }
    }

    /// <summary>
    /// 设置随机点的显示和隐藏与crosslist不一样的
    /// </summary>
    private void SetPoint(GameObject[] ObjsArry, List<GameObject> crossList)
    {
        if (ObjsArry != null)
        {            
            for (int i = 0; i < ObjsArry.Length; i++)
            {
                if (ObjsArry[i] != null)
                {
                    if (ObjsArry[i].name.Contains("Fx_jjc_portal_") || ObjsArry[i].name.Contains("Lobby_JJC_tengman"))
                    {
                        continue;
                    }
                    if (crossList.Contains(ObjsArry[i]))
                    {
                        ObjsArry[i].SetActive(false);
                    }
                    else
                    {
                        ObjsArry[i].SetActive(true);
                    }                    
                }
            }
        }else
        {
            LogListener.LogWarning("ObjsArry为空");
        }
    }


    /// <summary>
    /// 扫描显示物体
    /// </summary>
    public void ScanPoint(int leavePoint, int targetPoint)
    {
        // Only points 0 to 6 take part in scanning.
        if(leavePoint >= 7 || targetPoint >=7)
        {
            return;
        }
        if (targetPoint != leavePoint)
        {
            int start = leavePoint;
            if (targetPoint > leavePoint)
            {
                // Going up from 1 to 3 runs SetPoint(1, false), CrossPoint(1, 2), SetPoint(2,
                // false), CrossPoint(2, 3). CrossPoint then sets every non-marker object of both
                // points, so the lasting effect of each SetPoint call is LastPoint, which ends at
                // 2 here, or at target + 1 when scanning down.
                for (; start < targetPoint; ++start)
                {
                    SetPoint(start, false);
                    CrossPoint(start, start + 1);
                }
            }
            else
            {
                for (; start > targetPoint; --start)
                {
                    SetPoint(start, false);
                    CrossPoint(start - 1, start);
                }
            }
        }

    }


}
