using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A GPS device or other data provider as a record of the explorer; it is not stored.
    /// </summary>
    public class GpsDevice : IMark
    {
        public GpsDevice()
        {
        }

        /// <summary>The record of a connected device; its name is the provider's.</summary>
        public GpsDevice(IExternalDataProvider provider, string source)
        {
            ExternalDataProvider = provider;
            Name = provider?.Name;
            Source = source;
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int IdCat { get; set; }
        [Indexed]
        public bool Deleted { get; set; }
        [Indexed]
        public string Name { get; set; }
        public string Info { get; set; }
        public bool Visible { get; set; } = true;
        [Ignore]
        public bool Selected { get; set; }
        public string Summary { get; set; }
        public string Source { get; set; }
        public int Flags { get; set; }
        public int Rating { get; set; }
        public int Layer { get; set; }
        public DateTime Datetime { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        [Ignore]
        public DateTime DatetimeLocal => Datetime.ToLocalTime();

        /// <summary>The copy has no Id, so saving it adds a new record.</summary>
        [Ignore]
        public IMark Clone
        {
            get
            {
                var m = (GpsDevice)MemberwiseClone();
                m.Id = 0;
                return m;
            }
        }

        [Ignore]
        public Links Links { get => Links.Create(LinksXml); set => LinksXml = value?.ToXml(); }
        public string LinksXml { get; set; }

        [Ignore]
        public IExternalDataProvider ExternalDataProvider { get; set; }

        public override string ToString() => Name;
    }
}
