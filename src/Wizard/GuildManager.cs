using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The guild screen's state shared by its category pages: the player's guild as guild/info
	/// last told it, and the pages (one a category, in the order of eCATEGORY), one open at a time.
	/// </summary>
	public class GuildManager : MonoBehaviour
	{
		public enum eCATEGORY
		{
			GUILD_INFO,
			CHAT,
			INVITE,
		}

		[SerializeField]
		private GuildCategoryBase[] _categories = new GuildCategoryBase[0];

		private GuildCategoryBase _openCategory;

		public GuildInfo GuildInfo { get; private set; } = new GuildInfo(null);

		//! The category's page is shown again from the guild as it is now (the open one is closed first).
		public void UpdateCategoryMenu(eCATEGORY category)
		{
			if ((int)category >= _categories.Length || _categories[(int)category] == null)
			{
				return;
			}
			if (_openCategory != null)
			{
				_openCategory.ReadyCloseCategory();
				_openCategory.CloseCategory();
			}
			_openCategory = _categories[(int)category];
			_openCategory.OpenCategory(null);
		}

		//! Asks guild/info again (the guild may be gone), then shows the open page again.
		public void RefreshGuildInfo()
		{
			UpdateGuildInfo(() =>
			{
				int open = Array.IndexOf(_categories, _openCategory);
				if (open >= 0)
				{
					UpdateCategoryMenu((eCATEGORY)open);
				}
			});
		}

		//! Asks guild/info again; onFinish runs once the answer is in GuildInfo.
		public void UpdateGuildInfo(Action onFinish)
		{
			var task = new GuildInfoTask();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, code =>
			{
				GuildInfo = task.GuildInfo;
				onFinish.Call();
			}));
		}
	}
}
