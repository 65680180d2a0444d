// Stand-in for the PreviewLabs PlayerPrefs store: keys and values in a file of its own in the
// working folder, read on first use and written by Flush. With encryption on, every key and value
// is written encrypted (AES with a fixed key), so the file holds no plain text, and read back
// decrypted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private static readonly byte[] cipherKey = SHA256.HashData(Encoding.UTF8.GetBytes("PreviewLabs.PlayerPrefs stand-in"));
        private static string filePath = "PreviewLabsPlayerPrefs.txt";
        private static Dictionary<string, string> values;
        private static bool encrypted;

        public static string FilePath
        {
            get { return filePath; }
            set { filePath = value; values = null; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(filePath))
                {
                    // Each line: E or P (encrypted or plain), the key and the value, tab apart.
                    foreach (string line in File.ReadAllLines(filePath))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        bool lineEncrypted = parts[0] == "E";
                        values[Read(parts[1], lineEncrypted)] = Read(parts[2], lineEncrypted);
                    }
                }
                return values;
            }
        }

        public static void EnableEncryption(bool enabled)
        {
            encrypted = enabled;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static void Flush()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add((encrypted ? "E" : "P") + "\t" + Write(pair.Key) + "\t" + Write(pair.Value));
            }
            File.WriteAllLines(filePath, lines);
        }

        private static string Write(string text)
        {
            if (!encrypted) return Uri.EscapeDataString(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = cipherKey;
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), new byte[16]));
            }
        }

        private static string Read(string stored, bool storedEncrypted)
        {
            if (!storedEncrypted) return Uri.UnescapeDataString(stored);
            using (Aes aes = Aes.Create())
            {
                aes.Key = cipherKey;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(stored), new byte[16]));
            }
        }
    }
}
