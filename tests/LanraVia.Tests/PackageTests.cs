using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;
using LanraVia.Db;
using LanraVia.Packages;
using Xunit;

namespace LanraVia.Tests
{
    public class PackageTests
    {
        /// <summary>The program's data folders as plain folders under one root (test helper).</summary>
        public class LocalFolders : DispatchProxy
        {
            string _root;

            public static IAllDatatabases Create(string root)
            {
                var folders = Create<IAllDatatabases, LocalFolders>();
                ((LocalFolders)(object)folders)._root = root;
                return folders;
            }

            protected override object Invoke(MethodInfo method, object[] a)
            {
                switch (method.Name)
                {
                    case "get_RootFolderPackages": return _root;
                    case "GetFileExists": return File.Exists((string)a[0]);
                    case "GetReadFileStream": return Task.FromResult<Stream>(File.OpenRead((string)a[0]));
                    case "GetDirExist":
                        if ((bool)a[1]) Directory.CreateDirectory((string)a[0]);
                        return Directory.Exists((string)a[0]);
                    case "GetFiles": return Directory.GetFiles((string)a[0], (string)a[1]).ToList();
                    case "DeleteFile": File.Delete((string)a[0]); return true;
                    case "DeleteFolder": Directory.Delete((string)a[0], (bool)a[1]); return true;
                    default: throw new NotSupportedException(method.Name);
                }
            }
        }

        static void WriteInfo(Stream stream, PackageInfo info)
        {
            using (stream) new XmlSerializer(typeof(PackageInfo)).Serialize(stream, info);
        }

        [Fact]
        public async Task PackageIsOpenedCheckedAndRemoved()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(root);
            var qmp = Path.Combine(root, "alps.qmp");
            using (var zip = ZipFile.Open(qmp, ZipArchiveMode.Create))
            {
                using (var s = zip.CreateEntry("Alps/Alps.qmv").Open()) s.Write(new byte[100], 0, 100);
                WriteInfo(zip.CreateEntry("Alps.xml").Open(), new PackageInfo { MyDataMapTable = "Maps" });
            }
            PackageManager.AnalyzeQmp(qmp, out long size, out var files);
            Assert.Equal(new[] { "Alps.qmv", "Alps.xml" }, files);
            Assert.True(size > 100);

            var packages = new PackageManager(LocalFolders.Create(root), (text, status, percent) => true);
            await packages.OpenPackage(qmp);
            Assert.Equal("Maps", packages.Info.MyDataMapTable);
            packages.Dispose();

            // installed on the 1st of March: a package of April is an update, one of February not
            var folder = packages.GetDestPath("maps/alps.qmv", true);
            Assert.Equal(Path.Combine(root, "Alps"), folder);
            WriteInfo(File.Create(Path.Combine(folder, "Alps.xml")), new PackageInfo { DateInstalled = new DateTime(2026, 3, 1) });
            File.WriteAllBytes(Path.Combine(folder, "Alps.qmv"), new byte[10]);
            var april = new QvFiles.File { Url = "maps/alps.qmv", SizeMB = 5, Date = new DateTime(2026, 4, 1) };
            var february = new QvFiles.File { Url = "maps/alps.qmv", SizeMB = 5, Date = new DateTime(2026, 2, 1) };
            var link = new QvFiles.File { Url = "maps/alps.qmv", SizeMB = 0 };
            // a manager whose first call is the status check reads the installed info as well
            var first = new QvFiles.File { Url = "maps/alps.qmv", SizeMB = 5, Date = new DateTime(2026, 4, 1) };
            await new PackageManager(LocalFolders.Create(root), (text, status, percent) => true).CheckPackageStatus(first);
            Assert.Equal(PackageManager.eNewPackageStatus.UPDATE, first.VersionInfo);
            await packages.CheckPackageStatus(april);
            await packages.CheckPackageStatus(february);
            await packages.CheckPackageStatus(link);
            Assert.Equal(PackageManager.eNewPackageStatus.UPDATE, april.VersionInfo);
            Assert.Equal(PackageManager.eNewPackageStatus.INSTALLED, february.VersionInfo);
            Assert.Equal(PackageManager.eNewPackageStatus.Link, link.VersionInfo);

            Assert.Equal(2, packages.GetInstalledFiles("maps/alps.qmv").Count);
            Assert.Null(packages.DeleteFiles("maps/alps.qmv"));
            Assert.False(Directory.Exists(folder));
            Assert.Null(packages.GetInstalledFiles("maps/alps.qmv"));
            Directory.Delete(root, true);
        }

        [Fact]
        public async Task ArchiveWithFolderEntriesIsUnpacked()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(root);
            var zipfile = Path.Combine(root, "theme.zip");
            using (var zip = ZipFile.Open(zipfile, ZipArchiveMode.Create))
            {
                zip.CreateEntry("theme/");
                using (var s = zip.CreateEntry("theme/theme.xml").Open()) s.Write(new byte[10], 0, 10);
            }
            Assert.True(await PackageManager.UnpackAll(zipfile, root, (text, status, percent) => true));
            Assert.Equal(new[] { Path.Combine(root, "theme.xml") }, PackageManager.FilesUnpacked);
            Directory.Delete(root, true);
        }

        [Fact]
        public void ExportedMarksAreReadBackForTheImport()
        {
            // The package export writes the marks as JSON; the package import reads such a file
            // back into a selection of marks with their wrappers.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            var wp = new Waypoint { Name = "Hut", Lat = 47.25, Lon = 11.5 };
            var route = new RouteEx(new Route { Name = "Tour" }, null);
            for (int i = 0; i < 3; i++) route.RWPs.Add(new RouteWaypoint { Lat = 47 + i * 0.01, Lon = 11 });
            var track = new TrackEx(new Track { Name = "Walk" }, null);
            foreach (var lat in new double?[] { 47, 47.001, null, 47.002 })
                track.AddPoint(lat == null ? null : new Trackpoint { Lat = lat.Value, Lon = 11 });
            PackageManager.Export(new Selection(new IMarkEx[] { new WaypointEx(wp, null), route, track }), file);
            string json;
            using (var zip = ZipFile.OpenRead(file))
            using (var reader = new StreamReader(zip.Entries.Single().Open()))
                json = reader.ReadToEnd();
            File.Delete(file);

            var read = Selection.FromJson(json);
            var back = Assert.IsType<WaypointEx>(read[0]);
            Assert.Equal("Hut", back.Mark.Name);
            Assert.Equal(47.25, ((Waypoint)back.Mark).Lat);
            Assert.True(read.IsBasicDatabaseMarkNew);
            // the route's points and the track's segments come along
            Assert.Equal(new[] { 3, 2, 3 }, new[] { ((RouteEx)read[1]).RWPs.Count, ((TrackEx)read[2]).Track.Count, ((TrackEx)read[2]).CountPoints() });
        }
    }
}
