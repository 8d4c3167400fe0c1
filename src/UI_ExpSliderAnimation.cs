/*
 * Animates a hero's experience bar after experience is gained. It fills the bar once for each
 * level gained, updates the level label with a pulse and an optional callback, then fills the
 * remaining experience over twenty short steps. A coroutine paces these steps, a particle effect
 * is attached to the slider thumb for the length of the animation, and a floating "+N" label rises
 * and fades.
 */
using System;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;
using UnityEngine;

public class UI_ExpSliderAnimation : MonoBehaviour {

    private bool mShouldStartFade = false;

    public UISlider ExpSlider;
    public UILabel CurLv;
    public UILabel ExpProgress;
    public GameObject LvUpNode;
    public GameObject LvUpWord;

    public GameObject AddExpNode;
    public UILabel AddExpValue;

    public void Reset() {
        ExpProgress.text = string.Empty;
        CurLv.text = string.Empty;
    }

    public void PlayAddExp(int heroId, int oriLv, int newLv, int oriExp, int newExp, int addExp, int addSpeed, UIEventListener.VoidDelegate lvUp = null) {
        if (ExpSlider == null) return;
        // Nothing plays when no slider is assigned, since every later step writes to ExpSlider.
        StartCoroutine(_PlayAddExp(heroId, oriLv, newLv, oriExp, newExp, addExp, addSpeed, lvUp));
    }

    private IEnumerator _PlayAddExp(int heroId, int oriLv, int newLv, int oriExp, int newExp, int addExp, int addSpeed, UIEventListener.VoidDelegate lvUp) {

        GameObject expAddEffect = GUIBridge.Instance.CreatEffect("Fx_ui_exp");
        if (expAddEffect != null) {
            expAddEffect.SetActive(false);
            // Parenting the effect to the slider thumb keeps it on the fill edge while the value
            // changes.
            expAddEffect.transform.parent = ExpSlider.thumb.transform;
            expAddEffect.transform.localScale = Vector3.one;
            expAddEffect.transform.localPosition = Vector3.zero;
            expAddEffect.SetActive(true);
        }

        CurLv.text = LTLocalization.Get(920000007, new object[] { oriLv });
        if (AddExpNode != null) {
            AddExpNode.SetActive(true);
            AddExpValue.gameObject.SetActive(true);
            if (AddExpValue != null) {
                AddExpValue.text = "+" + addExp;
            }
            ExpAddValueUp();
        }

        float oriTotalExp = GameUtils.GetHeroMaxExp(oriLv, heroId);//取得最大经验值
        int diffLv = newLv - oriLv;
        // The bar starts at the old fraction; for example, 30 of 100 gives 0.3.
        ExpSlider.value = oriExp / oriTotalExp;
        float newTotalExp = GameUtils.GetHeroMaxExp(newLv, heroId);//取得新的最大经验值
        float diffExp = 0f;
        
        // Without a level-up, the bar grows by the added experience. With a level-up, it is reset
        // to 0 at each new level, and afterwards only the experience held at the new level
        // (newExp) is left to show.
        if (diffLv <= 0) {//等级没有提升
            diffExp = addExp;
        } else {
            diffExp = newExp;
        }
        for (int i = 1; i <= diffLv; i++) { //每次要满格后重置经验之后再开始增加
            // Ten steps of 0.1, each 0.01 s apart, sweep the bar to full before it is reset to 0
            // for the next level.
            for (int j = 0; j < 10; j++) {
                ExpSlider.value += 0.1f;
                yield return new WaitForSeconds(0.01f);
            }
            ExpSlider.value = 0f;
            if (CurLv != null) {
                CurLv.text = LTLocalization.Get(920000007, new object[] { oriLv + i });
                Hashtable table = new Hashtable();
                table.Add("scale", Vector3.one * 1.5f);
                table.Add("time", 0.1f);
                table.Add("easetype", iTween.EaseType.easeOutCirc);
                iTween.ScaleTo(CurLv.gameObject,table);
                Hashtable table2 = new Hashtable();
                table2.Add("scale", Vector3.one);
                table2.Add("delay", 0.09f);
                table2.Add("time", 0.1f);
                table2.Add("easetype", iTween.EaseType.easeOutCirc);
                iTween.ScaleTo(CurLv.gameObject, table2);
            }
            if (lvUp != null) {
                // The callback runs once for each level gained and is passed a null object.
                lvUp(null);
            }
            if (diffLv > 0 && LvUpNode != null) {
                LvUpNode.SetActive(true);
                PlayLvUpTips();
            }
        }
        int count = 20;
        // The remaining experience is split into twenty equal steps, each divided by the new
        // level's maximum. For example, with no level-up, 30/100 and addExp 20 adds 0.01 per step
        // and ends at 0.5.
        float dalta = diffExp / 20;
        for (int j = 0; j < count; j++) {
            ExpSlider.value += dalta / newTotalExp;
            yield return new WaitForSeconds(0.01f);
        }

        Hero hero = Hero.HeroFetcher.GetHeroCopy(heroId);
        // After the bar finishes, the new level is checked for a free card.
        GUIBridge.Instance.CheckIfLvFreeCard(hero, hero.Icon, newLv, true);

        if(expAddEffect != null) {
            UnityEngine.Object.Destroy(expAddEffect);
            expAddEffect = null;
        }
    }

    #region pr
    /// <summary>
    /// 经验添加已经升级提示跳动
    /// </summary>
    private void PlayLvUpTips() {
        if (LvUpWord == null) {
            // When no word object is assigned, a child named "word" under LvUpNode is used
            // instead.
            LvUpWord = LvUpNode.transform.Find("word").gameObject;
            if (LvUpWord == null) return;
        }

        // Any running tween on the word is stopped first, so the pulses from several level-ups in
        // a row restart cleanly: the word scales up to 1.5x over 0.2 s and back to 1x starting at
        // 0.16 s.
        iTween.Stop(LvUpWord);
        Hashtable table = new Hashtable();
        table.Add("scale", Vector3.one * 1.5f);
        table.Add("delay", 0);
        table.Add("time", 0.2f);
        table.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleTo(LvUpWord, table);
        Hashtable table2 = new Hashtable();
        table2.Add("scale", Vector3.one);
        table2.Add("delay", 0.16f);
        table2.Add("time", 0.15f);
        table2.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleTo(LvUpWord, table2);
    }

    /// <summary>
    /// 经验提示数值升高
    /// </summary>
    private void ExpAddValueUp() {
        mShouldStartFade = true;
        AddExpValue.gameObject.SetActive(true);
        Hashtable table = new Hashtable();
        table.Add("position", new Vector3(-10f, 10f, 0f));
        table.Add("time", 0.7f);
        table.Add("islocal", true);
        // The label moves to local position (-10, 10) while its alpha tweens to 0, both over 0.7
        // s, so it drifts upward and fades out together.
        iTween.MoveTo(AddExpValue.gameObject, table);
        TweenAlpha.Begin(AddExpValue.gameObject, 0.7f, 0f, 0f);
    }
    #endregion
}
