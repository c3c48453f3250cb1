/*
 * Describes a file that is either on disk, known by its path, or held by another source object,
 * together with its name, last write time, size and read-only state. Each constructor fills only
 * some of these, and the rest keep their defaults, such as a null path or a zero size. Info and
 * ToString turn the properties into text. The format lookup takes the local path's extension and
 * finds a matching entry in the Filetypes catalogue.
 */
using System;
using System.IO;
using LanraVia.Geo;

namespace LanraVia.Files
{
    
    public class FileProperties
    {
        
        public string Name { get; }
        
        public string LocalPathFile { get; private set;}
        
        public DateTime LastTimeWriteUtc { get; }
        
        public long SizeBytes { get; }
        
        public object ForeignSource { get; }

        
        public bool ReadOnly { get; set; }
 

        /// <summary>
        /// Only the size is set, so Name and LocalPathFile stay null and the write time stays at
        /// its default.
        /// </summary>
        public FileProperties(long sizebytes)
        {
            SizeBytes = sizebytes;
        }

        /// <summary>
        /// The name is the path's file name without extension, so "C:\maps\a.qvm" gives "a".
        /// </summary>
        public FileProperties(string localfilename)
        {
            Name = Path.GetFileNameWithoutExtension(localfilename);
            LocalPathFile = localfilename;
        }

        public FileProperties(bool isreadonly)
        {
            ReadOnly = isreadonly;
        }

        /// <summary>
        /// Records where the file now lies locally and leaves Name as it was, so Info and the
        /// format lookup then use this path.
        /// </summary>
        public void SetDownloaded(string dest)
        {
            LocalPathFile = dest;
        }

        public FileProperties(string localfilename, DateTime lasttimewriteutc, long sizebytes, bool isreadonly)
        {
            Name = Path.GetFileNameWithoutExtension(localfilename);
            LocalPathFile = localfilename;
            LastTimeWriteUtc = lasttimewriteutc;
            SizeBytes = sizebytes;
            ReadOnly = isreadonly;
        }

        
        /// <summary>
        /// LocalPathFile stays null here, so Info shows Name, and the format lookup matches against
        /// an empty string.
        /// </summary>
        public FileProperties(object foreignsource, string name, DateTime lasttimewriteutc, long sizebytes, bool isreadonly)
        {
            ForeignSource = foreignsource;
            Name = name;
            LastTimeWriteUtc = lasttimewriteutc;
            SizeBytes = sizebytes;
            ReadOnly = isreadonly;
        }

        public string Info()
        {
            // Shows the local path when there is one and otherwise the bare name.
            var fpath = !string.IsNullOrEmpty(LocalPathFile) ? LocalPathFile : Name;

            // A zero size leaves out the size part, which happens for objects built from a path or
            // a read-only flag alone.
            if(SizeBytes == 0)
                return $"{fpath}{Environment.NewLine}{LastTimeWriteUtc.ToLocalTime()}";

            return $"{fpath}{Environment.NewLine}{LastTimeWriteUtc.ToLocalTime()}, {Units.FormatSizeMem(SizeBytes)}";
        }

        /// <summary>The catalogue's entry for the extension of the local file, the first one that fits.</summary>
        private Filetype Format => Filetypes.All.Find(t => Filetypes.MatchExtension(LocalPathFile ?? "", "." + t.Extension));

        /// <summary>The datatype the catalogue opens the file as first (a database for QVMDB); None when unknown.</summary>
        public Db.EnumsConsts.eDatatypes DatatypeDatabaseFile => Format?.Datatypes.Count > 0 ? Format.Datatypes[0] : Db.EnumsConsts.eDatatypes.None;

        /// <summary>The catalogue's name of the file's format; null when unknown.</summary>
        public string Provider => Format?.Name;

        /// <summary>
        /// Unlike Info, this prints the stored UTC time without converting it to local time.
        /// </summary>
        public override string ToString()
        {
            return $"{LastTimeWriteUtc}, {SizeBytes}, {Name}";
        }
    }
}
