using System;
using System.Collections.Generic;
using static LanraVia.Db.DefaultDbs;
using LanraVia.Localization;

namespace LanraVia.Db
{
  /// <summary>
  /// DefaultTables:
  /// each datatype has a default table
  /// where all new records are stored
  /// to avoid many user interactions and new dialogbox
  /// that would ask on every save, where to save
  /// </summary>////////////////////////////////////////////////
  public class DefaultTables
  {
    // holds the default tables
    public static Dictionary<int, string> DefaultTablesUid { get; private set; } = new Dictionary<int, string>();
    static IDbOperations _dbOperations;
    static Action<Selection> _notifynewaction;
    /// <summary>
    /// Must run before any other member here, since they use the stored operations and callback. A
    /// null dictionary is replaced by an empty one, and every record type without an entry gets its
    /// default table created.
    /// </summary>
    public static void Init(Dictionary<int, string> defaulttablesuid, IDbOperations dboperations, Action<Selection> notifynewaction)
    {
      _dbOperations = dboperations;
      _notifynewaction = notifynewaction;
      DefaultTablesUid = defaulttablesuid;
      if(DefaultTablesUid == null)
      {
        DefaultTablesUid = new Dictionary<int, string>();
      }

      // check existence of default tables
      Action<EnumsConsts.eDatatypes> action = (dt) => {
        // An existing entry is not checked here; a stale uid is caught later when GetDefaultCatex
        // fails to resolve it.
        if (!DefaultTablesUid.ContainsKey((int)dt)) ReCreate(dt);
      };

      action(EnumsConsts.eDatatypes.Waypoint);
      action(EnumsConsts.eDatatypes.Track);
      action(EnumsConsts.eDatatypes.Route);
      action(EnumsConsts.eDatatypes.Map);
      action(EnumsConsts.eDatatypes.Project);
      action(EnumsConsts.eDatatypes.Drawing);
    }

    /// <summary>
    /// Gets or creates the category for dt in the MyData database and stores its uid as the new
    /// default, overwriting any old entry.
    /// </summary>
    static IMarkEx ReCreate(EnumsConsts.eDatatypes dt)
    {
      var myexdbdata = _dbOperations.StandardDb(DbType.MyData);
      var catex = new CatEx(myexdbdata.GetOrCreateCategorie(null, dt, out bool created), myexdbdata);
      if (created)
      {
        // The callback runs only for a newly created category, not for one that already existed.
        _notifynewaction(new Selection(catex)); // call NewItemAction after InitZ, regarding to empty paths
      }
      var newuid = UID.Create(catex).ToString();
      DefaultTablesUid[(int)dt] = newuid;
      return catex;
    }

    /// <summary>
    /// default table will be returned for given datatype
    /// </summary>
    static IMarkEx GetDefaultCatex(EnumsConsts.eDatatypes dt)
    {
      // A stored uid whose table can no longer be loaded falls through to ReCreate, so a default
      // table is always returned.
      if (DefaultTablesUid.TryGetValue((int)dt, out string catuid))
      {
        var cat = _dbOperations.CreateFromUid(UID.Create(catuid, _dbOperations), out var foldername);
        if (cat != null) return cat;
      }
      return ReCreate(dt);
    }

    /// <summary>
    /// set a new default table for a datatype
    /// </summary>
    public static IMarkEx SetNewDefaultTable(IMarkEx markex)
    {
      // Expects markex to wrap a Categorie; anything else throws here.
      var dt = (markex.Mark as Categorie).Datatype;
      var olddefaultmarkex = GetDefaultTableForMenu(dt).Item2;
      // When the table is already active nothing changes, and the current default is still
      // returned.
      if (!(markex.Mark as Categorie).IsActive)
      {
        (olddefaultmarkex.Mark as Categorie).IsActive = false;
        DefaultTablesUid[(int)dt] = UID.Create(markex).ToString();
        (markex.Mark as Categorie).IsActive = true;
      }
      // Returns the previous default so the caller can refresh it.
      return olddefaultmarkex;
    }

    /// <summary>
    /// assign to markex the correspondending default viewmodel
    /// </summary>
    public static void AssignDefaultViewmodelAndCat(Selection selection)
    {
      var dt = selection.Datatype;
      var defcat = GetDefaultCatex(dt);

      AssignViewmodelAndCat(selection, new Selection(defcat));
    }

    public static void AssignDefaultViewmodelAndCat(IMarkEx markex)
    {
      AssignDefaultViewmodelAndCat(new Selection(markex));
    }

    /// <summary>
    /// call later OnAppend and SelectionViewmodel.SaveAll to append in the AssignTo table
    /// </summary>
    public static void AssignViewmodelAndCat(Selection selection, Selection destcategorieselection)
    {
      foreach (IMarkEx markex in selection)
      {
        markex.Viewmodel = destcategorieselection.DestViewmodel;
        // Every record of the selection gets the id of the first item of the destination.
        markex.Mark.IdCat = destcategorieselection.MarkFirstItem.Id;
      }
    }

    // if table not exists return false
    public static bool Match(IMarkEx cat)
    {
      // Null input or a non-category mark gives false, not an exception.
      if (cat?.Mark is not Categorie)
        return false;
      var dt = (cat.Mark as Categorie).Datatype;
      if (DefaultTablesUid.TryGetValue((int)dt, out string catuid))
      {
        var defaulttab = UID.Create(catuid, _dbOperations);
        var catuidx = UID.Create(cat);
        // True only when cat is the default table stored for its own record type.
        return defaulttab.IsEqual(catuidx);
      }
      return false;
    }

    /// <summary>
    /// return tablename, default table for a menu entry
    /// </summary>
    public static Tuple<string, IMarkEx> GetDefaultTableForMenu(EnumsConsts.eDatatypes dt)
    {
      var cat = GetDefaultCatex(dt);
      // The menu text is built from the localised format string with the record type name as its
      // single argument.
      return new Tuple<string, IMarkEx>(String.Format(AppResources.TextNewTableFor, DbHelper.DatatypesToString(dt)),
                                      cat);
    }
  }
}
