using System;
using System.IO;
using QvxWin.Files;
using Xunit;

namespace BelviVo.Tests
{
    public class FileOperationsTests
    {
        [Fact]
        public void CopiesMovesAndDeletesToTheRecycleBin()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fops" + Guid.NewGuid().ToString("N"));
            string trash = Path.Combine(dir, "data");
            string oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", trash);
            try
            {
                var ops = new WindowsFileOperations();
                string source = Path.Combine(dir, "tour.gpx");
                File.WriteAllText(source, "<gpx/>");

                // The copy makes the destination folder; a second copy without overwrite is refused.
                string copy = Path.Combine(dir, "sub", "tour.gpx");
                Assert.Equal(bool.TrueString, ops.CopyFile(source, copy, false, false));
                Assert.True(File.Exists(source));
                Assert.Equal(bool.FalseString, ops.CopyFile(source, copy, false, false));

                string moved = Path.Combine(dir, "moved.gpx");
                Assert.Equal(bool.TrueString, ops.CopyFile(copy, moved, true, false));
                Assert.False(File.Exists(copy));

                ops.DeleteToTrashbin(moved);
                Assert.False(File.Exists(moved));
                if (!OperatingSystem.IsWindows())
                {
                    Assert.Equal("<gpx/>", File.ReadAllText(Path.Combine(trash, "Trash", "files", "moved.gpx")));
                    Assert.Contains("Path=", File.ReadAllText(Path.Combine(trash, "Trash", "info", "moved.gpx.trashinfo")));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
                Directory.Delete(dir, true);
            }
        }
    }
}
