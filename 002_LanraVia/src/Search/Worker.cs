/*
 * Turns one SearchParameter into a set of search jobs, runs them together and reports status
 * through the progress control given to the constructor. Worker captures the map control, the
 * databases, the current database and table context and the user location once. Run then fits the
 * filter to what the map can offer, derives a center and a radius, and adds What3Words, database,
 * portal and vector map jobs to one MultiSearch. Text that parses as a coordinate skips all of
 * this and is answered at once. Otherwise Run awaits the jobs, raises OnSearchFinished through the
 * search's callback, keeps the outcome in Results and maps it to an eSearchResult.
 */
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Portal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace LanraVia.Search
{
     #region SearchThread
     ///<summary>
     ///Runs a search over databases, portals and vector maps and reports its progress
     ///</summary>      
     public class Worker
     {
          /// <summary>
          /// Gives Run the visible map detail, the cursor and the loaded maps, and is recentred for
          /// a typed coordinate; when it is null, Run stops before building any job.
          /// </summary>
          private IMapControlQvm3 _mapControlQvm3;
          /// <summary>
          /// Only checked for null, when the DbCurrent scope adds the database name to the status
          /// suffix.
          /// </summary>
          private ViewModel _currDb;
          /// <summary>
          /// Category id of the current table; zero means there is no current table, so neither the
          /// IdCat condition nor the table-name suffix is used.
          /// </summary>
          private int _currCatid;
          private string _currDbName;
          private string _currTableName;
          /// <summary>
          /// Center used when the MyLocation filter is set; it takes precedence over the cursor and
          /// the map detail.
          /// </summary>
          private Coordinate _myLocation;
          IReportProgressControl _status;
          /// <summary>
          /// Handed unchanged to the database search job.
          /// </summary>
          private List<ViewModel> _searchInDbs;
          /// <summary>
          /// When false, no portal jobs for places, tours or POIs are added, even if the parameter
          /// asks for them.
          /// </summary>
          private bool _allowExtendedSearch;
          /// <summary>
          /// Replaced by an empty set at the start of each Run and then by the set the awaited jobs
          /// return, so it holds the last run's outcome; the coordinate shortcut leaves at most one
          /// waypoint in it.
          /// </summary>
          public SearchResults Results { get; set; } = null;

          /// <summary>
          /// Only stores the arguments; all work happens in Run.
          /// </summary>
          public Worker(IMapControlQvm3 mapcontrolqvm3, IReportProgressControl status, List<ViewModel> searchindbs, ViewModel currdb, int currcatid, string currdbname, string currtablename, Coordinate mylocation, bool allowextendedsearch)
          {
               _mapControlQvm3 = mapcontrolqvm3;
               _status = status;
               _searchInDbs = searchindbs;
               _currDb = currdb;
               _currCatid = currcatid;
               _currDbName = currdbname;
               _currTableName = currtablename;
               _myLocation = mylocation;
               _allowExtendedSearch = allowextendedsearch;
               
          }
          /// <summary>
          /// Raised with this worker and its results, either directly after a typed coordinate was
          /// handled or through the finish callback handed to AsyncSearchAllJobs.
          /// </summary>
          public delegate void SearchFinishedDelegate(Worker sender, SearchResults results);
          public event SearchFinishedDelegate OnSearchFinished;

          /// <summary>
          /// Returns Ok when results exist or a coordinate was handled, Cancelled when the awaited
          /// search reports cancellation, InsufficentParameter when nothing could be searched and
          /// NoResults otherwise. With cancel true no job is added, and the empty MultiSearch is
          /// awaited directly.
          /// </summary>
          public async Task<SearchParameter.eSearchResult> Run(SearchParameter parameter, bool cancel = false )
          {
               try
               {
                    Results = new SearchResults();
                    MultiSearch multisearch = new MultiSearch(null);      // ergibt die Liste aller Ergebnisse
                    string spart = "";
                    int radiusm = 0;
                    //Filter anpassen an aktuelle Verfügbarkeit
                    SearchParameter.eFilter filter = parameter.Filter;
                    // MapDetail is dropped when no detail is visible, so later steps never read a
                    // missing rectangle; the null-conditional also covers a missing map control,
                    // which the next check handles.
                    if (_mapControlQvm3?.CurrentVisibleMapDetail == null && filter.HasFlag(SearchParameter.eFilter.MapDetail))
                         filter = (SearchParameter.eFilter)HelperX.FlagClear((int)filter, (int)SearchParameter.eFilter.MapDetail);
                    if (_mapControlQvm3 == null)
                    {
                         _status.ReportProgress("Geo.DatenOffline", eReportStatus.Info);
                         return SearchParameter.eSearchResult.InsufficentParameter;
                    }
                    if (!cancel)
                    {
                         string catTitleToSearch = parameter.Category?.Key ?? string.Empty;

                         // Text wrapped in double quotes is searched as a whole word: for "Linz"
                         // in quotes the flag is set and texttosearch becomes Linz. Whole-word
                         // text is never parsed as a coordinate.
                         bool searchwholeword_flag = parameter.TextToSearch.StartsWith(@"""") && parameter.TextToSearch.EndsWith(@"""");
                         string texttosearch = searchwholeword_flag ? parameter.TextToSearch.Substring(1,parameter.TextToSearch.Length-2) : parameter.TextToSearch;
                         bool WhatWas3W = false;
                         // The visible detail is enlarged by 1.2 before it serves as search area,
                         // radius and fallback center.
                         LocationArea mRectToSearch = filter.HasFlag(SearchParameter.eFilter.MapDetail) ? _mapControlQvm3.CurrentVisibleMapDetail.Scale(1.2) : null;

                         // Priority is MyLocation, then the cursor, then the middle of the
                         // enlarged detail; with none of these filters the center stays null.
                         Coordinate cooToSearch =
                              filter.HasFlag(SearchParameter.eFilter.MyLocation) ? _myLocation :
                              (filter.HasFlag(SearchParameter.eFilter.Cursor) ? _mapControlQvm3.CursorLocation :
                              (filter.HasFlag(SearchParameter.eFilter.MapDetail) ? mRectToSearch?.Center : null));
                        
                         // With MapDetail the radius always comes from the enlarged rectangle,
                         // even when MyLocation or Cursor chose the center. Otherwise the
                         // parameter radius applies only when a center exists. A radius of 0 also
                         // turns off distance ordering at the end.
                         radiusm = filter.HasFlag(SearchParameter.eFilter.MapDetail) ? (int)mRectToSearch.RadiusInMeter : cooToSearch != null ? parameter.RadiusMeter : 0;

                         //wenn nix angegeben, dann in allen Feldern suchen, ausser gefilterte Kategorie
                         if (!string.IsNullOrEmpty(parameter.TextToSearch) && !filter.HasFlag(SearchParameter.eFilter.Name) && !filter.HasFlag(SearchParameter.eFilter.Info))
                              filter |= SearchParameter.eFilter.Name;

                         // Each filter flag maps to one field flag, and NoOnlineMaps becomes
                         // ContentJustLocal. Because Name was added just above for text without
                         // Name or Info, any text search covers at least ContentName.
                         var fieldstofind = (eSearchDbFieldsFlags)((filter.HasFlag(SearchParameter.eFilter.Name) ? (int)eSearchDbFieldsFlags.ContentName : 0) |
                                              (filter.HasFlag(SearchParameter.eFilter.Info) ? (int)eSearchDbFieldsFlags.ContentInfo : 0) |
                                              (filter.HasFlag(SearchParameter.eFilter.Ways) ? (int)eSearchDbFieldsFlags.ContentWays : 0) |
                                              (filter.HasFlag(SearchParameter.eFilter.NoOnlineMaps) ? (int)eSearchDbFieldsFlags.ContentJustLocal : 0)
                                              );

                         //############################
                         //# Place search & PortalSearch

                         if (parameter.What.HasFlag(SearchParameter.eWhat.Coordinates))
                         {
                              Coordinate cooPos = null;
                              // Text that What3Words recognizes becomes one forward lookup job.
                              // Only when it starts with "///" are the database, portal and vector
                              // map jobs below skipped; with the marker further inside, those
                              // searches still run.
                              if (texttosearch.Contains("///") && Portal.What3Words.IsWhat3Word(texttosearch))
                              {
                                   multisearch.AddPortalSearch(eSearchWhere.What3WordsForward, texttosearch, cooToSearch, radiusm);       
                                   if (texttosearch.StartsWith("///"))
                                        WhatWas3W = true;
                              }
                              else
                              {
                                   // A parsed coordinate ends the run here without starting the
                                   // MultiSearch. If a reverse address lookup at that point
                                   // succeeds, the cursor's waypoint becomes the only result;
                                   // otherwise the map and cursor move to the coordinate and the
                                   // status shows it.
                                   if (!searchwholeword_flag && Coordinatesystems.TryParse(texttosearch, ref cooPos))
                                   {
                                        var cursor = new MapCursor();
                                        if (await cursor.SearchAddress(cooPos, 15).ConfigureAwait(false) is Geo.Address adr)
                                        {
                                             Results.Marks.Add(new WaypointEx(cursor.ToWaypoint));
                                        }
                                        else
                                        {
                                             _mapControlQvm3.Center = cooPos;
                                             _mapControlQvm3.CursorLocation = cooPos;
                                             _status.ReportProgress($"Cursor @ {Geo.Units.ToStringCoo(cooPos)}", eReportStatus.Info);
                                        }
                                        // Listeners get the results here because the awaited job
                                        // run below, which would otherwise raise the event, is
                                        // never reached.
                                        OnSearchFinished?.Invoke(this, Results);

                                        return SearchParameter.eSearchResult.Ok;
                                   }
                                   //else invalid coordinate
                                   if (!searchwholeword_flag && parameter.What == SearchParameter.eWhat.Coordinates)                           //Ansonst konnte nix interpretiert werden, fortfahren
                                   {
                                        // Reached only when coordinates were the sole search type
                                        // and the unquoted text was no coordinate; when other
                                        // types are requested, the run goes on to them.
                                        _status.ReportProgress("Geo.DatenOffline", eReportStatus.Info);
                                        return SearchParameter.eSearchResult.InsufficentParameter;
                                   }
                              }
                         }

                         // After a "///"-prefixed What3Words text, only its own lookup job runs.
                         if (!WhatWas3W)
                         {
                              if (parameter.IsLocalMarks)           //What <> Coordinates
                              {
                                   //DB oder CatID wird identifziert und fügt Kriterium spart zu
                                   spart = (parameter.Where.HasFlag(SearchParameter.eWhere.TableCurrent) && _currCatid != 0) ? " ID=" + _currTableName :
                                        (parameter.Where.HasFlag(SearchParameter.eWhere.DbCurrent) && _currDb != null) ? " ID=" + _currDbName : "";
                                   // spart is appended to the busy and done messages. The table
                                   // scope wins over the database scope, so with both set and a
                                   // current category only the table name appears.
                                   List<ViewModel> dbs = _searchInDbs;
                                   // Each requested object kind sets the matching database area
                                   // flag; kinds not listed here, such as places, add nothing.
                                   eSearchInWhichDbs areas = (eSearchInWhichDbs)( (parameter.What.HasFlag(SearchParameter.eWhat.Maps) ? (int)eSearchInWhichDbs.Maps : 0) |
                                        (parameter.What.HasFlag(SearchParameter.eWhat.Waypoints) ? (int)eSearchInWhichDbs.Waypoints : 0) |
                                        (parameter.What.HasFlag(SearchParameter.eWhat.Tracks) ? (int)eSearchInWhichDbs.Tracks : 0) |
                                        (parameter.What.HasFlag(SearchParameter.eWhat.Routes) ? (int)eSearchInWhichDbs.Routes : 0) |
                                        (parameter.What.HasFlag(SearchParameter.eWhat.Tables) ? (int)eSearchInWhichDbs.Tables : 0) |
                                        (parameter.What.HasFlag(SearchParameter.eWhat.Dbs) ? (int)eSearchInWhichDbs.Dbs : 0) |
                                        (parameter.What.HasFlag(SearchParameter.eWhat.Drawings) ? (int)eSearchInWhichDbs.Drawings : 0) |
                                        (parameter.What.HasFlag(SearchParameter.eWhat.Photos) ? (int)eSearchInWhichDbs.Photos : 0) |
                                        (parameter.What.HasFlag(SearchParameter.eWhat.Projects) ? (int)eSearchInWhichDbs.Projects : 0));
                                   // A deleted-object search overrides the category limit and
                                   // filters on negative IDs. Otherwise the current table scope
                                   // limits the search to its category id, and in any other case
                                   // the string is empty.
                                   var where_flt = filter.HasFlag(SearchParameter.eFilter.DeletedObjects) ? "ID<0" :
                                        ((parameter.Where.HasFlag(SearchParameter.eWhere.TableCurrent) && _currCatid != 0) ? "IdCat="+_currCatid.ToString() : "");
                                   multisearch.AddDatabaseSearch(dbs, texttosearch, where_flt, cooToSearch, areas, fieldstofind, mRectToSearch, radiusm);
                              }
                              
                              if (!WhatWas3W)
                              {
                                   if (parameter.What.HasFlag(SearchParameter.eWhat.PlaceOrAddress) || parameter.What.HasFlag(SearchParameter.eWhat.Tours) || parameter.What.HasFlag(SearchParameter.eWhat.Pois))
                                   {
                                        if (_allowExtendedSearch)
                                        {
                                             // With the comma flag, each nonempty piece becomes
                                             // its own job per portal. For example, "Wien, Graz"
                                             // with two portals gives four jobs, and " Graz" keeps
                                             // its leading space because pieces are not trimmed.
                                             bool multiSearch = filter.HasFlag(SearchParameter.eFilter.MultiAddressCommaSep);
                                             string[] SearchSubs = multiSearch ? texttosearch.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : null;

                                             foreach (var search in SearchParameter.GetSearchWhichPortal(parameter.Where))
                                             {
                                                  string portalusername = String.Empty;
                                                  // Only this portal receives the portal user name;
                                                  // all others get an empty string.
                                                  if (search  == eSearchWhere.easyROUTES)
                                                       portalusername= parameter.PortalUser;
                                                  if (multiSearch)
                                                  {
                                                       foreach (var sub in SearchSubs)
                                                            multisearch.AddPortalSearch(search, sub, cooToSearch, radiusm, catTitleToSearch, portalusername, parameter.Category2?.Key);
                                                  }
                                                  else
                                                       multisearch.AddPortalSearch(search, texttosearch, cooToSearch, radiusm, catTitleToSearch, portalusername, parameter.Category2?.Key);
                                             }
                                        }
                                   }
                              }
                         }

                         //####################
                         //### Vectormaps search (qm3/qm2)  "QmvCurrent": 
                         //here every vector map loaded in the workspace is searched
                         if (!WhatWas3W && parameter.Where.HasFlag(SearchParameter.eWhere.QmvCurrent))
                         {
                              bool anythingvector = false;
                              // Hidden maps and maps without vector data are skipped.
                              foreach (MapEx map in _mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.Map))
                                   if (!map.Hidden && map.VectorMap != null)
                                   {
                                        multisearch.AddVectormapSearch(map.VectorMap , texttosearch, cooToSearch, radiusm, null, fieldstofind);
                                        anythingvector = true;
                                   }
                              // If no vector map qualified and no other job was added, the run
                              // ends before waiting and reports Done, not Busy.
                              if (!anythingvector && multisearch.CountJobs == 0)                       //es ist nicht möglich, einer laufenden Suche Jobs nachzuschicken
                              {
                                   _status.ReportProgress("InsufficentParameter", eReportStatus.Done);
                                   return SearchParameter.eSearchResult.InsufficentParameter;
                              }
                         }
                    }

                    // and now wait 

                    _status.Restart();          // for measuring time
                    // spart tells which database or table the search was limited to.
                    _status.ReportProgress(AppResources.FindBusy + spart, eReportStatus.Busy);

                    // Progress from the jobs goes to the same status control. Results is
                    // overwritten by whatever set the jobs return, dropping any earlier marks.
                    Results = await multisearch.AsyncSearchAllJobs(_status.ReportProgress, (s, r) => OnSearchFinished?.Invoke(this, r)).ConfigureAwait(false);

                    //another search during running search destroyes results
                    if (Results.SearchWasCancelled)
                         return SearchParameter.eSearchResult.Cancelled;

                    if (Results.HasResult)
                    {
                         // A nonzero radius marks the results for ordering by distance and keeps
                         // the radius with them.
                         Results.OrderByDist = radiusm > 0;
                         Results.RadiusMeter = radiusm;
                         _status.ReportProgress(Results.Status + spart, eReportStatus.Done);
                         return SearchParameter.eSearchResult.Ok;
                    }
                    // Zero jobs here means the cancel path, or that no scope produced a job, and
                    // nothing came back.
                    if (multisearch.CountJobs == 0)
                    {                       //es ist nicht möglich, einer laufenden Suche Jobs nachzuschicken
                         _status.ReportProgress("ServerOffline", eReportStatus.Done);
                         return SearchParameter.eSearchResult.InsufficentParameter;
                    }
                    // The suffix is trimmed and joined with "; " only when it is nonempty, so " x
                    // " adds "; x" before spart.
                    _status.ReportProgress(Results.Status + (string.IsNullOrEmpty(Results.Suffix) ? "" : "; " + Results.Suffix.Trim()) + spart, eReportStatus.Done);
                    return SearchParameter.eSearchResult.NoResults;
               }
               catch (Exception) { }
               // Any exception thrown above ends in the empty catch and arrives here, giving
               // NoResults without a done status report.
               return SearchParameter.eSearchResult.NoResults;
          }

     }
     #endregion

}
