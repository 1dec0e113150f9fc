/*
 * Invokes the assigned endAction callback when AnimationEnd is called, if set.
 */
using System;
using UnityEngine;

public class AnimEndTrigger : MonoBehaviour
{
    public Action endAction;

    public void AnimationEnd()
    {
        endAction?.Invoke();
    }
}
