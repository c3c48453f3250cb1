/*
 * Keeps one WPC record in an encrypted file named personal.p under a given base directory. Load
 * opens it in two layers: the whole file is Blowfish ECB decrypted with the blowkey value into a
 * JSON list of three strings, whose second entry is an RSA-encrypted key and whose third is the
 * RSA key XML that opens it. That recovered key then decrypts the first entry into the record.
 * Save builds the package through jPR.rP5, adds the outer Blowfish layer, writes the file and
 * reads it back.
 */
using Newtonsoft.Json;
using LanraVia.Crypt.Blowfish;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using LanraVia;

namespace nP
{
    /// <summary>
    /// Encrypted local storage for the personal data.
    /// </summary>
    public class PersonalStorage
    {
        /// <summary>
        /// Both fields hold strings and are cast back on each use; filepath is fixed at
        /// construction.
        /// </summary>
        object filepath;
        object blowkey;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PersonalStorage(string basepath)
        {
            filepath = Path.Combine(basepath, "personal.p");
            blowkey = "BLOWFISH_KEY_PLACEHOLDER";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Reset()
        {
            try
            {
                // File.Delete does nothing when the file is absent, so Reset can be called
                // repeatedly.
                File.Delete((string)filepath);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WPC Load()
        {
            byte[] bytes = default;
            try
            {
                if (File.Exists((string)filepath))
                {
                    bytes = (byte[])File.ReadAllBytes((string)filepath);
                    // The decrypted text must be a JSON array with at least three entries, or the
                    // indexing below throws.
                    List<string> contents = JsonConvert.DeserializeObject<List<string>>((string)BlowfishECB.DecryptQuickToString((string)blowkey, bytes));
                    string dataBase64 = contents[0];
                    string keyBase64 = contents[1];
                    string rsaXml = contents[2];
                    RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                    // The XML must include the private key parameters, because Decrypt below needs
                    // them.
                    rsa.FromXmlString(rsaXml);
                    byte[] keyEncrypted = Convert.FromBase64String(keyBase64);
                    byte[] dataEncrypted = Convert.FromBase64String(dataBase64);
                    // Passing true selects OAEP padding; the bytes RSA recovers become the
                    // Blowfish key for the data entry.
                    return HelperX.DeserialiseJsonString<WPC>(BlowfishECB.DecryptQuickToString(rsa.Decrypt(keyEncrypted, true).ToStringByteArray(0), dataEncrypted));
                }
                // A missing file yields null rather than an exception.
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<bool> Save(WPC personaldata)
        {
            try
            {
                personaldata.sXE();
                string jsonString = HelperX.SerialiseJsonStringFull<WPC>(personaldata);
                string encryptedPackage = await jPR.rP5("211202", jsonString);
                // A null or empty package returns false before anything is written, so the
                // existing file is left unchanged.
                if (String.IsNullOrEmpty(encryptedPackage))
                {
                    return false;
                }

                byte[] encryptedBytes = BlowfishECB.EncryptQuick((string)blowkey, encryptedPackage);
                File.WriteAllBytes((string)filepath, encryptedBytes);

                // Reading the file back makes Save throw instead of returning true when the
                // written data cannot be decoded; the loaded value is discarded.
                Load();
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
