/*
 * Gathers the elevation readers found among the map layers and answers altitude queries from the
 * first one. RefreshDems must run before ColumnWidth or GetAltitude, which use the active reader
 * without a null check. HasDems tells callers whether there is a reader.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using LanraVia.Dems;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Dems
{
    public class DemLayer
    {
        private List<IDemReader> _dems;

        private IDemReader _active
        {
            get
            {
                return _activeDem;
            }
            set
            {
                _activeDem = value;
            }
        }

        private IDemReader _activeDem;

        public bool HasDems => _active != null;

        public double ColumnWidth => _active.ColumnWidth;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public bool RefreshDems(Layers layers)
        {
            int count = _dems.Count;
            _dems.Clear();
            foreach (var layer in layers)
            {
                if (layer is IDemReader)
                {
                    _dems.Add(layer as IDemReader);
                }
            }
            // Null when no layer is a reader; HasDems is then false, and ColumnWidth and GetAltitude
            // throw.
            _active = Enumerable.FirstOrDefault(_dems);
            // Reports only a change in the number of readers, for example 2 to 3. Replacing one
            // reader with another returns false.
            return count != _dems.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public float GetAltitude(double latitude, double longitude)
        {
            float altitude = _active.GetAlt(latitude, longitude);
            // Out-of-range results become 0: -12 gives 0, and 95000 also gives 0 because it
            // exceeds 90000.
            if (altitude < 0f)
            {
                altitude = 0f;
            }
            else if (altitude > 90000f)
            {
                altitude = 0f;
            }
            return altitude;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public DemLayer()
        {
            id.Wcb.uYc92z();
            _dems = new List<IDemReader>();
        }
    }
}
