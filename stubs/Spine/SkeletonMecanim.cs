// Stand-in for spine-unity's SkeletonMecanim (Spine.Unity): the component holding a skeleton that an Animator drives; here a blank placeholder skeleton, nothing is drawn.
namespace Spine.Unity
{
	public class SkeletonMecanim : UnityEngine.MonoBehaviour
	{
		private Skeleton _skeleton;

		public Skeleton skeleton
		{
			get
			{
				if (_skeleton == null) _skeleton = new Skeleton(new SkeletonData());
				return _skeleton;
			}
		}

		public Skeleton Skeleton { get { return skeleton; } }
	}
}
