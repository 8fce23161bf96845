/*
 * Loads the friends that can be invited. On a successful parse it reinitializes the shared
 * Data.FriendInfo, adds one UserFriend per entry of data.friends, and stores the header's server
 * time.
 */
using System;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド対戦画面 フレンド検索ボタン フレンドを検索してフレンド情報の一覧を取得する タスククラス
	/// </summary>
	public class InviteGetFriendListTask : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public InviteGetFriendListTask()
		{
			type = ApiType.Type.InviteGetFriendList;
		}

		/// <summary>
		/// パラメータ指定
		/// </summary>
		public void SetParameter()
		{
			var param = new InviteGetFriendListTaskParam();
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
			
			// Initialize runs only after a successful result, so a failed request leaves the
			// previous Data.FriendInfo as it was.
			Data.FriendInfo.Initialize();

			var data = ResponseData["data"];
			var friends = data["friends"];
			// 受け取ったデータを保存
			for(int i = 0; i < friends.Count; i ++)
			{
				var friend = new UserFriend(friends[i]);
				Data.FriendInfo.data.friendList.Add(friend);
			}

			Data.FriendInfo.servertime = ResponseData["data_headers"]["servertime"].ToInt();
			
			return result;
		}

		public class InviteGetFriendListTaskParam : BaseParam
		{
		}
	}
}
