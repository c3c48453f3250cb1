/*
 * Holds per-dialog user state as plain get/set properties that store values unchanged, with no
 * validation: remembered file-dialog choices keyed by purpose, window positions and expanded flags
 * keyed by string, and track-reduction settings. Each collection starts empty rather than null,
 * and both reduction counts start at 500.
 */
using System.Collections.Generic;

using static LanraVia.Geo.TrackProzessor;

using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Settings
{
    public class DialogSettings
    {
        public Dictionary<FileDialogPurpose, FileDialogChoice> FileChoices
        {
            get { return fileChoices; }
            set { fileChoices = value; }
        } private Dictionary<FileDialogPurpose, FileDialogChoice> fileChoices = new Dictionary<FileDialogPurpose, FileDialogChoice>();

        /// <summary>
        /// Each position is an int array stored as given; its length and element order are not
        /// checked here.
        /// </summary>
        public Dictionary<string, int[]> PositionOnScreen
        {
            get { return positionOnScreen; }
            set { positionOnScreen = value; }
        } private Dictionary<string, int[]> positionOnScreen = new Dictionary<string, int[]>();

        public Dictionary<string, bool> Expanded
        {
            get { return expanded; }
            set { expanded = value; }
        } private Dictionary<string, bool> expanded = new Dictionary<string, bool>();

        /// <summary>
        /// The backing field has no initializer, so the mode starts as the enum's zero value.
        /// </summary>
        public ReduceMode TrackreduceMode { get => trackreduceMode; set { trackreduceMode = value;
            } } private ReduceMode trackreduceMode;

        public int TrackReducePoints
        {
            get { return trackReducePoints; }
            set
            {
                trackReducePoints = value;
            }
        } private int trackReducePoints = 500;

        public int TrackReduceUserMeters
        {
            get { return trackReduceUserMeters; }
            set
            {
                trackReduceUserMeters = value;
            }
        } private int trackReduceUserMeters = 500;
    }
}
