/*
 * Loads a recovery file into memory. The battle type and turn start time come from the top level;
 * the opening and mulligan start times and SetupConditionInfo come from its "setup" object. Each
 * entry of "operations" becomes a command: turn ends become TurnEndOperationCommand, and every
 * other entry keeps its JSON in RecordedOperationCommand. When run, that command finds its card by
 * the recorded index name and queues the play, evolve or attack on the battle's VfxMgr in record
 * order. A name that resolves to no card makes its command do nothing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Wizard.Battle.Operation;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// A recovery file read back: the battle type, the times the opening, mulligan and turn
	/// started, the setup (SetupConditionInfo) and the recorded operations as commands that
	/// replay them on a battle in their order.
	/// </summary>
	public class RecoveryOperationInfo
	{
		/// <summary>One recorded operation ("ope": play, attack, evolve, turn_end).</summary>
		private class RecordedOperationCommand : IOperationCommand
		{
			private readonly JsonData _jsonData;

			public RecordedOperationCommand(JsonData jsonData)
			{
				_jsonData = jsonData;
			}

			public void Operation(BattleManagerBase battleMgr)
			{
				var operateMgr = battleMgr.OperateMgr;
				string operation = _jsonData.GetValueOrDefault("ope", string.Empty);
				if (operation == "turn_end")
				{
					operateMgr.TurnEndOperation(battleMgr.TurnPlayer.IsPlayer);
					return;
				}
				bool isPlayer;
				// A missing "index" gives an empty name, which fails to parse, so the whole
				// operation is skipped.
				var card = FindCard(battleMgr, _jsonData.GetValueOrDefault("index", string.Empty), out isPlayer);
				if (card == null)
					return;
				// Null when the entry has no "skill_target" array; an empty list when the array
				// exists but none of its names matched.
				List<BattleCardBase> targets = ReadSkillTargets(battleMgr);
				switch (operation)
				{
					case "play":
						battleMgr.VfxMgr.RegisterSequentialVfx(operateMgr.PlayCard(card, isPlayer, targets, false, null, true));
						break;
					case "evolve":
						battleMgr.VfxMgr.RegisterSequentialVfx(operateMgr.EvolutionCard(card, isPlayer, targets));
						break;
					case "attack":
						bool isTargetPlayer;
						// An attack whose target cannot be found registers nothing.
						var target = FindCard(battleMgr, _jsonData.GetValueOrDefault("target", string.Empty), out isTargetPlayer);
						if (target != null)
							battleMgr.VfxMgr.RegisterSequentialVfx(operateMgr.Attack(card, target, isPlayer));
						break;
				}
			}

			private List<BattleCardBase> ReadSkillTargets(BattleManagerBase battleMgr)
			{
				JsonData targets;
				if (!_jsonData.TryGetValue("skill_target", out targets) || !targets.IsArray)
					return null;
				var targetCards = new List<BattleCardBase>();
				for (int i = 0; i < targets.Count; i++)
				{
					bool isPlayer;
					// Entries that are not strings, or that name no card on the board, are dropped
					// without stopping the loop.
					var card = targets[i].IsString ? FindCard(battleMgr, (string) targets[i], out isPlayer) : null;
					if (card != null)
						targetCards.Add(card);
				}
				return targetCards;
			}
		}

		public DataMgr.BattleType BattleType { get; private set; }

		public SetupConditionInfo SetupInfo { get; private set; }

		/// <summary>Unix seconds; 0 when not recorded.</summary>
		public long OpeningStartTime { get; private set; }

		public long MulliganStartTime { get; private set; }

		public long TurnStartTime { get; private set; }

		/// <summary>The recorded operations, oldest first.</summary>
		public IEnumerable<IOperationCommand> ActionCommands { get; private set; }

		public RecoveryOperationInfo(string filePath)
		{
			JsonData jsonData = ReadRecoveryFile(filePath);
			// A missing type reads as 0 and is cast to whatever BattleType has that value.
			BattleType = (DataMgr.BattleType) jsonData.GetValueOrDefault("battle_type", 0);
			TurnStartTime = jsonData.GetValueOrDefault("turn_start_time", 0L);
			JsonData setup = jsonData["setup"];
			SetupInfo = new SetupConditionInfo(setup);
			OpeningStartTime = setup.GetValueOrDefault("opening_start_time", 0L);
			MulliganStartTime = setup.GetValueOrDefault("start_mulligan_time", 0L);
			var commands = new List<IOperationCommand>();
			JsonData operations;
			if (jsonData.TryGetValue("operations", out operations) && operations.IsArray)
			{
				for (int i = 0; i < operations.Count; i++)
					commands.Add(operations[i].GetValueOrDefault("ope", string.Empty) == "turn_end"
						? (IOperationCommand) new TurnEndOperationCommand()
						: new RecordedOperationCommand(operations[i]));
			}
			ActionCommands = commands;
		}

		/// <summary>The whole recovery file as JSON.</summary>
		public static JsonData ReadRecoveryFile(string filePath)
		{
			return JsonMapper.ToObject(File.ReadAllText(filePath));
		}

		/// <summary>
		/// A recorded card name: "p" or "e" (the player's or the enemy's) and the card's index.
		/// </summary>
		public static bool TryParseIndexName(string indexName, out int index)
		{
			index = 0;
			// "p12" gives true and 12; "x5" and a bare "p" give false.
			return !string.IsNullOrEmpty(indexName) && (indexName[0] == 'p' || indexName[0] == 'e')
				&& int.TryParse(indexName.Substring(1), out index);
		}

		private static BattleCardBase FindCard(BattleManagerBase battleMgr, string indexName, out bool isPlayer)
		{
			int index;
			// The side is taken from the first letter before parsing, so anything not starting
			// with "p" searches the enemy.
			isPlayer = indexName.StartsWith("p");
			if (!TryParseIndexName(indexName, out index))
				return null;
			var side = battleMgr.GetBattlePlayer(isPlayer);
			// Only the hand and the leader-and-field cards are searched; cards in the deck or
			// elsewhere are not found.
			return battleMgr.GetBattleCardIdx(side.HandCardList.Concat(side.ClassAndInPlayCardList), index);
		}
	}
}
