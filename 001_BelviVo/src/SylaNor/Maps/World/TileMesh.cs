/*
 * Builds textured triangle meshes for one rectangular map tile by sampling a regular
 * latitude/longitude grid over the area and turning each sample into a world position through an
 * IWorldShape. The flat builders put every vertex at zero altitude: one stores only position and
 * UV, the other also takes normals from the world shape. The DEM builders read altitudes from an
 * elevation reader, scale them by a settings percentage and derive normals from the surrounding
 * triangles. All builders use the same row-major vertex layout and two triangles per grid cell,
 * then pass vertices and ushort indices to a VertexBuffer finished as a triangle list; builders
 * taking a CancellationToken return null once cancellation is seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using LanraVia.Geo;
using OpenTK;
using SylaNor.Maps.World.Shape;
using OpenTK.Graphics.OpenGL;
using BelviVo;
using SylaNor.Maps.OTK;
using System.Threading;
using LanraVia.Dems;
using Imaging;

namespace SylaNor.Maps.World
{
  /// <summary>
  /// Has no instance state; meshes come only from the static builders.
  /// </summary>
  public class TileMesh
  {
    /// <summary>
    /// Returns (stepscount + 1)² position/UV vertices, row by row from south to north and west to
    /// east within a row. Indices are cast to ushort, so the vertex count must not exceed 65536,
    /// which allows stepscount up to 255.
    /// </summary>
    internal static VertexBuffer<TextureVertex> BuildUnlitGrid(LocationArea area, int stepscount, IWorldShape worldshape)
    {
      double stepwidth = area.Width / stepscount;
      double stepheight = area.Height / stepscount;
      int verticescount = (stepscount + 1) * (stepscount + 1);
      var tileMesh = new VertexBuffer<TextureVertex>(20, verticescount, 2);
      for (int y = 0; y <= stepscount; y++)
      {
        var latitude = area.South + y * stepheight;
        for (int x = 0; x <= stepscount; x++)
        {
          var longitude = area.West + x * stepwidth;
          var xyz = worldshape.ToWorldPosition(new Coordinate(latitude, longitude) { Unit = area.Unit });
          // u runs from 0 at the west edge to 1 at the east edge, while v is flipped: 1 at the
          // south edge and 0 at the north edge.
          var uv = new OpenTK.Vector2((float)((longitude - area.West) / area.Width), (float)(1 - (latitude - area.South) / area.Height));
          tileMesh.Add(new TextureVertex(xyz, uv));
        }
      }
      var indices = new List<ushort>();
      int x1 = stepscount + 1;
      int offset = 0;
      // Each pass emits two triangles for the cell whose lower-left vertex is offset. With
      // stepscount 2 (x1 = 3) the offsets are 0, 1, 3 and 4, so the first cell gives (1,4,0) and
      // (4,3,0).
      for (int i = 0; i <= stepscount * stepscount - 1; i++)
      {
        indices.Add((ushort)(offset + 1));
        indices.Add((ushort)(offset + x1 + 1));
        indices.Add((ushort)(offset));

        indices.Add((ushort)(offset + x1 + 1));
        indices.Add((ushort)(offset + x1));
        indices.Add((ushort)(offset));

        offset += 1;
        // No cell starts in the last column, so offset skips from there to the first vertex of the
        // next row. With x1 = 3, offset 2 becomes 3.
        if ((offset + 1) % x1 == 0)
          offset += 1;
      }
      tileMesh.Finish(indices.ToArray(), BeginMode.Triangles);
      return tileMesh;
    }

    /// <summary>
    /// Same grid and indexing as BuildUnlitGrid, at zero altitude, but each vertex also carries the
    /// world shape's surface normal. Returns null if cancelled.
    /// </summary>
    internal static VertexBuffer<TextureVertexNormal> BuildShapeGrid(LocationArea area, int stepscount, IMapControlQvx1 map, CancellationToken token)
    {
      IWorldShape worldshape = map.WorldShape;
      double stepwidth = area.Width / stepscount;
      double stepheight = area.Height / stepscount;
      int idx = 0;
      var vertexbufferdata = new TextureVertexNormal[(stepscount + 1) * (stepscount + 1)];
      for (int row = 0; row <= stepscount; row++)
      {
        var latitude = area.South + row * stepheight;
        // Cancellation is checked once per row, so the caller must accept a null result.
        if (token.IsCancellationRequested)
          return null;
        for (int col = 0; col <= stepscount; col++)
        {
          var longitude = area.West + col * stepwidth;
          double altitude = 0;
          var xyz = worldshape.ToWorldPosition(new Coordinate(latitude, longitude, altitude) { Unit = area.Unit });
          var uv = new OpenTK.Vector2((float)((longitude - area.West) / area.Width), (float)(1 - (latitude - area.South) / area.Height));
          var normal = worldshape.Normal(xyz);
          vertexbufferdata[idx] = new TextureVertexNormal(xyz, normal, uv);
          idx++;
        }
      }
      var indices = new List<ushort>();
      int x1 = stepscount + 1;
      int offset = 0;
      for (int i = 0; i <= stepscount * stepscount - 1; i++)
      {
        indices.Add((ushort)(offset + 1));
        indices.Add((ushort)(offset + x1 + 1));
        indices.Add((ushort)(offset));

        indices.Add((ushort)(offset + x1 + 1));
        indices.Add((ushort)(offset + x1));
        indices.Add((ushort)(offset));

        offset += 1;
        if ((offset + 1) % x1 == 0)
          offset += 1;
      }

      // The buffer is created only after all vertices are computed, so a cancelled call creates
      // none.
      var tileMesh = new VertexBuffer<TextureVertexNormal>(32, 0, 2);
      tileMesh.AddRange(vertexbufferdata);
      tileMesh.Finish(indices.ToArray(), BeginMode.Triangles);
      return tileMesh;
    }


    public TileMesh()
    {
    }

    /// <summary>
    /// Builds a DEM-shaded tile whose grid is no finer than the DEM's column spacing. It samples
    /// one extra ring of vertices outside the tile, so that the normals at the tile edge include
    /// the slope just beyond it. Those ring vertices stay in the vertex array but no drawn triangle
    /// uses them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static VertexBuffer<TextureVertexNormal> GetDemTileMeshNormalMap(LocationArea area, int stepscount, IWorldShape worldshape, IDemReader dem, IMapLayer maplayer, CancellationToken token)
    {
      // Caps the step count by DEM resolution, halving with integer division until it fits. With
      // width 1.0, ColumnWidth 0.001 and stepscount 64, this goes 1000, 500, 250, 125, 62, so 62
      // steps are used.
      int stepscount2 = Math.Max(1, (int)(area.Width / dem.ColumnWidth));
      while (stepscount2 > stepscount)
        stepscount2 /= 2;
      stepscount = stepscount2;

      // One extra row and column on every side gives stepscount + 3 vertices per row. The ushort
      // indices then limit stepscount to 253.
      int vertexextension = 1;
      int vertexperrow = stepscount + 1 + 2 * vertexextension;
      int vertexcount = vertexperrow * vertexperrow;

      TextureVertexNormal[] vertexe = new TextureVertexNormal[vertexcount];
      List<int> dontusevertexe = new List<int>();

      double stepwidth = area.Width / stepscount;
      double stepheight = area.Height / stepscount;
      int idx = 0;
      for (int row = -vertexextension; row <= stepscount + vertexextension; row++)
      {
        double latitude = area.South + row * stepheight;
        for (int col = -vertexextension; col <= stepscount + vertexextension; col++)
        {
          double longitude = area.West + col * stepwidth;
          float altitude = 0;
          // For metric areas the grid coordinate is first projected through the map layer, and the
          // DEM is queried at the projected position. The world position below still uses the
          // unprojected latitude and longitude.
          if (area.Unit == Units.eUnits.METERS)
          {
            var pos = maplayer.ProjectCoordinate(new Coordinate(latitude, longitude));
            // The settings value is a percentage: an altitude of 250 at 150 percent becomes 375.
            altitude = dem.GetAlt(pos.Latitude, pos.Longitude) * QvxApp.Settings.Maps.Dem.ElevationFactorPercent / 100.0f;
          }
          else
          {
            altitude = dem.GetAlt(latitude, longitude) * QvxApp.Settings.Maps.Dem.ElevationFactorPercent / 100.0f;
          }

          OpenTK.Vector3 xyz = worldshape.ToWorldPosition(new Coordinate(latitude, longitude, altitude) { Unit = area.Unit });
          // Ring vertices get UVs outside 0..1; for example col = -1 gives u = -1/stepscount.
          OpenTK.Vector2 uv = new OpenTK.Vector2((float)((longitude - area.West) / area.Width), (float)(1 - (latitude - area.South) / area.Height));
          // The normal starts at zero and is built up later from adjacent triangle normals.
          vertexe[idx] = new TextureVertexNormal(xyz, OpenTK.Vector3.Zero, uv);
          // Any vertex on the outer ring is recorded here, so that triangles touching it can be
          // left out of the index list.
          if (row == -vertexextension || col == -vertexextension || row == stepscount + vertexextension || col == stepscount + vertexextension)
            dontusevertexe.Add(idx);
          idx++;

          if (token.IsCancellationRequested)
            return null;
        }
      }

      // With this flag true, normals come from summing face normals inside the index loop, and the
      // final loop only normalizes them.
      bool normalForAllTrianglesRequired = true;

      Action<int> CalculateNormal = (i) =>
      {
        if (dontusevertexe.Contains(i))
          return;
        Func<int, int, int, int> GetIndex = (int index, int rowoffset, int coloffset) => { return index + rowoffset * vertexperrow + coloffset; };
        var xyz = vertexe[i].position;
        var below = vertexe[GetIndex(i, -1, 0)].position;
        var above = vertexe[GetIndex(i, 1, 0)].position;
        var left = vertexe[GetIndex(i, 0, -1)].position;
        var right = vertexe[GetIndex(i, 0, 1)].position;

        var normal1 = OpenTK.Vector3.Cross(left - xyz, below - xyz);
        var normal2 = OpenTK.Vector3.Cross(above - xyz, left - xyz);
        var normal3 = OpenTK.Vector3.Cross(right - xyz, above - xyz);
        var normal4 = OpenTK.Vector3.Cross(below - xyz, right - xyz);
        var normal = normal1 + normal2 + normal3 + normal4;
        vertexe[i].normal = normal;
      };

      // Adds the unit normal of triangle (i1, i2, i3) to each of its vertices. Because each face
      // normal is normalized first, every adjacent triangle counts equally, whatever its size.
      Action<int, int, int> AddTriangleAndCalculateNormal = (int i1, int i2, int i3) =>
      {
        var a = vertexe[i2].position - vertexe[i1].position;
        var c = vertexe[i3].position - vertexe[i1].position;
        var normal = OpenTK.Vector3.Normalize(OpenTK.Vector3.Cross(a, c));
        vertexe[i1].normal += normal;
        vertexe[i2].normal += normal;
        vertexe[i3].normal += normal;
      };

      var indices = new List<ushort>();
      int x1 = vertexperrow;
      int offset = 0;
      // Covers all (stepscount + 2)² cells, ring included. Triangles with a ring vertex are left
      // out of the index list but still contribute to normals, so tile edge vertices are shaded
      // using the terrain beyond them. The offset skip works the same way as in BuildUnlitGrid,
      // with x1 = stepscount + 3.
      for (int i = 0; i < (stepscount + 2 * vertexextension) * (stepscount + 2 * vertexextension); i++)
      {
        int i1 = offset + 1;
        int i2 = offset + x1 + 1;
        int i3 = offset;
        if (!dontusevertexe.Contains(i1) && !dontusevertexe.Contains(i2) && !dontusevertexe.Contains(i3))
        {
          indices.Add((ushort)i1);
          indices.Add((ushort)i2);
          indices.Add((ushort)i3);
        }
        if (normalForAllTrianglesRequired)
          AddTriangleAndCalculateNormal(i1, i2, i3);

        int i11 = offset + x1 + 1;
        int i21 = offset + x1;
        int i31 = offset;
        if (!dontusevertexe.Contains(i11) && !dontusevertexe.Contains(i21) && !dontusevertexe.Contains(i31))
        {
          indices.Add((ushort)i11);
          indices.Add((ushort)i21);
          indices.Add((ushort)i31);
        }
        if (normalForAllTrianglesRequired)
          AddTriangleAndCalculateNormal(i11, i21, i31);

        offset += 1;
        if ((offset + 1) % x1 == 0)
          offset += 1;

        if (token.IsCancellationRequested)
          return null;

      }
      // Every vertex, ring ones included, belongs to at least one triangle, so each has a summed
      // normal to normalize here.
      for (int i = 0; i < vertexe.Length; i++)
      {
        if (!normalForAllTrianglesRequired)
          CalculateNormal(i);
        vertexe[i].normal.Normalize();
        if (token.IsCancellationRequested)
          return null;
      }


      // Only the index list limits drawing to the inner (stepscount + 1)² vertices; the whole
      // array, ring included, goes into the buffer.
      var tileMesh = new VertexBuffer<TextureVertexNormal>(32, 0, 2);
      tileMesh.AddRange(vertexe);
      tileMesh.Finish(indices.ToArray(), BeginMode.Triangles);
      return tileMesh;
    }

    /// <summary>
    /// Same construction as the overload above, but it uses stepscount as given, without the DEM
    /// resolution cap, and samples the DEM directly at grid coordinates with no map layer
    /// projection. The ushort indices limit stepscount to 253.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static VertexBuffer<TextureVertexNormal> GetDemTileMeshNormalMap(LocationArea area, int stepscount, IWorldShape worldshape, IDemReader dem, CancellationToken token)
    {
      int vertexextension = 1;
      int vertexperrow = stepscount + 1 + 2 * vertexextension;
      int vertexcount = vertexperrow * vertexperrow;

      TextureVertexNormal[] vertexe = new TextureVertexNormal[vertexcount];
      List<int> dontusevertexe = new List<int>();

      double stepwidth = area.Width / stepscount;
      double stepheight = area.Height / stepscount;
      int idx = 0;
      for (int row = -vertexextension; row <= stepscount + vertexextension; row++)
      {
        double latitude = area.South + row * stepheight;
        for (int col = -vertexextension; col <= stepscount + vertexextension; col++)
        {
          double longitude = area.West + col * stepwidth;
          // Altitude is scaled by the same percentage setting as in the other DEM builder.
          float altitude = dem.GetAlt(latitude, longitude) * QvxApp.Settings.Maps.Dem.ElevationFactorPercent / 100.0f;

          OpenTK.Vector3 xyz = worldshape.ToWorldPosition(new Coordinate(latitude, longitude, altitude) { Unit = area.Unit });
          OpenTK.Vector2 uv = new OpenTK.Vector2((float)((longitude - area.West) / area.Width), (float)(1 - (latitude - area.South) / area.Height));
          vertexe[idx] = new TextureVertexNormal(xyz, OpenTK.Vector3.Zero, uv);
          if (row == -vertexextension || col == -vertexextension || row == stepscount + vertexextension || col == stepscount + vertexextension)
            dontusevertexe.Add(idx);
          idx++;

          if (token.IsCancellationRequested)
            return null;
        }
      }

      bool normalForAllTrianglesRequired = true;

      Action<int> CalculateNormal = (i) =>
      {
        if (dontusevertexe.Contains(i))
          return;
        Func<int, int, int, int> GetIndex = (int index, int rowoffset, int coloffset) => { return index + rowoffset * vertexperrow + coloffset; };
        var xyz = vertexe[i].position;
        var below = vertexe[GetIndex(i, -1, 0)].position;
        var above = vertexe[GetIndex(i, 1, 0)].position;
        var left = vertexe[GetIndex(i, 0, -1)].position;
        var right = vertexe[GetIndex(i, 0, 1)].position;

        var normal1 = OpenTK.Vector3.Cross(left - xyz, below - xyz);
        var normal2 = OpenTK.Vector3.Cross(above - xyz, left - xyz);
        var normal3 = OpenTK.Vector3.Cross(right - xyz, above - xyz);
        var normal4 = OpenTK.Vector3.Cross(below - xyz, right - xyz);
        var normal = normal1 + normal2 + normal3 + normal4;
        vertexe[i].normal = normal;
      };

      Action<int, int, int> AddTriangleAndCalculateNormal = (int i1, int i2, int i3) =>
      {
        var a = vertexe[i2].position - vertexe[i1].position;
        var c = vertexe[i3].position - vertexe[i1].position;
        var normal = OpenTK.Vector3.Normalize(OpenTK.Vector3.Cross(a, c));
        vertexe[i1].normal += normal;
        vertexe[i2].normal += normal;
        vertexe[i3].normal += normal;
      };

      var indices = new List<ushort>();
      int x1 = vertexperrow;
      int offset = 0;
      // Like the other DEM builder, ring triangles feed normals but are not drawn.
      for (int i = 0; i < (stepscount + 2 * vertexextension) * (stepscount + 2 * vertexextension); i++)
      {
        int i1 = offset + 1;
        int i2 = offset + x1 + 1;
        int i3 = offset;
        if (!dontusevertexe.Contains(i1) && !dontusevertexe.Contains(i2) && !dontusevertexe.Contains(i3))
        {
          indices.Add((ushort)i1);
          indices.Add((ushort)i2);
          indices.Add((ushort)i3);
        }
        if (normalForAllTrianglesRequired)
          AddTriangleAndCalculateNormal(i1, i2, i3);

        int i11 = offset + x1 + 1;
        int i21 = offset + x1;
        int i31 = offset;
        if (!dontusevertexe.Contains(i11) && !dontusevertexe.Contains(i21) && !dontusevertexe.Contains(i31))
        {
          indices.Add((ushort)i11);
          indices.Add((ushort)i21);
          indices.Add((ushort)i31);
        }
        if (normalForAllTrianglesRequired)
          AddTriangleAndCalculateNormal(i11, i21, i31);

        offset += 1;
        if ((offset + 1) % x1 == 0)
          offset += 1;

        if (token.IsCancellationRequested)
          return null;

      }
      // Normals are normalized only after every triangle has added its contribution.
      for (int i = 0; i < vertexe.Length; i++)
      {
        if (!normalForAllTrianglesRequired)
          CalculateNormal(i);
        vertexe[i].normal.Normalize();
        if (token.IsCancellationRequested)
          return null;
      }


      var tileMesh = new VertexBuffer<TextureVertexNormal>(32, 0, 2);
      tileMesh.AddRange(vertexe);
      tileMesh.Finish(indices.ToArray(), BeginMode.Triangles);
      return tileMesh;
    }
  }
}
