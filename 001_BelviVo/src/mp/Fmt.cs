/*
 * Defines two three-component pixel structs, generic over a value-type component, and a static
 * class of extension methods that convert two-dimensional pixel arrays between formats. For byte
 * components, Y0h converts to OFH through integer hue/saturation/value sector arithmetic, and E0l
 * converts by copying its fields in order. Same-format conversions that only change the component
 * type go through PixelArrayExtensions.W9a. Byte-to-byte format changes go through gnr.e9B or
 * gnr.h9A, which receive a per-pixel Lnh delegate. The dispatch methods near the end test the
 * runtime type of their input, either a bnK wrapper or a raw array. They then return it as is,
 * convert it through one of the internal helpers, or return null.
 */
using System.Runtime.CompilerServices;

namespace mp
{
/// <summary>
/// Three-component pixel whose components eIo reads as follows when it is Y0h&lt;byte&gt;: fIm is
/// hue in half-degree units, VIa is saturation and jIF is value, both on a 0 to 255 scale.
/// </summary>
public struct Y0h<L0G>:c0o<L0G>,q0x,L0v,H0P<L0G> where L0G:struct
{
  public L0G fIm;

  public L0G VIa;

  public L0G jIF;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public Y0h(L0G O0E,L0G M0y,L0G q0d)
  {
    A6T.UDGQfz();
    this.fIm = O0E;
    this.VIa = M0y;
    this.jIF = q0d;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public override string ToString()
  {
    return string.Format(B6X.rmQz(39240),this.fIm,this.VIa,this.jIF);
  }

  /// <summary>
  /// Writes the converted components into b by reference rather than returning a new struct. It has
  /// the delegate shape that the gnr converters in Q02 take, and L0c.oI1 wraps it for single
  /// pixels.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.AggressiveInlining)]
  public static void eIo(Y0h<byte> a,ref OFH<byte> b)
  {
    // Zero saturation means no colour, so all three outputs take the value jIF and the hue is
    // ignored.
    if(a.VIa==0)
    {
      b.suh=a.jIF;
      b.cuW=a.jIF;
      b.Pu2=a.jIF;
    }
    else
    {
      // Doubling gives hue in degrees. fIm can go up to 255, so hue can reach 510 and sector can
      // reach 8.
      int hue=a.fIm*2;
      int sector=hue/60;
      int offset=hue%60;
      // The largest product is 255*255=65025, which fits in int. The subtractions below never go
      // below zero, so the byte casts do not wrap.
      int span=a.jIF*a.VIa;
      // span/255 is divided first, which truncates, and only then scaled by offset. Example:
      // fIm=45, VIa=255, jIF=200 gives hue=90, sector=1, offset=30 and span/255=200. That yields
      // low=0 and falling=200-200*30/60=100. Case 1 then outputs suh=100, cuW=200, Pu2=0.
      byte low=(byte)(a.jIF-span/255);
      byte falling=(byte)(a.jIF-span/255*offset/60);
      byte rising=(byte)(a.jIF-span/255*(60-offset)/60);
      // Each 60-degree sector keeps one output at jIF and one at low, and sets the third to rising
      // or falling. Any sector of 5 or more lands in default, so fIm values of 150 to 255 all use
      // the final sector's pattern.
      switch(sector)
      {
        case 0:
        {
          b.suh=a.jIF;
          b.cuW=rising;
          b.Pu2=low;
          break;
        }
        case 1:
        {
          b.suh=falling;
          b.cuW=a.jIF;
          b.Pu2=low;
          break;
        }
        case 2:
        {
          b.suh=low;
          b.cuW=a.jIF;
          b.Pu2=rising;
          break;
        }
        case 3:
        {
          b.suh=low;
          b.cuW=falling;
          b.Pu2=a.jIF;
          break;
        }
        case 4:
        {
          b.suh=rising;
          b.cuW=low;
          b.Pu2=a.jIF;
          break;
        }
        default:
        {
          b.suh=a.jIF;
          b.cuW=low;
          b.Pu2=falling;
          break;
        }
      }
    }
  }
}
/// <summary>
/// Single-pixel form of Y0h&lt;byte&gt;.eIo. It starts from a default OFH and fills it through the
/// ref parameter.
/// </summary>
public static class L0c
{
  [MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.AggressiveInlining)]
  public static OFH<byte> oI1(this Y0h<byte> a)
  {
    OFH<byte> result=default(OFH<byte>);
    Y0h<byte>.eIo(a,ref result);
    return result;
  }
}
/// <summary>
/// Three-component pixel whose byte form converts to OFH by direct copy. gIQ goes to suh, qIu to
/// cuW and HII to Pu2.
/// </summary>
public struct E0l<m0B>:c0o<m0B>,q0x,L0v,H0P<m0B> where m0B:struct
{
  public m0B gIQ;

  public m0B qIu;

  public m0B HII;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public E0l(m0B M0w,m0B b0Z,m0B w0W)
  {
    A6T.UDGQfz();
    this.gIQ=M0w;
    this.qIu=b0Z;
    this.HII=w0W;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public override string ToString()
  {
    return string.Format(B6X.rmQz(39288),this.gIQ,this.qIu,this.HII);
  }

  /// <summary>
  /// No scaling or reordering happens, so each output byte equals the matching input byte.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.AggressiveInlining)]
  public static void AIk(E0l<byte> a,ref OFH<byte> b)
  {
    b.suh=a.gIQ;
    b.cuW=a.qIu;
    b.Pu2=a.HII;
  }
}
public static class Q02
{
  /// <summary>
  /// The methods in this class that call PixelArrayExtensions.W9a change only the element's numeric type and keep
  /// the pixel format. The methods that call gnr pass a per-pixel converter for byte pixels
  /// instead.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<q0Q>[,] GIh<q0Q>(this object a) where q0Q:struct
  {
    return PixelArrayExtensions.W9a<z0b<byte>,z0b<q0Q>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<S0s>[,] hIq<S0s>(this object a) where S0s:struct
  {
    return PixelArrayExtensions.W9a<z0b<short>,z0b<S0s>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<V0S>[,] EIv<V0S>(this object a) where V0S:struct
  {
    return PixelArrayExtensions.W9a<z0b<int>,z0b<V0S>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<M0K>[,] uIV<M0K>(this object a) where M0K:struct
  {
    return PixelArrayExtensions.W9a<z0b<float>,z0b<M0K>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<g0A>[,] MIe<g0A>(this object a) where g0A:struct
  {
    return PixelArrayExtensions.W9a<z0b<double>,z0b<g0A>>(a);
  }

  /// <summary>
  /// Converts a z0b&lt;byte&gt; array to OFH&lt;byte&gt; by passing z0b&lt;byte&gt;.RuK per pixel
  /// to gnr.e9B. The paired YIL passes the same delegate to gnr.h9A together with the extra hfW
  /// argument. The same pairing holds for every e9B/h9A pair below.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] QIj(this object a)
  {
    return gnr.e9B<z0b<byte>,OFH<byte>>(a,new Lnh<z0b<byte>,OFH<byte>>(z0b<byte>.RuK));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] YIL(this object a,hfW b)
  {
    return gnr.h9A<z0b<byte>,OFH<byte>>(a,new Lnh<z0b<byte>,OFH<byte>>(z0b<byte>.RuK),b);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<byte>[,] WIw(this object a)
  {
    return gnr.e9B<z0b<byte>,FFS<byte>>(a,new Lnh<z0b<byte>,FFS<byte>>(z0b<byte>.wuO));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<byte>[,] uI7(this object a,hfW b)
  {
    return gnr.h9A<z0b<byte>,FFS<byte>>(a,new Lnh<z0b<byte>,FFS<byte>>(z0b<byte>.wuO),b);
  }

  /// <summary>
  /// Same pattern for OFH. Each of the five methods fixes the source element type (byte, short,
  /// int, float or double) and leaves the target component type to the caller.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<p0u>[,] jI3<p0u>(this object a) where p0u:struct
  {
    return PixelArrayExtensions.W9a<OFH<byte>,OFH<p0u>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<t0t>[,] hIc<t0t>(this object a) where t0t:struct
  {
    return PixelArrayExtensions.W9a<OFH<short>,OFH<t0t>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<K03>[,] eIN<K03>(this object a) where K03:struct
  {
    return PixelArrayExtensions.W9a<OFH<int>,OFH<K03>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<a0T>[,] nIJ<a0T>(this object a) where a0T:struct
  {
    return PixelArrayExtensions.W9a<OFH<float>,OFH<a0T>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<W05>[,] TIR<W05>(this object a) where W05:struct
  {
    return PixelArrayExtensions.W9a<OFH<double>,OFH<W05>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<byte>[,] wIP(this object a)
  {
    return gnr.e9B<OFH<byte>,FFS<byte>>(a,new Lnh<OFH<byte>,FFS<byte>>(OFH<byte>.Ruo));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<byte>[,] fIS(this object a,hfW b)
  {
    return gnr.h9A<OFH<byte>,FFS<byte>>(a,new Lnh<OFH<byte>,FFS<byte>>(OFH<byte>.Ruo),b);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<byte>[,] rI4(this object a)
  {
    return gnr.e9B<OFH<byte>,z0b<byte>>(a,new Lnh<OFH<byte>,z0b<byte>>(OFH<byte>.cQz));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<byte>[,] DIH(this object a,hfW b)
  {
    return gnr.h9A<OFH<byte>,z0b<byte>>(a,new Lnh<OFH<byte>,z0b<byte>>(OFH<byte>.cQz),b);
  }

  /// <summary>
  /// Goes from OFH&lt;byte&gt; to Y0h&lt;byte&gt; through OFH&lt;byte&gt;.sua, the opposite
  /// direction to the Y0h&lt;byte&gt;.eIo converters further down.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Y0h<byte>[,] kI5(this object a)
  {
    return gnr.e9B<OFH<byte>,Y0h<byte>>(a,new Lnh<OFH<byte>,Y0h<byte>>(OFH<byte>.sua));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Y0h<byte>[,] UIU(this object a,hfW b)
  {
    return gnr.h9A<OFH<byte>,Y0h<byte>>(a,new Lnh<OFH<byte>,Y0h<byte>>(OFH<byte>.sua),b);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static E0l<q0z>[,] vIX<q0z>(this object a) where q0z:struct
  {
    return PixelArrayExtensions.W9a<E0l<byte>,E0l<q0z>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static E0l<ibm>[,] RIG<ibm>(this object a) where ibm:struct
  {
    return PixelArrayExtensions.W9a<E0l<short>,E0l<ibm>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static E0l<Bbp>[,] JIb<Bbp>(this object a) where Bbp:struct
  {
    return PixelArrayExtensions.W9a<E0l<int>,E0l<Bbp>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static E0l<qb4>[,] EI6<qb4>(this object a) where qb4:struct
  {
    return PixelArrayExtensions.W9a<E0l<float>,E0l<qb4>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static E0l<mbD>[,] nIf<mbD>(this object a) where mbD:struct
  {
    return PixelArrayExtensions.W9a<E0l<double>,E0l<mbD>>(a);
  }

  /// <summary>
  /// The only byte format change for E0l in this class is to OFH. It uses E0l&lt;byte&gt;.AIk, so
  /// the components are copied unchanged.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] UIt(this object a)
  {
    return gnr.e9B<E0l<byte>,OFH<byte>>(a,new Lnh<E0l<byte>,OFH<byte>>(E0l<byte>.AIk));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] xIC(this object a,hfW b)
  {
    return gnr.h9A<E0l<byte>,OFH<byte>>(a,new Lnh<E0l<byte>,OFH<byte>>(E0l<byte>.AIk),b);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<dbF>[,] YIZ<dbF>(this object a) where dbF:struct
  {
    return PixelArrayExtensions.W9a<FFS<byte>,FFS<dbF>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<Lb0>[,] jIM<Lb0>(this object a) where Lb0:struct
  {
    return PixelArrayExtensions.W9a<FFS<short>,FFS<Lb0>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<Obb>[,] hIy<Obb>(this object a) where Obb:struct
  {
    return PixelArrayExtensions.W9a<FFS<int>,FFS<Obb>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<Ebn>[,] zIE<Ebn>(this object a) where Ebn:struct
  {
    return PixelArrayExtensions.W9a<FFS<float>,FFS<Ebn>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<bbf>[,] VID<bbf>(this object a) where bbf:struct
  {
    return PixelArrayExtensions.W9a<FFS<double>,FFS<bbf>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] yI8(this object a)
  {
    return gnr.e9B<FFS<byte>,OFH<byte>>(a,new Lnh<FFS<byte>,OFH<byte>>(FFS<byte>.Tuw));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] RIn(this object a,hfW b)
  {
    return gnr.h9A<FFS<byte>,OFH<byte>>(a,new Lnh<FFS<byte>,OFH<byte>>(FFS<byte>.Tuw),b);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<byte>[,] yIY(this object a)
  {
    return gnr.e9B<FFS<byte>,z0b<byte>>(a,new Lnh<FFS<byte>,z0b<byte>>(FFS<byte>.xu7));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<byte>[,] dId(this object a,hfW b)
  {
    return gnr.h9A<FFS<byte>,z0b<byte>>(a,new Lnh<FFS<byte>,z0b<byte>>(FFS<byte>.xu7),b);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Y0h<Db8>[,] JIT<Db8>(this object a) where Db8:struct
  {
    return PixelArrayExtensions.W9a<Y0h<byte>,Y0h<Db8>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Y0h<mb6>[,] iIB<mb6>(this object a) where mb6:struct
  {
    return PixelArrayExtensions.W9a<Y0h<short>,Y0h<mb6>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Y0h<MbL>[,] eIA<MbL>(this object a) where MbL:struct
  {
    return PixelArrayExtensions.W9a<Y0h<int>,Y0h<MbL>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Y0h<xbJ>[,] MIs<xbJ>(this object a) where xbJ:struct
  {
    return PixelArrayExtensions.W9a<Y0h<float>,Y0h<xbJ>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static Y0h<Qbh>[,] wIr<Qbh>(this object a) where Qbh:struct
  {
    return PixelArrayExtensions.W9a<Y0h<double>,Y0h<Qbh>>(a);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] jIi(this object a)
  {
    return gnr.e9B<Y0h<byte>,OFH<byte>>(a,new Lnh<Y0h<byte>,OFH<byte>>(Y0h<byte>.eIo));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] aIg(this object a,hfW b)
  {
    return gnr.h9A<Y0h<byte>,OFH<byte>>(a,new Lnh<Y0h<byte>,OFH<byte>>(Y0h<byte>.eIo),b);
  }

  /// <summary>
  /// Accepts an object that may be a bnK wrapper of FFS, OFH or z0b byte pixels. fnE.e9K extracts
  /// the array, and the wrapper type decides which conversion to OFH runs. Null input, or a wrapper
  /// of any other pixel type such as E0l or Y0h, matches no branch and returns null.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] NIl(this object a)
  {
    if(a is bnK<FFS<byte>>)
    {
      return (OFH<byte>[,])Q02.FfsToOfh(fnE.e9K<FFS<byte>>(a as bnK<FFS<byte>>));
    }
    if(a is bnK<OFH<byte>>)
    {
      return fnE.e9K<OFH<byte>>(a as bnK<OFH<byte>>);
    }
    if(a is bnK<z0b<byte>>)
    {
      return (OFH<byte>[,])Q02.Z0bToOfh(fnE.e9K<z0b<byte>>(a as bnK<z0b<byte>>));
    }
    return null;
  }

  /// <summary>
  /// Works like NIl, but the target is FFS&lt;byte&gt;. For an FFS wrapper, only fnE.e9K runs and
  /// no conversion happens.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<byte>[,] kIK(this object a)
  {
    if(a is bnK<FFS<byte>>)
    {
      return fnE.e9K<FFS<byte>>(a as bnK<FFS<byte>>);
    }
    if(a is bnK<OFH<byte>>)
    {
      return (FFS<byte>[,])Q02.OfhToFfs(fnE.e9K<OFH<byte>>(a as bnK<OFH<byte>>));
    }
    if(a is bnK<z0b<byte>>)
    {
      return (FFS<byte>[,])Q02.Z0bToFfs(fnE.e9K<z0b<byte>>(a as bnK<z0b<byte>>));
    }
    return null;
  }

  /// <summary>
  /// Works like NIl, but the target is z0b&lt;byte&gt;. For a z0b wrapper, the extracted array is
  /// returned without conversion.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<byte>[,] xIO(this object a)
  {
    if(a is bnK<FFS<byte>>)
    {
      return (z0b<byte>[,])Q02.FfsToZ0b(fnE.e9K<FFS<byte>>(a as bnK<FFS<byte>>));
    }
    if(a is bnK<OFH<byte>>)
    {
      return (z0b<byte>[,])Q02.OfhToZ0b(fnE.e9K<OFH<byte>>(a as bnK<OFH<byte>>));
    }
    if(a is bnK<z0b<byte>>)
    {
      return fnE.e9K<z0b<byte>>(a as bnK<z0b<byte>>);
    }
    return null;
  }

  /// <summary>
  /// Handles raw arrays rather than bnK wrappers. When a is already OFH&lt;byte&gt;[,], the cast
  /// returns the same array instance, so the caller shares it instead of receiving a new one. Any
  /// other element type, or null, gives null.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OFH<byte>[,] DIz(this object a)
  {
    if(a is FFS<byte>[,])
    {
      return (OFH<byte>[,])Q02.FfsToOfh((FFS<byte>[,])a);
    }
    if(a is OFH<byte>[,])
    {
      return (OFH<byte>[,])a;
    }
    if(a is z0b<byte>[,])
    {
      return (OFH<byte>[,])Q02.Z0bToOfh((z0b<byte>[,])a);
    }
    return null;
  }

  /// <summary>
  /// FFS&lt;byte&gt; counterpart of DIz. An FFS&lt;byte&gt;[,] input comes back as the same
  /// instance.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static FFS<byte>[,] s9o(this object a)
  {
    if(a is FFS<byte>[,])
    {
      return (FFS<byte>[,])a;
    }
    if(a is OFH<byte>[,])
    {
      return (FFS<byte>[,])Q02.OfhToFfs((OFH<byte>[,])a);
    }
    if(a is z0b<byte>[,])
    {
      return (FFS<byte>[,])Q02.Z0bToFfs((z0b<byte>[,])a);
    }
    return null;
  }

  /// <summary>
  /// z0b&lt;byte&gt; counterpart of DIz. It tests the target type first, and an input already of
  /// that type is returned as the same instance.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static z0b<byte>[,] r9m(this object a)
  {
    if(a is z0b<byte>[,])
    {
      return (z0b<byte>[,])a;
    }
    if(a is FFS<byte>[,])
    {
      return (z0b<byte>[,])Q02.FfsToZ0b((FFS<byte>[,])a);
    }
    if(a is OFH<byte>[,])
    {
      return (z0b<byte>[,])Q02.OfhToZ0b((OFH<byte>[,])a);
    }
    return null;
  }

  /// <summary>
  /// These helpers return object, so the dispatch methods above cast the result back to the array
  /// type. FfsToOfh runs yI8 (FFS.Tuw per pixel), Z0bToOfh runs QIj, OfhToFfs runs wIP, Z0bToFfs
  /// runs WIw, OfhToZ0b runs rI4 and FfsToZ0b runs yIY. All of them use the e9B path, which takes
  /// no hfW argument.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  internal static object FfsToOfh(object a)
  {
    return a.yI8();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  internal static object Z0bToOfh(object a)
  {
    return a.QIj();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  internal static object OfhToFfs(object a)
  {
    return a.wIP();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  internal static object Z0bToFfs(object a)
  {
    return a.WIw();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  internal static object OfhToZ0b(object a)
  {
    return a.rI4();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  internal static object FfsToZ0b(object a)
  {
    return a.yIY();
  }
}
}
