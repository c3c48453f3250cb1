/*
 * Presents a dashboard panel as a map mark. The constructor keeps the panel and gives it a new
 * Waypoint as its Mark, named after the panel's Element. The class then carries the state the
 * IMarkEx contract asks for, such as track, vector map, visibility, recalculation flag, ID, vector
 * and mouse hit, each kept in a field behind a get/set property. Sorting goes through CompareTo,
 * which orders this mark against another panel or a MapEx by the Mark's name.
 */
using System.Runtime.CompilerServices;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Qmv;
using SylaNor.Maps.Dashboard;

namespace SOLNOZO;

public class WaypointPanel : IMarkEx
{
	/// <summary>
	/// The panel this mark stands for. The constructor sets it, and the DashPanel setter can
	/// replace it later.
	/// </summary>
	private IDashPanel dashPanel;

	private readonly EnumsConsts.eDatatypes datatype;

	private IMark mark;

	private ViewModel viewmodel;

	private readonly bool isReadOnly;

	private Segments track;

	private readonly LocationArea boundingBox;

	private VectorMap vectorMap;

	private bool hidden;

	private string name2;

	/// <summary>
	/// This flag is only stored and returned here and nothing in this class reacts to it, so
	/// whoever reads NeedRecalc must do the recalculation.
	/// </summary>
	private bool needRecalc;

	private long id;

	private LocationVector vector;

	private MouseHit mouseHit;

	public IDashPanel DashPanel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return dashPanel;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			dashPanel = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public WaypointPanel(IDashPanel a)
	{
		// The argument and its Element must be non-null, because the name below calls
		// Element.ToString() and would throw a NullReferenceException otherwise.
		DashPanel = a;
		// The name is taken once here, and nothing in this class updates it when DashPanel is
		// later replaced.
		Mark = new Waypoint
		{
			Name = a.Element.ToString()
		};
	}

	public EnumsConsts.eDatatypes Datatype
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return datatype;
		}
	}

	public IMark Mark
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mark;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mark = value;
		}
	}

	public ViewModel Viewmodel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return viewmodel;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			viewmodel = value;
		}
	}

	public bool IsReadOnly
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return isReadOnly;
		}
	}

	public Segments Track
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return track;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			track = value;
		}
	}

	public LocationArea BoundingBox
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return boundingBox;
		}
	}

	public VectorMap Map
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return vectorMap;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			vectorMap = value;
		}
	}

	public bool Hidden
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return hidden;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			hidden = value;
		}
	}

	public string Name2
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return name2;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			name2 = value;
		}
	}

	public bool NeedRecalc
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return needRecalc;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			needRecalc = value;
		}
	}

	public long ID
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return id;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			id = value;
		}
	}

	public LocationVector Vector
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return vector;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			vector = value;
		}
	}

	public IMarkEx Clone
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return null;
		}
	}

	public Coordinate Startpoint
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(Coordinate);
		}
	}

	public MouseHit MouseHit
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mouseHit;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mouseHit = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetVectorStart(Coordinate start)
	{
	}

	/// <summary>
	/// Returns a negative, zero or positive value as string.CompareTo does. For example, "Alpha"
	/// against "Beta" gives a negative value, so Alpha sorts first. This instance's Mark must be
	/// non-null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public int CompareTo(object other)
	{
		// Sorts by mark name with the culture-sensitive string.CompareTo. The other object must be
		// a WaypointPanel or a MapEx whose Mark has a name; any other type becomes null through the as-cast
		// and cannot be compared.
		return ((string)Mark.Name).CompareTo(other is WaypointPanel ex ? (string)ex.Mark.Name : (string)(other as MapEx).Mark.Name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Save(bool full_save)
	{
	}
}
