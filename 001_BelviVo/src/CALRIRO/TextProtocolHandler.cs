/*
 * Base for line-based TCP servers. Subclasses keep the client, stream, remote endpoint and a
 * session value through the protected accessors, and they implement Run, Send(string) and
 * HandleCommand(Command). An incoming line goes through HandleCommand(string), which parses it
 * with ParseCommand and dispatches the resulting Command. A Response is rendered by its ToString
 * and handed to the abstract Send. CopyStream helpers move data between streams in fixed-size
 * chunks, as bytes or as re-encoded characters.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CALRIRO
{
    public abstract class TextProtocolHandler
    {
        private TcpClient client;

        private NetworkStream stream;

        private IPEndPoint remoteEndPoint;

        private string sessionValue;


        protected abstract void Send(string line);

        protected abstract Response HandleCommand(Command command);

        public abstract void Run(object state);


        protected TcpClient GetClient()
        {
            return client;
        }


        protected void SetClient(TcpClient value)
        {
            client = value;
        }

        protected NetworkStream GetStream()
        {
            return stream;
        }

        protected void SetStream(NetworkStream value)
        {
            stream = value;
        }

        protected IPEndPoint GetRemoteEndPoint()
        {
            return remoteEndPoint;
        }

        protected void SetRemoteEndPoint(IPEndPoint value)
        {
            remoteEndPoint = value;
        }

        protected string GetSessionValue()
        {
            return sessionValue;
        }

        protected void SetSessionValue(string value)
        {
            sessionValue = value;
        }

        protected virtual Response HandleCommand(string line)
        {
            return HandleCommand(ParseCommand(line));
        }

        protected virtual void Send(Response response)
        {
            Send(response.ToString());
        }

        /// <summary>
        /// Splits on single spaces only, so "get  a" yields the arguments "" and "a". The first
        /// token is upper-cased invariantly to form the name. An empty line gives the name "" and
        /// no arguments.
        /// </summary>
        protected virtual Command ParseCommand(string line)
        {
            Command command = new Command();
            command.SetLine(line);
            char[] separator = new char[1] { ' ' };
            string[] parts = line.Split(separator);
            string name = parts[0].ToUpperInvariant();
            command.SetArguments(new List<string>(parts.Skip(1)));
            command.SetArgumentText(string.Join((string)swa.Ko63(5046), parts.Skip(1)));
            command.SetName(name);
            return command;
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnCommand(Command command)
        {
        }

        protected virtual long CopyStream(Stream source, Stream destination, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];
            int read = 0;
            long total = 0L;
            // Loops until Read returns 0 at the end of the source; total counts the bytes written.
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, read);
                total += read;
            }
            return total;
        }

        protected virtual long CopyStream(Stream source, Stream destination, int bufferSize, Encoding encoding)
        {
            char[] buffer = new char[bufferSize];
            int read = 0;
            long total = 0L;
            // Disposing the reader and writer also closes source and destination. The reader uses
            // its default encoding detection, and total counts characters, not bytes.
            using (StreamReader reader = new StreamReader(source))
            {
                using (StreamWriter writer = new StreamWriter(destination, encoding))
                {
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
