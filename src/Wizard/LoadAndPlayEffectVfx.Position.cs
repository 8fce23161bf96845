using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public partial class LoadAndPlayEffectVfx
	{
		/// <summary>
		/// Plays the effect at a position, with no sound and no extra wait.
		/// </summary>
		public LoadAndPlayEffectVfx(string fileName, Vector3 position)
			: this(fileName, string.Empty, position, 0f)
		{
		}

		/// <summary>
		/// Plays the effect where getPosition says when it starts, in targetLayer (-1: the
		/// effect's own), with no sound and no extra wait.
		/// </summary>
		public LoadAndPlayEffectVfx(string fileName, System.Func<Vector3> position, int targetLayer = -1)
			: this(fileName, string.Empty, position, 0f, targetLayer)
		{
		}
	}
}
