/*
 * Loads the invitation history into the same shared Data.FriendInfo. Unlike
 * InviteGetFriendListTask it treats the data value itself as the entry array, then reinitializes
 * FriendInfo, adds one UserFriend per entry and stores the server time.
 */
using System;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド対戦画面 招待履歴ボタン 対戦相手のリストを取得する タスククラス
	/// </summary>
	public class InviteGetListTask : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public InviteGetListTask()
		{
			type = ApiType.Type.InviteGetList;
		}

		/// <summary>
		/// パラメータ指定
		/// </summary>
		public void SetParameter()
		{
			var param = new InviteGetListTaskParam();
			Params = param;
		}
		
		/// <summary>
		/// 受信データ解析
		/// </summary>
		protected override int Parse()
		{
			var result = base.Parse();
			if(result != ReturnCodeDef.Success)
			{
				return result;
			}
			
			Data.FriendInfo.Initialize();

			var data = ResponseData["data"];
			// 受け取ったデータを保存
			for(int i = 0; i < data.Count; i ++)
			{
				var friend = new UserFriend(data[i]);
				Data.FriendInfo.data.friendList.Add(friend);
			}

			Data.FriendInfo.servertime = ResponseData["data_headers"]["servertime"].ToInt();
			
			return result;
		}

		public class InviteGetListTaskParam : BaseParam
		{
		}
	}
}
