/*
 * Plays guest animations on a skeleton whose data asset is already set on the component, giving it
 * one guest's look first. UpdateGuestSkin copies each attachment of the skin named "Guest:" plus
 * the id into one reused skin and sets that skin on the skeleton. It then resets slots to the
 * setup pose and re-applies the animation state so the new attachments show at once. Init runs it
 * before playing.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class GuestAnimationType
{
    public const string Idle = "Idle";
    public const string Come = "Come";
    public const string HappyLeave = "HappyLeave";
    public const string SadLeave = "SadLeave";
}

public class GuestAnimator : BaseAnimator
{
    protected Skin guestSkin;

    public int GuestId;

    public void Init(int guestId, string animation, bool loop = true)
    {
        Init(string.Empty);

        UpdateGuestSkin(guestId);

        PlayAnimation(animation, loop);
    }

    public void UpdateGuestSkin(int guestId)
    {
        if(guestSkin == null)
        {
            // Created once and kept, so attachments from an earlier id stay unless the new skin
            // has the same key. After ids 3 then 5, keys found only in guest 3's skin remain.
            guestSkin = new Skin("GuestSkin");
        }

        GuestId = guestId;

        if(SkeletonAnimation != null)
        {
            var skeletonData = SkeletonAnimation.skeletonDataAsset.GetSkeletonData(false);
            // FindSkin gives null for an id with no such skin, and AddSkinEntries would then
            // throw.
            AddSkinEntries(skeletonData.FindSkin("Guest:" + guestId), guestSkin);
            
            var skeleton = SkeletonAnimation.skeleton; 
            skeleton.SetSkin(guestSkin);
            skeleton.SetSlotsToSetupPose();
            SkeletonAnimation.state.Apply(skeleton);
        }
        else if(SkeletonGraphic != null)
        {
            var skeletonData = SkeletonGraphic.skeletonDataAsset.GetSkeletonData(false);
            AddSkinEntries(skeletonData.FindSkin("Guest:" + guestId), guestSkin);

            var skeleton = SkeletonGraphic.Skeleton;
            skeleton.SetSkin(guestSkin);
            skeleton.SetSlotsToSetupPose();
            SkeletonGraphic.AnimationState.Apply(skeleton);            
        }
    }

    private static void AddSkinEntries(Skin source, Skin destination)
    {
        Dictionary<Skin.AttachmentKeyTuple, Attachment> sourceAttachments = source.Attachments;
        Dictionary<Skin.AttachmentKeyTuple, Attachment> destinationAttachments = destination.Attachments;

        foreach (KeyValuePair<Skin.AttachmentKeyTuple, Attachment> attachment in sourceAttachments)
        {
            destinationAttachments[attachment.Key] = attachment.Value;
        }
    }
}
