/*
 * Shows a stage-down popup. OpenUI loads the previous and current PVP records, fills the icon, the
 * label and a row of medal sprites for the previous stage, then starts _PlayAnim. The coroutine
 * pops the panel in and puts out the lit medals one by one with an effect. It then switches the
 * icon and label to the current stage, resizes the medal row and replays the effect over the
 * medals that are not lit in the new stage. The quit button's collider is off from OpenUI until
 * the coroutine ends, so quitDelegate can only fire once the sequence has played.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;

public class UI_PVP_StageDownPopup : MonoBehaviour 
{
	public enum StateDownType
	{
		SmallStateDown,
		BigStateDown
	}

	public GameObject AnimPart;

	public UISprite PVPStateIcon;
	public UISprite MedalTemplate;
	public UIGrid MedalParent;
	
	public UILabel PVPStateInfo;
	public UILabel PVPStateChange;
	
	public GameObject QuitBtn;

	public GameObject ClickTips;

	private PVP mPrePVP;
	private PVP mCurrentPVP;
	/// <summary>
	/// Medal sprites cloned from MedalTemplate; index i is the i-th medal under MedalParent, and
	/// the list is shared by OpenUI and _PlayAnim.
	/// </summary>
	private List<UISprite> mModels;
	
	/// <summary>
	/// Indexed by the (int) value of PVPLevel, the same index used into UI_PVPInfo.StageSymbol, so
	/// PVPLevel must fall in 0..6.
	/// </summary>
	private string[] StageNames = new string[] {LTLocalization.Get(920150058),
		LTLocalization.Get(920150059),LTLocalization.Get(920150060),
		LTLocalization.Get(920150061),LTLocalization.Get(920150063),
		LTLocalization.Get(920150062),LTLocalization.Get(920150064)};

	public void OpenUI(int prePvpID,int curPvpID, StateDownType stateDownType, UIEventListener.VoidDelegate quitDelegate)
	{
		AnimPart.SetActive(true);
		UIEventListener.Get(QuitBtn).onClick = quitDelegate;
		
		// Turned off here and back on at the end of _PlayAnim, so clicks on the quit button do
		// nothing while the animation runs.
		UnityEngine.Collider _collider = QuitBtn.GetComponent<Collider>();
		_collider.enabled = false;
		
		mPrePVP = MultiActivityFetcher.GetMultiActivityCopy<PVP>(prePvpID);
		mCurrentPVP = MultiActivityFetcher.GetMultiActivityCopy<PVP>(curPvpID);
		
		PVPStateIcon.spriteName = UI_PVPInfo.StageSymbol[(int)mPrePVP.PVPLevel];
		PVPStateInfo.text = StageNames[(int)mPrePVP.PVPLevel] + " " + mPrePVP.Level;
		
		PVPStateInfo.gameObject.SetActive(true);
		string _currentPVPInfo = StageNames[(int)mCurrentPVP.PVPLevel] + " " + mCurrentPVP.Level;
		PVPStateChange.text = LTLocalization.Get(920150022, new object[] { _currentPVPInfo });
		PVPStateChange.gameObject.SetActive(false);
		
		mModels = new List<UISprite>();
		
		// Quality[0] is used as the number of lit medals and Quality[1] as the total; with {2,3},
		// medals 0 and 1 stay lit and medal 2 is greyed by DeactiveBtn.
		int _curModel = mPrePVP.Quality[0];
		int _totalModel = mPrePVP.Quality[1];
		
		UISprite _medal = null;
		// The template is switched on only while cloning so the copies start active, then hidden
		// again so it never shows in the grid.
		MedalTemplate.gameObject.SetActive(true);
		for (int i=0;i<_totalModel;i++)
		{
			_medal = UnityEngine.Object.Instantiate(MedalTemplate) as UISprite;
			
			if (_medal != null)
			{
				_medal.transform.parent = MedalParent.transform;
				_medal.transform.localScale = Vector3.one;
				_medal.transform.localPosition = Vector3.zero;
				mModels.Add(_medal);
				
				if (i >= _curModel)
				{
					GUIBridge.DeactiveBtn(_medal.gameObject);
				}
			}
		}
		MedalTemplate.gameObject.SetActive(false);
		MedalParent.Reposition();

		StartCoroutine(_PlayAnim());
	}

	IEnumerator _PlayAnim()
	{
		AnimPart.transform.localScale = Vector3.zero;
		
		Hashtable scaleParam = new Hashtable();
		scaleParam.Add("scale", Vector3.one);
		scaleParam.Add("time", 0.3f);
		scaleParam.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(AnimPart, scaleParam);
		
		// Waits until after the 0.3 s scale-in before any medal goes out.
		yield return new WaitForSeconds(0.8f);
		
		int _curModel = mPrePVP.Quality[0];
		int _totalModel = mPrePVP.Quality[1];
		GameObject _deactiveEffect = null;
		if (_curModel > 0)
		{
			// Goes from the last lit medal down to the first; each step attaches a fresh effect,
			// greys the medal after 0.3 s and destroys the effect 0.7 s later, so two lit medals
			// take about 2 s.
			for (int i=_curModel-1; i>=0; i--)
			{
				_deactiveEffect = GUIBridge.Instance.CreatEffect("Fx_ui_medal_disappear");
				
				if (_deactiveEffect != null)
				{
					_deactiveEffect.SetActive(false);
					_deactiveEffect.transform.parent = mModels[i].transform;
					_deactiveEffect.transform.localPosition = Vector3.zero;
					_deactiveEffect.transform.localScale = Vector3.one;
					_deactiveEffect.transform.localRotation = Quaternion.identity;
					_deactiveEffect.SetActive(true);
					yield return new WaitForSeconds(0.3f);
					GUIBridge.DeactiveBtn(mModels[i].gameObject);
					
					yield return new WaitForSeconds(0.7f);
					UnityEngine.Object.Destroy(_deactiveEffect);
					_deactiveEffect = null;
				}
			}
		}
		
		
		yield return new WaitForSeconds(0.3f);
		
		PVPStateIcon.spriteName = UI_PVPInfo.StageSymbol[(int)mCurrentPVP.PVPLevel];
		PVPStateInfo.text = StageNames[(int)mCurrentPVP.PVPLevel] + " " + mCurrentPVP.Level;
		
		// Grows or shrinks the row to the current stage's total: missing medals are cloned,
		// surplus ones are only hidden, and they stay in mModels.
		if (mModels.Count < mCurrentPVP.Quality[1])
		{
			UISprite _newMedal = null;
			MedalTemplate.gameObject.SetActive(true);
			for (int i=mModels.Count;i<mCurrentPVP.Quality[1];i++)
			{
				_newMedal = UnityEngine.Object.Instantiate(MedalTemplate) as UISprite;
				
				if (_newMedal != null)
				{
					_newMedal.transform.parent = MedalParent.transform;
					_newMedal.transform.localScale = Vector3.one;
					_newMedal.transform.localPosition = Vector3.zero;
					mModels.Add(_newMedal);
				}
			}
			MedalTemplate.gameObject.SetActive(false);
		}
		else if (mModels.Count > mCurrentPVP.Quality[1])
		{
			for (int i=mCurrentPVP.Quality[1];i<mModels.Count;i++)
			{
				mModels[i].gameObject.SetActive(false);
			}
		}
		MedalParent.Reposition();
		
		
		_curModel = mCurrentPVP.Quality[0];
		_totalModel = mCurrentPVP.Quality[1];
		
		// Every medal of the new row is lit first, then the loop below greys the medals from the
		// end down to Quality[0]; with {1,4}, medals 3, 2 and 1 go out in that order.
		for (int i=0;i<_totalModel;i++)
		{
			GUIBridge.ActiveBtn(mModels[i].gameObject);
		}
		
		for (int i=_totalModel-1;i>=_curModel;i--)
		{
			_deactiveEffect = GUIBridge.Instance.CreatEffect("Fx_ui_medal_disappear");
			
			if (_deactiveEffect != null)
			{
				_deactiveEffect.SetActive(false);
				_deactiveEffect.transform.parent = mModels[i].transform;
				_deactiveEffect.transform.localPosition = Vector3.zero;
				_deactiveEffect.transform.localScale = Vector3.one;
				_deactiveEffect.transform.localRotation = Quaternion.identity;
				_deactiveEffect.SetActive(true);
				yield return new WaitForSeconds(0.3f);
				GUIBridge.DeactiveBtn(mModels[i].gameObject);
				
				yield return new WaitForSeconds(0.7f);
				UnityEngine.Object.Destroy(_deactiveEffect);
				_deactiveEffect = null;
			}
		}
		
		// The change text appears half a second before the quit collider and the click tip are
		// turned on.
		PVPStateChange.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		UnityEngine.Collider _collider = QuitBtn.GetComponent<Collider>();
		_collider.enabled = true;
		ClickTips.SetActive(true);
	}
}
