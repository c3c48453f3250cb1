/*
 * Acts as a tour planner that, when activated, starts a new drawing for the user to build on the
 * map and shows its details in an embedded panel. A shared, lazily created instance holds that
 * details panel as its single row. SetActive(true) creates and names the drawing, links it back to
 * this planner and displays its selection; SetActive(false) resets the panel, prepares the drawing
 * and unlinks it. Both paths end by passing the active flag and this planner to the active map's
 * drawing layer.
 */
using System;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia;
using BelviVo.UI.Maps;
using SylaNor.Maps.World.Draw;
using BelviVo.UI.Xplorer;
using BelviVo.Settings;

namespace BelviVo.Planning
{
    // CONTROLLER
    public class DrawingPlanningControl : Eto.Forms.TableLayout, BelviVo.UI.IControl, ITourPlanner
    {
        static DrawingPlanningControl _instance;

        BelviVo.UI.Xplorer.DetailsControl _details;

        public IMarkEx MarkEx { get; private set; }

        /// <summary>
        /// Shared by all instances and pre-incremented, so the first drawing gets suffix 1, the
        /// second 2, and so on for the life of the process.
        /// </summary>
        static int new_id;          // counter used to name new drawings
        int _UniqueId;

        string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
            }
        }

        int _order;
        public int Order { get { return _order; } set { _order = value; } }


        readonly UID _content;
        public UID Content
        {
            get { return _content; }
        }

        #region Constructors


        /// <summary>
        /// Created on first access with the parameterless constructor, so the shared instance has a
        /// details panel; later reads return the same object.
        /// </summary>
        public static DrawingPlanningControl Instance { get { return _instance = _instance ?? new DrawingPlanningControl(); } }

        //  IMPLEMENT ITourPlanner

        public string AddCommandText
        {
            get
            {
                return AppResources.AddToDrawing;
            }
        }

        public string AddCommandIcon
        {
            get { return ""; }
        }

        public async Task AddPoint(IMarkPoint pt, Action<LanraVia.Db.Selection> done, ReportProgressDelegate _)
        {
        }

        public async Task SetActive(bool active)
        {
            if (active)
            {
                // Each activation builds a new drawing whose type and default style both come from
                // the map settings' new drawing type.
                var drawing = new LanraVia.Db.Drawing();
                drawing.Name = AppResources.TextNewDrawing + (++new_id).ToString();
                var drawingEx = new LanraVia.Db.DrawingEx(drawing, null);
                drawingEx.TourPlanner = this;
                drawingEx.NewEntityType = QvxApp.Settings.Maps.NewDrawingType;
                drawingEx.NewEntityStyle = LanraVia.Db.Style.DefaultStyles.GetDefaultStyle(QvxApp.Settings.Maps.NewDrawingType);
                MarkEx = drawingEx;
                var sel = await TourPlanning.LoadSelectionAsync(MarkEx);
                await _details.ShowDetails(sel, typeof(BelviVo.UI.Xplorer.DetailsControl));
            }
            else
            {
                // Deactivation expects the MarkEx set by an earlier activation; the drawing is
                // prepared before its planner link and MarkEx are cleared.
                await _details.InitializeAsync();
                await TourPlanning.PrepareMarkAsync(MarkEx);
                (MarkEx as IMarkWithPointsEx).TourPlanner = null;
                MarkEx = null;
            }

            // With no active map, or a control that is not of this interface, the map step is
            // skipped.
            var mapControl = QvxApp.MapsManager.ActiveInstance?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetIMapControlLanravia1) as SylaNor.Maps.IMapControlQvx1;
            mapControl?.DrawInMap?.ApplyMagnetAndPlanner(active, this);
        }

        /// <summary>
        /// Stores the given mark but builds no details panel or rows, unlike the parameterless
        /// constructor.
        /// </summary>
        public DrawingPlanningControl(LanraVia.Db.IMarkEx pt_or_group)
        {
            _UniqueId = LanraVia.Db.DbExtensions.NewNextID;
            MarkEx = pt_or_group;
        }
        public DrawingPlanningControl() 
        {
            _UniqueId = LanraVia.Db.DbExtensions.NewNextID;

            _details = (BelviVo.UI.Xplorer.DetailsControl)QvxApp.XplorerManager.InfoDialogs.CreateDetails(AppResources.PlanNewDrawing);
            Rows.Add(new Eto.Forms.TableRow((Eto.Forms.TableCell)_details) { ScaleHeight = true });
        }
        #endregion

        #region ITourCommandSetCtxState members
        public int UniqueId
        {
            get { return _UniqueId; }

            private set
            {
                _UniqueId = value;
            }
        }
        #endregion
        public void Close()
        {
        }

        public void ActiveChanged(bool active)
        {
        }

        /// <summary>
        /// Completes at once; the content argument is not used.
        /// </summary>
        public Task Init(UID content)
        {
            return Task.FromResult(0);
        }

        public void SetFocus()
        {
        }
    }
}
