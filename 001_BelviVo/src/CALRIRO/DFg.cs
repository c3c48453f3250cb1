/*
 * Keeps a static registry of KFd items so one license object can be applied to all of them at
 * once. It also maps database data types onto jF6 values and asks the current version whether that
 * type is allowed.
 */
using System.Collections.Generic;
using BelviVo;

namespace CALRIRO
{
  public class DFg
  {
    /// <summary>
    /// Shared by all callers: LXS fills it and HXL walks it, and it holds each item at most once.
    /// </summary>
    private static List<KFd> LicensedItems;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void LXS(object item)
    {
      // Contains uses the item's equality, so registering the same item again is skipped and HXL
      // never applies a license to it twice.
      if (DFg.LicensedItems.Contains((KFd) item))
        return;
      DFg.LicensedItems.Add((KFd) item);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void HXL(object license)
    {
      // Every registered item gets the same license object. Items registered later keep their old
      // state until HXL runs again.
      foreach (KFd item in DFg.LicensedItems)
        item.SetAllowed((KFk) license);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static jF6 BXh(LanraVia.Db.EnumsConsts.eDatatypes dataType)
    {
      if (dataType == LanraVia.Db.EnumsConsts.eDatatypes.Projects)
        return jF6.Projects;
      if (dataType == LanraVia.Db.EnumsConsts.eDatatypes.Drawings)
        return jF6.Drawings;
      // Any type other than Projects or Drawings maps to None.
      return jF6.None;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool FX2(LanraVia.Db.EnumsConsts.eDatatypes dataType)
    {
      jF6 type = DFg.BXh(dataType);
      return ((KFk) QvxApp.ActualVersion).LPo1(type);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public DFg()
    {
      WwX.uelS4z();
    }
  }
}
