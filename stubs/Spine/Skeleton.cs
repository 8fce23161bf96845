// Stand-in for the Spine runtime (Spine.Skeleton, SkeletonData, Skin, Bone): no skeleton file is read, so a skeleton is a blank placeholder that keeps its skin, scale and the bones asked for.
using System.Collections.Generic;

namespace Spine
{
	public class Skin
	{
		public string Name { get; private set; }

		public Skin(string name)
		{
			Name = name;
		}
	}

	public class SkeletonData
	{
		private readonly List<Skin> skins = new List<Skin> { new Skin("default") };

		public IEnumerable<Skin> Skins { get { return skins; } }

		public Skin FindSkin(string skinName)
		{
			return skins.Find(s => s.Name == skinName);
		}
	}

	public class Bone
	{
		public string Name { get; private set; }
		public Skeleton Skeleton { get; private set; }
		public float WorldX { get; private set; }
		public float WorldY { get; private set; }
		public float WorldRotationX { get; private set; }

		internal Bone(string name, Skeleton skeleton)
		{
			Name = name;
			Skeleton = skeleton;
		}
	}

	public class Skeleton
	{
		private readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

		public SkeletonData Data { get; private set; }
		public Skin Skin { get; private set; }
		public float ScaleX { get; set; }
		public float ScaleY { get; set; }
		/// <summary>Seconds the skeleton has been updated for.</summary>
		public float Time { get; private set; }

		public Skeleton(SkeletonData data)
		{
			Data = data;
			Skin = data.FindSkin("default");
			ScaleX = 1f;
			ScaleY = 1f;
		}

		/// <summary>
		/// The placeholder data knows no skins of the art, so a name it lacks is taken as a new,
		/// empty skin instead of failing as Spine does for a skin the data really lacks.
		/// </summary>
		public void SetSkin(string skinName)
		{
			Skin = Data.FindSkin(skinName) ?? new Skin(skinName);
		}

		/// <summary>Puts the slots back to their setup attachments; the placeholder has no slots to reset.</summary>
		public void SetSlotsToSetupPose()
		{
		}

		public void Update(float delta)
		{
			Time += delta;
		}

		/// <summary>The placeholder's bones all stand at the skeleton's origin.</summary>
		public Bone FindBone(string boneName)
		{
			Bone bone;
			if (!bones.TryGetValue(boneName, out bone))
			{
				bone = new Bone(boneName, this);
				bones[boneName] = bone;
			}
			return bone;
		}
	}
}
