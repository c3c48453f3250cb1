/*
 * Listens for TCP clients on one port on every local IPv4 address and wraps each accepted client
 * in a TGD built with the root path, re-raising its file-added, file-deleted and message events as
 * this server's own. Start must run first, since it creates the lists that AcceptCallback, Stop
 * and Dispose use. Live TGD objects stay in a list guarded by one static lock until they raise
 * Disposed. Dispose sets isDisposing first, so that removal is skipped while it walks and disposes
 * the list itself.
 */
using LanraVia.Live.Ftp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace cq
{
	public class FtpServer : IDisposable, IFtpServer
	{
		public event FileAddedDelegate OnFileAdded;

		public event FileDeletedDelegate OnFileDeleted;

		public event MessageDelegate OnMessage;

		public void Start(int port, string root)
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException(FtpServer.GetString(159812));
			}
			// Only one endpoint is built, so there is only one listener per Start; calling Start
			// again replaces all three lists.
			this.endPoints = new List<IPEndPoint>
			{
				new IPEndPoint(IPAddress.Any, port)
			};
			this.sessions = new List<TGD>();
			this.listeners = new List<TcpListener>();
			this.rootPath = root;
			try
			{
				foreach (IPEndPoint localEP in this.endPoints)
				{
					TcpListener tcpListener = new TcpListener(localEP);
					tcpListener.Start();
					tcpListener.BeginAcceptTcpClient(new AsyncCallback(this.AcceptCallback), tcpListener);
					this.listeners.Add(tcpListener);
				}
				this.running = true;
				this.Log(FtpServer.GetString(159838));
			}
			catch (Exception ex)
			{
				this.Log(ex.Message);
			}
		}

		private void Log(string text)
		{
			// With no subscriber the text is dropped.
			if (OnMessage == null)
			{
				return;
			}

			OnMessage(text);
		}

		public void Stop()
		{
			this.running = false;
			if (this.listeners != null)
			{
				foreach (TcpListener listener in this.listeners)
				{
					listener.Stop();
				}
				this.listeners.Clear();
			}
			if (this.sessions != null)
			{
				// Each session's Dispose raises Disposed, which removes it from this list, so the
				// loop ends only because index 0 keeps being removed; while disposing, Dispose(bool) disposes them.
				while (this.sessions.Count > 0 && !this.isDisposing)
				{
					this.sessions[0].Dispose();
				}
			}
			this.Log(FtpServer.GetString(159866));
		}

		private void AcceptCallback(IAsyncResult result)
		{
			// The listener comes back through AsyncState, as set in Start.
			TcpListener tcpListener = result.AsyncState as TcpListener;
			// After Stop, the accept is not re-armed, which ends the callback chain.
			if (!this.running)
			{
				return;
			}

			TcpClient tcp;
			try
			{
				// The next accept is armed before this one is ended, so a failing
				// EndAcceptTcpClient still leaves the listener waiting for later clients.
				tcpListener.BeginAcceptTcpClient(new AsyncCallback(this.AcceptCallback), tcpListener);
				tcp = tcpListener.EndAcceptTcpClient(result);
			}
			catch (Exception ex)
			{
				this.Log(ex.Message);
				return;
			}
			TGD tgd = new TGD(this.rootPath);
			// The handlers are hooked before the session starts, so a session that closes, or takes
			// an upload, at once is still seen.
			tgd.Disposed += this.SessionDisposed;
			tgd.OnFileAdded += new FileAddedDelegate(this.SessionFileAdded);
			tgd.OnFileDeleted += new FileDeletedDelegate(this.SessionFileDeleted);
			tgd.OnMessage += new MessageDelegate(this.SessionMessage);
			tgd.mauO(tcp);
			lock (FtpServer.SyncRoot)
			{
				this.sessions.Add(tgd);
			}
		}

		private void SessionMessage(string text)
		{
			if (OnMessage != null)
			{
				OnMessage(text);
			}
		}

		private void SessionFileDeleted(string name)
		{
			if (OnFileDeleted != null)
			{
				OnFileDeleted(name);
			}
		}

		private void SessionFileAdded(string name)
		{
			if (OnFileAdded != null)
			{
				OnFileAdded(name);
			}
		}

		private void SessionDisposed(object sender, EventArgs e)
		{
			// Skipping removal while disposing keeps the foreach in Dispose(bool) from seeing its
			// list change mid-loop.
			if (this.isDisposing)
			{
				return;
			}

			TGD t = (TGD)sender;
			lock (FtpServer.SyncRoot)
			{
				this.sessions.Remove(t);
			}
		}

		public void Dispose()
		{
			this.isDisposing = true;
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// This is set before Stop, so Stop's loop is skipped and the sessions are disposed
			// under the lock here instead.
			this.isDisposing = true;
			if (disposed)
			{
				return;
			}

			if (disposing)
			{
				this.Stop();
				lock (FtpServer.SyncRoot)
				{
					if (this.sessions != null)
					{
						foreach (TGD tgd in this.sessions)
						{
							if (tgd != null)
							{
								tgd.Dispose();
							}
						}
						// A null list makes later Stop calls skip the sessions.
						this.sessions = null;
					}
				}
			}
			this.disposed = true;
		}

		private static string GetString(int id)
		{
			return (string)QCu.rDrO(id);
		}

		/// <summary>
		/// Being static, this lock is shared by every server instance.
		/// </summary>
		private static readonly object SyncRoot = new object();

		private List<TGD> sessions;

		private List<TcpListener> listeners;

		private List<IPEndPoint> endPoints;

		private bool disposed;

		private bool isDisposing;

		private bool running;

		private string rootPath;
	}
}
