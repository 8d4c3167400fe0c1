/*
 * Positions a level's overlay panel over a block in the 3D scene and switches it between mutually
 * exclusive states: locked, challengeable, passed, exploring, staying, and a timed chapter-unlock
 * sequence. Each Show method hides the other state widgets, fills its own, and sets mReady. From
 * then on, Update moves the panel to follow mBlock every frame. SetCameraAndBlock must supply the
 * UI camera and block before any following happens, and UIDestroy stops it. Icons arrive through
 * asynchronous bundle loads whose callbacks fill textures later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_LevelUI_Logic : MonoBehaviour
{
	private UI_LevelUI_View mView;

	private Camera mMainCamera;

	/// <summary>
	/// Gates the per-frame follow in Update; every Show method except the material tips sets it,
	/// and UIDestroy clears it.
	/// </summary>
	private bool mReady;

	private Camera mUICamera;

	private Transform mBlock;

	/// <summary>
	/// Lazily created reward icon under CanChallengeTips, reused across calls and hidden whenever
	/// mHeroIdle is shown.
	/// </summary>
	private UI_Goods_Element mChallengeGoods;

	/// <summary>
	/// Lazily created hero preview under CanChallengeTips, reused across calls and hidden whenever
	/// mChallengeGoods is shown.
	/// </summary>
	private UI_HeroIdle_Logic mHeroIdle;

	private float mDeltaPos;

	private float mDeltaSize;

	private int mMaxCenterX = -45;

	private int mMinCenterX = -152;

	private int mMaxSizeX = 262;

	private int mMinSizeX = 48;

	protected void Awake()
	{
		this.mView = base.gameObject.GetComponent<UI_LevelUI_View>();
		this.mMainCamera = Camera.main;
		// Spans derived from the range constants: -45 - (-152) = 107 for position and 262 - 48 =
		// 214 for size.
		this.mDeltaPos = (float)this.mMaxCenterX - (float)this.mMinCenterX;
		this.mDeltaSize = (float)this.mMaxSizeX - (float)this.mMinSizeX;
	}

	protected void Update()
	{
		// Following needs both cameras and the block; mUICamera and mBlock stay null until
		// SetCameraAndBlock runs.
		if (this.mReady && this.mMainCamera != null && this.mUICamera != null && this.mBlock != null)
		{
			// Projects the block through the main camera into 0..1 viewport space, then back out
			// through the UI camera. The panel therefore sits over the block on screen whatever
			// either camera's projection is.
			Vector3 position = this.mMainCamera.WorldToViewportPoint(this.mBlock.position);
			Vector3 position2 = this.mUICamera.ViewportToWorldPoint(position);
			// Flattens onto the UI plane so the depth from the viewport conversion does not push
			// the panel off its layer.
			position2.z = 0f;
			base.transform.position = position2;
		}
	}

	public void UIDestroy()
	{
		this.mReady = false;
	}

	/// <summary>
	/// Only stores references; following starts once a Show method also sets mReady.
	/// </summary>
	public void SetCameraAndBlock(Camera main, Camera uiCamera, Transform block)
	{
		this.mMainCamera = main;
		this.mUICamera = uiCamera;
		this.mBlock = block;
	}

	public void ShowLocked()
	{
		this.mView.ExplorProgress.gameObject.SetActive(false);
		this.mView.StayProgress.gameObject.SetActive(false);
		this.mView.ChallengeTips.SetActive(false);
		this.mView.CanChallengeTips.SetActive(false);
		this.mView.Locked.SetActive(true);
		this.mReady = true;
	}

	public void ShowCanChallengeTips(int idx, int count, string left, string right)
	{
		// Picks one of two previews from the goods record: hero goods show an idle hero, and any
		// other goods show an item icon. If the lookup returns null, neither preview changes and
		// only the stay labels are refreshed.
		WelbeDex.Classes.DataDesc.Serialize.Goods goods = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(idx);
		if (goods != null)
		{
			if (goods is WelbeDex.Classes.DataDesc.Serialize.Figure)
			{
				if (this.mHeroIdle == null)
				{
					GameObject gameObject = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroIdle, this.mView.CanChallengeTips.transform);
					gameObject.transform.localScale = Vector3.one * 0.8f;
					gameObject.transform.localPosition = new Vector3(5f, 9f, 0f);
					this.mHeroIdle = gameObject.GetComponent<UI_HeroIdle_Logic>();
					if (this.mHeroIdle == null)
					{
						this.mHeroIdle = gameObject.AddComponent<UI_HeroIdle_Logic>();
					}
				}
				WelbeDex.Classes.DataDesc.Serialize.Hero heroCopy = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(((WelbeDex.Classes.DataDesc.Serialize.Figure)goods).HeroIdx);
				this.mHeroIdle.SetValue(heroCopy, null);
				this.mHeroIdle.SetShowName(false);
				this.mHeroIdle.gameObject.SetActive(true);
				// Depth fallback of 3 when no parent widget exists; otherwise the hero renders one
				// above the enclosing widget, e.g. parent depth 10 gives 11.
				int num = 3;
				UIWidget uiwidget = NGUITools.FindInParents<UIWidget>(this.mHeroIdle.gameObject);
				if (uiwidget != null)
				{
					num = uiwidget.depth + 1;
				}
				WelbeDex.Classes.Utils.GameUtils.NormalizeChildrenDepth(this.mHeroIdle.transform, num);
				if (this.mChallengeGoods != null)
				{
					this.mChallengeGoods.gameObject.SetActive(false);
				}
			}
			else
			{
				// Sets the count on the fetched copy, though the name and count labels are blanked
				// right after, so the icon shows no number.
				goods.Count = count;
				if (this.mChallengeGoods == null)
				{
					this.mChallengeGoods = GUIBridge.Instance.CreateGoodsElement(this.mView.CanChallengeTips.transform, 0.9f);
					this.mChallengeGoods.transform.localPosition = new Vector3(0f, 10f, 0f);
				}
				this.mChallengeGoods.SetValue(goods, false);
				this.mChallengeGoods.Name.text = string.Empty;
				this.mChallengeGoods.CountLabel.text = string.Empty;
				this.mChallengeGoods.gameObject.SetActive(true);
				if (this.mHeroIdle != null)
				{
					this.mHeroIdle.gameObject.SetActive(false);
				}
			}
		}
		// ShowMultiExplor hides CanChallengeTips and ChallengeTips, so the tips must be re-enabled
		// after it, not before.
		this.ShowMultiExplor(left, right);
		this.mView.CanChallengeTips.SetActive(true);
		this.mView.ChallengeTips.SetActive(false);
	}

	public void ShowMultiExplor(string left, string right)
	{
		this.mReady = true;
		this.mView.StayProgress.StayLevel.text = left;
		this.mView.StayProgress.StayName.text = right;
		// The later zero assignment overrides this, so the stay panel ends at its parent's origin.
		this.mView.StayProgress.transform.localPosition = Vector3.down * 45f;
		this.mView.StayProgress.gameObject.SetActive(true);
		this.mView.StayProgress.transform.localScale = Vector3.one;
		this.mView.StayProgress.NoHeroTips.SetActive(false);
		this.mView.StayProgress.WaitingTips.SetActive(false);
		this.mView.StayProgress.NpcIcon.SetActive(false);
		this.mView.StayProgress.transform.localPosition = Vector3.zero;
		this.mView.ExplorProgress.gameObject.SetActive(false);
		this.mView.Locked.SetActive(false);
		this.mView.CanChallengeTips.SetActive(false);
		this.mView.ChallengeTips.SetActive(false);
	}

	public void ShowPassTips(string str)
	{
		this.mView.ExplorProgress.gameObject.SetActive(false);
		this.mView.StayProgress.gameObject.SetActive(false);
		this.mView.Locked.SetActive(false);
		this.mView.CanChallengeTips.SetActive(false);
		this.mView.ChallengeTips.SetActive(true);
		UILabel component = this.mView.ChallengeTips.GetComponent<UILabel>();
		if (component != null)
		{
			component.text = str;
		}
		this.mReady = true;
	}

	public void ShowExplore(float progress, string level, string name)
	{
		// Keeps the progress bar hidden while either chapter-unlock effect from _UnlockingChapter
		// still exists. The coroutine destroys both before calling here, so the bar appears only
		// once the effects are gone.
		if (!GameObject.Find("Fx_ui_worldmap_open_new_flash(Clone)") && !GameObject.Find("Fx_ui_worldmap_open_new(Clone)"))
		{
			this.mView.ExplorProgress.gameObject.SetActive(true);
		}
		this.mView.StayProgress.gameObject.SetActive(false);
		this.mView.Locked.SetActive(false);
		this.mView.ChallengeTips.SetActive(false);
		this.mView.CanChallengeTips.SetActive(false);
		this.mView.ExplorProgress.transform.localScale = Vector3.one;
		this.mView.ExplorProgress.ExploreName.text = name;
		this.mView.ExplorProgress.ExploreSlider.value = progress;
		this.mView.ExplorProgress.ExploreLevel.text = level;
		this.mReady = true;
	}

	public void ShowLandFormUI(string levelName, string levelNum, string iconName, bool newLandForm)
	{
		this.mView.Locked.SetActive(false);
		this.mView.ChallengeTips.SetActive(false);
		this.mView.CanChallengeTips.SetActive(false);
		this.mView.ExplorProgress.gameObject.SetActive(false);
		this.mView.StayProgress.gameObject.SetActive(false);
		// The coroutine runs synchronously up to its first yield, so the icon, labels and scale
		// tween are set before mReady is.
		base.StartCoroutine(this._UnlockingChapter(levelName, levelNum, iconName, newLandForm));
		this.mReady = true;
	}

	/// <summary>
	/// Plays the unlock sequence: icon scale-in, a 1 s flash effect, a 3 s opening effect, then a 1
	/// s pause. Up to about 5 s later it switches to the explore state with progress 0. An effect
	/// that fails to create is skipped along with its wait.
	/// </summary>
	private IEnumerator _UnlockingChapter(string levelName, string levelNum, string iconName, bool newLandForm)
	{
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter, iconName, delegate(Texture tex)
		{
			if (tex != null)
			{
				this.mView.LandFormIcon.GetComponent<UITexture>().mainTexture = tex;
			}
		});
		this.mView.LandFormIcon.GetComponent<UITexture>().MakePixelPerfect();
		this.mView.LevelName.text = levelName;
		this.mView.LevelNum.text = levelNum;
		this.mView.NewAreaTips.gameObject.SetActive(newLandForm);
		this.mView.LandFormIcon.SetActive(true);
		iTween.ScaleFrom(this.mView.LandFormIcon, iTween.Hash(new object[]
		{
			"time",
			0.5f,
			"scale",
			Vector3.zero,
			"easetype",
			iTween.EaseType.easeInOutBack
		}));
		// Reads mMainCamera, so the main camera set in Awake or SetCameraAndBlock must still exist
		// when this runs.
		Transform mainCamera = this.mMainCamera.transform;
		GameObject explosionEffect = GUIBridge.Instance.CreatEffect("Fx_ui_worldmap_open_new_flash");
		if (explosionEffect != null)
		{
			// Kept inactive while it is parented and placed, so it first appears already at the
			// icon.
			explosionEffect.SetActive(false);
			explosionEffect.transform.parent = this.mView.LandFormIcon.transform;
			explosionEffect.transform.localScale = Vector3.one;
			explosionEffect.transform.localPosition = Vector3.zero;
			// Tilts the flash around x by the main camera's pitch so it faces the view rather than
			// lying flat.
			explosionEffect.transform.eulerAngles = mainCamera.eulerAngles.x * Vector3.right;
			explosionEffect.SetActive(true);
			yield return new WaitForSeconds(1f);
			UnityEngine.Object.Destroy(explosionEffect);
			explosionEffect = null;
		}
		GameObject activeEffect = GUIBridge.Instance.CreatEffect("Fx_ui_worldmap_open_new");
		if (activeEffect != null)
		{
			activeEffect.SetActive(false);
			activeEffect.transform.parent = this.mView.LandFormIcon.transform;
			activeEffect.transform.localPosition = Vector3.zero;
			activeEffect.transform.localScale = Vector3.one;
			activeEffect.SetActive(true);
			yield return new WaitForSeconds(3f);
			UnityEngine.Object.Destroy(activeEffect);
			activeEffect = null;
		}
		yield return new WaitForSeconds(1f);
		this.ShowExplore(0f, levelNum, levelName);
		yield break;
	}

	public void ShowStayAlone(string left, string right, string heroIconName, string timeStr, float progress)
	{
		// Moved to the origin before activation, then raised to y = 90 below, so the stay panel
		// sits above the block while the NPC icon is shown.
		this.mView.StayProgress.transform.localPosition = Vector3.zero;
		this.mView.StayProgress.gameObject.SetActive(true);
		this.mView.ExplorProgress.gameObject.SetActive(false);
		this.mView.Locked.SetActive(false);
		this.mView.ChallengeTips.SetActive(false);
		this.mView.CanChallengeTips.SetActive(false);
		this.mView.StayProgress.transform.localScale = Vector3.one;
		this.mView.StayProgress.StayLevel.text = left;
		this.mView.StayProgress.StayName.text = right;
		this.mView.StayProgress.NpcIcon.SetActive(true);
		this.mView.StayProgress.transform.localPosition = new Vector3(0f, 90f, 0f);
		// The no-hero tip is tied to an empty time string, not to the icon name, so the two tips
		// can show together or not at all.
		this.mView.StayProgress.NoHeroTips.SetActive(string.IsNullOrEmpty(timeStr));
		if (string.IsNullOrEmpty(heroIconName))
		{
			this.mView.StayProgress.WaitingTips.SetActive(false);
		}
		else
		{
			this.mView.StayProgress.WaitingTips.SetActive(true);
			this.mView.StayProgress.StaySlider.value = progress;
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, heroIconName, delegate(Texture tex)
			{
				if (tex != null)
				{
					this.mView.StayProgress.HeroIcon.mainTexture = tex;
				}
			});
			this.mView.StayProgress.TimeLable.text = timeStr;
			this.mView.StayProgress.StayTimeLabel.gameObject.SetActive(true);
		}
		this.mReady = true;
	}

	/// <summary>
	/// Progress of 1 or more means completion: the time label is replaced by GetTips, and timeStr
	/// is ignored in that case.
	/// </summary>
	public void UpdateStayAloneProgress(float progress, string timeStr)
	{
		this.mView.StayProgress.StaySlider.value = progress;
		if (progress >= 1f)
		{
			this.mView.StayProgress.GetTips.gameObject.SetActive(true);
			this.mView.StayProgress.StayTimeLabel.gameObject.SetActive(false);
		}
		else
		{
			this.mView.StayProgress.GetTips.gameObject.SetActive(false);
			this.mView.StayProgress.StayTimeLabel.gameObject.SetActive(true);
			this.mView.StayProgress.TimeLable.text = timeStr;
		}
	}

	public void ShowMaterialTips(int Materidx)
	{
		this.mView.MaterialTips.SetActive(true);
		// Expects the goods to be an Item; the cast throws for any other goods type.
		WelbeDex.Classes.DataDesc.Serialize.Item goodsCopy = (WelbeDex.Classes.DataDesc.Serialize.Item)WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(Materidx);
		if (goodsCopy.IType == WelbeDex.Classes.DataDesc.Serialize.Item.Type.Material)
		{
			// Material icons load from the head-portrait bundle; all other items use the goods
			// icon bundle and also clear the material and hide the icon's first child.
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, goodsCopy.Icon, delegate(Texture tex)
			{
				if (tex != null)
				{
					this.mView.MaterialIcon.mainTexture = tex;
				}
			});
		}
		else
		{
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, goodsCopy.Icon, delegate(Texture tex)
			{
				if (tex != null)
				{
					this.mView.MaterialIcon.mainTexture = tex;
				}
			});
			this.mView.MaterialIcon.material = null;
			this.mView.MaterialIcon.transform.GetChild(0).gameObject.SetActive(false);
		}
		// Each call adds another TweenPosition, bobbing 20 units up and back every 0.5 s from the
		// current position.
		TweenPosition tweenPosition = this.mView.MaterialTips.AddComponent<TweenPosition>();
		tweenPosition.from = this.mView.MaterialTips.transform.localPosition;
		tweenPosition.to = this.mView.MaterialTips.transform.localPosition + Vector3.up * 20f;
		tweenPosition.duration = 0.5f;
		tweenPosition.style = UITweener.Style.PingPong;
		tweenPosition.PlayForward();
	}

	public void HideMaterialTips()
	{
		this.mView.MaterialTips.SetActive(false);
		// Also hides the completion tip shown by UpdateStayAloneProgress.
		this.mView.StayProgress.GetTips.gameObject.SetActive(false);
	}
}
