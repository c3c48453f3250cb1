/*
 * Runs place searches for four screens. Each public method checks its inputs, picks a sort order,
 * and adds one or more jobs to a MultiSearch according to the region filter and source flags. It
 * then awaits AsyncSearchAllJobs and reorders the returned marks in place through SortResult. A
 * failed precondition, such as empty text, an unset cursor or a missing GPS fix, returns a
 * SearchResults holding only a localized ErrorMessage before any job runs. The nested comparers
 * turn each eSortResult value into an order for the result list.
 */
using System;
using System.Runtime;
using System.Linq;
using System.Security;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Geo;
using System.Runtime.CompilerServices;
using LanraVia.Db;
using LanraVia.Qmv;
using static System.Linq.Queryable;
using static System.Linq.Enumerable;
using LanraVia.Localization;


namespace LanraVia.Portal
{
  public class SearchTools
    {

        /// <summary>
        /// Geocodes an address on one online server. Whole world adds an unbounded job sorted by
        /// name. Either radius mode needs a valid coordinate and sorts by distance. Any other
        /// region filter adds no job and leaves the sort at None.
        /// </summary>
        public static async Task<SearchResults> SeachAddressOnline(string searchtext,
                                                             eSearchRegion regionfilter,
                                                             int radiusmeter,
                                                             Coordinate cursorlocation,
                                                             Coordinate mylocation,
                                                             eSearchWhere use_this_server = eSearchWhere.GoogleGeocode)
        {
            // Blank or whitespace-only text stops here, so no request is sent without a phrase.
            if (string.IsNullOrWhiteSpace(searchtext))
              return new SearchResults { ErrorMessage = AppResources.FindSpecFilter };

            MultiSearch mp = new MultiSearch();
            eSortResult sort = eSortResult.None;

            if (regionfilter == eSearchRegion.WholeWorld)
            {
                sort = eSortResult.Name;
                mp.AddPortalSearch(use_this_server, searchtext);
            }
            else if (regionfilter == eSearchRegion.RadiusAroundMapCursor) // around map cursor
            {
                if (cursorlocation.IsOk)
                {
                    sort = eSortResult.Distance;
                    mp.AddPortalSearch(use_this_server, searchtext, cursorlocation, radiusmeter);
                }
                else
                  return new SearchResults { ErrorMessage = AppResources.MessageSetCursor };
            }
            else if (regionfilter == eSearchRegion.RadiusAroundMyLocation)
                // around my gps position
            {
                if (mylocation.IsOk)
                {
                    sort = eSortResult.Distance;
                    mp.AddPortalSearch(use_this_server, searchtext, mylocation, radiusmeter);
                }
                else
                  return new SearchResults { ErrorMessage = AppResources.TextNoGpsPosition }; 
            }

            // All queued jobs are awaited together. The results are then reordered in place, so
            // the returned object is the same one the search produced.
            SearchResults result = await mp.AsyncSearchAllJobs();
            SearchTools.SortResult(result, sort);
            return result;
        }


        /// <summary>
        /// Searches the app's own data, either vector maps or the databases in allmydata. The
        /// region filter decides both the search area and the final sort order.
        /// </summary>
        public static async Task<SearchResults> SeachDatabasesLocal(string searchtext,
                                                             eSearchRegion regionfilter,
                                                             int radiusmeter,
                                                             Coordinate cursorlocation,
                                                             Coordinate mylocation,
                                                             eSearchDbFieldsFlags searchdbflags,
                                                             eSearchInWhichDbs whichdbs,
                                                             IAllDatatabases allmydata)
        {

            MultiSearch mp = new MultiSearch();
            eSortResult sort = eSortResult.None;

            string key = "";
            if (whichdbs == eSearchInWhichDbs.Destinations)
            {
              key = string.Format(AppResources.DbTitleFind, 2048);
              sort = eSortResult.LastUsed;
            }
            else if (whichdbs == eSearchInWhichDbs.Favourites)
            {
              key += AppResources.DbTitleFavourites;
              sort = eSortResult.Rating;
            }

            LocationArea area = null;
            Coordinate center = null;

            // An unfiltered root search is rejected only when all three conditions hold. Empty
            // text with a radius filter, or with another database group, still runs.
            if ((whichdbs == eSearchInWhichDbs.Root) && (regionfilter == eSearchRegion.WholeWorld) && (string.IsNullOrEmpty(searchtext)))
              return new SearchResults { ErrorMessage = AppResources.FindSpecFilter };

            // Radius modes build a LocationArea around the chosen point and take its center for
            // distance checks, then sort by distance. Every other filter leaves area and center
            // null and sorts by name.
            if (regionfilter == eSearchRegion.RadiusAroundMapCursor)
            {
               if (cursorlocation.IsOk)
               {
                   area = new LocationArea(cursorlocation, radiusmeter);
                   center = area.Center;
                   sort = eSortResult.Distance;
               }
               else
                 return new SearchResults { ErrorMessage = AppResources.MessageSetCursor };
            }
            else if (regionfilter == eSearchRegion.RadiusAroundMyLocation)
            {
                if (mylocation.IsOk)
                {
                    area = new LocationArea(mylocation, radiusmeter);
                    sort = eSortResult.Distance;
                    center = area.Center;
                }
                else
                  return new SearchResults { ErrorMessage = AppResources.TextNoGpsPosition };
            }
            else
                sort = eSortResult.Name;


            // The MultiSearch is built with allmydata here. Qmvs searches vector data without
            // naming a map. All other groups search every database in AllDBs, with the area and
            // radius limiting matches when they are set.
            mp = new MultiSearch(allmydata);
            if (whichdbs == eSearchInWhichDbs.Qmvs)
            {
               mp.AddVectormapSearch(null, searchtext, center, radiusmeter, null, searchdbflags);
            }
            else
                mp.AddDatabaseSearch(allmydata.AllDBs.ToList<ViewModel>(), searchtext, null, center, whichdbs, searchdbflags, area, radiusmeter);

            SearchResults result = await mp.AsyncSearchAllJobs();
            SearchTools.SortResult(result, sort);
            return result;
        }


        /// <summary>
        /// Searches for the map page and always sorts by distance from the visible area's center.
        /// The radius depends on the filter: 0 for the whole world, half the visible width for the
        /// current map detail, and the passed value otherwise.
        /// </summary>
        public static async Task<SearchResults> SeachMap(string searchtext,
                                                             eSearchRegion regionfilter,
                                                             int radiusmeter,
                                                             Coordinate cursorlocation,
                                                             Coordinate mylocation,
                                                             eSearchInWhichDbsMappage whichdbsmap,
                                                             eSearchDbFieldsFlags searchdbflags,
                                                             eSearchInWhichDbs whichdbs,
                                                             LocationArea visarea,
                                                             List<ViewModel> searchindbs,
                                                             List<IMarkEx> loadedqmvs)
        {

            // Only null or empty text is rejected here, so whitespace-only text still runs.
            if (string.IsNullOrEmpty(searchtext))
              return new SearchResults { ErrorMessage = AppResources.FindAddressHint1 };

            MultiSearch mp = new MultiSearch();
            eSortResult sort = eSortResult.Distance;
            if (regionfilter == eSearchRegion.WholeWorld)
                radiusmeter = 0;
            else if (regionfilter == eSearchRegion.CurrentMapDetail)
            {
                // Half the visible width makes a circle that touches the screen's side edges. For
                // example, a 3000 m wide view gives a radius of 1500.
                radiusmeter = (int)(visarea.WidthInMeter / 2);
            }

            // search for what3word
            if (searchtext.Contains(".") && What3Words.IsWhat3Word(searchtext))
            {
                mp.AddPortalSearch(eSearchWhere.What3WordsForward, searchtext, visarea.Center, radiusmeter);
            }

            // offline map vector data
            else
            {
                // The flags combine, and each set flag adds its own jobs. Every item in loadedqmvs
                // must be a MapEx because foreach casts it. Maps that are hidden or have no vector
                // data are skipped, and each remaining map gets one job.
                if (whichdbsmap.HasFlag(eSearchInWhichDbsMappage.CurrentMap))
                {
                    foreach (MapEx m in loadedqmvs)
                        if (!m.Hidden && m.VectorMap != null)
                        {
                            mp.AddVectormapSearch(m.VectorMap, searchtext, visarea.Center, radiusmeter, null, searchdbflags);
                        }
                }

                // search in additional entries local databases
                if (whichdbsmap.HasFlag(eSearchInWhichDbsMappage.LocalDbs))
                {
                    // Local databases are searched around the map center, with no area or radius
                    // passed.
                    mp.AddDatabaseSearch(searchindbs, searchtext, null, visarea.Center, whichdbs, searchdbflags);
                }


                // online google search
                if (whichdbsmap.HasFlag(eSearchInWhichDbsMappage.OnlinePortal))
                {
                    // The online geocoder uses the same center and radius as the vector map jobs.
                    mp.AddPortalSearch(eSearchWhere.GoogleGeocode, searchtext, visarea.Center, radiusmeter);
                }
            }

            SearchResults results = await mp.AsyncSearchAllJobs();
            SearchTools.SortResult(results, sort);

            // map center is at my gps position
            if (mylocation != null && mylocation.IsOk && Coordinate.IsCoordinatesClose(mylocation, visarea.Center))
            {
                results.Suffix = "\n" + AppResources.FindAreaLocation;
            }
            else
                results.Suffix = "\n" + AppResources.AroundMapCenter;

            return results;

        }


        /// <summary>
        /// Queries an online portal with an optional category and user id. Whole world is handled
        /// like a cursor radius, so it also needs a valid cursor and passes the radius on. Other
        /// filters add no job. The text is not checked before searching.
        /// </summary>
        public static async Task<SearchResults> SeachPortalOnline(string searchtext,
                                                             eSearchRegion regionfilter,
                                                             int radiusmeter,
                                                             Coordinate cursorlocation,
                                                             Coordinate mylocation,
                                                             string portaluserid,
                                                             string portalcategorie,
                                                             eSearchWhere portalwhere)
        {
            MultiSearch mp = new MultiSearch();
            eSortResult sort = eSortResult.Distance;
            if (regionfilter == eSearchRegion.WholeWorld || regionfilter == eSearchRegion.RadiusAroundMapCursor)
            {
              if (cursorlocation.IsOk)
              {
                 mp.AddPortalSearch(portalwhere, searchtext, cursorlocation, radiusmeter, portalcategorie, portaluserid);
              }
              else
                  return new SearchResults { ErrorMessage = AppResources.MessageSetCursor };
            }
            else if (regionfilter == eSearchRegion.RadiusAroundMyLocation)
            {
                if (mylocation.IsOk)
                   mp.AddPortalSearch(portalwhere, searchtext, mylocation, radiusmeter, portalcategorie, portaluserid);
                else
                    return new SearchResults { ErrorMessage = AppResources.TextNoGpsPosition };
            }

            SearchResults result = await mp.AsyncSearchAllJobs();
            SearchTools.SortResult(result, sort);
            return result;
        }


        /// <summary>
        /// Does nothing when there is no result. Otherwise it sorts Marks in place with the
        /// matching comparer. None, and any value without a branch, keep the order the jobs
        /// returned. List.Sort is not stable, so equal marks may change places.
        /// </summary>
        public static void SortResult(SearchResults result, eSortResult sort)
      {
          if (!result.HasResult)
              return;

          if (sort == eSortResult.Distance)
              result.Marks.Sort(new SortDist());
          else if (sort == eSortResult.LastUsed)
              result.Marks.Sort(new SortLastUsed());
          else if (sort == eSortResult.Rating)
            result.Marks.Sort(new SortRating());
          else if (sort == eSortResult.Name)
            result.Marks.Sort(new SortName());
          else if (sort == eSortResult.Scale)
            result.Marks.Sort(new SortScale());
      }


      #region Comparer
      /// <summary>
      /// Ascending by the vector's distance, so the nearest comes first. A mark without a Vector
      /// compares equal to any other mark.
      /// </summary>
      private class SortDist : Comparer<IMarkEx>
      {
          public override int Compare(IMarkEx x, IMarkEx y)
          {
              return ((x.Vector != null) && (y.Vector != null)) ? x.Vector.Distance.CompareTo(y.Vector.Distance) : 0;
          }
      }


      /// <summary>
      /// The arguments are swapped, so the sort is descending: a mark modified later comes before
      /// one modified earlier.
      /// </summary>
      private class SortLastUsed : Comparer<IMarkEx>
      {
          public override int Compare(IMarkEx x, IMarkEx y)
          {
              return y.Mark.Modified.CompareTo(x.Mark.Modified);
          }
      }

      /// <summary>
      /// Descending by creation time, so the newest mark comes first.
      /// </summary>
      private class SortCreated : Comparer<IMarkEx>
      {
          public override int Compare(IMarkEx x, IMarkEx y)
          {
              return y.Mark.Created.CompareTo(x.Mark.Created);
          }
      }

      /// <summary>
      /// Descending, so a rating of 5 comes before a rating of 3.
      /// </summary>
      private class SortRating : Comparer<IMarkEx>
      {
          public override int Compare(IMarkEx x, IMarkEx y)
          {
              return y.Mark.Rating.CompareTo(x.Mark.Rating);
          }
      }

      /// <summary>
      /// Ascending by scale. Every mark must be a MapItem, because the "as" cast gives null for
      /// other types and reading Scale from it throws.
      /// </summary>
      private class SortScale : Comparer<IMarkEx>
      {
          public override int Compare(IMarkEx x, IMarkEx y)
          {
              return ((x.Mark as MapItem).Scale).CompareTo((y.Mark as MapItem).Scale);
          }
      }

      /// <summary>
      /// Ascending by name using string.Compare with the current culture. A null name sorts before
      /// any text.
      /// </summary>
      private class SortName : Comparer<IMarkEx>
      {
        public override int Compare(IMarkEx x, IMarkEx y)
        {
           return string.Compare(x.Mark.Name, y.Mark.Name);
        }
      }
      #endregion
    }
}
