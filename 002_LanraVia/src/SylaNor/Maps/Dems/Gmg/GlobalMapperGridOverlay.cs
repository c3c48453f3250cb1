using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace SylaNor.Maps.Dems.Gmg {
  /// <summary>
  /// Class that represents a Global Mapper Grid (.GMG) grid file mapped in memory.
  /// </summary>
  public partial class GlobalMapperGridOverlay : IDisposable {
    // Represents structure for tiles that have been recently decompressed and are held in a cache.
    private class TileCacheEntry_t {
      public float[] mData;
      public int mStartCol;
      public int mStartRow;
    }

    // Represents table of contents of the compressed data in the .GMG file.
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct PackedHeader_t {
      public int mHeaderSize;       // incremented in future versions to indicate how much
      // more space the header takes 
      public uint mMagicNumber;     // identifies GMG file type

      // world bounding rect
      public double mMinX;
      public double mMaxY;
      public double mPixelSizeX;
      public double mPixelSizeY;
      public int mImageWidth;     // width (in samples) of dataset
      public int mImageHeight;    // height (in samples) of dataset

      // 2^mTilePowerX represents the width for tiles for each layer. 2^mTilePowerY represents the
      // height for each tile. For example, if both are 8, then tiles will be 256 wide by 256 tall,
      // which will make the total number of samples (not bytes) equal to 65536.
      public byte mTilePowerX;
      public byte mTilePowerY;

      // how many meters are there for each elevation sample in the elevation field (e.g. mElevUnits == 0
      // for meters; mElevUnits == 1 for decimeters (0.1 meters); and mElevUnits == 2 for centimeters
      // (0.01 meters).
      public sbyte mElevUnits;

      public int mMinZ;             // minimum elevation
      public int mMaxZ;             // maximum elevation

      // location of WKT text describing the projection used (encoded as UTF-8)
      public uint mProjOffset;
      public uint mProjSize;

      // table that describes overall layout of multi-resolution pyramid
      public uint mLayerTableOffset;
      public uint mLayerTableSize;
      public uint mLayerTableRecSize;

      // table that describes size of each compressed tile in the file
      public uint mTileSizeTableOffset;
      public uint mTileSizeTableRecSize;

      // location where tile (aka raster block) data begins in the file 
      public uint mTileTableOffset;
    };

    // Represents information about each layer in the multi-resolution pyramid.
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct PackedLayer_t {
      // to determine how many pixels the tile spans on the current pyramid layer,
      // shift 1 left by mShift (it should have the same values as mTilePowerX and 
      // mTilePowerY from PackedHeader_t for the highest resolution layer).
      public byte mShift;

      // index of the first tile in the layer
      public uint mFirstTileIdx;

      public uint mTilesPerRow;
      public uint mTilesPerCol;
    }

    // internal representation of the encoded data in the .gmg file.
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ResLayer_t {
      public byte mShift;
      public uint mFirstTileIdx;
      public uint mTilesPerRow;
      public uint mTilesPerCol;

      public int[][] mTileData;
    }

    #region [CLASS] - Enums and constants - 
    // how each tile on an image layer of the gmg file data primarily
    // compressed if it contained this type of data. so our code can
    // tell what kind of samples to expect for that tile and how many
    // bits need to be read in from the file for each one.
    private enum TileType_t8 {
      eTileConstant,
      eTileEmpty,
      eTile1Bit,
      eTile4Bit,
      eTile8Bit,
      eTile16Bit,
      eTile32Bit,         //-- PIXEL_INT
      eTile32BitFloat,
      eTile8BitNoDataRuns,
      eTile16BitNoDataRuns,
      eTileMinAndNoDataRuns,
      eTile8BitRLE,
      eTile16BitRLE,
      eTile32BitRLE,
      eTileDeltaPacked,
      eNumTileTypes       // How many types of tiles there really are
    };
    #endregion [CLASS] - Enums and constants - 

    #region [CLASS] - Variables -   
    ResLayer_t mCurResLayer;
    int mElevUnits;                           // as listed in the GMG file
    string mFilename;                         // we'll know where it was loaded from
    MemoryMappedFile_t mFile;
    long mFileOffset;
    int mImageHeight;                         // width & height of dataset in pixels
    int mImageWidth;
    bool mLoaded;                             // it loaded ok

    ResLayer_t mLastDrawnResLayer;
    List<ResLayer_t> mResLayerList;           // layer list
    float mMaxSampleValue;                    // maximum elevation
    double mMetersPerPixel;                   // number of meters per pixel at the highest resolution
    float mMinSampleValue;                    // minimum elevation

    double[] mModelTiePoints;
    double[] mPixelScale;
    Rectangle2D d_boundingRect = new Rectangle2D();

    Dictionary<uint, TileCacheEntry_t> mTileCache;
    uint mTileCacheSize;

    // Track locations of compressed tiles on the file...
    List<Tuple<uint, int>> mTileInfoList;

    byte mTilePowerX;
    byte mTilePowerY;
    uint mTileSamples;
    string mProjection;
    #endregion [CLASS] - Variables -

    #region [METHOD] - Constructor, Destructor - 

    /// <summary>
    /// Initializes a new instance of the <see cref="GlobalMapperGridOverlay"/> class from the file data
    /// passed along as a stream.
    /// </summary>
    /// <param name="stream">The compressed grid file data.</param>
    public GlobalMapperGridOverlay(Stream stream) {
      mImageWidth = mImageHeight = mElevUnits = 0;
      mResLayerList = new List<ResLayer_t>();
      mMaxSampleValue = 0;
      mMetersPerPixel = 0;
      mMinSampleValue = 0;
      mModelTiePoints = new double[6];
      mPixelScale = new double[2];
      mTileCache = new Dictionary<uint, TileCacheEntry_t>();
      mTileCacheSize = 0;
      mTileInfoList = new List<Tuple<uint, int>>();
      mTilePowerX = 0;
      mTilePowerY = 0;
      mTileSamples = 0;

      // The whole file is held in memory; use a MemoryMappedFile_t
      mFile = new MemoryMappedFile_t(stream);
    }

    /// <summary>
    /// Disposes of the image.
    /// </summary>
    public void Dispose() {
      mFile?.Dispose();
      mFile = null;
    }
    #endregion [METHOD] - Constructor, Destructor - 

    #region [METHOD] - Public Access - 

    public MapsInfo GetMapsInfo() {
      MapsInfo info = new();

      // This stuff doesn't change with the resolution...
      //
      info.iWidthPixels = mImageWidth;
      info.iHeightPixels = mImageHeight;

      info.iTileWidthPixels = 1 << mTilePowerX;
      info.iTileHeightPixels = 1 << mTilePowerY;

      info.iWidthInTiles = (info.iWidthPixels + info.iTileWidthPixels - 1) / info.iTileWidthPixels;
      info.iHeightInTiles = (info.iHeightPixels + info.iTileHeightPixels - 1) / info.iTileHeightPixels;

      info.afCoeff[0, 0] = mModelTiePoints[3];
      info.afCoeff[0, 1] = mModelTiePoints[4];

      info.fTmScaleX = mPixelScale[0];
      info.fTmScaleY = mPixelScale[1];

      info.iElevationUnits = mElevUnits;
      info.szProjection = mProjection;

      // Bounding rectangle...
      //
      info.west = d_boundingRect.left;
      info.north = d_boundingRect.top;
      info.east = d_boundingRect.right;
      info.south = d_boundingRect.bottom;

      return info;
    }

    /// <summary>
    /// Loads this instance.
    /// </summary>
    /// <returns>Returns TRUE if the image loaded successfully; otherwise FALSE.</returns>
    public bool Load() {
      try {
        PackedHeader_t header = new();
        if (!ReadPackedHeader(ref header))
          throw new GMException($"Error Reading from {mFilename}\nNot a GMG File");

        // Compute the bounding rectangle of the dataset...
        ComputeBoundingRect();

        // Set the cache size. Default to two rows of tiles, or at least 2MB of tiles.
        //
        mTileCacheSize = mResLayerList[0].mTilesPerRow * 2;

        var mTileSizeBytes = mTileSamples * 4;
        if (mTileSizeBytes * mTileCacheSize < 2_097_152U) {
          mTileCacheSize = 2_097_152 / mTileSizeBytes;
          mTileCacheSize = mTileCacheSize > 2 ? mTileCacheSize : 2;
        }

        // Determine file locations and the compressed sizes for all tiles on the file.
        //
        ReadTileInfo(header, mTileInfoList);

        // Read the projection from the file...
        if (header.mProjSize > 0)
          mProjection = mFile.FileReadString(header.mProjOffset, header.mProjSize);

        // All done...
        mLoaded = true;
      } catch (GMException) {
        return false;
      } catch {
        return false;
      }

      //----
      return true;
    }

    /// <summary>
    /// Attempts to grab the elevation at the specific location from the dataset in memory.
    /// </summary>
    /// <param name="plat">The lat.</param>
    /// <param name="plng">The LNG.</param>
    /// <param name="single">The elevation value.</param>
    /// <returns>ElevationResult.</returns>
    public ElevationResult GetElevationAtPoint(double plat, double plng, ref float single) {
      if (!mLoaded)
        return ElevationResult.Error;

      if (plat == 0 && plng == 0) {
        single = 0.0f;
        return ElevationResult.Ok;
      }

      double easting, northing;

      easting = (plng - mModelTiePoints[3]) / mPixelScale[0];
      northing = (mModelTiePoints[4] - plat) / mPixelScale[1];

      var pos_x = (int)Math.Round(easting);
      var pos_y = (int)Math.Round(northing);

      var gmgResult = GetElevationAtPointOnLayer(pos_y, pos_x, ref single);

      if (ElevationResult.Ok == gmgResult) {
        if (1 == mElevUnits) {
          single /= 10.0f;
        } else if (2 == mElevUnits) {
          single /= 100.0f;
        }
      } else {
        single = 0.0f;
      }

      return gmgResult;
    }

    /// <summary>
    /// A grid whose header is longer than the plain header carries the data of a protected map,
    /// which is only shown after its module is activated.
    /// </summary>
    public bool NeedActivation { get; private set; }
    #endregion [METHOD] - Public Access - 

    #region [METHOD] - Private Sub Routines (Helpers) - 

    /// <summary>
    /// Extracts a number of bits from a value, starting at the given bit position.
    /// </summary>
    /// <param name="value">The value holding the bits.</param>
    /// <param name="shift">The position of the first bit.</param>
    /// <param name="count">The number of bits to extract.</param>
    private uint ExtractBits(uint value, int shift, int count) {
      uint Bits = value >> shift;
      int mask = (1 << count) - 1;
      return (uint)(Bits & mask);
    }

    /// <summary>
    /// Computes the bounding rectangle of the dataset.
    /// </summary>
    private void ComputeBoundingRect() {
      var offsetX = mModelTiePoints[0];
      var offsetY = mModelTiePoints[1];

      var west = mModelTiePoints[3] - offsetX * mPixelScale[0];
      var north = mModelTiePoints[4] + offsetY * mPixelScale[1];

      var east = west + mImageWidth * mPixelScale[0];
      var south = north - mImageHeight * mPixelScale[1];

      d_boundingRect.Set(west, south, east, north);
    }

    /// <summary>
    /// Decode the tile data. The samples are stored as Golomb coded deltas, row by row in a zig-zag order.
    /// </summary>
    /// <param name="tileData">The compressed tile data.</param>
    /// <param name="resultBuffer">The buffer to hold the decoded data.</param>
    /// <param name="initialValue">The value of the first sample in the tile.</param>
    private unsafe void DecodeTile(byte* tileData, float* resultBuffer, int initialValue) {
      // Initial sample value
      resultBuffer[0] = initialValue;

      byte bitPos = 0;

      // number of bits used for each delta, and the value signalling that more bits follow
      uint deltaBits = ReadBits(ref tileData, ref bitPos, 4) + 4;
      uint escapeValue = (1u << (int)deltaBits) - 1;

      int sample = initialValue;

      for (uint r = 0; r < (uint)(1 << mTilePowerY); r++) {
        for (uint c = 0; c < (uint)(1 << mTilePowerX); c++) {
          // the first sample is already known
          if (r == 0 && c == 0)
            continue;

          uint signBit = ReadBits(ref tileData, ref bitPos, 1);
          uint delta = ReadBits(ref tileData, ref bitPos, (byte)deltaBits);

          // a delta equal to the escape value is continued in the next bits
          if (delta == escapeValue) {
            uint moreBits;
            do {
              moreBits = ReadBits(ref tileData, ref bitPos, (byte)deltaBits);
              delta += moreBits;
            } while (moreBits == escapeValue);
          }

          // accumulate the adjustment delta
          if (signBit != 0)
            sample -= (int)delta;
          else
            sample += (int)delta;

          // odd rows run backwards
          uint startingPos = r << mTilePowerX;
          startingPos += (r & 1) != 0 ? (1u << mTilePowerX) - c - 1 : c;

          resultBuffer[startingPos] = sample;
        }
      }
    }

    /// <summary>
    /// Reads the header and the layer table of the file.
    /// </summary>
    /// <param name="header">The packed header to overlay onto as it's read in.</param>
    private unsafe bool ReadPackedHeader(ref PackedHeader_t header) {
      // First grab the header...
      header = mFile.ReadStruct<PackedHeader_t>(0u, header.mHeaderSize);

      NeedActivation = header.mHeaderSize > sizeof(PackedHeader_t);

      // Remember a few things...
      mModelTiePoints[0] = 0.5;
      mModelTiePoints[1] = 0.5;
      mModelTiePoints[3] = header.mMinX;
      mModelTiePoints[4] = header.mMaxY;

      mPixelScale[0] = header.mPixelSizeX;
      mPixelScale[1] = header.mPixelSizeY;

      mElevUnits = header.mElevUnits;

      mImageWidth = header.mImageWidth;
      mImageHeight = header.mImageHeight;

      mTilePowerX = header.mTilePowerX;
      mTilePowerY = header.mTilePowerY;

      mTileSamples = 1u << (mTilePowerX + mTilePowerY);

      mMinSampleValue = header.mMinZ;
      mMaxSampleValue = header.mMaxZ;

      // Get layers...
      if (header.mLayerTableRecSize <= 0 || header.mLayerTableSize <= 0)
        return false;

      ResLayer_t layer;

      var n = header.mLayerTableSize / header.mLayerTableRecSize;

      // If there is at least one, read it...
      if (0 == n)
        return false;

      // Record size can change as new info is written...
      var currHS = (int)(sizeof(PackedLayer_t) >= header.mLayerTableRecSize ? header.mLayerTableRecSize : (uint)sizeof(PackedLayer_t));

      // Read all the layers
      for (uint c = 0; c < n; c++) {
        // Get our info...
        var pInfo = mFile.ReadStruct<PackedLayer_t>(header.mLayerTableOffset + (c * header.mLayerTableRecSize), currHS);

        // Add to our list...
        layer = new ResLayer_t {
          mShift = pInfo.mShift,
          mFirstTileIdx = pInfo.mFirstTileIdx,
          mTilesPerRow = pInfo.mTilesPerRow,
          mTilesPerCol = pInfo.mTilesPerCol
        };

        // And some things to the list
        mResLayerList.Add(layer);
      }

      // Start out by using the first layer...
      mCurResLayer = mResLayerList[0];
      mLastDrawnResLayer = mCurResLayer;

      // Is it a GMG File?
      return 195934928 == header.mMagicNumber;
    }

    /// <summary>
    /// Copies bytes into a buffer of integers.
    /// </summary>
    private unsafe void CopyBytes(int* dest, byte* src, int count) {
      byte* pResultPtr = (byte*)dest;

      while (count-- != 0)
        *pResultPtr++ = *src++;
    }

    /// <summary>
    /// Copies bytes into a buffer of unsigned integers.
    /// </summary>
    private unsafe void CopyBytes(uint* dest, byte* src, int count) {
      byte* pResultPtr = (byte*)dest;

      while (count-- != 0)
        *pResultPtr++ = *src++;
    }

    /// <summary>
    /// Copies bytes into a buffer of floats.
    /// </summary>
    private unsafe void CopyBytes(float* dest, byte* src, int count) {
      byte* pResultPtr = (byte*)dest;

      while (count-- != 0)
        *pResultPtr++ = *src++;
    }

    /// <summary>
    /// Copies bytes into a buffer of unsigned shorts.
    /// </summary>
    private unsafe void CopyBytes(ushort* dest, byte* src, int count) {
      byte* pResultPtr = (byte*)dest;

      while (count-- != 0)
        *pResultPtr++ = *src++;
    }

    /// <summary>
    /// Reads the sample at a row and column of the current layer, decoding its tile into the cache first.
    /// </summary>
    private ElevationResult GetElevationAtPointOnLayer(int row, int col, ref float single) {
      if (row < 0 || col < 0 || row >= mImageHeight || col >= mImageWidth)
        return ElevationResult.OutOfBounds;

      uint tileRow = (uint)row >> mTilePowerY;
      uint tileCol = (uint)col >> mTilePowerX;
      uint tileIdx = mCurResLayer.mFirstTileIdx + tileRow * mCurResLayer.mTilesPerRow + tileCol;
      if (tileIdx >= mTileInfoList.Count)
        return ElevationResult.Error;

      if (!mTileCache.TryGetValue(tileIdx, out var entry)) {
        var data = ReadTile(mTileInfoList[(int)tileIdx]);
        if (data == null)
          return ElevationResult.NoValue;

        if (mTileCache.Count >= mTileCacheSize)
          mTileCache.Clear();
        entry = new TileCacheEntry_t { mData = data, mStartRow = (int)(tileRow << mTilePowerY), mStartCol = (int)(tileCol << mTilePowerX) };
        mTileCache[tileIdx] = entry;
      }

      single = entry.mData[((row - entry.mStartRow) << mTilePowerX) + col - entry.mStartCol];
      return ElevationResult.Ok;
    }

    /// <summary>
    /// Reads and decodes one tile: a type byte, then for a constant tile its value and for a delta packed
    /// tile its first sample (both 32-bit) followed by the packed deltas. An empty tile has no samples.
    /// </summary>
    private unsafe float[] ReadTile(Tuple<uint, int> tileInfo) {
      var bytes = new byte[tileInfo.Item2];
      mFile.Read(tileInfo.Item1, bytes);

      var data = new float[mTileSamples];
      switch ((TileType_t8)bytes[0]) {
        case TileType_t8.eTileConstant:
          Array.Fill(data, BitConverter.ToInt32(bytes, 1));
          return data;
        case TileType_t8.eTileDeltaPacked:
          fixed (byte* src = bytes)
          fixed (float* dest = data)
            DecodeTile(src + 5, dest, BitConverter.ToInt32(bytes, 1));
          return data;
        default:
          return null;
      }
    }

    /// <summary>
    /// Determines the file locations and compressed sizes of all tiles on the file.
    /// </summary>
    private void ReadTileInfo(PackedHeader_t header, List<Tuple<uint, int>> tileInfoList) {

      // Compute the total number of tiles on all layers
      uint cnt = 0;
      for (var i = 0; i < mResLayerList.Count; i++) {
        cnt += mResLayerList[i].mTilesPerCol * mResLayerList[i].mTilesPerRow;
      }

      // Get starting offsets...
      uint layerTileIdx = header.mTileSizeTableOffset;       // for size table
      uint fileOffset = header.mTileTableOffset;          // for tile data on file

      // Read each tile size and add to our staging area...
      for (uint tileNo = 0; tileNo < cnt; tileNo++) {
        ushort tileSize = mFile.get_unsignedshort(layerTileIdx);

        tileInfoList.Add(new Tuple<uint, int>(fileOffset, tileSize + 1));

        // Next location in the file...
        fileOffset += tileSize + 1u;
        layerTileIdx += header.mTileSizeTableRecSize;
      }
    }

    /// <summary>
    /// Gets the range of the sample values.
    /// </summary>
    /// <param name="mMinValue"></param>
    /// <param name="mMaxValue"></param>
    private void GetSampleRange(ref float mMinValue, ref float mMaxValue) {
      mMinValue = mMinSampleValue;
      mMaxValue = mMaxSampleValue;
    }

    /// <summary>
    /// Reads a number of bits from the tile data, advancing the data pointer and the bit position.
    /// </summary>
    private unsafe uint ReadBits(ref byte* tileData, ref byte tileDataBits, byte bitsToRead) {
      uint returnValue = 0;

      byte mNumBits = 0;
      byte mNextBits;

      while (bitsToRead > 0) {
        if (bitsToRead >= (8 - tileDataBits)) {
          // All remaining bits of this byte
          mNextBits = (byte)(8 - tileDataBits);
        } else {
          mNextBits = bitsToRead;
        }

        uint bits = ExtractBits(*tileData, tileDataBits, mNextBits);

        returnValue |= (bits << mNumBits);

        bitsToRead -= mNextBits;
        tileDataBits += mNextBits;
        mNumBits += mNextBits;

        // byte used up?
        if (8 == tileDataBits) {
          tileDataBits = 0;
          ++tileData;
        }
      }

      return returnValue;
    }

    /// <summary>
    /// Decodes the samples of a tile.
    /// </summary>
    private void DecodeTileData(PackedHeader_t header, ResLayer_t layer, int[] tileData, uint minRow, uint minCol) {
    }

    /// <summary>
    /// Gets a pointer to the data of a tile.
    /// </summary>
    private IntPtr GetTileDataPtr(uint tileOffset, uint tileSize) {
      return IntPtr.Zero;
    }

    #endregion [METHOD] - Private Sub Routines (Helpers) -
  }
}
