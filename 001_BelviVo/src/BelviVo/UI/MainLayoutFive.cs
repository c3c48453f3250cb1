/*
 * Arranges five MultiControlPanel slots inside one Panel: left, right and bottom panels, plus the
 * two panes of a center Splitter. GetPanel maps a MainWindowLayoutPosition to its slot, and the
 * visibility, capture and query members all go through it or through the center pane properties.
 * _relPos shares the last in-range splitter position between StoreRelativePosition, which records
 * it, and ApplyRelativePosition, which puts it back.
 */
using Eto;
using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;

namespace BelviVo.UI
{
public class MainLayoutFive : Panel
{
	/// <summary>
	/// Container sizes handed to the layout by reference on capture, with index 3 overwritten by
	/// the center splitter position.
	/// </summary>
	int[] _positions;
	private MultiControlPanel _left;
	private MultiControlPanel _right;
	private MultiControlPanel _bottom;
	private Splitter _center;
	/// <summary>
	/// Last splitter position that EtoHelper.IsInsideSplitter accepted.
	/// </summary>
	private double _relPos;

	void StoreRelativePosition(object sender, EventArgs e)
	{
		// Out-of-range positions are ignored, so they never replace the remembered value.
		if(EtoHelper.IsInsideSplitter(_center.RelativePosition))
		{
			_relPos = _center.RelativePosition;
		}
	}

	void UpdateCenterOrientation(object sender, EventArgs e)
	{
		Orientation orientation;
		
		// Adding 1 to Height avoids division by zero. For example, 800x600 gives 800/601 ≈ 1.33,
		// so Horizontal; a square 600x600 gives 600/601 < 1, so Vertical.
		if(
			(float)this.Width / (float)(this.Height + 1)
			
			>= 1)
		{
			orientation = Eto.Forms.Orientation.Horizontal;
		}
		else
		{
			orientation = Eto.Forms.Orientation.Vertical;
		}

		// Assigns only on a real change, so repeated calls leave the splitter untouched.
		if(orientation != _center.Orientation)
		{
			_center.Orientation = orientation;
		}
	}

	public void EnumeratePanels()
	{
		foreach(var p in new List<MultiControlPanel>() { _left, _right, _bottom, CenterLeftPanel, CenterRightPanel })
		{
		}
	}

	public void CaptureLayout(ref MainWindowLayout layout)
	{
		// Scales the 0..1 fraction to an integer, truncating: 0.35 becomes 35000.
		_positions[3] = (int)(_center.RelativePosition * 100000);
			
		layout.ContainerSizes = _positions;

		layout.ContainerContent = new List<ContainerContent>();

		// Walks enum values in declaration order; null slots and hidden side panels are skipped,
		// but both center panes are recorded even when hidden.
		foreach (MainWindowLayoutPosition position in Enum.GetValues(typeof(MainWindowLayoutPosition)))
		{
			if (position == MainWindowLayoutPosition.Left)
			{
				continue;
			}

			MultiControlPanel panel = GetPanel(position);

			if (panel == null)
			{
				continue;
			}

			if (!panel.Visible && position != MainWindowLayoutPosition.CenterLeft && position != MainWindowLayoutPosition.CenterRight)
			{
				continue;
			}

			foreach (var control in panel._controls)
			{
				// Only the control's short type name is stored, not its state.
				layout.ContainerContent.Add(new ContainerContent() { Type = control.GetType().Name, Position = position });
			}
		}
	}

	public List<bool> GetVisibilityStates()
	{
		// The order Left, Right, Bottom, CenterLeft, CenterRight must match the indexes
		// SetVisibilityStates reads.
		return new List<bool>()
		{
			this.IsPositionVisible(MainWindowLayoutPosition.Left),
			this.IsPositionVisible(MainWindowLayoutPosition.Right),
			this.IsPositionVisible(MainWindowLayoutPosition.Bottom),
			this.IsPositionVisible(MainWindowLayoutPosition.CenterLeft),
			this.IsPositionVisible(MainWindowLayoutPosition.CenterRight)
		};
	}

	public void SetVisibilityStates(List<bool> states)
	{
		// Needs at least five entries; a shorter list throws ArgumentOutOfRangeException.
		this.SetPositionVisible(MainWindowLayoutPosition.Left, states[0]);
		this.SetPositionVisible(MainWindowLayoutPosition.Right, states[1]);
		this.SetPositionVisible(MainWindowLayoutPosition.Bottom, states[2]);
		this.SetPositionVisible(MainWindowLayoutPosition.CenterLeft, states[3]);
		this.SetPositionVisible(MainWindowLayoutPosition.CenterRight, states[4]);
	}

	public bool IsPositionVisible(MainWindowLayoutPosition position)
	{
		MultiControlPanel panel = GetPanel(position);
		if(panel != null)
		{
			return panel.Visible;
		}

		return false;
	}

	public void SetPositionVisible(MainWindowLayoutPosition position, bool visible)
	{
		MultiControlPanel panel = GetPanel(position);
		if (panel != null)
		{
			panel.Visible = visible;
		}
	}

	public MultiControlPanel GetPanel(MainWindowLayoutPosition position)
	{
		switch (position)
		{
			case MainWindowLayoutPosition.Left:
				return _left;
			case MainWindowLayoutPosition.Right:
				return _right;
			case MainWindowLayoutPosition.Bottom:
				return _bottom;
			case MainWindowLayoutPosition.CenterLeft:
				// Yields null when the pane holds some other control type.
				return _center.Panel1 as MultiControlPanel;
			case MainWindowLayoutPosition.CenterRight:
				return _center.Panel2 as MultiControlPanel;
			case MainWindowLayoutPosition.ExternalDefault:
				return null;
		}

		return null;
	}

	MultiControlPanel CenterLeftPanel
	{
		get
		{
			return _center.Panel1 as MultiControlPanel;
		}
		set
		{
			_center.Panel1 = value;
		}
	}

	MultiControlPanel CenterRightPanel
	{
		get
		{
			return _center.Panel2 as MultiControlPanel;
		}
		set
		{
			_center.Panel2 = value;
		}
	}

	public void ApplyRelativePosition()
	{
		if(!EtoHelper.IsInsideSplitter(_center.RelativePosition))
		{
			// Only restores when the current position is out of range.
			_center.RelativePosition = EtoHelper.SplitterPositionOrMiddle(_relPos);
		}
	}

	public bool IsMapVisible
	{
		get
		{
			// The left pane is checked first; the right pane counts only while visible.
			if (CenterLeftPanel.Visible && CenterLeftPanel.Content is MapControlWithToolbar)
				return true;
			else if(!CenterRightPanel.Visible)
			{
				return false;
			}
			else
			{
				return CenterRightPanel.Content is MapControlWithToolbar;
			}
		}
	}

	public bool IsXplorerVisible
	{
		get
		{
			// The explorer is looked for only in the left pane, which must also have nonzero
			// width.
			if (CenterLeftPanel.Visible && CenterLeftPanel.Width > 0)
			{
				return CenterLeftPanel.Content is XplorerControlWithToolbar;
			}

			return false;
		}
	}
}
}
