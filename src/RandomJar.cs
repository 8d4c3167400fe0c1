/*
 * Each time the attached animator state is entered, a random integer from 1 to 6 is written to the
 * Animator's "Random" parameter.
 */
using UnityEngine;

public class RandomJar : StateMachineBehaviour
{
    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the maximum, which is why 7 is passed.
    /// </summary>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //play a random  animation from 1-6
        animator.SetInteger("Random", Random.Range(1, 7));
    }
}
