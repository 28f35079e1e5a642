/*
 * Encrypts save text as UTF-8, then TripleDES-CBC with one fixed key and IV, then Base64.
 * Decrypt3DES runs those steps in reverse, so it reads only text that Encrypt3DES produced.
 */
using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// The game's save encryption: TripleDES (CBC) of the save text, as Base64.
/// </summary>
public static class Crypto3DES
{
	private static readonly byte[] key = Encoding.ASCII.GetBytes("CoinPusherSaveKey3DES24b");
	private static readonly byte[] iv = Encoding.ASCII.GetBytes("SaveIV08");

	public static string Encrypt3DES(string plainText)
	{
		using (TripleDES des = Create())
			return Convert.ToBase64String(des.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv));
	}

	/// <summary>
	/// Input that is not Base64 throws FormatException, and bad padding after decryption throws
	/// CryptographicException.
	/// </summary>
	public static string Decrypt3DES(string cipherText)
	{
		using (TripleDES des = Create())
			return Encoding.UTF8.GetString(des.DecryptCbc(Convert.FromBase64String(cipherText), iv));
	}

	private static TripleDES Create()
	{
		TripleDES des = TripleDES.Create();
		des.Key = key;
		return des;
	}
}
