/*
 * Keeps a BoxCollider reference set in the inspector or through the editor setter;
 * RequireComponent keeps one on the object.
 */
using UnityEngine;

namespace Wizard
{
	[RequireComponent(typeof(BoxCollider))]
	public class WebViewScreen : MonoBehaviour
	{
		[SerializeField]
		BoxCollider curBoxCollider = null;
		public BoxCollider CurBoxCollider{get{ return this.curBoxCollider; }}

		public void EditorSetBoxCollieder(BoxCollider setBoxCollider)
		{
			this.curBoxCollider = setBoxCollider;
		}
	}

}
