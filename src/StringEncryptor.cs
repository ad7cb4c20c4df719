/*
 * Wraps XOR encoding with two fixed keys, one for the main copy of saved data and one for the
 * control copy. Each Decrypt undoes its matching Encrypt, and changing a key makes existing saves
 * load as defaults.
 */
using UnityEngine;

public class StringEncryptor
{	
	//Encryption
	public static string EncryptStr(string valueStr)
	{
		return XOREncryptionDecryption.Encode(valueStr, "VALUE_KEY_PLACEHOLDER");
	}

	public static string DecryptStr(string valueStr)
	{
		return XOREncryptionDecryption.Decode(valueStr, "VALUE_KEY_PLACEHOLDER");
	}
	
	public static string EncryptStrControl(string valueStr)
	{
		return XOREncryptionDecryption.Encode(valueStr, "CONTROL_KEY_PLACEHOLDER");
	}
	
	public static string DecryptStrControl(string valueStr)
	{
		return XOREncryptionDecryption.Decode(valueStr, "CONTROL_KEY_PLACEHOLDER");
	}
}
