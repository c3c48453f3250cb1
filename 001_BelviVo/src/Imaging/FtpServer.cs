using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LanraVia.Live.Ftp;

// ReSharper disable StringLiteralTypo
namespace Imaging
{
    /// <summary>
    /// FTP server implementation
    /// </summary>
    public class FtpServer : IDisposable, IFtpServer
    {
        private static readonly object syncRoot;

        /// <summary>
        /// Client connections.
        /// </summary>
        private List<FtpSession> clients;

        private List<TcpListener> listeners;

        private List<IPEndPoint> endPoints;

        private bool disposed;

        private bool isDisposing;

        private bool running;

        private object rootFolder;

        /// <summary>
        /// The event that fires when a file has been added on the server (probably because it has been written).
        /// </summary>
        public event FileAddedDelegate OnFileAdded;

        /// <summary>
        /// The event that fires when a file has been deleted on the server.
        /// </summary>
        public event FileDeletedDelegate OnFileDeleted;

        /// <summary>
        /// The event that fires whenever the server gets a message to log.
        /// </summary>
        public event MessageDelegate OnMessage;

        /// <summary>
        /// Starts the FTP server at the specified port and serving files from the given root folder.
        /// </summary>
        public void Start(int port, string root)
        {
            TcpListener tcpListener;
            if (disposed)
            {
                throw new ObjectDisposedException(StringResources.Lookup(161006));
            }
            // Only one end point, on every local address, is used; the list form lets the start
            // loop serve several.
            endPoints = new List<IPEndPoint> { new IPEndPoint(IPAddress.Any, port) };
            clients = new List<FtpSession>();
            listeners = new List<TcpListener>();
            // Each new session gets this folder as its root.
            rootFolder = root;
            try
            {
                foreach (IPEndPoint iP in endPoints)
                {
                    tcpListener = new TcpListener(iP);
                    tcpListener.Start();
                    tcpListener.BeginAcceptTcpClient(AcceptCallback, tcpListener);
                    listeners.Add(tcpListener);
                }
                // Set only after all listeners have started; on a failure the error is logged, not
                // thrown, and the server is left not running.
                running = true;
                LogMessage(StringResources.Lookup(161032));
            }
            catch (Exception exception)
            {
                LogMessage(exception.Message);
            }
        }

        private void LogMessage(string message)
        {
            if (OnMessage == null) return;
            OnMessage(message);
        }

        /// <summary>
        /// Stops this FTP server.
        /// </summary>
        public void Stop()
        {
            // Cleared first so that accept callbacks finishing during the shutdown do not queue
            // new accepts.
            running = false;
            if (listeners != null)
            {
                foreach (TcpListener listener in listeners)
                {
                    // Stopping a listener completes its pending accept, which then reaches
                    // AcceptCallback with running false.
                    listener.Stop();
                }
                listeners.Clear();
            }
            if (clients != null)
            {
                // Each client's Dispose takes it out of the list through ClientDisposed; while this
                // server is disposing ClientDisposed leaves the list alone, so the loop stops and
                // Dispose(bool) disposes the rest.
                while (clients.Count > 0 && !isDisposing)
                {
                    clients[0].Dispose();
                }
            }
            LogMessage(StringResources.Lookup(161060));
        }

        private void AcceptCallback(IAsyncResult result)
        {
            TcpListener asyncState = result.AsyncState as TcpListener;
            // Once Stop has run, a pending accept completes here and is dropped without queuing
            // another.
            if (!running)
            {
                return;
            }
            // The next accept is queued before this one is completed, so another client can
            // connect while this session is being set up.
            TcpClient item;
            try
            {
                asyncState.BeginAcceptTcpClient(new AsyncCallback(AcceptCallback), asyncState);
                item = asyncState.EndAcceptTcpClient(result);
            }
            catch (Exception exception)
            {
                LogMessage(exception.Message);
                return;
            }
            FtpSession client = new FtpSession((string)rootFolder);
            // The handlers are subscribed before ReceiveData starts the session, so a session that
            // ends, or takes an upload, at once is still seen.
            client.Disposed += new EventHandler<EventArgs>(ClientDisposed);
            client.OnFileAdded += new FileAddedDelegate(ClientFileAdded);
            client.OnFileDeleted += new FileDeletedDelegate(ClientFileDeleted);
            client.OnMessage += new MessageDelegate(ClientMessage);
            client.ReceiveData(item);
            bool lockTaken = false;
            // The lock is static and so shared by every server instance; the callbacks run on
            // thread-pool threads and can touch the client list at the same time.
            object lockObject = FtpServer.syncRoot;
            try
            {
                Monitor.Enter(lockObject, ref lockTaken);
                clients.Add(client);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        private void ClientMessage(string message)
        {
            OnMessage?.Invoke(message);
        }

        private void ClientFileDeleted(string path)
        {
            OnFileDeleted?.Invoke(path);
        }

        private void ClientFileAdded(string path)
        {
            if (OnFileAdded == null) return;
            OnFileAdded(path);
        }

        private void ClientDisposed(object sender, EventArgs e)
        {
            // While this server is disposing, Dispose(bool) walks and then drops the whole list,
            // so a client is not removed from it here.
            if (isDisposing) return;
            FtpSession client = (FtpSession)sender;
            bool lockTaken = false;
            object lockObject = FtpServer.syncRoot;
            try
            {
                Monitor.Enter(lockObject, ref lockTaken);
                clients.Remove(client);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Set before Dispose(bool) so that client Disposed events raised during teardown leave
            // the list alone.
            isDisposing = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of both the managed and unmanaged resources of this instance.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c> both managed and unmanaged resources should be disposed, otherwise only unmanaged ressources.</param>
        protected virtual void Dispose(bool disposing)
        {
            isDisposing = true;

            // A second call does nothing, but isDisposing is still set above.
            if (disposed) return;

            if (disposing)
            {
                Stop();
                if (clients != null)
                {
                    bool lockTaken = false;
                    object lockObject = FtpServer.syncRoot;
                    try
                    {
                        Monitor.Enter(lockObject, ref lockTaken);
                        foreach (FtpSession client in clients)
                        {
                            if (client == null)
                            {
                                continue;
                            }
                            client.Dispose();
                        }
                        // Cleared so that a later Stop skips the client loop.
                        clients = null;
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(lockObject);
                        }
                    }
                }
            }
            disposed = true;
        }

        public FtpServer()
        {
            Bootstrap.Initialize();
        }

        /// <summary>
        /// The lock object is made once per process, before any instance exists.
        /// </summary>
        static FtpServer()
        {
            Bootstrap.Initialize();
            syncRoot = new object();
        }
    }
}
