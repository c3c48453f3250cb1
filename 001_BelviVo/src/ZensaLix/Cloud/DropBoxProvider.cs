using GeoJSON.Net.Feature;
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Live.Cloud;
using SimpleAuth;
using SimpleAuth.Providers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace ZensaLix.Cloud
{
    /// <summary>
    /// Connects to a Dropbox account, keeps an app folder at "/gazetteer", and lists, downloads,
    /// uploads and deletes files. Connection state is exposed through Status and StatusText.
    /// </summary>
    public class DropBoxProvider : ICloudServices, IExternalDataProvider
    {
        SimpleAuth.OAuthApi _provider;
        SimpleAuth.OAuthAccount _account;
        ConnectionStatus status_;
        string statustext_;
        string name_;
        string info_;

        /// <summary>
        /// Only the provider changes the status, and each operation sets it on failure.
        /// </summary>
        public ConnectionStatus Status { get => status_; private set { status_ = value; } }
        public string StatusText { get => statustext_; private set { statustext_ = value; } }

        public string Name { get => name_; set { name_ = value; } }
        public string Info => info_;

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        public DropBoxProvider(string parameter)
        {
            Name = "DropBox";

            info_ = "https://www.dropbox.com/home";

            // The scopes must cover every endpoint this class calls: account info read, metadata
            // read and write, and content read and write. A missing scope makes the matching call
            // fail.
            _provider = new DropBoxApi("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET", "http://localhost:7777/", "account_info.read files.metadata.write files.metadata.read files.content.write files.content.read", null);
        }

        public async Task<bool> Connect()
        {
            var sucess = false;

            try
            {
                var account = await _provider.Authenticate();

                _account = account as OAuthAccount;

                // The folder is created before the status becomes Connected. If creation fails,
                // the account stays signed in but Status reads Error.
                await CreateRoot();


                Status = ConnectionStatus.Connected;

                StatusText = "";

                sucess = true;
            }
            catch (TaskCanceledException)
            {
                Status = ConnectionStatus.Disconnected;

                StatusText = "The user has stopped the login process";

                sucess = false;
            }
            catch (Exception ex)
            {
                Status = ConnectionStatus.Error;

                StatusText = ex.CreateExeptionMessage(true, null);

                sucess = false;
            }

            return sucess;
        }

        public void Disconnect()
        {
            Status = ConnectionStatus.Disconnected;

            // This needs _account from an earlier successful Connect. The refresh token is cleared
            // before logout so the account cannot silently sign in again.
            _account.RefreshToken = String.Empty;
            _provider.Logout();
        }
        private async Task CreateRoot()
        {
            // Folder creation runs on a pool thread. Its exceptions surface through the await and
            // reach Connect's general handler.
            await Task.Run(CreateRootFolder);
        }

        /*
         * https://www.dropbox.com/developers/documentation/http/documentation#files-create_folder
         */
        private async Task CreateRootFolder()
        {
            try
            {
                var client = HttpClientWithToken.GetWithToken(_account.Token);

                var createfolderrequest =
                new create_folder_v2_request()
                {
                    path = "/gazetteer",
                };

                var jsonStr = JsonConvert.SerializeObject(createfolderrequest);
                var content = new StringContent(jsonStr, Encoding.UTF8, "application/json");

                var posturi = "https://api.dropboxapi.com/2/files/create_folder_v2";

                var response = await client.PostAsync(posturi, content);


                if (response.IsSuccessStatusCode)
                {

                }
                else
                {
                    // Any 409 response counts as success here, so Connect treats the root folder
                    // as present.
                    if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
                    {
                        // files folder allready exists, no change
                    }
                    else
                    {
                        var error = await response.Content.ReadAsStringAsync();

                        throw new Exception(error);
                    }
               
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Property names are lowercase to match the JSON field names exactly, because Newtonsoft
        /// serializes them as written. The same rule holds for the other request and answer
        /// classes.
        /// </summary>
        public class create_folder_v2_request
        {
            public string path { get; set; }
            /// <summary>
            /// With autorename false, an existing folder produces a conflict response instead of a
            /// second, renamed folder, and the conflict branch below relies on that.
            /// </summary>
            public bool autorename { get; set; } = false;
        }

        public async Task<string> GetAccountInfo()
        {
            var accountinfo = String.Empty;

            // Failures here are also reported only through Status and StatusText. The method then
            // returns an empty string, never null.
            await Task.Run(async () =>
            {
                try
                {
                    var client = HttpClientWithToken.GetWithToken(_account.Token);

                    // This endpoint takes no arguments, so the POST is sent with no body.
                    var response = await client.PostAsync("https://api.dropboxapi.com/2/users/get_current_account", null);

                    if (response.IsSuccessStatusCode)
                    {
                        var account_id = await response.Content.ReadAsStringAsync();

                        var account = JsonConvert.DeserializeObject<get_current_account_answer>(account_id);

                        // The result is the display name, a comma and a space, then the e-mail
                        // address.
                        accountinfo = account.name.display_name + ", " + account.email;
                    }
                    else
                    {
                        throw new Exception(response.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Status = ConnectionStatus.Error;

                    StatusText = ex.CreateExeptionMessage(true, null);
                }
            });

            return accountinfo;
        }


        /// <summary>
        /// Only name.display_name and email are read from this answer.
        /// </summary>
        public class get_current_account_answer
        {
            public string account_id { get; set; }
            public Name name { get; set; }
            //The account's registered email address.
            public string email { get; set; }
            public bool email_verified { get; set; }
            public bool disabled { get; set; }
            public string country { get; set; }
            public string locale { get; set; }
            public string referral_link { get; set; }
            public bool is_paired { get; set; }
            public Account_Type account_type { get; set; }
            public Root_Info root_info { get; set; }
            public class Name
            {
                public string given_name { get; set; }
                public string surname { get; set; }
                public string familiar_name { get; set; }
                public string display_name { get; set; }
                public string abbreviated_name { get; set; }
            }

            public class Account_Type
            {
                public string tag { get; set; }
            }

            public class Root_Info
            {
                public string tag { get; set; }
                public string root_namespace_id { get; set; }
                public string home_namespace_id { get; set; }
            }
        }



        /*
  * https://www.dropbox.com/developers/documentation/http/documentation#files-list_folder
  */
        public async Task<List<FileProperties>> GetFiles(Subtype subtype)
        {
            // Failures do not throw. They set Status and StatusText and return whatever was
            // collected so far, so an empty list can mean either no matching files or an error.
            var files = new List<FileProperties>();

            try
            {
                var client = HttpClientWithToken.GetWithToken(_account.Token);

                var listfolderrequest =
                new list_folder_request()
                {
                    path = "/gazetteer",
                };

                var jsonStr = JsonConvert.SerializeObject(listfolderrequest);
                var content = new StringContent(jsonStr, Encoding.UTF8, "application/json");

                var posturi = "https://api.dropboxapi.com/2/files/list_folder";

                var response = await client.PostAsync(posturi, content);


                if (response.IsSuccessStatusCode)
                {
                    var answer = await response.Content.ReadAsStringAsync();

                    var folderanswer = JsonConvert.DeserializeObject<list_folder_answer>(answer);

                    var list = folderanswer != null ? folderanswer.entries : null;

                    var i = 0;

                    while (i < list.Length)
                    {
                        var entry = list[i];

                        // Only entries whose lowercased path matches the requested subtype are
                        // returned. Everything else in the folder is skipped.
                        if (Filetypes.MatchContent(entry.path_lower, subtype))
                        {
                            // The raw entry travels with the file as its foreign source, so
                            // Download and Delete can later recover its path and name without
                            // listing again.
                            var fileproperties = new FileProperties(
                                entry,
                                entry.name,
                                entry.server_modified,
                                entry.size,
                                false);

                            files.Add(fileproperties);
                        }

                        i++;
                    }

                }
                else
                {
                    throw new Exception(response.ToString());
                }
            }
            catch (Exception ex)
            {
                Status = ConnectionStatus.Error;

                StatusText = ex.CreateExeptionMessage(true, null);
            }

            return files;
        }

        /*
         * https://www.dropbox.com/developers/documentation/http/documentation#files-list_folder
         */
        public class list_folder_request
        {
            public string path { get; set; }
        }


        public class list_folder_answer
        {
            public string cursor { get; set; }
            //If true, then there are more entries available.Pass the cursor to /files/list_folder/continue to retrieve the rest.
            public bool has_more { get; set; }

            //The files and (direct) subfolders in the folder.
            public Entry[] entries { get; set; }

            public class Entry
            {
                public string tag { get; set; }

                //The last component of the path (including extension). This never contains a slash.
                public string name { get; set; }
                //The lowercased full path in the user's Dropbox. This always starts with a slash. This field will be null if the file or folder is contained within a shared folder.
                public string path_lower { get; set; }

                //The cased path to be used for display purposes only. In rare instances the casing will not correctly match the user's filesystem, but this behavior will match the path provided in the Core API v 1, and at least the last path component will have the correct casing. Changes to only the casing of paths won't be returned by list_folder/continue. This field will be null if the file or folder is contained within a shared folder.
                public string path_display { get; set; }

                //A unique identifier for the file. <id> (string) A unique identifier for the file.
                public string id { get; set; }

                //For files, this is the modification time set by the desktop client when the file was added to Dropbox. Since this time is not verified (the Dropbox server stores whatever the desktop client sends up), this should only be used for display purposes (such as sorting) and not, for example, to determine if a file has changed or not.
                public System.DateTime client_modified { get; set; }
                //The last time the file was modified on Dropbox.
                public System.DateTime server_modified { get; set; }
                //Please specify revision in path instead. A unique identifier for the current revision of a file. This field is the same rev as elsewhere in the API and can be used to detect changes and avoid conflicts.
                public string rev { get; set; }
                //The file size in bytes.
                public long size { get; set; }
                public string content_hash { get; set; }
            }
        }


        /*
         * https://www.dropbox.com/developers/documentation/http/documentation#files-download
         */
        public async Task<bool> Download(FileProperties file, string localpath)
        {
            var successfull = false;

            try
            {
                // ForeignSource must hold the Entry that GetFiles stored. Any other object leaves
                // entry null, and the access below throws.
                var entry = file.ForeignSource as list_folder_answer.Entry;

                var client = HttpClientWithToken.GetWithToken(_account.Token);

                var downloadrequest = new list_folder_request() { path = entry.path_display };

                var jsonStr = JsonConvert.SerializeObject(downloadrequest);

                // The download endpoint takes its argument as JSON in the Dropbox-API-Arg header,
                // and the request body stays empty. The JSON has the same shape as the list
                // request, {"path": ...}, which is why that class is reused here.
                client.DefaultRequestHeaders.Add("Dropbox-API-Arg", jsonStr);

                var url = "https://content.dropboxapi.com/2/files/download";
                var response = await client.PostAsync(url, null);


                if (response.IsSuccessStatusCode)

                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        // File.OpenWrite does not truncate an existing file, so a longer old copy
                        // would keep its trailing bytes after a shorter download. Deleting it
                        // first ensures the local file holds exactly the downloaded content.
                        var fullname = System.IO.Path.Combine(localpath, entry.name);

                        if (System.IO.File.Exists(fullname))
                        {
                            System.IO.File.Delete(fullname);
                        }

                        using (var filestream = System.IO.File.OpenWrite(fullname))
                        {
                            await stream.CopyToAsync(filestream);
                        }

                        // The file is marked as downloaded only after the copy has finished and
                        // the write stream is closed.
                        file.SetDownloaded(fullname);
                    }

                    successfull = true;
                }
                else
                {
                    throw new Exception(response.ToString());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return successfull;
        }

        /*
   * https://www.dropbox.com/developers/documentation/http/documentation#files-upload
   */
        public async Task<bool> Upload(string localpathfile)
        {
            var successfull = false;

            try
            {
                    StatusText = "";

                    var client = HttpClientWithToken
                        .GetWithToken(_account.Token);

                    // The upload target is the bare file name under the gazetteer folder. For example,
                    // C:\maps\trip.gpx becomes "/gazetteer/trip.gpx". With mode "add" and autorename true, a
                    // name clash stores the file under a new name instead of overwriting the
                    // existing one.
                    client.DefaultRequestHeaders.Add("Dropbox-API-Arg",
                        JsonConvert.SerializeObject(
                        new upload_file_request() { path = String.Format("/gazetteer/{0}", Path.GetFileName(localpathfile)), mode = "add" }));

                    using (var localstream = File.OpenRead(localpathfile))
                    {
                        using (var content = new StreamContent(localstream))
                        {
                            // The upload endpoint expects the raw file bytes as
                            // application/octet-stream. The file name travels in the header
                            // instead.
                            content.Headers.Add("Content-Type", "application/octet-stream");

                            var url = "https://content.dropboxapi.com/2/files/upload";

                            var response = await client.PostAsync(url, content);

                            if (response.IsSuccessStatusCode)
                            {
                                var successful_result_json = await response.Content.ReadAsStringAsync();

                                var result = JsonConvert.DeserializeObject<upload_file_answer>(successful_result_json);

                                // StatusText receives the name Dropbox actually stored, which can
                                // differ from the local name when autorename applied.
                                StatusText = result.name;

                                successfull = true;
                            }
                            else
                            {
                                throw new Exception(response.ToString());
                            }
                        }
                    }
   
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return successfull;
        }



        public class upload_file_request
        {
            public string path { get; set; }
            public string mode { get; set; }
            public bool autorename { get; set; } = true;
            public bool mute { get; set; } = true;
        }

        public class upload_file_answer
        {
            //Name of the file that was uploaded.
            public string name { get; set; }
            //The lowercased full path in the user's Dropbox. This always starts with a slash. This field will be null if the file or folder is contained within a shared folder.
            public string path_lower { get; set; }
            //The cased path to be used for display purposes only. In rare instances the casing will not correctly match the user's filesystem, but this behavior will match the path provided in the Core API v 1, and at least the last path component will have the correct casing. Changes to only the casing of paths won't be returned by list_folder/continue. This field will be null if the file or folder is contained within a shared folder.
            public string path_display { get; set; }
            //A unique identifier for the file.
            public string id { get; set; }
            //For files, this is the modification time set by the desktop client when the file was added to Dropbox. Since this time is not verified (the Dropbox server stores whatever the desktop client sends up), this should only be used for display purposes (such as sorting) and not, for example, to determine if a file has changed or not.
            public DateTime client_modified { get; set; }
            //The last time the file was modified on Dropbox.
            public DateTime server_modified { get; set; }
            //Please specify revision in path instead. A unique identifier for the current revision of a file. This field is the same rev as elsewhere in the API and can be used to detect changes and avoid conflicts.
            public string rev { get; set; }
            //The file size in bytes.
            public long size { get; set; }
            //A hash of the file content. This field can be used to verify data integrity. For more information see our Content hash page.
            public string content_hash { get; set; }
        }

        /*
        * https://www.dropbox.com/developers/documentation/http/documentation#files-delete
        */

        public async Task<bool> Delete(FileProperties file)
        {
            var successfull = false;

            try
            {
                var entry = file.ForeignSource as list_folder_answer.Entry;

                var client = HttpClientWithToken.GetWithToken(_account.Token);

                // Delete sends {"path": ...} as a JSON body to the api host, unlike Download,
                // which passes it in a header to the content host.
                var deleterequest = new list_folder_request() { path = entry.path_display };

                var jsonStr = JsonConvert.SerializeObject(deleterequest);
                var content = new StringContent(jsonStr, Encoding.UTF8, "application/json");

                var url = "https://api.dropboxapi.com/2/files/delete";
                var response = await client.PostAsync(url, content);


                if (response.IsSuccessStatusCode)
                {
                    successfull = true;
                }
                else
                {
                    throw new Exception(response.ToString());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return successfull;
        }

        // IExternalDataProvider
        Capabilities IExternalDataProvider.Capabilities => (Capabilities)1552;

        async Task IExternalDataProvider.Send(List<IMarkEx> marks)
        {
            // Files are uploaded one at a time. Upload rethrows on failure, so the first failing
            // mark stops the remaining ones.
            foreach (var mark in marks)
            {
                // Each mark must wrap a FileItem, and its Source is the local file path to upload.
                var localpath = (mark.Mark as FileItem).Source;

                await Upload(localpath);
            }
        }

        async Task IExternalDataProvider.Remove(IMarkEx markex)
        {
            // The mark's Properties must come from GetFiles, so that its foreign source is a
            // listing entry.
            var file = (markex.Mark as FileItem).Properties;

            await Delete(file);
        }

        /// <summary>
        /// This provider only sends and removes. Receiving is not offered.
        /// </summary>
        Task<List<IMarkEx>> IExternalDataProvider.Receive()
        {
            throw new NotSupportedException();
        }


        #region FOR FUTURE USE

        public Task<bool> Init(LanraVia.Declares.Clouds.eExport which_cloud, ReportProgressDelegate reportprogress)
        {
            throw new NotSupportedException();
        }

        public LoginStatus CheckLoginSuccess(string received)
        {
            throw new NotSupportedException();
        }

        public Providers Provider => throw new NotSupportedException();

        public string RefreshToken => throw new NotSupportedException();
        #endregion
    }
}
