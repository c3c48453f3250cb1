using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Files;

namespace LanraVia.Portal
{
    /// <summary>
    /// The search in one of the program's databases (eSearchWhere.Database): the records of the
    /// job's Datatype in its Viewmodel that match the filter MultiSearch.AddDatabaseSearch put in
    /// Phrase; routes, tracks, drawings and projects are also kept to PointsInArea. For databases
    /// the Phrase is the text searched in the database name.
    /// </summary>
    public class LocalDatabaseSearch : IOnlinePortal
    {
        public List<Category> Categories => null;
        public List<Category> Categories2 => null;
        public string Label2 => string.Empty;

        public Task<SearchResults> Search(SearchJob job)
        {
            var results = new SearchResults();
            try
            {
                var vm = job.Viewmodel;
                IEnumerable<IMark> marks;
                switch (job.Datatype)
                {
                    case EnumsConsts.eDatatypes.Waypoint: marks = Query<Waypoint>(vm, job.Phrase); break;
                    case EnumsConsts.eDatatypes.Photo: marks = Query<Photo>(vm, job.Phrase); break;
                    case EnumsConsts.eDatatypes.Route: marks = Query<Route>(vm, job.Phrase); break;
                    case EnumsConsts.eDatatypes.Track: marks = Query<Track>(vm, job.Phrase); break;
                    case EnumsConsts.eDatatypes.Drawing: marks = Query<Drawing>(vm, job.Phrase); break;
                    case EnumsConsts.eDatatypes.Project: marks = Query<Project>(vm, job.Phrase); break;
                    case EnumsConsts.eDatatypes.Map: marks = Query<MapItem>(vm, job.Phrase); break;
                    case EnumsConsts.eDatatypes.Categorie: marks = Query<Categorie>(vm, job.Phrase); break;
                    case EnumsConsts.eDatatypes.Database:
                        if (string.IsNullOrEmpty(job.Phrase) || vm.Name.ContainsCaseInvariant(job.Phrase))
                            results.Marks.Add(new FileEx(new FileItem() { Source = vm.Path }, vm));
                        return Task.FromResult(results);
                    default: marks = Enumerable.Empty<IMark>(); break;
                }

                foreach (var mark in marks)
                {
                    var markex = DbHelper.NewMarkEx(mark, vm);
                    if (job.PointsInArea != null && !job.PointsInArea.IsIntersecting(markex.BoundingBox))
                        continue;
                    results.Marks.Add(markex);
                    if (job.MaxResults > 0 && results.Marks.Count >= job.MaxResults)
                        break;
                }
            }
            catch (Exception ex)
            {
                results.ErrorMessage = HelperX.CreateExeptionMessage(ex);
            }
            return Task.FromResult(results);
        }

        /// <summary>
        /// The filter comes as "AND (...) AND ..." or without the first AND; it becomes the WHERE
        /// of a query on the table of T.
        /// </summary>
        private static IEnumerable<IMark> Query<T>(ViewModel vm, string filter) where T : IMark, new()
        {
            var where = (filter ?? "").Trim();
            if (where.StartsWith("AND ", StringComparison.OrdinalIgnoreCase))
                where = where.Substring(4);
            var sql = "SELECT * FROM " + typeof(T).Name + (where.Length > 0 ? " WHERE " + where : "");
            return vm.GetConenction().Query<T>(sql, false).Cast<IMark>();
        }
    }
}
