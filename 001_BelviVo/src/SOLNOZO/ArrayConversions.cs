/*
 * Extension methods on object that turn two-dimensional arrays of one generic element wrapper
 * (pgW, qv1, Hvt, WgV, egO) into arrays of another. One set keeps the wrapper and changes only its
 * type argument: each passes a fixed source argument (byte, short, int, float or double) and the
 * caller's TDepth to JWA.Bpc. A second set changes the wrapper at byte depth by handing uG6.O3i,
 * or uG6.R39 when a PixelRect is given, an XGO built from a static member of the source wrapper
 * type. A third set accepts either a KGt container or a bare array of pgW, qv1 or Hvt byte
 * elements, tests which one it has, and routes it through the byte-depth converters. The
 * dispatchers return null when nothing matches.
 */
namespace SOLNOZO
{
	/// <summary>
	/// Every member is marked NoInlining, so the JIT keeps each one as its own call rather than
	/// folding it into callers. Because all members extend object, the compiler cannot reject a
	/// wrong source type; a mismatch is only found by the callee at run time.
	/// </summary>
	public static class ArrayConversions
	{
		/// <summary>
		/// The generic depth group for pgW starts here. The method name fixes the source argument
		/// (byte here, then short, int, float, double) and the caller picks the target through
		/// TDepth, which must be a value type. For example, WpH&lt;float&gt;(x) reads x as
		/// pgW&lt;byte&gt; and asks JWA.Bpc for a pgW&lt;float&gt;[,].
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<TDepth>[,] WpH<TDepth>(this object source) where TDepth : struct => JWA.Bpc<pgW<byte>, pgW<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<TDepth>[,] KpC<TDepth>(this object source) where TDepth : struct => JWA.Bpc<pgW<short>, pgW<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<TDepth>[,] Apl<TDepth>(this object source) where TDepth : struct => JWA.Bpc<pgW<int>, pgW<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<TDepth>[,] gpm<TDepth>(this object source) where TDepth : struct => JWA.Bpc<pgW<float>, pgW<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<TDepth>[,] Gpp<TDepth>(this object source) where TDepth : struct => JWA.Bpc<pgW<double>, pgW<TDepth>>(source);
		/// <summary>
		/// Byte-depth wrapper change without a region: the static pgW&lt;byte&gt;.omr is wrapped in
		/// an XGO delegate and uG6.O3i applies it to the source to build a qv1&lt;byte&gt;[,]. Each
		/// call builds a new XGO, because the delegate is not cached.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] Pp3(this object source) => uG6.O3i<pgW<byte>, qv1<byte>>(source, new XGO<pgW<byte>, qv1<byte>>(pgW<byte>.omr));
		/// <summary>
		/// Same conversion as Pp3, but the PixelRect is forwarded to uG6.R39 as a third argument.
		/// The PixelRect overloads that follow use this same pairing with R39.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] Spv(this object source, PixelRect options) => uG6.R39<pgW<byte>, qv1<byte>>(source, new XGO<pgW<byte>, qv1<byte>>(pgW<byte>.omr), options);
		/// <summary>
		/// Uses pgW&lt;byte&gt;.vm6 rather than omr, so pgW can reach both qv1 and Hvt directly.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<byte>[,] spT(this object source) => uG6.O3i<pgW<byte>, Hvt<byte>>(source, new XGO<pgW<byte>, Hvt<byte>>(pgW<byte>.vm6));
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<byte>[,] xpV(this object source, PixelRect options) => uG6.R39<pgW<byte>, Hvt<byte>>(source, new XGO<pgW<byte>, Hvt<byte>>(pgW<byte>.vm6), options);
		/// <summary>
		/// Depth group for qv1. It mirrors the pgW group above: one method per fixed source
		/// argument, all forwarding to JWA.Bpc.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<TDepth>[,] gpS<TDepth>(this object source) where TDepth : struct => JWA.Bpc<qv1<byte>, qv1<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<TDepth>[,] epo<TDepth>(this object source) where TDepth : struct => JWA.Bpc<qv1<short>, qv1<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<TDepth>[,] Wpw<TDepth>(this object source) where TDepth : struct => JWA.Bpc<qv1<int>, qv1<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<TDepth>[,] RpF<TDepth>(this object source) where TDepth : struct => JWA.Bpc<qv1<float>, qv1<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<TDepth>[,] MpG<TDepth>(this object source) where TDepth : struct => JWA.Bpc<qv1<double>, qv1<TDepth>>(source);
		/// <summary>
		/// qv1 has three outgoing byte-depth conversions, to Hvt, pgW and egO, each backed by its
		/// own static member (FlE, Mle, Slc). Epb is also reached from BpE and ConvertQv1ToHvt.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<byte>[,] Epb(this object source) => uG6.O3i<qv1<byte>, Hvt<byte>>(source, new XGO<qv1<byte>, Hvt<byte>>(qv1<byte>.FlE));
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<byte>[,] MpW(this object source, PixelRect options) => uG6.R39<qv1<byte>, Hvt<byte>>(source, new XGO<qv1<byte>, Hvt<byte>>(qv1<byte>.FlE), options);
		/// <summary>
		/// dp5 is called directly by ypu and through ConvertQv1ToPgw by np6.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<byte>[,] dp5(this object source) => uG6.O3i<qv1<byte>, pgW<byte>>(source, new XGO<qv1<byte>, pgW<byte>>(qv1<byte>.Mle));
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<byte>[,] mpK(this object source, PixelRect options) => uG6.R39<qv1<byte>, pgW<byte>>(source, new XGO<qv1<byte>, pgW<byte>>(qv1<byte>.Mle), options);
		/// <summary>
		/// qv1 is the only wrapper shown with a direct conversion into egO.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static egO<byte>[,] IpM(this object source) => uG6.O3i<qv1<byte>, egO<byte>>(source, new XGO<qv1<byte>, egO<byte>>(qv1<byte>.Slc));
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static egO<byte>[,] LpQ(this object source, PixelRect options) => uG6.R39<qv1<byte>, egO<byte>>(source, new XGO<qv1<byte>, egO<byte>>(qv1<byte>.Slc), options);
		/// <summary>
		/// Depth group for WgV. Its only byte-depth exit shown here is to qv1 through
		/// WgV&lt;byte&gt;.WpI.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static WgV<TDepth>[,] WpR<TDepth>(this object source) where TDepth : struct => JWA.Bpc<WgV<byte>, WgV<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static WgV<TDepth>[,] hpy<TDepth>(this object source) where TDepth : struct => JWA.Bpc<WgV<short>, WgV<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static WgV<TDepth>[,] xp4<TDepth>(this object source) where TDepth : struct => JWA.Bpc<WgV<int>, WgV<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static WgV<TDepth>[,] Xpd<TDepth>(this object source) where TDepth : struct => JWA.Bpc<WgV<float>, WgV<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static WgV<TDepth>[,] ypO<TDepth>(this object source) where TDepth : struct => JWA.Bpc<WgV<double>, WgV<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] Cpg(this object source) => uG6.O3i<WgV<byte>, qv1<byte>>(source, new XGO<WgV<byte>, qv1<byte>>(WgV<byte>.WpI));
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] XpY(this object source, PixelRect options) => uG6.R39<WgV<byte>, qv1<byte>>(source, new XGO<WgV<byte>, qv1<byte>>(WgV<byte>.WpI), options);
		/// <summary>
		/// Depth group for Hvt, matching the pgW and qv1 groups.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<TDepth>[,] Cpa<TDepth>(this object source) where TDepth : struct => JWA.Bpc<Hvt<byte>, Hvt<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<TDepth>[,] tpN<TDepth>(this object source) where TDepth : struct => JWA.Bpc<Hvt<short>, Hvt<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<TDepth>[,] Qp0<TDepth>(this object source) where TDepth : struct => JWA.Bpc<Hvt<int>, Hvt<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<TDepth>[,] Mpt<TDepth>(this object source) where TDepth : struct => JWA.Bpc<Hvt<float>, Hvt<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<TDepth>[,] KpL<TDepth>(this object source) where TDepth : struct => JWA.Bpc<Hvt<double>, Hvt<TDepth>>(source);
		/// <summary>
		/// Hvt converts back to qv1 through emT and to pgW through pmV. Together with the pgW and
		/// qv1 methods, this closes every pairing among the three wrappers that the dispatchers
		/// below handle.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] Vpf(this object source) => uG6.O3i<Hvt<byte>, qv1<byte>>(source, new XGO<Hvt<byte>, qv1<byte>>(Hvt<byte>.emT));
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] Xp8(this object source, PixelRect options) => uG6.R39<Hvt<byte>, qv1<byte>>(source, new XGO<Hvt<byte>, qv1<byte>>(Hvt<byte>.emT), options);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<byte>[,] xpX(this object source) => uG6.O3i<Hvt<byte>, pgW<byte>>(source, new XGO<Hvt<byte>, pgW<byte>>(Hvt<byte>.pmV));
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<byte>[,] dpj(this object source, PixelRect options) => uG6.R39<Hvt<byte>, pgW<byte>>(source, new XGO<Hvt<byte>, pgW<byte>>(Hvt<byte>.pmV), options);
		/// <summary>
		/// Depth group for egO. Its way back to qv1 is cmE.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static egO<TDepth>[,] mph<TDepth>(this object source) where TDepth : struct => JWA.Bpc<egO<byte>, egO<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static egO<TDepth>[,] ypi<TDepth>(this object source) where TDepth : struct => JWA.Bpc<egO<short>, egO<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static egO<TDepth>[,] ep9<TDepth>(this object source) where TDepth : struct => JWA.Bpc<egO<int>, egO<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static egO<TDepth>[,] MpB<TDepth>(this object source) where TDepth : struct => JWA.Bpc<egO<float>, egO<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static egO<TDepth>[,] cpZ<TDepth>(this object source) where TDepth : struct => JWA.Bpc<egO<double>, egO<TDepth>>(source);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] EpD(this object source) => uG6.O3i<egO<byte>, qv1<byte>>(source, new XGO<egO<byte>, qv1<byte>>(egO<byte>.cmE));
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] qpx(this object source, PixelRect options) => uG6.R39<egO<byte>, qv1<byte>>(source, new XGO<egO<byte>, qv1<byte>>(egO<byte>.cmE), options);
		/// <summary>
		/// Dispatcher for KGt containers. It tests source against KGt of Hvt, qv1 and pgW byte
		/// elements in that order, extracts the array with nGn.J3r, and converts it to qv1 unless
		/// it is already qv1. A null source fails every is test and yields null. If source matched
		/// more than one test, the earliest test would win.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] mpJ(this object source)
		{
			if (source is KGt<Hvt<byte>>)
			{
				// ConvertHvtToQv1 returns object, so the result is cast back to the concrete array
				// type; a null result casts to null without throwing.
				return (qv1<byte>[,])ConvertHvtToQv1(nGn.J3r<Hvt<byte>>(source as KGt<Hvt<byte>>));
			}
			if (source is KGt<qv1<byte>>)
			{
				return nGn.J3r<qv1<byte>>(source as KGt<qv1<byte>>);
			}
			if (source is KGt<pgW<byte>>)
			{
				// Worked case: for a KGt<pgW<byte>>, the first two tests fail, this one matches,
				// J3r yields a pgW<byte>[,], ConvertPgwToQv1 runs Pp3, which runs uG6.O3i with
				// pgW<byte>.omr, and the qv1<byte>[,] comes back through the cast.
				return (qv1<byte>[,])ConvertPgwToQv1(nGn.J3r<pgW<byte>>(source as KGt<pgW<byte>>));
			}
			// Any other source, including a KGt of a different depth such as KGt<qv1<short>>, ends
			// here with null rather than an exception.
			return null;
		}
		/// <summary>
		/// Same three tests as mpJ, with Hvt as the target. An Hvt container is unwrapped with no
		/// conversion step.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<byte>[,] vpr(this object source)
		{
			if (source is KGt<Hvt<byte>>)
			{
				return nGn.J3r<Hvt<byte>>(source as KGt<Hvt<byte>>);
			}
			if (source is KGt<qv1<byte>>)
			{
				return (Hvt<byte>[,])ConvertQv1ToHvt(nGn.J3r<qv1<byte>>(source as KGt<qv1<byte>>));
			}
			if (source is KGt<pgW<byte>>)
			{
				return (Hvt<byte>[,])ConvertPgwToHvt(nGn.J3r<pgW<byte>>(source as KGt<pgW<byte>>));
			}
			return null;
		}
		/// <summary>
		/// Same three tests again, with pgW as the target. Only the pgW branch skips conversion.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<byte>[,] np6(this object source)
		{
			if (source is KGt<Hvt<byte>>)
			{
				return (pgW<byte>[,])ConvertHvtToPgw(nGn.J3r<Hvt<byte>>(source as KGt<Hvt<byte>>));
			}
			if (source is KGt<qv1<byte>>)
			{
				return (pgW<byte>[,])ConvertQv1ToPgw(nGn.J3r<qv1<byte>>(source as KGt<qv1<byte>>));
			}
			if (source is KGt<pgW<byte>>)
			{
				return nGn.J3r<pgW<byte>>(source as KGt<pgW<byte>>);
			}
			return null;
		}
		/// <summary>
		/// Counterpart of mpJ for bare arrays instead of KGt containers. Element types are matched
		/// exactly, so a qv1&lt;short&gt;[,] or an int[,] returns null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static qv1<byte>[,] Wpe(this object source)
		{
			if (source is Hvt<byte>[,])
			{
				return (qv1<byte>[,])ConvertHvtToQv1((Hvt<byte>[,])source);
			}
			if (source is qv1<byte>[,])
			{
				// The input array itself is returned, not a copy, so a caller who writes into the
				// result also changes the source.
				return (qv1<byte>[,])source;
			}
			if (source is pgW<byte>[,])
			{
				return (qv1<byte>[,])ConvertPgwToQv1((pgW<byte>[,])source);
			}
			return null;
		}
		/// <summary>
		/// Bare-array dispatcher targeting Hvt. An Hvt&lt;byte&gt;[,] input comes back as the same
		/// instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Hvt<byte>[,] BpE(this object source)
		{
			if (source is Hvt<byte>[,])
			{
				return (Hvt<byte>[,])source;
			}
			if (source is qv1<byte>[,])
			{
				// Calls Epb directly, which does the same as going through ConvertQv1ToHvt but
				// skips the object-typed hop and its cast.
				return Epb((qv1<byte>[,])source);
			}
			if (source is pgW<byte>[,])
			{
				return (Hvt<byte>[,])ConvertPgwToHvt((pgW<byte>[,])source);
			}
			return null;
		}
		/// <summary>
		/// Bare-array dispatcher targeting pgW. Only the pgW branch returns the input reference
		/// unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static pgW<byte>[,] ypu(this object source)
		{
			if (source is Hvt<byte>[,])
			{
				return (pgW<byte>[,])ConvertHvtToPgw((Hvt<byte>[,])source);
			}
			if (source is qv1<byte>[,])
			{
				// Like BpE's qv1 branch, this calls the typed converter dp5 directly instead of
				// ConvertQv1ToPgw.
				return dp5((qv1<byte>[,])source);
			}
			if (source is pgW<byte>[,])
			{
				return (pgW<byte>[,])source;
			}
			return null;
		}
		/// <summary>
		/// The six internal helpers each forward to one byte-depth converter and widen its typed
		/// array result to object. The dispatchers cast that object back, so a helper's target type
		/// must match the cast at its call site or the cast throws.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConvertHvtToQv1(object source)
		{
			return Vpf(source);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConvertPgwToQv1(object source)
		{
			return Pp3(source);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConvertQv1ToHvt(object source)
		{
			return Epb(source);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConvertPgwToHvt(object source)
		{
			return spT(source);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConvertQv1ToPgw(object source)
		{
			return dp5(source);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConvertHvtToPgw(object source)
		{
			return xpX(source);
		}
	}
}
