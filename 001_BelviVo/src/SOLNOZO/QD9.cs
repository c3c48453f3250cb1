/*
 * Stores and loads a jy record in an encrypted file named settings under the given folder. Save
 * sends the serialised record to a remote service, encrypts the returned text with Blowfish under
 * a fixed key and writes it to the file. Read undoes that outer layer and expects a JSON list of
 * three strings: a Base64 payload, a Base64 RSA-encrypted key and an RSA private key in XML. The
 * private key decrypts the inner key with OAEP padding, and that key then Blowfish-decrypts the
 * payload into jy.
 */
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Crypt.Blowfish;
using System.IO;
using System.Security.Cryptography;

namespace SOLNOZO;

public class QD9
{
    private string path;
    private string key2;

    public QD9(string cuser)
    {
        key2 = "<blowfish-key>";
        path = Path.Combine(cuser, "settings");
    }

    public jy Read()
    {
        try
        {

            if (File.Exists(path))
            {

                var fileData = File.ReadAllBytes(path);
                // The list needs at least three entries; fewer raise an index exception, which the
                // catch rethrows.
                var parts = JsonConvert.DeserializeObject<List<string>>(BlowfishECB.DecryptQuickToString(key2, fileData));
                var data = parts[0];
                var encryptedKey = parts[1];
                var privateKey = parts[2];

                var rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(privateKey);

                var encrypted = Convert.FromBase64String(encryptedKey);
                var enc = rsa.Decrypt(encrypted, true).ToStringByteArray(0);

                var payload = Convert.FromBase64String(data);
                var json = BlowfishECB.DecryptQuickToString(enc, payload);
                var personaldata = LanraVia.HelperX.DeserialiseJsonString<jy>(json);

                return personaldata;
            }

            // Null means no file exists yet, so callers must handle a first run.
            return null;
        }
        catch (Exception)
        {

            throw;
        }
    }

    public async Task<bool> Save(jy personaldata)
    {
        try
        {
            bool result;

            string json = LanraVia.HelperX.SerialiseJsonString(personaldata, false);

            var privateKey = await jDu.lsJ(@"https://mirror.mapdata.example/private.txt", json);

            // A null or empty reply returns false and leaves any existing file untouched.
            if (string.IsNullOrEmpty(privateKey))
            {
                return false;
            }

            var bfdata = BlowfishECB.EncryptQuick(key2, privateKey);
            File.WriteAllBytes(path, bfdata);
            // Reading the file again right after writing it makes a reply that cannot be parsed or
            // decrypted throw from Save.
            Read();

            result = true;
            return result;
        }
        catch (Exception)
        {

            throw;
        }
    }
}
