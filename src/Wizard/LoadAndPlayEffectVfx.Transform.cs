using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public partial class LoadAndPlayEffectVfx
	{
		/// <summary>
		/// Plays the effect at the transform's position with no extra wait.
		/// </summary>
		public LoadAndPlayEffectVfx(string fileName, string criSeName, Transform baseTransform)
			: this(fileName, criSeName, baseTransform, 0f)
		{
		}
	}
}
