/*
 * Shows an heirloom's fragment progress. The name stays behind a localized placeholder until every
 * fragment is owned. The icon texture loads asynchronously and fills radially by owned over total,
 * and a question mark shows at zero fragments. Divider rays under CutoffLine, one per two
 * fragments, are rotated in steps of 360/total degrees.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ChapterExplore_Heirloom : MonoBehaviour {
	
	//-button node id:926400009
	public UITexture Icon;	
	//-button node id:926400010
	public UILabel Name;	
	//-button node id:926400011
	public GameObject Question;	
	//-button node id:926400012
	public GameObject CutoffLine;
	public UITexture BottomTex;	

	public void SetHeirloomState(string name,string icon,int fragmentCount,int totalFragmentCount)
	{
		Name.text = fragmentCount < totalFragmentCount ? LTLocalization.Get(928200002) : name;

		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, icon, (tex) => {
			if (tex != null)
			{
				Icon.mainTexture = tex;
			}
		});
        Icon.gameObject.SetActive(fragmentCount > 0);

        CutoffLine.SetActive(fragmentCount > 0 && fragmentCount < totalFragmentCount);

        BottomTex.gameObject.SetActive(CutoffLine.activeSelf);
        
        Question.SetActive(fragmentCount == 0);
        
        // For example, 3 of 8 fragments gives a fill of 0.375, which is mirrored onto BottomTex.
        Icon.fillAmount = (float)fragmentCount / (float)totalFragmentCount;

        BottomTex.fillAmount = Icon.fillAmount;

        Icon.gameObject.SetActive(true);

        // Eight fragments give four rays at 0, 45, 90 and 135 degrees.
        int rayCount = totalFragmentCount / 2;

        List<GameObject> rays = new List<GameObject>();

        // CutoffLine's first child is the template; the loop adds rayCount - 1 clones of it under
        // the same parent.
        rays.Add(CutoffLine.transform.GetChild(0).gameObject);

        for (int i = 0; i < rayCount - 1; ++i )
        {
            GameObject ray = GameObject.Instantiate(rays[0]) as GameObject;
            ray.transform.parent = CutoffLine.transform;
            ray.transform.localPosition = rays[0].transform.localPosition;
            ray.transform.localScale = Vector3.one;
            rays.Add(ray);
        }

        float rayAngle = 360f / (float)totalFragmentCount;
        for (int i = 0; i < rays.Count; ++i)
        {
            rays[i].transform.localEulerAngles = Vector3.forward * i * rayAngle;
        }

	}

    /// <summary>
    /// Re-rotates the first rayCount children of CutoffLine. It expects SetHeirloomState to have
    /// already created that many rays.
    /// </summary>
    public void UpdateState(int fragmentCount, int totalFragmentCount)
    {
        int rayCount = totalFragmentCount / 2;

        List<GameObject> rays = new List<GameObject>();

        float rayAngle = 360f / (float)totalFragmentCount;
        for (int i = 0; i < rayCount; ++i)
        {
            CutoffLine.transform.GetChild(i).transform.localEulerAngles = Vector3.forward * i * rayAngle;
        }
    }
}
