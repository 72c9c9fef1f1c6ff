/*
 * Base class for UI animations; its default Play only invokes the callback, without animating.
 */
using UnityEngine;
using System;

[Serializable]
public abstract class UIAnimation : MonoBehaviour
{
    virtual public void Play(Action callback = null)
    {
        callback();
    }
}
