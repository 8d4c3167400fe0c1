/*
 * Fills one passive skill slot with its icon, name and lock state for a given hero quality, and
 * attaches click or press handlers to the icon. The view component is looked up on the first
 * SetValue. Until that succeeds, SetDelegate does nothing.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_PassiveElement_Logic : MonoBehaviour
{
	private UI_PassiveElement_View mView;

	public void SetValue(WelbeDex.Classes.DataDesc.DescObject.Quality heroQuality, Skill recePassive)
	{
		if (this.mView == null)
		{
			this.mView = base.GetComponent<UI_PassiveElement_View>();
			if (this.mView == null)
			{
				// Without the view the slot stays unfilled and the delegates below stay
				// unattached.
				LogListener.LogError("GetComponent<UI_PassiveElement_View>()失败");
				return;
			}
		}
		// Renames the icon object to the skill Idx so handlers can tell which skill was clicked.
		this.mView.Icon.gameObject.name = recePassive.Idx.ToString() + string.Empty;
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_SkillIcon, recePassive.Icon, delegate(Texture tex)
		{
			if (tex != null)
			{
				this.mView.Icon.mainTexture = tex;
			}
		});
		// Unlocked when the skill's required quality, UnlockSkillType[1], is at most the hero's
		// quality; otherwise the icon is blacked out and the lock text shows the required quality
		// plus one.
		if ((int)recePassive.UnlockSkillType[1] <= (int)heroQuality)
		{
			this.mView.Lock.gameObject.SetActive(false);
			this.mView.Icon.color = Color.white;
		}
		else
		{
			this.mView.Lock.gameObject.SetActive(true);
			this.mView.Lock.text = LTLocalization.Get(920590021, new object[]
			{
				(int)(recePassive.UnlockSkillType[1] + 1)
			});
			this.mView.Icon.color = Color.black;
		}
		if (this.mView.Name != null)
		{
			this.mView.Name.text = recePassive.Name;
		}
	}

	public void SetDelegate(UIEventListener.BoolDelegate passiveTipsDelegate)
	{
		if (this.mView != null)
		{
			UIEventListener.Get(this.mView.Icon.gameObject).onPress = passiveTipsDelegate;
		}
	}

	public void SetDelegate(UIEventListener.VoidDelegate passiveTipsDelegate)
	{
		if (this.mView != null)
		{
			UIEventListener.Get(this.mView.Icon.gameObject).onClick = passiveTipsDelegate;
		}
	}

	public void HidePassiveName()
	{
		// Needs mView, so call it only after a successful SetValue.
		this.mView.Name.gameObject.SetActive(false);
	}
}
