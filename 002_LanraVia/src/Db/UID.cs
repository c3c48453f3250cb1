/*
 * Identifies a mark by where it lives and which rows it maps to. The location is a database or
 * folder path, or a synthetic "Connection|" or "GPS-Devices|" string. The row is given by
 * datatype, category ID, own ID and parent ID. Create(IMarkEx) builds a UID from a live mark, and
 * ToString turns it into a pipe-separated string. Create(string) parses that string back, mapping
 * the path through Rootfolder. Parent walks one level up the hierarchy: point to track or route,
 * item to category, category to database, and database to folder or connection. IsChildOf and
 * IsEqual compare two UIDs for tree and selection logic.
 */
using LanraVia.Files;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace LanraVia.Db
{
    /// <summary>
    /// Unique ID of a markex.
    /// </summary>
    public class UID
    {
        public string Path;
        public int IdParent;
        public int IdCat;
        public int Id;
        /// <summary>
        /// Holds markex.ID from Create(IMarkEx). When it is nonzero, IsEqual matches on it alone.
        /// ToString writes it only for UIDs with both Id and IdCat zero, and Create(string) never
        /// reads it back.
        /// </summary>
        public long IdTmp;
        public EnumsConsts.eDatatypes Datatype;

        public static UID Empty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new UID(); }
        }

        public bool IsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (!string.IsNullOrEmpty(Path) || Datatype > EnumsConsts.eDatatypes.Nothing); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UID()
        {
            Path = string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsChildOf(UID otheruid)
        {
            // The path test is a case-insensitive substring check, not an exact match. A file
            // whose path contains the other path passes this step. Marks under a "GPS-Devices"
            // path are the one exception: they are children of any GpsDevice UID.
            if (otheruid.Path != null && !Path.ContainsCaseInvariant(otheruid.Path))
            {
                if (Path.Contains("GPS-Devices") && otheruid.Datatype == EnumsConsts.eDatatypes.GpsDevice)
                    return true;
                return false;
            }
            // Once a category is given, the paths must match exactly, so a substring match alone
            // isn't enough.
            if (otheruid.IdCat != 0 && !otheruid.Path.Equals(Path))
                return false;
            if (otheruid.IdCat != 0 && IdCat != 0 && otheruid.IdCat != IdCat)
                return false;
            // Example: a trackpoint with IdCat 2 and IdParent 5 is a child of the track UID with
            // the same Path, IdCat 2 and Id 5. It is not a child of the bare database UID, because
            // that UID's Id is 0, not 5.
            if (IdParent != 0 && otheruid.Id != IdParent)
                return false;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEqual(UID otheruid)
        {
            // A nonzero IdTmp match short-circuits. Otherwise the path (current culture,
            // case-insensitive), every ID and the datatype must all agree, and IdTmp is ignored.
            if (IdTmp != 0 && otheruid != null && otheruid.IdTmp == this.IdTmp)
                return true;
            return otheruid != null && (string.Equals(otheruid.Path, Path, StringComparison.CurrentCultureIgnoreCase)
                && otheruid.IdParent == IdParent && otheruid.IdCat == IdCat && otheruid.Id == Id && otheruid.Datatype == Datatype);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Example: Path "a", Datatype 3, all IDs zero, IdTmp 9 gives "a|3|0|0|0|9". With Id 7
            // it gives "a|3|0|7|0" and IdTmp is dropped.
            if (Id == 0 && IdCat == 0 && IdTmp != 0)
            {
                return Path + "|" + ((int)Datatype) + "|" + IdCat + "|" + Id + "|" + IdParent + "|" + IdTmp;
            }
            return Path + "|" + ((int)Datatype) + "|" + IdCat + "|" + Id + "|" + IdParent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToStringRelativePath(IDbOperations dboperations)
        {
            // Overwrites this UID's own Path with the relative form before formatting, so the
            // object keeps the converted path afterwards.
            Path = Rootfolder.ToQvmPath(Path);
            return ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UID Create(IMarkEx markex)
        {
            try
            {
                var mark = markex.Mark;
                var viewmodel = markex.Viewmodel;
                UID id = new UID();

                id.IdTmp = markex.ID;
                // Each datatype fills different fields. Any exception, such as a mark that isn't
                // an IMarkPoint in the point branches, yields Empty.
                id.Datatype = DbHelper.Datatype(mark);
                if (id.Datatype == EnumsConsts.eDatatypes.Connection)
                {
                    id.Path = "Connection|" + mark.Name;
                }
                else if (id.Datatype == EnumsConsts.eDatatypes.Folder)
                {
                    id.Path = mark.Source;
                }
                else if (id.Datatype == EnumsConsts.eDatatypes.Database)
                {
                    var provider = markex.ExternalDataProvider();
                    if (provider != null)
                        id.Path = System.IO.Path.Combine("Connection", mark.Source, mark.Name);
                    else
                        id.Path = mark.Source;
                }
                else if (id.Datatype == EnumsConsts.eDatatypes.Categorie)
                {
                    // Both IdCat and Id are set to the category's own ID. This matches Parent,
                    // which builds category UIDs the same way from an item's IdCat.
                    id.Path = viewmodel?.Path;
                    id.IdCat = mark.Id;
                    id.Id = mark.Id;
                }
                else if (id.Datatype == EnumsConsts.eDatatypes.GpsDevice)
                {
                    // A GPS device with a source path is recorded as a Database at that path. Only
                    // a device without one gets the synthetic "GPS-Devices|" path.
                    if (!string.IsNullOrEmpty(mark.Source))
                    {
                        id.Datatype = EnumsConsts.eDatatypes.Database;
                        id.Path = mark.Source;
                    }
                    else
                        id.Path = "GPS-Devices|" + mark.Name;
                }
                else if (id.Datatype == EnumsConsts.eDatatypes.Trackpoint)
                {
                    id.Path = viewmodel?.Path;
                    id.Id = mark.Id;
                    id.IdParent = (mark as IMarkPoint).IdParent;
                    // viewmodel is used without a null check here, so a null view model throws and
                    // Create returns Empty.
                    Track track = viewmodel.GetTrack(id.IdParent);
                    if (track != null) id.IdCat = track.IdCat;
                }
                else if (id.Datatype == EnumsConsts.eDatatypes.RouteWP)
                {
                    id.Path = viewmodel?.Path;
                    id.Id = mark.Id;
                    id.IdParent = (mark as IMarkPoint).IdParent;
                    Route route = viewmodel.GetRoute(id.IdParent);
                    if (route != null) id.IdCat = route.IdCat;
                }
                else
                {
                    // With no view model, the mark's Source is used, or its Name when Source is
                    // null.
                    if (viewmodel == null)
                        id.Path = markex.Mark.Source ?? markex.Mark.Name;
                    else
                        id.Path = viewmodel.Path;
                    id.IdCat = mark.IdCat;
                    id.Id = mark.Id;
                }
                return id;
            }
            catch (Exception) { return Empty; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IMarkEx FindMark(string uidstring, List<ViewModel> alldbs)
        {
            if (string.IsNullOrEmpty(uidstring))
                return null;
            var uid = Create(uidstring);
            // Finds the database by exact, case-sensitive path equality. It then looks up uid.Id
            // only through GetRoute, so only routes are found, and null is returned for anything
            // else.
            var db = alldbs.FirstOrDefault(vm => vm.Path == uid.Path);
            if (db != null)
            {
                var found = db.GetRoute(uid.Id);
                if (found != null)
                    return DbHelper.NewMarkEx(found, db, null, null);
            }
            return null;
        }


        public UID Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // Any exception inside the switch also yields Empty.
                    switch (Datatype)
                    {
                        case EnumsConsts.eDatatypes.Trackpoint:
                            return new UID() { Path = Path, Datatype = EnumsConsts.eDatatypes.Track, IdCat = IdCat, Id = IdParent };
                        case EnumsConsts.eDatatypes.RouteWP:
                            return new UID() { Path = Path, Datatype = EnumsConsts.eDatatypes.Route, IdCat = IdCat, Id = IdParent };
                        case EnumsConsts.eDatatypes.Database:
                        case EnumsConsts.eDatatypes.Folder:
                            // Example on Windows: Path "Connection\src\name" gives the directory
                            // "Connection\src", which starts with "Connection" and so becomes a
                            // Connection UID. "C:\data\x.qvm" gives the folder "C:\data". A root
                            // path has no directory, and the result is null rather than Empty.
                            var dirname = System.IO.Path.GetDirectoryName(Path);

                            if (dirname == null)
                                return null;
                            return new UID()
                            {
                                Path = dirname,
                                Datatype = dirname.StartsWith("Connection") ? EnumsConsts.eDatatypes.Connection : EnumsConsts.eDatatypes.Folder
                            };
                        case EnumsConsts.eDatatypes.Connection:
                            return Empty;
                        case EnumsConsts.eDatatypes.GpsDevice:
                            return new UID() { Path = "GPS-Devices", Datatype = EnumsConsts.eDatatypes.Folder};
                        case EnumsConsts.eDatatypes.Waypoint:
                        case EnumsConsts.eDatatypes.Route:
                        case EnumsConsts.eDatatypes.Track:
                        case EnumsConsts.eDatatypes.Map:
                        case EnumsConsts.eDatatypes.Drawing:
                        case EnumsConsts.eDatatypes.Project:
                        case EnumsConsts.eDatatypes.Photo:
                            // The category's Id and IdCat are both taken from this item's IdCat,
                            // with the path kept.
                            return new UID() { Path = Path, Id = IdCat, IdCat = IdCat, Datatype = EnumsConsts.eDatatypes.Categorie };
                        case EnumsConsts.eDatatypes.Categorie:
                            return new UID() { Path = Path, Datatype = EnumsConsts.eDatatypes.Database };
                        default:
                            return Empty;
                    }
                }
                catch (Exception) { return Empty; }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UID Create(string uidstring, IDbOperations dboperations_not_used = null)
        {
            if (string.IsNullOrEmpty(uidstring))
                return null;
            UID uid = new UID();
            try
            {
                // Field order is Path, Datatype, IdCat, Id, IdParent. If a field is missing or
                // Datatype isn't an integer, the exception is swallowed and the partly filled UID
                // is returned. Example: "p|3|2|7|0" gives Datatype 3, IdCat 2, Id 7 and IdParent
                // 0.
                string[] fields = uidstring.Split('|');
                uid.Path = Rootfolder.ToRealPath(fields[0]);
                uid.Datatype = (EnumsConsts.eDatatypes)int.Parse(fields[1]);
                int.TryParse(fields[2], out uid.IdCat);
                int.TryParse(fields[3], out uid.Id);
                int.TryParse(fields[4], out uid.IdParent);
            }
            catch (Exception) { }
            return uid;
        }

    }
}
