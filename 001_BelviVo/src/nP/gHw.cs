/*
 * Opens a native handle by index and exposes its numbered properties as double getter and setter
 * pairs, plus an MbK value through caE and caD. The constructor sets two flags and then opens the
 * handle, so the object is usable once it is built.
 */
using System; using System.Collections; using System.Collections.Generic; using System.ComponentModel; using System.Data; using System.Diagnostics; using System.Drawing; using System.IO; using System.Linq; using System.Net; using System.Net.Sockets; using System.Text; using System.Threading; using System.Reflection; namespace nP {
public class gHw : eHB {
private int cameraIndex;

public gHw (int a = 0) {
wqj .KAwEMz ( );
cameraIndex = a;
JqgK (false);
wqgO (true);
HqgC ( );
}
/// <summary>
/// An existing handle is kept, and a zero handle from z3e for cameraIndex raises an exception.
/// </summary>
public override void HqgC() {
if (YOw != IntPtr .Zero) {
return;
}
YOw = gHZ .z3e (cameraIndex);
if (YOw == IntPtr .Zero) {
throw new Exception (GqN .tDvw (18310));
}
}
public double oas() => gHZ .z30 (YOw, (sHy )10);

public void raF (double a) {
gHZ .y3z (YOw, (sHy )10, a);
}

public double Ka8() => gHZ .z30 (YOw, (sHy )11);

public void Na2 (double a) {
gHZ .y3z (YOw, (sHy )11, a);
}

public double Sat() => gHZ .z30 (YOw, (sHy )15);
public void Qaj(double a) {
gHZ .y3z (YOw, (sHy )15, a);
}

public double Pa9() => gHZ .z30 (YOw, (sHy )14);

public void kac (double a) {
gHZ .y3z (YOw, (sHy )14, a);
}

public double fay() => gHZ .z30 (YOw, (sHy )13);

public void Aam (double a) {
gHZ .y3z (YOw, (sHy )13, a);
}

public double Uax() => gHZ .z30 (YOw, (sHy )12);
public void raV(double a) {
gHZ .y3z (YOw, (sHy )12, a);
}

public MbK gan() => gHZ .caE (YOw);
public void QaI(MbK a) {
gHZ .caD (YOw, a);
}

public double maf() => gHZ .z30 (YOw, (sHy )5);
public void Ea0 (double a) {
gHZ .y3z (YOw, (sHy )5, a);
}

/// <summary>
/// Opens index 0, 1, 2 and so on, closing each one that opens, and returns the first index that
/// fails. If 0 and 1 open and 2 fails, the result is 2.
/// </summary>
public static int hOE() {
int s = 0;
while (true) {
var v = gHZ .z3e (s);
if (v == IntPtr .Zero) {
return s;
}
gHZ .p3I (ref v);
++s;
}
}
}  }
