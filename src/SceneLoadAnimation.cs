/*
 * A base scene transition with no visuals: FadeIn and FadeOut report completion at once.
 * Subclasses override them and call the protected notifiers when their own animation ends.
 */
using System;
using UnityEngine;

public class SceneLoadAnimation : MonoBehaviour
{
    public Action FadeInFinished;
    public Action FadeOutFinished;

    public virtual void FadeIn()
    {
        OnFadeInFinished();
    }

    public virtual void FadeOut()
    {
        OnFadeOutFinished();
    }

    protected void OnFadeInFinished()
    {
        if (FadeInFinished != null)
        {
            FadeInFinished();
        }
    }

    protected void OnFadeOutFinished()
    {
        if (FadeOutFinished != null)
        {
            FadeOutFinished();
        }
    }

}
