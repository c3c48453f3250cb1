/*
 * Keeps an ordered list of map layers, answers which layer holds a mark, and tracks a basemap and
 * DEM readers. Adding, prepending, removing, clearing and sorting discard the lookup caches, which
 * GetLayerForMark rebuilds lazily on its next call. Some of these changes also call _CalcBasemap,
 * which recomputes Basemap and Dems from the current order.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System;

using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;

using Imaging;

using SylaNor.Maps.Source;

namespace SylaNor.Maps.World {
    public class Layers : ConcurrentList<IMapLayer> {
        IMapLayer _basemap;
        Dictionary<string,IMapLayer> _layerCache;
        List<IMapLayer> _wpLayerCache;

        public IMapLayer Basemap {
            get { return _basemap; }
            private set {
                _basemap = value;
            }
        }

        public IMapLayer GetLayerForMark(IMarkEx markex) {
            string uid;
            IMapLayer bsv;
            // Waypoints are not found by UID. The first non-track layer whose Contains accepts the
            // mark wins.
            if (markex is WaypointEx) {
                if (_wpLayerCache == null) _wpLayerCache = this
                    .Where(l =>  !(l.MarkEx is TrackEx) )
                    .ToList();

                return _wpLayerCache.FirstOrDefault(l => l.Contains(markex));
            }

            // The dictionary is rebuilt only after an invalidation. Add throws if two layers yield
            // the same UID string.
            if (_layerCache == null) {
                _layerCache = new Dictionary<string, IMapLayer>();
                foreach (IMapLayer bsv0 in this) {
                    uid = UID.Create(bsv0.MarkEx).ToString();
                    _layerCache.Add(uid, bsv0);
                }
            }

            uid = UID.Create(markex).ToString();
            return _layerCache.TryGetValue(uid, out bsv)
                ? bsv
                : null;
        }

        void _InvalidateCache() {
            _layerCache = null;
            _wpLayerCache = null;
        }

        public IMapLayer FindLayerContaining(IMarkEx markex) {
            IMapLayer firstMatch = null;
            foreach (IMapLayer bsv in this) {
                if (bsv.Contains(markex)) {
                    firstMatch = bsv;
                    break;
                }
            }
            return firstMatch;
        }

        public void AddLayer(IMapLayer layer) {
            base.Add(layer);
            _InvalidateCache();
            if (layer.MarkEx.Datatype == EnumsConsts.eDatatypes.Map)
                _CalcBasemap();
        }

        public void PrependLayer(IMapLayer layer) {
            // Removing first keeps the layer from appearing twice. A layer not yet in the list is
            // simply inserted at the front.
            base.Remove(layer);
            _InvalidateCache();
            base.Insert(0, layer);
            if (layer.MarkEx.Datatype == EnumsConsts.eDatatypes.Map)
                _CalcBasemap();    // basically check if its visible
        }

        public void ClearAll() {
            base.Clear();
            _InvalidateCache();
            Basemap = null;
        }

        public bool TryRemoveLayer(IMapLayer layer) {
            bool result = base.Remove(layer);
            _InvalidateCache();
            // The caches are already cleared even when nothing was removed. The basemap is
            // recomputed only if the removed layer was the basemap.
            if (!result) 
                return result;

            if (layer == Basemap)
                _CalcBasemap();
            return result;
        }

        public void SortByDrawOrder() {
            // The arguments are swapped, so the order is descending. For example, draw orders 1,
            // 5, 3 become 5, 3, 1.
            base.Sort((a,b)=> b.DrawOrder.CompareTo(a.DrawOrder) );
            _InvalidateCache();
            // Dems stays null until _CalcBasemap first runs, so sorting recalculates only after
            // that.
            if (Dems != null)
                _CalcBasemap();
        }

        void _CalcBasemap() {
            // The first layer with a bitmap datatype in the current order becomes the basemap, or
            // null if there is none.
            IMapLayer basemap = this
                . Where(l => MapSourceExtensions.HasBitmapDatatype(l))
                .FirstOrDefault();
            Basemap = basemap;

            this.Dems = this
                .Where(l => MapSourceExtensions.IsDemShadingLayer(l))
                .Select( l => (l as DemShadingLayer).DemReader)
                .ToList();
        }

        public List<IDemReader> Dems { get; private set; }

        /// <summary>
        /// This is re-evaluated on every access. It returns null when no visible MapEx layer
        /// exists.
        /// </summary>
        public IMapLayer FirstVisibeMap {
            get {
                return this
                    .Where(l => l.Visible && l.MarkEx is MapEx)
                    .FirstOrDefault();
            }
        }
    }
}
