/*
 * Copies local files onto a portable device, optionally sending each copied file to the recycle
 * bin, and holds a shared static instance slot.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QvWpd;
using BelviVo;

namespace ZensaLix.Usb
{
    public class WpdHelper
    {
        internal static WpdHelper Instance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Send(QvWpd.PortableDevice device, string destfolderid, List<string> files, bool delete)
        {
            // Any exception, including one from Connect, silently ends the batch, so the remaining
            // files are neither sent nor deleted.
            try
            {
                device.Connect();
                {
                    foreach (string file in files)
                    {
                        device.TransferContentToDevice(file, destfolderid);
                        // Each file is trashed right after its own transfer, so a failure partway
                        // through leaves the earlier files already removed.
                        if (delete)
                        {
                            QvxApp.FileOperations.DeleteToTrashbin(file);
                        }
                    }

                    return;
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // Runs even when Connect threw.
                device.Disconnect();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WpdHelper()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasNoInstance()
        {
            return Instance == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static WpdHelper GetInstance()
        {
            // Returns null while Instance is unset; HasNoInstance checks for this first.
            return Instance;
        }
    }
}
