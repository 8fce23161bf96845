using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// One kind of thing a player can own (a card, a sleeve, an item, currency...), named by its
	/// type and its id within the type, as the APIs send it (reward_type, reward_detail_id).
	/// </summary>
	public class UserGoods
	{
		/// <summary>
		/// Numbered as the APIs send reward_type.
		/// </summary>
		public enum Type
		{
			None = 0,
			Card = 1,
			Rupy = 2,
			RedEther = 3,
			Crystal = 4,
			Item = 5,
			Sleeve = 6,
			Emblem = 7,
			Degree = 8,
			Skin = 9,
			MyPageBG = 10,
			SpotCardPoint = 11,
		}

		/// <summary>
		/// Names of goods that have no master entry of their own, by type.
		/// </summary>
		private static readonly Dictionary<Type, string> typeNames = new Dictionary<Type, string>()
		{
			{Type.Rupy, "Rupy"},
			{Type.RedEther, "Red Ether"},
			{Type.Crystal, "Crystal"},
			{Type.SpotCardPoint, "Spot Card Point"},
		};

		/// <summary>
		/// Names that master data registered for goods with ids (cards, sleeves, items...).
		/// </summary>
		private static readonly Dictionary<Type, Dictionary<long, string>> goodsNames = new Dictionary<Type, Dictionary<long, string>>();

		public Type GoodsType { get; private set; }
		public long Id { get; private set; }

		public UserGoods(Type type, long id)
		{
			GoodsType = type;
			Id = id;
		}

		public string Name
		{
			get { return getUserGoodsName(GoodsType, Id); }
		}

		/// <summary>
		/// The image that shows these goods.
		/// </summary>
		public string Thumbnail
		{
			get { return GetUserGoodsImageName(GoodsType, Id); }
		}

		/// <summary>
		/// Master data registers the display name of one goods id here.
		/// </summary>
		public static void RegisterName(Type type, long id, string name)
		{
			Dictionary<long, string> names;
			if (!goodsNames.TryGetValue(type, out names))
			{
				names = new Dictionary<long, string>();
				goodsNames[type] = names;
			}
			names[id] = name;
		}

		/// <summary>
		/// The registered name of the goods; currency has its type's name; an unregistered id is
		/// named by its type and id.
		/// </summary>
		public static string getUserGoodsName(Type type, long id)
		{
			Dictionary<long, string> names;
			string name;
			if (goodsNames.TryGetValue(type, out names) && names.TryGetValue(id, out name))
			{
				return name;
			}
			if (typeNames.TryGetValue(type, out name))
			{
				return name;
			}
			return type + " " + id;
		}

		public static string getUserGoodsName(Type type, int id)
		{
			return getUserGoodsName(type, (long)id);
		}

		/// <summary>
		/// Image names are "thumbnail_&lt;type&gt;_&lt;id&gt;"; currency images carry no id.
		/// </summary>
		public static string GetUserGoodsImageName(Type type, long id = 0)
		{
			if (typeNames.ContainsKey(type) || id == 0)
			{
				return "thumbnail_" + type.ToString().ToLowerInvariant();
			}
			return "thumbnail_" + type.ToString().ToLowerInvariant() + "_" + id;
		}

		/// <summary>
		/// The image of this very goods id.
		/// </summary>
		public string GetUserGoodsIndividualImageName()
		{
			return "thumbnail_" + GoodsType.ToString().ToLowerInvariant() + "_" + Id;
		}
	}
}
