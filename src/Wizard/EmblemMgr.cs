using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	public class EmblemMgr
	{
		private List<Emblem> _list = new List<Emblem>();

		public void Add(Emblem emblem)
		{
			_list.Add(emblem);
		}

		/// <summary>
		/// マスターデータとして含まれている。
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public bool IsContainsInMaster(long id)
		{
			// Unlike Get, this ignores language support, so it is true for emblems Get would
			// replace with the default.
			return _list.Find(x => x._id == id) != null;
		}

		/// <summary>
		/// リストを取得
		/// </summary>
		/// <returns></returns>
		public List<Emblem> GetList()
		{
			return _list;
		}

		/// <summary>
		/// エンブレムを取得
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>エンブレム</returns>
		public Emblem Get(long id)
		{
			// Falls back to the default emblem when the id is not in the list or the emblem is not
			// enabled in the current language.
			var emblem = _list.Find(x => x._id == id);

			// マスターに存在しない場合は規定アイコン
			if( emblem == null )
			{
				emblem	= Get( Data.Load.data.DefaultEmblemId ) ;
			}

			// 言語切り替わるで、その言語対応してないエンブレムは規定アイコン
			if( emblem != null && !emblem.IsEnableInCurrentLanguage )
			{
				emblem = Get( Data.Load.data.DefaultEmblemId ) ;
			}

			return emblem;
		}

		/// <summary>
		/// エンブレムのリソースパスを取得
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>エンブレムのリソース</returns>
		public string GetResourcePath(long id)
		{
			// The result of Get is used directly, so every method below acts on the default emblem
			// when the id falls back.
			return Get(id)._path;
		}

		/// <summary>
		/// 獲得処理
		/// </summary>
		/// <param name="id">ID</param>
		public void Acquired(long id)
		{
			Get(id).Acquired();
		}

		/// <summary>
		/// New取得済みにする処理
		/// </summary>
		/// <param name="id">ID</param>
		public void UnsetNew(long id)
		{
			Get(id).UnsetNew();
		}

		/// <summary>
		/// New未取得状態に戻す処理
		/// </summary>
		/// <param name="id">ID</param>
		public void SetNew(long id)
		{
			Get(id).SetNew();
		}

		/// <summary>
		/// お気に入り設定変更
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="favorite">お気に入りならtrue</param>
		public void SetFavorite(long id, bool favorite)
		{
			Get(id).SetFavorite(favorite);
		}

		/// <summary>
		/// お気に入りの設定がある外装一覧を取得
		/// </summary>
		/// <returns>お気に入り外装IDリスト</returns>
		public IEnumerable<long> GetFavorites()
		{
			// Favourites come back in list order. Select is lazy, so ids are read when the result
			// is enumerated.
			return _list.FindAll(x => x.IsFavorite).Select(x => x._id);
		}
	}
}
