using System;
using System.Runtime.CompilerServices;
using nP;

namespace QvxWin.Updates;

internal class UpdateInfo
{
    /// <summary>
    /// Release version; ToString calls its ToString first, so a null value there throws a
    /// NullReferenceException.
    /// </summary>
    private Version version;

    private bool flagA;

    private bool flagB;

    private bool flagC;

    /// <summary>
    /// Stays DateTime.MinValue until set, and ToString then prints that minimum date.
    /// </summary>
    private DateTime date;

    /// <summary>
    /// Passed as argument 0 to the format in DownloadUrl; a null value is formatted as an empty
    /// string.
    /// </summary>
    private string download;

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

    internal bool FlagA
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return flagA;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            flagA = value;
        }
    }

    internal bool FlagB
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return flagB;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            flagB = value;
        }
    }

    internal bool FlagC
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return flagC;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            flagC = value;
        }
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

    /// <summary>
    /// Joins two strings from GqN.tDvw into one composite format and fills it with Download, so the
    /// URL changes only through Download or those strings.
    /// </summary>
    public string DownloadUrl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return string.Format(GqN.tDvw(6154) + GqN.tDvw(6234), Download);
        }
    }

    /// <summary>
    /// Version text, a separator from GqN.tDvw, then Date in the current culture's default format.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return Version.ToString() + GqN.tDvw(588) + Date.ToString();
    }

    /// <summary>
    /// All fields keep their defaults here: null version and download, false flags,
    /// DateTime.MinValue.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public UpdateInfo()
    {
        wqj.KAwEMz();
    }
}
