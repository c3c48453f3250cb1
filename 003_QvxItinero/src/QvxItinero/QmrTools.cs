using Itinero;
using Itinero.Profiles;
using LanraVia;
using LanraVia.Files;
using OsmSharp.Streams;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace QvxItinero
{
    /// <summary>
    /// Compiles OSM extracts (.osm.pbf) into routing files (QMR) for the chosen vehicles.
    /// </summary>
    public static class QmrTools
    {
        /// <summary>
        /// Driving overland: the car, also on tracks.
        /// </summary>
        static readonly Vehicle CarOverland = new Vehicle("car_overland", new Dictionary<string, float>
        {
            ["motorway"] = 120, ["motorway_link"] = 60, ["trunk"] = 90, ["trunk_link"] = 50,
            ["primary"] = 70, ["primary_link"] = 40, ["secondary"] = 60, ["secondary_link"] = 40,
            ["tertiary"] = 50, ["tertiary_link"] = 30, ["unclassified"] = 40, ["residential"] = 30,
            ["road"] = 30, ["living_street"] = 10, ["service"] = 15, ["track"] = 15,
        }, true, "bollard", "block", "jersey_barrier");

        /// <summary>
        /// Writes one routing file per extract into the routing folder, or one for all of them
        /// when joined, and returns the names of the written files, one a line. Overland driving
        /// stands for the same app profile as driving, so it gets routing files of its own.
        /// </summary>
        public static async Task<string> CompileQmrMulti(List<string> files, string routingroot, bool driving, bool overland, bool walking, bool bicycle, bool contract, bool join, ReportProgressDelegate progress)
        {
            var vehicles = new List<Vehicle>();
            if (driving)
                vehicles.Add(Itinero.Osm.Vehicles.Vehicle.Car);
            if (bicycle)
                vehicles.Add(Itinero.Osm.Vehicles.Vehicle.Bicycle);
            if (walking)
                vehicles.Add(Itinero.Osm.Vehicles.Vehicle.Pedestrian);

            var groups = join ? new List<List<string>> { files } : files.Select(f => new List<string> { f }).ToList();
            var results = new List<string>();
            await Task.Run(() =>
            {
                foreach (var group in groups)
                {
                    if (vehicles.Count > 0)
                        results.Add(CompileQmr(group, Path.Combine(routingroot, OsmName(group[0]) + Filetypes.QRTR_EXT), vehicles.ToArray(), contract, progress));
                    if (overland)
                        results.Add(CompileQmr(group, Path.Combine(routingroot, OsmName(group[0]) + "_overland" + Filetypes.QRTR_EXT), new[] { CarOverland }, contract, progress));
                }
            });
            return string.Join(Environment.NewLine, results);
        }

        private static string CompileQmr(List<string> files, string fout, Vehicle[] vehicles, bool contract, ReportProgressDelegate progress)
        {
            var routerdb = new RouterDb();
            foreach (var file in files)
            {
                using (var swp = new StreamWithProgress(File.OpenRead(file), progress, Path.GetFileName(file)))
                {
                    routerdb.LoadOsmData(new PBFOsmStreamSource(swp.Stream), vehicles);
                }
            }
            if (contract)
            {
                foreach (var profile in routerdb.GetSupportedProfiles())
                    routerdb.AddContracted(profile);
            }
            using (var stream = File.Create(fout))
            {
                routerdb.Serialize(stream);
            }
            return fout;
        }

        /// <summary>
        /// "germany-latest.osm.pbf" gives "germany-latest".
        /// </summary>
        private static string OsmName(string file)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            return name.EndsWith(".osm", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
        }
    }
}
