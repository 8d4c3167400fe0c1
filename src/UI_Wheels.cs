/*
 * Runs a spinning search animation made of rotating circles, a scroll view nudged on a timer and a
 * bobbing middle object. StartRecycle begins it and StopRecycle ends it; isSearching picks whether
 * the circle tweens and side effects are started or stopped, or, when false on stop, the middle
 * returns to rest and HideWheels swaps this wheel for the result wheel. Update drives the
 * scrolling from the beStart flag that both methods set. Awake must run first, because it
 * allocates the effect array and records the middle's rest position.
 */
using WelbeDex.Classes.Condition;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Wheels : MonoBehaviour
{
    public UIDragScrollView scrollView;
    public TweenRotation[] Circles;
    /// <summary>
    /// Three spawned effects, filled by StartRecycle and destroyed by StopRecycle when searching.
    /// </summary>
    private GameObject[] mMoveEffects;
    public SpringPanel mSpringPanel;
    public GameObject mMiddle;
    /// <summary>
    /// Rest position captured in Awake; both the bobbing path and the return move are built around
    /// it.
    /// </summary>
    private Vector3 mMiddlePosition;
    public Transform mResultEffect;
    private const float SCROLLTIME = 0.1f;
    public GameObject ResultWheel;
    private bool beStart;
    private string[] SearchWheelsPics = new string[] { "search1", "search2", "search3" };
    private string SearchSucceed = "souxunduishou3";
    private string[] EffectNames = new string[] { "Fx_ui_pvp_search_middle", "Fx_ui_pvp_search_particle_r", "Fx_ui_pvp_search_particle_l" };
    /// <summary>
    /// Countdown in seconds to the next scroll nudge, reset to 0.1 after each one.
    /// </summary>
    private float delta = 0.1f;

    private void Awake()
    {
        this.mMoveEffects = new GameObject[3];
        this.mMiddlePosition = this.mMiddle.transform.localPosition;
    }

    private void Start()
    {
    }

    private void Update()
    {
        // While running, sends OnScroll with 2 about every 0.1 seconds: delta falls by frame time
        // and the nudge fires on the first frame it is zero or below.
        if (this.beStart)
        {
            if (this.delta > 0f)
            {
                this.delta -= Time.deltaTime;
            }
            else
            {
                this.delta = 0.1f;
                this.scrollView.SendMessage("OnScroll", 2f);
            }
        }
    }

    public void StartRecycle(bool isSearching)
    {
        if (isSearching)
        {
            Transform transform = base.transform.Find("move");
            for (int i = 0; i < this.Circles.Length; i++)
            {
                this.Circles[i].duration = 0.1f;
                this.Circles[i].enabled = true;
            }
            // Effect 0 sits 80 units below; effects 1 and 2 take the positions of the first two
            // circles, so Circles needs at least two entries.
            for (int j = 0; j < 3; j++)
            {
                this.mMoveEffects[j] = GUIBridge.Instance.CreatEffect(this.EffectNames[j], Vector3.zero, Quaternion.Euler(Vector3.zero), base.transform.parent);
                if (this.mMoveEffects[j] != null)
                {
                    this.mMoveEffects[j].transform.parent = base.transform.parent;
                    if (j > 0)
                    {
                        this.mMoveEffects[j].transform.localPosition = this.Circles[j - 1].transform.localPosition;
                    }
                    else
                    {
                        this.mMoveEffects[j].transform.localPosition = Vector3.down * 80f;
                    }
                    this.mMoveEffects[j].transform.localScale = Vector3.one;
                    this.mMoveEffects[j].SetActive(true);
                }
            }
            // The path goes down 2 units, back, up 2 and back, looped linearly at speed 100, so
            // the middle bobs around its rest position.
            Vector3[] path = new Vector3[] { this.mMiddlePosition, this.mMiddlePosition - (Vector3.up * 2f), this.mMiddlePosition, this.mMiddlePosition + (Vector3.up * 2f), this.mMiddlePosition };
            iTween.MoveTo(this.mMiddle, iTween.Hash(new object[] { "islocal", true, "path", path, "speed", 100f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear, "movetopath", false }));
        }
        // Runs on every start: resets the timer, sends a first OnScroll with 1, sets the flag
        // Update reads, and disables the spring panel until StopRecycle enables it again.
        this.delta = 0.1f;
        this.scrollView.SendMessage("OnScroll", 1f);
        this.beStart = true;
        this.mSpringPanel.enabled = false;
    }

    public void StopRecycle(bool isSearching)
    {
        // Cleared first so Update sends no further scroll nudges.
        this.beStart = false;
        if (isSearching)
        {
            for (int i = 0; i < this.Circles.Length; i++)
            {
                this.Circles[i].enabled = false;
            }
            // Null slots, left where creation returned null, are skipped.
            for (int j = 0; j < 3; j++)
            {
                if (this.mMoveEffects[j] != null)
                {
                    this.mMoveEffects[j].SetActive(false);
                    UnityEngine.Object.Destroy(this.mMoveEffects[j]);
                }
            }
            UtilPlaySound component = base.transform.GetComponent<UtilPlaySound>();
            if (component)
            {
                component.Stop();
            }
        }
        else
        {
            // When not searching, the middle's loop is stopped and it moves back to rest over 1.3
            // seconds while HideWheels runs.
            iTween.Stop(this.mMiddle);
            iTween.MoveTo(this.mMiddle, iTween.Hash(new object[] { "islocal", true, "position", this.mMiddlePosition, "time", 1.3f, "easetype", iTween.EaseType.linear }));
            // Started only while active, since Unity cannot start a coroutine on an inactive
            // object.
            if (base.gameObject.activeSelf)
            {
                base.StartCoroutine(this.HideWheels());
            }
        }
        // Springs the clipped panel toward this wheel: the point is taken in panel space, axes the
        // scroll view cannot move keep the panel's own position, y is negated, and the spring runs
        // with strength 4.
        UIPanel panel = this.mSpringPanel.GetComponent<UIPanel>();
        if ((panel != null) && (panel.clipping != UIDrawCall.Clipping.None))
        {
            UIScrollView panelScrollView = panel.GetComponent<UIScrollView>();
            Vector3 target = panel.cachedTransform.InverseTransformPoint(base.transform.position);
            if (!panelScrollView.canMoveHorizontally)
            {
                target.x = panel.cachedTransform.localPosition.x;
            }
            if (!panelScrollView.canMoveVertically)
            {
                target.y = panel.cachedTransform.localPosition.y;
            }
            target.y = -target.y;
            SpringPanel.Begin(panel.cachedGameObject, target, 4f);
        }
        this.mSpringPanel.enabled = true;
    }

    /// <summary>
    /// Prepares the flash effect hidden and silent under mResultEffect, waits 1.5 seconds, then
    /// shows the result wheel with the flash and its sound, destroys the flash 2 seconds later and
    /// hides this wheel. If the effect cannot be created, an empty named object is used instead, so
    /// the later steps need no null checks.
    /// </summary>
    private IEnumerator HideWheels()
    {
        GameObject resultEffect = GUIBridge.Instance.CreatEffect("Fx_ui_pvp_search_flash");
        if (resultEffect == null)
        {
            resultEffect = new GameObject("ERROR_Fx_ui_pvp_search_flash");
        }
        resultEffect.transform.parent = this.mResultEffect;
        resultEffect.transform.localScale = Vector3.one;
        resultEffect.transform.localPosition = Vector3.zero;
        resultEffect.SetActive(false);
        UtilPlaySound effSound = resultEffect.GetComponent<UtilPlaySound>();
        if (effSound != null)
        {
            effSound.Stop();
        }
        yield return new WaitForSeconds(1.5f);
        this.ResultWheel.SetActive(true);
        resultEffect.SetActive(true);
        if (effSound != null)
        {
            effSound.Play();
        }
        UnityEngine.Object.Destroy(resultEffect, 2f);
        base.gameObject.SetActive(false);
    }
}
