/*
 * Overrides the base class's trash-bin delete so the path goes to a native recycle-bin move.
 */
using LanraVia.Files;

namespace QvxWin.Files
{
    public class WindowsFileOperations : BasicFileOperations
    {
        public override void DeleteToTrashbin(string path)
        {
            MoveToRecycleBin(path);
        }

        /// <summary>
        /// Internal and static, so other code in this assembly can recycle a path without an
        /// instance.
        /// </summary>
        internal static void MoveToRecycleBin(object path)
        {
            BelviVo.Native.Recycle.MoveToRecycleBin(path);
        }
    }
}
