using System;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The account this device plays: a udid made on first start, the viewer id and short udid
	/// that sign-up returns, and the session id that the server hands out. Ids are kept in
	/// PlayerPrefs; Login (Certification.Login.cs) signs up when there is no viewer yet and then
	/// runs the game start check.
	/// </summary>
	public partial class Certification
	{
		private const string KEY_UDID = "Certification.udid";
		private const string KEY_VIEWER_ID = "Certification.viewer_id";
		private const string KEY_SHORT_UDID = "Certification.short_udid";

		private static int viewerId;
		private static int shortUdid;

		public static string Udid { get; set; }

		public static int ViewerId
		{
			get { return viewerId; }
			set { viewerId = value; PlayerPrefs.SetInt(KEY_VIEWER_ID, value); }
		}

		public static int ShortUdid
		{
			get { return shortUdid; }
			set { shortUdid = value; PlayerPrefs.SetInt(KEY_SHORT_UDID, value); }
		}

		public static string SessionId { get; set; }

		/// <summary>
		/// Reads the saved ids; a device without a udid gets a new one.
		/// </summary>
		public void Load()
		{
			Udid = PlayerPrefs.GetString(KEY_UDID, "");
			if (string.IsNullOrEmpty(Udid))
			{
				Udid = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(KEY_UDID, Udid);
			}
			viewerId = PlayerPrefs.GetInt(KEY_VIEWER_ID, 0);
			shortUdid = PlayerPrefs.GetInt(KEY_SHORT_UDID, 0);
			SessionId = "";
		}

		/// <summary>
		/// Forgets the account held in memory (the saved data is deleted by SavedataManager).
		/// </summary>
		public static void InitializeFileds()
		{
			Udid = "";
			viewerId = 0;
			shortUdid = 0;
			SessionId = "";
		}
	}
}
