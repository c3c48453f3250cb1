/*
 * Holds the details of one release (a version, three boolean flags, a date and a download string)
 * and builds display text from them. Text fragments are fetched by numeric id through GetString,
 * which forwards to B6X.rmQz. GetDownloadMessage joins two fragments into a format string and
 * fills it with Download through string.Format. A static object field backs IsInstanceMissing and
 * GetInstance, so GetInstance returns null while IsInstanceMissing reports true. Every constructor
 * call also runs the static Initialize.
 */
namespace mp
{
	internal class ReleaseInfo
	{
		private System.Version version;

		private bool firstFlag;

		private bool secondFlag;

		private bool thirdFlag;

		private System.DateTime date;

		private string download;

		/// <summary>
		/// Typed as object and cast in GetInstance, so storing anything other than a ReleaseInfo
		/// makes GetInstance throw InvalidCastException.
		/// </summary>
		private static object instance;

		internal System.Version Version
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return version;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				version = value;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetFirstFlag()
		{
			return firstFlag;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFirstFlag(bool value)
		{
			firstFlag = value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetSecondFlag()
		{
			return secondFlag;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSecondFlag(bool value)
		{
			secondFlag = value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetThirdFlag()
		{
			return thirdFlag;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetThirdFlag(bool value)
		{
			thirdFlag = value;
		}

		internal System.DateTime Date
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return date;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				date = value;
			}
		}

		internal string Download
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return download;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				download = value;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public string GetDownloadMessage()
		{
			// The format is the concatenation of two fetched fragments, and string.Format
			// substitutes Download for each {0} in it; a null Download leaves that spot empty,
			// while a placeholder such as {1} throws FormatException because only one argument is
			// passed.
			return (string)FormatString((object)(B6X.rmQz(30130) + (string)GetString(30210)), (object)Download);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Throws NullReferenceException if Version was never set; an unset Date prints as
			// DateTime.MinValue, and both conversions use the current culture.
			return Version.ToString() + (string)GetString(4774) + Date.ToString();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ReleaseInfo()
		{
			// Initialize is static but called here, so it runs again on each new instance rather
			// than once per type.
			Initialize();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsInstanceMissing()
		{
			return instance == null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static ReleaseInfo GetInstance()
		{
			return (ReleaseInfo)instance;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetString(int id)
		{
			return B6X.rmQz(id);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object FormatString(object format, object argument)
		{
			// A null format makes string.Format throw ArgumentNullException, and the cast also
			// throws if format is not a string.
			return string.Format((string)format, argument);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
			A6T.UDGQfz();
		}
	}
}
