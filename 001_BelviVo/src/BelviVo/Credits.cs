using System;
using System.Linq;

namespace BelviVo
{
    /// <summary>
    /// The libraries the program is built on, for the about dialog.
    /// </summary>
    internal static class Credits
    {
        public static string CreditList()
        {
            return string.Join(Environment.NewLine, typeof(Credits).Assembly.GetReferencedAssemblies().Select(a => a.Name).OrderBy(n => n));
        }
    }
}
