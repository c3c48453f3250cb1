// Hidden resource texts: the resources are not in the sources, so each key returns its own name.
namespace QvLoc.Resources
{
    internal static class Resources7
    {
        internal static System.Globalization.CultureInfo Culture { get; set; }
        internal static string Offline6 => nameof(Offline6);
        internal static string b0028 => nameof(b0028);
        internal static string cursor => nameof(cursor);
        internal static string ellipse => nameof(ellipse);
        internal static string line => nameof(line);
        internal static string measure => nameof(measure);
        internal static string pin => nameof(pin);
        internal static string point => nameof(point);
        internal static string r0079 => nameof(r0079);
        internal static string r0113 => nameof(r0113);
        internal static string r0143 => nameof(r0143);
        internal static string r0177 => nameof(r0177);
        internal static string r0306 => nameof(r0306);
        internal static string r0400 => nameof(r0400);
        internal static string r0457 => nameof(r0457);
        internal static string r0459 => nameof(r0459);
        internal static string r0460 => nameof(r0460);
        internal static string r0468 => nameof(r0468);
        internal static string r0471 => nameof(r0471);
        internal static string r0474 => nameof(r0474);
        internal static string r0542 => nameof(r0542);
        internal static string r0751 => nameof(r0751);
        internal static string r0752 => nameof(r0752);
        internal static string r0758 => nameof(r0758);
        internal static string r0776 => nameof(r0776);
        internal static string r0862 => nameof(r0862);
        internal static string r0897 => nameof(r0897);
        internal static string r0931 => nameof(r0931);
        internal static string r0932 => nameof(r0932);
        internal static string r0972 => nameof(r0972);
        internal static string r0973 => nameof(r0973);
        internal static string r1044 => nameof(r1044);
        internal static string r1045 => nameof(r1045);
        internal static string r1046 => nameof(r1046);
        internal static string r1047 => nameof(r1047);
        internal static string r1048 => nameof(r1048);
        internal static string r1049 => nameof(r1049);
        internal static string r1050 => nameof(r1050);
        internal static string r1335 => nameof(r1335);
        internal static string r1549 => nameof(r1549);
        internal static string r1591 => nameof(r1591);
        internal static string r1619 => nameof(r1619);
        internal static string r1827 => nameof(r1827);
        internal static string r2202 => nameof(r2202);
        internal static string r2229 => nameof(r2229);
        internal static string r2235 => nameof(r2235);
        internal static string r2391 => nameof(r2391);
        internal static string r2701 => nameof(r2701);
        internal static string r3200 => nameof(r3200);
        internal static string r3202 => nameof(r3202);
        internal static string r3203 => nameof(r3203);
        internal static string r3212 => nameof(r3212);
        internal static string r3400 => nameof(r3400);
        internal static string r3402 => nameof(r3402);
        internal static string r3403 => nameof(r3403);
        internal static string r3405 => nameof(r3405);
        internal static string r3426 => nameof(r3426);
        internal static string r3829 => nameof(r3829);
        internal static string r3859 => nameof(r3859);
        internal static string r3960 => nameof(r3960);
        internal static string r3961 => nameof(r3961);
        internal static string r3962 => nameof(r3962);
        internal static string r4043 => nameof(r4043);
        internal static string r4045 => nameof(r4045);
        internal static string r4046 => nameof(r4046);
        internal static string r6130 => nameof(r6130);
        internal static string r6135 => nameof(r6135);
        internal static string r6157 => nameof(r6157);
        internal static string r6164 => nameof(r6164);
        internal static string r6180 => nameof(r6180);
        internal static string r780 => nameof(r780);
        internal static string rect => nameof(rect);
        internal static string text => nameof(text);
        internal static string url => nameof(url);
    }
}
