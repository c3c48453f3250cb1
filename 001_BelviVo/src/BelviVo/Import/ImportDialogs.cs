/*
 * Turns an array of file paths into a selection of database marks, then imports each mark into a
 * destination selection according to its datatype. SetFilesAndDestinationAsync runs the two steps
 * in order: ImportFilesAsync builds the marks, then ImportData sends each one to the matching
 * import workflow and refreshes the destination.
 */
using Eto;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Files;
using BelviVo.Database;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelviVo;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {
        /// <summary>
        /// Passes true to UpdateAfterNew, unlike the per-mark refresh in ImportData, which omits
        /// it.
        /// </summary>
        private static readonly Action<Selection> refreshAction = async s =>
        {
            await QvxApp.CommandManager.UpdateAfterNew(s, true);
        };

        static Action<Selection> RefreshAction 
        {
            get
            {
                return refreshAction;
            }
        }

        /// <summary>
        /// When the current selection is not a single folder, this falls back to a new folder mark
        /// on the root connection's source.
        /// </summary>
        static Selection DefaultDest
        {
            get
            {
                if (!QvxApp.CommandManager.Selection.IsSingleFolder)
                {
                    var f = new FolderItem { Source = ConnectionManager.RootConnection.Source };

                    return new Selection(DbHelper.NewMarkEx(f, null, QvxApp.DatabaseFactory, null));
                }

                return QvxApp.CommandManager.Selection;
            }
        }

        /// <summary>
        /// Both arguments are cast, so a files value that is not a string[] or a destination that
        /// is not a Selection throws InvalidCastException.
        /// </summary>
        public static async Task SetFilesAndDestinationAsync(object files, object destination)
        {
            var source_selection = await ImportFilesAsync(files, null);

            await ImportData((Selection)destination, RefreshAction, source_selection);
        }

        private static async Task ImportData(Selection destination, Action<Selection> refresh_action, Selection source_selection)
        {
            foreach (var mark in source_selection)
            {
                // Each workflow receives a one-mark selection, so marks are imported one at a
                // time.
                var selection = new Selection(mark);

                switch (mark.Datatype)
                {
                    case EnumsConsts.eDatatypes.VectorLayer:
                        await QvxApp.Workflows.Import.AddVectorLayerAsync(selection, destination);
                        break;
                    case EnumsConsts.eDatatypes.RasterLayer:
                        await QvxApp.Workflows.Import.AddRasterLayerAsync(selection, destination);
                        break;
                    case EnumsConsts.eDatatypes.Database:
                        await QvxApp.Workflows.Import.AddDatabaseLayers(selection, destination);
                        break;
                    case EnumsConsts.eDatatypes.GeoPackage:
                        break;
                }

                // Runs once per mark, even for datatypes the switch skips; three marks give three
                // refreshes.
                await QvxApp.CommandManager.UpdateAfterNew(destination);
            }
        }

        public static async Task<Selection> ImportFilesAsync(object files, List<EnumsConsts.eDatatypes> datatypes, Selection createdbindestfolder = null)
        {
            var marks = new List<IMarkEx>();

            foreach (var file in (string[])files)
            {
                // A null result skips the path, while each returned entry becomes its own mark, so
                // one path can add zero or several marks.
                var fileProperties = PropertiesHelper.DirectoryToFileProperties(PropertiesHelper.Normalize(file));

                if (fileProperties == null)
                {
                    continue;
                }

                foreach (var f in fileProperties)
                {
                    var mark = QvxApp.DatabaseFactory.NewMarkEx(f.LocalPathFile, f.DatatypeDatabaseFile, ProviderString: f.Provider);

                    mark.Size = f.SizeBytes;

                    marks.Add(mark);
                }
            }

            // An empty files array gives an empty Selection.
            return await Task.FromResult(new Selection(marks));
        }
    }
}
