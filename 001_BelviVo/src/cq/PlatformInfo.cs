using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.IO;

namespace cq
{
   static internal class PlatformInfo  // PlatformHelper
   {
      public enum OperatingSystemKind { Windows = 0 , Linux = 1 , MacOS = 2 }

      /// <summary> Platform the program runs on. </summary>
      static private OperatingSystemKind Gvj = Uv6();

      /// <summary> Detects the platform from the operating system and well-known folders. </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static private OperatingSystemKind Uv6 ()
      {
         // Environment.OSVersion.Platform can report Unix on a Mac, so that case is tested further
         // before settling on Linux.
         PlatformID platform = Environment.OSVersion.Platform;
         if ( platform == PlatformID.Unix )
         {
            // Non-short-circuit & checks all four folders; all must exist for MacOS, otherwise
            // Unix is taken as Linux.
            if ( Directory.Exists(QCu.rDrO(16212)) & Directory.Exists(QCu.rDrO(16242)) & Directory.Exists(QCu.rDrO(16260)) & Directory.Exists(QCu.rDrO(16276)) ) return OperatingSystemKind.MacOS;
            return OperatingSystemKind.Linux;
         }
         if ( platform == PlatformID.MacOSX ) return OperatingSystemKind.MacOS;
         // Any other platform value counts as Windows.
         return OperatingSystemKind.Windows;
      }

      /// <summary> Gets the platform. </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public OperatingSystemKind Bv5() => Gvj;

      /// <summary> Sets the platform. </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static private void tvq ( OperatingSystemKind platform ) => Gvj = platform;

      /// <summary> True for a 64-bit process. </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public bool Tvf () => IntPtr.Size == 8;

      /// <summary> Appends a folder to the platform's library search path variable. </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public void ovu ( object directory )
      {
         // The folder is normalised to the native separator first so the search path entry is
         // valid on every platform.
         directory = nvY(directory , Path.DirectorySeparatorChar.ToString());
         // If the platform matched no case, the name stays empty and SetEnvironmentVariable
         // throws.
         string variableName = "";
         switch ( Bv5() )
         {
            case OperatingSystemKind.Windows:
               variableName = QCu.rDrO(16296);
               break;

            case OperatingSystemKind.MacOS:
               variableName = QCu.rDrO(16308);
               break;

            case OperatingSystemKind.Linux:
               variableName = QCu.rDrO(16342);
               break;
         }
         // Appends rather than replaces, and only for this process; an unset variable yields a
         // path starting with the separator.
         Environment.SetEnvironmentVariable(variableName , string.Concat(Environment.GetEnvironmentVariable(variableName) , Path.PathSeparator.ToString() , (string)directory));
      }

      /// <summary> Folder of the native libraries for the platform below a base folder. </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public string tv4 ( object directory )
      {
         string path;
         // Gives base, a fixed subfolder, then the platform name such as Windows, Linux or MacOS.
         path = Path.Combine(Path.Combine((string)directory , QCu.rDrO(16384)) , Bv5().ToString());
         // Only Windows splits its libraries further by process bitness, chosen by Tvf.
         if ( Bv5() == OperatingSystemKind.Windows ) path = Path.Combine(path , Tvf() ? QCu.rDrO(16434) : QCu.rDrO(16424));
         return path;
      }

      /// <summary> Adds the native library folder of the program to the search path. </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public void uv3 () => ovu(tv4(AppDomain.CurrentDomain.BaseDirectory));

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public string GvQ ()
      {
         string s = null;
         switch ( Bv5() )
         {
            case OperatingSystemKind.Windows:
               s = QCu.rDrO(16444);
               break;

            case OperatingSystemKind.MacOS:
               s = QCu.rDrO(16462);
               break;

            case OperatingSystemKind.Linux:
               s = QCu.rDrO(16490);
               break;

            default:
               s = QCu.rDrO(16512);
               break;
         }
         return s;
      }

      /// <summary> Uses the platform's directory separator throughout the path. </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public string jv1 ( this object path ) => nvY(path , Path.DirectorySeparatorChar.ToString());

      /// <summary> Replaces every kind of separator in the path by the given one. </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public string nvY ( this object path ,
         object separator
      )
         => ((string)path).Replace(QCu.rDrO(16522) , (string)separator).Replace(QCu.rDrO(594) , (string)separator).Replace(QCu.rDrO(16530) , (string)separator).Replace(QCu.rDrO(11808) , (string)separator);
   }
}
