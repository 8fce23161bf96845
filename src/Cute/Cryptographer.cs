using System.Security.Cryptography;
using System.Text;

namespace Cute
{
	/// <summary>
	/// Hashes that the account APIs send instead of the text itself.
	/// </summary>
	public static class Cryptographer
	{
		//! The MD5 of the text's UTF-8 bytes as 32 lower-case hex digits.
		public static string MakeMd5(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
				StringBuilder builder = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					builder.Append(b.ToString("x2"));
				}
				return builder.ToString();
			}
		}
	}
}
