/*
 * Plays pet animations. Init loads the skeleton data for a customization id, then plays the given
 * animation. PetAnimationType lists the names.
 */
using UnityEngine;
using Spine;

public class PetAnimationType
{
    public const string Idle = "Idle";
    public const string IdleHold = "IdleHold";
    public const string HeartGood = "HeartGood";
    public const string HeartGreat = "HeartGreat";
    public const string Excited = "Excited";
    public const string Sad = "Sad";
    public const string Ready = "Ready";
    public const string Walk = "Walk";
    public const string SadWalk = "SadWalk";
}

public class PetAnimator : BaseAnimator
{
    int _currentPetId;

    public void Init(int customizationId, string animation, bool loop = true)
    {
        // Skeleton data is reloaded only when the id differs from the last one. The id starts at
        // 0, so a first call with id 0 skips loading and the base Init.
        if (_currentPetId != customizationId)
        {
            _currentPetId = customizationId;
            Init("Animations/SkeletonData/Pet/customization_" + customizationId + "_SkeletonData");
        }

        PlayAnimation(animation, loop);
    }
}
