/*
 * Holds one module license record as deserialized from JSON and works out whether the current
 * device may use it. UpdateActivationStatus is the central step: it prunes activation entries
 * through RemoveStaleActivations, adjusts MaxUsage, then walks a fixed sequence of checks against
 * the client and the other licenses to set ActivationStatus. The Is…/Can… predicates, Expires and
 * the expiry text all read that status and the usage fields, so they give current answers only
 * after UpdateActivationStatus has run. Equality and hashing go by article number, so licenses for
 * related articles can collide in sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using LanraVia.Localization;
using User = QvxUserShared.User;

namespace Imaging
{
    /// <summary>
    /// Equals is implemented explicitly, so only calls through IEquatable&lt;ModuleLicense&gt; use
    /// the article-number match; other calls fall back to Object.Equals.
    /// </summary>
    public class ModuleLicense : IEquatable<ModuleLicense>
    {
        private int id;
        private DateTime updated;
        private DateTime created;
        private int clientId;
        private string serial;
        private string qvArticleNo;
        private int maxUsage;
        private short locked;
        private int usageDays;
        private double leftoverDays;
        private string downloadLink;
        private string downloadInfo;
        /// <summary>
        /// Typed object but only ever read through a string cast in Name, so storing a non-string
        /// value would make the getter throw.
        /// </summary>
        private object name;
        private string orderStatus;
        private User.ModuleActivationStatus activationStatus;
        private List<ModuleActivation> activations = new List<ModuleActivation>();
        private ModuleActivation activation;
        private bool activationsChanged = false;
        private int importStatus = 0;
        private bool isTemporary = false;

        [JsonProperty("Id")]
        public int Id { get => id; set => id = value; }
        [JsonProperty("Updated")]
        public DateTime Updated { get => updated; set => updated = value; }
        [JsonProperty("Created")]
        public DateTime Created { get => created; set => created = value; }
        [JsonProperty("ClientId")]
        public int ClientId { get => clientId; set => clientId = value; }
        [JsonProperty("Serial")]
        public string Serial { get => serial; set => serial = value; }
        [JsonProperty("QvArticleNo")]
        public string QvArticleNo { get => qvArticleNo; set => qvArticleNo = value; }
        [JsonProperty("MaxUsage")]
        public int MaxUsage { get => maxUsage; set => maxUsage = value; }
        [JsonProperty("Locked")]
        public short Locked { get => locked; set => locked = value; }
        [JsonProperty("UsageDays")]
        public int UsageDays { get => usageDays; set => usageDays = value; }
        [JsonProperty("LeftoverDays")]
        public double LeftoverDays { get => leftoverDays; set => leftoverDays = value; }
        [JsonProperty("DownloadLink")]
        public string DownloadLink { get => downloadLink; set => downloadLink = value; }
        [JsonProperty("DownloadInfo")]
        public string DownloadInfo { get => downloadInfo; set => downloadInfo = value; }
        [JsonProperty("Name")]
        public string Name
        {
            // Lazily fills an empty name from the article number and caches it, so later reads
            // skip the lookup until the name is set to null or empty again.
            get
            {
                if (string.IsNullOrEmpty((string)name)) { name = ModuleLicenseChecker.GetModuleName(QvArticleNo); }
                return (string)name;
            }
            set { name = value; }
        }
        [JsonProperty("OrderStatus")]
        public string OrderStatus { get => orderStatus; set => orderStatus = value; }
        [JsonProperty("ActivationStatus")]
        public User.ModuleActivationStatus ActivationStatus { get => activationStatus; set => activationStatus = value; }
        [JsonProperty("Activations")]
        public List<ModuleActivation> Activations { get => activations; set => activations = value; }
        [JsonProperty("Activation")]
        public ModuleActivation Activation { get => activation; set => activation = value; }
        /// <summary>
        /// Gives the listed article numbers a one-year term when none was supplied; it changes
        /// Expires from default(DateTime) to a real date.
        /// </summary>
        internal void ApplyStatusRules()
        {
            string articleNo = QvArticleNo;
            if (articleNo == StringTable.Lookup(13806)
                || articleNo == StringTable.Lookup(13822)
                || articleNo == StringTable.Lookup(13838)
                || articleNo == StringTable.Lookup(13854)
                || articleNo == StringTable.Lookup(13870)
                || articleNo == StringTable.Lookup(13886))
            {
                if (UsageDays == 0) { UsageDays = 365; }
            }
        }
        /// <summary>
        /// Appending through this method marks the activation list as changed; adding to
        /// Activations directly does not.
        /// </summary>
        public void AddActivation(ModuleActivation activation)
        {
            Activations.Add(activation);
            activationsChanged = true;
        }
        public void SetActivations(List<ModuleActivation> list)
        {
            Activations = list;
            activationsChanged = true;
        }
        /// <summary>
        /// Copies the current Activation, so it throws if UpdateActivationStatus found no
        /// activation for this device and left Activation null.
        /// </summary>
        public ModuleActivation CreateActivation()
        {
            var newActivation = (ModuleActivation)Activation.Clone(); 
            // Status 6 is the value RemoveStaleActivations deletes, so an entry created here is
            // removed on the next status update.
            newActivation.Status = 6; 
            newActivation.Created = DateTime.Now; 
            AddActivation(newActivation); 
            return newActivation;
        }
        /// <summary>
        /// Sorts by creation time and takes the oldest entry with status 0; with no list or no such
        /// entry it falls back to the license's own Created date.
        /// </summary>
        public DateTime GetEarliestPendingDate()
        {
            if (Activations == null) { return Created; }
            var pending = Activations.OrderBy(it => it.Created).FirstOrDefault(it => it.Status == 0); 
            if (pending == null) { return Created; }
            return pending.Created;
        }
        public DateTime Expires
        {
            get
            {
                // A zero term yields default(DateTime), year 1, which IsExpired treats as expired.
                if (UsageDays == 0) { return default(DateTime); } 
                // Example: a pending activation created at time T, UsageDays 30 and LeftoverDays
                // 2.5 give T plus 32.5 days.
                return GetEarliestPendingDate().AddDays(UsageDays + LeftoverDays);
            }
        }
        public int ActUsage => Activations.Count;
        /// <summary>
        /// The argument is cast, so anything but a ModuleLicense throws InvalidCastException.
        /// </summary>
        public static void RemoveStaleActivations(object license)
        {
            var moduleLicense = (ModuleLicense)license;
            // Each pass removes at least one entry, so the loop normally ends when no status-6
            // entry is left; this cap (25 passes per starting entry) is only a bound.
            int maxIterations = moduleLicense.Activations.Count * 25;
            int iterations = 0;
            while (true)
            {
                var target = moduleLicense.Activations.Find(it => it.Status == 6);
                if (target == null) { return; }
                moduleLicense.Activations.Remove(target);
                // Also drops one entry on the same device with a different status, so a status-6
                // entry takes its device's other record with it.
                var other = moduleLicense.Activations.Find(it => it.Status != target.Status && it.DeviceId == target.DeviceId);
                if (other != null) { moduleLicense.Activations.Remove(other); }
                if (++iterations > maxIterations) { return; }
            }
        }
        internal void UpdateActivationStatus(ClientActivation client, List<ModuleLicense> licenses)
        {
            // Clears the previous result so that only the device-match branch below can set
            // Activation again.
            Activation = null;
            activationsChanged = false;
            RemoveStaleActivations(this);
            // Import and MaxUsage adjustments apply only to non-trial articles; trial licenses go
            // straight to the lock check.
            if (!IsTrialArticle())
            {
                if (!ModuleLicenseChecker.HasImportedModule(QvArticleNo))
                {
                    ActivationStatus = User.ModuleActivationStatus.Useless;
                    return;
                }
                if (QvArticleNo == StringTable.Lookup(13916) || QvArticleNo == StringTable.Lookup(13932) || IsTrialArticle() || IsUnlimitedArticle())
                {
                    // Listed and unlimited articles are limited to a single activation whatever
                    // MaxUsage the data carried.
                    MaxUsage = 1;
                }
                else if (MaxUsage == 1 && ModuleLicenseChecker.IsEvaluationEdition(QvArticleNo))
                {
                    MaxUsage = 2;
                }
            }
            if (IsLocked())
            {
                ActivationStatus = User.ModuleActivationStatus.NotAvailable;
                return;
            }
            // With no activations the result depends on the order state and on other licenses for
            // a matching article.
            if (Activations.Count == 0)
            {
                // Another matching license that is activated but expired makes this one Available.
                if (licenses.Any(m => ModuleLicenseChecker.MatchesArticleNo(m.QvArticleNo, QvArticleNo) && m.IsActivated() && m.IsExpired()))
                {
                    ActivationStatus = User.ModuleActivationStatus.Available;
                    return;
                }
                if (IsOrderPlaced())
                {
                    ActivationStatus = User.ModuleActivationStatus.NotActivated;
                    return;
                }
                if (IsWaiting())
                {
                    ActivationStatus = User.ModuleActivationStatus.Waiting;
                    return;
                }
                // No activations, no order placed and not waiting ends in Error.
                ActivationStatus = User.ModuleActivationStatus.Error;
                return;
            }
            // A record for this device wins over every later check, even when the activation count
            // has already reached MaxUsage.
            if (Activations.Any(it => it.DeviceId == client.DeviceId))
            {
                Activation = Activations.First(it => it.DeviceId == client.DeviceId);
                ActivationStatus = User.ModuleActivationStatus.Activated;
                return;
            }
            // Any record that belongs to a different nonzero client blocks this client entirely.
            if (Activations.Any(it => it.ClientId != 0 && it.ClientId != client.ClientId))
            {
                ActivationStatus = User.ModuleActivationStatus.ErrorOtherClient;
                return;
            }
            // Example: MaxUsage 2 with two other devices already recorded gives NotAvailable.
            if (Activations.Count >= MaxUsage)
            {
                ActivationStatus = User.ModuleActivationStatus.NotAvailable;
                return;
            }
            // Available here needs an activated matching license; the licenses list is searched as
            // given, so it may include this license.
            if (licenses.Any(m => ModuleLicenseChecker.MatchesArticleNo(m.QvArticleNo, QvArticleNo) && m.IsActivated()))
            {
                ActivationStatus = User.ModuleActivationStatus.Available;
                return;
            }
            ActivationStatus = User.ModuleActivationStatus.NotActivated;
        }
        /// <summary>
        /// True only for placed orders with status NotActivated that are neither locked nor past
        /// their expiry.
        /// </summary>
        public bool IsAwaitingActivation() => IsOrderPlaced() && !IsExpiredSoon() && !IsLocked() && IsNotActivated();
        public bool IsActivated() => ActivationStatus == User.ModuleActivationStatus.Activated;
        public bool IsNotActivated() => ActivationStatus == User.ModuleActivationStatus.NotActivated;
        /// <summary>
        /// Any date before 2000, including the default returned for a zero term, counts as expired.
        /// </summary>
        public bool IsExpired() => Expires.Year < 2000;
        /// <summary>
        /// Reports true once the expiry date has passed, unless IsExpired already applies.
        /// </summary>
        public bool IsExpiredSoon() => IsExpired() ? false : (Expires - DateTime.Now).TotalDays < 0;
        public bool IsTrialArticle() => QvArticleNo == StringTable.Lookup(13948) || QvArticleNo == StringTable.Lookup(13916);
        public bool IsUnlimitedArticle() => QvArticleNo == StringTable.Lookup(13966) || QvArticleNo == StringTable.Lookup(13978) || QvArticleNo == StringTable.Lookup(13990);
        public bool IsWaiting() => OrderStatus == StringTable.Lookup(14002);
        /// <summary>
        /// Trial articles count as ordered even without an order status.
        /// </summary>
        public bool IsOrderPlaced() => OrderStatus == StringTable.Lookup(14020) || OrderStatus == StringTable.Lookup(14040) || IsTrialArticle(); public bool IsLocked() => Locked != 0;
        /// <summary>
        /// Temporary licenses always pass; otherwise the order must be placed, unlocked and
        /// activated, and the expiry date must not have passed.
        /// </summary>
        public bool CanActivate() => IsTemporary ? true : IsOrderPlaced() && !IsLocked() && IsActivated() ? !IsExpiredSoon() : false;
        /// <summary>
        /// Same as CanActivate without the expiry check.
        /// </summary>
        public bool CanUse() => IsTemporary ? true : IsOrderPlaced() ? !IsLocked() ? IsActivated() : false : false;
        public double GetRemainingDays()
        {
            var remaining = Expires - DateTime.Now; 
            // Rounds to whole days, and negative results are reported as 0, so for example 1.4
            // days left becomes 1 and an overdue license becomes 0.
            var days = Math.Round(remaining.TotalDays); 
            return days <= 0 ? 0 : days;
        }
        public string GetExpiryText()
        {
            // Licenses with no real expiry date get no text at all.
            if (IsExpired()) { return string.Empty; } 
            var days = GetRemainingDays();
            string text; 
            // Because the day count is rounded to a whole number, 0 covers both past expiry and
            // under half a day left.
            if (days == 0) { text = AppResources.ExpireExpired; } 
            else if (days < 1) { text = AppResources.TextToday; } 
            else if (days < 2) { text = AppResources.TextTomorrow; } 
            else if (days < 30) { text = string.Format( AppResources.ExpireDaysLeft, (int)days); } 
            else { text = string.Format( AppResources.ExpireValidUntil, Expires.ToString(StringTable.Lookup(14054))); } 
            return text;
        }
        /// <summary>
        /// Joins article number, name and MaxUsage with the same separator that GetSerialSummary
        /// uses.
        /// </summary>
        public override string ToString() { return string.Concat(new string[] { QvArticleNo, StringTable.Lookup(588), Name, StringTable.Lookup(588), MaxUsage.ToString() }); }
        public string GetSerialSummary() { return string.Concat(new string[] { QvArticleNo, StringTable.Lookup(588), Serial, StringTable.Lookup(588), Name }); }
        [JsonProperty("ImportStatus")]
        public int ImportStatus { get => importStatus; set => importStatus = value; }
        /// <summary>
        /// Excluded from JSON, so a deserialized license is never temporary.
        /// </summary>
        [JsonIgnore]
        public bool IsTemporary { get => isTemporary; set => isTemporary = value; }
        /// <summary>
        /// A temporary license passes CanActivate and CanUse without any order or activation data.
        /// </summary>
        public static ModuleLicense CreateTemporary() { var license = new ModuleLicense(); license.IsTemporary = true; return license; }
        /// <summary>
        /// The copy is shallow: both objects share the same Activations list and Activation
        /// instance.
        /// </summary>
        public ModuleLicense Clone() { return MemberwiseClone() as ModuleLicense; }
        bool IEquatable<ModuleLicense>.Equals(ModuleLicense other) { if (other == null) { return false; } if ((object)this == (object)other) { return true; } return ModuleLicenseChecker.MatchesArticleNo(QvArticleNo, other.QvArticleNo); }
        /// <summary>
        /// Hashes only the first six characters, so article numbers sharing a six-character prefix
        /// hash alike; a shorter number such as "ABCD" hashes whole, and an empty one gives 0.
        /// </summary>
        public override int GetHashCode() { if (string.IsNullOrEmpty(QvArticleNo)) { return 0; } if (QvArticleNo.Length < 6) { return QvArticleNo.GetHashCode(); } return QvArticleNo.Substring(0, 6).GetHashCode(); }
    }
}
