// Stand-in for the game's server, shop part: the card pack list and pack opening, drawing from the card ids of the card master that the client ships (src/Resources/Master), paid in rupies, crystals or tickets that the user holds; the list of items on sale is empty (sleeves, build decks and skins: SupplyApis); the PC store lists crystal products whose orders stay unpaid (no store takes a payment), so crystal purchases end unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int CARDS_PER_PACK = 8;
		public const int PACK_COST = 100;
		public const int TYPE_DETAIL_CRYSTAL = 2;
		public const int TYPE_DETAIL_RUPY = 7;
		public const int TYPE_DETAIL_TICKET = 5;
		//! Pack ids the shop screen knows by range: a legend pack (90001 up), a rotation ticket pack (80001 to 89001).
		public const int LEGEND_PACK_ID = 90001;
		public const int ROTATION_TICKET_PACK_ID = 80001;
		public const string CARD_MASTER_PATH = "src/Resources/Master/battle_card_master.txt";

		public partial class User
		{
			//! Packs opened, by pack id.
			public Dictionary<int, int> PackOpens = new Dictionary<int, int>();
			public int StarterClassId;
			public string Birth = "";
		}

		/// <summary>
		/// The cards a pack can give: card id and class (0 neutral), tokens left out.
		/// </summary>
		public static readonly List<(int Id, int Clan)> CardPool = LoadCardPool();

		private void RegisterShop()
		{
			handlers["pack/info"] = PackInfo;
			handlers["tutorial/pack_info"] = PackInfo;
			handlers["pack/info_not_get_finished_reward_list"] = PackInfo;
			handlers["pack/open"] = c => PackOpen(c, false);
			handlers["tutorial/pack_open"] = c => TutorialStepTo(c, TUTORIAL_DONE_STEP, PackOpen(c, true));
			handlers["pack/set_rotation_starter_class"] = c => { c.User.StarterClassId = Int(c.Body, "class_id"); return new JsonObject { ["class_id"] = c.User.StarterClassId }; };
			handlers["pack/get_leader_skin_owned_status"] = c => new JsonObject(Enumerable.Range(1, CLASS_COUNT).Select(i => new KeyValuePair<string, JsonNode>(i.ToString(), new JsonObject())));
			handlers["sleeve/sleeve_list"] = c => new JsonArray(OwnedIds(c.User, GOODS_SLEEVE).Select(id => (JsonNode)new JsonObject { ["sleeve_id"] = id }).ToArray());
			handlers["leader_skin/ids"] = c => new JsonObject { ["user_leader_skin_ids"] = new JsonArray(Enumerable.Range(1, CLASS_COUNT).Select(i => (long)i).Union(OwnedIds(c.User, GOODS_SKIN)).Select(id => (JsonNode)id).ToArray()) };
			RegisterSupply();
			RegisterExchanges();
			// No items are on sale here: the list is empty.
			handlers["item_purchase/info"] = c => new JsonObject { ["item_purchase_list"] = new JsonArray() };
			handlers["payment/item_list"] = c => new JsonArray();
			foreach (string api in new[] { "payment/start", "payment/finish" })
			{
				// No store product is listed, so no store purchase can start or finish.
				handlers[api] = c => { c.ResultCode = RESULT_BAD_REQUEST; return null; };
			}
			handlers["payment_pc/item_list"] = c => new JsonArray(CrystalProducts.Select(p => (JsonNode)p.ToJson(c.User)).ToArray());
			handlers["payment_pc/start"] = PaymentPcStart;
			handlers["payment_pc/steam_init_txn"] = PaymentPcInitTxn;
			handlers["payment_pc/finish"] = PaymentPcFinish;
			RegisterEvents();
			handlers["payment/update_birth"] = c => { c.User.Birth = Str(c.Body, "birth"); return new JsonObject { ["birth"] = c.User.Birth }; };
		}

		/// <summary>
		/// A crystal product of the PC store: its store id, csv id, shown price and crystals.
		/// </summary>
		public class CrystalProduct
		{
			public string ProductId;
			public int Id;
			public string Price;
			public int Crystal;

			public JsonObject ToJson(User u)
			{
				int bought;
				u.CrystalPurchases.TryGetValue(ProductId, out bought);
				return new JsonObject
				{
					["store_product_id"] = ProductId, ["id"] = Id, ["name"] = Crystal + " Crystals", ["text"] = "", ["price"] = Price, ["purchase_limit"] = 0,
					["image_name"] = "", ["end_time"] = "", ["special_shop_flag"] = 0, ["purchase_num_current"] = bought,
				};
			}
		}

		public static readonly CrystalProduct[] CrystalProducts =
		{
			new CrystalProduct { ProductId = "crystal_60", Id = 1, Price = "$0.99", Crystal = 60 },
			new CrystalProduct { ProductId = "crystal_600", Id = 2, Price = "$9.99", Crystal = 600 },
		};

		/// <summary>
		/// The PC store's orders of the user: opened by payment_pc/steam_init_txn, paid only when the
		/// store says so; the store here never takes a payment, so every order stays unpaid.
		/// </summary>
		public class CrystalOrder
		{
			public string OrderId;
			public string ProductId;
			public bool Paid;
		}

		public partial class User
		{
			public string StartedProductId;
			public List<CrystalOrder> CrystalOrders = new List<CrystalOrder>();
			public Dictionary<string, int> CrystalPurchases = new Dictionary<string, int>();
		}

		private long nextOrderId = 1;

		/// <summary>payment_pc/start {product_id, price}: a listed product at its price starts a purchase.</summary>
		private JsonObject PaymentPcStart(Call c)
		{
			CrystalProduct product = CrystalProducts.FirstOrDefault(p => p.ProductId == Str(c.Body, "product_id") && p.Price == Str(c.Body, "price"));
			if (product == null)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.User.StartedProductId = product.ProductId;
			return new JsonObject
			{
				["steam_user_info"] = new JsonObject { ["state"] = "", ["country"] = c.User.CountryCode, ["currency"] = "USD", ["status"] = "Active" },
				["refund_penalty_type"] = 0,
			};
		}

		/// <summary>payment_pc/steam_init_txn {product_id}: opens an unpaid order of the purchase started.</summary>
		private JsonObject PaymentPcInitTxn(Call c)
		{
			if (c.User.StartedProductId == null || c.User.StartedProductId != Str(c.Body, "product_id"))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			CrystalOrder order = new CrystalOrder { OrderId = (nextOrderId++).ToString(), ProductId = c.User.StartedProductId };
			c.User.CrystalOrders.Add(order);
			return new JsonObject { ["order_id"] = order.OrderId };
		}

		/// <summary>
		/// payment_pc/finish {product_id, steam_order_id}: credits the crystals of a paid order of
		/// that product once; an unpaid or unknown order is refused.
		/// </summary>
		private JsonObject PaymentPcFinish(Call c)
		{
			CrystalOrder order = c.User.CrystalOrders.FirstOrDefault(o => o.OrderId == Str(c.Body, "steam_order_id") && o.ProductId == Str(c.Body, "product_id"));
			if (order == null || !order.Paid)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			CrystalProduct product = CrystalProducts.First(p => p.ProductId == order.ProductId);
			c.User.CrystalOrders.Remove(order);
			int bought;
			c.User.CrystalPurchases.TryGetValue(product.ProductId, out bought);
			c.User.CrystalPurchases[product.ProductId] = bought + 1;
			Acquire(c.User, GOODS_CRYSTAL, 0, product.Crystal, "Crystal purchase");
			int crystal = Have(c.User, GOODS_CRYSTAL);
			return new JsonObject { ["purchased_times_data"] = new JsonObject { ["number_of_product_purchased"] = bought + 1, ["csv_data_id"] = product.Id.ToString() }, ["after_free_crystal"] = 0, ["after_crystal"] = crystal };
		}

		private static IEnumerable<long> OwnedIds(User u, int type)
		{
			return u.Goods.Where(g => g.Key.Item1 == type && g.Value > 0).Select(g => g.Key.Item2).OrderBy(id => id);
		}

		/// <summary>
		/// Reads the card master that the client ships, from the first folder up from here that
		/// holds it; without it, the few neutral and class cards the modes part names.
		/// </summary>
		private static List<(int, int)> LoadCardPool()
		{
			string[] clans = { "ALL", "FOREST", "ROYAL", "WITCH", "DRAGON", "NECRO", "VAMPIRE", "BISHOP", "NEMESIS" };
			List<(int, int)> pool = new List<(int, int)>();
			foreach (string[] cols in ShippedTable(CARD_MASTER_PATH))
			{
				int id;
				if (cols.Length > 2 && int.TryParse(cols[0], out id) && id < 900000000)
				{
					pool.Add((id, Math.Max(0, Array.IndexOf(clans, cols[2]))));
				}
			}
			if (pool.Count == 0)
			{
				pool.AddRange(new[] { 100011010, 100011020, 100011030, 100011040 }.Select(id => (id, 0)));
				pool.AddRange(new[] { 100111010, 100111020 }.Select(id => (id, 1)));
				pool.AddRange(new[] { 100211010, 100211020 }.Select(id => (id, 2)));
			}
			return pool.Distinct().OrderBy(p => p.Item1).ToList();
		}

		/// <summary>
		/// The rows (header left out) of a table that the client ships, found in the first folder
		/// up from the working or program folder that holds it; none when it is not found.
		/// </summary>
		public static List<string[]> ShippedTable(string relativePath)
		{
			string path = ShippedPath(relativePath);
			if (path == null || !File.Exists(path))
			{
				return new List<string[]>();
			}
			return File.ReadLines(path).Skip(1).Where(l => l.Trim() != "").Select(l => l.TrimEnd('\r').Split('\t')).ToList();
		}

		/// <summary>
		/// The full path of a file or folder of the client's checkout, or null.
		/// </summary>
		public static string ShippedPath(string relativePath)
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string path = Path.Combine(dir.FullName, relativePath);
					if (File.Exists(path) || Directory.Exists(path))
					{
						return path;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// One way to buy a pack: its gacha id, kind (GachaUI.CardPackType), price and what pays it
		/// (goods type and id).
		/// </summary>
		public class PackPrice
		{
			public int GachaId;
			public int TypeDetail;
			public int Cost;
			public int PayType;
			public long PayId;
		}

		/// <summary>
		/// The packs on sale, all drawing from the card pool: the card set's pack (rupies or
		/// crystals), and the ticket packs the shop screen looks for (the legend pack that the
		/// tutorial opens free, the rotation ticket pack), each paid with its own ticket item.
		/// </summary>
		public static readonly Dictionary<int, PackPrice[]> Packs = new Dictionary<int, PackPrice[]>
		{
			{ CardPool[0].Id / 10000, new[]
				{
					new PackPrice { GachaId = CardPool[0].Id / 10000 * 10 + 1, TypeDetail = TYPE_DETAIL_RUPY, Cost = PACK_COST, PayType = GOODS_RUPY },
					new PackPrice { GachaId = CardPool[0].Id / 10000 * 10 + 2, TypeDetail = TYPE_DETAIL_CRYSTAL, Cost = PACK_COST, PayType = GOODS_CRYSTAL },
				} },
			{ LEGEND_PACK_ID, new[] { new PackPrice { GachaId = LEGEND_PACK_ID * 10 + 1, TypeDetail = TYPE_DETAIL_TICKET, Cost = 1, PayType = GOODS_ITEM, PayId = LEGEND_PACK_ID } } },
			{ ROTATION_TICKET_PACK_ID, new[] { new PackPrice { GachaId = ROTATION_TICKET_PACK_ID * 10 + 1, TypeDetail = TYPE_DETAIL_TICKET, Cost = 1, PayType = GOODS_ITEM, PayId = ROTATION_TICKET_PACK_ID } } },
		};

		/// <summary>A pack's prices, and for the card set's pack the user's free packs of the free card pack campaign (CampaignApis) while any are left.</summary>
		private static IEnumerable<PackPrice> Prices(User u, int packId, PackPrice[] prices)
		{
			return packId != CardPool[0].Id / 10000 || u.FreePacks == 0 ? prices
				: prices.Append(new PackPrice { GachaId = packId * 10 + 3, TypeDetail = TYPE_DETAIL_FREE_PACKS, Cost = 1, PayType = PAY_FREE_PACKS });
		}

		private JsonObject PackInfo(Call c)
		{
			JsonArray list = new JsonArray();
			foreach (var entry in Packs)
			{
				int opens;
				c.User.PackOpens.TryGetValue(entry.Key, out opens);
				JsonArray children = new JsonArray();
				foreach (PackPrice price in Prices(c.User, entry.Key, entry.Value))
				{
					JsonObject child = new JsonObject { ["gacha_id"] = price.GachaId, ["type_detail"] = price.TypeDetail, ["cost"] = price.Cost, ["purchase_limit_count"] = Have(c.User, price.PayType, price.PayId) / price.Cost };
					if (price.PayType == GOODS_ITEM)
					{
						child["item_id"] = price.PayId;
					}
					if (price.PayType == PAY_FREE_PACKS)
					{
						child["purchase_limit_count"] = c.User.FreePacks;
						child["daily_free_gacha_count"] = FREE_PACKS_PER_OPEN;
						child["campaign_name"] = "Free card pack campaign";
					}
					children.Add(child);
				}
				list.Add(new JsonObject
				{
					["parent_gacha_id"] = entry.Key,
					["base_pack_id"] = entry.Key,
					["gacha_type"] = 1,
					["sales_period_info"] = new JsonObject { ["end_time"] = "", ["is_display_end_time"] = false },
					["gacha_detail"] = null,
					["pack_category"] = PACK_CATEGORY_CHARACTER,
					["complete_date"] = Time(DateTime.UtcNow.AddYears(1)),
					["is_hide"] = false,
					["open_count"] = opens,
					["open_count_limit"] = 0,
					["override_draw_effect_pack_id"] = null,
					["override_ui_effect_pack_id"] = null,
					["cardpack_banner_list"] = new JsonArray(),
					["gacha_point"] = GachaPoint(c.User, entry.Key),
					["is_new"] = opens == 0,
					["child_gacha_info"] = children,
					["is_pre_release"] = false,
				});
			}
			return new JsonObject { ["pack_config_list"] = list };
		}

		/// <summary>
		/// pack/open {pack_id, gacha_id, pack_num, exclude_card_ids, class_id}: takes the price of the
		/// child gacha named (the tutorial's opening is free, until the tutorial is done), draws CARDS_PER_PACK cards a pack from
		/// the pool (the class's and neutral ones when a class is named, less the excluded ids) and
		/// answers the cards drawn, no achievements, and the new counts of every goods touched.
		/// </summary>
		private JsonObject PackOpen(Call c, bool tutorial)
		{
			int packId = Int(c.Body, "pack_id");
			int gachaId = Int(c.Body, "gacha_id");
			int packNum = Math.Max(1, Int(c.Body, "pack_num", 1));
			int classId = Int(c.Body, "class_id");
			PackPrice[] prices;
			PackPrice price = Packs.TryGetValue(packId, out prices) ? Prices(c.User, packId, prices).FirstOrDefault(p => p.GachaId == gachaId) : null;
			if (prices == null || (!tutorial && price == null) || (tutorial && c.User.TutorialStep >= TUTORIAL_DONE_STEP))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			JsonArray reward = new JsonArray();
			if (!tutorial)
			{
				int have = price.PayType == PAY_FREE_PACKS ? c.User.FreePacks : Have(c.User, price.PayType, price.PayId);
				if (have < price.Cost * packNum)
				{
					c.ResultCode = RESULT_BAD_REQUEST;
					return null;
				}
				if (price.PayType == PAY_FREE_PACKS)
				{
					c.User.FreePacks = have - price.Cost * packNum;
				}
				else
				{
					c.User.Goods[(price.PayType, price.PayId)] = have - price.Cost * packNum;
					reward.Add(Goods(price.PayType, price.PayId, have - price.Cost * packNum));
				}
				c.User.GachaPoints[packId] = c.User.GachaPoints.GetValueOrDefault(packId) + GACHA_POINT_PER_PACK * packNum;
			}
			HashSet<int> excluded = new HashSet<int>((c.Body["exclude_card_ids"] as JsonArray ?? new JsonArray()).Select(n => n is JsonValue v && v.TryGetValue(out int i) ? i : 0));
			List<int> pool = CardPool.Where(p => !excluded.Contains(p.Id) && (classId == 0 || p.Clan == 0 || p.Clan == classId)).Select(p => p.Id).ToList();
			if (pool.Count == 0)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			int opens;
			c.User.PackOpens.TryGetValue(packId, out opens);
			c.User.PackOpens[packId] = opens + packNum;
			Random random = new Random(c.User.ViewerId * 31 + packId * 7 + opens);
			JsonArray drawn = new JsonArray();
			SortedSet<int> got = new SortedSet<int>();
			for (int i = 0; i < packNum * CARDS_PER_PACK; i++)
			{
				int cardId = pool[random.Next(pool.Count)];
				got.Add(cardId);
				Acquire(c.User, GOODS_CARD, cardId, 1, "Card pack " + packId);
				drawn.Add(new JsonObject { ["card_id"] = cardId, ["base_card_id"] = cardId, ["rarity"] = cardId / 1000 % 10, ["is_special"] = false });
			}
			foreach (int cardId in got)
			{
				reward.Add(Goods(GOODS_CARD, cardId, Have(c.User, GOODS_CARD, cardId)));
			}
			return new JsonObject { ["pack_list"] = drawn, ["pack_reward_list"] = new JsonArray(), ["achieved_info"] = new JsonObject(), ["reward_list"] = reward };
		}
	}
}
