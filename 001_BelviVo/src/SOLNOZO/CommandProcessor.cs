/*
 * Base for processors that read text command lines from a TCP connection and answer them.
 * Subclasses supply Run, Send(string) and Execute(Command). The base class splits a line into a
 * Command and passes it to Execute, and renders a Reply to text before handing it to Send. The
 * connection's client, stream, endpoint and identifier are kept in protected properties for
 * subclasses to fill and use. Two stream-copy helpers return how much they moved.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SOLNOZO
{
    public abstract class CommandProcessor
    {
        protected TcpClient Client { get; set; }

        protected NetworkStream NetworkStream { get; set; }

        protected IPEndPoint RemoteEndPoint { get; set; }

        protected string Identifier { get; set; }

        protected CommandProcessor()
        {
            g3U.X6TCvz();
        }

        public abstract void Run(object state);

        protected abstract void Send(string text);

        protected abstract Reply Execute(Command command);

        protected virtual Reply Execute(string line)
        {
            return this.Execute(this.Parse(line));
        }

        protected virtual void Send(Reply reply)
        {
            this.Send(reply.ToString());
        }

        protected virtual Command Parse(string line)
        {
            Command command = new Command();
            command.RawLine = line;
            // Splitting on single spaces means two spaces in a row give an empty argument. An
            // empty line gives Name "" and no arguments, and a null line throws.
            string[] parts = line.Split(new char[] { ' ' });
            // The name is upper-cased with the invariant culture, so "list a b" yields Name "LIST"
            // and Arguments ["a", "b"].
            string name = parts[0].ToUpperInvariant();
            command.Name = name;
            command.ArgumentText = string.Join(p31.wPlS(206), parts.Skip(1));
            command.Arguments = new List<string>(parts.Skip(1));
            return command;
        }

        protected virtual void OnClosed()
        {
        }

        protected virtual void OnCommand(Command command)
        {
        }

        protected virtual long CopyStream(Stream source, Stream target, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];
            int read = 0;
            long total = 0;
            // Reads until the source reports zero bytes and sums each chunk, so a 10-byte source
            // with bufferSize 4 is copied as 4, 4 and 2 and returns 10.
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
                total += read;
            }
            return total;
        }

        /// <summary>
        /// Counts characters, not bytes. Only the writer uses the given encoding, and the reader
        /// detects its own.
        /// </summary>
        protected virtual long CopyStream(Stream source, Stream target, int bufferSize, Encoding encoding)
        {
            char[] buffer = new char[bufferSize];
            long total = 0;
            // Disposing the reader and writer also closes source and target. Disposing the writer
            // flushes its pending text.
            using (StreamReader reader = new StreamReader(source))
            {
                using (StreamWriter writer = new StreamWriter(target, encoding))
                {
                    int read;
                    while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, read);
                        total += read;
                    }
                }
            }
            return total;
        }
    }
}
