/*
 * Plays each NPC animation together with its sound. Init loads skeleton data for an NPC id from
 * the big or normal path. Every single-name PlayAnimation call first passes the animation name and
 * current NPC id to the sound manager. The inherited sequence overload is not overridden, so it
 * plays no sound. NpcAnimationType lists the animation names.
 */
using System;
using UnityEngine;
using QUARENEX.Managers;
using QUARENEX.Services;
using DG.Tweening;
using Melsatra;
using Spine;

public class NpcAnimationType
{
    public const string Sit = "Sit";
    public const string SitIdle = "SitIdle";
    public const string Eat = "Eat";
    public const string FinishGood = "FinishGood";
    public const string FinishGreat = "FinishGreat";
    public const string Idle = "Idle";
    public const string Happy = "Happy";
    public const string Sad = "Sad";
    public const string Fail = "Fail";
    public const string Talk = "Talk";
    public const string Walk = "Walk";
    public const string StandEat = "StandEat";
    public const string Think = "Think";
}

public class NpcAnimator : BaseAnimator
{
    SoundManager _SoundManager;

    /// <summary>
    /// Resolved through SC.TryResolve on first use and cached. While the field stays null, each
    /// access tries again.
    /// </summary>
    public SoundManager SoundManager
    {
        get
        {
            if (_SoundManager == null)
            {
                SC.TryResolve<SoundManager>(out _SoundManager);
            }
            return _SoundManager;
        }
    }

    int _currentNpcId;

    public void Init(int npcId, string animation, bool loop = true, bool big = false)
    {
        // Reloads only when the id changes, and the big flag is not part of that check: Init(4,
        // .., big: true) after Init(4, ..) keeps the normal skeleton. The id starts at 0, so a
        // first call with id 0 skips loading and the base Init.
        if (big)
        {
            if (_currentNpcId != npcId)
            {
                _currentNpcId = npcId;
                Init("Animations/SkeletonData/Npc/npc_" + npcId + "_big_SkeletonData");
            }
        }
        else
        {
            if (_currentNpcId != npcId)
            {
                _currentNpcId = npcId;
                Init("Animations/SkeletonData/Npc/npc_" + npcId + "_SkeletonData");
            }
        }

        PlayAnimation(animation, loop);
    }

    public override void PlayAnimation(string animation, bool loop = true, Action completeCallback = null, Action startCallback = null)
    {
        SoundManager.PlayAnimationSound(animation, _currentNpcId);
        base.PlayAnimation(animation, loop, completeCallback, startCallback);
    }
}
