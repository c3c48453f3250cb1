/*
 * Builds authenticated order-list URLs for the map shop servers, fetches the customer's file list
 * through QvFiles and filters it by module id, and rewrites a fetched list for display. The three
 * server descriptors are static and shared, so setting credentials on one changes its Url for
 * every later caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;

using LanraVia.Localization;

namespace LanraVia.Packages;

public static class QvShopCommercialMaps
{
    /// <summary>
    /// Set by ModifyFileList to whether the processed list's name contains "error".
    /// </summary>
    public static bool LastError = false;

    /// <summary>
    /// Status given to entries that are not downloadable in ModifyFileList.
    /// </summary>
    public static string STATUSORDERED = "ordered";

    private static readonly string ApiKey;

    public static QvFiles.Server MyQvShopMapsServer;
    public static QvFiles.Server QvxmShopMapsServer;
    public static QvFiles.Server DownloadableMaps;


    /// <summary>
    /// Sets credentials on the shared MyQvShopMapsServer, fetches its list with a progress callback
    /// that never cancels, and returns matching entries; null when no list comes back, empty when
    /// none match.
    /// </summary>
    public static async Task<List<QvFiles.File>> OnlineCheckModule(string moduleid, User.Authentification user)
    {
        QvFiles.Server server = MyQvShopMapsServer;
        server.SetAuthentification(user);
        var files = new QvFiles();
        var list = await files.GetFiles(server, delegate (string message, eReportStatus status, int progress)
        {
            return true;
        });

        return list?.Files.Where(f => f.ModuleID == moduleid).ToList();
    }

    /// <summary>
    /// Same fetch as OnlineCheckModule, but only reports whether any entry matches; a missing list
    /// gives false.
    /// </summary>
    public static async Task<bool> OnlineCheckMap(string moduleid, User.Authentification user)
    {
        QvFiles.Server server = MyQvShopMapsServer;
        server.SetAuthentification(user);
        var files = new QvFiles();
        var list = await files.GetFiles(server, delegate (string message, eReportStatus status, int progress)
        {
            return true;
        });

        if (list == null) return false;
        var li = list.Files.Find(f => f.ModuleID == moduleid);
        return li != null;
    }

    /// <summary>
    /// Fills UrlBase1 through string.Format with ApiKey, username and password as arguments 0, 1
    /// and 2, and stores the result as Url.
    /// </summary>
    public static void SetAuthentification(this QvFiles.Server server, User.Authentification user)
    {
        string tmp = string.Format(server.UrlBase1, ApiKey, user.Username, user.Password);
        server.Url = tmp;
    }

    /// <summary>
    /// Switches the query to a Base64 password parameter and passes the password Base64-encoded.
    /// </summary>
    public static void SetAuthentification64(this QvFiles.Server server, User.Authentification user)
    {
        string urlBase2Base64 = server.UrlBase1.Replace("iB=usernameB&iC=passwordB", "iB=usernameB&iC=passwordBase64");
        string passwordBase64 = Extensions.Base64Encode(user.Password);
        string tmp = string.Format(urlBase2Base64, ApiKey, user.Username, passwordBase64);
        server.Url = tmp;
    }

    /// <summary>
    /// Acts only on MyQvShopMaps servers with a non-null list. Each incoming file is matched by
    /// ModuleID against the server's own FileList; unmatched files are dropped, and the server's
    /// entries, not the incoming ones, form the new list.
    /// </summary>
    public static void ModifyFileList(this QvFiles.Server server, QvFiles.FileList filelist)
    {
        if (server.Type == QvFiles.Server.Types.MyQvShopMaps)
        {
            if (filelist != null)
            {
                List<QvFiles.File> newfiles = new List<QvFiles.File>();
                foreach (QvFiles.File file in filelist.Files)
                {
                    QvFiles.File current = server.FileList.Files.Find(x => x.ModuleID == file.ModuleID);
                    if (current != null)
                    {
                        if (file.Status == "downloadable")
                        {
                            // Guard against double prefixing: a relative "maps/a.qvc" becomes
                            // UrlBase2 + "maps/a.qvc" only once.
                            if (!current.Url.StartsWith(server.UrlBase2))
                            {
                                current.Url = server.UrlBase2 + current.Url;
                            }
                        }
                        else
                        {
                            current.Status = STATUSORDERED;
                            current.Url = "";
                        }
                        current.Info = current.ModuleID + " - " + current.Info;
                        newfiles.Add(current);
                    }
                }
                filelist.Files = newfiles;
                if (filelist.Files.Count > 0)
                {
                    // A non-empty result shows the localized results text with the list name; an
                    // empty one shows just the name.
                    filelist.Info = string.Format(AppResources.QvShopResults, filelist.Name);
                }
                else
                {
                    filelist.Info = filelist.Name;
                }
                LastError = filelist.Name.Contains("error");
            } // filelist
        } // if MyQvShopMaps
    }
    static QvShopCommercialMaps()
    {
       LastError = false;
       STATUSORDERED = "ordered";
       ApiKey = "YOUR_API_KEY";
       MyQvShopMapsServer = new QvFiles.Server()
           {
               Name = AppResources.QvShopMyMaps,
               Type = QvFiles.Server.Types.MyQvShopMaps,
               UrlBase1 = "https://shop.mapvendor.example/customerOrders.php?iS=jss&iA=@1&iB=@2&iC=@3",
               UrlBase2 = "https://www.mapvendor.example/",
           };

       QvxmShopMapsServer = new QvFiles.Server()
           {
               Name = AppResources.QvShopMyMaps,
               Type = QvFiles.Server.Types.QvxmShopMaps,
               UrlBase1 = "https://shop.mapvendor.example/customerOrders.php?iS=jss&iA=@1&iB=@2&iC=@3",
               UrlBase2 = "https://www.mapvendor.example/",
           };

       // Built from MyQvShopMapsServer.UrlBase2, so that server must be assigned first.
       DownloadableMaps = new QvFiles.Server()
           {
               Name = "",
               Url = MyQvShopMapsServer.UrlBase2 + "customer/sites/files/website_assets/products/samples/Germany.qvc"
           };
    }


}
