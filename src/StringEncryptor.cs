using System;
using System.Text;

/// <summary>
/// Reversible encoding of save data: UTF-8 bytes XOR a cycling key, then Base64. The control
/// pair uses another key, so an entry and its control copy sit under different keys.
/// </summary>
public static class StringEncryptor
{
	private static readonly byte[] mainKey = Encoding.UTF8.GetBytes("k7Qz2mVx9pLw");
	private static readonly byte[] controlKey = Encoding.UTF8.GetBytes("R4tHc8nYe1Ju");

	public static string EncryptStr(string str)
	{
		return Encrypt(str, mainKey);
	}

	/// <summary>
	/// Null for text that is not a valid encoding.
	/// </summary>
	public static string DecryptStr(string str)
	{
		return Decrypt(str, mainKey);
	}

	public static string EncryptStrControl(string str)
	{
		return Encrypt(str, controlKey);
	}

	public static string DecryptStrControl(string str)
	{
		return Decrypt(str, controlKey);
	}

	static string Encrypt(string str, byte[] key)
	{
		return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(str), key));
	}

	static string Decrypt(string str, byte[] key)
	{
		try
		{
			return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(str), key));
		}
		catch (FormatException)
		{
			return null;
		}
	}

	static byte[] Xor(byte[] data, byte[] key)
	{
		for (int i = 0; i < data.Length; i++)
			data[i] ^= key[i % key.Length];

		return data;
	}
}
