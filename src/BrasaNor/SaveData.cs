using UnityEngine;

namespace BrasaNor
{
    /// <summary>
    /// Values kept between runs, through PlayerPrefs; a value is stored as given.
    /// </summary>
    public static class SaveData
    {
        public static string GetSecretString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetSecretString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}
