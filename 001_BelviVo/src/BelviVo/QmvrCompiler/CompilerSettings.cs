/*
 * Holds the defaults for the runtime, the target, land polygons and the two label flags. The two
 * Choose methods keep a stored default only while the candidate list still contains it. Otherwise
 * they replace it with a candidate found by a case-insensitive substring match.
 */
using LanraVia;
using System;
using System.Collections.Generic;
using System.Linq;
using Imaging;

namespace BelviVo.QmvrCompiler
{
  public class CompilerSettings
  {
    string _defaultRt;
    public string DefaultRt
    {
      get => _defaultRt;
      set
      { 
        _defaultRt = value; 
      }
    }
    string _defaultTm;
    public string DefaultTm
    {
      get => _defaultTm;
      set
      {
        _defaultTm = value;
      }
    }
    bool _useLandPolygons;
    public bool UseLandPolygons
    {
      get => _useLandPolygons;
      set
      {
        _useLandPolygons = value;
      }
    }
    bool _labelsDe;
    public bool LabelsDe
    {
      get => _labelsDe;
      set
      {
        _labelsDe = value;
      }
    }
    bool _labelsEn;
    public bool LabelsEn
    {
      get => _labelsEn;
      set
      {
        _labelsEn = value;
      }
    }
    /// <summary>
    /// If DefaultRt is not in the list, it is overwritten with the first candidate that contains
    /// the fixed substring. If no candidate matches, Find returns null, so both DefaultRt and the
    /// result become null.
    /// </summary>
    public string ChooseDefaultRuntime(List<string> candidates) => candidates.Contains(DefaultRt)
        ? DefaultRt
        : (DefaultRt = candidates.Find(x =>
          x.ContainsCaseInvariant(StringResources.aJl2(219672))));

    /// <summary>
    /// Works the same way for DefaultTm, with a different substring. This call also changes
    /// DefaultTm whenever the stored value is missing from the candidates.
    /// </summary>
    public string ChooseDefaultTarget(List<string> candidates)=> candidates.Contains(DefaultTm)
        ? DefaultTm
        : (DefaultTm = candidates.Find(x=>x.ContainsCaseInvariant(
          StringResources.aJl2(219696))));
  }
}
