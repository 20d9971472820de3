/*
 * Wraps PlayerPrefs and stores a bool as the int 1 or 0. SetBool can also write the value to a
 * file in persistentDataPath, and GetBool reads that file only when PlayerPrefs does not have the
 * key.
 */
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// PlayerPrefs with bools, and a backup copy outside PlayerPrefs for values that must outlive them
    /// </summary>
    public static class CustomPlayerPrefs
    {
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            if (PlayerPrefs.HasKey(key))
            {
                // Any stored int other than 1 reads as false.
                return PlayerPrefs.GetInt(key) == 1;
            }

            var backup = BackupPath(key);
            // The file counts as true only when its whole text is "1".
            return File.Exists(backup) ? File.ReadAllText(backup) == "1" : defaultValue;
        }

        public static void SetBool(string key, bool value, bool useBackup = false)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            if (useBackup)
            {
                File.WriteAllText(BackupPath(key), value ? "1" : "0");
            }
        }

        private static string BackupPath(string key)
        {
            return Path.Combine(Application.persistentDataPath, key + ".backup");
        }
    }
}
