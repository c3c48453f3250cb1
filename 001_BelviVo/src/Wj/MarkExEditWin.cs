/*
 * Presents a dashboard panel as an IMarkEx mark. The constructor builds a new Waypoint, names it
 * from the panel's element and stores it as Mark. CompareTo then sorts instances by that name. The
 * remaining members are plain properties for callers to set.
 */
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Qmv;
using SylaNor.Maps.Dashboard;

namespace Wj
{
	public class MarkExEditWin : IMarkEx
	{
		private readonly EnumsConsts.eDatatypes datatype;

		private readonly bool isReadOnly;

		private readonly LocationArea boundingBox;

		public MarkExEditWin(IDashPanel panel)
		{
			DashPanel = panel;
			Waypoint waypoint = new Waypoint();
			DashElement element = panel.Element;
			// Naming here matters because CompareTo reads Mark.Name, which may not be null.
			waypoint.Name = element.ToString();
			Mark = waypoint;
		}

		public IDashPanel DashPanel { get; set; }

		public EnumsConsts.eDatatypes Datatype
		{
			get { return datatype; }
		}

		public IMark Mark { get; set; }

		public ViewModel Viewmodel { get; set; }

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		public Segments Track { get; set; }

		public LocationArea BoundingBox
		{
			get { return boundingBox; }
		}

		public VectorMap Map { get; set; }

		public bool Hidden { get; set; }

		public string Name2 { get; set; }

		public bool NeedRecalc { get; set; }

		public long ID { get; set; }

		public LocationVector Vector { get; set; }

		public IMarkEx Clone
		{
			get { return null; }
		}

		public Coordinate Startpoint
		{
			get { return default(Coordinate); }
		}

		public MouseHit MouseHit { get; set; }

		public void SetVectorStart(Coordinate start)
		{
		}

		/// <summary>
		/// Orders by mark name; throws if obj is not a MapEx or MarkExEditWin, or either name is null.
		/// </summary>
		public int CompareTo(object obj)
		{
			IMark other = obj is MarkExEditWin ? ((MarkExEditWin)obj).Mark : (obj as MapEx).Mark;
			// Example: marks named "Alpha" and "Beta" compare negative. The comparison uses
			// string.CompareTo, which follows the current culture's ordering.
			return Mark.Name.CompareTo(other.Name);
		}

		public void Save(bool force)
		{
		}
	}
}
