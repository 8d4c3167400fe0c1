/*
 * Builds one notice entry and animates it. Init looks up the view component on the same object and
 * fills in the title and content text. About half a second later, Update stores the content
 * background's current height as the starting height of its TweenHeight, and it does this only
 * once. Unfold and Fold play the view's tween controller with opposite arguments. SetTweenerGroup
 * gives each entry its own tween group.
 */
using UnityEngine;

public class UI_Notice_Element_Logic : MonoBehaviour 
{
	private UI_Notice_Element_View mView;

	private float	mTimer;
	private float	mUpdateTweenHeightTime;
	private bool	mIfUpdateTweenHeight;

	public UI_Notice_Element_Logic()
	{

	}

	public void Init(UI_Notice_Logic.Notice noticeInfo)
	{
		mView = gameObject.GetComponent<UI_Notice_Element_View>();
		if(mView == null)
		{
			return;
		}
		
		mUpdateTweenHeightTime = 0.5f;
		mTimer = 0f;
		mIfUpdateTweenHeight = false;
		
		mView.Title.text = noticeInfo.title;
		mView.Content.text = noticeInfo.content;
	}

	void Update()
	{
		if(!mIfUpdateTweenHeight)
		{
			mTimer += Time.deltaTime;
			// With the 0.5 s set in Init, this triggers on the first frame at or after half a
			// second. The flag then stops any further sampling.
			if(mTimer >= mUpdateTweenHeightTime)
			{
				TweenHeight th = mView.ContentBG.GetComponent<TweenHeight>();
				if(th != null)
				{
					th.from = mView.ContentBG.height;
				}
				mIfUpdateTweenHeight = true;
			}
		}
	}

	public void Unfold()
	{
		mView.TweenController.Play(false);
	}

	public void Fold()
	{
		mView.TweenController.Play(true);
	}

	/// <summary>
	/// The first UIPlayTween under this entry and every UITweener under obj get the same groupIdx,
	/// so that play-tween drives only tweeners in the matching group.
	/// </summary>
	public void SetTweenerGroup(GameObject obj, int groupIdx)
	{
		UIPlayTween utween = gameObject.GetComponentInChildren<UIPlayTween>();
		if(utween != null)
		{
			utween.tweenGroup = groupIdx;
		}

		UITweener[] uss = obj.GetComponentsInChildren<UITweener>();
		for(int i = 0; i < uss.Length; ++ i)
		{
			uss[i].tweenGroup = groupIdx;
		}
	}

	public GameObject TitleBG
	{
		get{return mView.TitleBG.gameObject;}
	}
}
