/*
 * Exposes a device's FTP server as a cloud service through FtpWebRequest. Connect probes the
 * upload folder with a directory listing. Send uploads each mark's source file into that folder.
 * GetFiles lists the download folder and turns each fixed-column listing line into FileProperties,
 * which Download and Remove then use to fetch or delete files by name. Every operation builds a
 * fresh request in CreateFtpWebRequest, and listing or delete replies are read line by line in
 * SendCommandAndGetAnswers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Declares;
using LanraVia.Declares.Clouds;
using LanraVia.Files;
using LanraVia.Live.Cloud;

namespace ZensaLix.Cloud
{
    public class FtpClient : ICloudServices, IExternalDataProvider
    {
        private string _ip_port;
        /// <summary>
        /// Set only by a successful Connect, so it stays null until then and keeps its last value
        /// after a later failed Connect.
        /// </summary>
        private string _account;

        /// <summary>
        /// The device's FTP server at ip_port ("address:port").
        /// </summary>
        public FtpClient(string ip_port)
        {
            _ip_port = ip_port;
            name = "FTP";
        }


        #region properties + fields

        private ConnectionStatus status;
        /// <summary>
        /// Only Connect changes this, so it holds the enum's default value until the first Connect
        /// attempt.
        /// </summary>
        public ConnectionStatus Status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.status; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.status = value; }
        }

        private string statusText;
        public string StatusText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.statusText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.statusText = value; }
        }

        private string name;
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.name = value; }
        }

        private readonly string info;
        public string Info
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.info; }
        }

        private readonly Capabilities capabilities;
        /// <summary>
        /// Explicit implementation, so this is reachable only through an IExternalDataProvider
        /// reference.
        /// </summary>
        Capabilities IExternalDataProvider.Capabilities
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.capabilities; }
        }

        #endregion

        #region Code not touched

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        #endregion

        #region Communictation

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> Connect()
        {
            try
            {

                // The listing result is discarded; the request serves only as a reachability and
                // login probe, and any failure lands in the catch below.
                FtpWebRequest ftprequest = CreateFtpWebRequest(Invariants.eForUpload + "/", WebRequestMethods.Ftp.ListDirectoryDetails);

                await SendCommandAndGetAnswers(ftprequest);

                Status = ConnectionStatus.ONLINE;

                _account = _ip_port + Invariants.eHardCodedFtpAccountName;

                return true;

            }
            catch (Exception e)
            {
                Status = ConnectionStatus.ERROR;
                // The exception is not rethrown: callers get false and must read Status and
                // StatusText for the reason.
                StatusText = HelperX.CreateExeptionMessage(e, false, this.Name + Invariants.eHardCodedFtpErrorOnConnectionTo + _ip_port);
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Disconnect()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> GetAccountInfo()
        {
            return _account;
        }

        #endregion

        #region Send

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Send(List<IMarkEx> marks)
        {
            // Uploads run one after another; an exception on one mark stops the rest. Each Mark is
            // expected to be a FileItem, since the cast result is used without a null check.
            foreach (IMarkEx mark in marks)
                await Upload((mark.Mark as FileItem).Source);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Remove(IMarkEx markex)
        {
            // Deletes in the download folder by the name held in the file's Properties.
            await this.Delete((markex.Mark as FileItem).Properties);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<List<IMarkEx>> Receive()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Other Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<List<FileProperties>> GetFiles(Subtype subtype)
        {
            List<FileProperties> files = new List<FileProperties>();

            try
            {
                FtpWebRequest ftprequest = CreateFtpWebRequest(Invariants.eForDownload + "/", WebRequestMethods.Ftp.ListDirectoryDetails);

                // Blank reply lines are already dropped by SendCommandAndGetAnswers; lines Convert
                // cannot parse come back null and are skipped.
                foreach (string line in await SendCommandAndGetAnswers(ftprequest))
                {
                    FileProperties properties = Convert(line);

                    if (properties != null && Filetypes.MatchContent(properties.Name, subtype))
                        files.Add(properties);
                }

                return files;

            }
            catch (Exception e)
            {
                throw;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> Upload(string localpathfile)
        {
            // No path sets this to false, so Upload returns true both after a full copy and after
            // either of the two server errors caught below; any other error propagates.
            bool dorename = true;

            try
            {
                // Only the local file name is kept, so the remote file lands directly in the
                // upload folder whatever the local directory was.
                FtpWebRequest ftprequest = CreateFtpWebRequest(Invariants.eForUpload + "/" + Path.GetFileName(localpathfile), WebRequestMethods.Ftp.UploadFile);

                using (Stream requestStream = await ftprequest.GetRequestStreamAsync())
                using (FileStream fileStream = File.OpenRead(localpathfile))
                {
                    await fileStream.CopyToAsync(requestStream);
                }
            }
            catch (Exception e)
            {
                if (e.Message.ContainsCaseInvariant("550 The process cannot access the file because it is being used by another process."))
                    dorename = true;
                else if (e.Message.ContainsCaseInvariant("Remote file already exists"))
                    dorename = true;
                else
                    throw;
            }
            return dorename;
        }

        #region generic methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> Delete(FileProperties file)
        {
            bool success = true;

            try
            {
                // Unlike Connect, failures propagate to the caller; true is returned only when the
                // server accepted the delete.
                FtpWebRequest ftprequest = CreateFtpWebRequest(Invariants.eForDownload + "/" + file.Name, WebRequestMethods.Ftp.DeleteFile);

                await SendCommandAndGetAnswers(ftprequest);
            }
            catch (Exception e)
            {
                throw;
            }

            return success;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> Download(FileProperties file, string localpath)
        {
            string mice_filename = "";

            try
            {
                FtpWebRequest ftprequest = CreateFtpWebRequest(Invariants.eForDownload + "/" + file.Name, WebRequestMethods.Ftp.DownloadFile);

                WebResponse response = await ftprequest.GetResponseAsync();
                using (Stream source = response.GetResponseStream())
                {
                    // The server-supplied name goes through CombineInsideFolder, so a name that
                    // resolves outside localpath throws before anything is written.
                    mice_filename = CombineInsideFolder(localpath, file.Name);

                    // File.OpenWrite does not truncate an existing file, so without this delete a
                    // shorter download would leave stale trailing bytes.
                    if (File.Exists(mice_filename))
                        File.Delete(mice_filename);

                    using (FileStream target = File.OpenWrite(mice_filename))
                    {
                        await source.CopyToAsync(target);
                    }

                    file.SetDownloaded(mice_filename);
                }
                response.Close();

                return true;
            }
            catch (Exception e)
            {
                // Recovers when the local file already has the expected size. For example, a
                // 1024-byte file with SizeBytes 1024 returns true despite the error. If the
                // failure came before the path was built, mice_filename is still empty,
                // File.Exists is false, and the exception is rethrown.
                if (File.Exists(mice_filename))
                {
                    if (new FileInfo(mice_filename).Length == file.SizeBytes)
                        return true;
                }

                throw;

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CombineInsideFolder(string folder, string name)
        {
            // The plain combination is what gets returned; the full-path values below exist only
            // for the containment check.
            string combined = Path.Combine(folder, name);
            string basefull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator stops a sibling such as C:\dl2\x from passing as inside
            // C:\dl.
            string prefix = basefull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basefull : basefull + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(basefull, name));

            // Example: folder C:\dl with name ..\x resolves to C:\x, which lacks the prefix
            // C:\dl\, so an IOException is thrown.
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Invalid remote file name: " + name);

            return combined;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FtpWebRequest CreateFtpWebRequest(string withfolder, string webrequestmethods_ftp)
        {
            // A new request is built per operation because a WebRequest instance can be sent only
            // once.
            FtpWebRequest ftprequest = (FtpWebRequest)WebRequest.Create(Invariants.eHardCodedFtpProtocol + _ip_port + Invariants.eHardCodedFtpUser + withfolder);
            ftprequest.Credentials = new NetworkCredential(Invariants.eHardCodedFtpAccount, "");
            ftprequest.UsePassive = true;
            ftprequest.Method = webrequestmethods_ftp;
            // With KeepAlive off, each request opens and closes its own control connection, so no
            // session state carries over between calls.
            ftprequest.KeepAlive = false;
            ftprequest.Timeout = 5000;

            return ftprequest;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<List<string>> SendCommandAndGetAnswers(FtpWebRequest ftprequest)
        {
            List<string> answer = new List<string>();

            // GetResponse is synchronous, so it runs on a thread-pool thread; an exception thrown
            // there surfaces at this await in the caller.
            await Task.Run(() =>
            {
                try
                {
                    using (StreamReader response = new StreamReader(ftprequest.GetResponse().GetResponseStream()))
                    {
                        while (!response.EndOfStream)
                        {
                            string line = response.ReadLine();

                            if (!string.IsNullOrEmpty(line))
                                answer.Add(line);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw;
                }
            });

            return answer;
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FileProperties Convert(string line)
        {
            FileProperties file = null;

            try
            {
                // Lengths above 57 guarantee the fixed slices at 29, 43 and 56 fit and that at
                // least two characters remain for the name.
                if (line.Length>57)
                {
                    // Despite the variable name, the text in columns 29 to 41 is parsed as the
                    // file size below.
                    object permission = line.Substring(29, 13).Trim();
                    string isDirectory = (string)line.Substring(43, 13).Trim();
                    string name = (string)(line.Substring(56)).Trim();
                    // If the text is not a number, TryParse leaves size at 0.
                    long.TryParse((string)permission, out long size);
                    DateTime dt = DateTime.Now;

                    try
                    {
                        // Date texts containing eForTest are prefixed with eDateTimeExtendedFormat
                        // before parsing with the matching format; either parse failing leaves the
                        // current time as the date.
                        if (isDirectory.Contains(Invariants.eForTest))
                            dt = DateTime.ParseExact(Invariants.eDateTimeExtendedFormat + isDirectory, Invariants.eDateTimeWhatRemainsToParse, CultureInfo.InvariantCulture);
                        else
                            dt = DateTime.ParseExact(isDirectory, Invariants.eDateTimeFormat, CultureInfo.InvariantCulture);
                    }
                    catch (Exception exc)
                    {
                        // dt already set
                    }

                    // Any exception while slicing or constructing makes the outer catch swallow
                    // it, so the method returns null and GetFiles skips the line.
                    file = new FileProperties(null, name, dt, size, false);
                }
            }
            catch (Exception e)
            {
            }

            return file;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<bool> Init(eExport which_cloud, ReportProgressDelegate reportprogress)
        {
            // Like Receive and CheckLoginSuccess, this member is not supported by the FTP client
            // and throws.
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LoginStatus CheckLoginSuccess(string received)
        {
            throw new NotSupportedException();
        }
        
        #endregion
    }
}
