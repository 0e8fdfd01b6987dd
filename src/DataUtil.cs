/*
 * Converts strings to Base64 ciphertext and back using DES in ECB mode with zero padding. The key
 * and IV are the UTF-8 bytes of fixed strings. Decrypt trims trailing NUL characters, so any
 * plaintext that itself ends in '\0' loses them.
 */
using System.Text;
using System.Security.Cryptography;

using System;

public class DataUtil
{
	/// <summary>
	/// DES needs an 8-byte key, so setting Key throws unless this string encodes to exactly 8 UTF-8
	/// bytes.
	/// </summary>
	private static string Key = "CHANGEME";
	private static string IV = "CHANGEIV";

	public static string Encrypt(string text)
	{
		byte[] plainText = Encoding.UTF8.GetBytes(text);
		DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
		
		cryptic.Key = Encoding.UTF8.GetBytes(Key);
		cryptic.IV = Encoding.UTF8.GetBytes(IV);
		
		// Zero padding rounds up to the 8-byte block, for example 10 bytes of text become 16 bytes
		// of ciphertext, which is 24 Base64 characters.
		cryptic.Padding = PaddingMode.Zeros;
		cryptic.Mode = CipherMode.ECB;
		
		ICryptoTransform trans = cryptic.CreateEncryptor();
		byte[] cipherText = trans.TransformFinalBlock(plainText, 0, plainText.Length);
		trans.Dispose();
		return Convert.ToBase64String(cipherText);
	}

	public static string Decrypt(string encrypted)
	{
		byte[] cipherText = Convert.FromBase64String(encrypted);
		DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
		
		cryptic.Key = Encoding.UTF8.GetBytes(Key);
		cryptic.IV = Encoding.UTF8.GetBytes(IV);
		
		cryptic.Padding = PaddingMode.Zeros;
		cryptic.Mode = CipherMode.ECB;
		
		ICryptoTransform trans = cryptic.CreateDecryptor();
		byte[] plainText = trans.TransformFinalBlock(cipherText, 0, cipherText.Length);
		trans.Dispose();
		
		// Removes the zero bytes that padding added.
		return Encoding.UTF8.GetString(plainText).TrimEnd('\0');
	}
}
