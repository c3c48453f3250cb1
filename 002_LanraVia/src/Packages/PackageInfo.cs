using System;

namespace LanraVia.Packages
{
    /// <summary>
    /// The info file (.xml) of a map package: written when the package is made, and again with the
    /// install date when it is unpacked.
    /// </summary>
    public class PackageInfo
    {
        public string Info { get; set; }
        public string MyDataMapTable { get; set; }
        public DateTime DateCompiled { get; set; }
        public DateTime DateInstalled { get; set; }
    }
}
