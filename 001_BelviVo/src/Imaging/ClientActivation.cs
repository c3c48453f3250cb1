/*
 * Holds one client's activation record (fingerprint, client and device ids, module list and
 * verification dates) and converts it to and from JSON. New records come from
 * CreateFromFingerprint, stored ones from FromJson, and row tables from ParseModuleTable. Both
 * parsers return an empty record with an empty module list instead of throwing. UpdateVerification
 * writes Verified and DateLastVerified from the ids, and NeedsVerification reads those same two
 * fields to decide whether a recheck is due.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using User = QvxUserShared.User;
using Newtonsoft.Json;

namespace Imaging
{
 public class ClientActivation
 {
  string auth64;

  [JsonProperty("Auth64")]
  public string Auth64
  {
   get
   {
    return auth64;
   }
   set
   {
    auth64=value;
   }
  }

  string authEr64;

  [JsonProperty("AuthEr64")]
  public string AuthEr64
  {
   get
   {
    return authEr64;
   }
   set
   {
    authEr64 = value;
   }
  }

  string fingerprint;

  [JsonProperty("Fingerprint")]
  public string Fingerprint
  {
   get
   {
    return fingerprint;
   }
   set
   {
    fingerprint = value;
   }
  }

  List<ModuleLicense> modules;

  [JsonProperty("Modules")]
  public List<ModuleLicense> Modules
  {
   get
   {

    return modules;
   }
   set
   {
    modules = value;
   }
  }

  public void RemoveUselessModules()
  {
   // Keeps only modules whose status is not Useless. Modules must be non-null. The property is
   // reassigned only when something was dropped, so the existing list instance stays when nothing
   // matches.
   List<ModuleLicense> newModuleList = Modules.Where(m => m.ActivationStatus != User.ModuleActivationStatus.Useless).ToList();
   if (newModuleList.Count < Modules.Count) Modules = newModuleList;
  }

  string clientname;

  [JsonProperty("Clientname")]
  public string Clientname
  {
   get
   {
    return clientname;
   }
   set
   {
    clientname = value;
   }
  }

  DateTime dateCreated;

  [JsonProperty("DateCreated")]
  public DateTime DateCreated
  {
   get
   {
    return dateCreated;
   }
   set
   {
    dateCreated = value;
   }
  }

  bool verified;

  [JsonProperty("Verified")]
  public bool Verified
  {
   get
   {
    return verified;
   }
   set
   {
    verified = value;
   }
  }

  DateTime dateLastVerified;

  [JsonProperty("DateLastVerified")]
  public DateTime DateLastVerified
  {
   get
   {
    return dateLastVerified;
   }
   set
   {
    dateLastVerified = value;
   }
  }

  int clientId;

  [JsonProperty("ClientId")]
  public int ClientId
  {
   get
   {
    return clientId;
   }
   set
   {
    clientId = value;
   }
  }

  int deviceId;

  [JsonProperty("DeviceId")]
  public int DeviceId
  {
   get
   {
    return deviceId;
   }
   set
   {
    deviceId = value;
   }
  }

  int jtlKunde;

  [JsonProperty("JtlKunde")]
  public int JtlKunde
  {
   get
   {
    return jtlKunde;
   }
   set
   {
    jtlKunde = value;
   }
  }

  string mashinename;

  [JsonProperty("Mashinename")]
  public string Mashinename
  {
   get
   {
    return mashinename;
   }
   set
   {
    mashinename = value;
   }
  }

  /// <summary>
  /// Modules is left null here, unlike in the parser fallbacks, and both dates get the current
  /// local time.
  /// </summary>
  public static ClientActivation CreateFromFingerprint(object Fingerprint)
  {
   ClientActivation o = new ClientActivation()
   {
    DateCreated = DateTime.Now,
    DateLastVerified = DateTime.Now,
    Fingerprint = Fingerprint.ToString()
   };
   return o;
  }

  public static ClientActivation FromJson(object QvScriptString)
  {
   // The argument must be non-null because this ToString call sits outside the try. An empty
   // string, a failed parse or a null result all fall through to the fallback.
   if (!string.IsNullOrEmpty(QvScriptString.ToString()))
    try
    {
     ClientActivation o = (ClientActivation)(HelperX.DeserialiseJsonString<ClientActivation>(QvScriptString.ToString(), false));
     if (o != null)
     {
      return o;
     }
    }
    catch (Exception)
    {
    }
   return new ClientActivation() { Modules = new List<ModuleLicense>() };
  }

  public string ToJson()
  {
   // DefaultValueHandling.Ignore leaves default-valued properties out of the output, such as zero
   // ids or a false Verified.
   return (HelperX.SerialiseJsonString<ClientActivation>(this, false, Formatting.None, DefaultValueHandling.Ignore));
  }

  public static ClientActivation ParseModuleTable(object FingerprintString)
  {
   List<List<string>> ilfs;
   try
   {
    // Expects an array of string arrays, e.g. [["Shop"],["100","X9","Base"]]: the first cell of
    // row 0 becomes Clientname, and each later row gives article number, serial and name from
    // cells 0, 1 and 2.
    ilfs = (Newtonsoft.Json.JsonConvert.DeserializeObject<List<List<String>>>(FingerprintString.ToString()));
    if ((ilfs != null) && (ilfs.Count > 0))
    {
     ClientActivation o = new ClientActivation() { Modules = new List<ModuleLicense>() };

     if (ilfs[0] != null) o.Clientname = ilfs[0][0];

     // A later row with fewer than three cells throws, and the catch returns the empty fallback,
     // discarding rows already read.
     for (int i = 1; i < ilfs.Count; i++)
     {
      o.Modules.Add(new ModuleLicense() { QvArticleNo = ilfs[i][0], Serial = ilfs[i][1], Name = ilfs[i][2] });
     }
     o.Verified = true;
     return o;
    }
   }
   catch (Exception)
   {
   }
   return new ClientActivation() { Modules = new List<ModuleLicense>() };
  }

  public void UpdateVerification()
  {
   // Both ids must be positive, e.g. ClientId 5 with DeviceId 0 clears Verified and leaves
   // DateLastVerified unchanged.
   Verified = ((ClientId > 0) && (DeviceId > 0));
   if (Verified)
   {
    DateLastVerified = DateTime.Now;
   }
  }

  public bool NeedsVerification()
  {
   if (Verified)
   {
    TimeSpan sinceLastVerification = DateTime.Now - DateLastVerified;
    // A verified record needs a recheck only after more than 10 days, e.g. 10.5 days gives true
    // and exactly 10 gives false. An unverified record always needs one.
    if (sinceLastVerification.TotalDays > 10)
    {
     return true;
    }
    return false;
   }

   return true;
  }

  public override string ToString()
  {
   string o = string.Empty;
   // Clientname comes first, then one serial summary per module, with Environment.NewLine passed
   // as the separator. Modules must be non-null.
   HelperX.AddToString(ref o, Environment.NewLine, Clientname);
   foreach (ModuleLicense module in Modules)
   {
    HelperX.AddToString(ref o, Environment.NewLine, module.GetSerialSummary());
   }
   return o;
  }

  public string DescribeIds()
  {
   // Returns text only when both ids are positive, and JtlKunde is printed even when zero, e.g.
   // DeviceId 3, ClientId 7 and JtlKunde 0 give "GarX:3, Client:7, Project:0".
   if (ClientId > 0 && DeviceId > 0) return "GarX:" + DeviceId.ToString() + ", Client:" + ClientId.ToString() + ", Project:" + JtlKunde.ToString();
   return "";
  }

  public string DescribeIdsStrict()
  {
   // Uses the same positive-id condition and the same format as DescribeIds, returning an empty
   // string otherwise.
   if (ClientId > 0 && DeviceId > 0) return "GarX:" + DeviceId.ToString() + ", Client:" + ClientId.ToString() + ", Project:" + JtlKunde.ToString();
   return "";
  }
 
 }
}
