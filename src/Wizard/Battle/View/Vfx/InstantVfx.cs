/*
 * Wraps an Action as a step that runs it once and ends within the same Play call.
 */
using System;

namespace Wizard.Battle.View.Vfx
{
	public class InstantVfx : VfxBase
	{
		private readonly Action _action;

		private InstantVfx(Action action)
		{
			_action = action;
		}

		public override void Play()
		{
			_action();
			base.IsEnd = true;
		}

		public static InstantVfx Create(Action action)
		{
			return new InstantVfx(action);
		}
	}
}
