/*
 * Contract for importing a project from a file while reporting progress, with a text summary.
 */
using LanraVia;

namespace QmvCompiler
{
    interface IProjectImporter
    {
        void Import(string file, ReportProgressDelegate reportprogress);
        string Summary { get; }
    }
}
