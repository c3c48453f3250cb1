/*
 * Supplies point-of-interest metadata for an online POI source: a lazily built map from POI groups
 * to localized key strings, a lazily fetched list of categories from the search server matching
 * the map's source, and list icons rendered through the render theme. Both caches are filled on
 * first property access and kept for the object's lifetime, so a later change to the map source
 * does not rebuild the category list. The icon lookup reads the theme at each call rather than
 * caching it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;
using LanraVia.Pois;
using LanraVia.Portal;
using LanraVia.Qmv;
using SylaNor.Maps.Source;
using Imaging;

namespace BelviVo.PointsOfInterest;

public partial class OnlinePoisPoiSource : IPoiSource
{
  private MapItem _map;
  private RenderThemeEx? _RenderthemeEx;
  private Dictionary<PoiGroup, string>? _poiGroupKeys;
  private List<Category>? _cats;
  private readonly ViewModel _viewmodel;

  public RenderThemeEx? RenderthemeEx {
    get => _RenderthemeEx;
    set
    {
      _RenderthemeEx = value;
    }
  }

  /// <summary>
  /// Built once on first read. Standard holds all twenty preceding group values joined with
  /// resource string 35690 as the separator, so it is added after them and excludes All, None and
  /// itself; All and None map to null.
  /// </summary>
  public Dictionary<PoiGroup, string> PoiGroupKeys {
    get
    {
      if (_poiGroupKeys is null)
      {
        _poiGroupKeys = new();
        _poiGroupKeys.Add(PoiGroup.Theatre, StringResources.Get(54018));
        _poiGroupKeys.Add(PoiGroup.Embassy, StringResources.Get(54066));
        _poiGroupKeys.Add(PoiGroup.Bank, StringResources.Get(54086));
        _poiGroupKeys.Add(PoiGroup.Lodging, StringResources.Get(54222));
        _poiGroupKeys.Add(PoiGroup.Place, StringResources.Get(54350));
        _poiGroupKeys.Add(PoiGroup.Workshop, StringResources.Get(54404));
        _poiGroupKeys.Add(PoiGroup.Unknown, StringResources.Get(54564));
        _poiGroupKeys.Add(PoiGroup.Administrative, StringResources.Get(54756));
        _poiGroupKeys.Add(PoiGroup.School, StringResources.Get(54816));
        _poiGroupKeys.Add(PoiGroup.PoilandmarkTrail, StringResources.Get(54876));
        _poiGroupKeys.Add(PoiGroup.Store, StringResources.Get(54894));
        _poiGroupKeys.Add(PoiGroup.Scenic, StringResources.Get(55032));
        _poiGroupKeys.Add(PoiGroup.Place_of_worship, StringResources.Get(55052));
        _poiGroupKeys.Add(PoiGroup.Post, StringResources.Get(55072));
        _poiGroupKeys.Add(PoiGroup.Hospital, StringResources.Get(55092));
        _poiGroupKeys.Add(PoiGroup.Medical, StringResources.Get(55112));
        _poiGroupKeys.Add(PoiGroup.Eat, StringResources.Get(55132));
        _poiGroupKeys.Add(PoiGroup.Transportation, StringResources.Get(55154));
        _poiGroupKeys.Add(PoiGroup.Culinary, StringResources.Get(55228));
        _poiGroupKeys.Add(PoiGroup.Services, StringResources.Get(55250));
        string allKeys = string.Join(StringResources.Get(35690), _poiGroupKeys.Values);
        _poiGroupKeys.Add(PoiGroup.Standard, allKeys);
        _poiGroupKeys.Add(PoiGroup.All, null!);
        _poiGroupKeys.Add(PoiGroup.None, null!);
      }
      return _poiGroupKeys;
    }
  }

  /// <summary>
  /// Returns a 16-pixel list icon as a byte array; the theme is taken from RenderthemeEx at call
  /// time and is not null-checked here.
  /// </summary>
  public object? GetListIcon(string icon) => PoiHelper.GetListIconAsByteArray(icon, RenderthemeEx!, 16);

  public ViewModel Viewmodel => _viewmodel;

  public List<Category> PoiCategories {
    get
    {
      if (_cats is null)
      {
        // The map's Source text must parse as an eSearchWhere member; otherwise an empty list is
        // cached and no server is created.
        if (Enum.TryParse(_map.Source, out eSearchWhere searchWhere))
        {
          var job = new SearchJob(searchWhere);
          var ops = MultiSearch.CreateServer(job);
          // Only categories with a non-empty Icon are kept, so every cached entry has an icon to
          // display.
          _cats = ops.Categories.Where(c => !string.IsNullOrEmpty(c.Icon)).ToList();
        }
        else
          _cats = new();
      }
      return _cats;
    }
  }
}
