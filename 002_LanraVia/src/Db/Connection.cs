using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A stored connection to a cloud, an FTP server or a device.
    /// </summary>
    public class Connection : IMark
    {
        public Connection()
        {
        }

        /// <summary>A connection of the tree itself (as the device list), not one the user stored.</summary>
        public Connection(bool asRoot, EnumsConsts.eDatatypes datatype)
        {
            Internal = asRoot;
            Datatype = datatype;
        }

        /// <summary>True for the tree's own connections, which cannot be removed.</summary>
        [Ignore]
        public bool Internal { get; set; }

        /// <summary>What the tree's own connections list.</summary>
        [Ignore]
        public EnumsConsts.eDatatypes Datatype { get; set; }

        [Ignore]
        public bool IsCloudOrFtp => Connectiontype == ConnectionType.Cloud || Connectiontype == ConnectionType.FTP;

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
        [Newtonsoft.Json.JsonIgnore]
        public IMark Clone
        {
            get
            {
                var m = (Connection)MemberwiseClone();
                m.Id = 0;
                return m;
            }
        }

        [Ignore]
        public Links Links { get => Links.Create(LinksXml); set => LinksXml = value?.ToXml(); }
        public string LinksXml { get; set; }

        public ConnectionType Connectiontype { get; set; }
        public int Cloudprovider { get; set; }

        public override string ToString() => Name;
    }
}
