/*
 * Sends a leader skin change for one class, as either a fixed skin or a random list. On success it
 * writes the same choice into the local class settings. One of the SetParameter methods must run
 * before the request, because Parse reads the fields they store.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// クラスのリーダースキンを変更する (leader_skin/set)。固定のスキン1つか、ランダムに使うスキンの一覧を送る。
	/// 成功したら、自分のクラス設定 (DataMgr.GetClassPrm) を送った内容 (応答にあればその値) に更新する。
	/// </summary>
	public class LeaderSkinUpdateTask : BaseTask
	{
		/// <summary>
		/// Kept from the set call so that Parse can update the class's local settings without
		/// reading the request back.
		/// </summary>
		private int _classId;
		private int _skinId;
		private int[] _randomSkinIds;

		public LeaderSkinUpdateTask()
		{
			type = ApiType.Type.LeaderSkinUpdate;
		}

		/// <summary>固定のスキンにする (ランダムは解除)</summary>
		public void SetParameter(int classId, int skinId)
		{
			_classId = classId;
			_skinId = skinId;
			// Clearing the list here is what makes Parse turn the random flag off.
			_randomSkinIds = null;
			LeaderSkinUpdateParam param = new LeaderSkinUpdateParam();
			param.class_id = classId;
			param.leader_skin_id = skinId;
			param.is_random_leader_skin = 0;
			param.random_leader_skin_id_list = new int[0];
			Params = param;
		}

		/// <summary>対戦ごとに skinIds からランダムに選ぶ</summary>
		public void SetRandomParameter(int classId, int[] skinIds)
		{
			_classId = classId;
			_randomSkinIds = skinIds;
			// The first id of the list goes out as the skin; a null or empty list gives 0.
			_skinId = skinIds != null && skinIds.Length > 0 ? skinIds[0] : 0;
			LeaderSkinUpdateParam param = new LeaderSkinUpdateParam();
			param.class_id = classId;
			param.leader_skin_id = _skinId;
			param.is_random_leader_skin = 1;
			param.random_leader_skin_id_list = skinIds ?? new int[0];
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)Result.Success)
			{
				return result;
			}
			ClassCharaPrm prm = GameMgr.GetIns().GetDataMgr().GetClassPrm(_classId);
			prm.IsRandomLeaderSkin = _randomSkinIds != null;
			// Copies the ids, so later changes to the caller's array do not reach the settings.
			prm.LeaderSkinIdList = _randomSkinIds != null ? new System.Collections.Generic.List<int>(_randomSkinIds) : new System.Collections.Generic.List<int>();
			// 0 means no skin was chosen; for example, an empty random list leaves skin_id as it
			// was.
			if (_skinId != 0)
			{
				prm.skin_id = _skinId;
			}
			JsonData data = ResponseData[data_str];
			// Fields of the response object, when present, override the values set just above.
			if (data != null && data.IsObject)
			{
				prm.SetParamWithUserClassJson(data);
			}
			return result;
		}

		public class LeaderSkinUpdateParam : BaseParam
		{
			public int class_id;
			public int leader_skin_id;
			public int is_random_leader_skin;
			public int[] random_leader_skin_id_list;
		}
	}
}
