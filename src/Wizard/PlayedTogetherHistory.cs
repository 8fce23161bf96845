/*
 * Builds one entry of a played-together history from a LitJson object, reading each field by its
 * snake_case key and passing the same object to BattleParameter.JsonToBattleParameter for the
 * battle settings.
 */
using System;

namespace Wizard
{
	public class PlayedTogetherHistory : HeaderData
	{
		public int ViewerId;

		public string Name;

		public string CountryCode;

		public int Rank;

		public long EmblemId;

		public int DegreeId;

		public DateTime LastPlayTime;

		public int FriendStatus;

		public const int FRIEND_STATUS_NO_ACTION = 0;

		public const int FRIEND_STATUS_IS_FRIEND = 1;

		public const int FRIEND_STATUS_IS_SEND = 2;

		public const int FRIEND_STATUS_IS_RECEIVED = 3;

		public DateTime PlayedTime;

		public int ApplyId;

		public BattleParameter BattleParameter;

		public PlayedTogetherHistory(LitJson.JsonData data)
		{
			ViewerId = data["viewer_id"].ToInt();
			Name = data["name"].ToString();
			CountryCode = data["country_code"].ToString();
			Rank = data["rank"].ToInt();
			EmblemId = data["emblem_id"].ToLong();
			DegreeId = data["degree_id"].ToInt();
			// DateTime.Parse uses the current culture and throws if the text is not a valid date.
			LastPlayTime = DateTime.Parse(data["last_play_time"].ToString());
			FriendStatus = data["friend_status"].ToInt();
			PlayedTime = DateTime.Parse(data["played_time"].ToString());
			// The key read here is friend_apply_id, not apply_id.
			ApplyId = data["friend_apply_id"].ToInt();
			BattleParameter = BattleParameter.JsonToBattleParameter(data);
		}
	}
}
