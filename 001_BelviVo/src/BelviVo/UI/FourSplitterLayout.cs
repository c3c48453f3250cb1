/*
 * Arranges the main window as nested Eto splitters: left, centre and right panels sit in three
 * splitters, and a bottom strip sits under them in a table. Five MultiControlPanel slots are
 * looked up by MainWindowLayoutPosition through GetPanel. The three splitter fractions live in one
 * array. SaveLayout writes that array and the Right and Bottom control types into a
 * MainWindowLayout, and RestoreSplitterPositions reapplies it. A resize handler flips the centre
 * splitter's orientation to match the window's shape.
 */
namespace BelviVo.UI;

using System;
using System.Collections.Generic;
using Eto.Forms;

public class FourSplitterLayout : Panel
{
    private MultiControlPanel _left;
    private MultiControlPanel _right;
    private MultiControlPanel _bottom;
    private Splitter _leftSplitter;
    private Splitter _rightSplitter;
    private Splitter _centerSplitter;

    /// <summary>
    /// Holds the left, centre and right fractions in slots 0, 1 and 2. It needs at least three
    /// entries, or the constructor throws when it reads index 2. A stored array is kept by
    /// reference, so SaveLayout's writes change the layout's own array.
    /// </summary>
    double[] _relPositions;

    /// <summary>
    /// Five panels: left, right and bottom around the two centre panels. The centre panels are
    /// handed to the explorer (left) and map (right) managers, whose controls they show.
    /// </summary>
    public FourSplitterLayout(MainWindowLayout a)
    {
        _relPositions = a.SplitterRelativePositions ?? new double[] { 0.2, 0.5, 0.8 };
        _left = new MultiControlPanel(a.MultiControlPanelMode);
        _right = new MultiControlPanel(a.MultiControlPanelMode);
        _bottom = new MultiControlPanel(a.MultiControlPanelMode);
        _centerSplitter = new Splitter
        {
            Panel1 = new MultiControlPanel(a.MultiControlPanelMode),
            Panel2 = new MultiControlPanel(a.MultiControlPanelMode),
            RelativePosition = _relPositions[1]
        };
        // The left fraction applies only to the region left of the right panel. For example, at
        // width 1000 with right 0.8, left and centre share 800, so a left fraction of 0.2 gives
        // 160.
        _leftSplitter = new Splitter { Panel1 = _left, Panel2 = _centerSplitter, RelativePosition = _relPositions[0] };
        // The right splitter is outermost, so its fraction is of the whole width.
        _rightSplitter = new Splitter { Panel1 = _leftSplitter, Panel2 = _right, RelativePosition = _relPositions[2] };

        var table = new TableLayout();
        // ScaleHeight gives the splitter row all spare height, while the bottom row keeps the
        // height its content asks for.
        table.Rows.Add(new TableRow(_rightSplitter) { ScaleHeight = true });
        table.Rows.Add(new TableRow(_bottom));
        Content = table;
        SizeChanged += ResizeCenterSplitter;

        // Must follow the creation of _centerSplitter, because these getters read its panels.
        QvxApp.XplorerManager.ControlContainer = CenterLeftPanel;
        QvxApp.MapsManager.ControlContainer = CenterRightPanel;
    }

    void ResizeCenterSplitter(object a, EventArgs b)
    {
        Orientation o;

        // The +1 avoids dividing by zero at height 0. For example, 600x800 gives 0.75, which is
        // Vertical, and 1200x800 gives 1.5, which is Horizontal.
        if ((float)Width / (float)(Height + 1) < 1f)
            o = Orientation.Vertical;
        else
            o = Orientation.Horizontal;

        // Assigns only on a real change, since SizeChanged fires repeatedly.
        if (o != _centerSplitter.Orientation)
            _centerSplitter.Orientation = o;
    }

    public bool IsMapVisible => CenterRightPanel.Visible;
    /// <summary>
    /// The explorer also counts as hidden when it is collapsed to zero width.
    /// </summary>
    public bool IsXplorerVisible => CenterLeftPanel.Visible && CenterLeftPanel.Width > 0;

    public void SaveLayout(ref MainWindowLayout a)   //what actual position is each panel in?
    {
        // Only positions that pass EtoHelper.IsInsideSplitter are kept. Otherwise the last stored value stays.
        // Slots are 0 left, 1 centre, 2 right.
        if (EtoHelper.IsInsideSplitter(_leftSplitter.RelativePosition))
            _relPositions[0] = _leftSplitter.RelativePosition;

        if (EtoHelper.IsInsideSplitter(_centerSplitter.RelativePosition))
            _relPositions[1] = _centerSplitter.RelativePosition;

        if (EtoHelper.IsInsideSplitter(_rightSplitter.RelativePosition))
            _relPositions[2] = _rightSplitter.RelativePosition;

        a.SplitterRelativePositions = _relPositions;

        a.ContainerContent = new List<ContainerContent>();

        // Left and both centre slots are skipped. Enum values that GetPanel does not map return
        // null and are skipped too, so entries come only from Right and Bottom.
        foreach (MainWindowLayoutPosition wi in Enum.GetValues(typeof(MainWindowLayoutPosition)))
        {
            if (wi == MainWindowLayoutPosition.Left
                || wi == MainWindowLayoutPosition.CenterLeft
                || wi == MainWindowLayoutPosition.CenterRight)
                continue;

            MultiControlPanel p = GetPanel(wi);
            if (p == null || p.Visible == false)
                continue;

            // Adds one entry per control in panel order, recording just the runtime type name.
            foreach (IControl u in p._controls)
            {
                a.ContainerContent.Add(new ContainerContent()
                { Type = u.GetType().Name, Position = wi });
            }
        }
    }


    /// <summary>
    /// The 'as' cast yields null if Panel1 holds another control type. GetPanel's callers check for
    /// null, but IsXplorerVisible does not.
    /// </summary>
    private MultiControlPanel CenterLeftPanel
    {
        get { return _centerSplitter.Panel1 as MultiControlPanel; }
        set { _centerSplitter.Panel1 = value; }
    }

    private MultiControlPanel CenterRightPanel
    {
        get { return _centerSplitter.Panel2 as MultiControlPanel; }
        set { _centerSplitter.Panel2 = value; }
    }

    /// <summary>
    /// The order is Left, Right, Bottom, CenterLeft, CenterRight, which SetPanelVisibility reads
    /// back by index.
    /// </summary>
    public List<bool> GetPanelVisibility()    //get which panels are currently turned on (visible)
    {
        return new List<bool>() { IsPanelVisible(MainWindowLayoutPosition.Left)
            ,IsPanelVisible(MainWindowLayoutPosition.Right)
            ,IsPanelVisible(MainWindowLayoutPosition.Bottom)
            ,IsPanelVisible(MainWindowLayoutPosition.CenterLeft)
            ,IsPanelVisible(MainWindowLayoutPosition.CenterRight)

        };
    }


    /// <summary>
    /// Needs at least five entries; fewer throws ArgumentOutOfRangeException, and extra entries are
    /// ignored.
    /// </summary>
    public void SetPanelVisibility(List<bool> a)  //turn on/off certain panels
    {
        SetControlPosition(MainWindowLayoutPosition.Left, a[0]);
        SetControlPosition(MainWindowLayoutPosition.Right, a[1]);
        SetControlPosition(MainWindowLayoutPosition.Bottom, a[2]);
        SetControlPosition(MainWindowLayoutPosition.CenterLeft, a[3]);
        SetControlPosition(MainWindowLayoutPosition.CenterRight, a[4]);
    }

    void SetControlPosition(MainWindowLayoutPosition a, bool b)
    {
        MultiControlPanel p = GetPanel(a);
        if (p != null)
            p.Visible = b;

    }

    private bool IsPanelVisible(MainWindowLayoutPosition a)
    {
        MultiControlPanel p = GetPanel(a);
        return p != null && p.Visible == true;
    }

    /// <summary>
    /// Returns null for any position outside these five.
    /// </summary>
    public MultiControlPanel GetPanel(MainWindowLayoutPosition a)
    {
        switch (a)
        {
            case MainWindowLayoutPosition.Left:
                return _left;
            case MainWindowLayoutPosition.Right:
                return _right;
            case MainWindowLayoutPosition.Bottom:
                return _bottom;
            case MainWindowLayoutPosition.CenterLeft:
                return CenterLeftPanel;
            case MainWindowLayoutPosition.CenterRight:
                return CenterRightPanel;
        }

        return null;
    }

    /// <summary>
    /// Works with SaveLayout, which keeps only valid fractions, so a splitter left in an invalid
    /// position can be reset from them.
    /// </summary>
    public void RestoreSplitterPositions()
    {
        // Only splitters whose current position fails IsInsideSplitter get the stored one back.
        if (!EtoHelper.IsInsideSplitter(_leftSplitter.RelativePosition))
            _leftSplitter.RelativePosition = _relPositions[0];

        if (!EtoHelper.IsInsideSplitter(_centerSplitter.RelativePosition))
            _centerSplitter.RelativePosition = _relPositions[1];

        if (!EtoHelper.IsInsideSplitter(_rightSplitter.RelativePosition))
            _rightSplitter.RelativePosition = _relPositions[2];
    }
}
