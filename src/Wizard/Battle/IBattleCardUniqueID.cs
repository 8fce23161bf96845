/*
 * Identifies a battle card by a player-side flag plus an integer index.
 */
using System;

namespace Wizard.Battle
{
	public interface IBattleCardUniqueID
	{
		bool IsPlayer { get; }

		int Index { get; }
	}
}
