/*
 * Loads a named UI skeleton from Resources and plays one animation on it. CollectAnimationType
 * holds two animation names.
 */
using UnityEngine;
using Spine;

public class CollectAnimationType
{
    public const string Ready = "Ready";
    public const string Open = "Open";
}

public class CollectAnimator : BaseAnimator
{
    public void Init(string animatorName, string animation, bool loop = true)
    {
        Init("Animations/SkeletonData/UI/" + animatorName);

        PlayAnimation(animation, loop);
    }
}
