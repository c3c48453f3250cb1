/*
 * Runs one text-based TCP session. ReceiveData attaches a connected TcpClient and its stream, and
 * reads then run asynchronously, adding decoded text to a buffer until it ends with the delimiter.
 * Each complete message is trimmed, parsed and handled, and the reply is sent back. The session
 * then either disposes, when the reply is locked, or reports the command and reads again. Outgoing
 * lines are encoded the same way, and a failed stream check, an exception or a zero-byte read ends
 * in Dispose, which closes the stream and client and raises Disposed.
 */
#pragma warning disable CS1591

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Imaging;

public abstract class TcpSessionBase : ConnectionBase, IDisposable
{
        private bool disposed;

        /// <summary>
        /// Reused for every BeginRead. At the constructor's 128 bytes, a longer message arrives
        /// across several read callbacks.
        /// </summary>
        private byte[] readBuffer;

        /// <summary>
        /// Keeps decoded text across reads until it ends with the delimiter, and is cleared once a
        /// full message is taken from it.
        /// </summary>
        private StringBuilder received;

        private Encoding textEncoding;

        private string delimiter;

        public event EventHandler<EventArgs> Disposed;

        protected Encoding GetTextEncoding()
        {
            return textEncoding;
        }

        protected void SetTextEncoding(Encoding encoding)
        {
            textEncoding = encoding;
        }

        protected string GetDelimiter()
        {
            return delimiter;
        }

        protected void SetDelimiter(string value)
        {
            delimiter = value;
        }

        protected virtual void Receive()
        {
            ReceiveFromStream(GetStream2());
        }

        /// <summary>
        /// A disposed session or unreadable stream ends the session instead of throwing. The stream
        /// is passed as async state so OnReadCompleted can call EndRead on the same object.
        /// </summary>
        protected virtual void ReceiveFromStream(Stream stream)
        {
            if (disposed)
            {
                Dispose();
                return;
            }
            if (!stream.CanRead)
            {
                Dispose();
                return;
            }
            try
            {
                stream.BeginRead(readBuffer, 0, readBuffer.Length, new AsyncCallback(OnReadCompleted), stream);
            }
            catch (Exception)
            {
                Dispose();
            }
        }

        protected override void WriteLine2(string line)
        {
            SendEncoded(GetStream2(), line);
        }

        /// <summary>
        /// Appends the same looked-up string that the constructor uses as the default delimiter.
        /// The write is not awaited, and OnWriteCompleted finishes it.
        /// </summary>
        protected virtual void SendEncoded(Stream stream, string text)
        {
            if (disposed)
            {
                Dispose();
                return;
            }
            if (!stream.CanWrite)
            {
                Dispose();
                return;
            }
            try
            {
                byte[] bytes = GetTextEncoding().GetBytes(text + StringResources.Lookup(160998));
                stream.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(OnWriteCompleted), stream);
            }
            catch (Exception)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Stores the client, then the endpoint and stream read from it, so the order matters. The
        /// remote address is recorded through SetLastLine before OnStarted runs.
        /// </summary>
        public override void ReceiveData(object state)
        {
            TcpClient tcpClient = (TcpClient)((state is TcpClient) ? state : null);
            SetClient(tcpClient);
            SetEndPoint((IPEndPoint)GetClient().Client.RemoteEndPoint);
            SetLastLine(GetEndPoint().Address.ToString());
            SetStream(GetClient().GetStream());
            OnStarted();
        }

        protected virtual void OnDisposed()
        {
            if (Disposed != null)
            {
                Disposed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stream and client are closed only on the first call with disposing true. The flag is set
        /// and Disposed is raised on every call, so each extra Dispose from a callback raises the
        /// event again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed && disposing)
            {
                if (GetStream2() != null)
                {
                    try
                    {
                        GetStream2().Close();
                    }
                    catch (Exception)
                    {
                    }
                }
                if (GetClient() != null)
                {
                    try
                    {
                        GetClient().Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            disposed = true;
            OnDisposed();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void OnWriteCompleted(IAsyncResult result)
        {
            if (result == null)
            {
                Dispose();
                return;
            }
            Stream stream = (Stream)result.AsyncState;
            if (disposed)
            {
                Dispose();
                return;
            }
            if (!stream.CanWrite)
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

        private void OnReadCompleted(IAsyncResult result)
        {
            if (result == null)
            {
                Dispose();
                return;
            }
            Stream stream = result.AsyncState as Stream;
            string text = null;
            FormattedMessage message = null;
            ParsedCommand command = null;
            if (disposed)
            {
                Dispose();
                return;
            }
            if (!stream.CanRead)
            {
                Dispose();
                return;
            }
            int bytesRead;
            try
            {
                // An IOException here counts as zero bytes read, so the session ends just as it
                // does when the peer closes.
                bytesRead = stream.EndRead(result);
            }
            catch (IOException)
            {
                bytesRead = 0;
            }
            if (bytesRead == 0)
            {
                Dispose();
                return;
            }
            text = GetTextEncoding().GetString(readBuffer, 0, bytesRead);
            received.Append(text);
            // For example, a first read of "AB" does not end with the delimiter, so another read
            // starts. A second read of "C" plus the delimiter completes it, and the accumulated
            // text is handled as one message.
            if (!received.ToString().EndsWith(GetDelimiter()))
            {
                Receive();
                return;
            }
            text = received.ToString().Trim();
            received.Clear();
            command = ParseCommand(text);
            message = HandleCommand(command);
            // If the client is gone after handling, the reply is dropped and no further read is
            // queued, without disposing.
            if (GetClient() == null)
            {
                return;
            }
            if (!GetClient().Connected)
            {
                return;
            }
            SendMessage(message);
            // A locked reply ends the session after it is sent. Otherwise OnCommand sees the
            // parsed command before the next read is queued.
            if (message.IsLocked())
            {
                Dispose();
            }
            else
            {
                OnCommand(command);
                Receive();
            }
        }

        /// <summary>
        /// Bootstrap.Initialize runs before the defaults are set. Subclasses can replace the ASCII
        /// encoding and the delimiter through the setters.
        /// </summary>
        protected TcpSessionBase()
        {
            Bootstrap.Initialize();
            readBuffer = new byte[128];
            received = new StringBuilder();
            textEncoding = Encoding.ASCII;
            delimiter = StringResources.Lookup(160998);
        }
}
