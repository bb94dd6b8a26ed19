/*
 * Encrypts a text string to AES ciphertext and decrypts it back, and keeps that ciphertext as one
 * Base64 line in a license.txt file. Callers supply the key and IV. The license class derives them
 * from the two Base64 constants before calling the file helpers. EncryptAndSave and
 * DecryptFromFile build the same folder path, so text saved by one is read back by the other when
 * both run under the same user and entry assembly.
 */
using ATC4DCS_Common;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace ATC4DCS_License
{
    public class AesEncryption
    {
        /// <summary>
        /// Decoded from Base64 and passed as the key-derivation password; PASSWORD_2 is passed as
        /// its salt.
        /// </summary>
        public const string PASSWORD_1 = "<LICENSE_KEY_BASE64>";
        public const string PASSWORD_2 = "<LICENSE_SALT_BASE64>";
        /// <summary>
        /// Returns a fresh random key and IV at the algorithm's default sizes.
        /// </summary>
        public static (byte[] Key, byte[] IV) GetKeys()
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.GenerateKey();
                aesAlg.GenerateIV();
                return (aesAlg.Key, aesAlg.IV);
            }
        }

        public static byte[] Encrypt(byte[] key, byte[] iv, string plainText)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, aesAlg.CreateEncryptor(), CryptoStreamMode.Write))
                    using (var sw = new StreamWriter(cs))
                    {
                        sw.Write(plainText);
                        // Closing the writer flushes it and closes the CryptoStream, which writes
                        // the final padded block; reading the MemoryStream before this would miss
                        // that block.
                        sw.Close();
                        return ms.ToArray();
                    }
                }
            }
        }

        public static string Decrypt(byte[] cipherText, byte[] key, byte[] iv)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // A wrong key or IV, or damaged data, usually surfaces as a CryptographicException
                // during the read rather than as wrong text.
                using (var ms = new MemoryStream(cipherText))
                using (var cs = new CryptoStream(ms, aesAlg.CreateDecryptor(), CryptoStreamMode.Read))
                using (var sr = new StreamReader(cs))
                    return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Writes the key and then the IV as two Base64 lines, overwriting the file; ReadKeys
        /// expects exactly that order.
        /// </summary>
        public static void SaveKeys(byte[] key, byte[] iv, string filename)
        {
            var keyString = Convert.ToBase64String(key);
            var ivString = Convert.ToBase64String(iv);

            using (var sw = new StreamWriter(filename, false))
            {
                sw.WriteLine(keyString);
                sw.WriteLine(ivString);
                sw.Close();
            }
        }

        /// <summary>
        /// If the second line is missing, ReadLine returns null and FromBase64String then throws.
        /// </summary>
        public static void ReadKeys(out byte[] key, out byte[] iv, string filename)
        {
            using (var sr = new StreamReader(filename))
            {
                string keyString = sr.ReadLine();
                string ivString = sr.ReadLine();
                key = Convert.FromBase64String(keyString);
                iv = Convert.FromBase64String(ivString);
            }
        }


        public static void EncryptAndSave(byte[] key, byte[] iv, string stringToEncrypt)
        {
            var filename = @"\license.txt";
            // The folder is a fixed subfolder of Documents plus the entry assembly's simple name,
            // the text before the first comma of its full name. It is not created here, so the
            // write fails if the folder does not exist yet.
            var codePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\Aerosimics\" + Assembly.GetEntryAssembly().FullName.Split(',')[0];
            var encrypted = AesEncryption.Encrypt(key, iv, stringToEncrypt);
            using (var sw = new StreamWriter(codePath + filename, false))
            {
                sw.WriteLine(Convert.ToBase64String(encrypted));
                sw.Close();
            }
        }

        public static void EncryptAndSaveToFolder(byte[] key, byte[] iv, string stringToEncrypt, string targetFolder)
        {
            // targetFolder is joined to \license.txt by plain concatenation.
            var filename = @"\license.txt";
            var codePath = targetFolder;
            var encrypted = Encrypt(key, iv, stringToEncrypt);
            using (var sw = new StreamWriter(codePath + filename, false))
            {
                sw.WriteLine(Convert.ToBase64String(encrypted));
                sw.Close();
            }
        }

        public static string DecryptFromFile(byte[] key, byte[] iv)
        {
            var filename = @"\license.txt";
            var codePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\Aerosimics\" + Assembly.GetEntryAssembly().FullName.Split(',')[0];
            // Creating the folder lets a first run reach the open step, which then throws when no
            // license file exists; LicenseStructure.Load turns that into a false result.
            if (!Directory.Exists(codePath))
            {
                Directory.CreateDirectory(codePath);
            }
            using (var sr = new StreamReader(codePath + filename))
            {
                // Only the first line is read, which matches the single Base64 line that the save
                // methods write.
                string txt = sr.ReadLine();
                sr.Close();
                return Decrypt(Convert.FromBase64String(txt), key, iv);
            }
        }
    }
}
