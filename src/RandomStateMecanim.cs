/*
 * A state behaviour that, on each entry, writes a random integer from 0 to maxRandomState
 * inclusive into the animator's "state" parameter.
 */
using System;
using UnityEngine;

public class RandomStateMecanim : StateMachineBehaviour
{
    public int maxRandomState;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        // The integer Range excludes its upper bound, hence the + 1. With 2 this gives 0, 1 or 2.
        var state = UnityEngine.Random.Range(0, maxRandomState + 1);
        animator.SetInteger("state", state);
    }
}
