/*
 * Runs an FTP listener on one port across all local addresses, turning each accepted TCP
 * connection into an Imaging.FtpSession rooted at the directory given to Start. Accepts chain
 * asynchronously: each callback queues the next accept before finishing the current one, as long
 * as the server is active. Sessions are kept in a list guarded by a static lock. Their Disposed
 * event removes them from it, and their file and message events are forwarded to this object's own
 * events. Stop halts the listeners and disposes the sessions, while Dispose sets the disposing
 * flag first so sessions stop removing themselves as the list is walked.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using LanraVia.Live.Ftp;

namespace LanraVia.Live.Ftp
{
  /// <summary>
  /// Accepts TCP clients on one port and wraps each in an FtpSession; every client's file-added,
  /// file-deleted and message events are re-raised on this server's own events.
  /// </summary>
  public class FtpServer : IDisposable, IFtpServer
    {
        #region Properties & Attributes


        /// <summary>
        /// Static, so this one lock is shared by every FtpServer instance in the process.
        /// </summary>
        private static readonly object LOCK_OBJECT = new object();
        private List<Imaging.FtpSession> ftpClients;
        private List<System.Net.Sockets.TcpListener> TcpListeners;
        List<IPEndPoint> _endpoints;
        private bool _serverActive = false;
        private bool _disposed = false;
        private bool _disposing = false;
        private string _root;
        public event FileAddedDelegate OnFileAdded;
        public event FileDeletedDelegate OnFileDeleted;
        public event MessageDelegate OnMessage;
        #endregion
        #region Start & Stop & AddFileSystem

        public void Start(int port, string root)
        {

            if (_disposed) throw new ObjectDisposedException("FileSystem is Disposed");

            _endpoints = new List<IPEndPoint>()
            {
              new IPEndPoint(IPAddress.Any, port)
            };

            _root = root;

            ftpClients = new List<Imaging.FtpSession>();

            // A failure here, such as a port already in use, is only reported through OnMessage;
            // _serverActive stays false and the caller gets no exception.
            try
            {
                TcpListeners = new List<TcpListener>();

                foreach (IPEndPoint listenOn in _endpoints)
                {
                    TcpListener listener = new TcpListener(listenOn);
                    listener.Start();
                    TcpListeners.Add(listener);
                    // The listener itself travels as the async state so the callback knows which
                    // listener to end and re-arm.
                    listener.BeginAcceptTcpClient(new AsyncCallback(AcceptTcpClient), listener);
                }

                _serverActive = true;

                Debug($"Ftp server started on port {port} (using: {_endpoints.Count} endpoints).");
       
            }
            catch (Exception ex)
            {
                Debug(ex.Message);
            }
        }
        private void Debug(string a)
        {
            if (OnMessage != null)
            {
                OnMessage(a);
            }
        }


        public void Stop()
        {
            _serverActive = false;

            if (TcpListeners != null)
            {
                foreach (TcpListener tcp in TcpListeners)
                {
                    tcp.Stop();
                }
                TcpListeners.Clear();
            }


            if (ftpClients != null)
            {
                // Each session's Dispose raises Disposed, whose handler removes it from the list,
                // so index 0 moves on. While disposing, that handler returns early, and this guard
                // keeps the loop from disposing the same session over and over.
                while (ftpClients.Count > 0 && !_disposing)
                {
                    ftpClients[0]?.Dispose();
                };
            }

            Debug("Stop: done.");


        }
        private void AcceptTcpClient(IAsyncResult res)
        {

            var TcpListener = res.AsyncState as TcpListener;

            TcpClient client;
            // Re-arming before EndAcceptTcpClient keeps the listener waiting for the next client
            // while this one is set up. After Stop the pending callback still runs, but
            // _serverActive is then false, so it returns without re-arming.
            try
            {
                // Wait for other clients
                if (_serverActive)
                    _ = TcpListener.BeginAcceptTcpClient(new AsyncCallback(AcceptTcpClient), TcpListener);
                else
                    return;

                // Accept the incoming client connection
                client = TcpListener.EndAcceptTcpClient(res);
            }
            catch (Exception ex)
            {
                Debug(ex.Message);
                return;
            }


            var fc = new Imaging.FtpSession(_root);
            // Subscribed before the connection is handed over: the session answers at once, so a client
            // that is disposed, or uploads, before the handlers are in would be missed.
            fc.Disposed += fc_disposed;
            fc.OnFileAdded += Client_OnFileAdded;
            fc.OnFileDeleted += Client_OnFileDeleted;
            fc.OnMessage += Client_OnMessage;
            fc.ReceiveData(client);

            // The lock is needed because accept callbacks and Disposed handlers can run on
            // different threads at once.
            lock (LOCK_OBJECT)
            {
                ftpClients.Add(fc);
            }




        }

        void Client_OnMessage(string a)
        {
            if (OnMessage != null)
            {
                OnMessage(a);
            }
            
        }

        void Client_OnFileDeleted(string file)
        {
            if (OnFileDeleted != null)
            {
                OnFileDeleted(file);
            }
        }

        void Client_OnFileAdded(string file)
        {
            if (OnFileAdded != null)
            {
                OnFileAdded(file);
            }
        }

        /// <summary>
        /// During disposal the list is walked with foreach, and a removal here would break that
        /// enumeration, so the handler leaves the list alone.
        /// </summary>
        void fc_disposed(object sender, EventArgs e)
        {
            if (_disposing)
                return;

            var fc = (Imaging.FtpSession)sender;
            lock (LOCK_OBJECT)
            {
                ftpClients.Remove(fc);
            }

        }

        #endregion
        #region IDisposable

        public void Dispose()
        {
            // Set before Dispose(true) runs so that both Stop's loop and fc_disposed see it from
            // the start.
            _disposing = true;
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            _disposing = true;

            if (!_disposed)
            {
                if (disposing)
                {
                    Stop();

                    lock (LOCK_OBJECT)
                    {
                        foreach (Imaging.FtpSession fc in ftpClients)
                        {
                            if (fc != null)
                                fc.Dispose();
                        }
                        ftpClients = null;
                    }
                }
            }

            _disposed = true;
        }

        #endregion
    }

}
