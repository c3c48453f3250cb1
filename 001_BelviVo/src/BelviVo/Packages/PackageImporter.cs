/*
 * Imports a single file or a package into the application and reports progress through the
 * supplied delegate. ImportAsync tries the handlers in a fixed order: routing database, render
 * theme zip, map setup path, package or zip archive, and finally the single-file action. The inner
 * importaction handles one file at a time, both for a single file and as the callback that
 * unpacking and map setup call for each file. Imported collects what was brought in: maps are
 * appended, while a basic database mark replaces the whole selection.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Packages;
using static LanraVia.Packages.QvFiles;
using BelviVo.Database;
using BelviVo.Import;
using BelviVo.Renderthemes;
using SylaNor.Maps.Source;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelviVo.Packages
{
    /// <summary>
    /// Imports a qv package file
    /// basicly just to bring package filehandling in one class
    /// </summary>
    public class PackageImporter
    {
        /// <summary>
        /// Created empty by the constructor and never cleared by ImportAsync, so reusing one
        /// importer across calls keeps adding maps to the same selection.
        /// </summary>
        public Selection Imported { get; set; }

        public async Task<bool> ImportAsync(
            string packagefile,
            ReportProgressDelegate reportprogress,
            File qvfile,
            string maptablename = null,
            bool savebasicmarks = true)
        {
            bool ret = false;
            PackageManager manager = null;

            // The second argument overrides maptablename; an empty value falls back to it, and if
            // both are empty the default packages table is used.
            var importaction = new Func<string, string, Task<bool>>(async (file, override_maptablename) =>
            {
                // Routing files are not copied here; the routing file list is only refreshed, and
                // the file counts as imported.
                if (DbHelper.IsRoutingFile(file))
                {
                    RouterDbFactory.RefresRoutingFiles();
                    return true;
                }
                else if (DbHelper.IsDbFile(file))
                {
                    var imp = new ImportManager(reportprogress);
                    // Succeeds only when at least one file was copied into the root connection's
                    // source.
                    return await imp.CopyFilesAsync(new List<string> { file }, ConnectionManager.RootConnection.Source) > 0;
                }
                else if (file.EndsWithCaseInvariant(Imaging.StringResources.aJl2(24978)) ||
                         file.EndsWithCaseInvariant(Imaging.StringResources.aJl2(231552)) ||
                         file.EndsWithCaseInvariant(Imaging.StringResources.aJl2(231562)) ||
                         file.EndsWithCaseInvariant(Imaging.StringResources.aJl2(231580)))
                {
                    // Files with these four endings are accepted as handled without any further
                    // work.
                    return true;
                }
                else if (file.EndsWithCaseInvariant(Imaging.StringResources.aJl2(231590)))
                {
                    var fromfile = System.IO.File.ReadAllText(file);
                    var exp = Selection.FromJson(fromfile);
                    // A selection that is not a basic database mark leaves this branch and reaches
                    // the not-imported report at the end.
                    if (exp.IsBasicDatabaseMark)
                    {
                        // With savebasicmarks false the mark is neither saved nor selected, but it
                        // still becomes Imported.
                        if (savebasicmarks)
                        {
                            DefaultTables.AssignDefaultViewmodelAndCat(exp);
                            await exp.Save(true);

                            var dbname = DbHelper.GetDatabaseName(exp.MarkExFirstItem, true);
                            // The format receives the mark's text and the name of the database
                            // that holds its first item.
                            reportprogress?.Invoke(string.Format(AppResources.ImportSuccessful + Imaging.StringResources.aJl2(218262), exp.ToString(), dbname), eReportStatus.None, 0);

                            await QvxApp.CommandManager.UpdateAfterNew(exp, false);
                            await QvxApp.XplorerManager.SelectMarkAsync(exp.MarkExFirstItem);
                        }

                        Imported = exp;
                        return true;
                    }
                }
                else
                {
                    // A null result means the file is not a loadable map, so it falls through to
                    // the not-imported report.
                    var map = await MapSourceFactory.LoadMapAsync(file, reportprogress);
                    if (map != null)
                    {
                        var mapex = new MapEx(map, null);

                        var tablename = string.IsNullOrEmpty(override_maptablename) ? maptablename : override_maptablename;

                        Categorie categorie;
                        // A named table is a new map-type Categorie that carries only its name;
                        // with no name at all, the default packages table is used.
                        if (string.IsNullOrEmpty(tablename))
                        {
                            categorie = DefaultDbs.GetTable(DefaultDbs.TableType.Packages);
                        }
                        else
                        {
                            categorie = new Categorie();
                            categorie.Datatype = EnumsConsts.eDatatypes.Map;
                            categorie.Name = tablename;
                        }

                        // The database and table are checked before the mark is created and saved,
                        // so the order of these three calls matters.
                        await QvxApp.DatabaseFactory.CheckStandardDbAndTable(mapex, DefaultDbs.DbType.MyMaps, categorie);
                        DbHelper.NewMarkOverwriteIfExist(mapex);
                        await mapex.Save(true);
                        Imported.Add(mapex);
                        return true;
                    }
                }

                reportprogress?.Invoke(Imaging.StringResources.aJl2(231604) + file, eReportStatus.None, 0);
                return false;
            });

            try
            {
                // Paths inside the temp directory are shown by file name only.
                reportprogress?.Invoke(Imaging.StringResources.aJl2(217524) +
                    (packagefile.StartsWithCaseInvariant(QvxApp.TempDir) ? System.IO.Path.GetFileName(packagefile) : packagefile),
                    eReportStatus.None, 0);

                if (RouterDbFactory.IsRouterDb(packagefile))
                {
                    return await RouterDbFactory.Import(packagefile, reportprogress);
                }

                if (await RenderThemeFactory.ValidateZipFileAsync(packagefile))
                {
                    return await RenderThemeFactory.ImportZipPackageAsync(packagefile, reportprogress);
                }

                if (await QvMapSetup.ImportFromPath(packagefile))
                {
                    // The import runs from the package root rather than from packagefile, with
                    // importaction as the per-file handler.
                    return await QvMapSetup.Import(QvxApp.PackageRoot, importaction, reportprogress);
                }

                if (DbHelper.IsPackageFile(packagefile) || DbHelper.IsZipfile(packagefile))
                {
                    manager = new PackageManager(new AllMyData(QvxApp.DatabaseFactory, QvxApp.FileOperations, QvxApp.HomeDir), reportprogress);
                    await manager.OpenPackage(packagefile);

                    // Unpacks without asking when the package has no info text; otherwise the user
                    // must confirm, and declining returns false.
                    if (string.IsNullOrEmpty(manager.Info.Info) ||
                        Helper.AskYesNo(manager.Info.Info, null, Eto.Forms.MessageBoxDefaultButton.OK))
                    {
                        var result = await manager.UnpackFiles(importaction, qvfile);
                        reportprogress?.Invoke(result.Item2, eReportStatus.None, 0);
                        // Success means at least one unpacked file was imported; the second tuple
                        // item is passed to the progress report.
                        return result.Item1 > 0;
                    }
                }
                else
                {
                    // The empty override makes the map branch use maptablename, or the packages
                    // table if that is empty too.
                    return await importaction(packagefile, string.Empty);
                }
            }
            catch (Exception exc)
            {
                // An exception from any branch is reported with Error status, and the method then
                // returns false.
                reportprogress?.Invoke(HelperX.CreateExeptionMessage(exc, false, null), eReportStatus.Error, 0);
            }
            finally
            {
                // The manager exists only in the package branch; it is disposed even after an
                // early return or an exception.
                manager?.Dispose();
            }
            // Reached only when the user declines the package prompt or an exception was caught.
            return ret;
        }

        public PackageImporter()
        {
            Imported = new Selection();
        }
    }
}
