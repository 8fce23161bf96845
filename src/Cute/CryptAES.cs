using System;
using System.Security.Cryptography;
using System.Text;

namespace Cute
{
	/// <summary>
	/// Encrypts what the client sends to the realtime (node) server: AES-256-CBC, the key the SHA-256
	/// of the node key, a fresh IV in front of the cipher text, all as Base64. The node server
	/// reads the same form.
	/// </summary>
	public static class CryptAES
	{
		//! The key the client and the node server share.
		public static string NodeKey = "node";

		private static byte[] Key()
		{
			using (SHA256 sha = SHA256.Create())
			{
				return sha.ComputeHash(Encoding.UTF8.GetBytes(NodeKey));
			}
		}

		public static string encryptForNode(string plainText)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key();
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(plainText ?? "");
				byte[] cipher = aes.EncryptCbc(plain, aes.IV);
				byte[] all = new byte[aes.IV.Length + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
				Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
				return Convert.ToBase64String(all);
			}
		}

		//! Text that is not in this form decrypts to "".
		public static string decryptForNode(string cipherText)
		{
			try
			{
				byte[] all = Convert.FromBase64String(cipherText ?? "");
				using (Aes aes = Aes.Create())
				{
					aes.Key = Key();
					byte[] iv = new byte[16];
					Buffer.BlockCopy(all, 0, iv, 0, 16);
					byte[] cipher = new byte[all.Length - 16];
					Buffer.BlockCopy(all, 16, cipher, 0, cipher.Length);
					return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
				}
			}
			catch (Exception)
			{
				return "";
			}
		}
	}
}
