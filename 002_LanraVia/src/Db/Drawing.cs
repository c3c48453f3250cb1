using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A drawing: lines, areas and texts drawn on the map; its DrawingEntity points hold the shapes.
    /// </summary>
    public class Drawing : IMark, IMarkSync
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int IdCat { get; set; }
        public string Guid { get; set; }
        [Ignore]
        public bool KeepDates { get; set; }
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

        /// <summary>The copy has no Id and no Guid, so saving it adds a new record.</summary>
        [Ignore]
        public IMark Clone
        {
            get
            {
                var m = (Drawing)MemberwiseClone();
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
