using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;

namespace BelviVo.Import
{
    /// <summary>
    /// Adds the files given to an import to a destination of the explorer: databases are copied
    /// into its folder, map files become map entries in it.
    /// </summary>
    public class ImportWorkflows
    {
        public Task AddVectorLayerAsync(Selection selection, Selection destination)
        {
            return AddMapsAsync(selection, destination);
        }

        public Task AddRasterLayerAsync(Selection selection, Selection destination)
        {
            return AddMapsAsync(selection, destination);
        }

        public async Task AddDatabaseLayers(Selection selection, Selection destination)
        {
            var manager = new ImportManager(new ReportProgressDelegate(ReportProgressHelper.DummyReportProgress));
            await manager.CopyFilesAsync(selection.Select(m => m.Mark.Source).ToList(), destination.MarkFirstItem.Source);
        }

        private static async Task AddMapsAsync(Selection selection, Selection destination)
        {
            foreach (var m in selection)
            {
                var map = DbHelper.NewMarkEx(new MapItem { Url = m.Mark.Source, Name = m.Mark.Name }, destination.DestViewmodel, null, null);
                map.Mark.IdCat = destination.MarkFirstItem.Id;
                await map.Save(true);
            }
        }
    }
}
