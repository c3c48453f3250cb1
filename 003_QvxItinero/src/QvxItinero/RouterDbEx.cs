/*
 * Loads an Itinero routing file either fully into memory or backed by an open file stream, and
 * maps its Itinero profiles to the app's navigation presets. The mapping fills two collections
 * kept in step: QvxProfiles for offering choices, and ItineroProfiles for finding the Itinero
 * profile behind a chosen preset by its flags. QmrCache holds these objects and disposes one when
 * it replaces it.
 */
using Itinero;
using LanraVia;
using LanraVia.Navi.Profiles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia.Navi;

namespace QvxItinero
{
    public class RouterDbEx :IDisposable
    {
        /// <summary>
        /// Set only by the stream-backed load; it stays open for the object's lifetime and is
        /// closed by Dispose.
        /// </summary>
        private Stream _stream;

        /// <summary>
        /// QmrCache compares this with a request for full loading to decide whether a cached
        /// instance can be reused.
        /// </summary>
        public bool FullyLoaded { get; private set; }
        public RouterDb RouterDb { get; }
        
        /// <summary>
        /// Keyed by preset flags, so two Itinero profiles mapped to presets with equal flags cannot
        /// both be present; NaviItinero looks up its routing profile here.
        /// </summary>
        public Dictionary<OptionFlags, Itinero.Profiles.Profile> ItineroProfiles { get; private set; }

        public List<Profile> QvxProfiles { get; private set; }

        public string Name { get; private set; }

        public RouterDbEx(string file, bool loadfull)
        {
            Name = file;
            FullyLoaded = loadfull;
            if (loadfull)
            {
                // Full load: the whole database is read, so the stream can be closed right after.
                using (var stream = File.OpenRead(file))
                {
                    RouterDb = RouterDb.Deserialize(stream);
                }
            }
            else
            {
                _stream = File.OpenRead(file);
                // Partial load: the database is deserialized against the open stream with the
                // NoCache profile, which is why the stream is kept in _stream instead of being
                // closed.
                RouterDb = RouterDb.Deserialize(_stream, RouterDbProfile.NoCache);
            }
            ReadVehiclesAndProfiles();
        }

        public void Dispose()
        {
            // Only the stream-backed load holds anything to close here.
            _stream?.Dispose();
        }

        /// <summary>
        /// Maps Itinero profile names to app presets. Profiles with no match are left out, and a
        /// later profile that maps to the same preset flags as an earlier one is skipped.
        /// </summary>
        private void ReadVehiclesAndProfiles()
        {
            var contractedprofiles = RouterDb.GetContractedProfiles().ToList();
            var profiles = RouterDb.GetSupportedProfiles().ToList();
            var vehicles = RouterDb.GetSupportedVehicles().ToList();

            QvxProfiles = new List<Profile>();
            ItineroProfiles = new Dictionary<OptionFlags, Itinero.Profiles.Profile>();
            foreach (var profile in profiles)
            {
                // Each mapped preset also records whether the database holds a contracted graph
                // for that Itinero profile name.
                Profile p = null;
                // Checks run in order and the first match wins, so any name containing navlog is
                // decided inside this branch. For example, a name containing navlog, forest and
                // shortest gets the forest preset.
                if (profile.FullName.ContainsCaseInvariant("navlog"))
                {
                    if (profile.FullName.ContainsCaseInvariant("forest")) // offroad network
                    {
                        p = new Profile(Config.PresetOsmNavlogCarShortest) // unused : weight is restricted to 1000 anyway
                            { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                        _ = RouterDb.GetRestrictions(profile).Count;
                    }
                    else if (profile.FullName.ContainsCaseInvariant("shortest")) // onroad network
                    {
                        p = new Profile(Config.PresetOsmNavlogCarFastest)
                            { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                    }
                    else // maybe never used
                    {
                        p = new Profile(Config.PresetOsmNavlogCar)
                            { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                    }
                }
                else if (profile.FullName.EndsWithCaseInvariant("car.shortest"))
                {
                    // Matched by suffix, unlike the exact-name checks below, so any prefix before
                    // car.shortest is accepted.
                    p = new Profile(Config.PresetOsmCarFastest)
                        { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                }
                else if (profile.FullName.EqualCaseInvariant("car") || profile.FullName.EqualCaseInvariant("t4a.car"))
                {
                    p = new Profile(Config.PresetOsmCar)
                        { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                }
                else if (profile.FullName.EqualCaseInvariant("car_overland"))
                {
                    p = new Profile(Config.PresetOsmCar)
                        { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                }
                else if (profile.FullName.EqualCaseInvariant("t4a.car.4x4"))
                {
                    p = new Profile(Config.PresetOsm4x4)
                        { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                }
                else if (profile.FullName.EqualCaseInvariant("t4a.car.4x4.shortest"))
                {
                    p = new Profile(Config.PresetOsm4x4Fastest)
                        { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                }
                else if (profile.FullName.EqualCaseInvariant("bicycle"))
                {
                    p = new Profile(Config.PresetOsmBike)
                        { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                }
                else if (profile.FullName.EqualCaseInvariant("pedestrian"))
                {
                    p = new Profile(Config.PresetOsmPedestrian)
                        { QmrContracted = contractedprofiles.Contains(profile.FullName) };
                }

                // The same preset goes into both collections here, which keeps QvxProfiles and
                // ItineroProfiles in step.
                if (p != null && !ItineroProfiles.ContainsKey(p.Flags))
                {
                    ItineroProfiles.Add(p.Flags, profile);
                    QvxProfiles.Add(p);
                }
            }
        }
    }
}
