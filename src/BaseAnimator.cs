/*
 * Wraps the Spine skeleton component on the same GameObject, a SkeletonAnimation or else a
 * SkeletonGraphic, and plays, queues and stops animations on track 0. Init must run first. It
 * finds the components, can load new skeleton data from Resources, subscribes the four handlers to
 * the animation state, and sets the default mix to zero so animations switch without blending.
 * Each play call stores new start, end and complete callbacks. The state's handlers call them, but
 * end and complete only for the entry kept in _callbackEntry. The event callback is set separately
 * and survives play calls.
 */
using System;
using UnityEngine;
using Spine;
using Spine.Unity;

public abstract class BaseAnimator : MonoBehaviour
{
    protected const int DEFAULT_TRACK = 0;

    public SkeletonAnimation SkeletonAnimation{ get; set; }

    public SkeletonGraphic SkeletonGraphic{ get; set; }

    public string CurrentAnimation{ get; set; }

    /// <summary>
    /// Returns null when neither component was found. The methods below use it without a check, so
    /// the GameObject needs one of the two before Init.
    /// </summary>
    protected virtual Spine.AnimationState AnimationState
    {
        get
        {
            if (SkeletonAnimation != null)
            {
                return SkeletonAnimation.AnimationState;
            }
            else if (SkeletonGraphic != null)
            {
                return SkeletonGraphic.AnimationState;
            }
            return null;
        }
    }

    /// <summary>
    /// Every PlayAnimation call overwrites these, with null where no callback is given, so only the
    /// latest call's callbacks can run.
    /// </summary>
    private Action _startCallback{ get; set; }

    private Action _endCallback{ get; set; }

    private Action _completeCallback{ get; set; }

    private Action<string> _eventCallBack{ get; set; }

    // The entry whose End and Complete call the callbacks above: the last entry that a play
    // method set, so an entry that it replaced or that comes before it in a sequence calls none.
    private TrackEntry _callbackEntry{ get; set; }

    public virtual void Init(string skeletonDataPath = "")
    {
        SkeletonAnimation = GetComponent<SkeletonAnimation>();
        SkeletonGraphic = GetComponent<SkeletonGraphic>();

        if (!string.IsNullOrEmpty(skeletonDataPath))
        {
            AssignSkeletonDataAsset(skeletonDataPath);
        }

        // Removing first keeps a single subscription per handler when Init runs again on the same
        // state. Removing a handler that was never added does nothing.
        ClearEvent();
        SubscribeEvent();

        AnimationState.Data.DefaultMix = 0.0f;
    }

    public void AssignSkeletonDataAsset(string skeletonDataPath)
    {
        // The as cast gives null when the path loads nothing or another asset type. Clear drops
        // the asset's cached skeleton data so that Initialize(true) rebuilds from it.
        SkeletonDataAsset asset = Resources.Load(skeletonDataPath) as SkeletonDataAsset;

        if (SkeletonAnimation != null)
        {
            SkeletonAnimation.skeletonDataAsset = asset;
            SkeletonAnimation.skeletonDataAsset.Clear();
            SkeletonAnimation.Initialize(true);
        }
        else if (SkeletonGraphic != null)
        {
            SkeletonGraphic.skeletonDataAsset = asset;
            SkeletonGraphic.skeletonDataAsset.Clear();
            SkeletonGraphic.Initialize(true);
        }
    }

    public void SubscribeEvent()
    {
        AnimationState.Start += OnAnimationStart;
        AnimationState.End += OnAnimationEnd;
        AnimationState.Complete += OnAnimationComplete;
        AnimationState.Event += OnEvent;
    }

    public void ClearEvent()
    {
        AnimationState.Start -= OnAnimationStart;
        AnimationState.End -= OnAnimationEnd;
        AnimationState.Complete -= OnAnimationComplete;
        AnimationState.Event -= OnEvent;
    }

    public void OnAnimationStart(TrackEntry trackEntry)
    {
        // Runs for every entry that starts, queued ones included. A three-name sequence updates
        // CurrentAnimation and calls the start callback three times.
        CurrentAnimation = trackEntry.animation.Name;
        if (_startCallback != null)
        {
            _startCallback();
        }
    }

    public void OnAnimationEnd(TrackEntry trackEntry)
    {
        if (_endCallback != null && trackEntry == _callbackEntry)
        {
            _endCallback();
        }
    }

    public void OnAnimationComplete(TrackEntry trackEntry)
    {
        if (_completeCallback != null && trackEntry == _callbackEntry)
        {
            _completeCallback();
        }
    }

    public void OnEvent(TrackEntry trackEntry,Spine.Event e)
    {
        if (_eventCallBack != null)
        {
            _eventCallBack(e.Data.Name);
        }
    }

    #region events

    public void SetEventCallback(Action<string> eventCallBack)
    {
        _eventCallBack = eventCallBack;
    }

    #endregion events

    #region play/stop

    public virtual void PlayAnimation(string animation, bool loop = true, Action completeCallback = null, Action startCallback = null)
    {
        _startCallback = startCallback;
        // Reset before SetAnimation so that an End raised for the replaced entry during the call
        // cannot match. After the call, only the new entry matches.
        _callbackEntry = null;

        // A looping entry raises Complete at the end of every cycle and End only when it is
        // replaced or cleared. So loops bind the callback to End, and other entries bind it to
        // Complete, which then fires once.
        if (loop)
        {
            _completeCallback = null;
            _endCallback = completeCallback;
        }
        else
        {
            _completeCallback = completeCallback;
            _endCallback = null;
        }

        var animationState = AnimationState.SetAnimation(DEFAULT_TRACK, animation, loop);
        _callbackEntry = animationState;
        if (!loop)
        {
            // A track end of float.MaxValue keeps the entry on the track past its last frame, so
            // End comes only from a later replace or stop.
            animationState.TrackEnd = float.MaxValue;
        }
    }

    public virtual void PlayAnimation(string[] animations, bool loopInLastAnimation, Action completeCallback = null, Action startCallback = null)
    {
        _startCallback = startCallback;
        _callbackEntry = null;

        if (loopInLastAnimation)
        {
            _completeCallback = null;
            _endCallback = completeCallback;
        }
        else
        {
            _completeCallback = completeCallback;
            _endCallback = null;
        }
        
        // Only the last entry can loop; the entries before it hold their last frame until the next
        // one starts, and the callback rules above apply to the sequence as a whole, through its
        // last entry.
        for (int i = 0; i < animations.Length; i++)
        {
            var animationName = animations[i];

            // With {"A", "B", "C"} and true, A is set, B is queued, and C is queued looping and
            // kept as _callbackEntry, so the callback runs when C is later replaced. An empty
            // array leaves the track untouched and _callbackEntry null, so no end or complete
            // callback runs.
            if (i == 0)
            {
                var firstAnimation = AnimationState.SetAnimation(DEFAULT_TRACK, animationName, animations.Length == 1 && loopInLastAnimation);
                firstAnimation.TrackEnd = float.MaxValue;
                _callbackEntry = firstAnimation;
            }
            else if (i < animations.Length - 1)
            {
                // A delay of 0 starts each queued entry when the one before it reaches the end of
                // its animation.
                var nextAnimation = AnimationState.AddAnimation(DEFAULT_TRACK, animationName, false, 0.0f);
                nextAnimation.TrackEnd = float.MaxValue;
            }
            else
            {
                _callbackEntry = AnimationState.AddAnimation(DEFAULT_TRACK, animationName, i == animations.Length - 1 && loopInLastAnimation, 0.0f);
            }
        }
    }

    /// <summary>
    /// Queues after whatever is on the track without touching the callbacks or _callbackEntry. The
    /// queued entry can raise the start callback, but never end or complete.
    /// </summary>
    public void AppendAnimation(string animation, bool loop)
    {
        var animationState = AnimationState.AddAnimation(DEFAULT_TRACK, animation, loop, 0f);
        if (!loop)
        {
            animationState.TrackEnd = float.MaxValue;
        }
    }

    public void FlipAnimation(bool flip)
    {
        if (SkeletonAnimation != null)
        {
            SkeletonAnimation.Skeleton.FlipX = flip;
        }
        else if (SkeletonGraphic != null)
        {
            SkeletonGraphic.Skeleton.FlipX = flip;
        }
    }

    public void StopAnimation()
    {
        // Replaces the current entry with no mix. The replaced entry's End then runs a looping
        // play's callback if that entry is _callbackEntry.
        AnimationState.SetEmptyAnimation(DEFAULT_TRACK, 0f);
    }

    #endregion play/stop
}
