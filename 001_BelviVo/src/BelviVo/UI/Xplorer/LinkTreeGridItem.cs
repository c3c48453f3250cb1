/*
 * Wraps a database link as a list presenter item that passes null to its base constructor and
 * supplies no icon.
 */
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;
using QvLoc;
using System.Drawing.Printing;

namespace BelviVo.UI.Xplorer
{
	public class LinkTreeGridItem : ListPresenterItem
	{
		public LinkTreeGridItem(LanraVia.Db.Link l) : base(null)
		{
			this.Link = l;
		}

		public LanraVia.Db.Link Link { get; private set; }

		protected override Image Icon { get { return null; } }
	}
}
