/*
 * Friend-invite list entry that, after the base class fills in the player data, shows the guild
 * icon for members of the same guild and the friend icon for friends.
 */
using UnityEngine;
using System.Collections.Generic;
using Wizard;
using UIFriend = Wizard.UIFriend;

public class RoomInviteFriendColum : UIFriend.FriendDataBase
{
	[SerializeField] public UIButton ButtonObject;
	[SerializeField] UISprite _guildIcon;
	[SerializeField] UISprite _friendIcon;
    [SerializeField] UILabel ButtonLabel;
	[SerializeField] public GameObject UnderLineObject;

	protected int	EmblemId;
	protected int	DegreeId;
	protected int 	RankId;

    public override void SetPlayerData(UIFriend.Friend.PlayerData inPlayerData, List<string> inLoadList)
	{
		base.SetPlayerData(inPlayerData, inLoadList);
		
		// Each icon is optional; a null reference skips its toggle.
		if (_guildIcon != null)
		{
			_guildIcon.gameObject.SetActive(inPlayerData.IsSameGuildMember);
		}

		if (_friendIcon != null)
		{
			_friendIcon.gameObject.SetActive(inPlayerData.isFriend);
		}
	}
}
