/*
 * Saves and loads a PersonalData record held in an encrypted local file. Save posts the record as
 * JSON and writes the server's reply, Blowfish-encrypted with cryptKey, to dataFilePath, then
 * calls Load. Load unwraps the file in layers: the outer decryption yields a JSON list of three
 * strings, the third is an RSA key in XML form, that key decrypts the second into a Blowfish key,
 * and the Blowfish key decrypts the first into PersonalData JSON.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using Newtonsoft.Json;
using System.IO;

namespace CALRIRO
{
    public class PersonalDataStore
    {
        private const string PersonalDataUrl = "https://service.example/personal";

        private string dataFilePath;
        private string cryptKey;

        public PersonalData Load()
        {
            try
            {
                string iv;
                string configIv;
                string key;
                if (!File.Exists(dataFilePath)) 
                {
                    // A missing file returns null instead of throwing.
                    return null;
                }
                var data = File.ReadAllBytes(dataFilePath);
                // The decrypted list needs at least three entries, or the index reads below throw.
                var decryptjsondata = JsonConvert.DeserializeObject<List<string>>(LanraVia.Crypt.Blowfish.BlowfishECB.DecryptQuickToString(cryptKey, data));
                iv = decryptjsondata[0];
                configIv = decryptjsondata[1];
                key = decryptjsondata[2];
                var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
                rsa.FromXmlString(key);
                var configIvBytes = Convert.FromBase64String(configIv);
                var ivBytes = Convert.FromBase64String(iv);
                // The true argument selects OAEP padding, and the resulting bytes become the key
                // for the inner Blowfish step.
                var decryptedData = rsa.Decrypt(configIvBytes, true).ToStringByteArray(0);
                var keyData =  LanraVia.Crypt.Blowfish.BlowfishECB.DecryptQuickToString(decryptedData, ivBytes);
                return HelperX.DeserialiseJsonString<PersonalData>(keyData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<bool> Save(PersonalData personaldata)
        {
            try
            {
                string json = personaldata.SerialiseJsonString(false);
                string response = await ServerConnection.PostAsync(PersonalDataUrl, json);
                // A null or empty reply returns false and leaves the existing file unchanged.
                if (string.IsNullOrEmpty(response))
                {
                    return false;
                }
                var encryptdata = LanraVia.Crypt.Blowfish.BlowfishECB.EncryptQuick(cryptKey, response);
                File.WriteAllBytes(dataFilePath, encryptdata);
                // Reading the file back means a reply that does not unwrap into the expected
                // layers throws here rather than returning true.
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
