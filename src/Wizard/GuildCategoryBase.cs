using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// One category page of the guild screen (information, chat, invitations): opened when it is
	/// chosen, closed in two steps (ready, then close) when another one is.
	/// </summary>
	public abstract class GuildCategoryBase : MonoBehaviour
	{
		[SerializeField]
		protected GuildManager _guildManager;

		public abstract void OpenCategory(Action onOpenFinCallBack);

		public abstract void ReadyCloseCategory();

		public abstract void CloseCategory();
	}
}
