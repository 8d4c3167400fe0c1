/*
 * Drives one chat channel tag that has two child states, selected and not selected, whose titles
 * and counts are kept in step. SetDelegate puts one click handler on both states, SetChooseState
 * switches between them, and UpdateNum writes the same text to both count labels. SetTagLockState
 * and SetTagUnlockState force the unselected state and switch the lock icon, that state's button
 * and collider, and the title's text and outline colors.
 */
using UnityEngine;

public class UI_GuildChatTag : MonoBehaviour {
	public GameObject ChooseState;
	public UILabel ChooseStageTitle;
	public UILabel ChooseStageNum;
	public GameObject NotChooseState;
	public UILabel NotChooseStageTitle;
	public UILabel NotChooseStageNum;

	public UISprite LockIcon; 
	 
	//锁住状态下文字的颜色
	private Color mLockLabelColor = new Color(0.79607844f,0.79607844f,0.79607844f,1);
	//锁住状态下文字的描边颜色
	private Color mLockLabelOutLineColor = new Color(0.1254902f,0.1254902f,0.1254902f,1);
	//解锁状态下文字的颜色
	private Color mUnlockLabelColor = new Color(0.88235295f,0.70980394f,0.4862745f,1);
	//解锁状态下文字的描边颜色
	private Color mUnlockLabelOutLineColor = new Color(0.43529412f,0.26666668f,0.05490196f,1);
	
	/// <summary>
	/// 初始化点击事件回调
	/// </summary>
	/// <param name="clickDelegate">Click delegate.</param>
	public void SetDelegate(UIEventListener.VoidDelegate clickDelegate){
		// Putting the same delegate on both states means a click reaches it whichever state is
		// visible.
		UIEventListener.Get(this.NotChooseState).onClick = clickDelegate;
		UIEventListener.Get(this.ChooseState).onClick = clickDelegate;
	}
	
	/// <summary>
	/// 刷新选中状态
	/// </summary>
	/// <param name="slected">If set to <c>true</c> slected.</param>
	public void SetChooseState(bool slected){
		ChooseState.SetActive(slected);	
		NotChooseState.SetActive(!slected);
	}
	
	/// <summary>
	/// 刷新频道类型的数量
	/// </summary>
	/// <param name="numInfo">Number info.</param>
	public void UpdateNum(string numInfo){
		ChooseStageNum.text= numInfo;
		NotChooseStageNum.text = numInfo;
	}

	/// <summary>
	/// 设置标签为锁定状态,锁显示可见
	/// </summary>
	public void SetTagLockState()
	{
		LockIcon.gameObject.SetActive(true);
		ChooseState.SetActive(false);	
		NotChooseState.SetActive(true);	
		
		// Locking moves the unselected title to x = 10, and SetTagUnlockState does not move it
		// back.
		Vector3 newPos=	NotChooseStageTitle.transform.localPosition;
		newPos.x=10f;
		NotChooseStageTitle.transform.localPosition = newPos;
		GUIBridge.DeactiveBtn(this.NotChooseState, false, Color.white);
		GUIBridge.DeactiveCollider(this.NotChooseState);
		//设置字的锁定状态
		this.NotChooseStageTitle.color = mLockLabelColor;
		this.NotChooseStageTitle.effectColor = mLockLabelOutLineColor;
		this.NotChooseStageTitle.effectStyle = UILabel.Effect.Outline8;
	}
	
	/// <summary>
	/// 设置标签为解锁状态
	/// </summary>
	public void SetTagUnlockState()
	{
		LockIcon.gameObject.SetActive(false);
		ChooseState.SetActive(false);	
		NotChooseState.SetActive(true);
		GUIBridge.ActiveBtn(this.NotChooseState, false, Color.white);
		GUIBridge.ActiveCollider(this.NotChooseState);
		//设置字的解锁状态
		this.NotChooseStageTitle.color = mUnlockLabelColor;
		this.NotChooseStageTitle.effectColor = mUnlockLabelOutLineColor;
		this.NotChooseStageTitle.effectStyle = UILabel.Effect.Outline8;
	}
}
