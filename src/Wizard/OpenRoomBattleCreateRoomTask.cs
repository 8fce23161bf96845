/*
 * Builds the create-room request from a battle parameter and the watch settings, then writes the
 * answer into the RoomConnectController given to the constructor and stores the node server URL in
 * the preferences. The caller reads the new ids from its own controller object.
 */
using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// The owner opens a room (open_room/create_room) with its battle parameter and watch
	/// settings; the answer gives the room ids and the realtime server to join.
	/// </summary>
	public class OpenRoomBattleCreateRoomTask : BaseRoomBattleCreateRoomTask
	{
		public class OpenRoomBattleCreateRoomTaskParam : BaseParam
		{
			public int battle_type;
			public int deck_format;
			public int two_pick_type;
			public int room_rule;
			public int is_open_deck;
			public int can_friend_watch;
			public int can_guild_watch;
			public int is_guild_chat_post;
		}

		/// <summary>
		/// Parse writes room_id, display_room_id and is_invitation_user into this controller, so
		/// the caller sees them without reading the task.
		/// </summary>
		protected RoomConnectController _room;

		public OpenRoomBattleCreateRoomTask(RoomConnectController room)
		{
			type = ApiType.Type.OpenRoomBattleCreateRoom;
			_room = room;
		}

		public void SetParameter(BattleParameter battleParameter, int canFriendWatch, int canGuildWatch, bool isGuildChatPost)
		{
			var param = new OpenRoomBattleCreateRoomTaskParam();
			param.battle_type = (int)battleParameter.BattleType;
			param.deck_format = (int)battleParameter.DeckFormat;
			param.two_pick_type = (int)battleParameter.TwoPickFormat;
			param.room_rule = (int)battleParameter.Rule;
			// Booleans go out as 1 or 0, like is_guild_chat_post; the two watch values pass
			// through as given.
			param.is_open_deck = battleParameter.IsOpenDeckRoom ? 1 : 0;
			param.can_friend_watch = canFriendWatch;
			param.can_guild_watch = canGuildWatch;
			param.is_guild_chat_post = isGuildChatPost ? 1 : 0;
			Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success) { return ret; }

			var responseData = ResponseData["data"];
			// room_id and node_server_url are read without a key check; display_room_id and
			// is_invitation_user keep their previous values on the controller when the answer
			// lacks them.
			_room.RoomID = responseData["room_id"].ToString();
			if (responseData.Keys.Contains("display_room_id"))
			{
				_room.DisplayRoomID = responseData["display_room_id"].ToString();
			}
			if (responseData.Keys.Contains("is_invitation_user"))
			{
				_room.IsEnableGuildInviteButton = responseData["is_invitation_user"].ToBoolean();
			}
			Cute.CustomPreference.SetNodeServerURL(responseData["node_server_url"].ToString());
			return ret;
		}
	}
}
