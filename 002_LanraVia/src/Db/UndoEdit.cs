/*
 * Keeps up to five cloned snapshots of a route, track or waypoint, with the newest at index 0.
 * Callers take a snapshot with SaveState or SaveUndoState before an edit. UndoLast then copies the
 * relevant part of the newest snapshot back into the current mark and drops that snapshot.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LanraVia.Db
{
    /// <summary>
    /// Undo a single editor change for route, track or waypoint
    /// </summary>
    public class UndoEdit
    {
        List<IMarkEx> _lastStates;
        IMarkEx _markex;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UndoEdit(IMarkEx markex)
        {
            _lastStates = new List<IMarkEx>();
            _lastStates = new List<IMarkEx>();
            _markex = markex;
        }

        public bool CanUndo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _lastStates.Count > 0; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveState(IMarkEx markex)
        {
            if (markex == null) return;
            // Rebinds to the passed mark, so UndoLast restores into whichever instance was saved
            // last.
            _markex = markex;
            // A clone is stored, so later edits to the live mark don't change the snapshot. Once a
            // sixth entry is added, the oldest one is removed.
            _lastStates.Insert(0, markex.Clone);
            if (_lastStates.Count > 5)
                _lastStates.RemoveAt(_lastStates.Count - 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UndoLast()
        {
            bool bret = false;
            if (CanUndo)
            {
                // Only the part each type edits is restored: waypoints for a route, the Track for
                // a track, and the Mark for a waypoint. Any other datatype returns false and
                // leaves the stack unchanged.
                if (_markex.Datatype == EnumsConsts.eDatatypes.Route)
                {
                    (_markex as RouteEx).RWPs = (_lastStates[0] as RouteEx).RWPs;
                    _lastStates.RemoveAt(0);
                    bret = true;
                }
                else if (_markex.Datatype == EnumsConsts.eDatatypes.Track)
                {
                    _markex.Track = _lastStates[0].Track;
                    _lastStates.RemoveAt(0);
                    bret = true;
                }
                else if (_markex.Datatype == EnumsConsts.eDatatypes.Waypoint)
                {
                    _markex.Mark = _lastStates[0].Mark;
                    _lastStates.RemoveAt(0);
                    bret = true;
                }
                else
                    bret = false;
            }
            return bret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveUndoState(IMarkEx markex)
        {
            // Each mark with points owns its own Undo instance, and other mark types are ignored.
            if (markex is IMarkWithPointsEx)
                (markex as IMarkWithPointsEx).Undo.SaveState(markex);
        }
    }
}
