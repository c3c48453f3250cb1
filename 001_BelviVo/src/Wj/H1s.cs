/*
 * Converts two-dimensional arrays of the generic element types b14, D4b, O1c, L40 and H1K in two
 * ways: to another numeric depth of the same element type, or from one element type to another at
 * byte depth. Depth changes go to PixelArrayExtensions.SkH, with the source and target element
 * types as type arguments. Type changes go to Xp2.Kk2, or to Xp2.Wkx when a Hiu options value is
 * passed, along with an npK converter built from a static member of the source type. The dispatch
 * methods near the end test the runtime type of their argument, unwrap gp0 containers through
 * DpY.xby, and route to those converters, partly through four internal Object-typed helpers. The
 * class holds no fields, so its calls share no state here and need no order.
 */
using Eto.Drawing;
using QvwS;
using System;
using SkE;
using BmO;
using HMl;
using System.Collections.Concurrent;
using KSx;
using Vu3 = System.UInt32;
using SkE.DmK;
using SkE.FNZ;
using CustomExtensions.CoordinateSystems;
using CustomExtensions.CoordinateSystems.GeographicArea;
using UbC;
using TleFma.Errors;
using GiO;
using TleFma.Errors.BmB;
using TleFma.Errors.HMl;
using TleFma.Errors.BGl;
using TleFma.Errors.BqC;
using SkE.HiS;
using SkE.KKJ;
using SkE.D5o;
using SkE.FNl;
using SkE.bGr;
using SkE.cGe;
using SkE.Lon;
using SkE.JqY;
using SkE.F4X;
using SkE.ErY;
using SkE.HdO;
using SkE.Bkk;
using TDT = SkE.cYV;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Wj
{
    /// <summary>
    /// Every member is an extension on Object, so the compiler accepts any receiver; whether the
    /// argument really has the element type a method names is left to SkH, Kk2, Wkx or the runtime
    /// type tests below.
    /// </summary>
    public static class H1s
    {
        /// <summary>
        /// Depth family for b14. Each of the five methods fixes the source depth (byte, short, int
        /// or float, double) and lets TDepth pick the target, so ens&lt;float&gt; asks SkH for
        /// b14&lt;byte&gt; to b14&lt;float&gt;. The same five-method pattern repeats for D4b, O1c,
        /// L40 and H1K. NoInlining keeps each wrapper as its own method frame at run time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<TDepth>[,] ens<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<b14<byte>,b14<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<TDepth>[,] SnD<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<b14<short>,b14<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<TDepth>[,] VnU<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<b14<int>,b14<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<TDepth>[,] Inp<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<b14<float>,b14<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<TDepth>[,] Fnj<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<b14<double>,b14<TDepth>>(source);}
        /// <summary>
        /// Type change from b14&lt;byte&gt; to D4b&lt;byte&gt;: Kk2 receives the source and an npK
        /// delegate built from b14&lt;byte&gt;.Kny. Every type-change method below follows this
        /// shape, with the converter taken from a member of the source element type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] Knr(this Object source){return Xp2.Kk2<b14<byte>,D4b<byte>>(source,new npK<b14<byte>,D4b<byte>>(b14<byte>.Kny));}
        /// <summary>
        /// Same conversion and converter as Knr, but through Wkx so the Hiu options reach the
        /// conversion; each plain type-change method in this class has such a companion that takes
        /// options.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] qnP(this Object source,Hiu options){return Xp2.Wkx<b14<byte>,D4b<byte>>(source,new npK<b14<byte>,D4b<byte>>(b14<byte>.Kny),options);}
        /// <summary>
        /// b14&lt;byte&gt; to L40&lt;byte&gt; uses a different member of b14&lt;byte&gt;, AnV, so
        /// one source type carries a separate converter for each target type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<byte>[,] vn9(this Object source){return Xp2.Kk2<b14<byte>,L40<byte>>(source,new npK<b14<byte>,L40<byte>>(b14<byte>.AnV));}
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<byte>[,] bnh(this Object source,Hiu options){return Xp2.Wkx<b14<byte>,L40<byte>>(source,new npK<b14<byte>,L40<byte>>(b14<byte>.AnV),options);}
        /// <summary>
        /// The D4b depth family; mne, Onf and Cna after it are the only type changes here whose
        /// source is D4b&lt;byte&gt;, reaching L40, b14 and H1K respectively.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<TDepth>[,] anF<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<D4b<byte>,D4b<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<TDepth>[,] Lnl<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<D4b<short>,D4b<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<TDepth>[,] InA<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<D4b<int>,D4b<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<TDepth>[,] dnX<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<D4b<float>,D4b<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<TDepth>[,] Inu<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<D4b<double>,D4b<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<byte>[,] mne(this Object source){return Xp2.Kk2<D4b<byte>,L40<byte>>(source,new npK<D4b<byte>,L40<byte>>(D4b<byte>.wQq));}
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<byte>[,] gn8(this Object source,Hiu options){return Xp2.Wkx<D4b<byte>,L40<byte>>(source,new npK<D4b<byte>,L40<byte>>(D4b<byte>.wQq),options);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<byte>[,] Onf(this Object source){return Xp2.Kk2<D4b<byte>,b14<byte>>(source,new npK<D4b<byte>,b14<byte>>(D4b<byte>.KQc));}
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<byte>[,] vnT(this Object source,Hiu options){return Xp2.Wkx<D4b<byte>,b14<byte>>(source,new npK<D4b<byte>,b14<byte>>(D4b<byte>.KQc),options);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static H1K<byte>[,] Cna(this Object source){return Xp2.Kk2<D4b<byte>,H1K<byte>>(source,new npK<D4b<byte>,H1K<byte>>(D4b<byte>.AQH));}
        [MethodImpl(MethodImplOptions.NoInlining)]public static H1K<byte>[,] xni(this Object source,Hiu options){return Xp2.Wkx<D4b<byte>,H1K<byte>>(source,new npK<D4b<byte>,H1K<byte>>(D4b<byte>.AQH),options);}
        /// <summary>
        /// O1c has a depth family but only one type change, to D4b&lt;byte&gt; through onY; no
        /// method in this class converts into O1c from another element type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static O1c<TDepth>[,] tnv<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<O1c<byte>,O1c<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static O1c<TDepth>[,] tn1<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<O1c<short>,O1c<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static O1c<TDepth>[,] NnE<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<O1c<int>,O1c<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static O1c<TDepth>[,] rnK<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<O1c<float>,O1c<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static O1c<TDepth>[,] nnL<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<O1c<double>,O1c<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] Cn6(this Object source){return Xp2.Kk2<O1c<byte>,D4b<byte>>(source,new npK<O1c<byte>,D4b<byte>>(O1c<byte>.onY));}
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] xnG(this Object source,Hiu options){return Xp2.Wkx<O1c<byte>,D4b<byte>>(source,new npK<O1c<byte>,D4b<byte>>(O1c<byte>.onY),options);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<TDepth>[,] unw<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<L40<byte>,L40<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<TDepth>[,] Xno<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<L40<short>,L40<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<TDepth>[,] Fn4<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<L40<int>,L40<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<TDepth>[,] tnB<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<L40<float>,L40<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<TDepth>[,] Png<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<L40<double>,L40<TDepth>>(source);}
        /// <summary>
        /// L40&lt;byte&gt; converts through gQ9 to D4b or through OQh to b14; In0 also backs the
        /// internal L40ToD4b helper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] In0(this Object source){return Xp2.Kk2<L40<byte>,D4b<byte>>(source,new npK<L40<byte>,D4b<byte>>(L40<byte>.gQ9));}
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] EnS(this Object source,Hiu options){return Xp2.Wkx<L40<byte>,D4b<byte>>(source,new npK<L40<byte>,D4b<byte>>(L40<byte>.gQ9),options);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<byte>[,] HnM(this Object source){return Xp2.Kk2<L40<byte>,b14<byte>>(source,new npK<L40<byte>,b14<byte>>(L40<byte>.OQh));}
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<byte>[,] dnt(this Object source,Hiu options){return Xp2.Wkx<L40<byte>,b14<byte>>(source,new npK<L40<byte>,b14<byte>>(L40<byte>.OQh),options);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static H1K<TDepth>[,] YnR<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<H1K<byte>,H1K<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static H1K<TDepth>[,] ln2<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<H1K<short>,H1K<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static H1K<TDepth>[,] Snx<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<H1K<int>,H1K<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static H1K<TDepth>[,] enZ<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<H1K<float>,H1K<TDepth>>(source);}
        [MethodImpl(MethodImplOptions.NoInlining)]public static H1K<TDepth>[,] Knz<TDepth>(this Object source) where TDepth:struct{return PixelArrayExtensions.SkH<H1K<double>,H1K<TDepth>>(source);}
        /// <summary>
        /// H1K&lt;byte&gt; converts only to D4b&lt;byte&gt;, via ynq, and Cna and xni are the only
        /// type changes that produce H1K.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] FkN(this Object source){return Xp2.Kk2<H1K<byte>,D4b<byte>>(source,new npK<H1K<byte>,D4b<byte>>(H1K<byte>.ynq));}
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] pkI(this Object source,Hiu options){return Xp2.Wkx<H1K<byte>,D4b<byte>>(source,new npK<H1K<byte>,D4b<byte>>(H1K<byte>.ynq),options);}
        /// <summary>
        /// Unwraps a gp0 container and returns its contents as D4b&lt;byte&gt;[,]. DpY.xby pulls
        /// out the array for the matching element type; a D4b container is returned without
        /// conversion, while b14 or L40 contents go through the internal helpers. For example, a
        /// gp0&lt;L40&lt;byte&gt;&gt; is unwrapped to L40&lt;byte&gt;[,], then passed to L40ToD4b,
        /// then to In0, and finally to Kk2 with L40&lt;byte&gt;.gQ9.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] qk3(this Object source){
            // The tests run in order and the first match wins; the as cast back from the
            // Object-typed helper gives null only if the helper's result is null or not a
            // D4b<byte>[,].
            if(source is gp0<b14<byte>>)return B14ToD4b(DpY.xby<b14<byte>>((gp0<b14<byte>>)source)) as D4b<byte>[,];
            if(source is gp0<D4b<byte>>)return DpY.xby<D4b<byte>>((gp0<D4b<byte>>)source);
            if(source is gp0<L40<byte>>)return L40ToD4b(DpY.xby<L40<byte>>((gp0<L40<byte>>)source)) as D4b<byte>[,];
            // A null source, or a container of any other element type such as gp0<O1c<byte>> or
            // gp0<H1K<byte>>, matches no test and yields null instead of an exception.
            return null;}
        /// <summary>
        /// L40 counterpart of qk3; the b14 branch calls vn9 directly, which is the same call
        /// B14ToL40 makes, so its result needs no cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<byte>[,] qky(this Object source){
            if(source is gp0<b14<byte>>)return vn9(DpY.xby<b14<byte>>((gp0<b14<byte>>)source));
            if(source is gp0<D4b<byte>>)return D4bToL40(DpY.xby<D4b<byte>>((gp0<D4b<byte>>)source)) as L40<byte>[,];
            if(source is gp0<L40<byte>>)return DpY.xby<L40<byte>>((gp0<L40<byte>>)source);
            return null;}
        /// <summary>
        /// b14 counterpart of qk3; the D4b and L40 branches call Onf and HnM directly, since there
        /// is no internal Object-typed helper for conversions into b14.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<byte>[,] dkV(this Object source){
            if(source is gp0<D4b<byte>>)return Onf(DpY.xby<D4b<byte>>((gp0<D4b<byte>>)source));
            if(source is gp0<b14<byte>>)return DpY.xby<b14<byte>>((gp0<b14<byte>>)source);
            if(source is gp0<L40<byte>>)return HnM(DpY.xby<L40<byte>>((gp0<L40<byte>>)source));
            return null;}
        /// <summary>
        /// Works like qk3 but on bare arrays instead of gp0 containers, so callers holding either
        /// form can bring it to D4b&lt;byte&gt;[,].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static D4b<byte>[,] kkc(this Object source){
            // An array that already has the target type is returned as the same reference, not a
            // copy, so writes to the result change the caller's array.
            if(source is D4b<byte>[,])return source as D4b<byte>[,];
            if(source is b14<byte>[,])return B14ToD4b(source as b14<byte>[,]) as D4b<byte>[,];
            if(source is L40<byte>[,])return L40ToD4b(source as L40<byte>[,]) as D4b<byte>[,];
            // Any other argument, including null or an O1c or H1K array, returns null.
            return null;}
        /// <summary>
        /// Bare-array version of qky: an L40 array comes back unchanged, while b14 and D4b arrays
        /// are converted through B14ToL40 and D4bToL40.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static L40<byte>[,] Vkq(this Object source){
            if(source is L40<byte>[,])return source as L40<byte>[,];
            if(source is b14<byte>[,])return B14ToL40(source as b14<byte>[,]) as L40<byte>[,];
            if(source is D4b<byte>[,])return D4bToL40(source as D4b<byte>[,]) as L40<byte>[,];
            return null;}
        /// <summary>
        /// Bare-array version of dkV: the first branch returns the caller's own b14 array, the
        /// others convert through Onf or HnM, and unmatched input returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public static b14<byte>[,] qkO(this Object source){
            if(source is b14<byte>[,])return source as b14<byte>[,];
            if(source is D4b<byte>[,])return Onf(source as D4b<byte>[,]) as b14<byte>[,];
            if(source is L40<byte>[,])return HnM(source as L40<byte>[,]) as b14<byte>[,];
            return null;}
        /// <summary>
        /// The internal helpers take and return Object, and each forwards to one type-change
        /// method: L40ToD4b to In0, B14ToD4b to Knr, D4bToL40 to mne and B14ToL40 to vn9. Callers
        /// cast the result back with as.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]internal static Object L40ToD4b(Object source){return In0(source as Object);}
        [MethodImpl(MethodImplOptions.NoInlining)]internal static Object B14ToD4b(Object source){return Knr(source as Object);}
        [MethodImpl(MethodImplOptions.NoInlining)]internal static Object D4bToL40(Object source){return mne(source as Object);}
        [MethodImpl(MethodImplOptions.NoInlining)]internal static Object B14ToL40(Object source){return vn9(source as Object);}
    }
}
