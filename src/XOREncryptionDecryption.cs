using UnityEngine;

public class XOREncryptionDecryption
{
	//Each character is XORed with the key, repeated over the value's length
	public static string Encode(string value, string key)
	{
		char[] result = new char[value.Length];
		for (int i = 0; i < value.Length; i++) {
			result[i] = (char) (value[i] ^ key[i % key.Length]);
		}
		return new string(result);
	}

	//XOR undoes itself with the same key
	public static string Decode(string value, string key)
	{
		return Encode(value, key);
	}
}
