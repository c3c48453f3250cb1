using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Portal
{
    public class SearchResults
    {
        public string ErrorMessage;
        public Address Address;
        public List<IMarkEx> Marks;
        public bool Done;
        public bool MaybeMoreHits;
        public string Status;
        public eSortResult Sort;
        public string Suffix;
        public object Tag;

        bool _cancel;
        bool _orderByDist;
        double _radiusMeter;

        public SearchResults()
        {
            Sort = eSortResult.None;
            ErrorMessage = null;
            Address = null;
            Marks = new List<IMarkEx>();
            Status = "";
        }

        internal void Join(SearchResults result)
        {
            // Address not joined
            if (result.Marks != null)
            {
                // Marks with ID 0 are always added, so they never count as duplicates; any other
                // ID already present is skipped, keeping the first copy.
                foreach (var mark in result.Marks)
                    if (mark.ID == 0 || !Marks.Exists(x => x.ID == mark.ID))
                        Marks.Add(mark);
            }
            // MaybeMoreHits only ever turns on here, so one partial result with more hits marks
            // the whole search.
            if (result.MaybeMoreHits)
                MaybeMoreHits = true;
            // Be careful: we may overwrite a previous error by a possible non error one
            if (!String.IsNullOrEmpty(result.ErrorMessage))
                ErrorMessage = result.ErrorMessage;
        }

        internal void PrepareStatus(int radius_meter)
        {
            // Done is checked first, so an unfinished search shows the searching text even if an
            // error or cancellation is already set.
            // Without the texts (no resources) the five words are empty.
            var status_words = (AppResources.FindHits ?? "||||").Split('|');
            if (!Done)
                Status = status_words[0];
            else if (SearchWasCancelled)
                Status = "Suche abgebrochen!";
            else if (!NoError)
                Status = ErrorMessage;
            else
            {
                // Status words come from one pipe-separated resource: 0 while searching, 1 for no
                // hits, 2 for one hit, 3 for several hits, 4 for the radius label.
                Status = Marks.Count == 0 ? status_words[1] : String.Format(status_words[Marks.Count == 1 ? 2 : 3], Marks.Count);
                // Add search radius to status message
                if (radius_meter > 0)
                    Status += String.Format(" ({0} {1})", status_words[4], Units.ToStringDist(radius_meter));
                if (MaybeMoreHits)
                    Status += String.Format(AppResources.FindTooMuch ?? "", "");
            }
        }

        // Removes the entries from deleted tables
        internal void RemoveFromDeletedTables()
        {
            var results_without_deleted = Marks.Where(m => !m.IsFromDeletedTable());
            Marks = results_without_deleted.ToList();
        }

        public bool NoError { get { return String.IsNullOrEmpty(ErrorMessage); } }
        public bool HasError { get { return !NoError; } }

        public bool HasResult { get { return Marks.Count > 0 || Address != null; } }
        public bool SearchWasCancelled { get { return _cancel; } set { _cancel = value; } }
        public bool OrderByDist { get { return _orderByDist; } set { _orderByDist = value; } }
        public double RadiusMeter { get { return _radiusMeter; } set { _radiusMeter = value; } }

        public void SortDistance(Coordinate center)
        {
            if (HasResult)
            {
                // Any failure while computing vectors, sorting or filtering leaves Marks as it was
                // at that point.
                try
                {
                    foreach (var mark in Marks)
                    {
                        // With no center every Vector is cleared, so the radius filter below would
                        // hit a null Vector and end in the catch.
                        if (center == null)
                            mark.Vector = null;
                        else if (mark is IMarkWithPointsEx)
                        {
                            // A track without points, or a null Track, leaves closest null, so
                            // that mark keeps its previous Vector.
                            Coordinate closest = null;
                            double dist;
                            (mark as IMarkWithPointsEx).Track?.ClosestPoint(center, out dist, out closest);
                            if (closest != null)
                                mark.Vector = new LocationVector(closest, center);
                        }
                        else
                            mark.Vector = new LocationVector(mark.Coordinate(), center);
                    }
                    // Sorting happens before the radius filter, so the kept marks stay ordered by
                    // distance.
                    SearchTools.SortResult(this, eSortResult.Distance);
                    // With radius 500 m, marks up to just under 1000 m away are kept.
                    if (RadiusMeter > 0)
                        // The maximal distance for a track point is half of its length, so we need to duplicate the search radius here
                        Marks = Marks.Where(m => m.Vector.Distance < RadiusMeter * 2).ToList();
                }
                catch (Exception)
                {
                    // Can happen when the sort count is running concurrent with a text/rec finding process, which rewrites the marks collection
                }
            }
        }
    }
}
