/*
 * Overrides the base delete-to-trash step so the given path goes through a static helper to
 * Recycle.MoveToRecycleBin.
 */
namespace Imaging {
    using LanraVia.Files;
    using BelviVo.Native;

    public class RecycleBinFileOperations : BasicFileOperations {
        private object path;

        public RecycleBinFileOperations(string path) {
            this.path = path;
        }

        public override void DeleteToTrashbin(string path) {
            SendToRecycleBin(path);
        }

        /// <summary>
        /// Being static and internal, this helper lets code in the same assembly forward a path
        /// without creating an instance.
        /// </summary>
        internal static void SendToRecycleBin(object path) {
            Recycle.MoveToRecycleBin(path);
        }
    }
}
