using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace SOLNOZO
{
    public abstract class TcpSessionBase : ixL, IDisposable
    {
        private EventHandler<EventArgs> disposedHandlers;

        private bool disposed;

        private byte[] buffer;

        private StringBuilder received;

        private Encoding messageEncoding;

        private string terminator;

        public event EventHandler<EventArgs> Disposed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<EventArgs> eventHandler = this.disposedHandlers;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.disposedHandlers, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<EventArgs> eventHandler = this.disposedHandlers;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.disposedHandlers, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        protected Encoding MessageEncoding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return messageEncoding;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                messageEncoding = value;
            }
        }

        protected string Terminator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return terminator;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                terminator = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void BeginReceive()
        {
            BeginReceive(N61());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void BeginReceive(Stream stream)
        {
            if (disposed || !stream.CanRead)
            {
                Dispose();
                return;
            }
            try
            {
                stream.BeginRead(buffer, 0, buffer.Length, OnReceived, stream);
            }
            catch (Exception)
            {
                Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void FpAM(string message)
        {
            BeginSend(N61(), message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void BeginSend(Stream stream, string message)
        {
            if (disposed || !stream.CanWrite)
            {
                Dispose();
                return;
            }
            try
            {
                byte[] data = MessageEncoding.GetBytes(message + (string)p31.wPlS(180996));
                stream.BeginWrite(data, 0, data.Length, OnSent, stream);
            }
            catch (Exception)
            {
                Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void xpAP(object state)
        {
            TcpClient tcpClient = state as TcpClient;
            this.I6I(tcpClient);
            this.P6q((IPEndPoint)Wrz().Client.RemoteEndPoint);
            this.b6l(S67().Address.ToString());
            this.Y6s(Wrz().GetStream());
            hpAQ();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnDisposed()
        {
            if (disposedHandlers != null)
            {
                disposedHandlers(this, EventArgs.Empty);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed && disposing)
            {
                if (N61() != null)
                {
                    try
                    {
                        N61().Close();
                    }
                    catch (Exception)
                    {
                    }
                }
                if (Wrz() != null)
                {
                    try
                    {
                        Wrz().Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            disposed = true;
            OnDisposed();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSent(IAsyncResult result)
        {
            if (result == null)
            {
                Dispose();
                return;
            }
            Stream stream = (Stream)result.AsyncState;
            if (disposed || !stream.CanWrite)
            {
                Dispose();
                return;
            }
            try
            {
                stream.EndWrite(result);
            }
            catch (IOException)
            {
                Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnReceived(IAsyncResult result)
        {
            if (result == null)
            {
                Dispose();
                return;
            }
            Stream stream = result.AsyncState as Stream;
            if (disposed || !stream.CanRead)
            {
                Dispose();
                return;
            }
            int count = 0;
            try
            {
                count = stream.EndRead(result);
            }
            catch (IOException)
            {
            }
            if (count == 0)
            {
                Dispose();
                return;
            }
            string text = MessageEncoding.GetString(buffer, 0, count);
            received.Append(text);
            if (!received.ToString().EndsWith(Terminator))
            {
                BeginReceive();
                return;
            }
            string data = received.ToString().Trim();
            Sxa request = RpAZ(data);
            received.Clear();
            data = null;
            yxP reply = ApAn(request);
            if (Wrz() == null || !Wrz().Connected)
            {
                return;
            }
            FpAM(reply);
            if (reply.v6W())
            {
                Dispose();
                return;
            }
            LpAt(request);
            request = null;
            reply = null;
            BeginReceive();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TcpSessionBase()
        {
            g3U.X6TCvz();
            buffer = new byte[128];
            received = new StringBuilder();
            messageEncoding = Encoding.ASCII;
            terminator = (string)p31.wPlS(180996);
        }
    }
}
