// Stand-in for the Spine runtime (spine-csharp): skeleton data, skeleton and skins. No bones or
// images are loaded: a skin is a set of attachments by slot and name, and the data holds every
// skin asked for (empty, as nothing is drawn).
using System.Collections.Generic;

namespace Spine
{
	public class Attachment
	{
		internal Attachment(string name)
		{
			Name = name;
		}

		internal string Name { get; private set; }
	}

	public class Skin
	{
		public struct AttachmentKeyTuple
		{
			internal readonly int slotIndex;
			internal readonly string name;

			internal AttachmentKeyTuple(int slotIndex, string name)
			{
				this.slotIndex = slotIndex;
				this.name = name;
			}
		}

		readonly Dictionary<AttachmentKeyTuple, Attachment> _attachments = new Dictionary<AttachmentKeyTuple, Attachment>();

		public Skin(string name)
		{
			Name = name;
		}

		internal string Name { get; private set; }

		public Dictionary<AttachmentKeyTuple, Attachment> Attachments { get { return _attachments; } }
	}

	public class SkeletonData
	{
		readonly List<Skin> _skins = new List<Skin>();

		public Skin FindSkin(string skinName)
		{
			Skin skin = _skins.Find(s => s.Name == skinName);
			if (skin == null)
			{
				skin = new Skin(skinName);
				_skins.Add(skin);
			}
			return skin;
		}
	}

	public class Skeleton
	{
		public Skeleton(SkeletonData data)
		{
			Data = data;
		}

		internal SkeletonData Data { get; private set; }

		internal Skin Skin { get; private set; }

		public bool FlipX { get; set; }

		public void SetSkin(Skin newSkin)
		{
			Skin = newSkin;
		}

		// No slots are kept, so there is no pose to reset.
		public void SetSlotsToSetupPose()
		{
		}
	}
}
