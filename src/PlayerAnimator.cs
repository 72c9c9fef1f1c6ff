/*
 * Drives a Spine-based player character on top of BaseAnimator. UpdatePlayerSkin merges head, body
 * and hat skins from the skeleton data into one persistent combined skin and applies it. It uses
 * the world SkeletonAnimation if present, else the UI SkeletonGraphic. PlayAnimation triggers a
 * matching sound before starting the animation.
 */
using QUARENEX.Managers;
using Melsatra;
using Spine;
using Spine.Unity;
using System;

public class PlayerAnimator : BaseAnimator
{
    private SoundManager _SoundManager;
    protected Spine.Skin playerSkin;

    public PlayerAnimator()
    {
    }

    /// <summary>
    /// Resolved lazily on first access and cached; while still null, each access tries again.
    /// </summary>
    public SoundManager SoundManager
    {
        get
        {
            if (this._SoundManager == null)
            {
                SC.TryResolve<SoundManager>(out this._SoundManager);
            }
            return this._SoundManager;
        }
    }

    /// <summary>
    /// Skin names are built from ids, e.g. head 3 becomes "PlayerHead:3".
    /// </summary>
    public void UpdatePlayerSkin(int playerHeadId, int playerBodyId, int playerHatId)
    {
        // The combined skin persists across calls and is never cleared, so entries only accumulate
        // or get overwritten by key.
        if (this.playerSkin == null)
        {
            this.playerSkin = new Spine.Skin("PlayerSkin");
        }
        if (this.SkeletonAnimation != null)
        {
            SkeletonData skeletonData = this.SkeletonAnimation.skeletonDataAsset.GetSkeletonData(false);
            // Ids of zero or below skip head and body, but the hat skin is always looked up.
            if (playerHeadId > 0)
            {
                AddSkinEntries(skeletonData.FindSkin("PlayerHead:" + playerHeadId.ToString()), this.playerSkin);
            }
            if (playerBodyId > 0)
            {
                AddSkinEntries(skeletonData.FindSkin("PlayerBody:" + playerBodyId.ToString()), this.playerSkin);
            }
            AddSkinEntries(skeletonData.FindSkin("PlayerHat:" + playerHatId.ToString()), this.playerSkin);
            Spine.Skeleton skeleton = this.SkeletonAnimation.skeleton;
            // SetSlotsToSetupPose after SetSkin makes slots show the new skin's attachments; Apply
            // then re-poses them with the current animation.
            skeleton.SetSkin(this.playerSkin);
            skeleton.SetSlotsToSetupPose();
            this.SkeletonAnimation.state.Apply(skeleton);
            // When a SkeletonAnimation exists, the SkeletonGraphic branch is never reached.
            return;
        }
        if (this.SkeletonGraphic != null)
        {
            SkeletonData skeletonData2 = this.SkeletonGraphic.skeletonDataAsset.GetSkeletonData(false);
            if (playerHeadId > 0)
            {
                AddSkinEntries(skeletonData2.FindSkin("PlayerHead:" + playerHeadId.ToString()), this.playerSkin);
            }
            if (playerBodyId > 0)
            {
                AddSkinEntries(skeletonData2.FindSkin("PlayerBody:" + playerBodyId.ToString()), this.playerSkin);
            }
            AddSkinEntries(skeletonData2.FindSkin("PlayerHat:" + playerHatId.ToString()), this.playerSkin);
            Spine.Skeleton skeleton2 = this.SkeletonGraphic.Skeleton;
            skeleton2.SetSkin(this.playerSkin);
            skeleton2.SetSlotsToSetupPose();
            this.SkeletonGraphic.AnimationState.Apply(skeleton2);
        }
    }

    /// <param name="source">The source <see cref="Skin"/>.</param>
    /// <param name="destination">The destination <see cref="Skin"/>.</param>
    private static void AddSkinEntries(Spine.Skin source, Spine.Skin destination)
    {
        // Copies each attachment by key into the destination, overwriting any entry with the same
        // key, so a later part replaces an earlier one on shared slots.
        var sourceAttachments = source.Attachments;
        var destAttachments = destination.Attachments;

        foreach (var entry in sourceAttachments)
        {
            destAttachments[entry.Key] = entry.Value;
        }
    }

    public override void PlayAnimation(string animation, bool loop = true, Action completeCallback = null, Action startCallback = null)
    {
        // Try to play animation sound
        this.SoundManager.PlayAnimationSound(animation, 0);

        // Call base implementation to play the animation with same parameters
        base.PlayAnimation(animation, loop, completeCallback, startCallback);
    }
}
