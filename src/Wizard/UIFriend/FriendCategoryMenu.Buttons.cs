using System;
using UnityEngine;

namespace Wizard.UIFriend
{
	public partial class FriendCategoryMenu
	{
		/// <summary>
		/// Joins each category button (ButtonObject, in Friend.CATEGORY order) to its call, as the
		/// prefab's buttons were wired.
		/// </summary>
		public void ConnectButtons()
		{
			Action[] calls = { FriendButtonCallBack, ApplyButtonCallBack, ApplyReceivedButtonCallBack, BattleButtonCallBack, SearchButtonCallBack };
			for (int i = 0; i < calls.Length && i < ButtonObject.Length; i++)
			{
				UIButton button = ButtonObject[i].GetComponent<UIButton>();
				if (button == null)
				{
					button = ButtonObject[i].AddComponent<UIButton>();
				}
				EventDelegate.Set(button.onClick, new EventDelegate(new EventDelegate.Callback(calls[i])));
			}
		}
	}
}
