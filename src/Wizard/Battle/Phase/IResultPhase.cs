/*
 * A phase that also raises an event when its setup ends.
 */
using System;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	public interface IResultPhase : IPhase
	{
		event Action OnSetupEnd;
	}
}
