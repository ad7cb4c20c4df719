/*
 * Stores typed values in PlayerPrefs as strings, and writes each one twice: once with key and
 * value encoded by the main StringEncryptor pair, and once by the control pair. Loads decode only
 * the main copy. HasKey first demands that both copies exist and decode to the same text, so a
 * value whose copies disagree reads as missing and the caller's default comes back.
 */
using UnityEngine;

public class SaveHelper
{
	public static void DeleteAllKeys()
	{
		// Clears every PlayerPrefs entry, including ones not written through this class.
		PlayerPrefs.DeleteAll();
	}
	
	public static void WriteToDisc()
	{
		// Set calls alone may not reach storage until PlayerPrefs is saved; this flushes them.
		PlayerPrefs.Save();
	}
	
	public static bool HasKey(string key)
	{
		string keyEncrypted = StringEncryptor.EncryptStr(key);
		string keyEncryptedControl = StringEncryptor.EncryptStrControl(key);
		
		bool hasKey = PlayerPrefs.HasKey(keyEncrypted);
		bool hasControlKey = PlayerPrefs.HasKey(keyEncryptedControl);
		
		// Both entries are required; if either is missing the key counts as absent.
		if (hasKey && hasControlKey) {
			string decryptStr = StringEncryptor.DecryptStr(PlayerPrefs.GetString(keyEncrypted));
			string decryptStrControl = StringEncryptor.DecryptStrControl(PlayerPrefs.GetString(keyEncryptedControl));
			
			if (decryptStr == decryptStrControl) {
				return true;
			} else {
				return false;
			}
		}  
		
		return false;
	}
	
	public static void SaveString(string key, string value)
	{
		PlayerPrefs.SetString(StringEncryptor.EncryptStr(key), StringEncryptor.EncryptStr(value));
		PlayerPrefs.SetString(StringEncryptor.EncryptStrControl(key), StringEncryptor.EncryptStrControl(value));
	}
	
	/// <summary>
	/// Numbers and bools are stored as their ToString text and parsed back on load.
	/// </summary>
	public static void SaveInt(string key, int value)
	{
		PlayerPrefs.SetString(StringEncryptor.EncryptStr(key), StringEncryptor.EncryptStr(value.ToString()));
		PlayerPrefs.SetString(StringEncryptor.EncryptStrControl(key), StringEncryptor.EncryptStrControl(value.ToString()));
	}
	
	public static void SaveFloat(string key, float value)
	{
		PlayerPrefs.SetString(StringEncryptor.EncryptStr(key), StringEncryptor.EncryptStr(value.ToString()));
		PlayerPrefs.SetString(StringEncryptor.EncryptStrControl(key), StringEncryptor.EncryptStrControl(value.ToString()));
	}
	
	public static void SaveBool(string key, bool value)
	{
		PlayerPrefs.SetString(StringEncryptor.EncryptStr(key), StringEncryptor.EncryptStr(value.ToString()));
		PlayerPrefs.SetString(StringEncryptor.EncryptStrControl(key), StringEncryptor.EncryptStrControl(value.ToString()));
	}
	
	public static string LoadString(string key, string defaultValue)
	{
		if (HasKey (key)) {
			return StringEncryptor.DecryptStr(PlayerPrefs.GetString(StringEncryptor.EncryptStr(key)));
		}
		
		return defaultValue;	
	}
	
	public static int LoadInt(string key, int defaultValue)
	{					
		if (HasKey(key)) {
			int parsedValue;
			// Text that fails to parse, such as a value saved with SaveString, yields the default
			// instead of an exception.
			bool isValid = int.TryParse(StringEncryptor.DecryptStr(PlayerPrefs.GetString(StringEncryptor.EncryptStr(key))), out parsedValue);
		
			if (isValid) {
				return parsedValue;
			} else {
				return defaultValue;
			}			
		}
		
		return defaultValue;
	}
	
	public static float LoadFloat(string key, float defaultValue)
	{
		if (HasKey(key)) {
			float parsedValue;
			bool isValid = float.TryParse(StringEncryptor.DecryptStr(PlayerPrefs.GetString(StringEncryptor.EncryptStr(key))), out parsedValue);
			
			if (isValid) {
				return parsedValue;
			} else {
				return defaultValue;
			}			
		}
		
		return defaultValue;
	}
	
	public static bool LoadBool(string key, bool defaultValue)
	{
		if (HasKey(key)) {
			bool parsedValue;
			bool isValid = bool.TryParse(StringEncryptor.DecryptStr(PlayerPrefs.GetString(StringEncryptor.EncryptStr(key))), out parsedValue);
		
			if (isValid) {
				return parsedValue;
			} else {
				return defaultValue;
			}			
		}
		
		return defaultValue;
	}
}
