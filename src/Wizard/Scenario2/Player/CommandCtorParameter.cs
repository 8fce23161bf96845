/*
 * Bundles a command's index, its argument strings keyed by integer, and the owning Player into one
 * object for a command constructor; the references are stored as given, without checks.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.Player
{
    public class CommandCtorParameter
    {
        public int Index { get; }
        public IReadOnlyDictionary<int, string> CommandArgDict { get; }
        public Player Player { get; }

        public CommandCtorParameter(int index, IReadOnlyDictionary<int, string> commandArgDict, Player player)
        {
            Index = index;
            CommandArgDict = commandArgDict;
            Player = player;
        }
    }
}
