/*
 * Animator state behaviour that caches the object's TSprite and current clip info when a state is
 * entered.
 */
using UnityEngine;


public class TsetSprite : StateMachineBehaviour
{
    TSprite sprite;
    AnimatorClipInfo[] info;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // OnStateUpdate uses this field, so it depends on OnStateEnter having run first for the
        // state.
        sprite = animator.transform.GetComponent<TSprite>();
        

        info =animator.GetCurrentAnimatorClipInfo(layerIndex);

    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs on every frame the state stays active, so Idle is requested again each frame.
        sprite.AnimationPlay(WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.Idle, true);
        
    }
}
