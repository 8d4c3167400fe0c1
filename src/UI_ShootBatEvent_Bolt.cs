/*
 * Lets a bolt object remove itself and set the draw depth of its first child's sprite, when that
 * child has one.
 */
using UnityEngine;

public class UI_ShootBatEvent_Bolt : MonoBehaviour
{
	public void DestorySelf()
	{
		base.gameObject.SetActive(false);
		Object.Destroy(base.gameObject);
	}

	public void SetDepth(int depth)
	{
		UISprite component = base.transform.GetChild(0).GetComponent<UISprite>();
		if (component != null)
		{
			component.depth = depth;
		}
	}
}
