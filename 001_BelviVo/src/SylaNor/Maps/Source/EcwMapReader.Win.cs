/*
 * Reads ECW raster maps through a native decoder library and serves them as a raster map source.
 * The constructor starts the library once per process through a static flag. It then opens a file
 * view and copies the file information, which later feeds both the metadata text and the
 * calibration. ResolveMapItemInfo builds a four-corner calibration and projection from the file's
 * origin, cell increments and projection strings, then fills the item's name and info.
 * RenderAreaAsync points the decoder view at the visible part of the source rectangle, reads BGRA
 * lines straight into a pixel buffer and draws or copies that buffer into the target graphics.
 */
using Eto.Drawing;
using Imaging;
using Proj4CSharp;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using SylaNor.Maps.Source.Ecw;
using SylaNor.Maps.Scene;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
	public class EcwMapReader : RasterMapSource
	{
		#region MapSource

		/// <summary>
		/// Shared by every instance: EnsureInitialized sets it and Shutdown clears it, so NCSInit
		/// runs once until a shutdown.
		/// </summary>
		static bool _isInit;
		#region init
		/// <summary>
		/// Native view handle from NCSOpenFileView; Dispose closes it.
		/// </summary>
		private IntPtr _fileViewPointer;
		private NCSFileInfo _fileInfo;
		/// <summary>
		/// Band indices 0 to nBands-1 (three bands give {0,1,2}), passed to NCSSetFileView so every
		/// band is decoded.
		/// </summary>
		private uint[] _bands;

		/// <summary>
		/// Opens a view of the ECW file with the decoder library and reads its file information.
		/// </summary>
		public EcwMapReader(string file)
		{
			EnsureInitialized();
			// The order matters: the view must be open before its info can be read, and each
			// call's status goes through ThrowIfError with the file path as context.
			NCSFunctions.ThrowIfError(NCSFunctions.NCSOpenFileView(file, out _fileViewPointer, IntPtr.Zero), file);
			NCSFunctions.ThrowIfError(NCSFunctions.NCSGetViewFileInfo(_fileViewPointer, out IntPtr info), file);
			// Copies the unmanaged info structure into a managed value, so later reads do not go
			// back to native memory.
			_fileInfo = System.Runtime.InteropServices.Marshal.PtrToStructure<NCSFileInfo>(info);
			_bands = new uint[_fileInfo.nBands];
			for (uint i = 0; i < _bands.Length; i++)
				_bands[i] = i;
			// Runs last because the metadata text needs _fileInfo.
			ReadInfo();
		}

		internal static void EnsureInitialized()
		{
			if (_isInit)
				return;

			NCSFunctions.NCSInit();
			// The version text is fetched but its result is discarded.
			NCSFunctions.GetLibVersionText();
			_isInit = true;
		}

		internal static void Shutdown()
		{
			if (_isInit)
			{
				NCSFunctions.NCSShutdown();
				_isInit = false;
			}
		}

        public override void Dispose()
        {
            base.Dispose();
            // The native view is closed only when a handle was obtained, and only after base
            // disposal.
            if (_fileViewPointer != IntPtr.Zero)
                NCSFunctions.NCSCloseFileViewEx(_fileViewPointer, true);
        }
		#endregion init

		#region MapItem
		public override void Init(IMarkEx markex, IMapControlQvx1 ctl, ReportProgressDelegate callback)
		{
			base.Init(markex, ctl, callback);
		}
		private void ReadInfo()
		{
			// Builds the metadata text by joining resource labels with the image size, format
			// version, compression, cell units and increments, origin, datum, projection,
			// rotation, cell type, band count and colour space.
			MetaInfo = string.Format(StringResources.aJl2(152766), _fileInfo.nSizeX, _fileInfo.nSizeY, _fileInfo.nFormatVersion)
				+ StringResources.aJl2(152858) + _fileInfo.nCompressionRate
				+ StringResources.aJl2(152898) + _fileInfo.eCellSizeUnits
				+ StringResources.aJl2(152934) + _fileInfo.fCellIncrementX
				+ StringResources.aJl2(152972) + _fileInfo.fCellIncrementY
				+ StringResources.aJl2(153010) + _fileInfo.fOriginX
				+ StringResources.aJl2(153034) + _fileInfo.fOriginY
				+ StringResources.aJl2(153058) + _fileInfo.szDatum
				+ StringResources.aJl2(153080) + _fileInfo.szProjection
				+ StringResources.aJl2(153112) + _fileInfo.fCWRotationDegrees
				+ StringResources.aJl2(153156) + _fileInfo.eCellType
				+ StringResources.aJl2(153182) + _fileInfo.nBands
				+ StringResources.aJl2(153204) + _fileInfo.eColorSpace
				+ StringResources.aJl2(153236) + _fileInfo.eCellType;
		}

		private void SetCalibration(MapItem me, out string calibrationInfo)
		{
			// Form new calibration from ECW conversion
			// Calculate each corner coordinate from OriginX/Y and IncrementX/Y
			double left = _fileInfo.fOriginX;
			double top = _fileInfo.fOriginY;
			// The far corners come from origin plus increment times cell count; for example,
			// origin X 500000 with increment 2 and width 1000 gives right = 502000, and top
			// 4000000 with increment -2 and height 500 gives bottom = 3999000.
			double right = left + (_fileInfo.fCellIncrementX * _fileInfo.nSizeX);
			double bottom = top + (_fileInfo.fCellIncrementY * _fileInfo.nSizeY);
			IProjection proj;
			// Marks the corner coordinates as latitude/longitude when the cell units are degrees.
			bool deg = _fileInfo.eCellSizeUnits == NCSCellSizeUnitType.ECW_CELL_UNITS_DEGREES;

			calibrationInfo = string.Empty;

			// A new calibration is built only for a non-empty projection that differs from this
			// resource value; otherwise the item keeps its existing calibration.
			if (!string.IsNullOrEmpty(_fileInfo.szProjection) && _fileInfo.szProjection != StringResources.aJl2(153264))
			{
				string parms = string.Empty;

				// A projection string with this prefix is used directly as projection parameters.
				if (_fileInfo.szProjection.StartsWithCaseInvariant(StringResources.aJl2(153274)))
				{
					parms = _fileInfo.szProjection;
				}
				else if (_fileInfo.nFormatVersion == 2) // need to specify the datum and projection
				{
					// Only the error status matters here; the EPSG code is discarded. On an
					// incompatible datum the pair is noted, and two known datum/projection pairs
					// map to fixed parameter names.
					NCSError error = NCSFunctions.NCSGetEPSGCode(_fileInfo.szDatum, _fileInfo.szProjection, out int _);
					if (error == NCSError.NCS_INCOMPATIBLE_COORDINATE_DATUM)
					{
						calibrationInfo = StringResources.aJl2(153288) + _fileInfo.szDatum + StringResources.aJl2(8468) + _fileInfo.szProjection;
						if (_fileInfo.szDatum == StringResources.aJl2(153426) && _fileInfo.szProjection == StringResources.aJl2(153442))
							parms = StringResources.aJl2(153458);
						else if (_fileInfo.szDatum == StringResources.aJl2(153482) && _fileInfo.szProjection == StringResources.aJl2(153496))
							parms = StringResources.aJl2(153516);

						if (!string.IsNullOrEmpty(parms))
							HelperX.AddLine(ref calibrationInfo, StringResources.aJl2(153538) + parms);
					}
				}

				proj = null;
				if (!string.IsNullOrEmpty(parms))
				{
					// The name is uppercased before lookup; if no projection is found, a note is
					// added to the calibration info.
					proj = Proj4CSharp.Proj4CSharp.ProjectionFactoryFromName(parms.ToUpper());
					if (proj == null)
						HelperX.AddLine(ref calibrationInfo, StringResources.aJl2(153556) + parms);
				}
				else
					HelperX.AddLine(ref calibrationInfo, StringResources.aJl2(153602));

				// The four points map the world corners top-left, top-right, bottom-left and
				// bottom-right to pixel corners (0,0) through (nSizeX,nSizeY); ProjParams stays
				// null when no projection was resolved.
				var cali = new CalibrationInfo
				{
					CalMode = CalMode.Ecw,
					ProjParams = proj?.InitParameter,
					CalibrationPoints = { CalibrationInfo.CalibrationPoint.Create(top, left, 0, 0),
					CalibrationInfo.CalibrationPoint.Create(top, right, _fileInfo.nSizeX, 0),
					CalibrationInfo.CalibrationPoint.Create(bottom, left, 0, _fileInfo.nSizeY),
					CalibrationInfo.CalibrationPoint.Create(bottom, right, _fileInfo.nSizeX, _fileInfo.nSizeY)
					},
					CalPointsAreLatLon = deg,
					PixelWidth = (int)_fileInfo.nSizeX,
					PixelHeight = (int)_fileInfo.nSizeY
				};

				me.Calibration = cali;
			}

			// A calibrated item gets its map area computed; otherwise the generic calibration path
			// is applied.
			if (me.Calibration.IsCalibrated)
				me.Calibration.ComputeMapArea(me);
			else
				MapSourceExtensions.ApplyCalibration(me);
		}
		#endregion MapItem

		public void ResolveMapItemInfo(MapItem markMapInfo)
        {
			// The calibration runs first so that its notes can be appended after MetaInfo.
			SetCalibration(markMapInfo, out string calibrationInfo);
			if (string.IsNullOrEmpty(markMapInfo.Name))
				markMapInfo.Name = Path.GetFileNameWithoutExtension(markMapInfo.Url);
			if (string.IsNullOrEmpty(markMapInfo.Info))
				markMapInfo.Info = MetaInfo;
			else
				markMapInfo.Info = markMapInfo.Info + Environment.NewLine + MetaInfo;
			if (!string.IsNullOrEmpty(calibrationInfo))
				markMapInfo.Info = markMapInfo.Info + Environment.NewLine + Environment.NewLine + calibrationInfo;
		}

		#region render
		public override async Task<bool> RenderAreaAsync(LocationArea tile, IGraphicsRendererImg32 graphics, IMapLayer mainlayer, CancellationToken cancellationtoken)
		{
            var maptile_worked = await base.RenderAreaAsync(tile, graphics, mainlayer, cancellationtoken);
            // The base call prepares _sourceRect and _needReproject for this tile; if it fails,
            // nothing is decoded.
            if (!maptile_worked)
                return false;

			try
			{
				// These hold how far the source rectangle overhangs the bitmap: left and top as
				// zero or negative values, right and bottom as zero or positive values.
				int xOffset, ySecOffset, xByteOffset, ySecOffset3;

				if (_sourceRect.Left < 0)
					xOffset = _sourceRect.Left;
				else
					xOffset = 0;

				if (_sourceRect.Top < 0)
					ySecOffset = _sourceRect.Top;
				else
					ySecOffset = 0;

				if (_sourceRect.Right > BitmapSizePixel.Width)
					xByteOffset = _sourceRect.Right - BitmapSizePixel.Width;
				else
					xByteOffset = 0;

				if (_sourceRect.Bottom > BitmapSizePixel.Height)
					ySecOffset3 = _sourceRect.Bottom - BitmapSizePixel.Height;
				else
					ySecOffset3 = 0;

				Rectangle targetArea = new Rectangle(0, 0, graphics.Width, graphics.Height);
				var pic = new PixelImage(targetArea.Width, targetArea.Height);
				// Clips the source rectangle to the bitmap; for example, left -100 and right 900
				// on an 800-wide bitmap becomes 0 to 799.
				Rectangle bitmapArea = new Rectangle(new Eto.Drawing.Point(_sourceRect.Left - xOffset, _sourceRect.Top - ySecOffset), new Eto.Drawing.Point(_sourceRect.Right - xByteOffset - 1, _sourceRect.Bottom - ySecOffset3 - 1));
				// This is the fraction of the source rectangle inside the bitmap, and it scales
				// the decoded window; 800 of 1000 gives 0.8, so a 512-pixel target decodes 409
				// pixels.
				float zoomX = (float)bitmapArea.Width / (float)_sourceRect.Width;
				float zoomY = (float)bitmapArea.Height / (float)_sourceRect.Height;
				int windowsXValue = (int)(targetArea.Width * zoomX);
				int windowsYValue = (int)(targetArea.Height * zoomY);

				NCSFunctions.ThrowIfError(NCSFunctions.NCSSetFileView(_fileViewPointer, _fileInfo.nBands, _bands, (uint)bitmapArea.Left, (uint)bitmapArea.Top, (uint)(bitmapArea.Right - 1), (uint)(bitmapArea.Bottom - 1), (uint)windowsXValue, (uint)windowsYValue), StringResources.aJl2(228766));

				var ecwpixel = ImageFactory.WrapArray<RgbaColor<byte>>(pic.GetPixels());
				try
				{
					int iRowBytes = ecwpixel.Width * pic.GetBytesPerPixel();
					float stretchX = (float)targetArea.Width / (float)_sourceRect.Width;
					float stretchY = (float)targetArea.Height / (float)_sourceRect.Height;
					// Skips the target columns and rows that lie left of or above the bitmap;
					// xOffset -100 with stretch 0.512 skips 51 pixels.
					int jumpDistance = (int)(-xOffset * stretchX) * pic.GetBytesPerPixel();
					int jumpDistance_screnStartRow = (int)(-ySecOffset * stretchY) * iRowBytes;
					IntPtr pnt = ecwpixel.ImageData + jumpDistance_screnStartRow + jumpDistance;

					int currentIndex = 0;
					// Each decoded line is written at pnt, which then advances one full target
					// row, so a narrower window lands inside the wider buffer.
					while (currentIndex < windowsYValue)
					{
						// the pixel value from ecw is BGR
						NCSFunctions.ThrowIfError(NCSFunctions.NCSReadViewLineBGRA(_fileViewPointer, pnt), StringResources.aJl2(228822));
						pnt = pnt + iRowBytes;
						currentIndex = currentIndex + 1;
					}
				}
				finally
				{
					// Only the wrapper is released here; pic keeps the decoded pixels.
					if (ecwpixel != null)
						ecwpixel.Dispose();
				}

				// A reprojected tile is drawn with transparency; otherwise the buffer is copied
				// directly.
				if (_needReproject)
					DrawTileWithTransparency(tile, graphics, (RectangleF)_sourceRect, pic);
				else
					graphics.Image.CopyTo(pic);

				return true;
			}
			catch (Exception)
			{
				// Any exception, including a native error raised through ThrowIfError, makes the
				// tile report failure instead of propagating.
				return false;
			}
        }
        #endregion render

        #endregion MapSource
    }
}
