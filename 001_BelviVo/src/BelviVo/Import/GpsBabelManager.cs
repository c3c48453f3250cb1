/*
 * Runs an external converter on the given file, writing to a temporary file, then imports marks
 * from that file through ImportManager and deletes it. On failure it returns an empty list and
 * puts the message in Error; the converter's standard output goes to Result.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using LanraVia.Db;
using LanraVia;

using R = QvLoc.Resources.Resources7;

namespace BelviVo.Import
{
  class GpsBabelManager
  {
    #region Dirty
    string error;
    public string Error
    {
      get
      {
        return error;
      }
      private set
      {
        error = value;
      }
    }

    string result;
    public string Result
    {
      get
      {
        return result;
      }
      private set
      {
        result = value;
      }
    }
    #endregion

    /// <summary>
    /// Returns an empty list if the executable is missing, the process fails, or the import fails.
    /// </summary>
    public async Task<List<IMarkEx>> LoadMarksAsync ( string file, EnumsConsts.eDatatypes datatype )
    {
      var imported_marks = new List<IMarkEx>();

      string exePath;
      if ( !FindGpsBabelExe(out exePath) ) { return imported_marks; }

      var outputName = Path.GetTempFileName() + Imaging.StringResources.aJl2(26190);
      var extraParam = System.String.Concat(Imaging.StringResources.aJl2(218280), file, Imaging.StringResources.aJl2(218340), outputName, Imaging.StringResources.aJl2(23098));

      string output, error;
      var exitcode = Helper.ExecuteProcess(exePath, out output, out error, extraParam, true, true, null);

      // A non-zero exit code still counts as success when the error text contains the given
      // resource string.
      if (exitcode != 0 && !error.ContainsCaseInvariant(Imaging.StringResources.aJl2(218508)))
      {
        Error = error;
        return imported_marks;
      }

      // Even after a zero exit code, a missing output file is treated as failure.
      if (!File.Exists(outputName))
      {
        Error = error;
        return imported_marks;
      }

      Result = output;

      ImportManager im = new ImportManager(null);
      if (await im.ImportFileAsync(outputName, datatype, null, null, false))
        imported_marks = im.ImportedMarks;
      else
        Error = im.Error;

      // Delete errors are swallowed, so the imported marks are still returned.
      try
      {
        File.Delete(outputName);
      }
      catch (Exception)
      {
      }

      return imported_marks;
    }

    /// <summary>
    /// Returns false whenever the fixed path is absent, whether or not the user opens the link.
    /// </summary>
    bool FindGpsBabelExe(out string gpsBabelExe)
    {
      gpsBabelExe = Imaging.StringResources.aJl2(4960);

      if (System.IO.File.Exists(gpsBabelExe))
        return true;

      if (Helper.ConfirmAction(R.r6157, null, MessageBoxDefaultButton.OK))
        Helper.OpenUrl(Imaging.StringResources.aJl2(26104));

      return false;
    }
  }
}
