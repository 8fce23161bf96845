using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The card master kept on the device: the server is told its hash (load and matching) so it
/// sends a new master only when the local one differs, and a cache clear removes it.
/// </summary>
public static class CardMasterLocalFileUtility
{
	public const string CARD_MASTER_DIRECTORY = "card_master";

	public static string GetCardMasterDirectory()
	{
		return Path.Combine(Application.persistentDataPath, CARD_MASTER_DIRECTORY);
	}

	/// <summary>
	/// MD5 (lower-case hex) over the local card master files in name order; empty when there is
	/// none, which asks the server for a full master.
	/// </summary>
	public static string GetCardMasterHash()
	{
		var dir = GetCardMasterDirectory();
		if (!Directory.Exists(dir))
		{
			return string.Empty;
		}
		var files = Directory.GetFiles(dir);
		if (files.Length == 0)
		{
			return string.Empty;
		}
		System.Array.Sort(files, System.StringComparer.Ordinal);
		using (var md5 = MD5.Create())
		{
			foreach (var file in files)
			{
				var bytes = File.ReadAllBytes(file);
				md5.TransformBlock(bytes, 0, bytes.Length, null, 0);
			}
			md5.TransformFinalBlock(new byte[0], 0, 0);
			var sb = new StringBuilder();
			foreach (var b in md5.Hash)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Removes every local card master file, so the next load fetches the whole master again.
	/// </summary>
	public static void DeleteAllCardMasterLocalFile()
	{
		var dir = GetCardMasterDirectory();
		if (!Directory.Exists(dir))
		{
			return;
		}
		foreach (var file in Directory.GetFiles(dir))
		{
			File.Delete(file);
		}
	}
}
