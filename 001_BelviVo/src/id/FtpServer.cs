/*
 * Accepts TCP clients on one port across all local interfaces and, for each client, creates an lSl
 * built with the root path, passing its file-added, file-deleted and message events on through
 * this server's own events. Start builds the listeners and arms the first accept. AcceptCallback
 * then re-arms itself for every client until Stop clears the listening flag. Stop closes the
 * listeners and disposes every tracked lSl, and Dispose calls Stop and then makes any later Start
 * throw. The connection list is shared by the accept callbacks and the Disposed handler under one
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

using LanraVia.Live.Ftp;

namespace id
{
    public class FtpServer : IDisposable, IFtpServer 
    {
        /// <summary>
        /// Being static, this lock is shared by every FtpServer instance, so list changes are
        /// serialised across all of them.
        /// </summary>
        static readonly object syncRoot = new object();

        /// <summary>
        /// An entry leaves this list when its lSl raises Disposed, unless this server is disposing.
        /// </summary>
        List<lSl> connections;
        List<TcpListener> listeners;
        List<IPEndPoint> endPoints;
        string rootPath;

        bool disposed = false;
        /// <summary>
        /// Lets OnConnectionDisposed skip removal while Dispose walks the connection list.
        /// </summary>
        bool disposing = false;
        /// <summary>
        /// Once Stop clears this, an accept that completes afterwards neither re-arms nor creates a
        /// connection.
        /// </summary>
        bool listening = false;

        public event FileAddedDelegate OnFileAdded;
        public event FileDeletedDelegate OnFileDeleted;
        public event MessageDelegate OnMessage;

        public void Start(int port, string root)
        {
            if (disposed)
                throw new ObjectDisposedException((string)Kc9.XpSl(171256));

            // IPAddress.Any binds the port on every local interface.
            endPoints = new List<IPEndPoint>() { new IPEndPoint(IPAddress.Any, port) };
            connections = new List<lSl>();
            listeners = new List<TcpListener>();
            rootPath = root;

            // A failure here, such as a port already in use, is only reported through OnMessage,
            // and listening stays false.
            try
            {
                foreach (IPEndPoint endPoint in endPoints)
                {
                    TcpListener listener = new TcpListener(endPoint);
                    listener.Start();
                    // AcceptCallback gets the listener from AsyncState, so it never needs the
                    // list.
                    listener.BeginAcceptTcpClient(AcceptCallback, listener);
                    listeners.Add(listener);
                }

                listening = true;
                Log((string)Kc9.XpSl(171282));
            }

            catch (Exception ex)
            {
                Log(ex.Message);
            }
        }

        void Log(string message)
        {
            // Raising an event with no subscribers would throw NullReferenceException.
            if (OnMessage != null)
                OnMessage(message);
        }

        public void Stop()
        {
            listening = false;

            if (listeners != null)
            {
                foreach (TcpListener listener in listeners)
                    listener.Stop();

                listeners.Clear();
            }

            if (connections != null)
            {
                // If disposing the front entry makes its handler remove it first, Remove below
                // finds nothing. Either way the entry is gone, so the loop moves on.
                while (connections.Count > 0)
                {
                    lSl connection = connections[0];
                    connection.Dispose();
                    connections.Remove(connection);
                }
            }

            Log((string)Kc9.XpSl(171310));
        }

        void AcceptCallback(System.IAsyncResult result)
        {
            TcpListener listener = result.AsyncState as TcpListener;

            if (listening)
            {
                TcpClient client;
                try
                {
                    // The next accept is armed before this one is ended, so another client can
                    // connect while this one is set up. If either call throws, no connection is
                    // made.
                    listener.BeginAcceptTcpClient(AcceptCallback, listener);

                    client = listener.EndAcceptTcpClient(result);
                }
                catch (Exception ex)
                {
                    Log(ex.Message);
                    return;
                }
                lSl connection = new lSl(rootPath);
                // The handlers are subscribed before the client is handed over, so a connection
                // that closes, or takes an upload, at once is still seen.
                connection.Disposed += new EventHandler<EventArgs>(OnConnectionDisposed);
                connection.OnFileAdded += new LanraVia.Live.Ftp.FileAddedDelegate(OnConnectionFileAdded);
                connection.OnFileDeleted += new LanraVia.Live.Ftp.FileDeletedDelegate(OnConnectionFileDeleted);
                connection.OnMessage += new LanraVia.Live.Ftp.MessageDelegate(OnConnectionMessage);
                connection.zYsW(client);

                var lockObject = syncRoot;
                // Only the list change is locked. The connection is already wired up and running
                // before it is added.
                lock (lockObject)
                {
                    connections.Add(connection);
                }
            }
        }

        void OnConnectionMessage(string message)
        {
            if (OnMessage != null)
                OnMessage(message);
        }

        void OnConnectionFileDeleted(string path)
        {
            if (OnFileDeleted != null)
                OnFileDeleted(path);
        }

        void OnConnectionFileAdded(string path)
        {
            if (OnFileAdded == null)
                return;

            OnFileAdded(path);
        }

        void OnConnectionDisposed(object sender, EventArgs e)
        {
            // Dispose enumerates the list under the same reentrant lock. Removing an entry here
            // would change the list during that foreach.
            if (disposing)
                return;

            lSl connection = (lSl)sender;

            var lockObject = syncRoot;
            lock (lockObject)
            {
                connections.Remove(connection);
            }
        }

        public void Dispose()
        {
            disposing = true;
            // The flag is set before Stop runs, so connections disposed there stay in the list for
            // the loop below.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposeManaged)
        {
            disposing = true;

            if (!disposed && disposeManaged)
            {
                Stop();

                var lockObject = syncRoot;
                lock (lockObject)
                {
                    if (connections != null)
                    {
                        // This loop disposes any connections added after Stop emptied the list.
                        foreach (lSl connection in connections)
                        {
                            if (connection != null)
                                connection.Dispose();
                        }

                        connections = null;
                    }
                }
            }

            disposed = true;
        }
    }
}
