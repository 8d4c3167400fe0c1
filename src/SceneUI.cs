/*
 * A world-space overhead panel that stays hidden until one of its Show methods reveals a label,
 * sprite, boss level badge, progress bar or experience animation. Each Show method, and AddHeroExp
 * when an animation is assigned, sets mReady, which turns on the camera-facing behaviour in
 * Update. UpdateProgress only changes values, so ShowProgress must be called first to make the bar
 * visible.
 */
using UnityEngine;

public class SceneUI : MonoBehaviour {
    public UISprite Texture;                // 精灵.
    public UILabel ContentLabel;            // 内容.
    public UILabel BossLevel;               // Boss等级.
    public UITexture BossLvSprite;          // Boss等级显示的图标.
    public Texture[] BossLvTexture;         // Boss等级显示的图标.

    public GameObject ProgressNode;         // 进度条子节点.
    public UISlider ProgressSlider;         // 进度条.
    public UITexture ProgressTitleTex;      // 进度条标题纹理.
    public GameObject ProgressTimeNode;     // 进度条剩余时间子节点.
    public UILabel ProgressTimeMin;         // 进度条剩余时间分.
    public UILabel ProgressTimeSec;         // 进度条剩余时间秒.

    public UI_ExpSliderAnimation AddExpAnim;       // 加经验动画.

    /// <summary>
    /// Cached in Awake from Camera.main, so a main camera must exist when this component wakes.
    /// </summary>
    Transform mMainCamera = null;               // 主相机.
    /// <summary>
    /// Stays false until something is shown, so a hidden panel does not turn to face the camera.
    /// </summary>
    bool mReady = false;                        // 可用标志.

    /// <summary>
    /// The progress bar and content label start hidden, and the Show methods turn them back on.
    /// </summary>
    void Awake() {
        mMainCamera = Camera.main.transform;
        if (ProgressNode != null) {
            ProgressNode.SetActive(false);
        }
        if (ContentLabel != null) {
            ContentLabel.gameObject.SetActive(false);
        }
    }

    void Update() {
        if (mReady) {
            // LookAt turns the panel toward the camera, and then yaw is pinned to 180 so the panel
            // stays level with the scene. While DungeonsCamera exists and is rotating, yaw is left
            // as LookAt set it.
            transform.LookAt(mMainCamera);
            if (DungeonsCamera.Instance != null && !DungeonsCamera.Instance.InRotating) {
                transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, 180, transform.transform.eulerAngles.z);
            }
            else if (DungeonsCamera.Instance == null) {
                transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, 180, transform.transform.eulerAngles.z);
            }
        }
    }

    /// <summary>
    /// 显示文字.
    /// </summary>
    public void ShowLabel(string content) {
        ContentLabel.gameObject.SetActive(true);
        ContentLabel.text = content;
        ContentLabel.MakePixelPerfect();
        ContentLabel.transform.localScale = Vector3.one;
        ContentLabel.gameObject.SetActive(true);

        mReady = true;
    }

    /// <summary>
    /// 显示精灵纹理.
    /// </summary>
    public void ShowTexure(string name, bool noContent = true) {
        Texture.spriteName = name;
        Texture.gameObject.SetActive(true);

        Texture.MakePixelPerfect();
        // The sprite is scaled up five times after MakePixelPerfect, and its local yaw is turned
        // 180 degrees.
        Texture.transform.localScale = Vector3.one * 5;
        Texture.transform.localRotation = Quaternion.Euler(Vector3.up * 180);

        ContentLabel.gameObject.SetActive(!noContent);

        mReady = true;
    }

    /// <summary>
    /// 显示Boss图标和等级.
    /// </summary>
    public GameObject ShowBoss(int bossLv, int bossFightPoint, int teamFightPoint) {
        BossLevel.transform.parent.gameObject.SetActive(true);
        BossLevel.text = "" + bossLv;
        // With teamFightPoint 1000 and a ratio of 1.2, value1 is 1200 and value2 is 800. A boss at
        // 1200 or above is red and uses texture 2, a boss below 800 is green and uses texture 0,
        // and anything between is white and uses texture 1. The red check runs first, so it wins
        // if the ranges overlap.
        var value1 = teamFightPoint * GameSetting.Instance.SuppressionRatio;
        var value2 = teamFightPoint * (2 - GameSetting.Instance.SuppressionRatio);
        if (bossFightPoint >= value1) {
            BossLevel.color = Color.red;
            BossLvSprite.mainTexture = BossLvTexture[2];
        }
        else if(bossFightPoint < value2) {
            BossLevel.color = Color.green;
            BossLvSprite.mainTexture = BossLvTexture[0];
        }
        else {
            BossLevel.color = Color.white;
            BossLvSprite.mainTexture = BossLvTexture[1];
        }
        // The effect is parented under the badge and may be null. The caller receives it, so the
        // caller owns it.
        var effect = GUIBridge.Instance.CreatEffect("Fx_boss");
        if (effect != null) {
            effect.transform.SetParent(BossLevel.transform.parent);
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
        }

        mReady = true;

        return effect;
    }

    /// <summary>
    /// 显示进度条.
    /// </summary>
    public void ShowProgress(bool showTitleTex = false, bool showRemainTime = false) {

        mReady = true;
        ProgressNode.SetActive(true);
        // The bar starts full.
        ProgressSlider.value = 1;

        ProgressTitleTex.gameObject.SetActive(showTitleTex);
        ProgressTimeNode.gameObject.SetActive(showRemainTime);
    }

    /// <summary>
    /// 更新进度条.
    /// </summary>
    public void UpdateProgress(float progress) {
        ProgressSlider.value = progress;
    }

    /// <summary>
    /// 更新带有剩余时间的进度条.
    /// </summary>
    public void UpdateProgress(float progress, int minute, int second) {
        ProgressSlider.value = progress;
        if (ProgressTimeMin != null) {
            // Values up to 9 get a leading zero, so 5 becomes "05" and 12 stays "12".
            ProgressTimeMin.text = minute <= 9 ? "0" + minute : "" + minute;
        }
        if (ProgressTimeSec != null) {
            ProgressTimeSec.text = second <= 9 ? "0" + second : "" + second;
        }
    }

    /// <summary>
    /// 添加英雄经验.
    /// </summary>
    public void AddHeroExp(int heroId, int oriLv, int newLv, int oriExp, int newExp, int addExp, UIEventListener.VoidDelegate lvUp) {
        // Without an animation component, nothing is shown and mReady is left unchanged.
        if (AddExpAnim == null) {
            return;
        }

        mReady = true;
        AddExpAnim.gameObject.SetActive(true);
        AddExpAnim.PlayAddExp(heroId, oriLv, newLv, oriExp, newExp, addExp, (int)UI_Language.LID_Level_Up, lvUp);
    }
}
