/*
 * Sends the given path to the trash bin through a native recycle call, overriding the base class's
 * delete-to-trash operation.
 */
using System;
using LanraVia.Files;

namespace SOLNOZO
{
    public class QxV : BasicFileOperations
    {
        object path;
        public QxV(string path)
        {
            this.path = path;
        }
        public override void DeleteToTrashbin(string path)
        {
            try
            {
                BelviVo.Native.Recycle.SendToTrashbin(path);
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace, so callers receive the native
                // call's exception unchanged.
                throw;
            }
        }
    }
}
