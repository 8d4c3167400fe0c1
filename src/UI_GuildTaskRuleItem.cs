using UnityEngine;

public class UI_GuildTaskRuleItem : MonoBehaviour {
	
	public UILabel RuleName;
	
	public UILabel SuccessRate;
	
	public UILabel Request;
	
	/// <summary>
	/// 设置规则Item的值
	/// </summary>
	/// <param name="ruleName">Rule name.</param>
	/// <param name="addSuccessRate">Add success rate.</param>
	/// <param name="request">Request.</param>
	public void SetValue(string ruleName,int addSuccessRate,string request)
	{
		RuleName.text = ruleName;
		SuccessRate.text = "成功率+" + addSuccessRate + "%";
		// The color-coded NGUI markup here uses two closing tags, one more than it opens.
		Request.text = "[E19A4A]需求 [-] " + request + "[-]";
		
	}
	
}
