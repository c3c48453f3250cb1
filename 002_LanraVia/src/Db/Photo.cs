/*
 * Wraps a Photo mark so it can be handled like other marks: saving goes through the view model,
 * cloning copies the wrapped photo, and bounding box, start point and vector all derive from the
 * photo's single coordinate.
 */
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Geo;
using Newtonsoft.Json;

namespace LanraVia.Db
{
	public class PhotoDataExType
	{
		public double Rotation { get; set; }
	}

	public class PhotoEx : IMarkEx
	{

		public PhotoEx( Photo photo, ViewModel viewmodel )
		{
			Viewmodel = viewmodel;
			Mark = photo;
		}

		public EnumsConsts.eDatatypes Datatype { get; } = EnumsConsts.eDatatypes.Photo;

		public ViewModel Viewmodel {
			get; set;
		}

		public IMark Mark {
			get; set;
		}

		public bool Hidden {
			get; set;
		}

		public string Name2 { get; set;  }
		public bool IsReadOnly { get; set; }
		public long ID { get; set; }

		public async System.Threading.Tasks.Task Save( bool full_save )
		{
			// Saving always hands the wrapped mark to the view model's SaveMark.
			Viewmodel.SaveMark( Mark );
		}

		public IMarkEx Clone => new PhotoEx( Mark.Clone as Photo, Viewmodel );

		public LocationArea BoundingBox => new LocationArea( Mark.Coordinate() );

		[JsonIgnore]
		public Segments Track
		{
			// A photo has no track: each read returns a new empty Segments and assigned values are
			// dropped.
			get => new Segments();
			set { }
		}

		public bool NeedRecalc { get; set;  }

		public LocationVector Vector { get; set;  }

		public Coordinate Startpoint => Mark.Coordinate();

		[JsonIgnore]
		public MouseHit MouseHit { get; set;  }

		public void SetVectorStart( Coordinate coo ) => Vector = new LocationVector( Startpoint, coo );

		
	}


}
