/*
 * Shows a modal dialog with a message label above a stretching text box prefilled with the current
 * name, then returns the name captured by the dialog's confirm action after the awaited dialog
 * finishes.
 */
using System;
using Eto.Forms;
using Eto.Drawing;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer.Dialogs {
  public class Ask {
    /// <summary>
    /// Both arguments are cast to string, so a non-string argument throws InvalidCastException,
    /// while null passes through.
    /// </summary>
    public static async Task<string> PromptNameAsync(object a, object b) {
      var message = (string)a;
      var currentname = (string)b;

      var txtName = new TextBox { Text = currentname };
      var lblText = new Label { Text = message };

      var panel = new StackLayout {
        Orientation = Orientation.Vertical,
        Padding = 6,
        Spacing = 6,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Items = {
          new StackLayoutItem(lblText),
          new StackLayoutItem((Control)StandardLayouts.CreateHorizontalStack(new object[] { new StackLayoutItem(txtName, true) }))
        }
      };


      // Stays null unless the confirm action runs while the text box holds non-empty text, so the
      // caller gets null otherwise.
      string newname = null;

      var confirm = new Action(() => {
        if(string.IsNullOrEmpty(txtName.Text)) return;
        newname = txtName.Text;
      });

      var dlg = new DialogEx(QvLoc.Resources.Resources7.r3859, QvLoc.Resources.Resources7.r3829, panel, "", confirm, true, true, false);
      dlg.HideKeepOpen();

      await dlg.ShowModalAsync();

      return newname;
    }
  }
}
