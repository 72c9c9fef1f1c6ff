/*
 * Names the waiter's animations and, in Init, starts one right after the base animator is
 * initialized with an empty name.
 */
using UnityEngine;

public class WaiterAnimationType
{
    public const string Idle = "Idle";
    public const string IdleHold = "IdleHold";
    public const string KitchenTransition = "KitchenTransition";
    public const string RestaurantTransition = "RestaurantTransition";
}

public class WaiterAnimator : BaseAnimator
{
    public void Init(string animation, bool loop = true)
    {
        base.Init(string.Empty);
        PlayAnimation(animation, loop, null, null);
    }
}
