/*
 * Provides Windows file operations whose trash deletion passes the path to the native recycle-bin
 * helper, and whose constructor first runs a static initialization step.
 */
using LanraVia.Files;
using id;

namespace QvxWin.Files
{
    public class WindowsFileOperations : BasicFileOperations
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DeleteToTrashbin(string path)
        {
            // Hands the path to Recycle.MoveToRecycleBin.
            BelviVo.Native.Recycle.MoveToRecycleBin(path);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WindowsFileOperations()
        {
            // Runs on each construction with no guard, so the static Initialize call repeats for
            // every new instance rather than once.
            Initialize();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
            Wcb.uYc92z();
        }
    }
}
