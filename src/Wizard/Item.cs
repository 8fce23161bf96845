using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// One item of the item master (tickets, orbs, card pack tickets...): its id, kind,
	/// thumbnail and the unit its count is shown with. The row reads
	/// "item_id, type, thumbnail, unit_format".
	/// </summary>
	public class Item
	{
		public enum Type
		{
			None = 0,
			ChallengeTicket = 1,
			ColosseumTicket = 2,
			Orb = 3,
			CardPackTicket = 4,
			SpotCardBuildDeckTicket = 5,
			LeaderSkinTicket = 6,
			Other = 7,
			//! The reward category of spot card points (as the reward APIs number it).
			CATEGORY_SPOT_CARD = 21,
		}

		//! The reward detail id of rewards that name no item.
		public const long REWARD_ID_DEFAULT = 0;

		public int UserGoodsId { get; private set; }
		public Type ItemType { get; private set; }
		public string thumbnail { get; private set; }
		public string unitFormat { get; private set; }

		public string name
		{
			get { return Data.Master.GetItemText(UserGoodsId.ToString()); }
		}

		public Item(string[] row)
		{
			int value;
			UserGoodsId = row.Length > 0 && int.TryParse(row[0], out value) ? value : 0;
			ItemType = row.Length > 1 && int.TryParse(row[1], out value) ? (Type)value : Type.Other;
			thumbnail = row.Length > 2 ? row[2] : string.Empty;
			unitFormat = row.Length > 3 ? row[3] : "{0}";
		}

		//! The kind of an item reward; None for goods that are not items or unknown items.
		public static Type GetItemType(UserGoods.Type goodsType, int userGoodsId)
		{
			if (goodsType != UserGoods.Type.Item)
			{
				return Type.None;
			}
			Item item = Data.Master.ItemList.Find(x => x.UserGoodsId == userGoodsId);
			return item != null ? item.ItemType : Type.None;
		}

		//! Tickets are the items spent to enter or to get something (all but orbs and others).
		public static bool IsTicket(UserGoods.Type goodsType, long userGoodsId)
		{
			Type type = GetItemType(goodsType, (int)userGoodsId);
			return type != Type.None && type != Type.Orb && type != Type.Other;
		}

		public static bool IsSpotCardBuildDeckTicket(long userGoodsId)
		{
			return GetItemType(UserGoods.Type.Item, (int)userGoodsId) == Type.SpotCardBuildDeckTicket;
		}

		public static bool IsLeaderSkinTicket(long userGoodsId)
		{
			return GetItemType(UserGoods.Type.Item, (int)userGoodsId) == Type.LeaderSkinTicket;
		}
	}
}
