/*
 * Holds the settings of a map export, which Newtonsoft.Json serializes, together with runtime
 * state marked JsonIgnore, and turns the export area into printable pages. BuildPagesFromDrawings
 * or BuildPageGrid fill Prepare.Pages from an area. They make either one page whose map scale is
 * computed to fit the paper, or a grid of pages at the fixed PrintRealMapScale. BuildTilePages
 * regroups the tiles of the first page into pages no larger than the maximum pixel page and sets
 * their output pixel sizes, which ComputePrintingScaleFactor reads from the first page. These
 * methods all work on the shared Prepare object, which must be set beforehand, and they replace
 * its page list.
 */
using Imaging;
using Newtonsoft.Json;
using SylaNor.Maps.Source;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using System;
using System.Collections.Generic;

namespace SylaNor.Maps.Export
{
    public class MapExportParameter
    {
        /// <summary>
        /// Scale denominator for printing; values of 1 or less, including the default 0, mean no
        /// fixed scale, so page building fits the area onto one page instead.
        /// </summary>
        double mPrintRealMapScale;
        double mPrintResolutionFactor;
        int mExportScalePercent;
        int mExportLevel;
        int mQmzMinLevel;
        string mQmzKey;
        QmzImageFormat mQmzImageFormat;
        bool mQmzCopyFromMap;
        double mLineFactor;
        double mLabelFactor;
        double mPoiFactor;
        bool mPrintOriginalQuality;
        MapExportFormat mFormat;
        ExportWhat mWhat;

        /// <summary>
        /// Destination-specific settings of any type, serialized with the rest; null until
        /// assigned, since the constructor does not create it.
        /// </summary>
        List<object> mDestParams;

        IMarkEx mFirstMapVisible;
        ReportProgressDelegate mReportProgress;
        ExportStatus mStatus;
        Preparation mPrepare;
        LocationArea mAreaWgs;
        DrawingEx mPreviewDrawing;

        string mError;
        bool mPagesWhereEditedByUser;


        public double PrintRealMapScale
        {
            get
            {
                return mPrintRealMapScale;
            }
            set
            {
                mPrintRealMapScale = value;
            }
        }

        public double PrintResolutionFactor
        {
            get
            {
                return mPrintResolutionFactor;
            }
            set
            {
                mPrintResolutionFactor = value;
            }
        }

        public int ExportScalePercent
        {
            get
            {
                return mExportScalePercent;
            }
            set
            {
                mExportScalePercent = value;
            }
        }

        public int ExportLevel
        {
            get
            {
                return mExportLevel;
            }
            set
            {
                mExportLevel = value;
            }
        }

        public int QmzMinLevel
        {
            get
            {
                return mQmzMinLevel;
            }
            set
            {
                mQmzMinLevel = value;
            }
        }

        public string QmzKey
        {
            get
            {
                return mQmzKey;
            }

            set
            {
                mQmzKey = value;
            }
        }

        public QmzImageFormat QmzImageFormat
        {
            get { return mQmzImageFormat; }
            set
            {
                mQmzImageFormat = value;
            }
        }

        public bool QmzCopyFromMap
        {
            get
            {
                return mQmzCopyFromMap;
            }
            set
            {
                mQmzCopyFromMap = value;
            }
        }

        public double LineFactor
        {
            get { return mLineFactor; }
            set
            {
                mLineFactor = value;
            }
        }
        public double LabelFactor
        {
            get { return mLabelFactor; }
            set
            {
                mLabelFactor = value;
            }
        }

        public double PoiFactor
        {
            get { return mPoiFactor; }
            set
            {
                mPoiFactor = value;
            }
        }

        public bool PrintOriginalQuality
        {
            get
            {
                return mPrintOriginalQuality;
            }
            set
            {
                mPrintOriginalQuality = value;
            }
        }
        public MapExportFormat Format
        {
            get
            {
                return mFormat;
            }
            set
            {
                mFormat = value;
            }
        }

        public ExportWhat What
        {
            get
            {
                return mWhat;
            }
            set
            {
                mWhat = value;
            }
        }

        public List<object> DestParams
        {
            get
            {
                return mDestParams;
            }
            set
            {
                mDestParams = value;
            }
        }


        /// <summary>
        /// Members marked JsonIgnore hold runtime state of one export run and are left out of the
        /// serialized settings.
        /// </summary>
        [JsonIgnore]
        public IMarkEx FirstMapVisible
        {
            get
            {
                return mFirstMapVisible;
            }
            set
            {
                mFirstMapVisible = value;
            }
        }

        [JsonIgnore]
        public ReportProgressDelegate ReportProgress
        {
            get
            {
                return mReportProgress;
            }
            set
            {
                mReportProgress = value;
            }
        }

        [JsonIgnore]
        public ExportStatus Status { get => mStatus; set => mStatus = value; }
        [JsonIgnore]
        public Preparation Prepare { get => mPrepare; set => mPrepare = value; }
        [JsonIgnore]
        public LocationArea AreaWgs
        {
            get
            {
                return mAreaWgs;
            }
            set
            {
                mAreaWgs = value;
            }
        }

        [JsonIgnore]
        public DrawingEx PreviewDrawing
        {
            get
            {
                return mPreviewDrawing;
            }

            set
            {
                mPreviewDrawing = value;
            }
        }

        [JsonIgnore]
        public string Error
        {
            get
            {
                return mError;
            }
            set
            {
                mError = value;
            }
        }

        /// <summary>
        /// When true, BuildPagesFromDrawings makes pages from the rectangles in PreviewDrawing
        /// instead of from AreaWgs.
        /// </summary>
        [JsonIgnore]
        public bool PagesWhereEditedByUser
        {
            get
            {
                return mPagesWhereEditedByUser;
            }
            set
            {
                mPagesWhereEditedByUser = value;
            }
        }


        /// <summary>
        /// verteilt die Kacheln der ersten Seite auf Seiten mit maximaler Pixelgröße
        /// </summary>
        public void BuildTilePages()
        {
            // Only original-quality output is regrouped into tile pages; otherwise the pages stay
            // as built.
            if (!PrintOriginalQuality)
                return;

            // The first page's tiles are read as one row-major grid of Rows by Columns; the whole
            // page list is replaced at the end.
            Preparation.Page first = Prepare.Pages[0];

            int totalWidth = first.Columns * Prepare.TileWidth;
            int totalHeight = first.Rows * Prepare.TileHeight;
            int pageWidth = (int)Prepare.MaxAreaPixelPage.Width;
            int pageHeight = (int)Prepare.MaxAreaPixelPage.Height;
            // A page holds as many whole tiles as fit its pixel size, plus one extra page per axis
            // for the remainder; with 10 columns, 256-pixel tiles and a 1000-pixel page width, 3
            // tiles fit, so pagesX is 10 / 3 + 1 = 4.
            int pagesX = first.Columns / (pageWidth / Prepare.TileWidth) + 1;
            int pagesY = first.Rows / (pageHeight / Prepare.TileHeight) + 1;

            List<Preparation.Page> outPages = new List<Preparation.Page>();
            int tilesPerPageY = pageHeight / Prepare.TileHeight;
            int tilesPerPageX = pageWidth / Prepare.TileWidth;

            for (int i = 0; i < pagesX * pagesY; i++)
                outPages.Add(new Preparation.Page());

            // Each tile goes to the page whose block contains it; in the example, column 9 lands
            // in page column 9 / 3 = 3 as that page's first local column, so that page ends with
            // Columns 1.
            for (int row = 0; row < first.Rows; row++)
            {
                int pageRow = row / tilesPerPageY;
                for (int col = 0; col < first.Columns; col++)
                {
                    LocationArea tile = first.Tiles[row * first.Columns + col];
                    int pageCol = col / tilesPerPageX;
                    // Output pages are indexed row-major by page row and page column, using pagesX
                    // as the row length.
                    Preparation.Page page = outPages[pageRow * pagesX + pageCol];
                    // Tiles are added in source row-major order, so each page's tile list is
                    // row-major within its own Rows and Columns.
                    page.Tiles.Add(tile);

                    // Columns and Rows grow to the largest local index seen plus one, so pages on
                    // the right or bottom edge can hold fewer tiles.
                    int columns = col % tilesPerPageX + 1;
                    if (columns > page.Columns)
                        page.Columns = columns;

                    int rows = row % tilesPerPageY + 1;
                    if (rows > page.Rows)
                        page.Rows = rows;
                }
            }

            foreach (Preparation.Page page in outPages)
            {
                // Output pixel size counts only the whole tiles each page holds;
                // ComputePrintingScaleFactor divides by it.
                page.out_pixel_w = page.Columns * Prepare.TileWidth;
                page.out_pixel_h = page.Rows * Prepare.TileHeight;
            }

            Prepare.Pages = outPages;
        }

        public void ComputePrintingScaleFactor()
        {
            // Without a fixed scale the map is already fitted to the page, so the factor stays 1.
            if (PrintRealMapScale <= 1)
            {
                Prepare.info_printingscalefactor = 1;
                return;
            }

            // Only the first page is measured; with a maximum page width of 2000, resolution
            // factor 1, out_pixel_w 1000 and print_fx 1, fx is 2.
            Preparation.Page p = Prepare.Pages[0];

            float fx;
            float fy;

            fx = (float)(Prepare.MaxAreaPixelPage.Width * PrintResolutionFactor / p.out_pixel_w * p.print_fx);
            fy = (float)(Prepare.MaxAreaPixelPage.Height * PrintResolutionFactor / p.out_pixel_h * p.print_fy);

            // The smaller factor keeps the image within the page in both directions; with fx 2 and
            // fy 3 the result is 2.
            Prepare.info_printingscalefactor = Math.Min(fx, fy);
        }

        public void BuildPagesFromDrawings(IMapLayer layer)
        {
            // Each user-drawn rectangle yields at most one page, because AddPages is told to stop
            // after the first.
            if (PagesWhereEditedByUser)
            {
                List<Preparation.Page> outPages = new List<Preparation.Page>();
                foreach (DrawingEntity dre in PreviewDrawing.DREs)
                {
                    // The drawing's segment points give the area measured in meters, while the
                    // layer-converted copy gives the bounds written into the page.
                    LocationArea dreArea = new LocationArea((List<IMarkPoint>)dre.Segment);
                    LocationArea clipped = (LocationArea)MapSourceExtensions.RectangleToLocationArea(layer, dreArea);
                    AddPages(clipped, dreArea, outPages, true);
                }
                Prepare.Pages = outPages;
            }
            else
            {
                // A fresh list is set first so AddPages writes straight into Prepare.Pages.
                Prepare.Pages = new List<Preparation.Page>();
                LocationArea clipped = (LocationArea)MapSourceExtensions.RectangleToLocationArea(layer, AreaWgs);
                AddPages(clipped, AreaWgs, Prepare.Pages, false);
            }
        }

        /// <summary>
        /// Appends pages for one area to outPages: measureArea is measured in meters for the scale
        /// and page count, while area supplies each page's bounds. A paper size in millimetres
        /// takes precedence over a maximum pixel page.
        /// </summary>
        private void AddPages(LocationArea area, LocationArea measureArea, List<Preparation.Page> outPages, bool firstPageOnly)
        {
            if (null != Prepare.SizeOnePageMM)
            {
                if (PrintRealMapScale <= 1)
                {
                    // Meters times 1000 over paper millimetres gives the scale denominator: an
                    // area 5000 m wide on a 200 mm page needs 1:25000, and the larger of the two
                    // axes is kept so the whole area fits one page.
                    double needw = measureArea.WidthInMeter / Prepare.SizeOnePageMM.Width * 1000;
                    double needh = measureArea.HeightInMeter / Prepare.SizeOnePageMM.Height * 1000;
                    Prepare.out_realmapscale = Math.Max(needw, needh);
                    outPages.Add(new Preparation.Page() { areapixel = area, print_fx = 1, print_fy = 1 });
                }
                else
                {
                    Prepare.out_realmapscale = PrintRealMapScale;

                    // wie viele Seiten mit jetzigem Zoom?
                    double need1r = measureArea.WidthInMeter / Prepare.out_realmapscale * 1000;
                    double need2r = measureArea.HeightInMeter / Prepare.out_realmapscale * 1000;

                    // Paper length at the fixed scale divided by page size gives a fractional page
                    // count; at 1:10000 an area 5000 m wide needs 500 mm of paper, which on 200 mm
                    // pages is 2.5 pages.
                    double needx = need1r / Prepare.SizeOnePageMM.Width;
                    double needy = need2r / Prepare.SizeOnePageMM.Height;


                    double pagenorth = area.North;
                    double pagewest = area.West;
                    // Each step is one full page's share of the area's width or height, so the
                    // last page in each direction is clipped to the area edge.
                    double xstep = area.Width / needx;
                    double ystep = area.Height / needy;
                    // Looping while x < needx rounds the count up, to 3 columns for 2.5; pages are
                    // added column by column, each column from north to south.
                    for (int x = 0; x < needx; x++)
                    {
                        double pageWest = pagewest + x * xstep;
                        double pageEast = pageWest + xstep;
                        if (pageEast > area.East) pageEast = area.East;
                        for (int y = 0; y < needy; y++)
                        {
                            double pageNorth = pagenorth - y * ystep;
                            double pagesouth = pageNorth - ystep;
                            if (pagesouth < area.South) pagesouth = area.South;
                            LocationArea pict = new LocationArea(pageNorth, pageWest, pagesouth, pageEast) { Unit = eUnits.ideg };
                            // print_fx and print_fy record how much of a full page the last column
                            // and row fill; with needx 2.5 the third column gets 0.5 and the
                            // others 1.
                            outPages.Add(new Preparation.Page()
                            {
                                areapixel = pict,
                                print_fx = x < needx - 1 ? 1 : (needx - x),
                                print_fy = y < needy - 1 ? 1 : (needy - y)
                            });

                            // In this mode only the first page of the grid is kept.
                            if (firstPageOnly)
                                return;
                            // When CheckLimits fails, building stops and the pages added so far
                            // are kept.
                            if (!Prepare.CheckLimits())
                                return;
                        }
                    }
                }
            }
            else if (null != Prepare.MaxAreaPixelPage)
            {
                // Without a paper size, the area becomes a single page only if it lies fully
                // within the maximum pixel page.
                if (area.IsFullyIn(Prepare.MaxAreaPixelPage))
                    outPages.Add(new Preparation.Page() { areapixel = area });
            }

            // The check counts the whole list, so pages from earlier calls on the same list also
            // prevent the exception; it is also raised when neither page size is set.
            if (0 == outPages.Count)
                throw new Exception("Not enough space for draw. Increase image size.");
        }

        /// <summary>
        /// Lays out pages like AddPages, without stopping after the first page. It measures AreaWgs
        /// for scale while the area argument gives page bounds, and it always starts a new page
        /// list.
        /// </summary>
        public void BuildPageGrid(LocationArea area)
        {
            Prepare.Pages = new List<Preparation.Page>();

            if (null != Prepare.SizeOnePageMM)
            {
                if (PrintRealMapScale <= 1)
                {
                    double needw = AreaWgs.WidthInMeter / Prepare.SizeOnePageMM.Width * 1000;
                    double needh = AreaWgs.HeightInMeter / Prepare.SizeOnePageMM.Height * 1000;
                    Prepare.out_realmapscale = Math.Max(needw, needh);
                    Prepare.Pages.Add(new Preparation.Page()
                    {
                        areapixel = area,
                        print_fx = 1,
                        print_fy = 1
                    });
                }
                else
                {
                    Prepare.out_realmapscale = PrintRealMapScale;

                    double needw = AreaWgs.WidthInMeter / Prepare.out_realmapscale * 1000;
                    double needh = AreaWgs.HeightInMeter / Prepare.out_realmapscale * 1000;

                    double anzw = needw / Prepare.SizeOnePageMM.Width;
                    double anzh = needh / Prepare.SizeOnePageMM.Height;

                    double wgsN = area.North;
                    double wgsW = area.West;
                    double pixelwperpage = area.Width / anzw;
                    double pixelhperpage = area.Height / anzh;

                    for (int x = 0; x < anzw; x++)
                    {
                        double pageWest = wgsW + x * pixelwperpage;
                        double pageEast = pageWest + pixelwperpage;
                        if (pageEast > area.East) pageEast = area.East;
                        for (int y = 0; y < anzh; y++)
                        {
                            double pageNorth = wgsN - y * pixelhperpage;
                            double pagesouth = pageNorth - pixelhperpage;
                            if (pagesouth < area.South) pagesouth = area.South;
                            LocationArea pict = new LocationArea(pageNorth, pageWest, pagesouth, pageEast) { Unit = eUnits.ideg };

                            Prepare.Pages.Add(new Preparation.Page()
                            {
                                areapixel = pict,
                                print_fx = x < anzw - 1 ? 1 : (anzw - x),
                                print_fy = y < anzh - 1 ? 1 : (anzh - y)
                            });

                            // Stops when CheckLimits fails, keeping the pages already added.
                            if (!Prepare.CheckLimits())
                                return;
                        }
                    }
                }
            }
            else if (null != Prepare.MaxAreaPixelPage)
            {
                if (area.IsFullyIn(Prepare.MaxAreaPixelPage))
                    Prepare.Pages.Add(new Preparation.Page() { areapixel = area });
            }

            if (0 == Prepare.Pages.Count)
                throw new Exception("Not enough space for draw. Increase image size.");
        }

        public bool ToPrinter { get => Format == MapExportFormat.Printer; }

        public bool ParameterIsOk
        {
            get
            {
                // Accepts the four listed export modes and the enum's default value; any other
                // value is rejected.
                switch (What)
                {
                    case ExportWhat.MainmapExtents:
                        return true;

                    case ExportWhat.CurrentSelection:
                        return true;

                    case ExportWhat.CurrentMapDetail:
                        return true;

                    case ExportWhat.SelectWithRectangle:
                        return true;
                }
                return What == default(ExportWhat);
            }
        }
        public override string ToString()
        {
            string outparam;

            // A set error message replaces the normal description.
            if (string.IsNullOrEmpty(Error))
            {
                Preparation prepare = Prepare;
                if (null == prepare) outparam = null;
                else outparam = prepare.ToString();

                // When copying from a map, the first visible map's name is appended; if Prepare is
                // null this gives just the dash and the name, since C# concatenation treats null
                // as empty.
                if (QmzCopyFromMap)
                {
                    if (null != FirstMapVisible)
                    {
                        outparam += "-" + FirstMapVisible.Mark.Name;
                    }
                }
            }
            else
                outparam = Error;

            return outparam;
        }

        public MapExportParameter()
        {
            // PrintRealMapScale keeps its default of 0, so pages are fitted rather than gridded;
            // the line, label and POI factors start at 100, like the scale percent.
            mPrintResolutionFactor = 1;
            mExportScalePercent =100;
            mExportLevel = 10;
            mQmzMinLevel = 2;
            mLineFactor = 100;
            mLabelFactor = 100;
            mPoiFactor = 100;
            mFormat = MapExportFormat.Printer;
            mWhat = ExportWhat.CurrentMapDetail;
            
        }
    }
}
