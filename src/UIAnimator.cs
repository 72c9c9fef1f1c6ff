/*
 * Subclass of BaseAnimator that declares no members of its own.
 */
using UnityEngine;

public class UIAnimator : BaseAnimator
{
   
}
