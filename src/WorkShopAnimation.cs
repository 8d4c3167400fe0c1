/*
 * Plays a collapse effect on a building with NGUI tweens, started from a debug button. The first
 * child mesh bobs by 0.06 local units, and the object rocks 25 degrees either way about Y; both
 * loop in 0.1 s ping-pongs. After 1 s the object also slides 3.6 world units down over 8 s. Each
 * call adds new tween components instead of reusing the earlier ones.
 */
using CalraRia;
using UnityEngine;

public class WorkShopAnimation : MonoBehaviour{

    public void WordShopDownAnimation () {
        GameObject workShopMesh = transform.GetChild(0).gameObject;
	  
        TweenPosition workShopmMshMove = workShopMesh.AddComponent<TweenPosition>();
        
        // The range is centred on the current local position, so the mesh shakes around where it
        // stands.
        workShopmMshMove.from = workShopMesh.transform.localPosition +  Vector3.up * 0.0600f;
        workShopmMshMove.to = workShopMesh.transform.localPosition + Vector3.down *0.0600f;
        
        workShopmMshMove.duration = 0.1f;
        
        workShopmMshMove.style = UITweener.Style.PingPong;
        
        workShopmMshMove.PlayForward();
        
        
        TweenRotation workShopRoller = gameObject.AddComponent<TweenRotation>();


        workShopRoller.from   = transform.localEulerAngles - Vector3.up * 25;
        workShopRoller.to     = transform.localEulerAngles + Vector3.up * 25;
        
        workShopRoller.duration = 0.1f;
        
        workShopRoller.style = UITweener.Style.PingPong;
        
        workShopRoller.PlayForward();
        
        
        TweenPosition workShopmMshFlyAway = gameObject.AddComponent<TweenPosition>();

        workShopmMshFlyAway.from           =transform.localPosition;

        // The drop target is computed in world space, then converted into the parent's local space
        // to match the localPosition used for from.
        workShopmMshFlyAway.to             = transform.parent != null ? transform.parent.InverseTransformPoint(transform.position - Vector3.up * 3.6f) : transform.position - Vector3.up * 3.6f;
        
        workShopmMshFlyAway.duration       =8f;

        workShopmMshFlyAway.delay          =1f;

        workShopmMshFlyAway.style          =UITweener.Style.Once;

        workShopmMshFlyAway.PlayForward();
    }

    private void DestroyWorkShop(GameObject wordShop)
    {
        wordShop.SetActive(false);

        Destroy(wordShop);

        wordShop = null;
    }

    void OnGUI()
    {
        // OnGUI draws the button on every GUI pass, and each click starts another set of tweens.
        if (GUILayout.Button("测试~~~~~~"))
        {
            WordShopDownAnimation();
        }
    }
}
