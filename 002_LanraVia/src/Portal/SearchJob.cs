/*
 * Plain data holder for one search request: the text, keys, search area, target data type, map and
 * view model, result limit, and which source to query. Both constructors cap results at 50 by
 * default.
 */
using Newtonsoft.Json.Linq;
using LanraVia.Db;
using static LanraVia.Extensions;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Qmv;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using static System.Linq.Enumerable;
using static System.Linq.Queryable;


namespace LanraVia.Portal
{
  public class SearchJob
  {
        public string Phrase, Key, UserId, Where, Key2;
        public Coordinate Center;
        public double Radius_meter;
        public LocationArea PointsInArea;
        public ViewModel Viewmodel;
        public EnumsConsts.eDatatypes Datatype;
        public int MaxResults;
        public VectorMap Vectormap;
        public int ZoomLevel;

        internal String Url;
        internal eSearchWhere SearchWhere;
        public object Tag;

        public SearchJob() { MaxResults = 50; }
        public SearchJob(eSearchWhere searchwhere) { MaxResults = 50; SearchWhere = searchwhere; }
        /// <summary>
        /// Produces text of the form "source - phrase@datatype".
        /// </summary>
        public override string ToString() { return String.Format("{0} - {1}@{2}{3}{4}", SearchWhere.ToString(), Phrase, Datatype.ToString(), "", ""); }
    }
}
