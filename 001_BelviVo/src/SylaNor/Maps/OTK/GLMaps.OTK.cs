/*
 * Static helpers for an OpenTK map renderer. They move points between world space and window
 * pixels, create, bind and free 2D textures, read the framebuffer back into bitmaps or single
 * pixels, and do small geometry: rotation, angles, ray-plane and ray-triangle hits. Every GL call
 * acts on whatever context is current on the calling thread and, for textures, on the currently
 * bound Texture2D, so these methods need a current context. The one piece of shared state is the
 * lazily made empty-texture handle. BindTextureIfChanged trusts a caller-held record of the bound
 * texture, and that record is only right if all binds go through it.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using QvLoc;
using QvxItinero;
using Color = System.Drawing.Color;
using Point = Eto.Drawing.Point;
using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;
using Boolean = System.Boolean;
#pragma warning disable 1591

namespace SylaNor.Maps.OTK
{
	public static class HelperOGL
	{
		/// <summary>
		/// Null until EmptyTexture is first read; after that it holds the GL handle for the rest of
		/// the process.
		/// </summary>
		private static Int32? _emptyTexture;

		/// <summary>
		/// Uses OpenTK's row-vector order (point times matrix), then maps NDC -1..1 onto the
		/// viewport. Example: NDC x 0 with viewportX 0 and viewportWidth 800 gives 400. A W of 0 yields infinities.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static Vector2 ProjectToWindow(Vector3 vPoint, Single viewportX, Single viewportY, Single viewportWidth, Single viewportHeight, Matrix4 matProj)
		{
			var vOut = new Vector4();
			vOut.X = vPoint.X * matProj.M11 + vPoint.Y * matProj.M21 + vPoint.Z * matProj.M31 + matProj.M41;
			vOut.Y = vPoint.X * matProj.M12 + vPoint.Y * matProj.M22 + vPoint.Z * matProj.M32 + matProj.M42;
			vOut.Z = vPoint.X * matProj.M13 + vPoint.Y * matProj.M23 + vPoint.Z * matProj.M33 + matProj.M43;
			vOut.W = vPoint.X * matProj.M14 + vPoint.Y * matProj.M24 + vPoint.Z * matProj.M34 + matProj.M44;
			// Perspective divide: scales X, Y and Z into normalized device coordinates.
			vOut = vOut / vOut.W;
			vOut.X = viewportX + viewportWidth * ((vOut.X + 1f) / 2f);
			vOut.Y = viewportY + viewportHeight * ((vOut.Y + 1f) / 2f);

			return new Vector2(vOut.X, vOut.Y);
		}

		/// <summary>
		/// Inverse of ProjectToWindow. Example: vWin.X 400 with viewportX 0 and viewportWidth 800 gives NDC 0. With
		/// depth range 0..1, a depth of 0.5 maps to NDC 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static Vector3 UnprojectFromWindow(Vector3 vWin, float viewportX, float viewportY, float viewportWidth, float viewportHeight, float mindepth, float maxdepth, Matrix4 matReverse)
		{
			var vec = new Vector4();

			vec.X = (vWin.X - viewportX) / viewportWidth * 2f - 1f;
			vec.Y = (vWin.Y - viewportY) / (Single)viewportHeight * 2f - 1f;
			vec.Z = vWin.Z / (maxdepth - mindepth) * 2f - 1f;

			var objOut = new Vector4();

			objOut.X = vec.X * matReverse.M11 + vec.Y * matReverse.M21 + vec.Z * matReverse.M31 + matReverse.M41;
			objOut.Y = vec.X * matReverse.M12 + vec.Y * matReverse.M22 + vec.Z * matReverse.M32 + matReverse.M42;
			objOut.Z = vec.X * matReverse.M13 + vec.Y * matReverse.M23 + vec.Z * matReverse.M33 + matReverse.M43;
			objOut.W = vec.X * matReverse.M14 + vec.Y * matReverse.M24 + vec.Z * matReverse.M34 + matReverse.M44;

			// Divides by W so the result is back in ordinary 3D coordinates.
			objOut = objOut / objOut.W;

			return new Vector3(objOut.X, objOut.Y, objOut.Z);
		}

		/// <summary>
		/// A zero vector cannot be normalized, so it comes back unchanged instead of as NaN
		/// components.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static Vector3 SafeNormalize(Vector3 vector)
		{
			var v = new Vector3();
			if (vector != Vector3.Zero)
			{
				v = vector;
				v.Normalize();
				return v;
			}
			return vector;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void SetLineWidthClamped(float w)
		{
			// Item1 is used as the lower and Item2 as the upper bound of the supported width.
			// Example: with a range of (1, 10), a width of 0.5 sets 1 and a width of 12 sets 10.
			if (w < GLDiagnose.LineWidthSupported.Item1)
				GL.LineWidth(GLDiagnose.LineWidthSupported.Item1);
			else if (w > GLDiagnose.LineWidthSupported.Item2)
				GL.LineWidth(GLDiagnose.LineWidthSupported.Item2);
			else
				GL.LineWidth(w);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static int GetVectorHash(this Vector3 v)
		{
			// XOR makes the hash ignore component order, so (1,2,3) and (3,2,1) collide. Two equal
			// components cancel, so (a,a,z) hashes the same as z alone.
			return v.X.GetHashCode() ^ v.Y.GetHashCode() ^ v.Z.GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static Bitmap CaptureScreenBitmap(int width, int height)
		{
			Bitmap res = new Bitmap(width, height, Eto.Drawing.PixelFormat.Format32bppRgba);
			using (var lbmp = res.Lock())
			{
				// glReadPixels starts at the lower-left corner, so the first row in the bitmap's
				// memory is the bottom row of the framebuffer. GetPixelFormat(32) requests Bgra.
				GL.ReadPixels(0, 0, width, height, GetPixelFormat(32), PixelType.UnsignedByte, lbmp.Data);
			}
			return res;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static String SaveImageWithTimestamp(Object bmp)
		{
			long l = DateTime.Now.Ticks;
			// Ticks give a name that differs per call. The file is written relative to the current
			// working directory, and the returned path has "./" prefixed to match.
			String imgname = @"temp" + l + ".png";
			((Bitmap)bmp).Save(imgname, ImageFormat.Png);
			return (String)(@"./" + imgname);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static Int32 CreateTexture(Object bmp, Boolean linearFilter = false, Boolean clamp = true)
		{
			const Int32 _bitmapClampSettings = (Int32)TextureWrapMode.ClampToBorder;

			Int32 textureId = GL.GenTexture();

			// The texture must be bound before the parameter and image calls, because those act on
			// the bound Texture2D. It stays bound after the method returns.
			GL.BindTexture(TextureTarget.Texture2D, textureId);

			if (clamp)
			{
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, _bitmapClampSettings);
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, _bitmapClampSettings);
			}

			// The same value is used for the minification filter. Linear and Nearest are valid
			// there and need no mipmaps, which this method never builds.
			Int32 filter = linearFilter ? (Int32)TextureMagFilter.Linear : (Int32)TextureMagFilter.Nearest;

			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);

			CreateTextureFromBitmap(bmp);

			return textureId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] static void CreateTextureFromBitmap(Object bmp, Int32 level = 0)
		{
			try
			{
				using (var lbmp = ((Bitmap)bmp).Lock())
				{
					// Bitmaps under 24 bits per pixel are skipped, which leaves the bound texture
					// without an image. Any exception during lock or upload is caught and dropped
					// the same way.
					if (lbmp.BitsPerPixel >= 24)
					{
						// The format pairs Bgr/Bgra for the source with Rgb/Rgba for the internal
						// format, so GL reorders the channels on upload.
						GL.TexImage2D(TextureTarget.Texture2D, level, GetPixelInternalFormat(lbmp.BitsPerPixel), ((Bitmap)bmp).Width, ((Bitmap)bmp).Height, 0, GetPixelFormat(lbmp.BitsPerPixel), PixelType.UnsignedByte, lbmp.Data);
					}
				}
			}
			catch (Exception)
			{

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static PixelFormat GetPixelFormat(int bitdepth)
		{
			// Only 24 selects the three-channel format. Every other depth, 32 included, is treated
			// as four channels.
			if (bitdepth == 24)
				return PixelFormat.Bgr;

			return PixelFormat.Bgra;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static PixelFormat SelectPixelFormat(int bitdepth)
		{
			if (bitdepth == 24)
				return PixelFormat.Bgr;

			return PixelFormat.Bgra;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static PixelInternalFormat GetPixelInternalFormat(int bitdepth)
		{
			if (bitdepth == 24)
				return PixelInternalFormat.Rgb;

			return PixelInternalFormat.Rgba;
		}

		/// <summary>
		/// Skips the GL call when the cached handle already matches. Callers keep boundTexture in a
		/// field, and the method updates it after binding.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void BindTextureIfChanged(Int32 texture, ref int boundTexture)
		{
			if (boundTexture == texture)
				return;

			GL.BindTexture(TextureTarget.Texture2D, texture);
			boundTexture = texture;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static Matrix2 CreateRotationScaleMatrix(double angle, FloatSize size)
		{
			double rad = angle * (Math.PI / 180.0);
			float cos = (float)Math.Cos(rad);
			float sin = (float)Math.Sin(rad);

			var rotation = new Matrix2(cos, sin, -sin, cos);

			// Example: a size of 200 by 100 gives an aspect of 2, and the result is diag(0.5,1) ·
			// rotation · diag(2,1). This rotates in a space stretched to square pixels. An aspect
			// of exactly 1 returns the plain rotation.
			float aspect = size.Width / size.Height();

			if (aspect == 1f)
				return rotation;

			var scale = new Matrix2(aspect, 0f, 0f, 1f);
			return new Matrix2(1f / aspect, 0f, 0f, 1f) * rotation * scale;
		}

		/// <summary>A texture of one transparent pixel, made on first use; bound while a tile has no texture of its own.</summary>
		public static int EmptyTexture
		{
			get
			{
				if (_emptyTexture == null)
				{
					// The first read creates the texture, so it needs a current GL context. It
					// leaves the empty texture bound, which can break a BindTextureIfChanged
					// cache.
					_emptyTexture = GL.GenTexture();
					GL.BindTexture(TextureTarget.Texture2D, _emptyTexture.Value);
					// The new byte[4] is all zero, so the single pixel has zero colour and zero
					// alpha.
					GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, 1, 1, 0, PixelFormat.Bgra, PixelType.UnsignedByte, new byte[4]);
				}
				return _emptyTexture.Value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void DeleteTextureHandle(ref int texture)
		{
			// Zero means no texture. Resetting the caller's variable to 0 makes a second call do
			// nothing.
			if (texture == 0)
				return;

			GL.DeleteTexture(texture);
			texture = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void DisposeTextureVertices(ref VertexArray<TextureVertex> arr)
		{
			// Disposes and nulls the caller's reference, so calling this again on the same field
			// is harmless.
			if (arr != null)
				arr.Dispose();

			arr = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void DisposeNormalVertices(ref VertexArray<TextureVertexNormal> arr)
		{
			if (arr != null)
				arr.Dispose();

			arr = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void DoNothing()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static Vector3 RotateAroundAxis(Vector3 v, Vector3 center, Vector3 axis, float angle)
		{
			if (angle == 0)
				return v;

			// If axis - v and center - v are parallel, v is returned unrotated.
			if (Vector3.Cross(axis - v, center - v) == Vector3.Zero)
				return v;

			// Rotates about the line through center: translate to the origin, rotate by angle
			// degrees about axis, then translate back.
			if (center != Vector3.Zero)
				v = v - center;

			var vmat2 = Matrix4.CreateFromAxisAngle(axis, OpenTK.MathHelper.DegreesToRadians(angle));
			v = Vector3.TransformVector(v, vmat2);

			if (center != Vector3.Zero)
				v = v + center;

			return v;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static float ComputeSignedAngle(float originX, float originZ, float fromX, float fromZ, float toX, float toZ)
		{
			// Both angles are measured at the origin from the +X direction in the XZ plane, with Y
			// ignored, and fall in 0..180 degrees. Example: origin (0,0), from (1,0) gives 0, to
			// (0,1) gives 90, and since fromZ 0 >= originZ 0 the result is 90.
			float fromAngle = AngleBetweenVectors(new Vector3(originX, 0f, originZ), new Vector3(originX + 10f, 0f, originZ), new Vector3(fromX, 0f, fromZ));
			float toAngle = AngleBetweenVectors(new Vector3(originX, 0f, originZ), new Vector3(originX + 10f, 0f, originZ), new Vector3(toX, 0f, toZ));
			float difference = toAngle - fromAngle;
			float result;
			// Acos loses the side, so the sign of the difference is flipped when the from point
			// lies at lower Z than the origin.
			if (fromZ >= originZ)
			{
				result = difference * 1f;
			}
			else
			{
				result = difference * -1f;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static float AngleBetweenVectors(Vector3 vAnchor, Vector3 first, Vector3 second)
		{
			Vector3 a = first - vAnchor;
			Vector3 vector = second - vAnchor;
			// Returns degrees in 0..180. If either vector is zero-length the division is 0/0, so
			// the result is NaN.
			return (float)Math.Acos((double)Vector3.Dot(a, vector) / ((double)a.Length * (double)vector.Length)) * OpenTK.MathHelper.RadiansToDegrees(1f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]
		public static uint ReadPixelAsUInt(int x, int y)
		{
			uint result;
			try
			{
				var pixel = new byte[4];
				// BitConverter packs the bytes in machine order, so on little-endian hardware red
				// sits in the lowest byte.
				GL.ReadPixels<byte>(x, y, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, pixel);
				result = BitConverter.ToUInt32(pixel, 0);
			}
			catch (Exception)
			{
				// A failed read, including a corrupted-state exception that the attribute lets
				// this catch block see under .NET Framework, yields 0. That is the same value as a
				// black, fully transparent pixel.
				result = 0u;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SecurityCritical]
		[HandleProcessCorruptedStateExceptions]
		public static float ReadDepthValue(int x, int y)
		{
			float result;
			try
			{
				var depth = new float[1];
				GL.ReadPixels<float>(x, y, 1, 1, PixelFormat.DepthComponent, PixelType.Float, depth);
				result = depth[0];
			}
			catch (Exception)
			{
				// A failed read returns 0, which is also a valid depth at the near plane.
				result = 0f;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static Color4 ColorFromArgb(int argb)
		{
			// An argb of exactly 0 short-circuits to transparent without calling the converter.
			if (argb == 0)
				return Color4.Transparent;

			byte[] channels = LanraVia.HelperX.Color2Argb(argb);
			// Indices 2, 1 and 0 become red, green and blue, and index 3 becomes alpha. The byte
			// overload of Color4 scales each channel to 0..1.
			return new Color4(channels[2], channels[1], channels[0], channels[3]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static Vector4 ToVector4(this Color4 color)
		{
			return new Vector4(color.R, color.G, color.B, color.A);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static Vector3 ComputePlaneIntersection(Vector3 point, Vector3 normal, Vector3 origin)
		{
			// Projects point - origin onto normal and offers origin ± normal·distance, returning
			// whichever is nearer to point, with the minus side winning a tie. Example: normal
			// (0,1,0), origin 0 and point (3,4,0) give (0,4,0).
			float distance = Vector3.Dot(normal, point - origin);
			Vector3 first = origin + normal * distance;
			Vector3 second = origin - normal * distance;

			double firstDistance = (first - point).Length;
			double secondDistance = (second - point).Length;

			if (firstDistance >= secondDistance)
				return second;

			return first;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static Vector3 IntersectRayPlane(Vector3 planePoint, Vector3 planeNormal, Vector3 rayOrigin, Vector3 rayDirection)
		{
			float numerator = Vector3.Dot(planeNormal, planePoint - rayOrigin);
			float denominator = Vector3.Dot(planeNormal, rayDirection);
			float t = 0f;

			// A ray parallel to the plane keeps t at 0, so rayOrigin is returned. Example: plane
			// y=0 with normal (0,1,0) and a ray from (0,5,0) along (0,-1,0) gives t 5 and the hit
			// (0,0,0).
			if (denominator != 0f)
				t = numerator / denominator;

			return rayOrigin + rayDirection * t;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static bool TryIntersectTriangle(Vector3 a, Vector3 b, Vector3 c, Vector3 p0, Vector3 dir, out Vector3 p)
		{
			double epsilon = 1e-06;

			p = Vector3.Zero;

			Vector3 e1 = b - a;

			Vector3 e2 = c - a;

			Vector3 h = Vector3.Cross(dir, e2);

			float det_e1_h = Vector3.Dot(e1, h);

			// A negative determinant is rejected as well as a near-zero one, so only one winding
			// counts as a hit. Swapping a and c can turn a miss into a hit.
			if (det_e1_h < epsilon)
				return false;

			Vector3 s = p0 - a;

			float u = Vector3.Dot(s, h);

			// u and v are the barycentric coordinates scaled by det_e1_h, so they are compared
			// against det_e1_h instead of 1.
			if (u < 0f || u > det_e1_h)
				return false;

			Vector3 qvec = Vector3.Cross(s, e1);

			float v = Vector3.Dot(dir, qvec);

			if (v < 0f || u + v > det_e1_h)
				return false;

			// t is the ray parameter. It is not range-checked, so a hit behind p0 also returns
			// true.
			float t = Vector3.Dot(e2, qvec) / det_e1_h;

			p = p0 + t * dir;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void RunIntersectionBenchmark()
		{

			var v1 = new Vector3(5f, 5f, 5f);
			var v2 = new Vector3(10f, 15f, 4f);
			var v3 = new Vector3(15f, 5f, 3f);
			var v4 = new Vector3(9f, 5f, -5f);
			var v5 = new Vector3(0.1f, 0.1f, 0.8f);

			DateTime dt = DateTime.Now;

			Vector3 ex = Vector3.Zero;

			// Each pass tests the same ray against both windings of one triangle, and wall-clock
			// time is measured around 10000 passes.
			for (int i = 0; i < 10000; i++)
			{
				TryIntersectTriangle(v1, v2, v3, v4, v5, out ex);
				Vector3 ex2 = Vector3.Zero;
				TryIntersectTriangle(v3, v2, v1, v4, v5, out ex2);
			}

			var ts = DateTime.Now - dt;
			_ = ts.TotalMilliseconds;
		}


		[MethodImpl(MethodImplOptions.NoInlining)] public static String FormatVector(this Vector3 v)
		{
			// N10 gives ten decimals plus the current culture's group and decimal separators, and
			// the three parts are joined with commas.
			return String.Format("{0},{1},{2}", v.X.ToString("N10"), v.Y.ToString("N10"), v.Z.ToString("N10"));
		}

	}
}
