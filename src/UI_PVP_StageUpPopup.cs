/*
 * Shows a stage-up popup with two chest rewards. OpenUI wires the quit and chest buttons, hides
 * them, rebuilds the medal row for the previous stage, fills the battle-reward and stage-up-reward
 * slots and starts _PlayAnim. The coroutine pops the panel in, shows the streak tip on a double
 * win and lights the remaining medals. It then switches to the current stage, rebuilds and
 * relights that stage's medals, and finally shows the chest button. Each call to
 * CompleteRewardReceive marks one more reward as received, and once both marks are shown the chest
 * button gives way to the quit button.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;

public class UI_PVP_StageUpPopup : MonoBehaviour
{
	public enum StateUpType
	{
		SmallStateUp,
		BigStateUp
	}

	public GameObject AnimPart;
	
	public UISprite PVPStateIcon;
	public UISprite MedalTemplate;
	public UIGrid MedalParent;
	
	public UILabel PVPStateInfo;
	public UILabel StageChangeInfo;
	
	public GameObject QuitBtn;

	/// <summary>
	/// Goods slots are created once and reused by later OpenUI calls; only their values and icons
	/// are replaced.
	/// </summary>
	private UI_Goods_Element mRewards;
	public Transform RewardParent;
	public GameObject ReceivedBattleRewardTips;

	private UI_Goods_Element mStageUpReward;
	public Transform StageUpRewardParent;
	public GameObject ReceivedStageUpRewardsTips;
	public UILabel StageUpRewardsTitle;

	public GameObject ClickToQuitTips;
	public GameObject WinningStreakTips;
	public GameObject ReceiveChestBtn;

	private PVP mPrePVP;
	private PVP mCurrentPVP;
	private List<UISprite> mModels;
	
	/// <summary>
	/// Indexed by (int)PVPLevel, like UI_PVPInfo.StageSymbol.
	/// </summary>
	private string[] StageNames = new string[] {LTLocalization.Get(920150058),
		LTLocalization.Get(920150059),LTLocalization.Get(920150060),
		LTLocalization.Get(920150061),LTLocalization.Get(920150063),
		LTLocalization.Get(920150062),LTLocalization.Get(920150064)};

	public void OpenUI(int prePvpID,int curPvpID, PVPBattleResult.FightResult battleResult, Goods winReward, Goods stageUpReward, 
	                   StateUpType stateUpType, bool receivedStageUpReward, UIEventListener.VoidDelegate receiveRewardDelegate, UIEventListener.VoidDelegate quitDelegate)
	{
		AnimPart.SetActive(true);
		UIEventListener.Get(QuitBtn).onClick = quitDelegate;
		UIEventListener.Get(ReceiveChestBtn).onClick = receiveRewardDelegate;

		// The quit and chest buttons stay hidden until the animation or the reward flow turns them
		// on.
		QuitBtn.SetActive(false);
		ReceiveChestBtn.SetActive(false);
		ClickToQuitTips.SetActive(false);

		mPrePVP = MultiActivityFetcher.GetMultiActivityCopy<PVP>(prePvpID);
		mCurrentPVP = MultiActivityFetcher.GetMultiActivityCopy<PVP>(curPvpID);
		
		PVPStateIcon.spriteName = UI_PVPInfo.StageSymbol[(int)mPrePVP.PVPLevel];
		PVPStateInfo.text = StageNames[(int)mPrePVP.PVPLevel] + " " + mPrePVP.Level;
		
		string _curPVPInfo = StageNames[(int)mCurrentPVP.PVPLevel] + " " + mCurrentPVP.Level;
		StageChangeInfo.text = LTLocalization.Get(920150021, new object[] { _curPVPInfo });
		StageChangeInfo.gameObject.SetActive(false);

		// SmallStateUp picks one title text and any other value picks the other.
		StageUpRewardsTitle.text = stateUpType == StateUpType.SmallStateUp ? 
			LTLocalization.Get(920150121) : LTLocalization.Get(920150122);

		// Medals from an earlier call are detached before Destroy, which Unity defers to the end
		// of the frame, so they are not counted by the grid's Reposition below.
		if (mModels != null)
		{
			foreach (UISprite _old in mModels)
			{
				if (_old != null)
				{
					_old.transform.parent = null;
					UnityEngine.Object.Destroy(_old.gameObject);
				}
			}
		}
		mModels = new List<UISprite>();
		
		// Medals below Quality[0] start lit and the rest greyed; with {1,3}, medal 0 is lit and
		// medals 1 and 2 are greyed.
		int _curModel = mPrePVP.Quality[0];
		int _totalModel = mPrePVP.Quality[1];
		
		UISprite _medal = null;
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

		// The slot's icon is replaced by a chest texture chosen from the reward's quality and
		// loaded asynchronously; the callback writes it only when the load returns a texture.
		string _tex = GetChestIcon(winReward.GoodsQuality);

		if (mRewards == null)
		{
			mRewards = GUIBridge.Instance.CreateGoodsElement(RewardParent, 1);
			mRewards.transform.localPosition = Vector3.up * 14.28f;
			mRewards.transform.localScale = Vector3.one * 0.9f;
			mRewards.Name.gameObject.SetActive(false);
			mRewards.CountLabel.gameObject.SetActive(false);
		}
		mRewards.SetValue(winReward);

		AssetsBridge.Instance.AsyncSpawnBunlde<UnityEngine.Texture>(GUIBridge.Tex_GoodsIcon, _tex, new AsyncLoadBundleCallback<UnityEngine.Texture>(delegate(UnityEngine.Texture tex){
			if (tex != null)
			{
				mRewards.Icon.mainTexture = tex;
			}
		}));

		// When stageUpReward is null, _tex still holds the battle reward's chest name, and that
		// texture is loaded for this slot.
		if (stageUpReward != null)
		{
			_tex = GetChestIcon(stageUpReward.GoodsQuality);
		}
		if (mStageUpReward == null)
		{
			mStageUpReward = GUIBridge.Instance.CreateGoodsElement(StageUpRewardParent, 1);
			mStageUpReward.transform.localPosition = Vector3.up * 14.28f;
			mStageUpReward.transform.localScale = Vector3.one * 0.9f;
			mStageUpReward.Name.gameObject.SetActive(false);
			mStageUpReward.CountLabel.gameObject.SetActive(false);
		}
		mStageUpReward.SetValue(stageUpReward);
		
		AssetsBridge.Instance.AsyncSpawnBunlde<UnityEngine.Texture>(GUIBridge.Tex_GoodsIcon, _tex, new AsyncLoadBundleCallback<UnityEngine.Texture>(delegate(UnityEngine.Texture tex){
			if (tex != null)
			{
				mStageUpReward.Icon.mainTexture = tex;
			}
		}));

		ReceivedBattleRewardTips.SetActive(false);
		// A stage-up reward that was already received starts with its mark shown, so a single
		// CompleteRewardReceive call then completes the flow.
		ReceivedStageUpRewardsTips.SetActive(receivedStageUpReward);

		StartCoroutine(_PlayAnim(battleResult));
	}

	IEnumerator _PlayAnim(PVPBattleResult.FightResult battleResult)
	{
		AnimPart.transform.localScale = Vector3.zero;
		
		Hashtable scaleParam = new Hashtable();
		scaleParam.Add("scale", Vector3.one);
		scaleParam.Add("time", 0.3f);
		scaleParam.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(AnimPart, scaleParam);
		
		yield return new WaitForSeconds(0.5f);

		// A double win adds a 0.35 s step in which the streak tip shrinks from three times its
		// size to normal.
		if (battleResult == PVPBattleResult.FightResult.DoubleWin)
		{
			WinningStreakTips.SetActive(true);
			WinningStreakTips.transform.localScale = Vector3.one * 3;

			Hashtable doubleWinTipsParam = new Hashtable();
			doubleWinTipsParam.Add("scale", Vector3.one);
			doubleWinTipsParam.Add("time", 0.2f);
			doubleWinTipsParam.Add("easetype", iTween.EaseType.easeOutCubic);
			iTween.ScaleTo(WinningStreakTips, doubleWinTipsParam);

			yield return new WaitForSeconds(0.35f);
		}

		int _curModel = mPrePVP.Quality[0];
		int _totalModel = mPrePVP.Quality[1];

		GameObject _activeEffect = null;
		// Lights the greyed medals of the previous stage in order; each takes 0.3 s and its effect
		// is destroyed one second after that. With {1,3}, medals 1 and 2 light up, and then a 0.5
		// s pause follows.
		if (_curModel != _totalModel)
		{
			for (int i=_curModel; i<_totalModel; i++)
			{
				_activeEffect = GUIBridge.Instance.CreatEffect("Fx_ui_medal_get");
				
				if (_activeEffect != null)
				{
					_activeEffect.SetActive(false);
					_activeEffect.transform.parent = mModels[i].transform;
					_activeEffect.transform.localPosition = Vector3.zero;
					_activeEffect.transform.localScale = Vector3.one;
					_activeEffect.transform.localRotation = Quaternion.identity;
					_activeEffect.SetActive(true);
					yield return new WaitForSeconds(0.2f);
					GUIBridge.ActiveBtn(mModels[i].gameObject);
					
					yield return new WaitForSeconds(0.1f);
					UnityEngine.Object.Destroy(_activeEffect, 1f);
					_activeEffect = null;
				}
			}
			
			yield return new WaitForSeconds(0.5f);
		}
		
		PVPStateIcon.spriteName = UI_PVPInfo.StageSymbol[(int)mCurrentPVP.PVPLevel];
		PVPStateInfo.text = StageNames[(int)mCurrentPVP.PVPLevel] + " " + mCurrentPVP.Level;

		_curModel = mCurrentPVP.Quality[0];
		_totalModel = mCurrentPVP.Quality[1];

		// Matches the row to the current total by cloning more medals or hiding the surplus;
		// hidden medals stay in mModels.
		if (mModels.Count < _totalModel)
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
		else if (mModels.Count > _totalModel)
		{
			for (int i=_totalModel;i<mModels.Count;i++)
			{
				mModels[i].gameObject.SetActive(false);
			}
		}
		MedalParent.Reposition();
		
		// The whole new row is greyed first, then lit from the first medal up to Quality[0], so
		// the current stage's count fills in step by step.
		for (int i=0;i<_totalModel;i++)
		{
			GUIBridge.DeactiveBtn(mModels[i].gameObject);
		}

		for (int i=0; i<_curModel; i++)
		{
			_activeEffect = GUIBridge.Instance.CreatEffect("Fx_ui_medal_get");
			
			if (_activeEffect != null)
			{
				_activeEffect.SetActive(false);
				_activeEffect.transform.parent = mModels[i].transform;
				_activeEffect.transform.localPosition = Vector3.zero;
				_activeEffect.transform.localScale = Vector3.one;
				_activeEffect.transform.localRotation = Quaternion.identity;
				_activeEffect.SetActive(true);
				yield return new WaitForSeconds(0.2f);
				GUIBridge.ActiveBtn(mModels[i].gameObject);

				yield return new WaitForSeconds(0.1f);
				UnityEngine.Object.Destroy(_activeEffect, 1f);
				_activeEffect = null;
			}
		}

		yield return new WaitForSeconds(0.5f);

		StageChangeInfo.gameObject.SetActive(true);

		// The chest button is the last step here; the reward flow continues through
		// CompleteRewardReceive.
		ReceiveChestBtn.SetActive(true);
	}

	/// <summary>
	/// Called after each reward receipt: marks one more reward, and once both marks are active it
	/// swaps the chest button for the quit button and its tip.
	/// </summary>
	public void CompleteRewardReceive()
	{
		ActiveReceivedRewardTips();
		
		if (ReceivedAllRewards)
		{
			ReceiveChestBtn.SetActive(false);
			ClickToQuitTips.SetActive(true);
			QuitBtn.SetActive(true);
		}
	}

	/// <summary>
	/// The first call shows the battle-reward mark; once that mark is active, each further call
	/// shows the stage-up mark.
	/// </summary>
	void ActiveReceivedRewardTips()
	{
		if (!ReceivedBattleRewardTips.activeInHierarchy)
		{
			ReceivedBattleRewardTips.SetActive(true);
		}
		else
		{
			ReceivedStageUpRewardsTips.SetActive(true);
		}
	}

	public void ShowStageUpRewardsTips()
	{
		ReceivedStageUpRewardsTips.SetActive(true);
	}

	/// <summary>
	/// True only when both received marks are active in the hierarchy, so the result also depends
	/// on their parents being active.
	/// </summary>
	bool ReceivedAllRewards
	{
		get
		{
			bool _receivedAllReward = false;
			if (ReceivedBattleRewardTips.activeInHierarchy && ReceivedStageUpRewardsTips.activeInHierarchy)
			{
				_receivedAllReward = true;
			}
			
			return _receivedAllReward;
		}
	}

	/// <summary>
	/// Maps a reward quality to a chest sprite name; any quality not listed returns string.Empty.
	/// </summary>
	string GetChestIcon(DescObject.Quality chestQuality)
	{
		string _chestIcon = string.Empty;
		
		switch (chestQuality)
		{
		case DescObject.Quality.White: _chestIcon = "baoxiang01"; break;
		case DescObject.Quality.Blue: _chestIcon = "baoxiang02"; break;
		case DescObject.Quality.Purpel: _chestIcon = "baoxiang03"; break;
		case DescObject.Quality.Gold: _chestIcon = "baoxiang04"; break;
		case DescObject.Quality.Red: _chestIcon = "baoxiang05"; break;
		}
		
		return _chestIcon;
	}
}
