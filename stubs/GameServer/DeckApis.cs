// Stand-in for the game's server, decks and cards part: changes to one member of a kept deck (sleeve, leader skin, order, deletion), the deck set for matching, deck codes, sample decks from the shipped deck master, the classes' records and leader skins, battle finishes, foil conversion.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int CLASS_COUNT = 8;

		public partial class User
		{
			//! The deck set with deck/set_deck_redis: deck number and class.
			public int SetDeckNo;
			public int SetClassId;
			//! Wins and battles by class id, as battles report them.
			public Dictionary<int, (int Win, int Battle)> ClassRecords = new Dictionary<int, (int, int)>();
			//! The leader skin set for each class (its own when none is set).
			public Dictionary<int, int> ClassSkins = new Dictionary<int, int>();
			//! The user's finished online battles, as replay/info lists them.
			public List<JsonObject> Battles = new List<JsonObject>();
		}

		private void RegisterDecks()
		{
			handlers["deck/update_sleeve"] = c => PatchDeck(c, "sleeve_id");
			handlers["deck/update_leader_skin"] = c => PatchDeck(c, "leader_skin_id");
			handlers["deck/update_random_leader_skin"] = c => PatchDeck(c, "is_random_leader_skin", "leader_skin_id_list");
			handlers["deck/update_order"] = DeckOrder;
			handlers["deck/delete_deck_list"] = DeckDelete;
			handlers["deck/set_deck_redis"] = c => { c.User.SetDeckNo = Int(c.Body, "deck_no"); c.User.SetClassId = Int(c.Body, "class_id"); return new JsonObject { ["deck_no"] = c.User.SetDeckNo }; };
			handlers["card/create_foil_card"] = FoilConversion;
			handlers["introduce_deck/info"] = IntroduceDecks;
			handlers["leader_skin/set"] = c =>
			{
				int classId = Int(c.Body, "class_id");
				if (classId < 1 || classId > CLASS_COUNT)
				{
					c.ResultCode = RESULT_BAD_REQUEST;
					return null;
				}
				c.User.ClassSkins[classId] = Int(c.Body, "leader_skin_id", classId);
				return new JsonObject { ["user_class_list"] = ClassList(c.User) };
			};
			handlers["deck_builder/deck_code"] = DeckCodePublish;
			handlers["deck_builder/deck"] = DeckCodeRead;
			foreach (string battle in new[] { "rotation_rank_battle", "unlimited_rank_battle", "crossover_rank_battle", "ai_rotation_rank_battle", "ai_unlimited_rank_battle",
				"rotation_free_battle", "unlimited_free_battle", "crossover_free_battle", "my_rotation_free_battle", "avatar_free_battle", "pre_rotation_free_battle" })
			{
				handlers[battle + "/finish"] = BattleFinish;
			}
			// A room battle's finish: the room's answer, and the battle kept for the replay list as a free battle's.
			foreach (string room in new[] { "open_room_battle", "open_room_two_pick_battle" })
			{
				handlers[room + "/finish"] = c =>
				{
					JsonNode answer = Online(c);
					KeepBattle(c, Int(c.Body, "class_id"), Int(c.Body, "battle_result") == 1 && Int(c.Body, "is_retire") == 0);
					return answer;
				};
			}
		}

		/// <summary>
		/// A battle's finish {class_id, battle_result (1: the user's leader stands), is_retire (1: the user retired,
		/// a loss)}: the class's record
		/// counts it, and an online battle (the user's latest pairing on the realtime server) is
		/// kept for the replay list (the opponent's class is that of the deck it matched with). No points or rewards are given: the answer holds the result only.
		/// </summary>
		private JsonObject BattleFinish(Call c)
		{
			int classId = Int(c.Body, "class_id");
			if (classId < 1 || classId > CLASS_COUNT)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			bool won = Int(c.Body, "battle_result") == 1 && Int(c.Body, "is_retire") == 0;
			(int Win, int Battle) record;
			c.User.ClassRecords.TryGetValue(classId, out record);
			c.User.ClassRecords[classId] = (record.Win + (won ? 1 : 0), record.Battle + 1);
			CountBattle(c.User, won);
			KeepBattle(c, classId, won);
			// The result as the client's BATTLE_RESULT_TYPE (1 won, 2 lost), no experience and no rewards.
			return new JsonObject { ["battle_result"] = won ? 1 : 2, ["get_class_experience"] = 0, ["reward_list"] = new JsonArray() };
		}

		//! The user's latest pairing on the realtime server kept for the replay list, once.
		private void KeepBattle(Call c, int classId, bool won)
		{
			var pairing = Realtime == null || c.Path.StartsWith("ai_") ? null : Realtime.LastPairing(c.User.ViewerId);
			if (pairing != null && !c.User.Battles.Any(b => Str(b, "battle_id") == pairing.Value.BattleId))
			{
				User other;
				users.TryGetValue(pairing.Value.Opponent, out other);
				c.User.Battles.Add(new JsonObject
				{
					["battle_id"] = long.TryParse(pairing.Value.BattleId, out long id) ? id : 0,
					["opponent_name"] = other != null ? other.Name : "",
					["class_id"] = classId,
					["opponent_class_id"] = Realtime.PlayerInfo(pairing.Value.Opponent)?["classId"]?.DeepClone() ?? (other != null && other.SetClassId > 0 ? other.SetClassId : 0),
					["opponent_country_code"] = other != null ? other.CountryCode : "",
					["opponent_emblem_id"] = other != null ? other.EmblemId.ToString() : "0",
					["opponent_degree_id"] = other != null ? other.DegreeId.ToString() : "0",
					["is_win"] = won ? "1" : "0",
					["battle_start_time"] = Time(pairing.Value.Time),
					["deck_format"] = c.Path.StartsWith("unlimited") || (c.Path.Contains("room_battle") && Realtime.IsUnlimitedRoom(c.User.ViewerId)) ? API_FORMAT_UNLIMITED : 1,
				});
			}
		}

		//! Decks shared by code (the deck builder's part): the deck as it was sent, by code.
		private readonly Dictionary<string, JsonObject> deckCodes = new Dictionary<string, JsonObject>();

		/// <summary>
		/// deck_builder/deck_code {clan, sub_clan, deck_format, cardID, rotation_id}: the same deck
		/// gets the same code.
		/// </summary>
		private JsonObject DeckCodePublish(Call c)
		{
			JsonObject deck = new JsonObject();
			foreach (string key in new[] { "clan", "sub_clan", "deck_format", "cardID", "rotation_id" })
			{
				if (c.Body[key] != null)
				{
					deck[key] = c.Body[key].DeepClone();
				}
			}
			if (!(deck["cardID"] is JsonArray cards) || cards.Count == 0)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			string code = deckCodes.FirstOrDefault(p => JsonNode.DeepEquals(p.Value, deck)).Key;
			if (code == null)
			{
				code = Convert.ToString(deckCodes.Count + 1 + 36 * 36 * 36, 16);
				deckCodes[code] = deck;
			}
			return new JsonObject { ["deck_code"] = code };
		}

		private JsonObject DeckCodeRead(Call c)
		{
			JsonObject deck;
			if (!deckCodes.TryGetValue(Str(c.Body, "deck_code").Trim().ToLowerInvariant(), out deck))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			JsonObject answer = (JsonObject)deck.DeepClone();
			answer["clan"] = Str(deck, "clan");
			return new JsonObject { ["deck"] = answer };
		}

		public const string DECK_MASTER_PATH = "src/Resources/Master/battle_deck_master.txt";
		public const int API_FORMAT_UNLIMITED = 2;
		public const int INTRODUCE_SERIES_ID = 1;

		/// <summary>
		/// introduce_deck/info: the sample decks are the decks of the deck master that the client
		/// ships (deck_name, clan, card_ids), as one series in each format the client asks them in
		/// (rotation and unlimited, as the default decks).
		/// </summary>
		private JsonObject IntroduceDecks(Call c)
		{
			JsonArray decks = new JsonArray();
			foreach (int format in new[] { 1, API_FORMAT_UNLIMITED })
			{
				foreach (JsonNode deck in ShippedDecks(format, decks.Count + 1).ToList())
				{
					decks.Add(deck.DeepClone());
				}
			}
			foreach (JsonObject deck in decks)
			{
				JsonArray cards = (JsonArray)deck["card_id_array"];
				deck["player_name"] = "";
				deck["introduction"] = deck["deck_name"].DeepClone();
				deck["thumbnail_card_id"] = cards.Count > 0 ? cards[cards.Count - 1].DeepClone() : 0;
			}
			return new JsonObject
			{
				["series_id"] = INTRODUCE_SERIES_ID,
				["display_format"] = API_FORMAT_UNLIMITED,
				["display_deck_list"] = decks,
				["series_list"] = new JsonArray(new JsonObject { ["series_id"] = INTRODUCE_SERIES_ID, ["series_name"] = "Series " + INTRODUCE_SERIES_ID, ["is_ts_rotation"] = 0 }),
			};
		}

		public const int DEFAULT_DECK_NO_BASE = 1000;

		/// <summary>
		/// The decks of the deck master that the client ships (deck_name, clan, card_ids) in the
		/// format given, numbered from firstNo.
		/// </summary>
		private static JsonArray ShippedDecks(int apiFormat, int firstNo)
		{
			string[] clans = { "ALL", "FOREST", "ROYAL", "WITCH", "DRAGON", "NECRO", "VAMPIRE", "BISHOP", "NEMESIS" };
			JsonArray decks = new JsonArray();
			foreach (string[] cols in ShippedTable(DECK_MASTER_PATH).Where(cols => cols.Length > 2))
			{
				int[] cards = cols[2].Split(',').Select(id => int.TryParse(id, out int n) ? n : 0).Where(n => n > 0).ToArray();
				decks.Add(new JsonObject
				{
					["deck_no"] = firstNo + decks.Count,
					["deck_name"] = cols[0],
					["class_id"] = Math.Max(0, Array.IndexOf(clans, cols[1])),
					["deck_format"] = apiFormat,
					["card_id_array"] = new JsonArray(cards.Select(id => (JsonNode)id).ToArray()),
				});
			}
			return decks;
		}

		/// <summary>
		/// The user's deck of the number, else the default deck of that number; null when none.
		/// </summary>
		public static JsonObject DeckOf(User u, int deckNo)
		{
			JsonObject deck;
			if (u.Decks.TryGetValue(deckNo, out deck))
			{
				return deck;
			}
			return DefaultDecks().OfType<JsonObject>().FirstOrDefault(d => (int)d["deck_no"] == deckNo);
		}

		//! Copies of each default deck card a user holds once its tutorial is behind it.
		public const int STARTER_CARD_COPIES = 3;

		/// <summary>
		/// A user whose tutorial is behind it holds three copies of each card of the default
		/// decks, as every account holds the basic cards that the default decks are built of.
		/// </summary>
		private static void GiveStarterCards(User u)
		{
			foreach (int id in DefaultDecks().SelectMany(d => ((JsonArray)d["card_id_array"]).Select(n => (int)n)).Distinct())
			{
				u.Goods[(GOODS_CARD, id)] = Math.Max(Have(u, GOODS_CARD, id), STARTER_CARD_COPIES);
			}
		}

		/// <summary>
		/// The default decks every user may play: the shipped decks in rotation and unlimited.
		/// </summary>
		private static JsonArray DefaultDecks()
		{
			JsonArray list = new JsonArray();
			foreach (int format in new[] { 1, API_FORMAT_UNLIMITED })
			{
				foreach (JsonNode deck in ShippedDecks(format, DEFAULT_DECK_NO_BASE + format * 100).ToList())
				{
					list.Add(deck.DeepClone());
				}
			}
			return list;
		}

		/// <summary>
		/// Sets the members named on the deck of deck_no; an unknown deck is refused.
		/// </summary>
		private JsonObject PatchDeck(Call c, params string[] keys)
		{
			JsonObject deck;
			if (!c.User.Decks.TryGetValue(Int(c.Body, "deck_no"), out deck))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			foreach (string key in keys.Where(c.Body.ContainsKey))
			{
				deck[key] = c.Body[key]?.DeepClone();
			}
			return new JsonObject { ["deck_list"] = Decks(c.User) };
		}

		/// <summary>
		/// deck_no_list names the decks in their new order: they are renumbered from 1 as listed,
		/// the others follow.
		/// </summary>
		private JsonObject DeckOrder(Call c)
		{
			List<int> order = NumberList(c.Body, "deck_no_list");
			List<JsonObject> decks = order.Where(c.User.Decks.ContainsKey).Select(n => c.User.Decks[n])
				.Concat(c.User.Decks.Where(d => !order.Contains(d.Key)).OrderBy(d => d.Key).Select(d => d.Value)).ToList();
			c.User.Decks.Clear();
			for (int i = 0; i < decks.Count; i++)
			{
				decks[i]["deck_no"] = i + 1;
				c.User.Decks[i + 1] = decks[i];
			}
			return new JsonObject { ["deck_list"] = Decks(c.User) };
		}

		private JsonObject DeckDelete(Call c)
		{
			foreach (int no in NumberList(c.Body, "deck_no_list").Concat(NumberList(c.Body, "deck_no_array")))
			{
				c.User.Decks.Remove(no);
			}
			return new JsonObject { ["deck_list"] = Decks(c.User) };
		}

		private static List<int> NumberList(JsonObject body, string key)
		{
			JsonNode node = body[key];
			if (node is JsonValue v && v.TryGetValue(out string text))
			{
				try
				{
					node = JsonNode.Parse(text);
				}
				catch (Exception)
				{
					return new List<int>();
				}
			}
			return (node as JsonArray ?? new JsonArray()).Select(n => n is JsonValue x && x.TryGetValue(out int i) ? i : 0).Where(i => i > 0).ToList();
		}

		/// <summary>
		/// card/create_foil_card {base_card_id, base_card_number, create_number}: the normal
		/// prints are spent and as many foil prints (the id + 1) got.
		/// </summary>
		private JsonObject FoilConversion(Call c)
		{
			int baseId = Int(c.Body, "base_card_id");
			int spend = Int(c.Body, "base_card_number");
			int make = Int(c.Body, "create_number");
			int have = Have(c.User, GOODS_CARD, baseId);
			if (baseId <= 0 || make <= 0 || spend < make || have < spend)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.User.Goods[(GOODS_CARD, baseId)] = have - spend;
			Acquire(c.User, GOODS_CARD, baseId + 1, make, "Foil conversion");
			return new JsonObject { ["reward_list"] = new JsonArray(Goods(GOODS_CARD, baseId, have - spend), Goods(GOODS_CARD, baseId + 1, Have(c.User, GOODS_CARD, baseId + 1))) };
		}

		/// <summary>
		/// user_class_list: each class's level (1, no experience is kept), records and leader skin.
		/// </summary>
		private static JsonArray ClassList(User u)
		{
			JsonArray list = new JsonArray();
			for (int classId = 1; classId <= CLASS_COUNT; classId++)
			{
				(int Win, int Battle) record;
				u.ClassRecords.TryGetValue(classId, out record);
				list.Add(new JsonObject
				{
					["class_id"] = classId,
					["level"] = 1,
					["exp"] = 0,
					["win_count"] = record.Win,
					["battle_count"] = record.Battle,
					["leader_skin_id"] = u.ClassSkins.TryGetValue(classId, out int skin) ? skin : classId,
					["is_random_leader_skin"] = 0,
				});
			}
			return list;
		}
	}
}
