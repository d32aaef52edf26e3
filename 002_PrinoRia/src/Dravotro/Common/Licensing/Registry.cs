/*
 * Persists a small key-value set as one AES-encrypted string value under
 * HKCU\Software\<FolderName>. SymmetricCrypto converts text to Base64 ciphertext and back, using
 * the password's UTF-8 bytes as the key and a fixed IV. CryptedRegistryEntry keeps its values in a
 * dictionary. Its constructor seeds RandomSeed, then loads any stored value, which replaces the
 * dictionary. Subclasses read and write through GetValue and SetValue, and nothing is saved until
 * WriteKey. WriteKey serializes the entries as key:value| pairs, pads and encrypts them, stores
 * the result, then reloads.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Dravotro.Common.Licensing
{
    static class SymmetricCrypto
    {
        static readonly byte[] _initVector = { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF, 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };

        /// <summary>
        /// Creates a new AesManaged on each call just to read its block size, which is in bits (128
        /// for AES).
        /// </summary>
        public static int Blocksize
        {
            get { return new AesManaged().BlockSize; }
        }

        public static string Encryp(string msg, string password)
        {
            // The password's UTF-8 byte length must be 16, 24 or 32, or assigning Key throws.
            byte[] key = Encoding.UTF8.GetBytes(password);
            byte[] encrypted;
            using (AesManaged aesAlg = new AesManaged())
            {
                aesAlg.Key = key;
                aesAlg.IV = _initVector;

                // Create encryptor    
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                // Create MemoryStream    
                using (MemoryStream ms = new MemoryStream())
                {
                    // Create crypto stream using the CryptoStream class. This class is the key to encryption    
                    // and encrypts and decrypts data from any given stream. In this case, we will pass a memory stream    
                    // to encrypt    
                    using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        // Create StreamWriter and write data to a stream    
                        using (StreamWriter sw = new StreamWriter(cs))
                            sw.Write(msg);
                        // This read happens after the StreamWriter is disposed, which flushes it
                        // and disposes the CryptoStream so the final padded block reaches ms.
                        // ToArray still works on a closed MemoryStream.
                        encrypted = ms.ToArray();
                    }
                }
            }
            // Return encrypted data    
            return Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Reverses Encryp by Base64-decoding the text and decrypting it with the same key and IV.
        /// Invalid Base64 throws a FormatException.
        /// </summary>
        public static string Decrypt(string text, string password)
        {
            string plaintext = null;
            using (AesManaged aesAlg = new AesManaged())
            {
                aesAlg.Key = Encoding.UTF8.GetBytes(password);
                aesAlg.IV = _initVector;
                // Create a decryptor to perform the stream transform.    
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV); 
                // Create the streams used for decryption.    
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(text)))
                {
                    // Create crypto stream    
                    using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        // Read decrypted bytes from the crypto stream    
                        using (StreamReader sr = new StreamReader(cs))
                            plaintext = sr.ReadToEnd();
                    }
                }
            }
            return plaintext;
        }
    }

    public abstract class CryptedRegistryEntry
    {
        /// <summary>
        /// Name of the registry value under the FolderName subkey; each subclass instance reads and
        /// writes only this value.
        /// </summary>
        private readonly string KeyName;

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        private static readonly string SymmetricKey = "PLACEHOLDER_SYMMETRIC_KEY_32CHAR";

        /// <summary>
        /// True when the last read found a non-empty decrypted value. It is set during construction
        /// and refreshed after each successful WriteKey.
        /// </summary>
        public bool KeyExists { get; private set; }

        public CryptedRegistryEntry(string keyName)
        {
            KeyName = keyName;
            // Seeded before ReadKey, so an entry with nothing stored still has one value. When a
            // stored value exists, Parse clears the dictionary and this seed is replaced by the
            // stored entries.
            SetValue("RandomSeed", new Random().Next().ToString());
            ReadKey();
        }

        public void WriteKey()
        {
            try
            {
                // Any failure in encryption, key creation or the write is only logged, so callers
                // get no error signal.
                string msg = SymmetricCrypto.Encryp(ValuesToString(), SymmetricKey);
                RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(V3sConstants.Registry["FolderName"]);
                rk.SetValue(KeyName, msg, RegistryValueKind.String);
                // Re-reading decrypts what was just stored, refreshing KeyExists and reloading the
                // dictionary from the persisted form.
                ReadKey();
            }
            catch (Exception ex)
            {
                V3sCore.Log.WriteError("Failed to write to Registry: " + ex.Message);
            }
        }

        public void DeleteKey()
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(V3sConstants.Registry["FolderName"]);
                // Passing false makes a missing value not throw. The in-memory dictionary and
                // KeyExists are left as they were.
                rk.DeleteValue(KeyName, false);
            }
            catch (Exception ex)
            {
                V3sCore.Log.WriteError("Failed to delete from Registry: " + ex.Message);
            }
        }

        private void ReadKey()
        {
            var regVal = GetRegValue();
            KeyExists = !string.IsNullOrEmpty(regVal);
            Parse(regVal);
        }

        protected string GetValue(string key)
        {
            // Returns null for a null or empty key or an absent entry. The typed getters then fall
            // back to their defaults because TryParse fails on null.
            return !string.IsNullOrEmpty(key) && _values.ContainsKey(key) ? _values[key] : null;
        }

        protected void SetValue(string key, string val)
        {
            // Null or empty values are ignored, so an entry cannot be cleared through here and
            // keeps its previous value.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(val)) return;

            _values[key] = val;
        }

        private void Parse(string val)
        {
            if (!string.IsNullOrEmpty(val))
            {
               _values.Clear();
                // The expected format is key:value pairs separated by '|'. Segments without
                // exactly one colon are dropped, including the trailing padding segment and any
                // value that itself contains ':'.
                var arr = val.Split('|');
                foreach (var entry in arr)
                {
                    var pair = entry.Split(':');
                    if (pair.Length == 2)
                        _values[pair[0]] = pair[1];
                }
            }
        }

        private string GetRegValue()
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(V3sConstants.Registry["FolderName"]);
                string val = (string)rk.GetValue(KeyName);
                if (!string.IsNullOrEmpty(val))
                    return SymmetricCrypto.Decrypt(val, SymmetricKey);
            }
            catch (Exception ex)
            {
                V3sCore.Log.WriteError("Failed to read from Registry: " + ex.Message);
            }
            // The empty string means the value was missing or could not be read or decrypted;
            // ReadKey then reports KeyExists false and Parse leaves the dictionary untouched.
            return "";
        }

        private string ValuesToString()
        {
            var ret = "";
            foreach (var entry in _values)
            {
                ret += entry.Key + ":" + entry.Value + "|";
            }
           
            // pad to multiple of blocksize
            ret.TrimEnd('|');
            var bs = SymmetricCrypto.Blocksize;
            // Integer division rounds up past the length. For 30 characters and a block size of
            // 128, missing = (1 + 0) * 128 = 128. For 128 characters it is (1 + 1) * 128 = 256, so
            // the padding always adds at least one space.
            var missing = (1 + ret.Length / bs) * bs;
            // Does manipulate the string object but not the _values dict.
            return ret.PadRight(missing, ' ');
        }
    }
}
