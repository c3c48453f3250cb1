/*
 * Looks up elevation across several grid files and tries first the one that answered last. The
 * constructor wraps each stream, keeps only the overlays whose Load succeeds, and starts with the
 * first of them. When a lookup is out of bounds there, the others are tried in list order, and the
 * first that does not report out of bounds becomes the current one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using SylaNor.Maps.Dems.Gmg;


namespace LanraVia.Dems.Gmg
    {
    public class MultiGmgs : IDisposable
        {
        List<FileStream> _streams;
        List<GlobalMapperGridOverlay> _gmgs;
        GlobalMapperGridOverlay _current;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiGmgs(List<FileStream> streams)
            {
            _streams = streams;

            _gmgs = new List<GlobalMapperGridOverlay>();
            foreach (FileStream stream in _streams)
                {
                GlobalMapperGridOverlay gmg = new GlobalMapperGridOverlay(stream);

                if (gmg.Load())
                    {
                    MapsInfo info = gmg.GetMapsInfo();
                    _gmgs.Add(gmg);
                    }
                }

            // If no stream loads, the list is empty and this index throws
            // ArgumentOutOfRangeException.
            _current = _gmgs[0];
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ElevationResult GetElevationMeter(double lat, double lon, ref float aElev)
            {
            ElevationResult res = _current.GetElevationAtPoint(lat, lon, ref aElev);

            // Only OutOfBounds starts the search; any other result from the current overlay is
            // returned as it is.
            if (res == ElevationResult.OutOfBounds)
                {
                foreach (GlobalMapperGridOverlay gmg in _gmgs)
                    {
                    if (gmg != _current)
                        {
                        res = gmg.GetElevationAtPoint(lat, lon, ref aElev);
                        if (res != ElevationResult.OutOfBounds)
                            {
                            _current = gmg;
                            return res;
                            }
                        }
                    }
                }

            // When every overlay is out of bounds, the result is OutOfBounds and _current stays
            // unchanged.
            return res;
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
            {
            foreach (GlobalMapperGridOverlay gmg in _gmgs)
                {
                gmg.Dispose();
                }
            }
        }
    }
