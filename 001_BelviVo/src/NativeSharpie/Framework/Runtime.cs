/*
 * Locates native libraries for the running platform and describes structs built from repeated
 * primitive fields. NativeLoader detects the operating system once, and the search-path, directory
 * and identifier helpers all switch on that stored value. AddApplicationLibrarySearchPath passes
 * the result of GetNativeLibraryDirectory into AddLibrarySearchPath. NativeStructure reads a
 * struct type by reflection and records its shared field type, field count and marshalled field
 * size. NativeStructure_Extension copies a struct's field values into an array of a chosen element
 * type.
 */
namespace NativeSharpie.Framework
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    internal static class NativeLoader
    {
        /// <summary>
        /// Set only by the static constructor, so it holds one value for the life of the process.
        /// </summary>
        public static OperatingSystem CurrentOperatingSystem { get; private set; }

        /// <summary>
        /// Pointers are 8 bytes only in a 64-bit process; GetNativeLibraryDirectory uses this to
        /// choose the Windows subfolder.
        /// </summary>
        public static bool Is64BitProcess => IntPtr.Size == 8;

        static NativeLoader()
        {
            CurrentOperatingSystem = DetectOperatingSystem();
        }

        private static OperatingSystem DetectOperatingSystem()
        {
            PlatformID platform = Environment.OSVersion.Platform;

            // Unix platforms are split by probing four fixed directories: all four must exist to
            // count as macOS, and one missing directory gives Linux.
            if(platform == PlatformID.Unix)
            {
                if(Directory.Exists("<mac directory 1>")
                    && Directory.Exists("<mac directory 2>")
                    && Directory.Exists("<mac directory 3>")
                    && Directory.Exists("<mac directory 4>"))
                {
                    return OperatingSystem.MacOS;
                }

                return OperatingSystem.Linux;
            }
            else if(platform == PlatformID.MacOSX)
            {
                return OperatingSystem.MacOS;
            }

            // Any platform other than Unix or MacOSX, including Win32NT, is treated as Windows.
            return OperatingSystem.Windows;
        }

        public static void AddLibrarySearchPath(string path)
        {
            // Separators are normalized first so the appended entry matches the host's path
            // format.
            path = path.ReplaceSeparators(Path.DirectorySeparatorChar.ToString());

            string variable = "";
            switch(CurrentOperatingSystem)
            {
                case OperatingSystem.Windows:
                    variable = "<windows search path variable>";
                    break;
                case OperatingSystem.Linux:
                    variable = "<linux search path variable>";
                    break;
                case OperatingSystem.MacOS:
                    variable = "<macos search path variable>";
                    break;
            }

            // Appends rather than replaces: an existing value "a" becomes "a" + PathSeparator +
            // path. An unset variable yields a leading separator. This changes only the current
            // process's environment.
            Environment.SetEnvironmentVariable(variable, Environment.GetEnvironmentVariable(variable) + Path.PathSeparator + path);
        }

        public static string GetNativeLibraryDirectory(string baseDirectory)
        {
            // Builds base/<folder>/<OS name>, where the OS name comes from the enum's ToString,
            // for example "Linux".
            string directory = Path.Combine(Path.Combine(baseDirectory, "<native library folder>"), CurrentOperatingSystem.ToString());

            // Only Windows adds a bitness level, so Linux and macOS share one folder for both
            // process sizes.
            if(CurrentOperatingSystem == OperatingSystem.Windows)
            {
                directory = Path.Combine(directory, Is64BitProcess ? "<64-bit folder>" : "<32-bit folder>");
            }

            return directory;
        }

        public static void AddApplicationLibrarySearchPath()
        {
            AddLibrarySearchPath(GetNativeLibraryDirectory(AppDomain.CurrentDomain.BaseDirectory));
        }

        public static string GetPlatformIdentifier()
        {
            string identifier = null;
            switch(CurrentOperatingSystem)
            {
                case OperatingSystem.Windows:
                    identifier = "<windows identifier>";
                    break;
                case OperatingSystem.Linux:
                    identifier = "<linux identifier>";
                    break;
                case OperatingSystem.MacOS:
                    identifier = "<macos identifier>";
                    break;
                // Covers any value outside the three named members, so the result is never null.
                default:
                    identifier = "<other identifier>";
                    break;
            }

            return identifier;
        }

        public static string NormalizeDirectorySeparators(this string path)
        {
            return path.ReplaceSeparators(Path.DirectorySeparatorChar.ToString());
        }

        public static string ReplaceSeparators(this string path, string separator)
        {
            // The four replacements run in turn over the output of the previous one, so text
            // produced by an earlier step can be matched again by a later step.
            return path
                .Replace("<separator 1>", separator)
                .Replace("<separator 2>", separator)
                .Replace("<separator 3>", separator)
                .Replace("<separator 4>", separator);
        }

        public enum OperatingSystem
        {
            Windows = 0,
            Linux = 1,
            MacOS = 2
        }
    }

    public class NativeStructure : IEquatable<NativeStructure>
    {
        public Type StructType { get; private set; }
        public int NumOfStructlets { get; private set; }
        public int StructletSize { get; private set; }
        public Type StructletType { get; private set; }
        private static Dictionary<Type, NativeStructure> _structures = new Dictionary<Type, NativeStructure>();

        /// <summary>
        /// For a struct of three float fields, StructletSize is 4 and NumOfStructlets is 3, giving
        /// 12.
        /// </summary>
        public int TotalSize => StructletSize * NumOfStructlets;

        public static NativeStructure Of<T>()
        {
            return Of(typeof(T));
        }

        public static NativeStructure Of(Type structType)
        {
            // The builder fills in the struct type, its field type and count, and the field type's
            // unmanaged size from Marshal.SizeOf.
            return _structures.GetValue(structType, () =>
            {
                var result = new NativeStructure
                {
                    StructType = structType,
                };

                Type elementType;
                int elementCount;
                GetStructletTypeAndCount(structType, out elementType, out elementCount);
                result.NumOfStructlets = elementCount;
                result.StructletType = elementType;
                result.StructletSize = Marshal.SizeOf(elementType);

                return result;
            });
        }

        private static void GetStructletTypeAndCount(Type structType, out Type structletType, out int numOfStructlets)
        {
            // The inverted Static flag selects instance fields, both public and non-public.
            var fields = structType.GetFields(~BindingFlags.Static);
            var fieldTypes = fields.Select(f => f.FieldType).ToArray();

            if(fieldTypes.Length == 0)
            {
                throw new Exception($"how are we working with no fields!?!");
            }

            // Every field must have exactly the same type as the first; mixing int and float
            // throws.
            if(fieldTypes.Where(t => t.Equals(fieldTypes[0])).Count() != fieldTypes.Length)
            {
                throw new Exception($"currently this native method loader supports only struct types which are either:\n\t2 or more fields of the same type\n\tor a single field itself being a struct");
            }

            numOfStructlets = fieldTypes.Length;
            structletType = fieldTypes[0];

            // The shared field type must be a primitive value type such as int or double.
            // Reference types and nested structs are rejected.
            if(!structletType.IsValueType)
            {
                throw new Exception($"non-value type struct fields not yet supported");
            }
            else if(!structletType.IsPrimitive)
            {
                throw new Exception($"single nested struct not yet supported");
            }
        }
        
        public bool Equals(NativeStructure other)
        {
            return Equals(other, Equality.StructTypeAndStructletType);
        }

        /// <summary>
        /// The mode picks which properties must match. StructletType alone treats a two-int struct
        /// and a four-int struct as equal.
        /// </summary>
        public bool Equals(NativeStructure other, Equality equality)
        {
            if(equality == Equality.StructTypeAndStructletType)
            {
                    return StructType == other.StructType
                    && StructletType == other.StructletType;
            }
            else if(equality == Equality.StructletTypeAndNumOfStructlets)
            {
                return NumOfStructlets == other.NumOfStructlets
                && StructletType == other.StructletType;
            }
            else if(equality == Equality.StructletType)
            {
                return StructletType == other.StructletType;
            }
            else
            {
                // Reached for any Equality value other than the three named members.
                throw new Exception($"unsupported operation when comparing two native structures");
            }
        }

        public override string ToString()
        {
            return $"{{StructType:{StructType.Name},StructletType:{StructletType.Name}}}";
        }

        public enum Equality
        {
            StructTypeAndStructletType = 4,
            StructletType = 1,
            StructletTypeAndNumOfStructlets = 3
        }
    }

    public static class NativeStructure_Extension
    {
        public static TKernel[] Kernel<TStruct, TKernel>(this TStruct self)
            where TStruct : INativeStructure
            where TKernel : struct
        {
            // The array has one slot per instance field, filled in the order that reflection
            // returns the fields.
            var fields = typeof(TStruct).GetFields(~BindingFlags.Static).ToArray();
            TKernel[] klist = new TKernel[fields.Length];
            
            for(int i = 0; i < fields.Length; i++)
            {
                // The struct is boxed and each field is read back. Convert.ChangeType then turns
                // it into TKernel, and a value that cannot be converted throws.
                object value = fields[i].GetValue(self);
                klist[i] = (TKernel)Convert.ChangeType(value, typeof(TKernel));
            }

            return klist;
        }
    }
}
