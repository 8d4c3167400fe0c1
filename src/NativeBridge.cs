/*
 * Shows a store-rating prompt once for each OnEvaluate call, because ShowEvaluate clears the flag
 * before opening the dialog. Confirming closes the tip and then, if a server app ID is set, opens
 * this app's page in the Google Play store app through an Android intent.
 */
using UnityEngine;
using ElvaZoEngine.Pojo.Json;

public class NativeBridge : MonoBehaviour {
	private bool mIsShow = false;
	public void OnEvaluate(){
		this.mIsShow = true;
	}

	public void ShowEvaluate(){
		if(mIsShow){
			this.mIsShow = false;
			string strCancle = LTLocalization.Get(920190004);
			string strOK = LTLocalization.Get(920190005);
			GUIBridge.Instance.ShowConfirmTips(strOK,strCancle,	_OnEvaluate,_CancleEvaluate);
		}
	}
	private void _CancleEvaluate(GameObject btn) {
		GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
	}
	private void _OnEvaluate(GameObject btn) {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
		this.OpenAppShop(ServerSetting.Instance.AppID);
	}

	private void OpenAppShop(string appid){
		// The app ID only gates the call; the store page is built from the bundle identifier
		// instead.
		if(string.IsNullOrEmpty(appid)) {
            return;
		}
        RateToOther(Application.bundleIdentifier, "com.android.vending");
    }

    public static void RateToOther(string appPkg, string marketPkg)
    {
		if(!Application.isEditor)
		{
	        AndroidJavaClass aj = new AndroidJavaClass("android.content.Intent");
	        AndroidJavaObject it = new AndroidJavaObject("android.content.Intent");
	        it.Call<AndroidJavaObject>("setAction", aj.GetStatic<string>("ACTION_VIEW"));
	        AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri");
	
	        AndroidJavaObject url = uri.CallStatic<AndroidJavaObject>("parse", "market://details?id=" + appPkg);
	        it.Call<AndroidJavaObject>("setData", url);
	
	        it.Call<AndroidJavaObject>("setPackage", marketPkg);
	        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	        AndroidJavaObject obj = up.GetStatic<AndroidJavaObject>("currentActivity");
	        obj.Call("startActivity", it);
		}
	}

}
