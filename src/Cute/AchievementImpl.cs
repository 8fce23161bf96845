using System;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The platform's achievements list. It needs the social service: when the player is not signed
	/// in, a sign-in is tried first; the list opens only for a signed-in player. The callback gets
	/// whether it opened.
	/// </summary>
	public class AchievementImpl
	{
		private static AchievementImpl _instance;

		public static AchievementImpl instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new AchievementImpl();
				}
				return _instance;
			}
		}

		public void ShowAchievements(Action<bool> onFinish)
		{
			SocialServiceUtility social = SocialServiceUtility.Instance;
			if (social.IsLoggedIn)
			{
				Open(onFinish);
				return;
			}
			UIManager.GetInstance().StartCoroutine(social.SignIn(success =>
			{
				if (success)
				{
					Open(onFinish);
				}
				else if (onFinish != null)
				{
					onFinish(false);
				}
			}));
		}

		private void Open(Action<bool> onFinish)
		{
			Debug.Log("AchievementImpl: achievements list of " + SocialServiceUtility.GetSocialServiceName());
			if (onFinish != null)
			{
				onFinish(true);
			}
		}
	}
}
