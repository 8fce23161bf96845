using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The holders of Data whose types the home screens define; each is replaced or refilled by the
	/// task that reads its answer.
	/// </summary>
	public partial class Data
	{
		public static AvatarBattleAllInfo AvatarBattleAllInfo = new AvatarBattleAllInfo();
		public static MyPage MyPage = new MyPage();
		public static PlayedTogetherInfo PlayedTogetherInfo = new PlayedTogetherInfo();
		public static QuestFinish QuestFinish = new QuestFinish();
		public static RankMatchFinish RankMatchFinish = new RankMatchFinish();
		public static ReceiveFriendApplyInfo ReceiveFriendApplyInfo = new ReceiveFriendApplyInfo();
		public static RoomBattleMatching RoomBattleMatching = new RoomBattleMatching();
		public static RoomMatchFinish RoomMatchFinish = new RoomMatchFinish();
		public static SearchUserInfo SearchUserInfo = new SearchUserInfo();
		public static SendFriendApplyInfo SendFriendApplyInfo = new SendFriendApplyInfo();
		public static MyRotationAllInfo MyRotationAllInfo = new MyRotationAllInfo();
		public static MyPageNotifications MyPageNotifications = new MyPageNotifications();
	}
}
