/*
 * Keeps the title rows in the order they were added and finds them by ID with a linear search. The
 * state setters ignore IDs that aren't in the list, while Get falls back to the first row.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// 称号のマスター (Data.Master.DegreeMgr)。ID で引き (マスターにない ID は規定の称号)、獲得/New/お気に入りを持つ。
	/// </summary>
	public class DegreeMgr
	{
		private readonly List<Degree> _list = new List<Degree>();

		public void Add(Degree degree)
		{
			_list.Add(degree);
		}

		public List<Degree> GetList()
		{
			return _list;
		}

		/// <summary>称号を取得。マスターにない ID は規定の称号 (一覧の最初)、一覧が空なら null</summary>
		public Degree Get(int id)
		{
			Degree degree = _list.Find(x => x._id == id);
			// With rows 1 and 2, Get(999) returns title 1; on an empty list the result is null.
			return degree ?? _list.FirstOrDefault();
		}

		public void Acquired(int id)
		{
			Degree degree = _list.Find(x => x._id == id);
			if (degree != null)
			{
				degree.Acquired();
			}
		}

		public void SetNew(int id)
		{
			Degree degree = _list.Find(x => x._id == id);
			if (degree != null)
			{
				degree.SetNew();
			}
		}

		public void UnsetNew(int id)
		{
			Degree degree = _list.Find(x => x._id == id);
			if (degree != null)
			{
				degree.UnsetNew();
			}
		}

		public void SetFavorite(int id, bool favorite)
		{
			Degree degree = _list.Find(x => x._id == id);
			if (degree != null)
			{
				degree.SetFavorite(favorite);
			}
		}

		public IEnumerable<long> GetFavorites()
		{
			// The IDs come in list order and are widened to long.
			return _list.FindAll(x => x.IsFavorite).Select(x => (long)x._id);
		}
	}
}
