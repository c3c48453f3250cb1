/*
 * Lets the user place selected photos using a loaded track, taking one selected photo that already
 * has a valid coordinate as the reference. The dialog first checks its preconditions and appends a
 * message for each one that fails. It then picks the track whose closest point in time to the
 * reference photo has the smallest gap, and seeds the offset stepper with that gap. Each new
 * stepper value reruns placement of the other photos along that track, then saves them and
 * refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;


using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Geo;
using BelviVo;
using BelviVo.UI.Controls;
using BelviVo.UI.Maps;
using static BelviVo.Settings.MapSettings;
using BelviVo.UI;
using LanraVia.Localization;


namespace MeltaLia
{
    public class AssignCoordinates
    {
        public static async Task ShowDialog(Selection selection)
        {
            // Select track with nearest TimeStamp, near position
            var l = new Eto.Forms.Label() { Text = AppResources.PhotoAssign1 };

            var offsetpicker = new LabelNumericStepper(AppResources.TimeDifference, 0.0, -10000000, 10000000.0, 10.0, 0, 0, "");

            // Only tracks whose segment list has more than three entries are used; the result is
            // null when there is no active map instance.
            var photoswithtracks = QvxApp.MapsManager.ActiveInstance?.GetLoadedMarks(eDatatypes.Track)
                            .Where(t => ((List<Segment>)t.Track).Count > 3)
                            .ToList();

            // The first selected item with a valid coordinate is the reference; it is left out of
            // placement later.
            IMarkEx photowithcoordinate = selection.Find(p => Coordinate.IsCoordinateOk(p.Coordinate())); // could be null

            bool canassign = true;

            if (photoswithtracks == null || photoswithtracks.Count == 0)
            {
                canassign = false;
                l.Text = l.Text + " " + AppResources.PhotoAssignErr1;
            }

            if (photowithcoordinate == null) // For the case where no photo with coordinates is selected
            {
                canassign = false;
                l.Text = l.Text + " " + AppResources.PhotoAssignErr2;
            }

            // At least two items are needed: the reference plus one photo to place.
            if (selection.Count <= 1)
            {
                canassign = false;
                l.Text = l.Text + " " + AppResources.PhotoAssignErr3;
            }

            if (canassign)
            {
                QvxApp.MapsManager.Active.ShowSelectionInMap(selection, ShowInMapParameters.JustAddToMapCurrent);

                IMarkEx phototrack = null;

                Action findlocationaction = async () =>
                {
                    // The stepper value is cast to int, so 1500.7 becomes 1500.
                    int offsetinmilliseconds = (int)offsetpicker.Value;

                    var photos = new Selection(selection
                                .Where(s => (object)s != photowithcoordinate)
                                .ToList());

                    foreach (var currentphoto in photos)
                    {
                        var mypoint = currentphoto.Mark as IMarkPoint;

                        // The closest point index and its time gap are passed on to
                        // InterpolateTime, which positions the photo relative to that point.
                        int closest = ((Segments)phototrack.Track).ClosestPointTime(mypoint, offsetinmilliseconds, out var photodelta);
                        ((Segments)phototrack.Track).InterpolateTime(mypoint, closest, photodelta);

                        await HelperPhotos.GetAddress(currentphoto.Mark as Photo);
                    }

                    // Saving and the change update run once for the whole batch, after every photo
                    // is placed.
                    photos.Save(true);

                    await QvxApp.CommandManager.UpdateAfterChange(photos, null, WhatsChanging.Track);
                };

                // Starts at int.MaxValue so the first track's gap always wins; trackdelta is
                // compared by its absolute size, and its sign is kept for the offset.
                int delta = int.MaxValue;

                foreach (var track in photoswithtracks)
                {
                    ((Segments)track.Track).ClosestPointTime(photowithcoordinate.Mark as IMarkPoint, 0, out int trackdelta);

                    // Both values are widened to long because Math.Abs on int.MinValue would
                    // overflow.
                    if (Math.Abs((long)trackdelta) < Math.Abs((long)delta))
                    {
                        delta = trackdelta;
                        phototrack = track;
                    }
                }

                // The handler is attached before Value is set, so if setting Value raises
                // OnNewValue, placement runs once with the chosen track's gap.
                offsetpicker.OnNewValue += (v) => findlocationaction();
                offsetpicker.Value = delta;
            }

            // The label and stepper are always shown; when assignment is blocked, the label lists
            // the reasons and the stepper has no handler.
            StackLayout layout = StandardLayouts.CreateVerticalStack(new object[] { l, offsetpicker });

            var propertiesform = new FormEx(AppResources.PhotoAssign2, Imaging.StringResources.GetString(211624), layout,
                Imaging.StringResources.GetString(72), null, true, true)
            {
                Minimizable = false
            };

            propertiesform.ShowInTaskbar = false;
            propertiesform.Size = new Size(300, 300);
            propertiesform.Show();
        }


    }
}
