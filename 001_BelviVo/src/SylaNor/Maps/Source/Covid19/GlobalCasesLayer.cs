/*
 * Draws a world map layer of per-country case, recovery and death counts, taken from a
 * daily-report CSV that is downloaded and cached on disk. On the first tile render, LoadDataAsync
 * fetches or reuses the cached file and imports its rows as CovidData. UpdateMarks then runs on a
 * background task and builds one map mark per recognised country, using that country's latest row.
 * Each mark's size and colour follow the static Mode, which is shared by every instance and by the
 * static helpers below. Marks go to the icon renderer, and rebuilding runs again whenever the host
 * reports a draw-data-only change.
 */
using System.Collections.Generic;
using System.IO;
using LanraVia.Db;
using LanraVia.Geo;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Import;
using LanraVia.Xy;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using BelviVo;

namespace SylaNor.Maps.Source.Covid19
{
	public class GlobalCasesLayer : VectorMapSource
	{
		/// <summary>
		/// Used both as the download address and as the source of the cache file's base name.
		/// </summary>
		private const string DataSourceUrl = "https://github.com/CSSEGISandData/COVID-19/tree/master/csse_covid_19_data/csse_covid_19_daily_reports";
		public static bool MatchesMarkName(object mark) {
			return ((IMark)mark).Name == "COVID 19";
		}
		/// <summary>
		/// Pairs each CSV column header with the CovidData property it fills; the importer receives
		/// this list as it stands.
		/// </summary>
		private List<Tuple<string, string>> JH_CsvToMarkMapping = new List<Tuple<string, string>>() {
			new Tuple<string, string>("Combined_Key", "Key"),
			new Tuple<string, string>("Country_Region", "CountryRegions"),
			new Tuple<string, string>("Last_Update", "Datetime"),
			new Tuple<string, string>("Lat", "Lat"),
			new Tuple<string, string>("Long_", "Lon"),
			new Tuple<string, string>("Confirmed", "Confirmed"),
			new Tuple<string, string>("Deaths", "Deaths"),
			new Tuple<string, string>("Recovered", "Recovered")
		};
		private WaysRenderer _renderer;
		private MapmarksRendererWorld _iconRenderer;
		private List<CovidData> _data;
		/// <summary>
		/// Static, so changing it affects every instance and all the static mode helpers; marks are
		/// only resized and recoloured when UpdateMarks runs again.
		/// </summary>
		public  static eMode Mode { get; set; } = eMode.Cases;
		internal static string GetModeLabel() {
			if (Mode == eMode.Cases) return Localiztion.Text("Cases");
			if (Mode == eMode.Recovered) return Localiztion.Text("Healed");
			if (Mode == eMode.Deaths) return Localiztion.Text("Deaths");
			// Any other mode falls back to the untranslated word.
			return "Cases";
		}
		public static IMarkEx MarkexForUpdate { get; set; }
		public static DrawingEx JH_DrawingEx { get; } = new DrawingEx(JH_Drawing, null) { LegendFile = @".\Markindex.qvd" };
		/// <summary>
		/// Builds a new Drawing on every read; its Name is the same text that MatchesMarkName
		/// compares against.
		/// </summary>
		private static Drawing JH_Drawing { get {
				var Result = new Drawing();
				Result.Name = "COVID 19";
				Result.Info = "Coronavirus COVID 19 Visualisation";
				Result.Source = DataSourceUrl;
				Result.Layer = 10001;
				Result.Flags = unchecked((int)0x8000_0250);
				return Result;
			} }
		public override int DrawOrder { get { return 1000; } }
		/// <summary>
		/// Both renderers are registered with AddUnique so that calling Init again does not add
		/// them twice, and base.Init runs only after the fields it may rely on are set.
		/// </summary>
		public override void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress) {
			MinLevel = 0;
			MaxLevel = 32;
			_renderer = new WaysRenderer(mapControl);
			RenderObjectTools.AddUnique(RenderObjectsWorld, _renderer);
			_iconRenderer = new MapmarksRendererWorld(mapControl, "COVID_19");
			RenderObjectTools.AddUnique(RenderObjectsWorld, _iconRenderer);
			MarkexForUpdate = markEx;
			base.Init(markEx, mapControl, reportProgress);
		}
		public override void OnDataChanged(IMarkEx markEx, WhatsChanging whatsChanging) {
			// Only draw-data changes rebuild the marks; other kinds of change are ignored here.
			if (whatsChanging == WhatsChanging.DrawDataOnly) Task.Run(() => StartUpdateMarks());
		}
		protected override async Task RenderTilesAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics) {
			// The data is loaded only once; later renders reuse _data until the object is
			// recreated.
			if (_data == null) {
				_reportProgress("Loading " + MarkEx.Mark.Name, eReportStatus.Downloading, 0);
				await LoadDataAsync();
				_reportProgress("", eReportStatus.ParsingFiles, 0);
			}
			await base.RenderTilesAsync(cancellationtoken, graphics);
		}
		private async Task LoadDataAsync() {
			try {
				// The day is split into four six-hour slots (hour 14 gives 2), so the cache name
				// changes at most four times a day and a fresh download happens at most once per
				// slot.
				int quarter = DateTime.Now.Hour / 6;
				string filename = Path.GetFileNameWithoutExtension(DataSourceUrl) + "_" + DateTime.Now.ToString("yyyyMMdd") + "_" + quarter.ToString() + Path.GetExtension(DataSourceUrl);
				string path = Path.Combine(QvxApp.DownloadsDir, filename);
				// A missing file, or one under 100 bytes, is treated as not cached and downloaded
				// again.
				if (!File.Exists(path) || new FileInfo(path).Length < 100) {
					bool ok;
					using (FileStream stream = File.Create(path)) {
						ok = await HelperWeb.DownloadFile(DataSourceUrl, stream, null, false);
					}
					// A failed download removes the empty or partial file, so the next render
					// tries again instead of parsing it.
					if (!ok) File.Delete(path);
				}
				if (File.Exists(path)) {
					List<CovidData> data = await new CsvImporter(_reportProgress, new CsvImporter.Settings()).ImportCsv<CovidData>(path, JH_CsvToMarkMapping);
					_data = data;
					StartUpdateMarks();
				}
			} catch (Exception ex) {
				// Any failure is reported here and not thrown, which leaves _data null so the next
				// render retries the load.
				BelviVo.Helper.ShowException(ex, false, null);
			}
		}
		public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits) {
			// Only area queries are answered; the icon renderer adds the marks it holds that are
			// visible in that area.
			if (parameter is LocationArea) _iconRenderer.CollectVisibleMarks(parameter, hits);
		}
		private void StartUpdateMarks() {
			Task.Run(() => UpdateMarks());
		}
		private void UpdateMarks() {
			_renderer.ResetCollections();
			List<WaypointEx> hits = new List<WaypointEx>();
			// Rows are grouped by country name; names that Countries.FindName cannot resolve are
			// skipped entirely.
			List<string> countrynames = _data.Select((d) => d.CountryRegions).Distinct().ToList();
			foreach (string region in countrynames) {
				Countries.Country country = Countries.FindName(region);
				if (country == null) continue;
				List<CovidData> regiondata = _data.Where((d) => d.CountryRegions == region).ToList();
				// The row with the newest Datetime stands for the country, and its position is
				// replaced with the centre of the country's bounding box.
				CovidData latestdata = regiondata.OrderBy((d) => d.Datetime).LastOrDefault();
				latestdata.Lat = country.BoundingBox.Center.Latitude;
				latestdata.Lon = country.BoundingBox.Center.Longitude;
				if (Extensions.EqualCaseInvariant(latestdata.CountryRegions, "US"))
					latestdata.Lon = -Math.Abs(latestdata.Lon);
				latestdata.Symbol = "local_hospital";
				// History holds every row with the same Key and a positive confirmed count; the
				// three percent slots start at zero and are filled by UpdateData.
				latestdata.History = _data
							.Where((d) => d.Key == latestdata.Key && d.Confirmed > 0)
							.Select((d) => new Tuple<DateTime, int, int, int, double, double, double>(d.Datetime, d.Confirmed, d.Recovered, d.Deaths, 0, 0, 0))
							.ToList();
				UpdateData(latestdata);
				latestdata.Color1 = GetColor(latestdata);
				// GetSize returns 100 to 450, so marks end up between 50 and 225.
				latestdata.Size1 = GetSize(latestdata) / 2;
				latestdata.Flagstyle = 2;
				latestdata.Flags = 0x470;

				WaypointEx wp = new WaypointEx(latestdata, null) { LegendFile = @".\Markindex.qvd" };
				MoreData moreData = new MoreData() {
								XYData = ConvertXyChartData(latestdata)
				};
				moreData.XYSettings = new DiagramSettings() {
					Showmenu = false
					, XAxisMode = XAxisMode.Date
					, YAxisMode = YAxisMode.OnlyOne
				};
				moreData.DetailsMoreDataFunc = (o) => new MoreInfoCovid(o);
				wp.MoreData = moreData;
				hits.Add(wp);
			}
			// The whole mark set is replaced in one step, and then a render is requested so the
			// new marks appear.
			_iconRenderer.ClearMarks();
			_iconRenderer.AddMarks(hits.ToArray());
			_renderer.ClearOutsideViewFlags();
			_mapControl.Render(eRenderLoopFlags.Render);
		}
		/// <summary>
		/// Produces five curves from History: confirmed count, confirmed percent (hidden), healed
		/// count, deaths count and deaths percent (hidden).
		/// </summary>
		private List<CurveData> ConvertXyChartData(CovidData data) {
			List<CurveData> Result = new List<CurveData>();
			string percent = Localiztion.Text("% ");
			string name = Localiztion.Text("Cases");
			{
				Segment history = new Segment();
				foreach (Tuple<DateTime, int, int, int, double, double, double> item in data.History) {
					history.Add(new Trackpoint(){
									Datetime = item.Item1,
									Pos = item.Item2
								})
								;
				}
				Result.Add(new CurveData(){
								Data = history,
								Name = name,
								Color = Color.DarkOrange.ToArgb()
							})
							;
			}
			{
				Segment history = new Segment();
				foreach (Tuple<DateTime, int, int, int, double, double, double> item in data.History) {
					// The percent is truncated to an int, so 15.7 is plotted as 15.
					history.Add(new Trackpoint(){
									Datetime = item.Item1,
									Pos = (int) item.Item5
								})
								;
				}
				Result.Add(new CurveData(){
								Data = history,
								Name = percent + name,
								Color = Color.DarkOrange.ToArgb(),
								Visible = false
							})
							;
			}
			name = Localiztion.Text("Healed");
			{
				Segment history = new Segment();
				foreach (Tuple<DateTime, int, int, int, double, double, double> item in data.History) {
					history.Add(new Trackpoint() {
									Datetime = item.Item1,
									Pos = item.Item3
								});
				}
				Result.Add(new CurveData(){
								Data = history,
								Name = name,
								Color = Color.Green.ToArgb()
							})
							;
			}
			name = Localiztion.Text("Deaths");
			{
				Segment history = new Segment();
				foreach (Tuple<DateTime, int, int, int, double, double, double> item in data.History) {
					history.Add(new Trackpoint() {
									Datetime = item.Item1,
									Pos = item.Item4
								});
				}
				Result.Add(new CurveData(){
								Data = history,
								Name = name,
								Color = Color.Red.ToArgb()
							})
							;
			}
			{
				Segment history = new Segment();
				foreach (Tuple<DateTime, int, int, int, double, double, double> item in data.History) {
					history.Add(new Trackpoint(){
									Datetime = item.Item1,
									Pos = (int) item.Item7
								})
								;
				}
				Result.Add(new CurveData(){
								Data = history,
								Name = percent + name,
								Color = Color.Red.ToArgb(),
								Visible = false
							})
							;
			}
			return Result;
		}
		/// <summary>
		/// Replaces each History entry after the first with a copy holding day-over-day percent
		/// growth; the first entry keeps zeros.
		/// </summary>
		private void UpdateData(CovidData data) {
			for (int index = 1;index < data.History.Count;index++) {
				Tuple<DateTime, int, int, int, double, double, double> prev = data.History[index - 1];
				Tuple<DateTime, int, int, int, double, double, double> current = data.History[index];
				double dconfirmed = current.Item2 -prev.Item2;
				double dconfirmed100 = 0;
				// Growth is computed only when the previous count is non-zero and the count rose,
				// so there is no division by zero and drops count as 0; for example, 200 then 230
				// gives 30 / 200 * 100 = 15.
				if (prev.Item2 != 0 && dconfirmed > 0) {
					dconfirmed100 = dconfirmed / prev.Item2 * 100;
				}
				double drecovered = current.Item3 -prev.Item3;
				double drecovered100 = 0;
				if (prev.Item3 != 0 && drecovered > 0) {
					drecovered100 = drecovered / prev.Item3 * 100;
				}
				double ddeath = current.Item4 -prev.Item4;
				double ddeath100 = 0;
				if (prev.Item4 != 0 && ddeath > 0) {
					ddeath100 = ddeath / prev.Item4 * 100;
				}
				data.History[index] = new Tuple<DateTime, int, int, int, double, double, double>(current.Item1, 
														current.Item2,
														current.Item3,
														current.Item4,
														dconfirmed100,
														drecovered100,
														ddeath100);
			}
		}
		/// <summary>
		/// Adds 50 per power of ten of the mode count on top of a base of 100; for example, 5,000
		/// is under 10,000 and gives 250.
		/// </summary>
		private int GetSize(CovidData data) {
			int size = 50;
			int sizeadjust = GetModeCount(data);
			if (sizeadjust < 10)
				return 50 + size;
			else if (sizeadjust < 100)
				return 100 + size;
			else if (sizeadjust < 1000)
				return 150 + size;
			else if (sizeadjust < 10000)
				return 200 + size;
			else if (sizeadjust < 100000)
				return 250 + size;
			else if (sizeadjust < 1000000)
				return 300 + size;
			else if (sizeadjust < 10000000)
				return 350 + size;
			else
				return 400 + size;
		}
		private int GetColor(CovidData data) {
			int alpha = 200;
			double colorSource = GetModePercent(data);
			// Grey means both the percent and the count are zero; the negated test that follows
			// also catches NaN as well as negative values.
			if (colorSource == 0 && GetModeCount(data) == 0)
				return HelperX.Argb2Color(alpha, 100, 100, 100);
			else if (!(colorSource >= 0))
				return HelperX.Argb2Color(alpha, 1, 255, 1);
			else if (colorSource < 5)
				return HelperX.Argb2Color(alpha, 180, 255, 1);
			else if (colorSource < 15)
				return HelperX.Argb2Color(alpha, 255, 216, 1);
			else if (colorSource < 25)
				return HelperX.Argb2Color(alpha, 255, 128, 1);
			else if (colorSource < 45)
				return HelperX.Argb2Color(alpha, 255, 1, 1);
			else if (colorSource < 100)
				return HelperX.Argb2Color(alpha, 255, 1, 220);
			else
				return HelperX.Argb2Color(alpha, 113, 1, 145);
		}
		internal static int GetModeCount(object data) {
			if (Mode == eMode.Cases) return ((CovidData)data).Confirmed;
			if (Mode == eMode.Recovered) return ((CovidData)data).Recovered;
			// Any mode other than the three known ones yields 0.
			if (Mode != eMode.Deaths) return 0;
			return ((CovidData)data).Deaths;
		}
		/// <summary>
		/// Reads the same mode from a History tuple, where Item2, Item3 and Item4 are confirmed,
		/// recovered and deaths.
		/// </summary>
		internal static double GetModeValue(Tuple<DateTime, int, int, int, double, double, double> counts) {
			if (Mode == eMode.Cases) return counts.Item2;
			if (Mode != eMode.Recovered) {
				if (Mode != eMode.Deaths) return 0;
				return counts.Item4;
			}
			return counts.Item3;
		}
		internal static double GetModePercent(object data) {
			if (Mode == eMode.Cases) return ((CovidData)data).CasesPrevDayPercent;
			if (Mode == eMode.Recovered) return ((CovidData)data).RecoveredPrevDayPercent;
			if (Mode != eMode.Deaths) return 0;
			return ((CovidData)data).DeathPrevDayPercent;
		}
	}
}
