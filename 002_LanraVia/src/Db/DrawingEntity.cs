/*
 * Holds one map drawing, such as a polygon, a line or another shape, as a SQLite row. The geometry
 * lives in memory as a Segment and reaches the database only through the Points blob. Style comes
 * from plain columns (Color1/2, Size1/2) plus XML columns for the extended style and the links,
 * which are parsed on read and rewritten on assignment. Name, Info, Visible, Selected, Summary and
 * TotalMeters raise PropertyChanged only when the stored value really changes. GetStyles and
 * SingleStyle turn the columns into SingleStyle objects, and SegmentFullGeometrie returns the
 * outline with polygon rings closed.
 */
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using SQLite;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace LanraVia.Db
{  
    /// <summary>
    /// SQLite-net stores every public property with a getter and setter except those marked
    /// [Ignore]. Those marked properties are computed or in-memory only, so anything put only into
    /// them is lost when the row is saved and reloaded.
    /// </summary>
    public class DrawingEntity : IMark, IMarkPoint, IMarkStyle, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyPropertyChanged(String propertyName)
        {
            // The null-conditional invoke means that raising the event with no subscribers does
            // nothing instead of throwing. The event name is the value MMID.Do returns for the
            // PropertyChangedEventNames constant, so listeners must match that value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DrawingEntity CreatePrintPage(LocationArea area, string name)
        {
            // The page is built as a closed ring of five points in the order NW, SW, SE, NE, NW.
            // Repeating the first point means SegmentFullGeometrie finds the ring already closed
            // and adds nothing.
            var p = new DrawingEntity();
            p.Name = name;
            p.EntityType = DrawingEntityType.Polygon;
            p.Segment = new Segment(new[] { area.Northwest, area.Southwest, area.Southeast, area.Northeast, area.Northwest });
            p.Color1 = HelperX.Rgb2Color(90, 90, 90);
            p.Size1 = 40;
            return p;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawingEntity()
        {
            // WaysId has no setter, so only this constructor assigns it. Each new instance gets
            // its own value, while Clone keeps the original's value.
            WaysId = DbExtensions.NewRandomID;
        }

        public int Color1 { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public int Color2 { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public int Size1 { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public int Size2 { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string Symbol { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public int Flagstyle { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; } 

        [Ignore]
        public MarkStyleEx MarkStyleEx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                // The cached field is passed by ref together with MarkStyleExXml, so the helper
                // can assign it from the stored XML text.
                DbHelper.GetFromDbXml(MarkStyleExXml, ref _markstyleex);
                return _markstyleex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                _markstyleex = value;
                // Rewriting the XML column on every set keeps the stored text in step with the
                // object. Changing members of the returned MarkStyleEx without assigning it back
                // leaves MarkStyleExXml unchanged.
                MarkStyleExXml = DbHelper.WriteToDbXml(_markstyleex);
            }
        }

        public string MarkStyleExXml { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        private MarkStyleEx _markstyleex;

        /// <summary>
        /// With AutoIncrement, SQLite-net lets the database choose the key on insert. An Id of 0
        /// therefore stands for a row that has not been inserted yet.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [Indexed]
        public int IdCat { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [Indexed]
        public bool Deleted { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [Indexed]
        public string Name {
            [MethodImpl(MethodImplOptions.NoInlining)]  get => _name;
            // String != compares by value, so assigning equal text raises no event. Null to null
            // also raises nothing.
            [MethodImpl(MethodImplOptions.NoInlining)]  set { if (value != _name) { _name = value; NotifyPropertyChanged(MMID.Do(PropertyChangedEventNames.NameChanged)); } }
        }
        private string _name;

        public string Info {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _info;
            [MethodImpl(MethodImplOptions.NoInlining)]  set  { if (value != _info) { _info = value; NotifyPropertyChanged(MMID.Do(PropertyChangedEventNames.InfoChanged)); } }
        }
        private string _info;

        [Indexed]
        public bool Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]  get => _visible;
            [MethodImpl(MethodImplOptions.NoInlining)]  set { if (value != _visible) { _visible = value; NotifyPropertyChanged(MMID.Do(PropertyChangedEventNames.VisibleChanged)); } }
        }
        private bool _visible;

        /// <summary>
        /// Selected is [Ignore], so selection is in-memory state only and always starts false after
        /// loading.
        /// </summary>
        [Ignore]
        public bool Selected {
            [MethodImpl(MethodImplOptions.NoInlining)]  get => _selected;
            [MethodImpl(MethodImplOptions.NoInlining)]set { if (value != _selected) { _selected = value; NotifyPropertyChanged(MMID.Do(PropertyChangedEventNames.SelectedChanged)); } }
        }
        private bool _selected;

        public string Summary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]  get =>  _summary;
            [MethodImpl(MethodImplOptions.NoInlining)]  set { if (value != _summary) { _summary = value; NotifyPropertyChanged(MMID.Do(PropertyChangedEventNames.SummaryChanged)); } }
        }
        private string _summary;

        public string Source { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public int Flags { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; } 

        public int Rating { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }  

        public int Layer { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }  

        public DateTime Datetime { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }  

        public DateTime Created { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }  

        public DateTime Modified { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }  

        [Ignore]
        public DateTime DatetimeLocal { [MethodImpl(MethodImplOptions.NoInlining)]get => default; }

        [Ignore]
        public IMark Clone
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // MemberwiseClone copies fields shallowly, so the copy also keeps WaysId. The
                // Segment is copied separately, so moving the copy's points leaves the original's.
                IMark cpy = (IMark)MemberwiseClone();
                ((DrawingEntity)cpy)._segment = _segment == null ? null : new Segment(_segment.ToBlob());
                // Clearing Id and IdCat means saving the copy inserts a new row instead of
                // addressing the original row or its category.
                cpy.Id = 0;
                cpy.IdCat = 0;
                return cpy;
            }
        }

        [Ignore]
        public Links Links
        {
            // Each read builds a new Links object from LinksXml. Edits to the returned object
            // reach the column only when it is assigned back, and assigning null stores null.
            [MethodImpl(MethodImplOptions.NoInlining)]get => LanraVia.Db.Links.Create(LinksXml);
            [MethodImpl(MethodImplOptions.NoInlining)]set => LinksXml = value?.ToXml();
        }

        public string LinksXml { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

  
        [Indexed]
        public int Pos { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [Indexed]
        public int IdParent { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [Indexed]
        public double Lat { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [Indexed]
        public double Lon { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public double Alt { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public double Depth { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public double Course { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public double Speed { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public double TotalMeters {
            [MethodImpl(MethodImplOptions.NoInlining)]get => _totalMeters;
            // Changes of 0.1 or less are dropped entirely, not just left unannounced. For example,
            // going from 100.0 to 100.05 keeps 100.0, while 100.2 is stored and notified.
            [MethodImpl(MethodImplOptions.NoInlining)] set { if (Math.Abs(value - _totalMeters) > 0.1) { _totalMeters = value; NotifyPropertyChanged(MMID.Do(PropertyChangedEventNames.TotalMetersChanged)); }  }
        }
        private double _totalMeters;

        public double TotalSeconds { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [Ignore]
        public Coordinate Coordinate
        {
            // This is the first point's coordinate, or null when the Segment is null or empty.
            [MethodImpl(MethodImplOptions.NoInlining)]get => Segment?.FirstOrDefault()?.Coordinate;
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                // The setter computes the offset from the current first point to the new value and
                // passes it to Segment.Move. For example, a first point of (10, 20) and a value of
                // (10.5, 19) give Move(0.5, -1). When there is no point, it returns without
                // effect.
                var itemcoord = Segment?.FirstOrDefault()?.Coordinate;
                if (itemcoord == null) return;
                var latdif = value.Latitude - itemcoord.Latitude;
                var londif = value.Longitude - itemcoord.Longitude;
                Segment.Move(latdif, londif);
            }
        }

 
        /// <summary>
        /// Points is the persisted form of the geometry, because Segment itself is ignored by
        /// SQLite. Reading serialises the current Segment, and a non-null assignment replaces the
        /// Segment with one rebuilt from the blob. A null assignment keeps the existing Segment.
        /// </summary>
        public byte[] Points { [MethodImpl(MethodImplOptions.NoInlining)]get => Segment?.ToBlob(); [MethodImpl(MethodImplOptions.NoInlining)]set { if (value != null) Segment = new Segment(value); } }

      
        public DrawingEntityType EntityType { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public long WaysId { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Segment SegmentFullGeometrie()
        {
            // Segments with fewer than two points are returned as they are, because there is
            // nothing to close.
            if (Segment?.Count < 2) return Segment;
            switch (EntityType)
            {
                case DrawingEntityType.Polygon:
                {
                    var seg = Segment;
                    // The closing point is appended to the stored Segment object itself, not to a
                    // copy, so later Points blobs include it. Once closed, the first and last
                    // coordinates are equal, so repeated calls add nothing more: A,B,C becomes
                    // A,B,C,A.
                    if (!seg.First().Coordinate.Equals(seg.Last().Coordinate))
                        seg.Add(seg.First());
                    return seg;
                }

                // Polylines and all other types are returned unchanged, without a closing point.
                case DrawingEntityType.Polyline:
                    {
                        var seg = Segment;
                        return seg;
                    }
                default:
                    {
                        return Segment;
                    }
            }
        }
     
        [Ignore]
        public Segment Segment { [MethodImpl(MethodImplOptions.NoInlining)]get => _segment; [MethodImpl(MethodImplOptions.NoInlining)]set => _segment = value; }
        private Segment _segment;

        /// <summary>
        /// Only the first colour and size are used here, always with Flagstyle 0 whatever the type,
        /// unlike GetStyles. A new object is built on each read.
        /// </summary>
        [Ignore]
        public SingleStyle SingleStyle => new SingleStyle
        {
            Color = Color1,
            Size = Size1.StyleSizeToLinePixel(),
            Flagstyle = 0
        };

        private bool IsAreaType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return EntityType == DrawingEntityType.Polygon || EntityType == DrawingEntityType.Rectangle || EntityType == DrawingEntityType.Circle || EntityType == DrawingEntityType.Ellipse || EntityType == DrawingEntityType.Corridor; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetStyles(out SingleStyle style1, out SingleStyle style2)
        {
            // For area types the first style gets Flagstyle 11, and for all others 0.
            style1 = new SingleStyle
            {
                Color = Color1,
                Size = Size1.StyleSizeToLinePixel(),
                Flagstyle = IsAreaType ? 11 : 0
            };
            // A Color2 of 0 means there is no second style, and style2 is then null, so callers
            // must check it. For example, a polygon with a nonzero Color2 gets flags 11 and 1,
            // while a polyline gets 0 and 0.
            if (Color2 != 0)
            {
                style2 = new SingleStyle
                {
                    Color = Color2,
                    Size = Size2.StyleSizeToLinePixel(),
                    Flagstyle = IsAreaType ? 1 : 0
                };
            }
            else { style2 = null; }
        }
    }
}
