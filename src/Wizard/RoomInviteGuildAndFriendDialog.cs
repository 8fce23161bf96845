/*
 * Exposes two buttons set in the inspector, for adding a friend and inviting a guild, through
 * read-only properties for other code.
 */
using UnityEngine;

namespace Wizard
{
    public class RoomInviteGuildAndFriendDialog : MonoBehaviour
    {

		#region MemberVariables

		[SerializeField]
		UIButton _friendAddButton;
		public UIButton FriendAddButton { get { return _friendAddButton; } }

		[SerializeField]
		UIButton _guildInviteButton;
		public UIButton GuildInviteButton { get { return _guildInviteButton; } }

		#endregion MemberVariables
    }
}
