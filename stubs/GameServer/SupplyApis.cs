// Stand-in for the game's server, supply part: one series each of sleeves, build decks and leader skins on sale, bought with the rupies or crystals the user holds (crystals only come through the store, whose orders stay unpaid).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		//! The one series of each kind on sale (the client's master lists it: sleeve_series, build_deck_series).
		public const int SUPPLY_SERIES_ID = 1;
		public const int SALES_FREE = 0;
		public const int SALES_CRYSTAL = 1;
		public const int SALES_RUPY = 2;
		//! Sleeves on sale: product id i + 1 gives SLEEVE_IDS[i].
		public static readonly long[] SLEEVE_IDS = { 3000001, 3000002, 3000003 };
		public const int SLEEVE_PRICE_RUPY = 100;
		public const int SLEEVE_PRICE_CRYSTAL = 50;
		public const int BUILD_DECK_PRODUCT_ID = 1;
		public const int BUILD_DECK_CARD_KINDS = 20;
		public const int BUILD_DECK_PRICE_RUPY = 500;
		public const int BUILD_DECK_PRICE_CRYSTAL = 500;
		//! Leader skins on sale (the client's class_chara_master names them): product id i + 1 gives SKIN_IDS[i]; the set gives them all.
		public static readonly int[] SKIN_IDS = { 101, 102 };
		public const int SKIN_PRICE_CRYSTAL = 600;
		public const int SKIN_SET_PRICE_CRYSTAL = 1000;

		private void RegisterSupply()
		{
			handlers["sleeve/info"] = SleeveInfo;
			handlers["sleeve/buy"] = SleeveBuy;
			handlers["build_deck/info"] = BuildDeckInfo;
			handlers["build_deck/buy"] = BuildDeckBuy;
			handlers["leader_skin/products"] = SkinProducts;
			handlers["leader_skin/buy"] = c => SkinBuy(c, new[] { Int(c.Body, "product_id") }, SKIN_PRICE_CRYSTAL);
			handlers["leader_skin/buy_set"] = c => SkinBuy(c, Enumerable.Range(1, SKIN_IDS.Length).ToArray(), SKIN_SET_PRICE_CRYSTAL);
		}

		/// <summary>
		/// Takes the price in the currency of sales_type from the user's holdings; a price the
		/// user can't pay (or a kind the product is not sold for) refuses the request.
		/// </summary>
		private static bool Pay(Call c, int? rupy, int? crystal)
		{
			int salesType = Int(c.Body, "sales_type", SALES_CRYSTAL);
			int type = salesType == SALES_RUPY ? GOODS_RUPY : GOODS_CRYSTAL;
			int? price = salesType == SALES_RUPY ? rupy : salesType == SALES_CRYSTAL ? crystal : (rupy == 0 && crystal == 0 ? 0 : null);
			if (price == null || Have(c.User, type) < price)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return false;
			}
			c.User.Goods[(type, 0)] = Have(c.User, type) - price.Value;
			return true;
		}

		/// <summary>The user's counts of the goods named, and of rupies and crystals, as reward_list gives them.</summary>
		private static JsonArray Holdings(User u, IEnumerable<(int Type, long Id)> goods)
		{
			return new JsonArray(goods.Concat(new[] { (GOODS_RUPY, 0L), (GOODS_CRYSTAL, 0L) }).Distinct().Select(g => (JsonNode)Goods(g.Item1, g.Item2, Have(u, g.Item1, g.Item2))).ToArray());
		}

		private JsonObject SleeveInfo(Call c)
		{
			JsonArray products = new JsonArray(SLEEVE_IDS.Select((id, i) => (JsonNode)new JsonObject
			{
				["product_id"] = i + 1, ["name"] = "Sleeve " + (i + 1), ["price_rupy"] = SLEEVE_PRICE_RUPY, ["price_crystal"] = SLEEVE_PRICE_CRYSTAL,
				["is_purchased_product"] = Have(c.User, GOODS_SLEEVE, id) > 0, ["sales_period_info"] = new JsonObject(),
				["rewards"] = new JsonArray(Goods(GOODS_SLEEVE, id, 1)),
			}).ToArray());
			return new JsonObject { ["sleeve_list"] = new JsonArray(new JsonObject { ["series_id"] = SUPPLY_SERIES_ID, ["is_new"] = false, ["product_info"] = products }) };
		}

		/// <summary>sleeve/buy {series_id, product_id, sales_type}: a sleeve not yet held, paid.</summary>
		private JsonObject SleeveBuy(Call c)
		{
			int product = Int(c.Body, "product_id");
			if (Int(c.Body, "series_id") != SUPPLY_SERIES_ID || product < 1 || product > SLEEVE_IDS.Length || Have(c.User, GOODS_SLEEVE, SLEEVE_IDS[product - 1]) > 0)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			if (!Pay(c, SLEEVE_PRICE_RUPY, SLEEVE_PRICE_CRYSTAL))
			{
				return null;
			}
			Acquire(c.User, GOODS_SLEEVE, SLEEVE_IDS[product - 1], 1, "Sleeve");
			return new JsonObject { ["reward_list"] = Holdings(c.User, new[] { (GOODS_SLEEVE, SLEEVE_IDS[product - 1]) }) };
		}

		//! The build deck's cards: the first card kinds of the first class and neutrals in the pool, two each.
		private static IEnumerable<int> BuildDeckCards()
		{
			return CardPool.Where(p => p.Clan <= 1).Take(BUILD_DECK_CARD_KINDS).Select(p => p.Id);
		}

		private JsonObject BuildDeckInfo(Call c)
		{
			JsonObject product = new JsonObject
			{
				["product_id"] = BUILD_DECK_PRODUCT_ID, ["name"] = "Forest Build Deck", ["leader_id"] = 1, ["featured_card_id"] = BuildDeckCards().First(),
				["purchase_num_current"] = c.User.BuildDecksBought, ["purchase_num_max"] = 3, ["is_purchased_product"] = false,
				["price_rupy"] = BUILD_DECK_PRICE_RUPY, ["price_crystal"] = BUILD_DECK_PRICE_CRYSTAL, ["sales_period_info"] = new JsonObject(),
				["reward_list"] = new JsonArray(), ["card_list"] = new JsonArray(BuildDeckCards().Select(id => (JsonNode)new JsonObject { ["card_id"] = id, ["number"] = 2 }).ToArray()),
			};
			return new JsonObject { ["series_list"] = new JsonArray(new JsonObject { ["series_id"] = SUPPLY_SERIES_ID, ["introduction"] = "Decks ready to play.", ["product_list"] = new JsonArray(product), ["series_reward_list"] = new JsonArray() }) };
		}

		public partial class User
		{
			public int BuildDecksBought;
		}

		/// <summary>build_deck/buy {product_id, sales_type}: the deck's cards, paid.</summary>
		private JsonObject BuildDeckBuy(Call c)
		{
			if (Int(c.Body, "product_id") != BUILD_DECK_PRODUCT_ID || c.User.BuildDecksBought >= 3)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			if (!Pay(c, BUILD_DECK_PRICE_RUPY, BUILD_DECK_PRICE_CRYSTAL))
			{
				return null;
			}
			c.User.BuildDecksBought++;
			foreach (int id in BuildDeckCards())
			{
				Acquire(c.User, GOODS_CARD, id, 2, "Build deck");
			}
			return new JsonObject
			{
				["reward_list"] = Holdings(c.User, BuildDeckCards().Select(id => (GOODS_CARD, (long)id))),
				["series_reward_list"] = new JsonArray(), ["lottery_reward_list"] = new JsonArray(), ["mission_reward_list"] = new JsonArray(),
			};
		}

		private JsonObject SkinProducts(Call c)
		{
			JsonArray products = new JsonArray(SKIN_IDS.Select((id, i) => (JsonNode)new JsonObject
			{
				["product_id"] = i + 1, ["leader_skin_id"] = id, ["name"] = "Leader skin " + id, ["cv_name"] = "", ["description"] = "A festival look.",
				["price_crystal"] = SKIN_PRICE_CRYSTAL, ["is_purchased_product"] = Have(c.User, GOODS_SKIN, id) > 0,
				["reward_list"] = new JsonArray(Goods(GOODS_SKIN, id, 1)),
			}).ToArray());
			return new JsonObject { ["series_list"] = new JsonArray(new JsonObject { ["series_id"] = SUPPLY_SERIES_ID, ["name"] = "Festival leaders", ["price_crystal"] = SKIN_SET_PRICE_CRYSTAL, ["product_list"] = products }) };
		}

		/// <summary>leader_skin/buy {product_id} and leader_skin/buy_set: skins not yet held, paid in crystals.</summary>
		private JsonObject SkinBuy(Call c, int[] products, int price)
		{
			if (products.Any(p => p < 1 || p > SKIN_IDS.Length || Have(c.User, GOODS_SKIN, SKIN_IDS[p - 1]) > 0))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.Body["sales_type"] = SALES_CRYSTAL;
			if (!Pay(c, null, price))
			{
				return null;
			}
			foreach (int p in products)
			{
				Acquire(c.User, GOODS_SKIN, SKIN_IDS[p - 1], 1, "Leader skin");
			}
			return new JsonObject { ["reward_list"] = Holdings(c.User, products.Select(p => (GOODS_SKIN, (long)SKIN_IDS[p - 1]))) };
		}
	}
}
