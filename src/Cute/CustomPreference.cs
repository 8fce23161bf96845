using System;
using UnityEngine;

namespace Cute
{
	//! 設定: server addresses, languages and resource quality, kept in PlayerPrefs.
	/*!
	The application server is the one the player points the program at: the environment variable
	GAME_SERVER_URL, else PlayerPrefs "ApplicationServerURL", else http://127.0.0.1:8080/. The host
	names that the code sets stay recorded but are never called.
	 */
	public static class CustomPreference
	{
		public enum eSchemeType
		{
			Http,
			Https,
		}

		public const string ENV_APPLICATION_SERVER_URL = "GAME_SERVER_URL";
		public const string PREF_APPLICATION_SERVER_URL = "ApplicationServerURL";
		public const string DEFAULT_APPLICATION_SERVER_URL = "http://127.0.0.1:8080/";
		private const string PREF_TEXT_LANGUAGE = "CustomPreference.TextLanguage";
		private const string PREF_SOUND_LANGUAGE = "CustomPreference.SoundLanguage";
		private const string PREF_SMALL_RESOURCE = "CustomPreference.SmallResource";

		public static bool isPreferenceComplete = false;

		private static eSchemeType _scheme = eSchemeType.Https;
		private static eSchemeType _schemeCDN = eSchemeType.Https;
		private static string _nodeScheme = "ws://";
		private static string _signature = "";
		private static string _locale = "Eng";
		private static string _configuredApplicationServer = "";
		private static string _resourceServerURL = "";
		private static string _nodeServerURL = "";
		private static string _deckBuilderServerURL = "";
		private static string _textLanguage;
		private static string _soundLanguage;
		private static string _resourcePath = "";

		public static void SetScemeMode(eSchemeType scheme)
		{
			_scheme = scheme;
		}

		public static void SetScemeModeCDN(eSchemeType scheme)
		{
			_schemeCDN = scheme;
		}

		//! ノードサーバーのスキーム: secure sockets when the application server is https.
		public static void SetOptionalNodeSceme()
		{
			_nodeScheme = GetApplicationServerURL().StartsWith("https://") ? "wss://" : "ws://";
		}

		public static void SetSignature(string signature)
		{
			_signature = signature;
		}

		public static void SetLocale(string locale)
		{
			_locale = locale;
		}

		private static string EnsureSlash(string url)
		{
			return url.EndsWith("/") ? url : url + "/";
		}

		//! The address the code names is kept for reference only; GetApplicationServerURL decides.
		public static void SetApplicationServerURL(string host)
		{
			_configuredApplicationServer = host;
		}

		public static string GetApplicationServerURL()
		{
			string url = Environment.GetEnvironmentVariable(ENV_APPLICATION_SERVER_URL);
			if (string.IsNullOrEmpty(url))
			{
				url = PlayerPrefs.GetString(PREF_APPLICATION_SERVER_URL, "");
			}
			if (string.IsNullOrEmpty(url))
			{
				url = DEFAULT_APPLICATION_SERVER_URL;
			}
			return EnsureSlash(url);
		}

		//! Resources come from the application server's "resources/" folder.
		public static void SetResourceServerURL(string host)
		{
			_resourceServerURL = host;
		}

		public static string GetResourceServerURL()
		{
			return GetApplicationServerURL() + "resources/";
		}

		//! The deck builder API is served under the application server's "deck_builder/" folder.
		public static void SetDeckBuilderServerURL(string host)
		{
			_deckBuilderServerURL = host;
		}

		public static string GetDeckBuilderServerURL()
		{
			return GetApplicationServerURL() + "deck_builder/";
		}

		//! ノードサーバー: the address the server hands out with a match or a room.
		public static void SetNodeServerURL(string url)
		{
			_nodeServerURL = url ?? "";
		}

		public static string GetNodeServerURL()
		{
			if (string.IsNullOrEmpty(_nodeServerURL) || _nodeServerURL.Contains("://"))
			{
				return _nodeServerURL;
			}
			return _nodeScheme + _nodeServerURL;
		}

		public static string GetTextLanguage()
		{
			if (_textLanguage == null)
			{
				_textLanguage = PlayerPrefs.GetString(PREF_TEXT_LANGUAGE, Global.LANG_TYPE.Eng.ToString());
			}
			return _textLanguage;
		}

		public static void SetTextLanguage(string language)
		{
			_textLanguage = language;
			PlayerPrefs.SetString(PREF_TEXT_LANGUAGE, language);
		}

		//! 音声と動画の言語.
		public static string GetSoundMovieLanguage()
		{
			if (_soundLanguage == null)
			{
				_soundLanguage = PlayerPrefs.GetString(PREF_SOUND_LANGUAGE, Global.LANG_TYPE.Eng.ToString());
			}
			return _soundLanguage;
		}

		public static void SetSoundLanguage(string language)
		{
			_soundLanguage = language;
			PlayerPrefs.SetString(PREF_SOUND_LANGUAGE, language);
		}

		//! 通常画質のリソースを使うか (false: the small resource set).
		public static bool IsNormalResource
		{
			get { return PlayerPrefs.GetInt(PREF_SMALL_RESOURCE, 0) == 0; }
			set { PlayerPrefs.SetInt(PREF_SMALL_RESOURCE, value ? 0 : 1); }
		}

		//! リソースパス作成: the resource folder for the current language.
		public static void createResourcePath()
		{
			_resourcePath = GetResourceServerURL() + GetTextLanguage().ToLowerInvariant() + "/";
		}
	}
}
