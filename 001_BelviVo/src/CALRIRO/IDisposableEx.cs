/*
 * Abstract base that fixes DisposableBase's type argument to IReadOnlyEx and adds no members.
 */
namespace CALRIRO
{
    using System.Runtime.CompilerServices;

    public abstract class IDisposableEx : DisposableBase<IReadOnlyEx>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IDisposableEx()
        {
        }
    }
}
