/*
 * Drives one card in a multi-card event through a sibling UI_CardEvent_Card_View: the card slides
 * from a fixed deal position to its table slot, flips to show its face, and plays a select
 * animation. OpenUI must run first, because it records the table position, fetches the view and
 * wires the click handler, and the other methods use mView without a null check. Each flip
 * rebuilds the view's TweenRotation, plays it forward for half its duration, swaps textures
 * asynchronously through AssetsBridge, then plays it in reverse. Normal and LoseCard are plain
 * cards with only a face texture; other types also get an icon, a description and an outline
 * effect.
 */
using UnityEngine;
using System.Collections;

public class UI_CardEvent_Card_Logic : MonoBehaviour {
	/// <summary>
	/// Fixed local position (395, 689, 0) set in OpenUI. Cards start here, and ReturnOriPos snaps
	/// back here rather than to the table position.
	/// </summary>
	private Vector3 mDealCardPos;

	/// <summary>
	/// Local position read in OpenUI before the card is moved to the deal position. DealCard tweens
	/// the card back to it.
	/// </summary>
	private Vector3 mOriTablePos;

	private UI_CardEvent_Card_View mView;

	private MultiCardEventBehaviour.CardType mType;

	/// <summary>
	/// Created by ActiveOutlineEffect and destroyed by DeactiveOutlineEffect.
	/// </summary>
	private GameObject mBlueOutLineEffect;

	/// <summary>
	/// Created in ShowCardContent for function cards and destroyed near the end of _SelectAnim.
	/// </summary>
	private GameObject mGreenOutLineEffect;

	/// <summary>
	/// Stored by SelectCard, then invoked with null after the put-away animation and cleared.
	/// </summary>
	private UIEventListener.VoidDelegate mCompleteAnimCb;

	private SelectState mCurState;

	/// <summary>
	/// Real description of a function card, shown only once the card is revealed in
	/// ShowCardContent.
	/// </summary>
	private string mFunctionDesc;

	/// <summary>
	/// Localized placeholder shown on function cards before reveal. It is loaded only in OpenUI, so
	/// UpdateInfo depends on OpenUI having run.
	/// </summary>
	private string mFunctionDefaultDesc;

	public enum SelectState {
		Selected,
		Unselect
	}

	#region 公共属性
	public MultiCardEventBehaviour.CardType Type {
		get { return mType; }
	}

	/// <summary>
	/// Any type other than Normal and LoseCard counts as a function card.
	/// </summary>
	public bool NormalCard {
		get { 
			if (mType == MultiCardEventBehaviour.CardType.Normal || mType == MultiCardEventBehaviour.CardType.LoseCard) {
                return true;
            } else {
                return false;
            }
		}
	}

	public Vector3 DealCardPos {
		get { return this.mDealCardPos; }
	}

	public SelectState CurState {
		get { return this.mCurState; }
	}

	#endregion

	#region Public

    /// <summary>
    /// Reads the table position before moving the card to the deal position. Swapping those two
    /// steps would make DealCard tween the card to where it already is.
    /// </summary>
    public void OpenUI(MultiCardEventBehaviour.CardType type, string tips, string content, UIEventListener.VoidDelegate selectDelegate) {
		this.mOriTablePos = transform.localPosition;
		this.mDealCardPos = new Vector3(395, 689, 0);
		transform.localPosition = mDealCardPos;
		this.mView = gameObject.GetComponent<UI_CardEvent_Card_View>();
		UIEventListener.Get(this.mView.CardFrame.gameObject).onClick = selectDelegate;
		this.mType = type;

		this.mView.Tips.text = tips;
		mFunctionDefaultDesc = LTLocalization.Get(920450039);
		this.mFunctionDesc = content;
		// Plain cards show empty content, and function cards show the placeholder until revealed.
		mView.CardContent.text = this.NormalCard ? string.Empty : mFunctionDefaultDesc;
		this.mCurState = SelectState.Unselect;
	}

	public void ReturnOriPos() {
		this.mView.CardFrame.depth = 3;
		this.mView.DoubleTips.SetActive(false);
		// Stops running iTween motion first, so a pending move or scale cannot override the reset
		// below.
		iTween.Stop(this.gameObject);
		transform.localPosition = mDealCardPos;
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
		this.mView.Parent.alpha = 1;
        // The back texture arrives asynchronously, and a null texture leaves the current frame
        // texture in place.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_UI_Adventure, "kabei2",
            delegate(Texture tex) {
            if (tex != null) {
                this.mView.CardFrame.mainTexture = tex;
            }
        });
		this.mView.CardIcon.mainTexture = null;
		this.mView.Tips.gameObject.SetActive(false);
		this.mView.CardContent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Unlike OpenUI, this sets the placeholder text even for plain cards, and it does not move the
	/// card.
	/// </summary>
	public void UpdateInfo(MultiCardEventBehaviour.CardType type, string tips, string content, UIEventListener.VoidDelegate selectDelegate) {
		this.mType = type;
		this.mView.Tips.text = tips;
		this.mFunctionDesc = content;
		this.mView.CardContent.text = this.mFunctionDefaultDesc;
		this.mCurState = SelectState.Unselect;
		UIEventListener.Get(this.mView.CardFrame.gameObject).onClick = selectDelegate;
	}

	/// <summary>
	/// Tweens the card to the table position recorded in OpenUI after delayTime seconds, starting
	/// from wherever the card is now.
	/// </summary>
	public void DealCard(float animTime, float delayTime) {
		Hashtable tableSlideParam = new Hashtable();
		tableSlideParam.Add("position", mOriTablePos);
		tableSlideParam.Add("islocal", true);
		tableSlideParam.Add("time", animTime);
		tableSlideParam.Add("delay", delayTime);
		tableSlideParam.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.MoveTo(this.gameObject, tableSlideParam);
	}

	/// <summary>
	/// Runs at the midpoint of the select flip. Function cards also get an icon from GetCardIcon,
	/// the double tip only for Duoble, the real description, and a green outline centered on the
	/// card.
	/// </summary>
	private void ShowCardContent() {
		if (NormalCard) {
			if (mType == MultiCardEventBehaviour.CardType.Normal) {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture> (GUIBridge.Tex_UI_Adventure, "huangguanpai1",
                    delegate(Texture tex) {
					if (tex != null) {
						this.mView.CardFrame.mainTexture = tex;
					}
				});
			} else {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_UI_Adventure, "wuyaka1",
                    delegate(Texture tex) {
                    if (tex != null) {
                        this.mView.CardFrame.mainTexture = tex;
                    }
                });
			}
		} else {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_UI_Adventure, "gongnengpai",
                delegate(Texture tex) {
                if (tex != null) {
                    this.mView.CardFrame.mainTexture = tex;
                }
            });
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_UI_Adventure, this.GetCardIcon(),
                delegate(Texture tex) {
                if (tex != null) {
                    this.mView.CardIcon.enabled = true;
                    this.mView.CardIcon.mainTexture = tex;
                }
            });
			this.mView.DoubleTips.SetActive(this.mType == MultiCardEventBehaviour.CardType.Duoble);
			this.mView.CardContent.text = this.mFunctionDesc;	
			this.mView.CardContent.gameObject.SetActive(true);
			mGreenOutLineEffect = GUIBridge.Instance.CreatEffect("Fx_ui_card_green");
			if (mGreenOutLineEffect != null) {
				mGreenOutLineEffect.transform.parent = this.transform;
				mGreenOutLineEffect.transform.localScale = Vector3.one;
				mGreenOutLineEffect.transform.localPosition = Vector3.zero;
			}
		}
	}

	public void HaveALookContent() {
		StartCoroutine(_HaveALookContent());
	}

	/// <summary>
	/// Peek flip. Unlike the select flip, function cards get a fixed icon and keep the placeholder
	/// text instead of the real description. The reverse half runs with no wait afterwards, so
	/// depth stays 35 until ReturnOriPos or _ShowCardBack resets it.
	/// </summary>
	private IEnumerator _HaveALookContent() {
		mView.Parent.alpha = 1f;
		mView.CardFrame.depth = 35;
		//翻转第一段
		float animTime = mView.RotationController.duration;
		Vector3 from = mView.RotationController.from;
		Vector3 to = mView.RotationController.to;
		// Replaces the tween with a fresh one that carries the same from, to and duration. Destroy
		// takes effect at the end of the frame, so the old reference can still reach its
		// gameObject on the next line.
		GameObject.Destroy(mView.RotationController);
		mView.RotationController = mView.RotationController.gameObject.AddComponent<TweenRotation>();
		mView.RotationController.from = from;
		mView.RotationController.to = to;
		mView.RotationController.style = UITweener.Style.Once;
		mView.RotationController.duration = animTime;
		mView.RotationController.PlayForward();
		// The face is swapped halfway through the forward rotation, before the reverse begins.
		yield return new WaitForSeconds(animTime*0.5f);

		if (NormalCard) {
			if (mType == MultiCardEventBehaviour.CardType.Normal) {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture> (GUIBridge.Tex_UI_Adventure, "huangguanpai1",
                    delegate(Texture tex) {
					if (tex != null) {
						this.mView.CardFrame.mainTexture = tex;
					}
				});

			} else {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture> (GUIBridge.Tex_UI_Adventure, "wuyaka1",
                    delegate(Texture tex) {
					if (tex != null) {
						this.mView.CardFrame.mainTexture = tex;
					}
				});
			}
		} else {
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_UI_Adventure, "gongnengpai",
				delegate(Texture tex) {
					if (tex != null) {
						this.mView.CardFrame.mainTexture = tex;
					}
				});
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_UI_Adventure, "wenhao5",
				delegate(Texture tex) {
					if (tex != null) {
						this.mView.CardIcon.enabled = true;
						this.mView.CardIcon.mainTexture = tex;
                        // Free aspect lets MakePixelPerfect size the icon to the loaded texture.
                        mView.CardIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                        mView.CardIcon.MakePixelPerfect();
					}
				});
			this.mView.CardContent.gameObject.SetActive(true);
		}
		mView.Tips.gameObject.SetActive(false);
		mView.RotationController.PlayReverse();
	}

	/// <summary>
	/// Returns an empty string for Normal, LoseCard and any unlisted type. Only the function-card
	/// branch of ShowCardContent calls it.
	/// </summary>
	private string GetCardIcon() {
		string icon = string.Empty;
		switch (this.mType) {
		case MultiCardEventBehaviour.CardType.Change:
			icon = "mingyunpai1";
			break;

		case MultiCardEventBehaviour.CardType.Duoble:
			icon = "shuangbeipai1";
			break;
		
		case MultiCardEventBehaviour.CardType.Glance:
			icon = "kuishipai1";
			break;
		
		case MultiCardEventBehaviour.CardType.Lucky:
			icon = "haoyunpai1";
			break;
		
		default:
			break;
		}
		return icon;
	}

	public void ShowCardBack() {
		StartCoroutine(_ShowCardBack());
	}
	
	/// <summary>
	/// Undoes a reveal: it flips halfway, restores the back texture, hides the icon, content and
	/// tips, then flips back. Depth drops to 3 only after the second half finishes.
	/// </summary>
	private IEnumerator _ShowCardBack() {
		float animTime = mView.RotationController.duration;
		Vector3 from = mView.RotationController.from;
		Vector3 to = mView.RotationController.to;
		GameObject.Destroy(mView.RotationController);
		mView.RotationController = mView.RotationController.gameObject.AddComponent<TweenRotation>();
		mView.RotationController.from = from;
		mView.RotationController.to = to;
		mView.RotationController.style = UITweener.Style.Once;
		mView.RotationController.duration = animTime;
		mView.RotationController.PlayForward();
		yield return new WaitForSeconds(animTime*0.5f);
        
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_UI_Adventure, "kabei2",
            delegate(Texture tex) {
            if (tex != null) {
                this.mView.CardFrame.mainTexture = tex;
            }
        });
		this.mView.CardIcon.mainTexture = null;
        this.mView.CardIcon.enabled = false;
		this.mView.CardContent.gameObject.SetActive(false);
		this.mView.Tips.gameObject.SetActive(false);
		this.mView.DoubleTips.SetActive(false);

		mView.RotationController.PlayReverse();
		yield return new WaitForSeconds(animTime*0.5f);
		mView.CardFrame.depth = 3;
	}

	
	/// <summary>
	/// Half opacity marks an unselectable card. RecoverSelectableState sets it back to 1.
	/// </summary>
	public void SetUnselectState() {
		mView.Parent.alpha = 0.5f;
	}
	
	public void RecoverSelectableState() {
		mView.Parent.alpha = 1f;
	}
	
	/// <summary>
	/// Removes the click handler so the card cannot be selected again mid-animation, and raises
	/// depth to 35 so it draws above the other cards.
	/// </summary>
	public void SelectCard(Vector3 cardSlotPos, UIEventListener.VoidDelegate completeAnimCb) {
		this.mCompleteAnimCb = completeAnimCb;
		this.mCurState = SelectState.Selected;
		UIEventListener.Get(mView.CardFrame.gameObject).onClick = null;
		mView.CardFrame.depth = 35;
		StartCoroutine(_SelectAnim(cardSlotPos));
	}

	/// <summary>
	/// Timeline: rise and scale to 2 over 0.35 s, wait 0.7 s in total, flip with the reveal at the
	/// midpoint, show the tips, hold for 1 s, remove the green outline, then move to cardSlotPos
	/// while shrinking to zero over 0.35 s, and call back 0.4 s later.
	/// </summary>
	private IEnumerator _SelectAnim(Vector3 cardSlotPos) {
		//移动和旋转弹起
		float animTime = 0.35f;
		Hashtable showMoveParam = new Hashtable();
		// With islocal set, the card moves to the local position (0, 30, 0), not by an offset from
		// where it is.
		showMoveParam.Add("position", Vector3.up*30f);
		showMoveParam.Add("islocal", true);
		showMoveParam.Add("time", animTime);
		showMoveParam.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(this.gameObject, showMoveParam);
		Hashtable showScaleParam = new Hashtable();
		showScaleParam.Add("scale", Vector3.one*2f);
		showScaleParam.Add("islocal", true);
		showScaleParam.Add("time", animTime);
		showScaleParam.Add("easetype", iTween.EaseType.linear);
		iTween.ScaleTo(this.gameObject, showScaleParam);
		yield return new WaitForSeconds(animTime+0.35f);
		
		//翻转第一段
		animTime = mView.RotationController.duration;
		Vector3 from = mView.RotationController.from;
		Vector3 to = mView.RotationController.to;
		GameObject.Destroy(mView.RotationController);
		mView.RotationController = mView.RotationController.gameObject.AddComponent<TweenRotation>();
		mView.RotationController.from = from;
		mView.RotationController.to = to;
		mView.RotationController.style = UITweener.Style.Once;
		mView.RotationController.duration = animTime;
		mView.RotationController.PlayForward();

		yield return new WaitForSeconds(animTime*0.5f);
		//翻转第二段
		ShowCardContent();
		mView.RotationController.PlayReverse();
		yield return new WaitForSeconds(animTime*0.5f);
		mView.Tips.gameObject.SetActive(true);
		//等待一段时间后移动回来
		yield return new WaitForSeconds(1f);
		if (mGreenOutLineEffect != null) {
			mGreenOutLineEffect.SetActive(false);
			GameObject.Destroy(mGreenOutLineEffect);
			mGreenOutLineEffect = null;
		}

		mView.Tips.gameObject.SetActive(false);
		Hashtable putAwayParam = new Hashtable();
		putAwayParam.Add("position", cardSlotPos);
		putAwayParam.Add("islocal", true);
		putAwayParam.Add("time", 0.35f);
		putAwayParam.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.MoveTo(this.gameObject, putAwayParam);
		Hashtable putAwayParam2 = new Hashtable();
		putAwayParam2.Add("scale", Vector3.zero);
		putAwayParam2.Add("time", 0.35f);
		putAwayParam2.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(this.gameObject, putAwayParam2);
		// 0.4 s is slightly longer than the 0.35 s tweens, so the callback fires after the card
		// has shrunk.
		yield return new WaitForSeconds(0.4f);
		if (mCompleteAnimCb != null) {
			mCompleteAnimCb(null);
			mCompleteAnimCb = null;
		}
	}

	/// <summary>
	/// CreatEffect may return null, and in that case nothing is attached.
	/// </summary>
	public void ActiveOutlineEffect() {
		mBlueOutLineEffect = GUIBridge.Instance.CreatEffect("Fx_ui_card_blue");
		if (mBlueOutLineEffect != null) {
			mBlueOutLineEffect.transform.parent = this.transform;
			mBlueOutLineEffect.transform.localScale = Vector3.one;
			mBlueOutLineEffect.transform.localPosition = Vector3.zero;
		}
	}

	public void DeactiveOutlineEffect() {
		if (mBlueOutLineEffect != null) {
			// Deactivating first hides the effect in this frame, because Destroy waits until the
			// end of the frame.
			mBlueOutLineEffect.SetActive(false);
			GameObject.Destroy(mBlueOutLineEffect);
			mBlueOutLineEffect = null;
		}
	}
	#endregion
}
