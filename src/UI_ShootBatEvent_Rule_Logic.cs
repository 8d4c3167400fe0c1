/*
 * Fills one row of the shoot-bat event's rule list. OpenUI picks a model for the rule's bat type,
 * spawns it under the view's bat parent and sets its transform. It then writes the rule's name,
 * description and effect text, hides the divider on the last row, and only then opens the base
 * view.
 */
using UnityEngine;



public class UI_ShootBatEvent_Rule_Logic : BaseUIView

{
	private UI_ShootBatEvent_Rule_View mView;

	

	public UI_ShootBatEvent_Rule_Logic():base()

	{

	}

	

	public void OpenUI(UI_ShootBatEvent_Logic.RuleInfo rule, bool isLastRule)

	{

		mView = base.gameObject.GetComponent<UI_ShootBatEvent_Rule_View>();

		

		GameObject batInstance = null;

		// Both start at Vector3.one, so FlyMushroom, which never sets a position, stays at local
		// (1,1,1).
		Vector3 finalScaleVector = Vector3.one, finalposVector = Vector3.one;

		

		switch(rule.BatType)

		{

		case UI_ShootBatEvent_Bat.BatType.NormalBat:

			batInstance = AssetsBridge.Instance.ImmediateSpawn<GameObject >("firebat","firebat",mView.BatParent);

			// 0.9 × 120 gives a uniform local scale of 108; the model sits 71 units below the bat
			// parent's origin.
			finalScaleVector = Vector3.one * 0.9f * 120f;

			finalposVector = Vector3.down * 71f;

			break;

		case UI_ShootBatEvent_Bat.BatType.BlueBat:

			batInstance = AssetsBridge.Instance.ImmediateSpawn<GameObject >("firebat","firebat_lan",mView.BatParent);

			finalScaleVector = Vector3.one * 0.9f * 120f;

			finalposVector = Vector3.down * 71f;

			break;

		case UI_ShootBatEvent_Bat.BatType.GoldBat:

			batInstance = AssetsBridge.Instance.ImmediateSpawn<GameObject >("firebat","firebat_huang",mView.BatParent);

			finalScaleVector = Vector3.one * 0.9f * 120f;

			finalposVector = Vector3.down * 71f;

			break;

		case UI_ShootBatEvent_Bat.BatType.RedBat:

			batInstance = AssetsBridge.Instance.ImmediateSpawn<GameObject >("firebat","firebat_hong",mView.BatParent);

			finalScaleVector = Vector3.one * 0.9f * 120f;

			finalposVector = Vector3.down * 71f;

			break;

		case UI_ShootBatEvent_Bat.BatType.FlyMushroom:

			batInstance = AssetsBridge.Instance.ImmediateSpawn<GameObject >("mushroom_baby","mushroom_baby_lv_ui",mView.BatParent);

			finalScaleVector = Vector3.one * 0.9f * 120f;

			break;

		default:

			break;

		}

		

		// The local scale, position and rotation below are set relative to mView.BatParent.
		batInstance.transform.parent = mView.BatParent;

		batInstance.transform.localScale = finalScaleVector;

		batInstance.transform.localPosition = finalposVector;

		batInstance.transform.localEulerAngles = Vector3.zero;

		

		TSprite spriteRenderer = batInstance.transform.GetComponentInChildren<TSprite>();

		if(spriteRenderer != null)

		{

			spriteRenderer.SetLayer(5);

		}

		

		mView.BatName.text = rule.Name;

		mView.BatDesc.text = rule.Desc;

		mView.BatEffect.text = rule.Effect;

		// The divider is drawn only between rows, never under the final rule.
		mView.DivisionLine.gameObject.SetActive( ! isLastRule);

		

		base.OpenUI();

	}

	

	public override void ClosedUI(float delayTime = 1f)

	{

		base.ClosedUI(delayTime);

	}

}
