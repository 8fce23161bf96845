/*
 * Keeps every known sleeve in one list, found by linear search. The id-based state changes all go
 * through Get, so they also work on ids the master never listed.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// スリーブのマスター (Data.Master.SleeveMgr)。ID で引き、獲得済みの一覧を返す。
	/// </summary>
	public class SleeveMgr
	{
		private readonly List<Sleeve> _list = new List<Sleeve>();

		public void Add(Sleeve sleeve)
		{
			_list.Add(sleeve);
		}

		/// <summary>
		/// スリーブを取得。マスターにない ID は、その ID の名前なしのスリーブとして登録して返す
		/// (獲得通知が先に来ても状態を持てるように)。
		/// </summary>
		public Sleeve Get(long id)
		{
			Sleeve sleeve = _list.Find(x => x.sleeve_id == id);
			if (sleeve == null)
			{
				sleeve = new Sleeve(id, 0, id.ToString(), false);
				_list.Add(sleeve);
			}
			return sleeve;
		}

		/// <summary>獲得済みのスリーブ (ID 順)</summary>
		public List<Sleeve> GetAcquiredList()
		{
			// Sorted by sleeve_id, e.g. acquired ids 30 and 10 come back as 10, 30.
			return _list.Where(x => x.IsAcquired).OrderBy(x => x.sleeve_id).ToList();
		}

		public void Acquired(long id)
		{
			Get(id).Acquired();
		}

		public void SetNew(long id)
		{
			Get(id).SetNew();
		}

		public void UnsetNew(long id)
		{
			Get(id).UnsetNew();
		}
	}
}
