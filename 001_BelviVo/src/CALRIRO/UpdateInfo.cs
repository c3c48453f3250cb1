/*
 * Holds one update record: a version, a date, a download string and three unnamed boolean flags,
 * each kept in a private field behind a getter and setter. Two methods build display text from
 * these values. They fetch fixed text pieces by numeric id through GetString, which forwards to
 * swa.Ko63, and join them with the Concat helpers. The constructor calls InitializeRuntime before
 * any field is set, so every instance first runs WwX.uelS4z.
 */
using System; using System.Windows.Forms; using CALRIRO; using System.Text; using System.Linq; using System.Collections.Generic; using System.Globalization; using System.Reflection; using System.Runtime.CompilerServices; using System.Threading.Tasks; using System.IO; namespace CALRIRO {
using CALRIRO;
internal class UpdateInfo
{
internal Version Version
{
[MethodImpl(MethodImplOptions.NoInlining)]
 get
{
return version;
}
[MethodImpl(MethodImplOptions.NoInlining)]
 set
{
							version = value;
}
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal bool GetFirstFlag()
{
return firstFlag;
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal void SetFirstFlag(bool value)
{
			firstFlag = value;
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal bool GetSecondFlag()
{
return secondFlag;
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal void SetSecondFlag(bool value)
{
	secondFlag = value;
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal bool GetThirdFlag()
{
return thirdFlag;
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal void SetThirdFlag(bool value)
{
		thirdFlag = value;
}
internal DateTime Date
{
[MethodImpl(MethodImplOptions.NoInlining)]
 get
{
return date;
}
[MethodImpl(MethodImplOptions.NoInlining)]
 set
{
date = value;
}
}
internal string Download
{
[MethodImpl(MethodImplOptions.NoInlining)]
 get
{
return download;
}
[MethodImpl(MethodImplOptions.NoInlining)]
 set
{
download = value;
}
}
[MethodImpl(MethodImplOptions.NoInlining)]
public string GetDownloadText()
{
// Two text pieces are joined into a format string, and then Download fills its placeholder. A null
// Download is formatted as empty text.
return string.Format((string)Concat(swa.Ko63(30346), GetString(30426)), Download);
}
[MethodImpl(MethodImplOptions.NoInlining)]
public override string ToString()
{
// Version is dereferenced here, so this throws if Version was never set. Date is a struct and
// defaults to DateTime.MinValue.
return (string)Concat( Version.ToString (), GetString (5046), Date.ToString ());
}
[MethodImpl(MethodImplOptions.NoInlining)]
public UpdateInfo()
{
InitializeRuntime();
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static object GetString(int id)
{
return swa.Ko63(id);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static object Concat(object first, object second)
{
// The casts throw if a piece is not a string. Null pieces are joined as empty.
return string.Concat((string)first, (string)second);
}
[MethodImpl(MethodImplOptions.NoInlining)]

internal static object Concat(object first, object second, object third)
{
return string.Concat((string)first, (string)second, (string)third);
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static void InitializeRuntime()
{
WwX.uelS4z();
}
/// <summary>
/// The fields start as null, false or DateTime.MinValue until a setter runs.
/// </summary>
System.Version version;
bool firstFlag;
bool secondFlag;
bool thirdFlag;
System.DateTime date;
string download;
}
}
