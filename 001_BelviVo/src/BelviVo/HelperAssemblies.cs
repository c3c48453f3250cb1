using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BelviVo
{
	public class HelperAssemblies
	{
		public static string AllAssemblyInfos
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				System.Reflection.Assembly assembly = (System.Reflection.Assembly)GetEntryAssembly();
				string nameAndVersion = (string)ConcatStrings(((string[])SplitString(GetAssemblyFullName(assembly), new char[1] { ',' }))[0], ResolveString(8468), ((string[])SplitString(GetAssemblyFullName(assembly), new char[1] { ',' }))[1]);
				Architecture architecture = GetOSArchitecture();
				string osArchitecture = architecture.ToString();
				string osName = BelviVo.Native.Hardware.ReadRegistryString();
				string copyright = (string)GetCopyright(GetCustomAttribute(assembly, typeof(System.Reflection.AssemblyCopyrightAttribute)) as System.Reflection.AssemblyCopyrightAttribute);
				return (string)JoinStrings(GetNewLine(), new string[3]
				{
					nameAndVersion,
					(string)ConcatStrings(osName, ResolveString(8468), osArchitecture),
					copyright
				});
			}
		}

		public static string AssemblyFullName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetAssemblyFullName(GetEntryAssembly());
			}
		}

		public static string AssemblyName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return AssemblyFullName.Split(new char[1] { ',' })[0];
			}
		}

		public static string AssemblyVersionString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetVersion(GetAssemblyName(System.Reflection.Assembly.GetEntryAssembly())).ToString();
			}
		}

		public static Version QvxAssemblyVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Same Version value as AssemblyVersionString, returned as an object rather than
				// text.
				return (Version)GetVersion(GetAssemblyName(System.Reflection.Assembly.GetEntryAssembly()));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEntryAssembly()
		{
			// Assembly.GetEntryAssembly returns null when no managed entry point started the
			// process, and the casts and member reads above then throw.
			return System.Reflection.Assembly.GetEntryAssembly();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyFullName(object assembly)
		{
			return ((System.Reflection.Assembly)assembly).FullName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SplitString(object text, object separators)
		{
			return ((string)text).Split((char[])separators);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object first, object second, object third)
		{
			return string.Concat(new string[3] { (string)first, (string)second, (string)third });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Architecture GetOSArchitecture()
		{
			return RuntimeInformation.OSArchitecture;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCustomAttribute(object assembly, Type attributeType)
		{
			return ((System.Reflection.Assembly)assembly).GetCustomAttribute(attributeType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCopyright(object attribute)
		{
			return ((System.Reflection.AssemblyCopyrightAttribute)attribute)?.Copyright;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNewLine()
		{
			return System.Environment.NewLine;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ResolveString(int id)
		{
			// Looks up a numbered string in Imaging.StringResources; AllAssemblyInfos uses id 8468
			// as the separator in both of its combined lines.
			return Imaging.StringResources.aJl2(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object JoinStrings(object separator, object values)
		{
			return string.Join((string)separator, (string[])values);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyName(object assembly)
		{
			return ((System.Reflection.Assembly)assembly).GetName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVersion(object assemblyName)
		{
			return ((System.Reflection.AssemblyName)assemblyName).Version;
		}
	}
}
