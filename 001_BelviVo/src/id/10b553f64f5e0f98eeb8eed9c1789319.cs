/*
 * Extension methods on any object that return a two-dimensional array of a struct element type.
 * Each call with an EfW goes to gwr.cYL and each call with a float goes to gwr.WYP, with the pwU
 * argument passed on unchanged. Rwq fixes the element type to IKM<byte>, while qwE lets the caller
 * pick any struct implementing jGO<byte> or uGR<byte>.
 */
namespace id
{
    public static class Rwq
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<byte>[,] pYK(this object a, EfW b, pwU c)
        {
            return gwr.cYL<IKM<byte>>(a, b, c);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKM<byte>[,] hYM(this object a, float b, pwU c)
        {
            return gwr.WYP<IKM<byte>>(a, b, c);
        }
    }
    public static class qwE
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Gwm[,] eYE<Gwm>(this object a, EfW b, pwU c) where Gwm : struct, jGO<byte>
        {
            return gwr.cYL<Gwm>(a, b, c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Ywv[,] lYt<Ywv>(this object a, float b, pwU c) where Ywv : struct, jGO<byte>
        {
            return gwr.WYP<Ywv>(a, b, c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PwY[,] nYe<PwY>(this object a, EfW b, pwU c) where PwY : struct, uGR<byte>
        {
            return gwr.cYL<PwY>(a, b, c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Nw6[,] xYA<Nw6>(this object a, float b, pwU c) where Nw6 : struct, uGR<byte>
        {
            return gwr.WYP<Nw6>(a, b, c);
        }
    }
}
