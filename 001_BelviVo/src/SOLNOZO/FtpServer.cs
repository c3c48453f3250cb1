/*
 * Runs a TCP listener on one port across all interfaces and hands each accepted connection to a
 * new cxS session rooted at the given directory. Start creates the listener and arms an
 * asynchronous accept whose callback re-arms itself, so clients keep being accepted until Stop
 * clears the listening flag. Each session's file-added, file-deleted and message events are
 * relayed through this object's own events. The session's Disposed event drops it from the shared
 * session list. The static syncRoot lock guards that list, since the accept callback, session
 * disposal and Stop can run on different threads.
 */
#pragma warning disable 1591, 1572, 1573
#pragma warning disable 0105
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

namespace SOLNOZO
{
	public  class  FtpServer
		: IDisposable, LanraVia.Live.Ftp.IFtpServer
	{
		/// <summary>
		/// Static, so this one lock is shared by every server instance in the process.
		/// </summary>
		private static readonly object syncRoot;
		private List<cxS> sessions;
		private List<TcpListener> listeners;
		private List<IPEndPoint> endPoints;
		private bool disposed;
		/// <summary>
		/// Set on entering Dispose so that OnSessionDisposed does not edit the session list while
		/// Dispose enumerates it.
		/// </summary>
		private bool isDisposing;
		private bool listening;
		private string rootPath;

		public event LanraVia.Live.Ftp.FileAddedDelegate OnFileAdded;

		public event LanraVia.Live.Ftp.FileDeletedDelegate OnFileDeleted;

		public event LanraVia.Live.Ftp.MessageDelegate OnMessage;

		static FtpServer()
		{
			g3U.X6TCvz();
			syncRoot = new object();
		}

		public FtpServer()
		{
			g3U.X6TCvz();
		}

		public  void Start(  int port,  string root  )
		{
			if (disposed)
			{
				throw new ObjectDisposedException((string)p31.wPlS(181004));
			}
			endPoints = new List<IPEndPoint>
			{
				new IPEndPoint(IPAddress.Any, port)
			};
			sessions = new List<cxS>();
			listeners = new List<TcpListener>();
			rootPath = root;
			// Failures such as a port already in use are only logged. listening then stays false,
			// and Start does not rethrow.
			try
			{
				foreach (IPEndPoint endPoint in endPoints)
				{
					TcpListener listener = new TcpListener(endPoint);
					listener.Start();
					listener.BeginAcceptTcpClient(new AsyncCallback(OnAcceptTcpClient), listener);
					listeners.Add(listener);
				}
				listening = true;
				Log((string)p31.wPlS(181030));
			}
			catch (Exception ex)
			{
				Log(ex.Message);
			}
		}

		public  void Stop()
		{
			listening = false;
			if (listeners != null)
			{
				foreach (TcpListener listener in listeners)
				{
					listener.Stop();
				}
				listeners.Clear();
			}
			if (sessions != null)
			{
				// Each session is disposed and then removed from the list here, since
				// OnSessionDisposed leaves the list alone while disposing.
				while (sessions.Count > 0)
				{
					cxS session = sessions[0];
					session.Dispose();
					lock (syncRoot)
					{
						sessions.Remove(session);
					}
				}
			}
			Log((string)p31.wPlS(181058));
		}

		public  void Dispose()
		{
			isDisposing = true;
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual   void Dispose(  bool disposing  )
		{
			isDisposing = true;
			if (!disposed && disposing)
			{
				Stop();
				lock (syncRoot)
				{
					if (sessions != null)
					{
						foreach (cxS session in sessions)
						{
							if (session != null)
							{
								session.Dispose();
							}
						}
					}
					sessions = null;
				}
			}
			disposed = true;
		}

		private void Log(  string text  )
		{
			if (OnMessage != null)
			{
				OnMessage.Invoke(text);
			}
		}

		private void OnAcceptTcpClient(IAsyncResult result)
		{
			TcpListener listener = result.AsyncState as TcpListener;
			// After Stop, the listener's pending accept still completes here, and returning early
			// keeps it from being re-armed.
			if (!listening)
			{
				return;
			}
			TcpClient client;
			try
			{
				// The next accept is armed before this one is ended, so an exception from
				// EndAcceptTcpClient for one client does not stop later connections from being
				// accepted.
				listener.BeginAcceptTcpClient(new AsyncCallback(OnAcceptTcpClient), listener);
				client = listener.EndAcceptTcpClient(result);
			}
			catch (Exception ex)
			{
				Log(ex.Message);
				return;
			}
			cxS session = new cxS(rootPath);
			session.Disposed += new EventHandler<EventArgs>(OnSessionDisposed);
			session.OnFileAdded += new LanraVia.Live.Ftp.FileAddedDelegate(OnSessionFileAdded);
			session.OnFileDeleted += new LanraVia.Live.Ftp.FileDeletedDelegate(OnSessionFileDeleted);
			session.OnMessage += new LanraVia.Live.Ftp.MessageDelegate(OnSessionMessage);
			session.xpAP(client);
			lock (syncRoot)
			{
				sessions.Add(session);
			}
		}

		private void OnSessionMessage(string text)
		{
			if (OnMessage != null)
			{
				OnMessage.Invoke(text);
			}
		}

		private void OnSessionFileDeleted(string path)
		{
			if (OnFileDeleted != null)
			{
				OnFileDeleted.Invoke(path);
			}
		}

		private void OnSessionFileAdded(string path)
		{
			if (OnFileAdded != null)
			{
				OnFileAdded.Invoke(path);
			}
		}

		private void OnSessionDisposed(object sender, EventArgs e)
		{
			if (isDisposing)
			{
				return;
			}
			cxS session = (cxS)sender;
			lock (syncRoot)
			{
				sessions.Remove(session);
			}
		}
	}
}
