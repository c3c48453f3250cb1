/*
 * Wraps a dashboard panel as a mark: the constructor keeps the panel and creates a waypoint named
 * after its element, which CompareTo then uses for ordering. Clone and Startpoint throw
 * NotSupportedException, and SetVectorStart and Save do nothing.
 */
using System;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Dashboard;
using LanraVia.GeoImages;
using LanraVia.Qmv;



namespace cq {
	public class DashMark : IMarkEx {
		public DashMark(IDashPanel p) {
			Panel = p;
			// A null p or p.Element throws here.
			Mark = new Waypoint {Name = p.Element.ToString()};
		}

		/// <summary>
		/// Datatype has no setter and the constructor never assigns it, so it keeps the enum's
		/// default value; BoundingBox likewise stays null.
		/// </summary>
		public EnumsConsts.eDatatypes Datatype { get; }

		public IMark Mark { get; set; }
		public ViewModel Viewmodel { get; set; }
		public bool IsReadOnly { get; } = false;
		public Segments Track { get; set; }
		public LocationArea BoundingBox { get; }


		public VectorMap Map { get; set; }
		public IDashPanel Panel { get; set; }
		private bool hidden;
		string name2;
		private bool needRecalc;
		private long id;
		private LocationVector vector;
		private MouseHit mouseHit;

		public bool Hidden {
			get {
				return hidden;
			}
			set {
				hidden = value;
			}
		}

		public string Name2 {
			get {
				return name2;
			}
			set {
				name2 = value;
			}
		}

		public bool NeedRecalc {
			get {
				return needRecalc;
			}
			set {
				needRecalc = value;
			}
		}

		public long ID {
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		public LocationVector Vector {
			get {
				return vector;
			}
			set {
				vector = value;
			}
		}

		public IMarkEx Clone => throw new NotSupportedException();

		public Coordinate Startpoint => throw new NotSupportedException();

		public MouseHit MouseHit {
			get {
				return mouseHit;
			}
			set {
				mouseHit = value;
			}
		}

		public void SetVectorStart(Coordinate c) {
		}

		// compare the mark names
		public int CompareTo(object o) {
			// The other object is cast with "as", so a null or an object that is not an IMarkEx
			// throws instead of returning an ordering.
			var t = Mark.Name;

			// Uses string.CompareTo, which is culture-sensitive; for example "Alpha" against
			// "Beta" gives a negative result.
			return t.CompareTo((o as IMarkEx).Mark.Name);
		}

		/// <summary>
		/// Awaits nothing, so the returned task is already complete and full_save has no effect.
		/// </summary>
		public async Task Save(bool full_save) {
		}
	}
}
