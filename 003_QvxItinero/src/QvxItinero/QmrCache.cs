/*
 * Keeps one loaded routing database per file in a process-wide cache and hands it out. A file is
 * reloaded fully when full loading is requested but only a stream-backed copy is cached.
 */
using Itinero;
using LanraVia;
using System;
using System.Linq;

namespace QvxItinero
{
    public class QmrCache:IDisposable
    {
        static ObjectCache<string, RouterDbEx> _cache = new ObjectCache<string, RouterDbEx>();

        public static RouterDbEx GetRouterDb(string file, bool loadfull)
        {
            try
            {
                if (string.IsNullOrEmpty(file))
                {
                    // get first element
                    var first = _cache.FirstOrDefault();
                    return first.Value;
                }
                if (_cache.TryGetValue(file, out var rdbex))
                {
                    // A fully loaded copy serves both kinds of request; a stream-backed copy is
                    // disposed and replaced when full loading is needed.
                    if (!loadfull || loadfull == rdbex.FullyLoaded)
                        return rdbex;
                    if (_cache.TryRemove(file, out rdbex))
                    {
                        rdbex.Dispose();
                    }
                }
                rdbex = new RouterDbEx(file, loadfull);
                _cache.AddItem(file, rdbex);
                return _cache[file];
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Dispose()
        {
            // The cache is static, so disposing any instance clears it for every caller.
            _cache.Dispose();
        }
    }
}
