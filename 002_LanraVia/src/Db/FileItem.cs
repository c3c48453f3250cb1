using System;

namespace LanraVia.Db
{
    /// <summary>
    /// A database file (local, or of a device or cloud) as a record of the explorer; Source is its
    /// path. It is not stored.
    /// </summary>
    public class FileItem : IMark, IMarkFileProperties
    {
        public FileItem()
        {
        }

        /// <summary>A file of a device or cloud, as its listing gives it.</summary>
        public FileItem(Files.FileProperties properties, IExternalDataProvider provider)
        {
            Properties = properties;
            ExternalDataProvider = provider;
            Name = properties.Name;
            Datetime = properties.LastTimeWriteUtc;
        }

        /// <summary>Name, time and size of the file as its folder, device or cloud lists it.</summary>
        public Files.FileProperties Properties { get; set; }

        /// <summary>True for one of the program's own standard databases.</summary>
        public bool IsStandardDb { get; set; }

        public int Id { get; set; }
        public int IdCat { get; set; }
        public bool Deleted { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public bool Visible { get; set; } = true;
        public bool Selected { get; set; }
        public string Summary { get; set; }
        public string Source { get; set; }
        public int Flags { get; set; }
        public int Rating { get; set; }
        public int Layer { get; set; }
        public DateTime Datetime { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        public DateTime DatetimeLocal => Datetime.ToLocalTime();
        public IMark Clone => (FileItem)MemberwiseClone();
        public Links Links { get => Links.Create(LinksXml); set => LinksXml = value?.ToXml(); }
        public string LinksXml { get; set; }

        /// <summary>The device or cloud that holds the file; null for a local file.</summary>
        public IExternalDataProvider ExternalDataProvider { get; set; }

        public override string ToString() => Name;
    }
}
