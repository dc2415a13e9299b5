/*
 * Makes this object's Animator replay its "Laugh" state every repeatTime seconds until stopped,
 * after setting endY on its BobbleStateBehaviour if it has one. Laugh starts the looping coroutine
 * and StopLaugh cancels it, then plays "Default".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SkellyLaugh : MonoBehaviour
{
    Animator animator;
    WaitForSeconds laughWaitSeconds;
    Coroutine coroutine;

    public float bobblingY = 0.4f;
    public float repeatTime = 3;

    public void Laugh()
    {
        BobbleStateBehaviour bobble = animator.GetBehaviour<BobbleStateBehaviour>();
        if(bobble) bobble.endY = bobblingY;
        // The wait is rebuilt on each call, so a changed repeatTime takes effect at the next
        // Laugh.
        this.laughWaitSeconds = new WaitForSeconds(this.repeatTime);
        // A laugh already running is stopped, so StopLaugh can always end the one left.
        if(this.coroutine != null) StopCoroutine(this.coroutine);
        this.coroutine = StartCoroutine(WaitAndLaugh());
    }

    public void StopLaugh()
    {
        if(this.coroutine != null)
        {
            StopCoroutine(this.coroutine);
            this.coroutine = null;
        }
        this.animator.Play("Default");
    }

    void Awake()
    {
        this.animator = GetComponent<Animator>();
    }

    IEnumerator WaitAndLaugh()
    {
        while(true)
        {
            // The first laugh comes only after one full wait, which is 3 seconds with the default
            // repeatTime.
            yield return this.laughWaitSeconds;
            this.animator.Play("Laugh");
        }
    }
}
