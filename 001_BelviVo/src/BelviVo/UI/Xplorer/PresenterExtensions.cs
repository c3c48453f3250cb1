using System;
using System.Text;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Geo;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using ListPresenterItem = BelviVo.UI.Xplorer.ListPresenterItem;
using qv=LanraVia.Db;
using QvLoc;
using LanraVia.Localization;
using System.Runtime.CompilerServices;

namespace BelviVo.UI.Xplorer
{
    // due to EXTREMLY stupid Eto behaviour with translated column names defined statically we need to do it dynamically everywhere!
    public static partial class PresenterExtensions
    {

		/// <summary>Reads the EXIF data of the photos that have none yet.</summary>
		public static void MakeSureExif(this Selection selection)
		{
			foreach (var markex in selection)
				if (markex.Mark is Photo photo && string.IsNullOrEmpty(photo.Exif) && System.IO.File.Exists(photo.PathFile))
					MeltaLia.MediaDataExtractor.Tools.ExifInfos(photo.PathFile, photo);
		}

		/// <summary>
		/// The legend of a mark's segment colors: one stripe per color; null when the mark's style
		/// shows no segment colors.
		/// </summary>
		public static Image hBa(this IMarkEx markex)
		{
			LanraVia.Db.Style.ISegmentColors colors = null;
			if (markex?.Mark == null || !LanraVia.Db.Style.SegmentColors.Create(markex.Mark, markex.Track, false, ref colors) || colors == null)
				return null;
			var styles = ((LanraVia.Db.Style.SegmentColors)colors).Styles;
			if (styles.Count == 0)
				return null;
			const int width = 100, height = 16;
			var bitmap = new Bitmap(width, height, PixelFormat.Format32bppRgba);
			using (var g = new Graphics(bitmap))
			{
				float stripe = (float)width / styles.Count;
				for (int i = 0; i < styles.Count; i++)
					g.FillRectangle(Color.FromArgb(styles[i].Color), i * stripe, 0, stripe + 1, height);
			}
			return bitmap;
		}

        public static GridColumn ImageTextIconNameStatusColumn
        {
            // Every getter here builds a new column on each access, so localized headers are read
            // at the moment a grid is built, and grids never share a column instance.
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                var ret = new PresenterGridColumn { DataCell = new ImageTextCell(Imaging.StringResources.GetString(39938), nameof(qv.IGridItemMark.Name)) { VerticalAlignment = VerticalAlignment.Center }, HeaderText = AppResources.Name, SortColumn = nameof(qv.IGridItemMark.Name), SqlCollateNocase = true };
                return ret;
            }
        }

        public static GridColumn ImageTextIconNameColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                // The sort key here is the same localized string as the header, unlike
                // ImageTextIconNameStatusColumn, which sorts by the Name member name.
                var ret = new PresenterGridColumn {
                    DataCell = new ImageTextCell(nameof(qv.IGridItemMark.Icon), Imaging.StringResources.GetString(39974)) { VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = AppResources.Name, SortColumn = AppResources.Name, SqlCollateNocase = true
                };
                return ret;
            }
        }

        public static GridColumn ImageColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                return new PresenterGridColumn {DataCell =  new ImageViewCell(Imaging.StringResources.GetString(39938)), SortColumn = Imaging.StringResources.GetString(30172), HeaderText = (string)GetSymbolLabel() }; }
        }

        public static GridColumn StyleColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                // Clicking this header sorts by item name, not by style.
                return new PresenterGridColumn { HeaderText = (string)GetStylePageTitle(), SortColumn = nameof(IGridItemMark.Name),  DataCell = new ImageViewCell(Imaging.StringResources.GetString(40040)) }; }
        }

        public static GridColumn ThumbColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                // Carries an ID but no sort key, and sizes itself to its content.
                return new PresenterGridColumn
                {
                    ID = Imaging.StringResources.GetString(40062),
                    HeaderText = (string)GetTextPreviewLabel(),
                    DataCell = new ImageViewCell(Imaging.StringResources.GetString(39938)),
                    AutoSize = true
                };
            }
        }

        public static GridColumn IconColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                return new PresenterGridColumn
                {
                    HeaderText = (string)GetSymbolLabel(),
                    DataCell = new ImageViewCell(nameof(qv.IGridItemMark.Icon))
                };
            }
        }

        public static GridColumn NameColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
            // As in ImageTextIconNameColumn, the sort key is the localized header text.
            return new PresenterGridColumn
            {
                DataCell = new TextBoxCell(Imaging.StringResources.GetString(39974)) { VerticalAlignment = VerticalAlignment.Center },
                HeaderText = AppResources.Name,
                SortColumn = AppResources.Name,
                SqlCollateNocase = true
            };} }

        public static GridColumn NameColumnTEST
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
            return new GridColumn()
            {
                HeaderText = Imaging.StringResources.GetString(40088),
                AutoSize = false,
                Sortable = false,
                Width = 800,
            };}
        }

        public static GridColumn CommentColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                return new PresenterGridColumn
                {
                    DataCell = new TextBoxCell(Imaging.StringResources.GetString(40108)) { VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = LanraVia.Localization.AppResources.Comment,
                    SortColumn = nameof(qv.IMark.Info),
                    SqlCollateNocase = true
                };
            } }


        public static GridColumn SummaryColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
            return new PresenterGridColumn {
                DataCell = new TextBoxCell(Imaging.StringResources.GetString(40130)) { VerticalAlignment = VerticalAlignment.Center },
                HeaderText = AppResources.Summary,
                SortColumn = Imaging.StringResources.GetString(40158),
                SqlCollateNocase = true
            };} }

        public static GridColumn SourceColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                return new PresenterGridColumn
                {
                    DataCell = new TextBoxCell(Imaging.StringResources.GetString(33778)) { VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = LanraVia.Localization.AppResources.TextSource,
                    SortColumn = Imaging.StringResources.GetString(24858)
                };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public static GridColumn CreateTextColumn(object text) {
            // The cell binds to "FirstRow" followed by the text, so "Km" binds to "FirstRowKm",
            // while the header and sort key use the text alone. The argument must be a string or
            // null, because it is cast to string.
            var ret = new PresenterGridColumn { DataCell = new TextBoxCell(nameof(ListPresenterItem.FirstRow) + text), HeaderText = (string)text, SortColumn = (string)text };
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GridColumn CreateAlignedTextColumn(object name, string header = null, Eto.Forms.TextAlignment align = TextAlignment.Right) {
            // Same binding rule as CreateTextColumn: a name of "Alt" binds to "FirstRowAlt". The
            // name also becomes the column ID and sort key, and is the header when none is given.
            // Text is right-aligned unless another alignment is passed.
            var ret = new PresenterGridColumn
            {
                DataCell = new TextBoxCell(nameof(ListPresenterItem.FirstRow) + name) { TextAlignment = align, VerticalAlignment = VerticalAlignment.Center },
                HeaderText = header == null ? (string)name : header,
                SortColumn = (string)name,
                ID = (string)name,
            };
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GridColumn CreateSortableTextColumn(object name, string header = null, string sortColumn = null)
        {
            // Unlike the two helpers above, the name is used as the binding path as is, without
            // the FirstRow prefix. The sort key is not derived from it, so a null sortColumn is
            // passed on as null.
            var ret = new PresenterGridColumn
            {
                DataCell = new TextBoxCell((string)name) { TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center },
                HeaderText = header == null ? (string)name : header,
                SortColumn = sortColumn,
            };
            return ret;
        }

        public static GridColumn AltitudeColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
            // Shows altitude in the user's unit, rounded to a whole number, and shows nothing for
            // zero or negative values, so a point at exactly sea level appears blank. Editing runs
            // the other way. The unit suffix is stripped, a decimal comma becomes a dot, and the
            // text is parsed with the invariant culture and converted back to meters. So "1234,5"
            // plus the suffix parses as 1234.5 before conversion. For rows whose Mark is not an
            // IMarkPoint, the as-cast yields null.
            return new PresenterGridColumn
            {
                DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property(((IGridItemMark m) => (m.Mark as IMarkPoint).Alt)).Convert(a => a <= 0 ? null : ((int)Math.Round(Units.MtokAlt((double)a))).ToString(), a => Convert.ToDouble(a.Replace(Units.UnitStringAlt(), "").Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture).toMetersFromAlt()),
                    TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center
                },
                HeaderText = (string)GetParameterAltLabel(), SortColumn = Imaging.StringResources.GetString(40202)
            };} }

        public static GridColumn ScaleColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
            // Expects rows whose Mark is a MapItem; for other marks the as-cast yields null.
            return new PresenterGridColumn
            {
                DataCell = new TextBoxCell
                {
                    Binding = Binding.Property(((IGridItemMark m) => Units.ToStringMapscale((m.Mark as MapItem).Scale))),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center
                },
                HeaderText = (string)GetMapScaleLabel(),
                SortColumn = Imaging.StringResources.GetString(40212)
            };} }

        public static GridColumn StatisticCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
            // The statistic columns expect rows whose Mark implements IStatistic; for other marks
            // the as-cast yields null.
            return new PresenterGridColumn
            {
                DataCell =
                    new TextBoxCell { Binding = Binding.Property((IGridItemMark m) => ((m.Mark as IStatistic).CountPoints.ToString())), TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center },
                HeaderText = Imaging.StringResources.GetString(40226),
                SortColumn = Imaging.StringResources.GetString(40236),
            };} }

        public static GridColumn StatisticLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                return new PresenterGridColumn
                {
                    DataCell =
                        new TextBoxCell { Binding = Binding.Property(((IGridItemMark m) => (m.Mark as IStatistic).LengthMeters)) .Convert(a=>Units.ToStringDistFromMeter(a)), TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center },
                    HeaderText = (string)GetTextLengthLabel(),
                    SortColumn = Imaging.StringResources.GetString(40262),
                };
            }
        }

        public static GridColumn StatisticDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
            return new PresenterGridColumn
            {
                DataCell = new TextBoxCell
                {
                    Binding = Binding.Property(((IGridItemMark m) => (m.Mark as IStatistic).DurationSeconds)).Convert(i => TimeExtension.FormatTimeHMS(i)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center
                },
                HeaderText = (string)GetTextDurationLabel(),
                SortColumn = Imaging.StringResources.GetString(40290),
            };} }

        public static GridColumn StatisticStarttime
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                // StartTime goes through ToLocalTime first, which treats a value of unspecified
                // kind as UTC and leaves a value already marked local unchanged. The date and time
                // formats are joined with a single space.
                return new PresenterGridColumn
                {
                    DataCell = new TextBoxCell
                    {
                        Binding = Binding.Property(((IGridItemMark m) => (m.Mark as IStatistic).StartTime.ToLocalTime())).Convert(s => s.ToString(AppResources.DateFormat + " " + AppResources.TimeFormat)),
                        TextAlignment = TextAlignment.Right,
                        VerticalAlignment = VerticalAlignment.Center
                    },
                    HeaderText = Imaging.StringResources.GetString(11516),
                    SortColumn = Imaging.StringResources.GetString(40324),
                };
            }
        }

        public static GridColumn DbName
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get {
                // This binding is typed to ListPresenterItem and reads MarkEx, unlike the
                // IGridItemMark bindings above.
                return new PresenterGridColumn { DataCell = new TextBoxCell { 
                        Binding = Binding.Property((ListPresenterItem m) => DbHelper.GetDatabaseName(m.MarkEx, true)), VerticalAlignment = VerticalAlignment.Center }, 
                        HeaderText = (string)GetTextDbLabel(), 
                        SortColumn = Imaging.StringResources.GetString(40346) };
            }
        }
    }

}
