using System.IO;
using System.Security.Cryptography;

/// <summary>
/// AES-CBC helpers for the save: a string to encrypted bytes and back, with the given key and IV.
/// </summary>
public static class AesExample
{
	public static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			aes.IV = IV;
			using (MemoryStream ms = new MemoryStream())
			{
				using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
				using (StreamWriter sw = new StreamWriter(cs))
				{
					sw.Write(plainText);
				}
				return ms.ToArray();
			}
		}
	}

	public static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			aes.IV = IV;
			using (MemoryStream ms = new MemoryStream(cipherText))
			using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
			using (StreamReader sr = new StreamReader(cs))
			{
				return sr.ReadToEnd();
			}
		}
	}
}
