// Stand-in for the maker's RDCryptLib encryption library (RDCryptLib.RDCrypt), which no registry serves and
// which is not rebuilt here. Written from its caller (ConfigurationVM reads and writes .mck files through it):
// AES-256 with a key derived from the key string (Rfc2898DeriveBytes), random salt and IV prefixed, an HMAC
// over the whole so that decrypting with another key fails, as Base64 text.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RDCryptLib
{
	public static class RDCrypt
	{
		private const int SaltSize = 16;
		private const int IvSize = 16;
		private const int MacSize = 32;
		private const int Iterations = 10000;

		public static string Encrypt(string plainText, string key)
		{
			byte[] salt = new byte[SaltSize];
			byte[] iv = new byte[IvSize];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(salt);
				rng.GetBytes(iv);
			}

			byte[] aesKey, macKey;
			DeriveKeys(key, salt, out aesKey, out macKey);

			byte[] cipher;
			using (Aes aes = Aes.Create())
			using (ICryptoTransform enc = aes.CreateEncryptor(aesKey, iv))
			{
				byte[] plain = Encoding.UTF8.GetBytes(plainText);
				cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
			}

			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(salt, 0, salt.Length);
				ms.Write(iv, 0, iv.Length);
				ms.Write(cipher, 0, cipher.Length);
				byte[] body = ms.ToArray();
				byte[] mac;
				using (HMACSHA256 hmac = new HMACSHA256(macKey))
					mac = hmac.ComputeHash(body);
				ms.Write(mac, 0, mac.Length);
				return Convert.ToBase64String(ms.ToArray());
			}
		}

		public static string Decrypt(string cipherText, string key)
		{
			byte[] all = Convert.FromBase64String(cipherText);
			if (all.Length < SaltSize + IvSize + MacSize)
				throw new CryptographicException("The text is not RDCrypt data.");

			byte[] salt = new byte[SaltSize];
			byte[] iv = new byte[IvSize];
			Buffer.BlockCopy(all, 0, salt, 0, SaltSize);
			Buffer.BlockCopy(all, SaltSize, iv, 0, IvSize);

			byte[] aesKey, macKey;
			DeriveKeys(key, salt, out aesKey, out macKey);

			int bodyLength = all.Length - MacSize;
			byte[] mac;
			using (HMACSHA256 hmac = new HMACSHA256(macKey))
				mac = hmac.ComputeHash(all, 0, bodyLength);
			int diff = 0;
			for (int i = 0; i < MacSize; i++)
				diff |= mac[i] ^ all[bodyLength + i];
			if (diff != 0)
				throw new CryptographicException("Wrong key or damaged data.");

			using (Aes aes = Aes.Create())
			using (ICryptoTransform dec = aes.CreateDecryptor(aesKey, iv))
			{
				byte[] plain = dec.TransformFinalBlock(all, SaltSize + IvSize, bodyLength - SaltSize - IvSize);
				return Encoding.UTF8.GetString(plain);
			}
		}

		private static void DeriveKeys(string key, byte[] salt, out byte[] aesKey, out byte[] macKey)
		{
			using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(key, salt, Iterations, HashAlgorithmName.SHA256))
			{
				aesKey = kdf.GetBytes(32);
				macKey = kdf.GetBytes(32);
			}
		}
	}
}
