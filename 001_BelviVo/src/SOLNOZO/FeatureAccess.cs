/*
 * Keeps a static list of gDN listeners and pushes a version to each of them. It also maps data
 * types to ADI features and checks those features against the app's current version. Register adds
 * a listener only once. ApplyVersion casts the version to fDc and passes it to every registered
 * listener's SetAllowed. IsAllowed goes through GetFeature and then asks the current fDc version
 * via XpMQ.
 */
using LanraVia.Db;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SOLNOZO
{
  public class FeatureAccess
  {
    private static List<gDN> listeners;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Register(object item)
    {
      // The cast throws for anything that is not a gDN, and Contains makes a second Register of
      // the same listener a no-op.
      if (FeatureAccess.listeners.Contains((gDN) item))
        return;
      FeatureAccess.listeners.Add((gDN) item);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ApplyVersion(object version)
    {
      // The list must not change while this loop runs, so a listener's SetAllowed cannot call
      // Register without the enumeration throwing.
      foreach (gDN listener in FeatureAccess.listeners)
        listener.SetAllowed((fDc) version);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ADI GetFeature(EnumsConsts.eDatatypes type)
    {
      if (type == EnumsConsts.eDatatypes.Projects)
        return ADI.Projects;
      if (type == EnumsConsts.eDatatypes.Drawings)
        return ADI.Drawings;
      return ADI.None;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsAllowed(EnumsConsts.eDatatypes type)
    {
      ADI feature = FeatureAccess.GetFeature(type);
      return ((fDc) BelviVo.QvxApp.ActualVersion).XpMQ(feature);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public FeatureAccess()
    {
      g3U.X6TCvz();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static FeatureAccess()
    {
      g3U.X6TCvz();
      FeatureAccess.listeners = new List<gDN>();
    }
  }
}
