using System;
using UnityEngine;

public class SceneLoadAnimation : MonoBehaviour
{
    public Action FadiInFinished;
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
        if (FadiInFinished != null)
        {
            FadiInFinished();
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
