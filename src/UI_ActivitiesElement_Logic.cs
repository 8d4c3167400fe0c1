/*
 * Drives one activity entry in a list. SetValue caches the view, stores the ADBridge.ADInfo record
 * and routes background clicks to the caller's details handler, then RefeshActiveties fills the
 * title texture, title, time and content text. ShowContent switches between collapsed (button
 * shown, content hidden) and expanded. Each switch recomputes the background height and the time
 * row's position through RefeshBgSize, so the layout follows whichever parts are active. CloseUI
 * removes the click handler that SetValue set.
 */
using UnityEngine;

public class UI_ActivitiesElement_Logic : MonoBehaviour
{
	private UI_ActivitiesElement_View mView;
	private ADBridge.ADInfo mActive;
	private string titleBg = "hongtiao1";
    private int titleBgHeight = 16;
	private int timeBtnHeight = 45;
	private int contentBgHeight = 90;
	/// <summary>bg间隔变量HH</summary>
	public int BgHeight{ get{ return mView.BgTexture.height;} }
	public UITexture TitleTexture{ get{ return mView.TitleTextue;} }
	public ADBridge.ADInfo ActivData{ get{ return mActive;} }

	public void SetValue (BaseUIView parentView, ADBridge.ADInfo active, UIEventListener.VoidDelegate onShowDetailsDelegate)
	{
		mView = GetComponent<UI_ActivitiesElement_View> ();
		if (mView == null) {
			LogListener.LogError ("GetComponent<UI_ActivitiesElement_View>()错误");
			return;
		}
		mActive = active;

		parentView.RegistClickDelegate (mView.BgTexture.gameObject, onShowDetailsDelegate);

		RefeshActiveties (active);
	}

	public void RefeshActiveties(ADBridge.ADInfo active)
	{
        if (mView == null){
            mView = GetComponent<UI_ActivitiesElement_View>();
        }
		string title=active.name;
        string time=active.time;

        // The stored content may hold a backslash followed by n; these pairs become real line
        // breaks before the text reaches the label.
        string content = active.content.Replace("\\n", "\n"); 

        // If no texture is found, the title texture is set to null so an earlier entry's image
        // does not remain, and the object is still shown.
        ADBridge.LoadNet loadNetTemp = AppBridge.Instance.ADBridge.GetTextureByResName(active.resName);
        if (loadNetTemp != null)
        {
            mView.TitleTextue.mainTexture = loadNetTemp.texture;
        }
        else
        {
            mView.TitleTextue.mainTexture = null;
        }
        mView.TitleTextue.gameObject.SetActive(true);


		mView.Title.gameObject.SetActive(!string.IsNullOrEmpty(title));
		if(!string.IsNullOrEmpty(title))
		{
			mView.Title.text = title;
			// Example: a 24-pixel title label gives a background of 24 + titleBgHeight 16 = 40.
			mView.TitleBg.height = mView.Title.height + titleBgHeight;
		}
		
		mView.Time.text=time;

		mView.btn.gameObject.SetActive(true);


		mView.ContentLabel.text=content;
		// Every refresh ends collapsed.
		ShowContent(false);
	}

	public void ShowContent(bool isShow)
	{
		mView.btn.gameObject.SetActive(!isShow);
		mView.ContentLabel.gameObject.SetActive(isShow);
        mView.ContentLabel.UpdateNGUIText();

		RefeshBgSize();
	}

	/// <summary>当关闭全部UI的时候，结束代理，借用closeUI</summary>
	public void CloseUI ()
	{
		UIEventListener.Get (mView.BgTexture.gameObject).onClick = null;
	}

	/// <summary>更改背景长度</summary>
	private void RefeshBgSize()
	{
		int titleH = 0;
		if (mView.Title.gameObject.activeInHierarchy) {
			titleH = mView.TitleBg.height;
		}
		if (mView.TitleTextue.gameObject.activeInHierarchy)
		{
			// If both are active, the texture height takes the place of the title background
			// height.
			titleH = mView.TitleTextue.height;
		}
		bool hasCotent = mView.ContentLabel.gameObject.activeInHierarchy;
		int contentH = hasCotent ? mView.ContentLabel.height + titleH : titleH;

		// Example: a 100-high title texture with 60-high content shown gives 160 + contentBgHeight
		// 90 = 250; with content hidden it gives 190.
		mView.BgTexture.height = contentH + contentBgHeight;
		Transform parent = mView.Time.transform.parent;
		// The time row's parent moves down by the title height plus timeBtnHeight 45, for example
		// to -145 for a 100-high title.
		parent.localPosition = new Vector3 (0, -(titleH + timeBtnHeight), 0);
	}

}
