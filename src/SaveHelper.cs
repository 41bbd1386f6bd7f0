/*
 * Stores typed values in PlayerPrefs as checked string pairs. Every save writes the value once
 * under an EncryptStr key and once under an EncryptStrControl key. Every load first asks HasKey
 * whether both copies exist and decrypt to the same text. A missing, mismatched or unparsable
 * entry yields the caller's default. Ints, floats and bools go through ToString and TryParse,
 * while Color and Vector3 are split into three suffixed float entries.
 */
using UnityEngine;

public class SaveHelper
{
    #region OTHER FUNCTIONS

    public static void DeleteAllKeys() 
	{
		// Removes every PlayerPrefs entry, including any that were not written through this
		// helper.
		PlayerPrefs.DeleteAll();
	}
	
	public static void WriteToDisc()
	{
		// Flushes PlayerPrefs changes held in memory to persistent storage.
		PlayerPrefs.Save();
	}
	
	public static bool HasKey(string key)
	{        
        string encryptedKey = StringEncryptor.EncryptStr(key);
        string encryptedControlKey = StringEncryptor.EncryptStrControl(key);

        bool hasEncryptedKey = PlayerPrefs.HasKey(encryptedKey);
        bool hasControlKey = PlayerPrefs.HasKey(encryptedControlKey);
        
        // Both halves must exist, so a pair that was half-written or had one half removed counts
        // as absent.
        if(hasEncryptedKey && hasControlKey)
        {
            string decryptedKey = StringEncryptor.DecryptStr(PlayerPrefs.GetString(encryptedKey));
            string decryptedControlKey = StringEncryptor.DecryptStrControl(PlayerPrefs.GetString(encryptedControlKey));

            // The two decrypted strings match only if both copies hold the same original value;
            // editing one copy makes HasKey report absent and every Load return its default.
            if(decryptedKey == decryptedControlKey)
                return true;
            else
                return false;
        }        
        else
            return false;
	}

    #endregion

    #region SAVE FUNCTIONS

    /// <summary>
    /// Both copies are set in memory only; WriteToDisc does the flush.
    /// </summary>
    public static void SaveString(string key, string value)
    {
        string encryptedKey = StringEncryptor.EncryptStr(key);
        string encryptedValue = StringEncryptor.EncryptStr(value);

        string encryptedControlKey = StringEncryptor.EncryptStrControl(key);
        string encryptedControlValue = StringEncryptor.EncryptStrControl(value);

        //set encrypted pair
        PlayerPrefs.SetString(encryptedKey, encryptedValue);

        //set control pair
        PlayerPrefs.SetString(encryptedControlKey, encryptedControlValue);
    }

    public static void SaveInt(string key, int value)
    {
        string encryptedKey = StringEncryptor.EncryptStr(key);
        // Stored as decimal text, so 250 becomes "250" before encryption, and LoadInt reverses
        // this with int.TryParse.
        string encryptedValue = StringEncryptor.EncryptStr(value.ToString());

        string encryptedControlKey = StringEncryptor.EncryptStrControl(key);
        string encryptedControlValue = StringEncryptor.EncryptStrControl(value.ToString());

        //set encrypted pair
        PlayerPrefs.SetString(encryptedKey, encryptedValue);

        //set control pair
        PlayerPrefs.SetString(encryptedControlKey, encryptedControlValue);
    }

    public static void SaveFloat(string key, float value)
    {
        string encryptedKey = StringEncryptor.EncryptStr(key);
        string encryptedValue = StringEncryptor.EncryptStr(value.ToString());

        string encryptedControlKey = StringEncryptor.EncryptStrControl(key);
        string encryptedControlValue = StringEncryptor.EncryptStrControl(value.ToString());

        //set encrypted pair
        PlayerPrefs.SetString(encryptedKey, encryptedValue);

        //set control pair
        PlayerPrefs.SetString(encryptedControlKey, encryptedControlValue);
    }
	
	public static void SaveBool(string key, bool value)
    {
        string encryptedKey = StringEncryptor.EncryptStr(key);
        // bool.ToString gives "True" or "False", which bool.TryParse in LoadBool accepts.
        string encryptedValue = StringEncryptor.EncryptStr(value.ToString());

        string encryptedControlKey = StringEncryptor.EncryptStrControl(key);
        string encryptedControlValue = StringEncryptor.EncryptStrControl(value.ToString());

        //set encrypted pair
        PlayerPrefs.SetString(encryptedKey, encryptedValue);

        //set control pair
        PlayerPrefs.SetString(encryptedControlKey, encryptedControlValue);
    }

    public static void SaveColor(string key, Color value)
    {
        // Writes three float pairs under key+"r", key+"g" and key+"b". Alpha is not stored.
        SaveFloat(key + "r", value.r);
        SaveFloat(key + "g", value.g);
        SaveFloat(key + "b", value.b);        
    }
    
    public static void SaveVec3(string key, Vector3 value)
    {        
        // Components are saved by index under key+"0", key+"1" and key+"2".
        SaveFloat(key + "0", value[0]);
        SaveFloat(key + "1", value[1]);
        SaveFloat(key + "2", value[2]);
    }

    #endregion

    #region LOAD FUNCTIONS

    public static string LoadString(string key, string defaultValue)
    {
        // HasKey has already decrypted both copies; the main copy is decrypted again here to
        // return it.
        if(HasKey(key))
        {
            string encryptedKey = StringEncryptor.EncryptStr(key);
            string encryptedValue = PlayerPrefs.GetString(encryptedKey);
            string decryptedValue = StringEncryptor.DecryptStr(encryptedValue);
            
            return decryptedValue;
        }
        else
            return defaultValue;
    }

    public static int LoadInt(string key, int defaultValue)
    {
        if(HasKey(key))
        {
            string encryptedKey = StringEncryptor.EncryptStr(key);
            string encryptedValue = PlayerPrefs.GetString(encryptedKey);
            string decryptedValue = StringEncryptor.DecryptStr(encryptedValue);

			int retInt = 0;
			
			// Text that is not a valid int, including a number beyond int range, returns
			// defaultValue instead.
			if(int.TryParse(decryptedValue, out retInt))
				return retInt;
			else 
				return defaultValue;
        }
        else
            return defaultValue;
    }

    public static float LoadFloat(string key, float defaultValue)
    {
        if(HasKey(key))
        {
            string encryptedKey = StringEncryptor.EncryptStr(key);
            string encryptedValue = PlayerPrefs.GetString(encryptedKey);
            string decryptedValue = StringEncryptor.DecryptStr(encryptedValue);
			
			float retFloat = 0;
			
			// Unparsable text returns defaultValue, not the 0 that retFloat was set to.
			if(float.TryParse(decryptedValue, out retFloat))
				return retFloat;
			else 
				return defaultValue;
        }
        else
            return defaultValue;
    }
	
	public static bool LoadBool(string key, bool defaultValue)
    {
        if(HasKey(key))
        {
            string encryptedKey = StringEncryptor.EncryptStr(key);
            string encryptedValue = PlayerPrefs.GetString(encryptedKey);
            string decryptedValue = StringEncryptor.DecryptStr(encryptedValue);
			
			bool retBool = false;
			
			if(bool.TryParse(decryptedValue, out retBool))
				return retBool;
			else 
				return defaultValue;
        }
        else
            return defaultValue;
    }

    public static Color LoadColor(string key, Color defaultValue)
    {
        // Each channel falls back on its own, so if only key+"g" is missing, the result mixes the
        // saved r and b with defaultValue.g.
        float r = LoadFloat(key + "r", defaultValue.r);
        float g = LoadFloat(key + "g", defaultValue.g);
        float b = LoadFloat(key + "b", defaultValue.b);

        // The three-argument Color constructor sets alpha to 1, so the alpha of defaultValue is
        // dropped as well.
        return new Color(r, g, b);
    }

    public static Vector3 LoadVec3(string key, Vector3 defaultValue)
    {
        // As with LoadColor, each axis falls back to its matching component of defaultValue on its
        // own.
        float x = LoadFloat(key + "0", defaultValue[0]);
        float y = LoadFloat(key + "1", defaultValue[1]);
        float z = LoadFloat(key + "2", defaultValue[2]);

        return new Vector3(x, y, z);
    }

    #endregion
}
