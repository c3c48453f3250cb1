/*
 * Describes the fixed standard databases. For each DbType it gives a name, the datatype flags the
 * database accepts, its preset tables, and the names it may also carry in other cultures.
 * GetDbNameAndProperties builds its table lists through GetTable, which maps a TableType to a new
 * Categorie with a datatype and a name. AlternativeNames collects one resource string per
 * supported culture. AlternativeName swaps an English default name for its German counterpart, or
 * the German one for the English.
 */
using System.Collections.Generic;
using System.Text;
using LanraVia.Localization;

namespace LanraVia.Db
{
  public class DefaultDbs
  {

    /// <summary>
    /// Looks up four resource keys in both "en" and "de" and returns the other language's value of
    /// the first one that matches; for example, a name equal to the English DefaultDbName value
    /// yields the German value. Checks run in pair order, and a name matching none of the eight
    /// values returns an empty string.
    /// </summary>
    private static string AlternativeName(string dbname)
    {

      var ci_en = new System.Globalization.CultureInfo("en");
      var ci_de = new System.Globalization.CultureInfo("de");

      var m_defaultname_en = AppResources.ResourceManager.GetString(AppResources.DefaultDbName, ci_en);
      var m_defaultname_de = AppResources.ResourceManager.GetString(AppResources.DefaultDbName, ci_de);

      var m_defaultname_shared_en = AppResources.ResourceManager.GetString(AppResources.DefaultDbName_Shared, ci_en);
      var m_defaultname_shared_de = AppResources.ResourceManager.GetString(AppResources.DefaultDbName_Shared, ci_de);

      var m_defaultname_pois_en = AppResources.ResourceManager.GetString(AppResources.DefaultDbName_Pois, ci_en);
      var m_defaultname_pois_de = AppResources.ResourceManager.GetString(AppResources.DefaultDbName_Pois, ci_de);

      var m_defaultname_mymaps_en = AppResources.ResourceManager.GetString(AppResources.DbMyMaps, ci_en);
      var m_defaultname_mymaps_de = AppResources.ResourceManager.GetString(AppResources.DbMyMaps, ci_de);

      if (dbname == m_defaultname_en) { return m_defaultname_de; }
      if (dbname == m_defaultname_de) { return m_defaultname_en; }

      if (dbname == m_defaultname_shared_en) { return m_defaultname_shared_de; }
      if (dbname == m_defaultname_shared_de) { return m_defaultname_shared_en; }

      if (dbname == m_defaultname_pois_en) { return m_defaultname_pois_de; }
      if (dbname == m_defaultname_pois_de) { return m_defaultname_pois_en; }

      if (dbname == m_defaultname_mymaps_en) { return m_defaultname_mymaps_de; }
      if (dbname == m_defaultname_mymaps_de) { return m_defaultname_mymaps_en; }
      return "";
    }

   
    /// <summary>
    /// Uses the given string as a resource key and adds its value once per culture in
    /// AllSupportedCultures, in that list's order, keeping duplicates.
    /// </summary>
    private static List<string> AlternativeNames(string recoursename)
    {
      var ls = new List<string>();
      foreach (var language in LocalizedStrings.AllSupportedCultures)
      {
        var ci = new System.Globalization.CultureInfo(language);
        var m_defaultname = AppResources.ResourceManager.GetString(recoursename, ci);
        ls.Add(m_defaultname);
      }
      return ls;
    }

    /// <summary>
    /// Every case assigns both out parameters. Because alternativenames starts empty, GpsOnline and
    /// unknown types return no alternative names. For example, MyMaps yields the name DbMyMaps, the
    /// Map flag and no tables. An unknown type returns an empty name, no tables and None.
    /// </summary>
    public static string GetDbNameAndProperties(DbType dbtype, out EnumsConsts.eDatatypes flags, out List<Categorie> tables, out List<string> alternativenames)
    {
      alternativenames = new List<string>();
      switch (dbtype)
      {
        case DbType.GpsOnline:
          // GpsOnline's name is a fixed literal and is not localized, unlike the other cases.
          tables = new List<Categorie> { GetTable(TableType.ActiveRoute), GetTable(TableType.Mobs), GetTable(TableType.Tracklogs) };
          flags = EnumsConsts.eDatatypes.None;

          return "GpsOnline";

        case DbType.MyData:
          tables = new List<Categorie> { };
          // MyData accepts six datatypes but has no preset tables.
          flags = EnumsConsts.eDatatypes.Waypoint | EnumsConsts.eDatatypes.Route | EnumsConsts.eDatatypes.Track | EnumsConsts.eDatatypes.Map | EnumsConsts.eDatatypes.Drawing | EnumsConsts.eDatatypes.Project;

          // The alternative names come from the DefaultDbName key, not from DbMyData.
          alternativenames = AlternativeNames(AppResources.DefaultDbName);
          return AppResources.DbMyData;

        case DbType.SharedLocations:
          tables = new List<Categorie> { GetTable(TableType.SharedTracklogs), GetTable(TableType.SharedLocations) };
          flags = EnumsConsts.eDatatypes.None;

          alternativenames = AlternativeNames(AppResources.DefaultDbName_Shared);
          return AppResources.DbSharedLocations;

        case DbType.OnlineMapsPois:
          tables = new List<Categorie> { };
          flags = EnumsConsts.eDatatypes.None;

          alternativenames = AlternativeNames(AppResources.DefaultDbName_Pois);
          return AppResources.DbOnlineMapsPois;

        case DbType.MyMaps:
          tables = new List<Categorie> { };
          flags = EnumsConsts.eDatatypes.Map;

          alternativenames = AlternativeNames(AppResources.DbMyMaps);
          return AppResources.DbMyMaps;

        default:
          tables = new List<Categorie>();
          flags = EnumsConsts.eDatatypes.None;
          return "";
      }
    }

    /// <summary>
    /// Builds a new Categorie on each call. Tracklogs and SharedTracklogs both give a Track table
    /// named "Tracklogs", SharedLocations and Packages take localized names, and any other value
    /// returns null.
    /// </summary>
    public static Categorie GetTable(TableType tabletype)
    {
      switch (tabletype)
      {
        case TableType.Tracklogs:
        case TableType.SharedTracklogs:
          return new Categorie { Datatype = EnumsConsts.eDatatypes.Track, Name = "Tracklogs" };
        case TableType.Mobs:
          return new Categorie { Datatype = EnumsConsts.eDatatypes.Waypoint, Name = "Mobs" };
        case TableType.ActiveRoute:
          return new Categorie { Datatype = EnumsConsts.eDatatypes.Route, Name = "ActiveRoute" };
        case TableType.SharedLocations:
          return new Categorie { Datatype = EnumsConsts.eDatatypes.Waypoint, Name = AppResources.TextShared };
        case TableType.Packages:
          return new Categorie { Datatype = EnumsConsts.eDatatypes.Map, Name = AppResources.TextPackages };
        default:
          return null;
      }
    }


    /// <summary>
    /// Values start at 1, so a zero value reaches the default branch of GetDbNameAndProperties.
    /// </summary>
    public enum DbType
    {
      MyData = 1,
      GpsOnline = 2,
      SharedLocations = 3,
      OnlineMapsPois = 4,
      MyMaps = 5
    }


    /// <summary>
    /// The last three members are numbered implicitly: SharedLocations 4, SharedTracklogs 5,
    /// Packages 6.
    /// </summary>
    public enum TableType
    {
      Tracklogs = 1,
      Mobs = 2,
      ActiveRoute = 3,
      SharedLocations,
      SharedTracklogs,
      Packages
    }

  }
}
