/*
 * Static helpers shared across the application: starting external processes, opening URLs and help
 * pages, composing a mailto message, platform and path queries, reading embedded resources and
 * text files, and showing message boxes. ExecuteProcess is the one process starter behind
 * RunProcess and RunProcessWithArguments, and its errors, like those of OpenUrl, are shown through
 * ShowException. The question dialogs run synchronously on the UI thread through Eto's
 * Application.Instance.Invoke, report each shown box to UsageStatisticsReporter, and return their
 * negative default at once when QvxApp.ShutDownNoQuestions is set. Many parameters are typed
 * object and cast to string or Exception inside, so a value of another type fails at the cast.
 */
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Localization;
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Threading;

namespace BelviVo
{
    public class Helper
    {
        public static void RequestRender()
        {
            // Invoking an empty action synchronously at Render priority blocks until work queued
            // ahead of it at that priority or higher, such as pending rendering, has run on the
            // WPF dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
          {
          }));
        }
        public static int CountRunningProcesses()
        {
            // Matches by process name without extension, so the running application itself is
            // counted when it runs under that name.
            return Process.GetProcessesByName("QvxApp").Length;
        }
        /// <summary>
        /// With the defaults of ExecuteProcess the process is only started, not awaited: the result
        /// is 0 once it starts, or -1 after an error box.
        /// </summary>
        public static int RunProcess(object path)
        {
            string output;
            string error;
            return ExecuteProcess(path, out output, out error);
        }
        public static int RunProcessWithArguments(object path, object args)
        {
            string output;
            string error;
            return ExecuteProcess(path, out output, out error, (string)args);
        }
        /// <summary>
        /// Returns the exit code only when waitForExit is true, otherwise 0; any exception shows a
        /// box and gives -1. For example, waiting on a process that exits with code 3 returns 3.
        /// </summary>
        public static int ExecuteProcess(object path, out string output, out string error, string args = "", bool waitForExit = false, bool captureOutput = false, string workdir = null)
        {
            string filename = (string)path;
            output = string.Empty;
            error = string.Empty;
            int result = 0;
            try
            {
                ProcessStartInfo processinfo = new ProcessStartInfo();
                processinfo.Arguments = args;
                processinfo.FileName = filename;
                // A null or empty workdir keeps the default working directory.
                if(!string.IsNullOrEmpty(workdir))
                    processinfo.WorkingDirectory = workdir;
                // Redirecting streams requires UseShellExecute false; output and error are only
                // filled when waitForExit is also true.
                if (captureOutput)
                {
                    processinfo.CreateNoWindow = true;
                    processinfo.WindowStyle = ProcessWindowStyle.Hidden;
                    processinfo.RedirectStandardOutput = true;
                    processinfo.RedirectStandardError = true;
                    processinfo.UseShellExecute = false;
                }
                if (!waitForExit)
                {
                    Process.Start(processinfo);
                }
                else
                {
                    using (Process process = Process.Start(processinfo))
                    {
                        if (captureOutput)
                        {
                            // Standard error is read asynchronously while standard output is read
                            // to its end here, so the child process is not blocked writing to one
                            // pipe while the other is being read.
                            var errorReader = process.StandardError.ReadToEndAsync();
                            using (StreamReader reader = process.StandardOutput)
                            {
                                output = reader.ReadToEnd();
                            }
                            // Result waits until the error reader has finished, which happens once
                            // the child closes its standard error.
                            error = errorReader.Result;
                        }
                        // ExitCode can only be read after the process has exited, so the wait
                        // comes first.
                        process.WaitForExit();
                        result = process.ExitCode;
                    }
                }
            }
            catch (Exception ex)
            {
                // ShowException queues its box asynchronously, so -1 is returned before the box
                // appears.
                Helper.ShowException(ex);
                result = -1;
            }
            return result;
        }
        public static void OpenUrl(object url)
        {
            try
            {
                object target = (string)url;
                // Only web URLs are escaped with EscapeUriStringEx; other targets are opened as
                // given. If opening fails, the error box is titled with the escaped form, since
                // url has already been replaced.
                if (((string)url).IsWebUrl())
                {
                    target = ((string)url).EscapeUriStringEx();
                }
                url = target;
                Eto.Forms.Application.Instance.Open((string)url);
            }
            catch (Exception ex)
            {
                Helper.ShowException(ex, false, (string)url);
            }
        }

        public static void SendFeedback()
        {
            string[] split = new string[] { "Feedback line 1", "Feedback line 2", "Feedback line 3", "Feedback line 4" };
            // Join places a line break and "- " between items, so every item after the first
            // begins a new line with a dash and the first has none.
            string body = String.Join(System.Environment.NewLine + "- ", split);
            StartFormattedProcess("feedback@mail.example", "Report Log", body);
        }

        public static void StartFormattedProcess(object mailTo, object subject, object body)
        {
            // Only the body is escaped; mailTo and subject are formatted into the mailto URI
            // unchanged.
            string escapedBody = Uri.EscapeUriString((string)body);
            Process.Start(String.Format("mailto:{0}?subject={1}&body={2}", mailTo, subject, escapedBody));
        }

        public static void OpenHelpPage(object page)
        {
            OpenUrl(GetWikiPage(page));
        }

        public static string GetWikiPage(object page)
        {
            // WikiBase is used as a format string with the resource language as {0} and the page
            // as {1}.
            return string.Format(QvxApp.OemConfig.WikiBase, AppResources.ResourceLanguage, page);
        }

        public static bool Is64 {
            get {
                // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so this reports the
                // bitness of the process, not of the operating system.
                int size = IntPtr.Size;
                if (size == 8)
                    return true;
                return false;
            }
        }
        public static bool IsWpf { get => Eto.Forms.Application.Instance.Platform.IsWpf; }

        public static bool IsWinForms { get => Eto.Forms.Application.Instance.Platform.IsWinForms; }
        /// <summary>
        /// True when the Eto platform is WPF or WinForms; this is a platform check, not an
        /// operating system check.
        /// </summary>
        public static bool IsWindows { get => IsWpf || IsWinForms; }
        public static bool IsMac { get => Eto.Forms.Application.Instance.Platform.IsMac; }

        public static string AppExePath
        {
            get
            {
                // The folder of the entry assembly, which need not be the current working
                // directory.
                string appPath = Assembly.GetEntryAssembly().Location;
                return Path.GetDirectoryName(appPath);
            }
        }

        public static string FindResourceName(Type type, object name)
        {
            var assembly = type.Assembly;
            // The first manifest name containing name by ContainsCaseInvariant wins when several
            // match. Debug.Assert acts only in debug builds; in release, null is returned when
            // none matches.
            string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(n => n.ContainsCaseInvariant((string)name));
            Debug.Assert(resourceName != null);
            return resourceName;
        }

        public static string ReadEmbeddedResource(Type type, object name)
        {
            string result = null;
            var assembly = type.Assembly;
            // name must be the full manifest resource name, for example one returned by
            // FindResourceName. GetManifestResourceStream returns null for an unknown name, and
            // the StreamReader constructor then throws.
            using (var stream = assembly.GetManifestResourceStream((string)name))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                }
            }
            return result;
        }

        public static string ReleaseNotes
        {
            get
            {
                string html;
                try
                {
                    // The relative path resolves against the current working directory. Any read
                    // failure returns the exception message as the text, so callers always get a
                    // string.
                    html = File.ReadAllText("ReleaseNotes.md", Encoding.Default);
                }
                catch (Exception ex)
                {
                    html = ex.Message;
                }
                return html;
            }
        }

        public static string LicenseText
        {
            get
            {
                string html;
                try
                {
                    // The relative path resolves against the current working directory, and a read
                    // failure returns the exception message as the text.
                    html = File.ReadAllText(string.Format("LICENSE.md", AppResources.ResourceLanguage), Encoding.UTF7);
                }
                catch (Exception ex)
                {
                    html = ex.Message;
                }
                return html;
            }
        }

        static public bool TryResolvePathList(object folder, out string resolved)
        {
            resolved = "";
            try
            {
                // With no version file, the method returns true and resolved stays empty. With the
                // file, resolved becomes the first line naming an existing directory: for lines
                // "A" (missing) and "B" (existing), resolved is "B".
                var fn = Path.Combine((string)folder, "EvraVex_version.txt");
                if (File.Exists(fn))
                {
                    resolved = "";
                    var lines = File.ReadAllLines(fn);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string dir = lines[i];
                        if (!Directory.Exists(dir))
                            continue;
                        resolved = dir;
                        break;
                    }
                    if (string.IsNullOrEmpty(resolved))
                        throw new Exception(string.Format("Wrong Version Definition File {0}: {1}", fn, File.ReadAllText(fn)));
                }
            }
            catch (Exception ex)
            {
                QvxApp.StartCloseTimer(ex.Message);
                return false;
            }
            return true;
        }

        public static void Todo(object message)
        {
            Helper.ShowMessage("TODO: " + (string)message);
        }

        /// <summary>
        /// The program's text stored under key, or the key itself where there is none.
        /// </summary>
        public static string LngTry(string key)
        {
            // A missing key yields null from the resource manager, so the key itself is returned
            // and missing texts appear as their names.
            return AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;
        }

        /// <summary>
        /// Texts of the program read by their names.
        /// </summary>
        public static class LanguageManager
        {
            /// <summary>
            /// nameof gives the property's name as the key, so it must match the resource key
            /// exactly.
            /// </summary>
            public static string GL2Msg => LngTry(nameof(GL2Msg));
        }

        public static bool TryCreateDirectory(object p, string subfolder = "")
        {
            try
            {
                string path;
                if (!string.IsNullOrEmpty(subfolder))
                    path = Path.Combine((string)p, subfolder);
                else
                    path = ((string)p);
                // CreateDirectory also creates missing parent folders and succeeds when the folder
                // already exists; any exception becomes false with no message.
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static bool ConfirmAction(object question, string title = null, MessageBoxDefaultButton defaultanswer = MessageBoxDefaultButton.Yes)
        {
            bool answer = false;
            if (QvxApp.ShutDownNoQuestions)
            {
                return answer;
            }
            else
            {
                // Invoke runs the lambda synchronously on the UI thread, so answer is set before
                // it is returned. Only Yes gives true; the question, shortened by Ellipse to 40
                // characters, is reported with 1 or 0.
                Eto.Forms.Application.Instance.Invoke(() => {
                    if (title == null)
                        title = QvxApp.ActualVersion.Name;
                    if (MessageBox.Show((string)question, title, MessageBoxButtons.YesNo, MessageBoxType.Question, defaultanswer) == DialogResult.Yes)
                    {
                        answer = true;
                    }
                    UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.LogMessageBox, ((string)question).Ellipse(40, false, true), (answer ? 1 : 0), "");
                }
                );
            }
            return answer;
        }

        public static bool AskYesNo(object question, string title = null, MessageBoxDefaultButton defaultanswer = MessageBoxDefaultButton.Yes)
        {
            bool answer = false;
            if (QvxApp.ShutDownNoQuestions)
            {
                return answer;
            }
            else
            {
                Eto.Forms.Application.Instance.Invoke(()
                    => 
                { 
                    if (title == null)
                        title = QvxApp.ActualVersion.Name;
                    // The box shows OK and Cancel buttons, and only OK gives true.
                    if (MessageBox.Show((string)question, title, MessageBoxButtons.OKCancel, MessageBoxType.Question, defaultanswer) == DialogResult.Ok)
                        answer = true;
                    UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.LogMessageBox, ((string)question).Ellipse(40, false, true), (answer ? 1 : 0), "");
                }
                );
            }
            return answer;
        }

        public static DialogResult ShowChoice(object question, string title = null, MessageBoxDefaultButton defaultanswer = MessageBoxDefaultButton.Cancel)
        {
            DialogResult answer = DialogResult.Cancel;
            if (QvxApp.ShutDownNoQuestions)
            {
                return answer;
            }
            else
            {
                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    if(title == null)
                        title = QvxApp.ActualVersion.Name;

                    // The button pressed is returned as is, and its numeric DialogResult value is
                    // reported.
                    answer = MessageBox.Show((string)question, title, MessageBoxButtons.YesNoCancel, MessageBoxType.Question, defaultanswer);

                    UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.LogMessageBox, ((string)question).Ellipse(40, false, true), (int)answer, "");
                }
                );
            }
            return answer;

        }

        public static void ShowException(object exception, bool stacktrace = false, string title = null)
        {
            // AsyncInvoke queues the box and returns at once, so the caller continues before the
            // user sees it. A given title is shown above the message, separated by a blank line.
            Eto.Forms.Application.Instance.AsyncInvoke(() =>
            {
                string message = HelperX.CreateExeptionMessage((Exception)exception, stacktrace, null);
                if (!string.IsNullOrEmpty(title))
                {
                    MessageBox.Show(string.Concat(title, Environment.NewLine, Environment.NewLine, message), MessageBoxType.Error);
                }
                else
                {
                    MessageBox.Show(message, MessageBoxType.Error);
                }
            }
            );
        }

        public static void ShowMessage(object message, MessageBoxType type = MessageBoxType.Information)
        {
            // A null or empty message shows nothing.
            if (string.IsNullOrEmpty((string)message))
                return;
            Eto.Forms.Application.Instance.AsyncInvoke(() 
                => 
                {
                    MessageBox.Show((string)message, "Message", type);
                }
            );
        }

        static public bool WriteLog(object txt)
        {
            string.Concat(string.Format("{0}", DateTime.Now), "\n\n", (string)txt);
            // Returns true in every case.
            return true;
        }
    }
}
