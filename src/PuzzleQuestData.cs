using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Card;

/// <summary>
/// One puzzle of the practice and quest puzzles (a row of the puzzle quest master): the board the
/// player finds (class, play points, hand, followers in play, the rest of the deck), the enemy's
/// leader life and board, the profile shown for both sides and the voice played on a clear. The
/// puzzle is cleared by defeating the enemy leader within the turn.
/// </summary>
public class PuzzleQuestData
{
	public int Id { get; private set; }
	public string Title { get; private set; }
	public string ClearVoiceId { get; private set; }
	public int PlayerEmblemId { get; private set; }
	public int PlayerDegreeId { get; private set; }
	public int EnemyEmblemId { get; private set; }
	public int EnemyDegreeId { get; private set; }

	public CardBasePrm.ClanType PlayerClan { get; private set; }
	public int PlayerPp { get; private set; }
	public int[] PlayerHand { get; private set; }
	public int[] PlayerField { get; private set; }
	public int[] PlayerDeck { get; private set; }

	public CardBasePrm.ClanType EnemyClan { get; private set; }
	public int EnemyLife { get; private set; }
	public int[] EnemyField { get; private set; }
	public int[] EnemyDeck { get; private set; }

	/// <summary>
	/// Reads the puzzle quest master (tab separated, a header line, lists comma separated):
	/// puzzle_id, title, clear_voice_id, player_emblem_id, player_degree_id, enemy_emblem_id,
	/// enemy_degree_id, player_clan, player_pp, player_hand, player_field, player_deck, enemy_clan,
	/// enemy_life, enemy_field, enemy_deck.
	/// </summary>
	public static List<PuzzleQuestData> ParseMaster(string text)
	{
		List<PuzzleQuestData> list = new List<PuzzleQuestData>();
		string[] lines = text.Replace("\r", "").Split('\n');
		if (lines.Length == 0)
		{
			return list;
		}
		string[] header = lines[0].Split('\t');
		for (int i = 1; i < lines.Length; i++)
		{
			if (string.IsNullOrWhiteSpace(lines[i]))
			{
				continue;
			}
			string[] cells = lines[i].Split('\t');
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int c = 0; c < header.Length && c < cells.Length; c++)
			{
				row[header[c]] = cells[c].Trim();
			}
			list.Add(new PuzzleQuestData(row));
		}
		return list;
	}

	private PuzzleQuestData(Dictionary<string, string> row)
	{
		Id = Int(row, "puzzle_id");
		Title = Text(row, "title");
		ClearVoiceId = Text(row, "clear_voice_id");
		PlayerEmblemId = Int(row, "player_emblem_id");
		PlayerDegreeId = Int(row, "player_degree_id");
		EnemyEmblemId = Int(row, "enemy_emblem_id");
		EnemyDegreeId = Int(row, "enemy_degree_id");
		PlayerClan = Clan(row, "player_clan");
		PlayerPp = Math.Max(1, Int(row, "player_pp"));
		PlayerHand = Ids(row, "player_hand");
		PlayerField = Ids(row, "player_field");
		PlayerDeck = Ids(row, "player_deck");
		EnemyClan = Clan(row, "enemy_clan");
		EnemyLife = Int(row, "enemy_life");
		EnemyField = Ids(row, "enemy_field");
		EnemyDeck = Ids(row, "enemy_deck");
	}

	private static string Text(Dictionary<string, string> row, string key)
	{
		string value;
		return row.TryGetValue(key, out value) ? value : string.Empty;
	}

	private static int Int(Dictionary<string, string> row, string key)
	{
		int value;
		return int.TryParse(Text(row, key), out value) ? value : 0;
	}

	private static CardBasePrm.ClanType Clan(Dictionary<string, string> row, string key)
	{
		CardBasePrm.ClanType clan;
		return Enum.TryParse(Text(row, key), true, out clan) ? clan : CardBasePrm.ClanType.ALL;
	}

	private static int[] Ids(Dictionary<string, string> row, string key)
	{
		return Text(row, key).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(s => int.Parse(s.Trim())).ToArray();
	}
}
