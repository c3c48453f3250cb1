using System.Drawing.Imaging;
using System.Windows.Forms;
using SimpleAuth.Windows;
using LanraVia;
using LanraVia.Packages;
using System.Runtime.ExceptionServices;
using BelviVo;

namespace Imaging
{
    public partial class LicenseManager
    {
        /// <summary>
        /// Parameterless callback raised when an operation finishes; carries no result or error.
        /// </summary>
        internal delegate void CompletionCallback();

        /// <summary>
        /// Reports busy state changes; true while an operation runs, false afterwards.
        /// </summary>
        internal delegate void BusyCallback(bool busy);
    }
}
