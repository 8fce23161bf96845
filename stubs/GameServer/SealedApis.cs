// Stand-in for the game's server, the sealed arena: the entry begins a run per user; the entry's fee; the run as kept (arena_sealed/top), the class choice that draws the run's cards, the pack opening's configs (none), the run's deck of its drawn cards (update_deck), which its match takes to the realtime node; its battles' results. Its matching is the realtime desk's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public partial class User
		{
			//! The sealed run (from arena_sealed/entry on), null before.
			public SealedApis.SealedRun Sealed;
		}
	}

	public static class SealedApis
	{
		//! The cards a class choice draws: the class's and the neutral cards of the card master, in turn.
		public const int DRAWN_CARD_COUNT = 45;
		public const int DECK_NO = 1;

		public class SealedRun
		{
			public int ClassId;
			public List<int> Cards = new List<int>();
			public List<int> Deck = new List<int>();
			public List<bool> Results = new List<bool>();
		}

		public static void Register(Dictionary<string, Func<Server.Call, JsonNode>> handlers)
		{
			handlers["arena_sealed/entry"] = c =>
			{
				JsonArray paid = Server.PayArenaEntry(c);
				if (paid == null)
				{
					return null;
				}
				c.User.Sealed = new SealedRun();
				return new JsonObject { ["reward_list"] = paid };
			};
			// A battle of the run ends: the run keeps its result, won or lost (a retire lost).
			handlers["arena_sealed_battle/finish"] = c =>
			{
				if (c.User.Sealed == null || c.User.Sealed.Deck.Count == 0)
				{
					return Refuse(c);
				}
				JsonObject data = Server.ArenaBattleFinish(c, out bool won);
				c.User.Sealed.Results.Add(won);
				return data;
			};
			handlers["arena_sealed/top"] = c => c.User.Sealed == null ? Refuse(c) : Run(c.User.Sealed);
			handlers["arena_sealed/select_class"] = c =>
			{
				SealedRun run = c.User.Sealed;
				int classId = Int(c.Body, "class_id");
				List<int> pool = Server.CardPool.Where(p => p.Clan == 0 || p.Clan == classId).Select(p => p.Id).ToList();
				if (run == null || run.ClassId != 0 || classId <= 0 || pool.Count == 0)
				{
					return Refuse(c);
				}
				run.ClassId = classId;
				run.Cards = Enumerable.Range(0, DRAWN_CARD_COUNT).Select(i => pool[i % pool.Count]).ToList();
				return Run(run);
			};
			handlers["arena_sealed/pack_info"] = c => new JsonObject { ["pack_config_list"] = new JsonArray() };
			handlers["arena_sealed/update_deck"] = c =>
			{
				SealedRun run = c.User.Sealed;
				List<int> deck = (c.Body?["card_id_array"] as JsonArray)?.Select(n => (int)n).ToList();
				if (run == null || deck == null || deck.GroupBy(id => id).Any(g => g.Count() > run.Cards.Count(id => id == g.Key)))
				{
					return Refuse(c);
				}
				run.Deck = deck;
				return new JsonObject();
			};
		}

		/// <summary>The user's sealed run deck (its class, the default sleeve, the cards) for the battle it matched into; null without one.</summary>
		public static JsonObject SealedDeck(Server.User u)
		{
			SealedRun run = u.Sealed;
			if (run == null || run.Deck.Count == 0) return null;
			return new JsonObject { ["class_id"] = run.ClassId, ["sleeve_id"] = 0, ["card_id_array"] = new JsonArray(run.Deck.Select(id => (JsonNode)id).ToArray()) };
		}

		/// <summary>The home answer's sealed entry (sealed_info): whether the user is in a run, and the entry's fees.</summary>
		public static JsonObject SealedHome(Server.User u)
		{
			return Server.ArenaFees(new JsonObject { ["is_join"] = u.Sealed != null });
		}

		private static JsonNode Refuse(Server.Call c)
		{
			c.ResultCode = Server.RESULT_BAD_REQUEST;
			return null;
		}

		private static JsonObject Run(SealedRun run)
		{
			return new JsonObject
			{
				["class_id"] = run.ClassId,
				["deck_no"] = DECK_NO,
				["gacha_card_list"] = new JsonArray(run.Cards.Select(id => (JsonNode)new JsonObject { ["card_id"] = id, ["base_card_id"] = id, ["rarity"] = id / 1000 % 10 }).ToArray()),
				["deck_card_id_list"] = new JsonArray(run.Deck.Select(id => (JsonNode)id).ToArray()),
			};
		}

		private static int Int(JsonObject body, string key)
		{
			return body != null && body[key] is JsonValue v && v.TryGetValue(out int i) ? i : 0;
		}
	}
}
