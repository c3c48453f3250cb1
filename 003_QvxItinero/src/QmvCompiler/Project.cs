// Stand-in for the vector map compiler of the program (QmvCompiler), whose engine is not in the
// sources: a compile project keeps what the compile dialog sets, and Compile reports that no vector
// map can be made here and gives false.
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;

namespace QmvCompiler
{
    /// <summary>
    /// What to compile into a vector map: the OSM files, the render themes, the tag mapping and the
    /// label languages; after a compile, the map and its file.
    /// </summary>
    public class Project
    {
        public string Name { get; set; }
        public string Info { get; set; }
        public string[] Files { get; set; }
        public List<string> Renderthemes { get; set; }
        public string Tagmapping { get; set; }
        public List<string> LabelLanguages { get; set; }
        public bool CompileQmv { get; set; }
        public bool CompileQmr { get; set; }

        /// <summary>The map made by the last compile.</summary>
        public MapItem _map;

        /// <summary>The file of the map made by the last compile.</summary>
        public string DbFile { get; private set; }

        /// <summary>
        /// Compiles the files into a vector map in the output folder; the compiler engine is not
        /// here, so nothing is made and the result is false.
        /// </summary>
        public Task<bool> Compile(ReportProgressDelegate progress, string outputfolder, string tagmappingfolder)
        {
            progress?.Invoke(Name + ": no vector map compiler", eReportStatus.Error, 0);
            return Task.FromResult(false);
        }
    }
}
