/*
 * Implements the map drawing interface as a mode that draws nothing. It refuses every selection,
 * StartDrawing does nothing and ProcessPointAsync reports false without reading its inputs. The
 * constructor sets only the point command label, to empty, so CursorName stays null.
 */
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SylaNor.Maps.World.Draw
{
    public class NotDrawing : IDrawInMap
    {
        private string _cursorName;
        private string _cursor;
        private string _pointCommand;
        /// <summary>
        /// Readonly and never assigned, so CanUsePoint always returns false.
        /// </summary>
        private readonly bool _canUsePoint;
        private bool _isActive;
        /// <summary>
        /// Never assigned, so KeyForActivation returns the default char '\0'.
        /// </summary>
        private readonly char _keyForActivation;
        
        public string CursorName
        {
            get { return _cursorName; }
            private set { _cursorName = value; }
        }

        public string UsePointCommandLabel
        {
            get { return _pointCommand; }
            private set { _pointCommand = value; }
        }

        public bool CanUsePoint
        {
            get { return _canUsePoint; }
        }

        /// <summary>
        /// IsActive is the only property callers can set, but no method here acts on it.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        public char KeyForActivation
        {
            get { return _keyForActivation; }
        }

        /// <summary>
        /// Draws with nothing and starts nothing.
        /// </summary>
        public bool CanDrawWith(List<IMarkEx> selmarks)
        {
            return false;
        }

        public Task StartDrawing(List<IMarkEx> selmarks, Rubberband rubberband, Magnet magnet, Coordinate usePointGeo)
        {
            // The task is already completed, so awaiting StartDrawing finishes at once.
            return Task.FromResult(0);
        }

        /// <summary>
        /// Returns false in every case, as a completed task.
        /// </summary>
        public async Task<bool> ProcessPointAsync(CurrentMouseKeysStatus keyStatus, Coordinate mouseWorldPos, List<IMarkEx> marks, Rubberband rubberband, Magnet magnet)
        {
            return false;
        }

        public NotDrawing()
        {
            // The label becomes empty rather than null, unlike CursorName, which is never set.
            this._pointCommand = string.Empty;
        }
    }
}
