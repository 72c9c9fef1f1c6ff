/*
 * Constant names for UI animation states; each value is the same as its field name.
 */
using UnityEngine;

public class UIAnimationType
{
    public const string None = "None";
    public const string Idle = "Idle";
    public const string Transition = "Transition";
    public const string TransitionIn = "TransitionIn";
    public const string TransitionOut = "TransitionOut";
    public const string Loop = "Loop";
    public const string ShinyTransitionIn = "ShinyTransitionIn";
    public const string ShinyLoop = "ShinyLoop";
}
