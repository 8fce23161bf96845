using System;

namespace Wizard
{
	public partial class SmallResourceSelectDialog
	{
		/// <summary>The dialog opened from the game (not from the title screen).</summary>
		public static void Create(Action onFinish, Action onCancel)
		{
			Create(onFinish, onCancel, false);
		}
	}
}
