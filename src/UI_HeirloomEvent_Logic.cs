/*
 * Shows a popup for a received heirloom item. OpenUI looks the item up by id, fills the icon, name
 * and description, hides the tips, info panel and model, and starts the OnShow coroutine. It then
 * picks between a plain hint and a level-progress display. OnShow plays a timed run of effects and
 * scale-in tweens, with a 3D model animation first when opened from the lobby. The stored close
 * callback is bound to the close button only when that run ends. ClosedUI unbinds it and destroys
 * the model and the lingering glow effect.
 */
using System;
using System.Collections;
using Device;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_HeirloomEvent_Logic : BaseUIView
{
    private UI_HeirloomEvent_View mView;

    private GameObject mEffect;

    private UIEventListener.VoidDelegate closeDelegate;

    private GameObject mHeirloomObj;

    private string mActiveAnimationName = "mibao_move";

    public void OpenUI(int idx, int addCount, UIEventListener.VoidDelegate btnDelegate, bool fromLobby = false)
    {
        mView = gameObject.GetComponent<UI_HeirloomEvent_View>();

        // Returns without calling btnDelegate, so nothing is shown and the caller is not notified.
        if (idx <= 0) {  LogListener.Log("秘宝id不正确,id:" + idx);  return; }
        Heirloom prop = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy(idx);
        // Unlike the bad-id case, this calls btnDelegate with null so the caller's close handling
        // still runs.
        if (prop == null) { LogListener.Log("未找到秘宝,id:" + idx); btnDelegate(null); return; }

		closeDelegate = btnDelegate;

        // The texture arrives in a callback, so the null check and MakePixelPerfect below act on
        // whatever texture the widget holds at this moment.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, prop.Icon, (tex) =>
        {
            if (tex != null)
            {
                mView.HeirloomIcon.mainTexture = tex;
            }
        });
        if (mView.HeirloomIcon.mainTexture == null)
            LogListener.Log("无法加载图片=====" + prop.Icon);
        mView.HeirloomIcon.MakePixelPerfect();

        mView.HeirloomName.text = prop.Name;
        mView.HeirloomDsc.text = prop.Description;
        mView.Tips.SetActive(false);
        mView.HeirloomInfo.SetActive(false);
        mView.ModelShow.SetActive(false);
        StartCoroutine(OnShow(fromLobby));

        // A common-quality item with a Count of 0 gets no progress bar. The description moves to y
        // = -55 and shows the 920230002 hint. Every other item goes through ShowLv.
        bool isMine = (prop.GoodsQuality == DescObject.Quality.COMMON && prop.Count == 0);
		if(isMine)
        {
            mView.Slider.gameObject.SetActive(false);
            mView.HeirloomDsc.transform.localPosition = Vector3.down * 55.0f; 
            mView.Tips.GetComponent<UILabel>().text = LTLocalization.Get(920230002);
        }
        else
        {
            ShowLv(prop, addCount);
        }

		OpenUI();
    }

    /// <summary>
    /// Without fromLobby the run takes 1.0 + 0.5 + 0.4 = 1.9 s before the close button is bound.
    /// The lobby branch adds two 2.5 s waits, giving 6.9 s.
    /// </summary>
    private IEnumerator OnShow(bool fromLobby)
    {
        if (fromLobby)
        {
            mView.ModelShow.SetActive(true);
            // The model is spawned under ModelShow and kept in mHeirloomObj so ClosedUI can
            // destroy it.
            mHeirloomObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_mibao_UI", "mibao_UI", mView.ModelShow.transform);
            if (mHeirloomObj != null)
            {
                mHeirloomObj.transform.parent = mView.ModelShow.transform;
                mHeirloomObj.transform.localPosition = Vector3.right * 123f + Vector3.up * -65.4f + Vector3.forward * 176f;
                mHeirloomObj.transform.localRotation = Quaternion.Euler(Vector3.left * 36f);
                mHeirloomObj.transform.localScale = Vector3.one;

                var heirloomChild = mHeirloomObj.transform.GetChild(0).GetChild(0);
                var heirloomAnimation = heirloomChild.gameObject.GetComponent<Animation>();
                heirloomAnimation.Play(mActiveAnimationName);

                var delay = heirloomAnimation != null && heirloomAnimation[mActiveAnimationName] != null ? 6f : 0f;
                yield return new WaitForSeconds(2.5f);

                var effect = GUIBridge.Instance.CreatEffect("Fx_ui_mibao_light");
                if(effect == null)
                {
                    // An empty placeholder object keeps the transform setup and the timed Destroy
                    // below working when the effect cannot be created.
                    effect = new GameObject("Error_Fx_mibao_light");
                }
                effect.transform.parent = transform;
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localRotation = Quaternion.identity;
                effect.transform.localScale = Vector3.one;

                yield return new WaitForSeconds(2.5f);

                // Only the animated child is hidden; the spawned root stays until ClosedUI.
                heirloomChild.gameObject.SetActive(false);
                Destroy(effect, 1.5f);
                effect = null;
            }
        }

        var treasureTrail = GUIBridge.Instance.CreatEffect("Fx_ui_treasure_trail");
        if (treasureTrail != null)
        {
            treasureTrail.transform.parent = transform;
            // The trail is disabled while it is placed and re-enabled afterwards, so it starts
            // from its final pose. Random.Range(0, 2) returns 0 or 1, so half the time the trail
            // is turned by -180 degrees around Y.
            treasureTrail.SetActive(false);
            treasureTrail.transform.localPosition = Vector3.zero;
            treasureTrail.transform.localRotation = Quaternion.Euler(Vector3.up * (UnityEngine.Random.Range(0, 2) == 0 ? 0f : -180f));
            treasureTrail.transform.localScale = Vector3.one;
            treasureTrail.SetActive(true);
        }

        mView.HeirloomInfo.SetActive(true);
        mView.HeirloomIcon.gameObject.SetActive(false);
        // ScaleFrom grows the panel from zero to its current scale over 0.3 s with an overshoot.
        iTween.ScaleFrom(mView.HeirloomInfo, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(1.0f);

        if (treasureTrail != null)
        {
            Destroy(treasureTrail);
            treasureTrail = null;
        }
        var treasureExplore = GUIBridge.Instance.CreatEffect("Fx_ui_treasure_ex");
        if (treasureExplore != null)
        {
            treasureExplore.transform.parent = transform;
            // This effect and the glow use the icon's world position rather than a zeroed local
            // position, so they appear over the icon.
            treasureExplore.transform.position = mView.HeirloomIcon.transform.position;
            treasureExplore.transform.localRotation = Quaternion.identity;
            treasureExplore.transform.localScale = Vector3.one;
        }
        mView.HeirloomIcon.gameObject.SetActive(true);
        iTween.ScaleFrom(mView.HeirloomIcon.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        // The glow is kept in a field and lives until ClosedUI destroys it.
        mEffect = GUIBridge.Instance.CreatEffect("Fx_ui_treasure_glow");
        if (mEffect != null)
        {
            mEffect.transform.parent = transform;
            mEffect.transform.position = mView.HeirloomIcon.transform.position;
            mEffect.transform.localRotation = Quaternion.identity;
            mEffect.transform.localScale = Vector3.one;
        }
        yield return new WaitForSeconds(0.5f);
        if (treasureExplore != null)
        {
            Destroy(treasureExplore);
            treasureExplore = null;
        }

        mView.Tips.SetActive(true);
        // The tips label shrinks from three times its size down to normal.
        iTween.ScaleFrom(mView.Tips, iTween.Hash("scale", Vector3.one * 3f, "time", 0.3F, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.4f);

        // Binding happens last, so the close callback becomes reachable only after the whole
        // sequence.
        UIEventListener.Get(mView.CloseBtnListener).onClick = closeDelegate;
    }


    /// <summary>
    /// The delay argument is not used; the base always receives 1.
    /// </summary>
    public override void ClosedUI(float delay = 0f)
    {
        if(closeDelegate != null)
        {
            closeDelegate = null;
        }
        UIEventListener.Get(mView.CloseBtnListener).onClick = null;

        if (mHeirloomObj != null)
        {
            Destroy(mHeirloomObj);
            mHeirloomObj = null;
        }
        if (mEffect != null)
        {
            Destroy(mEffect);
            mEffect = null;
        }

        gameObject.SetActive(false);
        base.ClosedUI(1f);
    }

    public void ShowLv(Heirloom heirloom, int addexp)
    {
        mView.Slider.gameObject.SetActive(true);
        // Vector3.down * -75 puts the description at y = +75, above where the no-progress case
        // places it.
        mView.HeirloomDsc.transform.localPosition = Vector3.down * -75.0f;
        // The level label shows the quality enum's numeric value.
        mView.Lv.text = string.Empty + (int)heirloom.GoodsQuality;

        // The float cast avoids integer division. For example, Count 3 and MaxCount 10 give 0.3
        // rather than 0.
        mView.Slider.value = heirloom.Count / (float)heirloom.MaxCount;

        mView.AddExp.text = "+" + addexp;

        // For example, Count 5 with addexp 5 gives 0 and shows the 920230003 hint. Count 8 with
        // addexp 5 gives 3 and shows the 920230004 hint.
        bool canLevelUp = (heirloom.Count - addexp) <= 0;
        if (canLevelUp)
        {
            mView.Tips.GetComponent<UILabel>().text = LTLocalization.Get(920230003);
        }
        else
        {
            mView.Tips.GetComponent<UILabel>().text = LTLocalization.Get(920230004);
        }
    }
}
