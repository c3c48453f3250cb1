namespace BelviVo.Native {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Imaging;
  using Microsoft.Win32;
  using System.Runtime.InteropServices;

  public class ConsoleWindow {
	  [DllImport("Kernel32")]
	  public static extern void AllocConsole();

	  [DllImport("Kernel32")]
	  public static extern void FreeConsole();

	  /// <summary>
	  /// Allocates a console for the process first, so the message from the string table is written
	  /// to that console.
	  /// </summary>
	  public static void OpenConsoleWithMessage() {
		  AllocConsole();
		  Console.WriteLine(StringResources.aJl2(47470));
	  }

	  public static void CloseConsole() {
		  FreeConsole();
	  }
  }

  public class FindApp {
	  /// <summary>
	  /// Returns true on the first subkey whose value contains c_name, and false if the registry
	  /// key is missing. c_name must hold a string, or the cast throws.
	  /// </summary>
	  public static bool Check(object c_name) {
		  string uninstallPath = StringResources.aJl2(47500);
		  RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstallPath);
		  if (key == null) {
			  return false;
		  }
		  // Each subkey is opened only as the enumerator reaches it.
		  using (IEnumerator<RegistryKey> subKeys = key.GetSubKeyNames().Select(name => key.OpenSubKey(name)).GetEnumerator()) {
			  while (subKeys.MoveNext()) {
				  // Missing or non-string values become null and are skipped.
				  string displayName = subKeys.Current.GetValue(StringResources.aJl2(47630)) as string;
				  if (displayName != null && displayName.Contains((string)c_name)) {
					  return true;
				  }
			  }
		  }
		  key.Close();
		  return false;
	  }
  }
}
