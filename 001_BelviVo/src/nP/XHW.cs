/*
 * Keeps a native handle opened from a file name and reports its position through property 1 of
 * gHZ's get and set calls. HqgC opens the handle only once, and oqgv lets the base class work out
 * the seek target before it is written to the handle.
 */
using System; using System.Collections; using System.Collections.Generic; using System.ComponentModel; using System.Data; using System.Diagnostics; using System.Drawing; using System.IO; using System.Linq; using System.Net; using System.Net.Sockets; using System.Text; using System.Threading; using System.Reflection; namespace nP {
public class XHW : eHB {
readonly static object shortExtensionList;
readonly static object extensionList;
private object fileName;

static XHW() {
wqj .KAwEMz ( );
shortExtensionList = new string [] { GqN .tDvw (490), GqN .tDvw (18780) };
extensionList = new string [] { GqN .tDvw (490), GqN .tDvw (18794), GqN .tDvw (18806), GqN .tDvw (18780), GqN .tDvw (18820) };
}
/// <summary>
/// The early return keeps a single handle across repeated calls, and a zero handle from the open
/// raises an exception.
/// </summary>
public override void HqgC() {
if (YOw != IntPtr .Zero) {
return;
}
YOw = gHZ .C3n ((string )fileName);
if (YOw == IntPtr .Zero) {
throw new Exception (GqN .tDvw (18730));
}
}
public override long Position { get {
return (long )gHZ .z30 (YOw, (sHy )1);
}

 protected set { } }
/// <summary>
/// The position is read back from the handle rather than taken from p.
/// </summary>
public override long oqgv(long a, SeekOrigin b = SeekOrigin .Current) {
long p = base .oqgv (a, b);
gHZ .y3z (YOw, (sHy )1, p);
return Position;
}

private sealed class mh {
public string name;
internal bool Matches(string x) => x .Equals (name .ToLower());
}

private sealed class mi {
public string name;
internal bool Matches(string x) => x .Equals (name .ToLower());
}
}  }
