using System;

namespace LanraVia.Db
{
    /// <summary>
    /// A folder of the file system as a record of the explorer; Source is its path. It is not
    /// stored.
    /// </summary>
    public class FolderItem : IMark, IMarkFileProperties
    {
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
        public IMark Clone => (FolderItem)MemberwiseClone();
        public Links Links { get => Links.Create(LinksXml); set => LinksXml = value?.ToXml(); }
        public string LinksXml { get; set; }

        /// <summary>Date and read-only flag of the folder.</summary>
        public LanraVia.Files.FileProperties Properties { get; set; }

        /// <summary>The stored connection whose root this folder is; null for the folders below it.</summary>
        public Connection Connection { get; set; }

        public override string ToString() => Name;
    }
}
