using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;


using Eto.Forms;
using Eto.Drawing;
using LanraVia.Geo;

using LanraVia.Localization;

using LanraVia;

namespace BelviVo.UI
{
  /// <summary>
  /// Progress that also has a button for cancelling.
  /// </summary>
  public partial class ReportProgressControl : TableLayout, IReportProgressControl
  {
    Label _label;
    Control _activity;
    Button _cancelButton;

    bool _highlightOnError = false;
    Color _background;
    bool _percentmode;

    bool _cancelPending;

    DateTime _startTime; // when a job was calculating an estimated time after x s 
    public String Summary { get { return _summary; } set { _summary = value; } }
    String _summary; // keep for consumed log


    // for extended progresses without explicit beginiter/enditer when overriding ReportProgress
    int busycount = 0;
    Dictionary<int, String> _busyMessages;

    DialogEx _modalDialog;

    /// <summary>
    /// A label with a busy indicator (a progress bar in percent mode), an optional cancel button,
    /// and a label background that marks errors when highlighting is on.
    /// </summary>
    public ReportProgressControl(bool percentmode = false, bool highlightonerror = false, bool cancelbutton = false)
    {
      _percentmode = percentmode;
      _highlightOnError = highlightonerror;
      _busyMessages = new Dictionary<int, String>();
      _label = new Label { VerticalAlignment = VerticalAlignment.Center };
      _background = _label.BackgroundColor;
      _activity = percentmode ? new ProgressBar { MinValue = 0, MaxValue = 100 } : new ProgressBar { Indeterminate = true };
      _activity.Visible = false;
      _activity.Enabled = false;
      var row = new TableRow(new TableCell(_label, true), _activity);
      if (cancelbutton)
      {
        _cancelButton = new Button { Text = AppResources.Cancel, Visible = false };
        _cancelButton.Click += _cancelButton_Click;
        row.Cells.Add(_cancelButton);
      }
      Rows.Add(row);
    }

    /// <summary>
    /// Draws the busy indicator in blue.
    /// </summary>
    public bool GoBlue { set { _activity.BackgroundColor = value ? Colors.Blue : _background; } }

    public bool IsRunning { get { return _activity.Enabled; } }
    public bool WasCancelled { get { return _cancelPending; } }


    /// <summary>
    /// Asks whether to cancel a running operation. Returns true if nothing runs, otherwise whether a cancel is now pending.
    /// Also called by clicking the cancel button.
    /// </summary>
    public bool PromptCancel()
    {

      if (!IsRunning)
        return true; // nothing to cancel

      bool wasPending = _cancelPending;
      // Answering No also withdraws a cancel that was already pending.
      _cancelPending = MessageBox.Show("Cancel ongoing operation ", MessageBoxButtons.YesNo, MessageBoxType.Question, MessageBoxDefaultButton.Default) == DialogResult.Yes;

      if (_cancelPending)
        ReportProgress("Cancel pending.");
      else if (wasPending)
        ReportProgress(""); // cancel withdrawn

      return _cancelPending;

    }

    public void Restart()
    {
      _cancelPending = false;
    }

    /// <summary>
    /// Opens a modal dialog showing a progress control with the busy text until it is closed.
    /// </summary>
    void ShowModalProgress(String busyText)
    {
      ReportProgressControl progress = new ReportProgressControl(false, false, false);
      progress.ReportProgress(busyText, eReportStatus.BusyOperationStart);
      _modalDialog = new DialogEx("", AppResources.TextPleaseWait, new Panel() { Content = StandardLayouts.CreateTableFromRows(progress, null, new Padding(12)) }, "", null, false, false, true);
      _modalDialog.HideKeepOpen();
      // Shown asynchronously so that the UI-thread callback that opens it returns.
      _modalDialog.ShowModalAsync();
    }


    /// <summary>
    /// Reports progress on the UI thread and adds the message to the summary. Returns false once a cancel is pending.
    /// </summary>
    public bool ReportProgress(String message, eReportStatus status = eReportStatus.InProgress, int percent = 0)
    {

      // Invoke waits for the callback, so a message rewritten inside it with the duration is what
      // the summary records below.
      Application.Instance.Invoke(() =>
      {

        if (status == eReportStatus.ShowModal)
        {
          ShowModalProgress(message); // as a window
          return;
        }

        if (status == eReportStatus.CloseModal)
        {
          if (_modalDialog != null)
            _modalDialog.Close(); // in an external window then
          return;
        }

        // ShowModal, CloseModal and Cancel leave the label untouched, but their message still goes
        // into the summary.
        if (status == eReportStatus.Cancel)
        {
          _cancelPending = true;
          return;
        }

        _label.Text = message;

        if (status == eReportStatus.BusyOperationStart)
        {
          // A zero percent nests another busy level, and any other value resets the depth to 1.
          // Two plain starts give depth 2.
          if (percent == 0)
            busycount++;
          else
            busycount = 1;
          _busyMessages[busycount] = message;
          _activity.Visible = true;
          _activity.Enabled = true;
          Spacing = new Size(6, 6);
        }
        else if (status == eReportStatus.BusyOperationEnd || status == eReportStatus.Ready || status == eReportStatus.Error || status == eReportStatus.Warning)
        {
          // Ending clears every nesting level at once rather than one.
          busycount = 0;
        }

        // Any status reached with depth 0, including a plain InProgress, hides and disables the
        // indicator and the cancel button.
        if (busycount <= 0)
        {
          busycount = 0;
          _activity.Visible = false;
          _activity.Enabled = false;
          Spacing = Size.Empty;
        }

        if (_cancelButton != null)
        {
          _cancelButton.Visible = _activity.Visible && (percent > 0 || busycount > 0);
          _cancelButton.Enabled = _activity.Enabled;
        }

        if (_percentmode)
        {
          ProgressBar pb = _activity as ProgressBar;
          if (percent > 0)
            pb.Value = percent;
          else if (percent < 0)
            pb.Value += Math.Abs(percent); // update fast after an unknown xtra set time..
        }
        else if (percent > 0)
        {
          // Without a bar the percent is appended, so 42 shows "Loading 42%".
          _label.Text = _label.Text + " " + percent.ToString() + "%";
        }

        if (status == eReportStatus.NewOperation) // totally new
        {
          this._startTime = DateTime.Now;
        }
        else if (status == eReportStatus.ProgressWithDuration)
        {
          // Overall based on duration so far
          TimeSpan remtime = DateTime.Now - _startTime;
          // Elapsed time counts from the last NewOperation report.
          double seconds = remtime.TotalSeconds;

          message = (_cancelPending ? " -> Cancel pending." : message + " ") + Units.ToStringDuration(seconds, true);

          _label.Text = message;
        }

        if (this._highlightOnError) // change default txt colors temporarily to indicate error or highlight
          _label.BackgroundColor = status == eReportStatus.Error ? Colors.Orange : status == eReportStatus.BusyOperationStart ? Colors.LightYellow : _background;

        if (status == eReportStatus.Ready) // clear the message a while later
        {
          // The label is cleared 2 s later, whatever text it shows by then.
          Task.Run(() =>
          {
            Thread.Sleep(2000);
            Application.Instance.Invoke(() => _label.Text = "");
          });
        }

      });

      LanraVia.HelperX.AddToString(ref _summary, "\n", message);

      return !_cancelPending;
    }

    private void _cancelButton_Click(object sender, EventArgs e)
    {
      PromptCancel();
    }
  }

}
