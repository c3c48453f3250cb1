/*
 * Runs a line-oriented request/response loop over a TCP connection. tPVf takes a TcpClient,
 * records its endpoint and stream, then calls VPVI. Reads run asynchronously, and each completed
 * read appends decoded text to a line buffer until the text ends with the terminator. The line is
 * then parsed by VPVi and answered by WPV5, and the reply is written back. Any failure, an empty
 * read or a response whose zBt is true disposes the session, which closes the stream, then the
 * client, and raises Disposed.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Wj
{
    public abstract class TcpSessionBase : cgf, IDisposable
    {
        /// <summary>
        /// Set by every Dispose(bool) call and checked before each read, each write and in both
        /// callbacks, so the loop stops once the session is torn down.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Fixed at 128 bytes, so a longer line arrives over several reads and is joined in
        /// lineBuffer.
        /// </summary>
        private byte[] readBuffer;

        /// <summary>
        /// Holds decoded text across reads until it ends with the terminator, and is cleared after
        /// each request is parsed.
        /// </summary>
        private StringBuilder lineBuffer;

        private Encoding encoding;

        private string lineTerminator;

        public event EventHandler<EventArgs> Disposed;

        protected virtual void dPVV()
        {
            dPVV(aB8());
        }

        /// <summary>
        /// The stream is passed as the async state so OnReadCompleted can call EndRead on it. A
        /// stream that can't read, or a failed BeginRead, disposes the session.
        /// </summary>
        protected virtual void dPVV(Stream a)
        {
            if (disposed || !a.CanRead)
            {
                Dispose();
                return;
            }
            try
            {
                a.BeginRead(readBuffer, 0, readBuffer.Length, new AsyncCallback(OnReadCompleted), a);
            }
            catch (Exception)
            {
                Dispose();
            }
        }

        protected override void APVm(string a)
        {
            APVm(aB8(), a);
        }

        protected virtual void APVm(Stream a, string b)
        {
            if (disposed || !a.CanWrite)
            {
                Dispose();
                return;
            }
            try
            {
                // The appended terminator comes straight from hHR.fIHj(180078), not from NBp(), so
                // a terminator changed through EBj affects only how reads are split.
                byte[] data = uBs().GetBytes(b + hHR.fIHj(180078));
                a.BeginWrite(data, 0, data.Length, new AsyncCallback(OnWriteCompleted), a);
            }
            catch (Exception)
            {
                Dispose();
            }
        }

        public override void tPVf(object a)
        {
            // The as cast yields null when the argument is not a TcpClient.
            TcpClient client = a as TcpClient;
            yBu(client);
            NBi((IPEndPoint)iBX().Client.RemoteEndPoint);
            zBE(bBa().Address.ToString());
            tBf(iBX().GetStream());
            VPVI();
        }

        protected Encoding uBs()
        {
            return encoding;
        }

        protected void uBD(Encoding a)
        {
            encoding = a;
        }

        protected string NBp()
        {
            return lineTerminator;
        }

        protected void EBj(string a)
        {
            lineTerminator = a;
        }

        protected virtual void gPVk()
        {
            EventHandler<EventArgs> handler = Disposed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Closes the stream before the client and ignores exceptions from either close. The flag
        /// is set and gPVk raised on every call, whatever the argument.
        /// </summary>
        protected virtual void Dispose(bool a)
        {
            if (!disposed && a)
            {
                if (aB8() != null)
                {
                    try
                    {
                        aB8().Close();
                    }
                    catch (Exception)
                    {
                    }
                }
                if (iBX() != null)
                {
                    try
                    {
                        iBX().Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            disposed = true;
            gPVk();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void OnWriteCompleted(IAsyncResult a)
        {
            if (a == null)
            {
                Dispose();
                return;
            }
            Stream stream = (Stream)a.AsyncState;
            if (disposed || !stream.CanWrite)
            {
                Dispose();
                return;
            }
            try
            {
                stream.EndWrite(a);
            }
            catch (IOException)
            {
                Dispose();
            }
        }

        private void OnReadCompleted(IAsyncResult a)
        {
            if (a == null)
            {
                Dispose();
                return;
            }
            Stream stream = a.AsyncState as Stream;
            if (disposed || !stream.CanRead)
            {
                Dispose();
                return;
            }
            int count = 0;
            try
            {
                count = stream.EndRead(a);
            }
            catch (IOException)
            {
            }
            // Count stays zero when the peer closed the connection or EndRead threw an
            // IOException, and both cases end the session.
            if (count == 0)
            {
                Dispose();
                return;
            }
            string text = uBs().GetString(readBuffer, 0, count);
            lineBuffer.Append(text);
            // For example, a 200-byte line arrives as a 128-byte chunk without the terminator, so
            // another read is started, and the next 72 bytes complete it.
            if (!lineBuffer.ToString().EndsWith(NBp()))
            {
                dPVV();
                return;
            }
            // Trim strips the terminator and surrounding whitespace before parsing.
            string line = lineBuffer.ToString().Trim();
            xgo request = VPVi(line);
            lineBuffer.Clear();
            Egc response = WPV5(request);
            // If the client is gone, this returns without writing, disposing or reading again, so
            // the loop just stops.
            if (iBX() == null || !iBX().Connected)
            {
                return;
            }
            APVm(response);
            // A true zBt closes the session right after the write is started. Otherwise BPVs
            // receives the request and the next read begins.
            if (response.zBt())
            {
                Dispose();
                return;
            }
            BPVs(request);
            dPVV();
        }

        protected TcpSessionBase()
        {
            // Defaults are ASCII and the same terminator value that writes append.
            readBuffer = new byte[128];
            lineBuffer = new StringBuilder();
            encoding = Encoding.ASCII;
            lineTerminator = hHR.fIHj(180078);
        }
    }
}
