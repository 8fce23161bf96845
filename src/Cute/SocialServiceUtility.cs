using System;
using System.Collections;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Sign-in to the platform's social service (Google Play Games / Game Center) and to
	/// Facebook, keeping the ids and tokens the account transfer sends to the server.
	/// No social SDK is linked into this build, so a sign-in answers "failed" and leaves
	/// the user signed out; signing out clears what was kept.
	/// </summary>
	public class SocialServiceUtility
	{
		// Server-side service numbers, as the account transfer sends them (Google Play is 1).
		private const int SERVICE_TYPE_NONE = 0;
		private const int SERVICE_TYPE_GOOGLE_PLAY = 1;
		private const int SERVICE_TYPE_GAME_CENTER = 2;

		private static SocialServiceUtility _instance;

		public static SocialServiceUtility Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new SocialServiceUtility();
				}
				return _instance;
			}
		}

		public bool IsLoggedIn { get; private set; }

		public string SocialServiceUserId { get; private set; } = "";

		public string FirebaseIdToken { get; private set; } = "";

		public string FaceBookAccountId { get; private set; } = "";

		public string FaceBookAuthenticationToken { get; private set; } = "";

		public static int GetSocialServiceType()
		{
#if UNITY_ANDROID
			return SERVICE_TYPE_GOOGLE_PLAY;
#elif UNITY_IOS
			return SERVICE_TYPE_GAME_CENTER;
#else
			return SERVICE_TYPE_NONE;
#endif
		}

		public static string GetSocialServiceName()
		{
			switch (GetSocialServiceType())
			{
			case SERVICE_TYPE_GOOGLE_PLAY:
				return "Google Play Games";
			case SERVICE_TYPE_GAME_CENTER:
				return "Game Center";
			default:
				return "";
			}
		}

		/// <summary>
		/// Signs in to the platform's social service and reports the result once it is known.
		/// </summary>
		public IEnumerator SignIn(Action<bool> callback)
		{
			yield return null;
			// No social service is available: the sign-in fails and nothing is kept.
			ClearSocialService();
			Debug.Log("SocialServiceUtility: social service sign-in is not available");
			if (callback != null)
			{
				callback(false);
			}
		}

		public void SignOut(Action callback)
		{
			ClearSocialService();
			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Signs in to Facebook with the server's nonce. Facebook is not available in this
		/// build, so the callback reports a failure.
		/// </summary>
		public void FbSignIn(string nonce, Action<bool> callback)
		{
			FaceBookAccountId = "";
			FaceBookAuthenticationToken = "";
			Debug.Log("SocialServiceUtility: Facebook sign-in is not available");
			if (callback != null)
			{
				callback(false);
			}
		}

		public void FbSignOut()
		{
			FaceBookAccountId = "";
			FaceBookAuthenticationToken = "";
		}

		private void ClearSocialService()
		{
			IsLoggedIn = false;
			SocialServiceUserId = "";
			FirebaseIdToken = "";
		}
	}
}
