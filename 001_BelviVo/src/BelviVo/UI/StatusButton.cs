/*
 * Shows a status by recoloring the button's image. Setting Status swaps the image on the UI
 * thread, always starting from the image given to the constructor, and Checked reads and writes
 * that same status.
 */
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Color = Eto.Drawing.Color;
using Rectangle = Eto.Drawing.Rectangle;

namespace BelviVo.UI
{
	public class StatusButton : Button
	{ private Image _normalImage;
		private eStatus _status;

	public enum eStatus
	{ Normal = 0,
	  Dirty = 1,
	  Active = 2,
	  Preparing = 3,
	  Checked = 4,
	  Warning = 5,
	}

	#region Constructors ......................................................................................................
	/// <summary>
	/// The original image is kept so that each status builds its image from it rather than from an
	/// earlier tinted one, and Normal restores it.
	/// </summary>
	public StatusButton(Image normalIm)
	{ _normalImage = normalIm; Image = _normalImage; }
	#endregion

	#region Properties .......................................................................................................
	/// <summary>
	/// Setting false always resets to Normal, even from Dirty or Active.
	/// </summary>
	public bool Checked
	{ get { return Status == eStatus.Checked; } set { Status = value ? eStatus.Checked : eStatus.Normal; } }

	public eStatus Status
	{ get { return _status; }
	  set
		{
      { if(_status == value) return; }

		// The field is assigned inside Invoke, so the status and the image change together on the
		// UI thread.
		Application.Instance.Invoke(() => 
		 { _status = value;
			 switch(value)
			 { case eStatus.Active:  Image = _normalImage.SameColor(Color.FromArgb(64,   255, 64, 255)); break;
			   case eStatus.Dirty:   Image = _normalImage.SameColor(Color.FromArgb(255, 64, 64,   255)); break;
			   case eStatus.Preparing: Image = _normalImage.SameColor(Colors.Yellow); break;
			   case eStatus.Checked:   Image = _normalImage.SameColor(Color.FromArgb(255, 255, 255, 255)); break;
			  case eStatus.Normal: Image = _normalImage; break;
			 } 
		 }
		);
	  }
	}
	#endregion 
	}
}
