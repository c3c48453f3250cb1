using System;
using LanraVia.Localization;

namespace LanraVia.Db
{
  public class DuplicateConflicts
  {
    /// <summary>
    /// The numeric values may be stored or compared, so keep them fixed.
    /// </summary>
    public enum eAction
    {
      IgnoreAllConflicts = 0,
      OverwriteExistingWithNewRecord = 1,
      KeepExistingDiscardNewRecord = 2,
      IgnoreExistingSaveAnyway = 3,
      RenameNewRecord = 4,
      Cancel = 5
    }

    public class Solution
    {
      public eAction Action { get; set; }
      public string NewName { get; set; }
      public bool DontAksAnymore { get; set; } = false;
    }

    /// <summary>
    /// Solving naming conflicts of a selection automatically, interview user on demand
    /// </summary>
    /// <param name="selection"></param>
    /// <param name="duplicateshandler"></param>
    /// <param name="error"></param>
    /// <returns>true if ok to save</returns>
    public static bool Solve(Selection selection, HandleDuplicateDelegate duplicateshandler, out string error)
    {
      error = string.Empty; // ignore error
      if (selection.IsBasicDatabaseMarkNew)
      {
        var existing = selection.DestViewmodel;
        foreach (IMarkEx m in selection)
        {
        }
        return true;
      }
      else
      {
        return true;
      }
    }





  }
}
