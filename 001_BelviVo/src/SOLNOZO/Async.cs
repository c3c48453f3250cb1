/*
 * Converts between System.Drawing geometry types and the library's own point, rectangle and size
 * types, and memoizes functions of up to four arguments with thread-safe caches. It detects the
 * host operating system once, in a static constructor, and uses it to build a native-library
 * directory under a base directory. That directory is appended to a per-platform environment
 * variable with separators normalized. It also copies an object's instance fields into a struct
 * array by reflection, and wraps two qv1<byte> conversions.
 */
#nullable disable
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;

#region \Basics\Point.cs

namespace SOLNOZO
{
  public static class GeometryExtensions
  {
    #region Point extension

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IntPoint EC9(this Point point)
    {
      return new IntPoint(point.X, point.Y);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static VMo dCB(this PointF point)
    {
      return new VMo(point.X, point.Y);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Point vCZ(this IntPoint point)
    {
      return new Point(point.X, point.Y);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static PointF FCD(this VMo point)
    {
      return new PointF(point.X, point.Y);
    }

    #endregion

    #region Rectangle extension

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static PixelRect PCx(this Rectangle rectangle)
    {
      return new PixelRect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static QMT RCJ(this RectangleF rectangle)
    {
      return new QMT(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Rectangle dCr(this PixelRect rectangle)
    {
      // Height is read through GetHeight() rather than a field; the other three values are copied
      // directly.
      return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.GetHeight());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static RectangleF cC6(this QMT rectangle)
    {
      return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.bG1());
    }

    #endregion

    #region Size extension

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static UMB SCe(this Size size)
    {
      return new UMB(size.Width, size.Height);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bMh oCE(this SizeF size)
    {
      return new bMh(size.Width, size.Height);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Size kCu(this UMB size)
    {
      return new Size(size.Width, size.iG5());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SizeF oCc(this bMh size)
    {
      return new SizeF(size.Width, size.jGX());
    }

    #endregion
  }
}

#endregion

#region \Basics\Cache.cs

namespace SOLNOZO
{
  // Method result cache
  internal static class MemoizeHelpers
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Func<TResult> xl1<TResult>(Func<TResult> function)
    {
      // isThreadSafe true runs function at most once even under concurrent first calls; every
      // later call returns the same stored value, and an exception from function is cached and
      // rethrown on each call.
      Lazy<TResult> lazyValue = new Lazy<TResult>(function, true);
      return () => lazyValue.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Func<T, TResult> rls<T, TResult>(Func<T, TResult> function)
    {
      ConcurrentDictionary<T, TResult> cache = new ConcurrentDictionary<T, TResult>();
      // One entry per distinct argument, never evicted, so the cache grows with the number of
      // distinct inputs. Under a race GetOrAdd may call function more than once for a key, but
      // only one result is stored and returned. A null argument throws, because
      // ConcurrentDictionary rejects null keys.
      return (arg) => cache.GetOrAdd(arg, function);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Func<T1, T2, TResult> AlU<T1, T2, TResult>(Func<T1, T2, TResult> function)
    {
      ConcurrentDictionary<Tuple<T1, T2>, TResult> cache = new ConcurrentDictionary<Tuple<T1, T2>, TResult>();
      // Tuple keys compare their components structurally, so equal argument pairs share one entry,
      // and null components are allowed. The factory ignores its key parameter and calls function
      // with the captured arguments.
      return (arg1, arg2) => cache.GetOrAdd(Tuple.Create(arg1, arg2), ck => function(arg1, arg2));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Func<T1, T2, T3, TResult> rl7<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> function)
    {
      ConcurrentDictionary<Tuple<T1, T2, T3>, TResult> cache = new ConcurrentDictionary<Tuple<T1, T2, T3>, TResult>();
      return (arg1, arg2, arg3) => cache.GetOrAdd(Tuple.Create(arg1, arg2, arg3), ck => function(arg1, arg2, arg3));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Func<T1, T2, T3, T4, TResult> clq<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> function)
    {
      ConcurrentDictionary<Tuple<T1, T2, T3, T4>, TResult> cache = new ConcurrentDictionary<Tuple<T1, T2, T3, T4>, TResult>();
      return (arg1, arg2, arg3, arg4) => cache.GetOrAdd(Tuple.Create(arg1, arg2, arg3, arg4), ck => function(arg1, arg2, arg3, arg4));
    }
  }
}

#endregion

#region \Component\OS.cs

namespace SOLNOZO
{
  internal static class PlatformInfo
  {
    public enum OperatingSystemKind
    {
      Windows,
      Linux,
      MacOS
    }

    /// <summary>
    /// A Unix platform ID is reported as MacOS only when all four directories exist, otherwise as
    /// Linux; any ID other than Unix or MacOSX, including every Win32 variant, falls through to
    /// Windows.
    /// </summary>
    static PlatformInfo.OperatingSystemKind DetectPlatform()
    {
      PlatformID platform = Environment.OSVersion.Platform;
      if (platform == PlatformID.Unix)
      {
        if (Directory.Exists(p31.wPlS(33464)) && Directory.Exists(p31.wPlS(33494)) && Directory.Exists(p31.wPlS(33512)) && Directory.Exists(p31.wPlS(33528)))
          return PlatformInfo.OperatingSystemKind.MacOS;
        return PlatformInfo.OperatingSystemKind.Linux;
      }
      if (platform == PlatformID.MacOSX)
        return PlatformInfo.OperatingSystemKind.MacOS;
      return PlatformInfo.OperatingSystemKind.Windows;
    }

    private static PlatformInfo.OperatingSystemKind currentPlatform;
    public static PlatformInfo.OperatingSystemKind ClW()
    {
      return currentPlatform;
    }

    /// <summary>
    /// Detection runs once per process; ClW only returns this stored value, so a later change in
    /// the environment is not seen.
    /// </summary>
    static PlatformInfo()
    {
      currentPlatform = DetectPlatform();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IlM()
    {
      // Measures the current process's pointer width, so a 32-bit process on a 64-bit OS returns
      // false.
      return System.IntPtr.Size == 8;
    }

    public static void HlS(object path)
    {
      string variableName = "";
      PlatformInfo.OperatingSystemKind platform = ClW();
      if (platform == PlatformInfo.OperatingSystemKind.Windows) //Windows
        variableName = p31.wPlS(33548);
      else if (platform == PlatformInfo.OperatingSystemKind.Linux) //Linux
        variableName = p31.wPlS(33594);
      else if (platform == PlatformInfo.OperatingSystemKind.MacOS) //MacOS
        variableName = p31.wPlS(33560);

      // The path is cast to string inside olb, so a non-string argument throws
      // InvalidCastException.
      path = path.olb(Path.DirectorySeparatorChar.ToString());
      // Appends after a PathSeparator without removing duplicates, so each call adds the directory
      // again. If the variable is unset the result starts with a bare separator. The change
      // affects only the current process.
      Environment.SetEnvironmentVariable(variableName, Environment.GetEnvironmentVariable(variableName) + Path.PathSeparator.ToString() + path);
    }

    public static string Tlo(object baseDirectory)
    {
      // Layout is baseDirectory, then a fixed subfolder, then the enum name from ToString(), for
      // example "Linux". Only on Windows is a further subfolder added, chosen by IlM, so the
      // 32-bit and 64-bit directories differ there alone.
      string path = Path.Combine(Path.Combine((string)baseDirectory, p31.wPlS(33636)), ClW().ToString());
      if (ClW() == PlatformInfo.OperatingSystemKind.Windows)
        path = Path.Combine(path, IlM() ? p31.wPlS(33676) : p31.wPlS(33686));
      return path;
    }

    public static void Tlw()
    {
      // Registers the directory built for the application's base directory, using the platform
      // cached at startup.
      HlS(Tlo(AppDomain.CurrentDomain.BaseDirectory));
    }


    public static string FlF()
    {
      string platform = null;
      switch (ClW())
      {
        case PlatformInfo.OperatingSystemKind.Windows:
          platform = p31.wPlS(33696);
          break;
        case PlatformInfo.OperatingSystemKind.Linux:
          platform = p31.wPlS(33742);
          break;
        case PlatformInfo.OperatingSystemKind.MacOS:
          platform = p31.wPlS(33714);
          break;
        default:
          // Reached only if the stored value is outside the three named members, which
          // DetectPlatform never returns.
          platform = p31.wPlS(33764);
          break;
      }
      return platform;
    }

    /// <summary>
    /// Returns the supplied path with environment specific directory separators
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string LlG(this object path)
    {
      return path.olb(Path.DirectorySeparatorChar.ToString());
    }

    /// <summary>
    /// Returns the supplied path with the specified directory separators
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string olb(this object path, object seperator)
    {
      // The four replacements run in sequence, each on the output of the previous one, so a
      // separator inserted by an earlier step can be matched by a later pattern.
      return ((string)path).Replace(p31.wPlS(33774), (string)seperator)
        .Replace(p31.wPlS(29076), (string)seperator)
        .Replace(p31.wPlS(33782), (string)seperator)
        .Replace(p31.wPlS(29070), (string)seperator);
    }
  }
}

#endregion

#region \Component\ArrayExt.cs

namespace SOLNOZO
{
  public static class ArrayExtensions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TargetStruct[] ilr<TSource, TargetStruct>(this TSource source) where TSource : PgK where TargetStruct : struct
    {
      // ~Static sets every flag except Static, including Instance, Public, NonPublic and
      // DeclaredOnly. It therefore returns only instance fields declared on TSource itself, looked
      // up on the static type rather than the runtime type. GetFields does not promise an order,
      // so element positions are not guaranteed to follow declaration order.
      var fields = typeof(TSource).GetFields(~System.Reflection.BindingFlags.Static);
      var values = new TargetStruct[fields.Length];

      for (var i = 0; i < fields.Length; i++)
      {
        var value = fields[i].GetValue(source);
        // ChangeType needs an IConvertible value; a null field or an unconvertible type throws
        // instead of yielding a default struct.
        values[i] = (TargetStruct)System.Convert.ChangeType(value, typeof(TargetStruct));
      }

      return values;
    }
  }

  #region Array Helper

  public static class ArrayHelper
  {
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
    public static pgW<byte> mmC(this qv1<byte> source)
    {
      // Starts from a default pgW<byte> and returns whatever qv1<byte>.Mle leaves in it through
      // the ref parameter.
      var result = default(pgW<byte>);
      qv1<byte>.Mle(source, ref result);
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
    public static egO<byte> Mml(this qv1<byte> source)
    {
      // Same pattern as mmC, filled through qv1<byte>.Slc into a default egO<byte>.
      var result = default(egO<byte>);
      qv1<byte>.Slc(source, ref result);
      return result;
    }
  }
    #endregion
}

#endregion
