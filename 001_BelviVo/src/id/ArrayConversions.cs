namespace id
{
    /// <summary>
    /// Static extension methods on object that return two-dimensional arrays of generic element
    /// types. They fall into three groups. Retyping methods pair a fixed source instantiation with
    /// the caller's T through iGv.bPc. Conversion methods move between byte instantiations of IKM,
    /// cKo, IKW, CGt and zKm by handing a yjm delegate to vj6. Dispatchers test the runtime type of
    /// source and pick one of those conversions. Because every method extends object, the compiler
    /// accepts any receiver, so a mismatched input is not caught at compile time.
    /// </summary>
    public static class ArrayConversions
    {
        /// <summary>
        /// Every method here carries NoInlining, which stops the JIT from inlining it, so each call
        /// keeps its own stack frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<T>[,] aL0<T>(this object source) where T : struct
        {
            return iGv.bPc<IKM<float>, IKM<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<T>[,] qLd<T>(this object source) where T : struct
        {
            return iGv.bPc<IKM<short>, IKM<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<T>[,] hLk<T>(this object source) where T : struct
        {
            return iGv.bPc<IKM<double>, IKM<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<T>[,] OLG<T>(this object source) where T : struct
        {
            return iGv.bPc<IKM<int>, IKM<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<T>[,] tLo<T>(this object source) where T : struct
        {
            return iGv.bPc<IKM<byte>, IKM<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<T>[,] gPD<T>(this object source) where T : struct
        {
            return iGv.bPc<cKo<float>, cKo<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<T>[,] hPr<T>(this object source) where T : struct
        {
            return iGv.bPc<cKo<double>, cKo<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<T>[,] EPp<T>(this object source) where T : struct
        {
            return iGv.bPc<cKo<short>, cKo<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<T>[,] LP4<T>(this object source) where T : struct
        {
            return iGv.bPc<cKo<int>, cKo<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<T>[,] iPm<T>(this object source) where T : struct
        {
            return iGv.bPc<cKo<byte>, cKo<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] NLj(this object source)
        {
            return vj6.EKO<IKM<byte>, cKo<byte>>(source, new yjm<IKM<byte>, cKo<byte>>(IKM<byte>.sLI));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] vLF(this object source, efT settings)
        {
            return vj6.nK1<IKM<byte>, cKo<byte>>(source, new yjm<IKM<byte>, cKo<byte>>(IKM<byte>.sLI), settings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<byte>[,] vLJ(this object source)
        {
            return vj6.EKO<IKM<byte>, IKW<byte>>(source, new yjm<IKM<byte>, IKW<byte>>(IKM<byte>.pLg));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<byte>[,] wLz(this object source, efT settings)
        {
            return vj6.nK1<IKM<byte>, IKW<byte>>(source, new yjm<IKM<byte>, IKW<byte>>(IKM<byte>.pLg), settings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<byte>[,] BPY(this object source)
        {
            return vj6.EKO<cKo<byte>, IKW<byte>>(source, new yjm<cKo<byte>, IKW<byte>>(cKo<byte>.uiH));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<byte>[,] EPS(this object source, efT settings)
        {
            return vj6.nK1<cKo<byte>, IKW<byte>>(source, new yjm<cKo<byte>, IKW<byte>>(cKo<byte>.uiH), settings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static CGt<T>[,] sPK<T>(this object source) where T : struct
        {
            return iGv.bPc<CGt<byte>, CGt<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static CGt<T>[,] XPM<T>(this object source) where T : struct
        {
            return iGv.bPc<CGt<short>, CGt<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static CGt<T>[,] LPE<T>(this object source) where T : struct
        {
            return iGv.bPc<CGt<int>, CGt<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static CGt<T>[,] hPt<T>(this object source) where T : struct
        {
            return iGv.bPc<CGt<float>, CGt<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static CGt<T>[,] lPe<T>(this object source) where T : struct
        {
            return iGv.bPc<CGt<double>, CGt<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] FPA(this object source)
        {
            return vj6.EKO<CGt<byte>, cKo<byte>>(source, new yjm<CGt<byte>, cKo<byte>>(CGt<byte>.aL5));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] TPx(this object source, efT settings)
        {
            return vj6.nK1<CGt<byte>, cKo<byte>>(source, new yjm<CGt<byte>, cKo<byte>>(CGt<byte>.aL5), settings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<T>[,] qP6<T>(this object source) where T : struct
        {
            return iGv.bPc<IKW<byte>, IKW<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<T>[,] rPn<T>(this object source) where T : struct
        {
            return iGv.bPc<IKW<short>, IKW<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<T>[,] rP9<T>(this object source) where T : struct
        {
            return iGv.bPc<IKW<float>, IKW<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<T>[,] EPR<T>(this object source) where T : struct
        {
            return iGv.bPc<IKW<double>, IKW<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<T>[,] MPN<T>(this object source) where T : struct
        {
            return iGv.bPc<IKW<int>, IKW<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zKm<T>[,] DP1<T>(this object source) where T : struct
        {
            return iGv.bPc<zKm<int>, zKm<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zKm<T>[,] fPa<T>(this object source) where T : struct
        {
            return iGv.bPc<zKm<float>, zKm<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zKm<T>[,] nPw<T>(this object source) where T : struct
        {
            return iGv.bPc<zKm<double>, zKm<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zKm<T>[,] jPO<T>(this object source) where T : struct
        {
            return iGv.bPc<zKm<short>, zKm<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zKm<T>[,] mPW<T>(this object source) where T : struct
        {
            return iGv.bPc<zKm<byte>, zKm<T>>(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] sPB(this object source)
        {
            return vj6.EKO<zKm<byte>, cKo<byte>>(source, new yjm<zKm<byte>, cKo<byte>>(zKm<byte>.qLH));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] dPV(this object source, efT settings)
        {
            return vj6.nK1<zKm<byte>, cKo<byte>>(source, new yjm<zKm<byte>, cKo<byte>>(zKm<byte>.qLH), settings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zKm<byte>[,] VPP(this object source, efT settings)
        {
            return vj6.nK1<cKo<byte>, zKm<byte>>(source, new yjm<cKo<byte>, zKm<byte>>(cKo<byte>.bic), settings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zKm<byte>[,] yPL(this object source)
        {
            return vj6.EKO<cKo<byte>, zKm<byte>>(source, new yjm<cKo<byte>, zKm<byte>>(cKo<byte>.bic));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<byte>[,] kPi(this object source, efT settings)
        {
            return vj6.nK1<cKo<byte>, IKM<byte>>(source, new yjm<cKo<byte>, IKM<byte>>(cKo<byte>.Jis), settings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<byte>[,] qPl(this object source)
        {
            return vj6.EKO<cKo<byte>, IKM<byte>>(source, new yjm<cKo<byte>, IKM<byte>>(cKo<byte>.Jis));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] nPy(this object source, efT settings)
        {
            return vj6.nK1<IKW<byte>, cKo<byte>>(source, new yjm<IKW<byte>, cKo<byte>>(IKW<byte>.JiJ), settings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] kPv(this object source)
        {
            return vj6.EKO<IKW<byte>, cKo<byte>>(source, new yjm<IKW<byte>, cKo<byte>>(IKW<byte>.JiJ));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<byte>[,] cPX(this object source, efT settings)
        {
            return vj6.nK1<IKW<byte>, IKM<byte>>(source, new yjm<IKW<byte>, IKM<byte>>(IKW<byte>.Diz), settings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<byte>[,] CP3(this object source)
        {
            return vj6.EKO<IKW<byte>, IKM<byte>>(source, new yjm<IKW<byte>, IKM<byte>>(IKW<byte>.Diz));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] bP7(this object source)
        {
            if (source is nkW<IKW<byte>>)
            {
                return (cKo<byte>[,])IkwToCko(ujz.BKI<IKW<byte>>(source as nkW<IKW<byte>>));
            }

            if (source is nkW<cKo<byte>>)
            {
                return ujz.BKI<cKo<byte>>(source as nkW<cKo<byte>>);
            }

            if (source is nkW<IKM<byte>>)
            {
                return (cKo<byte>[,])IkmToCko(ujz.BKI<IKM<byte>>(source as nkW<IKM<byte>>));
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<byte>[,] aPI(this object source)
        {
            if (source is nkW<IKW<byte>>)
            {
                return ujz.BKI<IKW<byte>>(source as nkW<IKW<byte>>);
            }

            if (source is nkW<cKo<byte>>)
            {
                return (IKW<byte>[,])CkoToIkw(ujz.BKI<cKo<byte>>(source as nkW<cKo<byte>>));
            }

            if (source is nkW<IKM<byte>>)
            {
                return (IKW<byte>[,])IkmToIkw(ujz.BKI<IKM<byte>>(source as nkW<IKM<byte>>));
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<byte>[,] UPg(this object source)
        {
            if (source is nkW<IKW<byte>>)
            {
                return (IKM<byte>[,])IkwToIkm(ujz.BKI<IKW<byte>>(source as nkW<IKW<byte>>));
            }

            if (source is nkW<cKo<byte>>)
            {
                return (IKM<byte>[,])CkoToIkm(ujz.BKI<cKo<byte>>(source as nkW<cKo<byte>>));
            }

            if (source is nkW<IKM<byte>>)
            {
                return ujz.BKI<IKM<byte>>(source as nkW<IKM<byte>>);
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] sPs(this object source)
        {
            if (source is IKW<byte>[,])
            {
                return (cKo<byte>[,])IkwToCko((IKW<byte>[,])source);
            }

            if (source is cKo<byte>[,])
            {
                return (cKo<byte>[,])source;
            }

            if (source is IKM<byte>[,])
            {
                return (cKo<byte>[,])IkmToCko((IKM<byte>[,])source);
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<byte>[,] OPH(this object source)
        {
            if (source is IKW<byte>[,])
            {
                return (IKW<byte>[,])source;
            }

            if (source is cKo<byte>[,])
            {
                return (IKW<byte>[,])CkoToIkw((cKo<byte>[,])source);
            }

            if (source is IKM<byte>[,])
            {
                return (IKW<byte>[,])IkmToIkw((IKM<byte>[,])source);
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<byte>[,] tPC(this object source)
        {
            if (source is IKW<byte>[,])
            {
                return (IKM<byte>[,])IkwToIkm((IKW<byte>[,])source);
            }

            if (source is cKo<byte>[,])
            {
                return (IKM<byte>[,])CkoToIkm((cKo<byte>[,])source);
            }

            if (source is IKM<byte>[,])
            {
                return (IKM<byte>[,])source;
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object IkwToCko(object source)
        {
            return kPv(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object IkmToCko(object source)
        {
            return NLj(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CkoToIkw(object source)
        {
            return BPY(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object IkmToIkw(object source)
        {
            return vLJ(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CkoToIkm(object source)
        {
            return qPl(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object IkwToIkm(object source)
        {
            return CP3(source);
        }
    }
}
