/*
 * Restarts an animation state from its beginning on layer 0 every replayInterval seconds, without
 * end. It uses the assigned Animator, or else the one on this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReplayTraffic : MonoBehaviour
{
    public float replayInterval = 1f;
    public Animator animator;
    public string animationClipName;

    void Start()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        
        StartCoroutine(ReplayAnimationCoroutine());
    }

    IEnumerator ReplayAnimationCoroutine()
    {
        while (true)
        {
            
            yield return new WaitForSeconds(replayInterval);

           
            // A normalized time of 0 restarts the state even while it is already playing.
            animator.Play(animationClipName, 0, 0f);
        }
    }
}
