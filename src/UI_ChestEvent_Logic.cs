/*
 * Runs the chest-opening reward sequence. OpenUI clones a goods element for each reward, shuffles
 * the layout points and parks each clone, hidden, at its point. PopupRewardIcon then throws a
 * clone from the centre to that point along an arc and leaves it floating. CollectReward later
 * shrinks each shown reward, flies a trail effect to the bag icon with a star effect, a sound and
 * a punch, and finally calls the given delegate. TreasureHuntExpUp separately animates the
 * treasure hunt experience bar across level-ups. These methods share mView and mRewards, so OpenUI
 * must run first; ClosedUI destroys the clones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex;

public class UI_ChestEvent_Logic : BaseUIView
{
	/// <summary>
	/// Looked up in OpenUI and read by every other method here, so none of them can run before
	/// OpenUI.
	/// </summary>
	private UI_ChestEvent_View mView;
	/// <summary>
	/// Sound played for each reward entering the bag. OpenUI takes it from the star effect, or adds
	/// one there with a custom trigger, so that CollectReward can play it through Play.
	/// </summary>
	private UtilPlaySound mEnterBagSoundPlayer;
	/// <summary>
	/// Star effect shown on the bag icon during collection. If the effect can't be created, an
	/// empty GameObject takes its place so later calls don't hit null.
	/// </summary>
	private GameObject mEnterBagEffect;
	private GameObject mChestOpenEffect;

	//寶箱等級字體顏色
	Color YellowLvLabelColor = new Color(246f / 255f, 237f / 255f, 202f / 255f);
	/// <summary>
	/// Yellow marks the starting level; green replaces it once TreasureHuntExpUp raises the level.
	/// </summary>
	Color GreenLvLabelColor = new Color(0 / 255f, 234f / 255f, 79 / 255f);

	/// <summary>
	/// Reward clones in the same order as the goods array, so index i here is the index
	/// PopupRewardIcon takes.
	/// </summary>
	List<GameObject> mRewards = new List<GameObject>();
	/// <summary>
	/// Every clone stays inactive until PopupRewardIcon or PopupAllRewards shows it, and
	/// CollectReward skips any clone that is still inactive.
	/// </summary>
	public void OpenUI(WelbeDex.Classes.DataDesc.Serialize.Goods[] goods)
	{
		mView = gameObject.GetComponent<UI_ChestEvent_View>();
		mView.ClickCountNum.gameObject.SetActive(false);
		mView.AddTreasureHuntExpTips.gameObject.SetActive(false);
		mView.TreasureHuntLvUpTips.SetActive(false);

		// Shuffle the points before placing rewards, so the first rewards land on different spots
		// each time.
		ResetRewardPoint();

		// Opened once only to be cloned, then destroyed after the loop.
		GameObject goodsEle = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, this.transform);
		// Depth grows by 10 per reward (10, 20, 30 and so on), so later rewards draw above earlier
		// ones.
		int depth = 10;
		for (int i = 0; i < goods.Length; i++)
		{
			GameObject rewardGoods = (GameObject)GameObject.Instantiate(goodsEle);
			rewardGoods.SetActive(true);
			rewardGoods.transform.parent = mView.RewardsParent;
			UI_Goods_Element goodElement = rewardGoods.GetComponent<UI_Goods_Element>();
			rewardGoods.name = goods[i].Idx.ToString(); //給物件識別名稱
			rewardGoods.transform.localScale = Vector3.one;

			goodElement.SetValue(goods[i], true);

			// When there are more goods than points, each extra one goes near a randomly picked
			// point, shifted by up to 30 units on each axis, so it may overlap other rewards.
			if (i >= mView.RewardsPoints.Length)
			{
				rewardGoods.transform.localPosition = mView.RewardsPoints[UnityEngine.Random.Range(0, mView.RewardsPoints.Length - 1)].transform.localPosition + Vector3.up * UnityEngine.Random.Range(-30, 30) + Vector3.right * UnityEngine.Random.Range(-30, 30);
			}			
			else
			{
				rewardGoods.transform.localPosition = mView.RewardsPoints[i].localPosition;
			}
			GUIBridge.ChangeWidgetDepth(rewardGoods, depth);
			depth = depth + 10;
			rewardGoods.SetActive(false);
			mRewards.Add(rewardGoods);
		}
		goodsEle.SetActive(false);
		// The template is removed at once now that every clone exists.
		GameObject.DestroyImmediate(goodsEle);

		mView.BagIcon.gameObject.SetActive(false);		
		mEnterBagEffect = GUIBridge.Instance.CreatEffect("Fx_ui_star");
		if (mEnterBagEffect == null) mEnterBagEffect = new GameObject("ERROR_Fx_ui_star");
		mEnterBagEffect.SetActive(false);
		mEnterBagSoundPlayer = mEnterBagEffect.GetComponent<UtilPlaySound>();
		if (mEnterBagSoundPlayer == null)
		{
			mEnterBagSoundPlayer = mEnterBagEffect.AddComponent<UtilPlaySound>();
			mEnterBagSoundPlayer.trigger = UtilPlaySound.Trigger.Custom;
		}

		mView.ClickChestUI.SetActive(true);
		mView.TreasureHuntLvUpWnd.SetActive(false);
		base.OpenUI();
	}

	/// <summary>
	/// Destroys every reward clone and empties the list before hiding. base.ClosedUI always
	/// receives 1 second, whatever delay is passed.
	/// </summary>
	public override void ClosedUI(float delay = 0)
	{
		for (int i = 0; i < mRewards.Count; i++)
		{
			GameObject.Destroy(mRewards[i]);
			mRewards[i] = null;
		}
		mRewards.Clear();
		gameObject.SetActive(false);
		base.ClosedUI(1f);
	}

	/// <summary>
	/// 重設位置節點
	/// </summary>
	private void ResetRewardPoint()
	{
		// Shuffles the point positions in three passes. The first collects positions in random
		// order and skips repeats, the second appends any not yet picked, and the third writes
		// them back. With three points and picks 2, 0, 2, the first pass gives [p2, p0], p1 is
		// then appended, and the result is [p2, p0, p1].
		int length = mView.RewardsPoints.Length;
		int num = 0;
		Vector3[] pointsPositions = new Vector3[length];
		List<Vector3> newPoints = new List<Vector3>();
		
		for (int i = 0; i < length; i++)
		{
			// Random.Range with ints excludes the maximum, so num runs from 0 to length - 1.
			num = UnityEngine.Random.Range(0, length);
			if (!newPoints.Contains(mView.RewardsPoints[num].localPosition))
			{
				newPoints.Add(mView.RewardsPoints[num].localPosition);
			}
		}

		for (int i = 0; i < length; i++)
		{
			if (!newPoints.Contains(mView.RewardsPoints[i].localPosition))
			{
				newPoints.Add(mView.RewardsPoints[i].localPosition);
			}
		}

		for (int i = 0; i < length; i++)
		{
			mView.RewardsPoints[i].localPosition = newPoints[i];
		}
	}

	/// <summary>
	/// 顯示所有物件
	/// </summary>
	public void PopupAllRewards()
	{
		// Starts every reward at once; each reward's tweens then run independently.
		for (int i = 0; i < mRewards.Count; i++)
		{
			PopupRewardIcon(i);
		}
	}

	/// <summary>
	/// 單一物件飛出
	/// </summary>
	/// <param name="rewardIdx">禮物索引編號</param>
	public void PopupRewardIcon(int rewardIdx)
	{
		// The local position set in OpenUI is the landing point. The flight starts at the parent's
		// origin, so the horizontal distance is just the absolute x.
		float parabolaHorizontalDistance = Mathf.Abs(mRewards[rewardIdx].transform.localPosition.x);
		//計算第一段的拋物線起始中間結束點
		Vector3 parabolaTop = Vector3.zero;//拋物線最高點
		Vector3 rewardEndPosition = mRewards[rewardIdx].transform.localPosition;//結束點

		//中間點
		parabolaTop.x = rewardEndPosition.x * 0.5f;
		// The apex sits halfway along x, with its height from GetParabolaHeight at half the
		// distance. For a landing x of 200: half the distance is 100, the height is
		// -0.0025*100*100 + 2*100 = 175, and the apex is (100, 175).
		parabolaTop.y = GetParabolaHeight(parabolaHorizontalDistance * 0.5f);

		//起始位置
		mRewards[rewardIdx].transform.localPosition = Vector3.zero;
		mRewards[rewardIdx].SetActive(true);
		// Stops any tweens still on the clone, such as a float loop from an earlier call, before
		// new ones start.
		iTween.Stop(mRewards[rewardIdx]);
		
		Hashtable objParam = new Hashtable();
		objParam.Add("scale", Vector3.zero);
		objParam.Add("easetype", iTween.EaseType.easeOutSine);
		objParam.Add("time", 0.3f);
		iTween.ScaleFrom(mRewards[rewardIdx], objParam);

		float rewardAnimationTime = 0.5f; 
		// Five nodes form the arc: the origin, a point halfway to the apex at half its height, the
		// apex, a point halfway from the apex to the end at half height, and the end. With the
		// example above: (0,0), (50,87.5), (100,175), (150,87.5), then the landing point. Only the
		// last node uses the landing y.
		Vector3[] pathNodes = new Vector3[5];
		pathNodes[0] = Vector3.zero;
		pathNodes[1].x = pathNodes[0].x + parabolaTop.x * 0.5f;
		pathNodes[1].y = parabolaTop.y * 0.5f;
		pathNodes[2] = parabolaTop;
		pathNodes[3].x = parabolaTop.x + (rewardEndPosition.x - parabolaTop.x) * 0.5f;
		pathNodes[3].y = parabolaTop.y * 0.5f;
		pathNodes[4] = rewardEndPosition;	//結束點

		Hashtable rewards = new Hashtable();
		rewards.Add("path", pathNodes);
		rewards.Add("movetopath", false);
		rewards.Add("islocal", true);
		rewards.Add("easetype", iTween.EaseType.easeOutInSine);
		rewards.Add("time", rewardAnimationTime);
		iTween.MoveTo(mRewards[rewardIdx], rewards);

		// A second MoveTo starts once the 0.5 second arc ends and settles the reward exactly on
		// its end point in 0.1 seconds. It then calls FloatMotion on this object by name through
		// iTween, passing the reward.
		Hashtable iTweenParam = new Hashtable();
		iTweenParam.Add("position", rewardEndPosition);
		iTweenParam.Add("islocal", true);
		iTweenParam.Add("delay", rewardAnimationTime);
		iTweenParam.Add("time", 0.1f);
		iTweenParam.Add("oncomplete", "FloatMotion");
		iTweenParam.Add("oncompletetarget", this.gameObject);
		iTweenParam.Add("oncompleteparams", mRewards[rewardIdx].gameObject);
		
		iTween.MoveTo(mRewards[rewardIdx], iTweenParam);
	}

	/// <summary>
	/// Loops the reward 20 units in one random direction and back (ping-pong, linear easing),
	/// taking 3 seconds per pass.
	/// </summary>
	private void FloatMotion(GameObject floatObj)
	{
		iTween.Stop(floatObj);
		Vector3 floatDir = Vector3.zero;
		// Random.Range(1, 5) yields 1 to 4, and each value picks one of the four directions.
		switch (UnityEngine.Random.Range(1, 5))
		{
			case 1:
				floatDir = Vector3.up * 20;
				break;
			case 2:
				floatDir = Vector3.left * 20;
				break;
			case 3:
				floatDir = Vector3.down * 20;
				break;
			case 4:
				floatDir = Vector3.right * 20;
				break;
			default:
				floatDir = Vector3.zero;
				break;
		}

		Vector3[] pos = new Vector3[2];
		pos[0] = floatObj.transform.localPosition;
		pos[1] = floatObj.transform.localPosition + floatDir;

		Hashtable iTweenParam = new Hashtable();
		iTweenParam.Add("path", pos);
		iTweenParam.Add("time", 3);
		iTweenParam.Add("islocal", true);
		iTweenParam.Add("movetopath", false);
		iTweenParam.Add("loopType", iTween.LoopType.pingPong);
		iTweenParam.Add("easetype", iTween.EaseType.linear);

		iTween.MoveTo(floatObj, iTweenParam);
	}

	/// <summary>
	/// Returns y = -0.0025x² + 2x with no constant term. The height is 0 at x = 0, peaks at 400
	/// when x = 400, and turns negative beyond x = 800.
	/// </summary>
	public static float GetParabolaHeight(float parabolaHorizontalDistance)
	{
		float getHeight;
		float numberA= -0.0025f;
		float numberB = 2;

		//y=a*x^2+b*x+c
		getHeight = (numberA * parabolaHorizontalDistance * parabolaHorizontalDistance) + (numberB * parabolaHorizontalDistance);
		return getHeight;
	}

	/// <summary>
	/// Coroutine. After delayTime it sends each shown reward to the bag one at a time, and only
	/// then calls completeCollectionDelegate. It relies on mView, mEnterBagEffect and its sound
	/// player from OpenUI.
	/// </summary>
	public IEnumerator CollectReward(GameObject chestObj,float delayTime, CompleteCollectionRewards completeCollectionDelegate)
	{
		yield return new WaitForSeconds(delayTime);

		// The star effect is re-parented to the bag icon and centred on it.
		mEnterBagEffect.transform.parent = mView.BagIcon;
		mEnterBagEffect.transform.localPosition = Vector3.zero;

		float rewardScaleTime = 0.1f;
		float rewardEffectFlyTime = 0.18f;
		float flyPathRandomOffsetX = 0;
		float flyPathRandomOffsetY = 0;
		float randomRange = 0.3f;
		Vector3 midFlyPathPoint = Vector3.zero;

		mView.BagIcon.gameObject.SetActive(true);

		for (int rewardIndex=0; rewardIndex<mRewards.Count;rewardIndex++)
		{
			// Rewards that never popped up are still inactive and are skipped.
			if (mRewards[rewardIndex].activeSelf == false) 
				continue;
			
			iTween.ScaleTo(mRewards[rewardIndex], Vector3.zero, rewardScaleTime);
			yield return new WaitForSeconds(rewardScaleTime);

			GameObject flyToBagEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail");
			if (flyToBagEffect == null) flyToBagEffect = new GameObject("ERROR_Fx_ui_trail");
			flyToBagEffect.SetActive(false);
			// The trail shares the rewards' parent, so the reward's local position places it
			// exactly where the reward was.
			flyToBagEffect.transform.parent = mRewards[0].transform.parent;
			flyToBagEffect.transform.localScale = Vector3.one;
			flyToBagEffect.transform.localPosition = mRewards[rewardIndex].transform.localPosition;
			flyToBagEffect.SetActive(true);

			flyPathRandomOffsetX = UnityEngine.Random.Range(-randomRange, randomRange);
			flyPathRandomOffsetY = UnityEngine.Random.Range(-randomRange, randomRange);

			// The flight runs in world space. The midpoint between trail and bag is nudged by up
			// to 0.3 world units on x and y, so each trail curves slightly differently.
			midFlyPathPoint = (flyToBagEffect.transform.position + mView.BagIcon.position) * 0.5f;
			midFlyPathPoint = midFlyPathPoint += Vector3.right * flyPathRandomOffsetX + Vector3.up * flyPathRandomOffsetY;

			Vector3[] flyPath = new Vector3[3];
			flyPath[0] = flyToBagEffect.transform.position;
			flyPath[1] = midFlyPathPoint;
			flyPath[2] = mView.BagIcon.position;

			Hashtable moveParam = new Hashtable();
			moveParam.Add("path", flyPath);
			moveParam.Add("time", rewardEffectFlyTime);
			moveParam.Add("easetype", iTween.EaseType.easeOutQuad);
			moveParam.Add("oncomplete", "FlyEffectComplete");
			moveParam.Add("oncompletetarget", this.gameObject);
			moveParam.Add("oncompleteparams", flyToBagEffect);
			iTween.MoveTo(flyToBagEffect.gameObject, moveParam);
		    // Only half of the 0.18 second flight is awaited. The star, sound and punch therefore
		    // fire at 0.09 seconds, and the next reward starts while this trail is still flying.
		    yield return new WaitForSeconds(rewardEffectFlyTime  * 0.5f);
	
			// The trail is removed 2 seconds later; FlyEffectComplete has already hidden it when
			// its flight ended.
			Destroy(flyToBagEffect, 2f);
			flyToBagEffect = null;

			mEnterBagEffect.gameObject.SetActive(true);
			mEnterBagSoundPlayer.Play();

			iTween.PunchScale(mView.BagIcon.gameObject, Vector3.one * 1.2f, 0.1f);
		}
		// After the last reward: hide the star, wait one full flight time so the last trail can
		// arrive, then hide the bag and report completion.
		mEnterBagEffect.gameObject.SetActive(false);

		yield return new WaitForSeconds(rewardEffectFlyTime);
		mView.BagIcon.gameObject.SetActive(false);
		//キAnimation結束
		completeCollectionDelegate();
	}

	//titelEffect 撥放完成
	private void FlyEffectComplete(GameObject flyToBagEffect)
	{
		// Called by iTween when a trail reaches the bag. It only hides the trail; removal is left
		// to the delayed Destroy.
		if (flyToBagEffect != null)
		{
			flyToBagEffect.SetActive(false);
		}
	}

	/// <summary>
	/// 寶箱 尋寶等級 及 獲得經驗
	/// </summary>
	/// <param name="treasureHuntLv"></param>
	/// <param name="treasureHuntNewLv"></param>
	/// <param name="oriExpRatio"></param>
	/// <param name="finalExpRatio"></param>
	/// <param name="addExp"></param>
	/// <returns></returns>
	public IEnumerator TreasureHuntExpUp(int treasureHuntLv, int treasureHuntNewLv, float oriExpRatio, float finalExpRatio, int addExp, UIEventListener.VoidDelegate _OnExitGameDelegate)
	{
		//Init
		//記錄初始值
		int oriLv = treasureHuntLv;
		// Pause between the end of the bar animation and showing the follow-up tips and the exit
		// collider.
		float delayCloseUI = 0.3f;
		// Target fill for the current level: a full bar when a level-up is still to come,
		// otherwise the final ratio.
		float expRatio = treasureHuntLv < treasureHuntNewLv ? 1f : finalExpRatio;
		// The exit delegate is wired now, but the collider stays hidden until the end, so clicks
		// reach it only after the animation.
		UIEventListener.Get(mView.FrontGroundCollider).onClick = _OnExitGameDelegate;
		mView.TreasureHuntLv.text = LTLocalization.Get(920000014, new object[] { treasureHuntLv });
		mView.TreasureHuntLv.color = YellowLvLabelColor;
		mView.AddTreasureHuntExpTips.text = LTLocalization.Get(920330004, new object[] { addExp.ToString() });
		mView.TreasureHuntExpSlider.value = oriExpRatio;
		mView.AddTreasureHuntExpTips.gameObject.SetActive(false);
		mView.TreasureHuntLvUpTips.SetActive(false);
		mView.LvUpIcon.gameObject.SetActive(false);
		mView.LvUpRelatedTips.SetActive(false);
		mView.FrontGroundCollider.SetActive(false);

		//大介面淡出
		mView.TreasureHuntLvUpWnd.SetActive(true);
		mView.AddExpAnimationWnd.SetActive(true);

		Hashtable expSliderScaleParam = new Hashtable();
		expSliderScaleParam.Add("scale", Vector3.one * 3);
		expSliderScaleParam.Add("time", 0.3f);
		expSliderScaleParam.Add("easetype", iTween.EaseType.easeOutBack);
		iTween.ScaleFrom(mView.AddExpAnimationWnd, expSliderScaleParam);

		yield return new WaitForSeconds(0.5f);
		mView.AddTreasureHuntExpTips.gameObject.SetActive(true);
		//經驗條等級伸張
		while (treasureHuntLv <= treasureHuntNewLv)
		{
			// Fills by Time.deltaTime each frame, which is about one full bar per second.
			while (mView.TreasureHuntExpSlider.value < expRatio)
			{
				mView.TreasureHuntExpSlider.value += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			//經驗條等級伸張(等級 + 1)
			if (treasureHuntLv < treasureHuntNewLv)
			{
				// Each new level turns the label green, shows the level-up tips and pops both the
				// tips and the label in from triple scale.
				treasureHuntLv++;
				mView.TreasureHuntLvUpTips.SetActive(true);
				mView.LvUpIcon.gameObject.SetActive(true);

				mView.TreasureHuntLv.text = LTLocalization.Get(920000014, new object[] { treasureHuntLv });
				mView.TreasureHuntLv.color = GreenLvLabelColor;

				mView.TreasureHuntExpSlider.value = 0;
				expRatio = treasureHuntLv < treasureHuntNewLv ? 1f : finalExpRatio;
				Hashtable tipsParam = new Hashtable();
				tipsParam.Add("scale", Vector3.one * 3);
				tipsParam.Add("time", 0.3f);
				tipsParam.Add("easetype", iTween.EaseType.easeOutBack);
				iTween.ScaleFrom(mView.TreasureHuntLvUpTips, tipsParam);

				Hashtable lvParam = new Hashtable();
				lvParam.Add("scale", Vector3.one * 3);
				lvParam.Add("time", 0.3f);
				lvParam.Add("easetype", iTween.EaseType.easeOutBack);
				iTween.ScaleFrom(mView.TreasureHuntLv.gameObject, lvParam);
			}
			else if (treasureHuntLv == treasureHuntNewLv)//表示沒有升級
			{
				break;
			}
		}
		yield return new WaitForSeconds(delayCloseUI);
		mView.LvUpRelatedTips.SetActive(true);
		mView.FrontGroundCollider.SetActive(true);
	}
}
