/*
 * Copies media files from a fixed root folder tree into date- and type-sorted folders beneath that
 * same root. It first prints one count per distinct file extension. It then sorts each file by its
 * lowercase extension into one of two media groups, or skips it. For the first group, an EXIF date
 * can stand in for the file's creation time. The date picks a dated folder and the group picks a
 * subfolder. Totals for files found, copied and skipped are printed at the end.
 */
using LanraVia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MeltaLia
{
    public class OrganizePhotos
    {
        /// <summary>
        /// Paths are equal when their extensions match ignoring case. GetHashCode hashes the
        /// lowercased extension so that equal paths also hash alike, which Distinct relies on.
        /// </summary>
        public class SameExtension : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                var ex = Path.GetExtension(x).ToLower();
                var ey = Path.GetExtension(y).ToLower();
                return ex.EqualCaseInvariant(ey);
            }

            public int GetHashCode(string obj)
            {
                return Path.GetExtension(obj).ToLower().GetHashCode();
            }
        }

        /// <summary>
        /// Every message, folder name, extension and date format below comes from this index
        /// lookup.
        /// </summary>
        internal static string ResolveText(int index)
        {
            return Imaging.StringResources.aJl2(index);
        }

        public static void CopyByDate()
        {
            var path = (string)"/home/pat/photos/2016/2016-08-18/";
            Console.WriteLine(ResolveText(316) + path);
            // The file list is taken once, before any copying, so copies made under the same root
            // are not picked up again in this run.
            var files = Directory.GetFiles(path, (string)"*.*", SearchOption.AllDirectories);

            var countFiles = files.Length;

            // Distinct keeps the first path for each extension, so the loop runs once per
            // extension; for example, a.JPG and b.jpg give one pass.
            using (var enumerator = files.Distinct(new SameExtension()).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var f = enumerator.Current;
                    var ext = Path.GetExtension(f).ToLower();
                    // This counts across the whole list by a case-insensitive suffix match, so it
                    // includes files whose spelling differs only in case.
                    var files2 = files.Where(f2 => f2.EndsWithCaseInvariant(ext)).Count();
                    Console.WriteLine((string)"File Ext: " + ext + ResolveText(380) + files2.ToString());
                }
            }

            var copiedFiles = 0;
            var skippedFiles = 0;

            foreach (var file in files)
            {
                var folder = Path.Combine(path, ResolveText(390));
                // The creation time is the default date; the first media group may replace it
                // below.
                var creationDate = File.GetCreationTime(file);
                string mediaFolder;

                String extensi = Path.GetExtension(file).ToLower();

                if (extensi == ResolveText(414) || extensi == ResolveText(438) || extensi == ResolveText(450)
                    || extensi == ResolveText(486) || extensi == ResolveText(500))
                {
                    var photo = new LanraVia.Db.Photo();

                    MediaDataExtractor.Tools.ExifInfos(file, photo);

                    var photoDate = photo.Datetime;

                    // The EXIF date wins only when its year is 2013 or later, so a missing or
                    // older EXIF date leaves the creation time in place.
                    if (photoDate.Year >= 2013)
                        creationDate = photoDate;

                    mediaFolder = ResolveText(514);
                }
                else if (extensi == ResolveText(426) || extensi == ResolveText(462) || extensi == ResolveText(474))
                {
                    mediaFolder = ResolveText(528);
                }
                else
                {
                    skippedFiles++;
                    continue;
                }

                // Any date still before 2013, from either source, goes into the shared 0000-00-00
                // folder.
                if (creationDate.Year < 2013)
                {
                    folder = Path.Combine(folder, "0000-00-00");
                }
                else
                {
                    folder = Path.Combine(folder, creationDate.ToString(ResolveText(542)));
                }
                folder = Path.Combine(folder, mediaFolder);

                //copy file
                if (!Directory.Exists(folder))
                {
                    Console.WriteLine(ResolveText(588));
                    Console.WriteLine(folder);
                    Directory.CreateDirectory(folder);
                }

                // Strips the root path and turns path separators into underscores, so files from
                // different subfolders get distinct flat names.
                var name = (string)file.Replace(path, "").Replace((string)@"\", (string)"_").Replace((string)"/", (string)"_");
                var destination = Path.Combine(folder, name);

                // Without an overwrite argument, File.Copy throws if the destination already
                // exists, which ends the run.
                File.Copy(file, destination);
                copiedFiles++;
            }

            Console.WriteLine(ResolveText(608) + countFiles.ToString() + ResolveText(638) + copiedFiles.ToString() + ResolveText(662) + skippedFiles.ToString());

            // The pause for a key happens only outside a debugger.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                Console.WriteLine((string)"Press a key to exiT.");
                Console.ReadKey();
            }
        }
    }
}
