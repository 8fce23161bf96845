// Stand-in for the game's server, exchanges part: the spot card exchange (the card pool offered for spot card points, each card once) and the pack point exchange (points added by each pack bought, a card of the pool for the points).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int GOODS_SPOT_CARD_POINT = 11;
		public const int SPOT_CARD_EXCHANGE_POINT = 100;
		public const int GACHA_POINT_PER_PACK = 1;
		public const int GACHA_POINT_EXCHANGE = 10;
		public const int SPOT_CARD_ENABLE = 0, SPOT_CARD_EXCHANGED = 1;
		//! PackCategory.Character: a pack whose points are exchanged.
		public const int PACK_CATEGORY_CHARACTER = 8;

		public partial class User
		{
			//! Cards taken with spot card points.
			public HashSet<int> SpotCardsExchanged = new HashSet<int>();
			//! Pack points, by pack id.
			public Dictionary<int, int> GachaPoints = new Dictionary<int, int>();
		}

		private void RegisterExchanges()
		{
			handlers["spot_card_exchange/top"] = c => new JsonObject
			{
				["spot_card_point"] = Have(c.User, GOODS_SPOT_CARD_POINT),
				["exchange_card_list"] = new JsonArray(CardPool.Select(p => (JsonNode)new JsonObject
				{
					["card_id"] = p.Id, ["exchange_point"] = SPOT_CARD_EXCHANGE_POINT,
					["status"] = c.User.SpotCardsExchanged.Contains(p.Id) ? SPOT_CARD_EXCHANGED : SPOT_CARD_ENABLE,
				}).ToArray()),
			};
			handlers["spot_card_exchange/exchange"] = SpotCardExchange;
			handlers["pack/get_gacha_point_rewards"] = c => new JsonObject
			{
				["gacha_point_reward_list"] = new JsonArray(CardPool.Select(p => (JsonNode)new JsonObject
				{
					["card_id"] = p.Id, ["class_id"] = p.Clan, ["reward_list"] = new JsonArray(), ["is_received"] = false,
				}).ToArray()),
			};
			handlers["pack/exchange_gacha_point"] = GachaPointExchange;
		}

		/// <summary>spot_card_exchange/exchange {card_id}: a pool card not taken yet, for its points; else refused.</summary>
		private JsonObject SpotCardExchange(Call c)
		{
			int cardId = Int(c.Body, "card_id");
			int points = Have(c.User, GOODS_SPOT_CARD_POINT);
			if (!CardPool.Any(p => p.Id == cardId) || points < SPOT_CARD_EXCHANGE_POINT || !c.User.SpotCardsExchanged.Add(cardId))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.User.Goods[(GOODS_SPOT_CARD_POINT, 0)] = points - SPOT_CARD_EXCHANGE_POINT;
			Acquire(c.User, GOODS_CARD, cardId, 1, "Spot card exchange");
			return new JsonObject { ["reward_list"] = new JsonArray(Goods(GOODS_CARD, cardId, Have(c.User, GOODS_CARD, cardId)), Goods(GOODS_SPOT_CARD_POINT, 0, points - SPOT_CARD_EXCHANGE_POINT)) };
		}

		/// <summary>A pack's points as the pack list gives them.</summary>
		private static JsonObject GachaPoint(User u, int packId)
		{
			int points = u.GachaPoints.GetValueOrDefault(packId);
			return new JsonObject
			{
				["gacha_point"] = points, ["exchangeable_gacha_point"] = GACHA_POINT_EXCHANGE, ["is_exchangeable_gacha_point"] = points >= GACHA_POINT_EXCHANGE,
				["pack_id"] = packId, ["increase_gacha_point"] = GACHA_POINT_PER_PACK,
			};
		}

		/// <summary>pack/exchange_gacha_point {card_id, gacha_point_pack_id}: a pool card for the pack's points; short of them, refused.</summary>
		private JsonObject GachaPointExchange(Call c)
		{
			int cardId = Int(c.Body, "card_id");
			int packId = Int(c.Body, "gacha_point_pack_id");
			int points = c.User.GachaPoints.GetValueOrDefault(packId);
			if (!CardPool.Any(p => p.Id == cardId) || points < GACHA_POINT_EXCHANGE)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.User.GachaPoints[packId] = points - GACHA_POINT_EXCHANGE;
			Acquire(c.User, GOODS_CARD, cardId, 1, "Pack point exchange");
			return new JsonObject { ["reward_list"] = new JsonArray(Goods(GOODS_CARD, cardId, Have(c.User, GOODS_CARD, cardId))) };
		}
	}
}
