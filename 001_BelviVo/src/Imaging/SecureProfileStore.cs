using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using LanraVia;
using LanraVia.Crypt;
using LanraVia.Crypt.Blowfish;
using Newtonsoft.Json;
using static LanraVia.HelperX;
using QvWpd;

namespace Imaging
{
    /// <summary>
    /// Keeps a client activation in one file: Save sends the activation to ActivationService and
    /// stores its reply under an outer Blowfish layer, and Load peels that layer and an inner
    /// RSA-protected one to get it back.
    /// </summary>
    public class SecureProfileStore
    {
        private string profilePath;
        private string profileKey;

        /// <summary>
        /// The store of the licence profile at the given path. The key the profile is encrypted
        /// with is not in the sources, so it stays unset here: a stored profile then fails to
        /// read and the licence is loaded again from the account server.
        /// </summary>
        public SecureProfileStore(string path)
        {
            profilePath = path;
        }

        public void Reset()
        {
            // Any exception from the delete is rethrown unchanged, so the caller sees the failure.
            try { File.Delete(profilePath); } 
            catch (Exception) { throw;  }    
        }


        public ClientActivation Load()
        {
            ClientActivation pd = null;
            // With no file, Load returns null rather than throwing.
            if (File.Exists(profilePath))
            {
                var dat = File.ReadAllBytes(profilePath);
                var rrr = BlowfishECB.DecryptQuickToString(profileKey, dat);
                var k = JsonConvert.DeserializeObject<List<string>>(rrr);
                // The decrypted JSON must be a list of at least three strings: index 0 is the
                // base64 payload, index 1 the base64 RSA-encrypted inner key, and index 2 the RSA
                // key as XML.
                var encrdata = k[0];
                var encrmkey = k[2];
                var kkey = k[1];
                var xxx = new RSACryptoServiceProvider();
                xxx.FromXmlString(encrmkey);
                var mkeybytes = Convert.FromBase64String(kkey);

                // The true argument selects OAEP padding; the result is the inner Blowfish key for
                // the payload.
                var mkey = xxx.Decrypt(mkeybytes, true).ToStringByteArray(0);
                var eddd = Convert.FromBase64String(encrdata);

                var rr = BlowfishECB.DecryptQuickToString(mkey, eddd);
                pd = DeserialiseJsonString<ClientActivation>(rr, false);
            }
            return pd;
        }



        public async Task<bool> Save(ClientActivation personaldata)
        {
            bool r = false;
            personaldata.RemoveUselessModules();
            var encrdata = SerialiseJsonString(personaldata, true, Formatting.None, DefaultValueHandling.Ignore);

            // The server reply is stored as it comes, so the file holds whatever list layout Load
            // expects from the service.
            var response = await ActivationService.ExecuteQueryAsync(StringTable.Lookup(214902), encrdata);
            if (!string.IsNullOrEmpty(response))
            {
                var alldata2 = BlowfishECB.EncryptQuick(profileKey, response);
                File.WriteAllBytes(profilePath, alldata2);
                // The result is discarded; rereading only makes a reply that cannot be read throw
                // out of Save.
                Load();
                r = true;
            }
            return r;

        }

    }
}
