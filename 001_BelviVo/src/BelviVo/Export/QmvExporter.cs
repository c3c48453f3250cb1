/*
 * Builds a new QMV vector map file from a selection of marks, and supplies the options panel for
 * that export. The panel's controls write the static `_minLevel` and the instance `_info`.
 * `Export` reads both when it creates the map item and adds marks, so panel edits must happen
 * before `Export` runs. `Export` then adds waypoints with a rendered style bitmap and all other
 * marks plainly, and finalizes the map with progress reporting.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia;
using LanraVia.Qmv;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using LanraVia.Localization;

namespace BelviVo.Export
{
    public class QmvExporter : IDbExportDestination
    {
        private MarksExportParameter _parameter;
        private ReportProgressDelegate _progress;
        /// <summary>
        /// Static, so a level chosen in one exporter's panel carries over to every later instance;
        /// it starts at 5.
        /// </summary>
        private static int _minLevel = 5;
        private string _info;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public QmvExporter( MarksExportParameter parameter, ReportProgressDelegate progress )
        {
            _progress = progress;
            _parameter = parameter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Export( Selection selection, object moreparameter )
        {
            var destination = _parameter.File;
            var name = Path.GetFileNameWithoutExtension( destination );
            var item = new MapItem
            {
                Name = name, Source = "<markex>", Flags = 1,
                Crypted_1 = false, Datetime = DateTime.UtcNow, Layer = 99, Info = _info
            };
            // Deleting first means the new map is never built on top of a previous export's file.
            if (File.Exists( destination ))
                File.Delete( destination );
            var vm = new VectorMap( new SQLite.SQLiteConnectionEx( destination, false, true ) );
            vm.CreateNewWithMarkex( item, true );
            foreach (var mark in selection)
            {
                if (mark is WaypointEx wmarkex)
                {
                    var m2 = wmarkex.Mark as IMarkStyle;
                    // Each waypoint's style is rendered to TIFF bytes stored with it; other marks
                    // get no bitmap.
                    var bmp = (byte[]) QvxApp.StyleFactory.GetBitmap( m2 ).ToByteArray( ImageFormat.Tiff );
                    vm.AddWaypoint( wmarkex.Mark as Waypoint, bmp, _minLevel );
                }
                else
                {
                    vm.AddMarkex( mark, _minLevel );
                }
            }
            // Finalizing comes after every mark is added, and disposal follows it to release the
            // connection.
            vm.FinalizeNewMapWithMarkex( _progress, true );
            vm.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Control CreateContent()
        {
            // Bounded 0 to 18 in steps of 1, starting from the current shared level.
            var minlevelpicker = new LabelNumericStepper( AppResources.minzoomlevel, _minLevel, 0, 18, 1, 80 );
            minlevelpicker.OnNewValue += n => _minLevel = (int)minlevelpicker.Value;
            var info = new LabelTextbox( AppResources.info, "");
            // `_info` stays null until this box is edited, so an untouched box exports a null
            // `Info`.
            info.OnNewValue += t => _info = (string) info.Text;
            var settings = new StackLayout( minlevelpicker, info );
            settings.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            var p = new GroupBox();
            p.Text = AppResources.AppBarOptionsText + AppResources.Export + ".QMV";
            p.Content = settings;
            return p;
        }

        public FileDialogPurpose FileDialogPurpose { get {return FileDialogPurpose.ExportMapQmv; } }
    }
}
