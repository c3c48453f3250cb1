// Stand-in: the tour rider database is an online service whose interface no file of the program
// shows. This keeps its map entry (as the POI catalogue adds it) and answers every search with no
// results.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Portal
{
    public class TourenfahrerDatabase : IOnlinePortal
    {
        static readonly MapItem mapItem = new MapItem()
        {
            Layer = 1000,
            Name = "Touren-/Motorrad-Zentrum",
            Info = "http://www.motorradzentrum.de",
            Url = "http://www.motorradzentrum.de",
            Source = eSearchWhere.TourenfahrerDB.ToString(),
            Flags = 98816
        };

        public static MapItem Map { get { return mapItem; } }

        /// <summary>Keys of the POI categories shown at first: the service names none.</summary>
        public static List<string> DefaultCategories => new List<string>();

        public List<Category> Categories => new List<Category>();
        public List<Category> Categories2 => null;
        public string Label2 => string.Empty;

        public Task<SearchResults> Search(SearchJob thissearch)
        {
            return Task.FromResult(new SearchResults { Tag = thissearch.Tag });
        }
    }
}
