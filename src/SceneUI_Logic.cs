/*
 * Places a world-space marker that can show a text label, a sprite, a boss level, a progress bar
 * with a countdown and a hero exp animation, and keeps it facing the main camera. Awake caches the
 * view and the camera and hides the label and the progress node. Nothing turns toward the camera
 * until a Show method or AddHeroExp sets mReady. The public methods fetch the view themselves if
 * it is still null, so they can run before Awake.
 */
using UnityEngine;

public class SceneUI_Logic : MonoBehaviour {
    //提示界面组件
    private SceneUI_View mView;

    //主摄像机
    private Transform mMainCamera;

	//是否朝向摄像机准备好
	private bool mReady = false;

    void Awake()
    {
        mView = gameObject.GetComponent<SceneUI_View>();
        
		// The camera transform is read once here, so a later change of main camera is not
		// followed.
		mMainCamera = Camera.main.transform;

		if(mView.ProgressNode != null)
		{
			mView.ProgressNode.SetActive(false);
		}
		if(mView.ContentLabel != null)
		{
			mView.ContentLabel.gameObject.SetActive(false);
		}
    }

    void Update()
    {
		if(mReady)
		{
	        // LookAt aims the forward axis at the camera, then the yaw is fixed to 180. The full
	        // LookAt rotation is kept only while a DungeonsCamera exists and is rotating.
	        transform.LookAt(mMainCamera);

			if (DungeonsCamera.Instance != null && !DungeonsCamera.Instance.InRotating)
			{
				transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, 180f, transform.transform.eulerAngles.z);
			}
			else if (DungeonsCamera.Instance == null)
			{
				transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, 180f, transform.transform.eulerAngles.z);
			}
		}
    }

    public void ShowLabel(string content)
    {
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		mView.ContentLabel.applyGradient = false;
		mView.ContentLabel.gameObject.SetActive(true);
        mView.ContentLabel.text = content;
		// MakePixelPerfect sizes the widget to its content, and the scale is then reset to one.
		mView.ContentLabel.MakePixelPerfect();
		mView.ContentLabel.transform.localScale = Vector3.one;
        mView.ContentLabel.gameObject.SetActive(true);
		mReady = true;
    }

	public void ShowTexure(string name, bool noContent = true)
	{
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		mView.Texture.spriteName = name;
		mView.Texture.gameObject.SetActive(true);
		mView.Texture.MakePixelPerfect();
		// The sprite is scaled five times and turned 180 degrees about Y. The label is shown only
		// when noContent is false.
		mView.Texture.transform.localScale = Vector3.one * 5;
		mView.Texture.transform.localRotation = Quaternion.Euler(Vector3.up * 180);
		mView.ContentLabel.applyGradient = false;
		mView.ContentLabel.gameObject.SetActive(!noContent);
		mReady = true;
	}

	public void SetChestEventShow()
	{
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		// Chest layout: the label sits 130 units below and the sprite 170 above.
		mView.ContentLabel.transform.localPosition = Vector3.down * 130;
		mView.Texture.transform.localPosition = Vector3.up * 170;
	}

    public void ShowWordTitle(string name, bool isEnemy = false)
    {
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
        mView.ContentLabel.text = name;
        mView.ContentLabel.applyGradient = false;
        mView.ContentLabel.effectStyle = UILabel.Effect.Outline8;
        mView.Texture.gameObject.SetActive(false);
        mView.ContentLabel.gameObject.SetActive(true);
		// Enemy titles get a tint and all others are white. All children of the label are hidden,
		// and the enemy marker follows isEnemy.
		mView.ContentLabel.color = isEnemy ? new Color(1, 105f / 255f, 70f / 255f) : Color.white;
		for(int i = 0; i < mView.ContentLabel.transform.childCount; i++)
		{
			mView.ContentLabel.transform.GetChild(i).gameObject.SetActive(false);
		}
		if(mView.enemy != null)
		{
			mView.enemy.gameObject.SetActive(isEnemy);
		}
		mReady = true;
    }

	public GameObject ShowBoss(int bossLv, int bossFightPoint, int teamFightPoint)
	{
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		mView.BossLevel.transform.parent.gameObject.SetActive(true);
		mView.BossLevel.text = LTLocalization.Get(920000007, bossLv.ToString());


		// With SuppressionRatio 0.8 and a team of 1000, the bounds are 800 and 1200, so a boss of
		// 900 is red and a boss of 700 is green. With a ratio of 1.2, the bounds are 1200 and 960,
		// so a boss of 1000 is white.
		float suppressionMin = teamFightPoint * GameSetting.Instance.SuppressionRatio;
		float suppressionMax = teamFightPoint * (2f - GameSetting.Instance.SuppressionRatio);
		if(bossFightPoint >= suppressionMin)
		{
			mView.BossLevel.color = Color.red;
		}
		else if(bossFightPoint < suppressionMax)
		{
			mView.BossLevel.color = Color.green;
		}
		else
		{
			mView.BossLevel.color = Color.white;
		}
		// The effect may be null. When present, it is parented under the level's parent at zero
		// offset and unit scale, and it is returned to the caller.
		GameObject eq = GUIBridge.Instance.CreatEffect("Fx_boss");
		if(eq != null)
		{
			eq.transform.SetParent(mView.BossLevel.transform.parent);
			eq.transform.localPosition = Vector3.zero;
			eq.transform.localScale = Vector3.one;
		}
		mReady = true;
		return eq;
	}

    public void ShowProgress(bool showTitleTex = false, bool showRemainTime = false)
    {
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		mReady = true;

        mView.ProgressNode.SetActive(true);
        // Each call resets the progress bar to full.
        mView.ProgressSlider.value = 1f;
        mView.ProgressTitleTex.gameObject.SetActive(showTitleTex);
		mView.ProgressTimeNode.gameObject.SetActive(showRemainTime);
    }

    public void UpdateProgress(float progress)
    {
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
        mView.ProgressSlider.value = progress;
    }

	public void UpdateProgress(float progress, int minute, int second)
	{
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		mView.ProgressSlider.value = progress;
		if(mView.ProgressTimeMin != null)
		{
			// Pads to two digits, so 5 becomes "05" and 12 stays "12".
			mView.ProgressTimeMin.text = minute <= 9 ? "0" + minute : minute + string.Empty;
		}
		if(mView.ProgressTimeSec != null)
		{
			mView.ProgressTimeSec.text = second <= 9 ? "0" + second : second + string.Empty;
		}
	}

	public void AddHeroExp(int heroId, int oriLv, int newLv, int oriExp, int newExp, int addExp, UIEventListener.VoidDelegate lvUp)
	{
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		// Returns without setting mReady when no exp animation is assigned.
		if(mView == null || mView.AddExpAnim == null)
		{
			return;
		}
		mReady = true;
		mView.AddExpAnim.gameObject.SetActive(true);
		mView.AddExpAnim.PlayAddExp(heroId, oriLv, newLv, oriExp, newExp, addExp, 27, lvUp);
	}

	public void HideTexture()
	{
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		mView.Texture.gameObject.SetActive(false);
	}

    public void HideProgress()
    {
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
        mView.ProgressNode.SetActive(false);
    }

	public void ActiveContent()
	{
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		mView.ContentLabel.applyGradient = false;
		mView.ContentLabel.gameObject.SetActive(true);
	}

	public void SetTextureInfo(UIAtlas atlas, UIBasicSprite.Type spriteType)
	{
		if(mView == null)
		{
			mView = gameObject.GetComponent<SceneUI_View>();
		}
		mView.Texture.atlas = atlas;
		mView.Texture.type = spriteType;
	}
}
