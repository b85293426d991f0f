/*
 * Encrypts strings with DES into uppercase hex text, and decrypts such hex back into strings,
 * converting text through the GB2312 encoding on both sides. Both methods take the key and the IV
 * from the same first eight characters of the key argument. So text encoded with one key decodes
 * only with a key sharing those characters. Errors are logged and turned into a fixed return value
 * instead of being thrown.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using XLua;

public class DESCrypCode
{
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

	private static XLua.__Gen_Hotfix_Delegate80 __Hitfix0_Encode;

	private static XLua.__Gen_Hotfix_Delegate80 __Hitfix0_Decode;

    public DESCrypCode()
	{
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor(this);
			return;
		}
	}
	
	public static string mail_key = "PLACEHOLDER";

	public static string Encode(string str, string key)
	{
		if (__Hitfix0_Encode != null)
		{
			return __Hitfix0_Encode(str, key);
		}
		try
		{
			DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
			// key.Substring(0, 8) throws for keys shorter than eight characters, which lands in
			// the catch block. Each character becomes one ASCII byte of the 8-byte key, and the
			// same bytes serve as the IV.
			dESCryptoServiceProvider.Key = Encoding.ASCII.GetBytes(key.Substring(0, 8));
			dESCryptoServiceProvider.IV = Encoding.ASCII.GetBytes(key.Substring(0, 8));
			byte[] bytes = Encoding.GetEncoding("GB2312").GetBytes(str);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateEncryptor(), CryptoStreamMode.Write);
			cryptoStream.Write(bytes, 0, bytes.Length);
			cryptoStream.FlushFinalBlock();
			StringBuilder stringBuilder = new StringBuilder();
			byte[] array = memoryStream.ToArray();
			foreach (byte b in array)
			{
				// Writes two uppercase hex digits per byte, so the output is twice the ciphertext
				// length; one 8-byte block gives 16 characters.
				stringBuilder.AppendFormat("{0:X2}", b);
			}
			memoryStream.Close();
			return stringBuilder.ToString();
		}
		catch (Exception ex)
		{
			Debug.LogError("Exception=" + ex);
			// Any failure returns this fixed text rather than null.
			return "xxxx";
		}
	}

	public static string Decode(string str, string key)
	{
		if (__Hitfix0_Decode != null)
		{
			return __Hitfix0_Decode(str, key);
		}
		try
		{
			DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
			dESCryptoServiceProvider.Key = Encoding.ASCII.GetBytes(key.Substring(0, 8));
			dESCryptoServiceProvider.IV = Encoding.ASCII.GetBytes(key.Substring(0, 8));
			// Reads the input two hex digits at a time. An odd trailing character is ignored, and
			// a non-hex pair throws into the catch, which returns an empty string.
			byte[] array = new byte[str.Length / 2];
			for (int i = 0; i < str.Length / 2; i++)
			{
				int num = Convert.ToInt32(str.Substring(i * 2, 2), 16);
				array[i] = (byte)num;
			}
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Write);
			cryptoStream.Write(array, 0, array.Length);
			cryptoStream.FlushFinalBlock();
			memoryStream.Close();
			// MemoryStream.ToArray still returns the written bytes after Close.
			return Encoding.GetEncoding("GB2312").GetString(memoryStream.ToArray());
		}
		catch (Exception ex)
		{
			Debug.LogError("Exception=" + ex);
			return string.Empty;
		}
	}
}
