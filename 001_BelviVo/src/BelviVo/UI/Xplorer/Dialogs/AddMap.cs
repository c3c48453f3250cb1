/*
 * Shows a modal dialog where the user picks how to add a map: import one map file, import web
 * tiles from a local folder, or build an online Mercator tile map. SelectMapAsync treats its
 * argument as the destination Selection and builds an option group and a checkbox. It passes
 * MapImportWorkflow.RunImport to the dialog as its action. RunImport reads the shared static
 * settings, the checkbox and the destination, and fills the workflow's newmaps, which
 * SelectMapAsync returns once the dialog task completes. SelectFolderDialogEx opens a folder
 * picker at a remembered directory for each purpose and saves the chosen folder.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Tiles;
using BelviVo.Settings.Controls;
using SylaNor.Maps;
using SylaNor.Maps.Source;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class AddMap
    {
        private class AddMapSettings
        {
            private NewMapOtion option;

            public NewMapOtion Option
            {
                get => option;
                set
                {
                    option = value;
                }
            }

            /// <summary>
            /// A new settings object starts on single-file import, so Option always holds one of
            /// the listed choices.
            /// </summary>
            public AddMapSettings()
            {
                option = NewMapOtion.ImportSingleMapFromFile;
            }
        }

        /// <summary>
        /// This object is handed to the option group control as its settings object, and RunImport
        /// reads its Option to choose a branch.
        /// </summary>
        private static AddMapSettings settings;

        private enum NewMapOtion
        {
            ImportSingleMapFromFile = 1,
            WebTileMapLocalFolder = 2,
            WebTileMapOnline = 3,
        }

        private class MapImportWorkflow
        {
            /// <summary>
            /// Single-file import runs the active explorer's import command and adds nothing to
            /// newmaps here; the other branches yield at most one MapItem. Exceptions are shown to
            /// the user and not rethrown.
            /// </summary>
            public void RunImport()
            {
                try
                {
                    string folder = null;
                    MapItem mark = null;

                    if (settings.Option == NewMapOtion.ImportSingleMapFromFile)
                    {
                        QvxApp.XplorerManager.Active.ImportCommand.Execute();
                    }
                    else
                    if (settings.Option == NewMapOtion.WebTileMapLocalFolder)
                    {
                        // A null or empty result leaves mark null, so nothing is added.
                        folder = (string)SelectFolderDialogEx.SelectFolder(FileDialogPurpose.ImportWebTilesLocal, AppResources.SelectRootTiles, null, QvxApp.MainWindow);
                        if (!string.IsNullOrEmpty(folder))
                            mark = (MapItem)new LanraVia.Tiles.LocalWebTileManager(null).Import(folder, MapCheckBox.Checked.Value);
                    }
                    else
                    if (settings.Option == NewMapOtion.WebTileMapOnline)
                    {
                        mark = new MercatorTileMapSource().BuildMapItem();
                    }

                    if (mark != null)
                    {
                        // Wraps the map in a new record created for the destination's view model.
                        newmaps.Add(DbHelper.NewMarkEx(mark, destination.DestViewmodel, null, null));
                    }

                    // Every item in newmaps is filed under the category given by the Id of the
                    // destination's first item.
                    foreach (var item in newmaps)
                    {
                        item.Mark.IdCat = destination.MarkFirstItem.Id;
                    }
                }
                catch(Exception ex)
                {
                    Helper.ShowException(ex, true, null);
                }
            }
            /// <summary>
            /// SelectMapAsync sets these fields before the dialog opens, and RunImport reads all
            /// three.
            /// </summary>
            public Eto.Forms.CheckBox MapCheckBox;
            public Selection newmaps;
            public Selection destination;
        }

        public async static Task<Selection> SelectMapAsync(object selection)
        {
            var destination = (Selection)selection;

            MapImportWorkflow apd = new MapImportWorkflow
            {
                destination = destination
            };


            // The value list and the label list are parallel: the nth label captions the nth
            // option.
            var options = new EnumSettingGroupboxControl<NewMapOtion>(AppResources.TypeOfMap, settings, Imaging.StringResources.GetString(224568), new List<NewMapOtion>() { NewMapOtion.ImportSingleMapFromFile, NewMapOtion.WebTileMapLocalFolder, NewMapOtion.WebTileMapOnline },
                new List<string>() { AppResources.enum_NewMapOtion_ImportSingleMapFromFile, AppResources.enum_NewMapOtion_WebTileMapLocalFolder, AppResources.enum_NewMapOtion_WebTileMapOnline }, null, Eto.Forms.Orientation.Vertical, null);


            apd.MapCheckBox = new CheckBox()
            {
                Text = Imaging.StringResources.GetString(224584),
                Checked = false,
                ToolTip = Imaging.StringResources.GetString(224604)
            };

            var layout = StandardLayouts.CreateVerticalStack(options, apd.MapCheckBox);

            // Created before the dialog opens so RunImport has a target; it is returned empty if
            // no map was produced.
            apd.newmaps = new Selection();
            


            Task dialog = new DialogEx(AppResources.CreateNewMap, AppResources.SelectTypeOfMap, layout, Imaging.StringResources.GetString(224694), apd.RunImport, true, true, false).ShowModalAsync();
            // Awaiting the modal task means newmaps is returned only after the dialog task
            // completes.
            await dialog;

            return apd.newmaps;
        }

        public AddMap()
        { 
        }
    }

    public class SelectFolderDialogEx : SelectFolderDialog
    {
        /// <summary>
        /// Returns the chosen folder, or null when the dialog is not confirmed with OK.
        /// </summary>
        public static string SelectFolder(FileDialogPurpose purpose, object title, object key, object owner)
        {
            // The stored choice for this purpose and key supplies the starting directory.
            var choice = (FileDialogChoice)FileDialogChoices.ResolveDialogChoice(purpose, key);

            var sfd = new SelectFolderDialog
            {
                Title = (string)title,
                Directory = choice.Filename
            };

            var dlgRes = sfd.ShowDialog(null);

            if (dlgRes == DialogResult.Ok)
            {
                // The folder is saved only on OK, so a cancelled pick keeps the previously
                // remembered folder.
                FileDialogChoices.StoreDialogChoice(purpose, sfd.Directory, 0);
                return sfd.Directory;
            }

            return null;
        }
    }
}
