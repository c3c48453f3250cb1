/*
 * Reads a map image file through VmiNative calls, serving its metadata, rendered tiles and
 * coordinate conversions. OpenVmiFile opens a native session and file handle, then stores the
 * pixel size and geographic bounds; CreateMapItem, RenderTile and the projection members all
 * depend on those handles and fields. ReadMapItem opens, builds a MapItem and closes in one call.
 * OpenFile instead stores the name and starts the loop, whose InitLoop opens the file and keeps it
 * open. DoJob puts a request in _job for RenderJob to fill.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;

namespace SylaNor.Maps.Source;

public class LoopActionVmi : SameThreadLoopJobs<PixelImage>, IMapProjection
{
    /// <summary>
    /// Request shared between DoJob and RenderJob; RenderJob writes Image32 into it.
    /// </summary>
    private Job _job;
    private string _filename;
    private IntPtr _fileHandle;
    private IntPtr _sessionHandle;
    private Rectangle _bitmapSizePixel;
    private LocationArea _geoArea;

    public void OpenFile(string fileName)
    {
        _filename = fileName;
        RunLoop();
    }

    public MapItem ReadMapItem(string fileName)
    {
        MapItem b = null;
        if (OpenVmiFile(fileName))
        {
            b = CreateMapItem();
            CloseVmiFile();
        }
        return b;
    }

    private class Job
    {
        public PixelImage Image32;
        public int Width, Height;
        public Rectangle tile;

        public Job()
        {
        }
    }

    public override PixelImage DoJob(params object[] parameter)
    {
        // Parameters are positional: tile rectangle, then output width, then output height; wrong
        // types fail the casts.
        _job = new Job {tile = (Rectangle) parameter[0], Width = (int) parameter[1], Height = (int) parameter[2]};
        ReportNewJob();
        // Returns whatever Image32 holds when ReportNewJob returns; it stays null until RenderJob
        // has run for this job, and also when rendering fails.
        return _job.Image32;
    }

    protected override void InitLoop()
    {
        base.InitLoop();
        // Opens the file named in OpenFile, so OpenFile must set _filename before the loop starts.
        OpenVmiFile(_filename);
    }

    protected override void CancelLoop()
    {
        base.CancelLoop();
    }

    protected override void RenderJob()
    {
        // Still reports completion with no job, so the job/done signalling stays paired.
        if (_job != null)
        {
            _job.Image32 = RenderTile(_job.tile, _job.Width, _job.Height);
        }
        ReportJobDone();
    }
    
    private bool OpenVmiFile(string file)
    {
        // On failure the method returns false at the first zero handle, leaving the fields of
        // later steps unchanged.
        _sessionHandle = VmiNative.VmiBeginSession();
        VmiNative.NoOp();
        if (_sessionHandle == IntPtr.Zero)
        {
            return false;
        }

        VmiNative.DoubleRect d = default(VmiNative.DoubleRect);
        // VmiOpenFile fills d by reference; its edges later become _geoArea.
        _fileHandle = VmiNative.VmiOpenFile(_sessionHandle, file, null, ref d);
        VmiNative.NoOp();
        if (_fileHandle == IntPtr.Zero)
        {
            return false;
        }

        VmiNative.IntRect c = default(VmiNative.IntRect);
        VmiNative.RmiGetImageRect(_fileHandle, ref c);
        // The image rect is taken as starting at the origin, so right and bottom give width and
        // height.
        _bitmapSizePixel = new Rectangle(0, 0, c.right, c.bottom);
        _geoArea = new LocationArea(d.Top, d.Left, d.Bottom, d.Right);

        return true;
    }

    private MapItem CreateMapItem()
    {
        if (_fileHandle == IntPtr.Zero)
        {
            return null;
        }
        // Name and info come from the native file; numLayers is read but not used.
        VmiNative.ReadMapInfo(_fileHandle, out var fileName, out var fileInfo, out var numLayers);
        VmiNative.NoOp();
        var m = new MapItem();
        m.AreaNorth = _geoArea.North;
        m.AreaWest = _geoArea.West;
        m.AreaSouth = _geoArea.South;
        m.AreaEast = _geoArea.East;
        m.Name = fileName;
        m.Info = fileInfo;
        // Zoom range is fixed at 3 to 12 for every file.
        m.MinZoomLevel = 3;
        m.MaxZoomLevel = 12;
        var calibrationInfo = new CalibrationInfo();
        calibrationInfo.DontNeedThis = true;
        calibrationInfo.PixelHeight = _bitmapSizePixel.Height;
        calibrationInfo.PixelWidth = _bitmapSizePixel.Width;
        m.Calibration = calibrationInfo;
        return m;
    }

    private void CloseVmiFile()
    {
        if (_sessionHandle == IntPtr.Zero)
        {
            return;
        }
        // The file is closed only when open, and the session is ended either way; zeroing both
        // handles makes a second call return at once.
        if (_fileHandle != IntPtr.Zero)
        {
            VmiNative.VmiCloseFile(_sessionHandle, _fileHandle);
        }
        VmiNative.VmiEndSession(_sessionHandle);
        _sessionHandle = IntPtr.Zero;
        _fileHandle = IntPtr.Zero;
    }

    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    private PixelImage RenderTile(Rectangle tile, int w, int h)
    {
        try
        {
            VmiNative.IntRect destRect = default(VmiNative.IntRect);
            destRect.left = 0;
            destRect.top = 0;
            destRect.right = w;
            destRect.bottom = h;

            VmiNative.IntRect tileRect = default(VmiNative.IntRect);
            tileRect.left = tile.Left;
            tileRect.right = tile.Right;
            tileRect.top = tile.Top;
            tileRect.bottom = tile.Bottom;

            // Rows of 24-bit pixels are padded up to a multiple of 4 bytes: for w = 10, (240 + 31)
            // / 32 * 4 = 32 bytes per row, so 32 * h bytes in all.
            long dataByteCount = ((long) w * 24L + 31L) / 32L * 4L * h;
            // Pinned so the native renderer can write into the managed array; the ArrayBox
            // callback frees the handle when the box is discarded.
            GCHandle pinnedData = GCHandle.Alloc(new byte[dataByteCount], GCHandleType.Pinned);
            var hPinnedData = pinnedData.AddrOfPinnedObject();
            // Rendering is bracketed by VmiBeginThread and VmiEndThread on the calling thread.
            var refToAction = VmiNative.VmiBeginThread();
            VmiNative.RmiRenderImage2(_fileHandle, hPinnedData, ref tileRect, ref destRect, true);
            VmiNative.VmiEndThread(refToAction);
            // Recovers the padded row length, e.g. 32 for w = 10.
            var stride = (int) (dataByteCount / h);
            var f = new PixelImage(SameSizeResample.iwA<RgbaColor<byte>>(
                ArrayConversions.CoerceToRgbaArray(new ArrayBox<RgbTriple<byte>>(hPinnedData, w, h, stride, (object) pinnedData,
                    discardedObj => { ((GCHandle) discardedObj).Free(); })),
                ResampleMode.Bilinear));

            return f;
        }
        catch (Exception)
        {
            return null;
        }
    }

    LocationArea IMapProjection.ValidGeoArea
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _geoArea;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => throw new NotSupportedException();
    }

    string IMapProjection.Id
    {
        // Returns a constant id; this setter and the one below throw.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => "JPEG";
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => throw new NotSupportedException();
    }

    public LanraVia.Geo.Units.eUnits Unit
    {
        // Neither accessor is supported.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => throw new NotSupportedException();
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => throw new NotSupportedException();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMapProjection.LatLon2XY(double latInDeg, double lonInDeg, out double xInPixel, out double yInPixel)
    {
        VmiNative.IntPoint xy = default;
        VmiNative.DoublePoint latLon = default;
        // The native point stores longitude in x and latitude in y.
        latLon.x = lonInDeg;
        latLon.y = latInDeg;
        VmiNative.RmiMapWorldToImage(_fileHandle, ref latLon, ref xy);
        // Native pixel results are integers, so the returned coordinates are whole numbers.
        xInPixel = xy.x;
        yInPixel = xy.y;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    Coordinate IMapProjection.XY2LatLon(double xInPixel, double yInPixel)
    {
        VmiNative.DoublePoint latLon = default;
        VmiNative.IntPoint p = default;
        // The cast truncates toward zero: 12.7 becomes 12 and -0.5 becomes 0.
        p.x = (int) xInPixel;
        p.y = (int) yInPixel;
        VmiNative.IntPoint xyInPixel = p;
        VmiNative.RmiMapImageToWorld(_fileHandle, ref xyInPixel, ref latLon);
        double latInDeg = latLon.y, lonInDeg = latLon.x;

        return new Coordinate(latInDeg, lonInDeg);
    }
}
