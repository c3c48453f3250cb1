/*
 * Provides two status-bar buttons: one composes a support request and the other opens a help page.
 * The static constructor first runs Bootstrap.Initialize, then builds each button around a handler
 * of the shared SupportHandlers instance and labels it from AppResources. Clicking the support
 * button runs SendSupportRequest. That method consults LicenseChecker.CheckSupportExpired and asks
 * the user before building a message body from resource strings, assembly details, about text and
 * the account manager's server address, which it passes to Helper.StartFormattedProcess. Most
 * helpers take and return object and cast inside.
 */
using System;
using System.Runtime.CompilerServices;
using Eto.Forms;
using LanraVia.Localization;
using BelviVo.UI;
using Imaging;

namespace BelviVo
{
	internal abstract class Support
	{
		/// <summary>
		/// Created once in the static constructor and returned unchanged through SupoortCommand;
		/// its click runs SupportHandlers.OnSupportClicked.
		/// </summary>
		private static readonly StatusButtonEx supportCommand;
		private static readonly StatusButtonEx wikiCommand;

		/// <summary>
		/// The support command sends a support request, the wiki command opens the online manual.
		/// </summary>
		static Support()
		{
			// Runs first, so Bootstrap.Initialize has already been called before either button is
			// created and labelled.
			RefreshState();
			supportCommand = new StatusButtonEx(SupportHandlers.Shared.OnSupportClicked);
			SetButtonText(supportCommand, GetReportProblemText());
			wikiCommand = new StatusButtonEx(SupportHandlers.Shared.OnHelpClicked);
			SetButtonText(wikiCommand, GetOnlineManualText());
		}

		internal static StatusButtonEx SupoortCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => supportCommand;
		}

		internal static StatusButtonEx WikiCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => wikiCommand;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void SendSupportRequest()
		{
			// The request continues only when CheckSupportExpired returns true; a false result
			// ends the method silently, with no message shown.
			if (!LicenseChecker.CheckSupportExpired())
			{
				return;
			}
			// Declining this question also ends the method, so no process is started.
			if (!Helper.AskYesNo(AppResources.SupportEmailHint, null, MessageBoxDefaultButton.Yes))
			{
				return;
			}
			// The body is assembled in this order: a resource string, the prompt asking the user
			// to add their text, another resource string, and line breaks. Then come the assembly
			// details, the about info and the server address, each preceded by line breaks.
			string text = string.Concat(new string[]
			{
				(string)GetResourceString(21630),
				(string)GetSupportEmailPrompt(),
				(string)GetResourceString(9786),
				(string)GetNewLine(),
				(string)GetNewLine(),
				Environment.NewLine,
				(string)GetResourceString(21636),
				(string)GetNewLine(),
				(string)GetAssemblyInfos(),
				(string)GetNewLine(),
				Environment.NewLine,
				(string)GetAboutInfo(),
				(string)GetNewLine(),
				Environment.NewLine,
				(string)GetAccountInfo(GetAccountManager())
			});
			// Hands the assembled body to Helper.StartFormattedProcess as the last argument, after
			// two further resource strings.
			Helper.StartFormattedProcess(GetResourceString(21782), StringResources.GetString(21828), text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RefreshState()
		{
			Bootstrap.Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetReportProblemText()
		{
			return AppResources.ReportProblem;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object first, object second)
		{
			return string.Concat((string)first, (string)second);
		}

		/// <summary>
		/// Both arguments are cast, so a non-null argument of any other type throws
		/// InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetButtonText(object button, object text)
		{
			((StatusButtonEx)button).Text = (string)text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetOnlineManualText()
		{
			return AppResources.OnlineManual;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceString(int id)
		{
			return StringResources.GetString(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetShortcut(object command, Keys keys)
		{
			((Command)command).Shortcut = keys;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSupportEmailPrompt()
		{
			return AppResources.SupportEmailPleaseAddHere;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNewLine()
		{
			return Environment.NewLine;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyInfos()
		{
			return HelperAssemblies.AllAssemblyInfos;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAboutInfo()
		{
			return QvxApp.AboutInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAccountManager()
		{
			return QvxApp.AccountManager;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAccountInfo(object accountManager)
		{
			// The argument must be a LicenseManager; the returned value is the server address read
			// from it.
			return ((LicenseManager)accountManager).ReadServerAddress();
		}

		[Serializable]
		private sealed class SupportHandlers
		{
			/// <summary>
			/// The single instance whose methods serve as the click handlers wired up in the static
			/// constructor.
			/// </summary>
			public static readonly SupportHandlers Shared = new SupportHandlers();

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void OnSupportClicked(object sender, EventArgs e)
			{
				ShowSupport();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void OnHelpClicked(object sender, EventArgs e)
			{
				// The page to open comes from a resource string looked up at click time rather
				// than from text held in this code.
				ShowMessage(GetText(216866));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ShowSupport()
			{
				Support.SendSupportRequest();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetText(int id)
			{
				return StringResources.GetString(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ShowMessage(object page)
			{
				Helper.OpenHelpPage(page);
			}
		}
	}
}
