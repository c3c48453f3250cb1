/*
 * Holds the TCP client, network stream, endpoint and address-family text for one socket
 * connection, and leaves sending, receiving a parsed command and exchanging to subclasses.
 * Incoming text goes through Receive(string), where Parse splits it into a QvxHash before the
 * abstract Receive(QvxHash) builds a QvxPackage. Outgoing packages become text through ToString
 * and go to the abstract Send(string). Two helpers copy raw bytes or re-encoded characters between
 * streams until the source ends.
 */
namespace CybeVik
{
    /// <summary>
    /// Base class for socket based connections.
    /// </summary>
    public abstract class SocketBase
    {
        private System.Net.Sockets.TcpClient client;
        private System.Net.Sockets.NetworkStream stream;
        private System.Net.IPEndPoint ip_end_point;
        private string address_family;

        /// <summary>
        /// Send(QvxPackage) passes its text here, so subclasses only write strings.
        /// </summary>
        protected abstract void Send(string text);
        protected abstract QvxPackage Receive(QvxHash package);
        public abstract void Exchange(object @object);

        protected System.Net.Sockets.TcpClient Client
        {
            get { return client; }
            set { client = value; }
        }

        protected System.Net.Sockets.NetworkStream Stream
        {
            get { return stream; }
            set { stream = value; }
        }

        protected System.Net.IPEndPoint IPEndPoint
        {
            get { return ip_end_point; }
            set { ip_end_point = value; }
        }

        protected string AddressFamily
        {
            get { return address_family; }
            set { address_family = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual QvxPackage Receive(string text)
        {
            // Parse runs first, so subclasses get the command and arguments already split.
            return (QvxPackage)Receive(Parse(text));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Send(QvxPackage package)
        {
            Send(package.ToString());
        }

        /// <summary>
        /// Splits the text into an upper-cased command word and its arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual QvxHash Parse(string text)
        {
            QvxHash hash = new QvxHash();
            hash.SetText(text);
            // Only single spaces split, so "get  x" yields an empty argument between the two
            // spaces.
            string[] words = text.Split(new char[] { ' ' });
            // Empty text gives one empty word, so the command and argument list are empty. The
            // invariant culture makes "get" and "GET" the same command in any locale.
            string command = words[0].ToUpperInvariant();
            hash.SetArguments(new System.Collections.Generic.List<string>(System.Linq.Enumerable.Skip(words, 1)));
            // For "get a b" the arguments are a and b, and the argument text is "a b".
            hash.SetArgumentText(string.Join(" ", System.Linq.Enumerable.Skip(words, 1)));
            hash.SetCommand(command);
            return hash;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Connect()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Handle(QvxHash package)
        {
        }

        /// <summary>
        /// Copies all bytes from one stream to another and returns the number of bytes copied.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual long Receive(System.IO.Stream a, System.IO.Stream b, int c)
        {
            // The value of c sets the buffer size. With zero, Read returns zero and nothing is
            // copied.
            byte[] d = new byte[c];
            int g = 0;
            long f = 0;
            // Read returning zero marks the end of the source. Each partial read writes only the
            // bytes actually read.
            while ((g = a.Read(d, 0, d.Length)) > 0)
            {
                b.Write(d, 0, g);
                f += g;
            }

            return f;
        }

        /// <summary>
        /// Copies all characters from one stream to another, writing them with the given encoding,
        /// and returns the number of characters copied.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual long Receive(System.IO.Stream a, System.IO.Stream b, int c, System.Text.Encoding d)
        {
            char[] n = new char[c];
            int f = 0;
            long g = 0;
            // Disposing the reader and writer also closes a and b, and the writer flushes on
            // dispose.
            using (System.IO.StreamReader l = new System.IO.StreamReader(a))
            {
                using (System.IO.StreamWriter j = new System.IO.StreamWriter(b, d))
                {
                    // The count is in characters, so for multibyte encodings it differs from the
                    // bytes written.
                    while ((f = l.Read(n, 0, n.Length)) > 0)
                    {
                        j.Write(n, 0, f);
                        g += f;
                    }
                }
            }

            return g;
        }
    }
}
