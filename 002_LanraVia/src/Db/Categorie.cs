using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A folder of a database: it holds the records of one datatype, which point to it with IdCat.
    /// </summary>
    public class Categorie : IMark, IMarkSync
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Ignore]
        public int IdCat { get; set; }
        public string Guid { get; set; }
        [Ignore]
        public bool KeepDates { get; set; }
        [Indexed]
        public bool Deleted { get; set; }
        [Indexed]
        public string Name { get; set; }
        public string Info { get; set; }
        [Indexed]
        public EnumsConsts.eDatatypes Datatype { get; set; }
        public int Position { get; set; }
        public bool Visible { get; set; } = true;
        [Ignore]
        public bool Selected { get; set; }
        [Ignore]
        public string Summary { get; set; }

        /// <summary>True for the default category of its datatype, where new records go.</summary>
        public bool IsActive { get; set; }

        /// <summary>Number of records in the category, counted when the categories are listed.</summary>
        [Ignore]
        public int CountRecords { get; set; }
        public string Source { get; set; }
        public int Flags { get; set; }
        public int Rating { get; set; }
        public int Layer { get; set; }
        public DateTime Datetime { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        [Ignore]
        public DateTime DatetimeLocal => Datetime.ToLocalTime();

        /// <summary>The copy has no Id and no Guid, so saving it adds a new folder.</summary>
        [Ignore]
        public IMark Clone
        {
            get
            {
                var m = (Categorie)MemberwiseClone();
                m.Id = 0;
                m.Guid = string.Empty;
                return m;
            }
        }

        [Ignore]
        public Links Links { get => Links.Create(LinksXml); set => LinksXml = value?.ToXml(); }
        public string LinksXml { get; set; }

        public override string ToString() => Name;
    }
}
