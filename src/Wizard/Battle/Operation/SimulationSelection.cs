/*
 * Choice modes for a simulated selection: random, all, or none.
 */
using System;

namespace Wizard.Battle.Operation
{
	public enum SimulationSelection
	{
		Random,
		All,
		None
	}
}
