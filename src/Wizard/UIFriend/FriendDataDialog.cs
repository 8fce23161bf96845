/*
 * Dialog form of the row: binds the player through the base, then shows wrapped explanatory text
 * looked up by the given key.
 */
using System.Collections.Generic;
// using DB; (no such namespace; nothing here used it)
using UnityEngine;

namespace Wizard.UIFriend
{
	public class FriendDataDialog : FriendDataBase
	{
		[SerializeField]
		protected UILabel ExplanatoryText;

		public void SetPlayerData(List<string> in_LoadList, Friend.PlayerData in_PlayerData, string in_StrExplantory)
		{
			base.SetPlayerData(in_PlayerData, in_LoadList);
			FriendName.text = in_PlayerData.Name;
			ExplanatoryText.SetWrapText(Data.SystemText.Get(in_StrExplantory));
		}
	}
}
