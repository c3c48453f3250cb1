/*
 * Wraps a native media handle: the constructor sets two base-class flags, stores file name, flag,
 * format, frame size and frame rate, then opens the handle through TpMv, which asks fMY.QVI for it
 * and throws if none comes back. Close hands the handle to fMY.TV1, and Position reads a stored
 * value that IpMs also returns.
 */
using System;

namespace SOLNOZO;

public class NativeMediaStream : yMp
{
    public NativeMediaStream(string fileName, UMB frameSize, float frameRate, bool flag, iMA format)
    {
        this.upMa(false);
        this.vpMH(true);
        this.SetFileName(fileName);
        this.SetFlag(flag);
        this.SetFormat(format);
        this.SetFrameSize(frameSize);
        this.SetFrameRate(frameRate);
        // Must run after the setters, since TpMv reads every setting back through the getters.
        this.TpMv();
    }

    public override void TpMv()
    {
        // Opening only when no handle is held keeps repeated calls from acquiring a second one.
        if (this.handle == IntPtr.Zero)
        {
            this.handle = fMY.QVI(this.GetFileName(), ((int) this.GetFormat()), this.GetFrameRate(), this.GetFrameSize(), this.GetFlag());
            bool failed = this.handle == IntPtr.Zero;
            if (failed)
            {
                // The message comes from a p31.wPlS lookup and includes the format that failed to
                // open.
                throw new Exception(string.Format(p31.wPlS(36226), this.GetFormat()));
            }
        }
    }

    public override void Close()
    {
        bool isOpen = this.handle != IntPtr.Zero;
        if (isOpen)
        {
            // Passed by ref so the call can change the stored handle field.
            fMY.TV1(ref this.handle);
        }
    }

    public override long Position
    {
        get
        {
            return this.position;
        }
        protected set
        {
            this.position = value;
        }
    }

    public override long IpMs()
    {
        return this.Position;
    }

    public string GetFileName()
    {
        return this.fileName;
    }

    public bool GetFlag()
    {
        return this.flag;
    }

    public float GetFrameRate()
    {
        return this.frameRate;
    }

    public iMA GetFormat()
    {
        return this.format;
    }

    public UMB GetFrameSize()
    {
        return this.frameSize;
    }

    private void SetFileName(string value)
    {
        this.fileName = value;
    }

    private void SetFlag(bool value)
    {
        this.flag = value;
    }

    private void SetFormat(iMA value)
    {
        this.format = value;
    }

    private void SetFrameRate(float value)
    {
        this.frameRate = value;
    }

    private void SetFrameSize(UMB value)
    {
        this.frameSize = value;
    }

    private object sync = new object();

    private IntPtr handle = IntPtr.Zero;

    private string fileName;

    private bool flag;

    private iMA format;

    private float frameRate;

    private UMB frameSize;

    private long position;
}
