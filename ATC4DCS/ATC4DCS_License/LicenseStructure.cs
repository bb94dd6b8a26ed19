/*
 * Holds license data (version, DISenabled flag, user count, expiry, one Guid per concurrent user
 * and SKU) and stores it as semicolon-separated text encrypted through AesEncryption. Save,
 * SaveToFolder and Load all derive the AES key and IV the same way. They run PBKDF2 with SHA-256
 * and 100000 iterations over the two Base64 constants and take 32 key bytes, then 16 IV bytes.
 * Changing that order or any of those counts in one place makes files written by the others
 * unreadable. Load recognises three text layouts: a legacy one with no version field, version 1,
 * and version 2, which adds the SKU.
 */
using ATC4DCS_Common;
using System;
using System.Security.Cryptography;
using System.Text;

namespace ATC4DCS_License
{
    public class LicenseStructure
    {
        /// <summary>
        /// Defaults to 2 so a parameterless instance saves in the version-2 layout; Load changes it
        /// only for versioned text.
        /// </summary>
        public int Version { get; set; } = 2;
        public bool DISenabled { get; set; }
        public int ConcurrentUsers { get; set; }
        /// <summary>
        /// Stored in the text as its Ticks count and rebuilt from it.
        /// </summary>
        public DateTime ValidUntil { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Save writes every entry of this array as its own field after the fixed fields.
        /// </summary>
        public Guid[] Licenses { get; set; } = new Guid[] { };
        public BRAMERO_SKU SKU { get; set; }

        public LicenseStructure() { }

        // old constructor

        public LicenseStructure(bool DISenabled, int concurrentUsers, DateTime validUntil)
        {
            Version = 1;
            this.DISenabled = DISenabled;
            this.ConcurrentUsers = concurrentUsers;
            this.ValidUntil = validUntil;
            // One new random Guid per user; zero users gives an empty array, and a negative count
            // throws.
            this.Licenses = new Guid[concurrentUsers];
            for (int i = 0; i < concurrentUsers; i++)
            {
                this.Licenses[i] = Guid.NewGuid();
            }
        }

        // new constructor

        public LicenseStructure(bool DISenabled, int concurrentUsers, DateTime validUntil,BRAMERO_SKU sku)
        {
            Version = 2;
            this.DISenabled = DISenabled;
            this.ConcurrentUsers = concurrentUsers;
            this.ValidUntil = validUntil;
            // The SKU is written only by the version-2 layout and by SaveToFolder.
            this.SKU = sku;
            this.Licenses = new Guid[concurrentUsers];
            for (int i = 0; i < concurrentUsers; i++)
            {
                this.Licenses[i] = Guid.NewGuid();
            }
        }

        public bool Load()
        {
            try
            {
                byte[] key = Convert.FromBase64String(AesEncryption.PASSWORD_1);
                byte[] iv = Convert.FromBase64String(AesEncryption.PASSWORD_2);
                // Consecutive GetBytes calls continue the same output, so the first 32 bytes
                // become the key and the next 16 the IV; Save uses the same order.
                Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(key, iv, 100000, HashAlgorithmName.SHA256);
                byte[] Key = rfc.GetBytes(32);
                byte[] IV = rfc.GetBytes(16);
                string[] strArray2 = AesEncryption.DecryptFromFile(Key, IV).Split(';');
                // The legacy layout is users;ticks;guid..., so a numeric second field selects it.
                // In versioned text the second field is True or False, fails TryParse and goes to
                // the switch. Example: 3;T;g1;g2;g3 gives 3 users, ticks T and Guids g1 to g3.
                if (strArray2.Length >= 1 && long.TryParse(strArray2[1], out long number))
                {
                    ConcurrentUsers = int.Parse(strArray2[0]);
                    ValidUntil = new DateTime(long.Parse(strArray2[1]));
                    Licenses = new Guid[ConcurrentUsers];
                    // Guids start at field 2, so index i - 2 fills the array from 0. Too few
                    // fields throw, and Load then returns false. This branch leaves Version,
                    // DISenabled and SKU as they were.
                    for (int i = 2; i < ConcurrentUsers + 2; i++)
                    {
                        Licenses[i - 2] = Guid.Parse(strArray2[i]);
                    }
                }
                else
                {
                    // Versioned layout is version;DISenabled;users;ticks, then the SKU for version
                    // 2, then the Guids; version 1 Guids start at field 4.
                    int version = int.Parse(strArray2[0]);
                    switch (version)
                    {
                        case 1:
                            Version = 1;
                            DISenabled = bool.Parse(strArray2[1]);
                            ConcurrentUsers = int.Parse(strArray2[2]);
                            ValidUntil = new DateTime(long.Parse(strArray2[3]));
                            Licenses = new Guid[ConcurrentUsers];
                            for (int i = 0; i < ConcurrentUsers; i++)
                            {
                                Licenses[i] = Guid.Parse(strArray2[i + 4]);
                            }
                            break;
                        // Example: 2;True;2;T;4;g1;g2 gives DISenabled true, 2 users, ticks T, SKU
                        // 4 and Guids g1 and g2 from field 5 on.
                        case 2:
                            Version = 2;
                            DISenabled = bool.Parse(strArray2[1]);
                            ConcurrentUsers = int.Parse(strArray2[2]);
                            ValidUntil = new DateTime(long.Parse(strArray2[3]));
                            // The cast accepts any integer, including one with no named SKU
                            // member.
                            SKU = (BRAMERO_SKU)int.Parse(strArray2[4]);
                            Licenses = new Guid[ConcurrentUsers];
                            for (int i = 0; i < ConcurrentUsers; i++)
                            {
                                Licenses[i] = Guid.Parse(strArray2[i + 5]);
                            }
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
                return false;
            }
        }

        public void Save()
        {
            // Fields follow the versioned layout that Load expects. bool.ToString gives True or
            // False, which bool.Parse reads back and which keeps Load out of its legacy branch.
            string txt = "";
            switch (Version) {
                case 1:
                    txt = Version.ToString() + ";" +
                    DISenabled.ToString() + ";"  +
                    ConcurrentUsers.ToString() + ";" + 
                    ValidUntil.Ticks.ToString();

                    for (int i = 0; i < Licenses.Length; i++)
                    {
                        txt += ";" + Licenses[i].ToString();
                    }
                    break;
                case 2:
                    txt = Version.ToString() + ";" +
                    DISenabled.ToString() + ";" +
                    ConcurrentUsers.ToString() + ";" +
                    ValidUntil.Ticks.ToString() + ";" +
                    ((int)SKU).ToString();

                    for (int i = 0; i < Licenses.Length; i++)
                    {
                        txt += ";" + Licenses[i].ToString();
                    }
                    break;
            }

            // The key and IV are derived exactly as in Load so that Load can read back the file
            // written here.
            byte[] key = Convert.FromBase64String(AesEncryption.PASSWORD_1);
            byte[] iv = Convert.FromBase64String(AesEncryption.PASSWORD_2);
            using (Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(key, iv, 100000, HashAlgorithmName.SHA256))
            {
                byte[] Key = rfc.GetBytes(32);
                byte[] IV = rfc.GetBytes(16);

                // Writes to the same Documents-based path that DecryptFromFile reads.
                AesEncryption.EncryptAndSave(Key, IV, txt);
            }
        }

        public void SaveToFolder(string targetFolder)
        {
            // Writes the version, DISenabled, users, ticks and SKU, then each Guid, to
            // targetFolder instead of the Documents-based path that Load reads from.
            string txt = Version.ToString() + ";" +
            DISenabled.ToString() + ";" +
            ConcurrentUsers.ToString() + ";" +
            ValidUntil.Ticks.ToString()+ ";" +
            ((int)SKU).ToString();

            for (int i = 0; i < Licenses.Length; i++)
            {
                txt += ";" + Licenses[i].ToString();
            }

            byte[] key = Convert.FromBase64String(AesEncryption.PASSWORD_1);
            byte[] iv = Convert.FromBase64String(AesEncryption.PASSWORD_2);
            using (Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(key, iv, 100000, HashAlgorithmName.SHA256))
            {
                byte[] Key = rfc.GetBytes(32);
                byte[] IV = rfc.GetBytes(16);

                AesEncryption.EncryptAndSaveToFolder(Key, IV, txt, targetFolder);
            }
        }
    }
}
