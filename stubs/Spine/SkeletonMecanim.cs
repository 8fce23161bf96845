// Stand-in for spine-unity's SkeletonMecanim (Spine.Unity): the component holding a skeleton that an Animator drives; here a blank placeholder skeleton, nothing is drawn.
namespace Spine.Unity
{
	[UnityEngine.RequireComponent(typeof(UnityEngine.MeshRenderer), typeof(UnityEngine.MeshFilter))]
	public class SkeletonMecanim : UnityEngine.MonoBehaviour
	{
		// As spine-unity's skeleton renderer, its MeshRenderer draws with the skeleton's atlas material (a blank placeholder here).
		internal override void OnAdded()
		{
			var renderer = GetComponent<UnityEngine.MeshRenderer>();
			if (renderer.sharedMaterial == null) renderer.sharedMaterial = new UnityEngine.Material((UnityEngine.Shader)null);
		}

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
