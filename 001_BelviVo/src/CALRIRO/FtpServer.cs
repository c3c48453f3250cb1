/*
 * Runs a TCP listener on all local addresses at one port, hands each accepted connection to a new
 * FtpSession rooted at the given path, and passes the sessions' file-added, file-deleted and
 * message events on through its own events. Start builds the listener and session lists, and each
 * accept callback queues the next accept before finishing the current one. Sessions are added to
 * and removed from a shared list under a lock, and Stop or Dispose disposes them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using LanraVia.Live.Ftp;

namespace CALRIRO
{
	public class FtpServer : IDisposable, IFtpServer
	{
		/// <summary>
		/// Static, so one lock is shared by every FtpServer instance.
		/// </summary>
		private static readonly object _syncRoot;

		private List<FtpSession> _clients;

		private List<TcpListener> _listeners;

		private List<IPEndPoint> _endPoints;

		private bool _isDisposed;

		private bool _isDisposing;

		private bool _isListening;

		private string _rootPath;

		public event FileAddedDelegate OnFileAdded;

		public event FileDeletedDelegate OnFileDeleted;

		public event MessageDelegate OnMessage;

		static FtpServer()
		{
			WwX.uelS4z();
			_syncRoot = new object();
		}

		public FtpServer()
		{
			WwX.uelS4z();
		}

		/// <summary>
		/// A failure while starting a listener is reported through OnMessage, not thrown, and
		/// _isListening then stays false.
		/// </summary>
		public void Start(int port, string root)
		{
			if (_isDisposed)
			{
				throw new ObjectDisposedException(LookupString(186668));
			}
			_endPoints = new List<IPEndPoint>
			{
				new IPEndPoint(IPAddress.Any, port)
			};
			_clients = new List<FtpSession>();
			_listeners = new List<TcpListener>();
			_rootPath = root;
			try
			{
				foreach (IPEndPoint endPoint in _endPoints)
				{
					TcpListener listener = new TcpListener(endPoint);
					listener.Start();
					// The listener is passed as the async state so the callback knows which
					// listener to queue again.
					listener.BeginAcceptTcpClient(OnAcceptTcpClient, listener);
					_listeners.Add(listener);
				}
				_isListening = true;
				RaiseMessage(LookupString(186694));
			}
			catch (Exception ex)
			{
				RaiseMessage(ex.Message);
			}
		}

		private void RaiseMessage(string msg)
		{
			if (OnMessage != null)
			{
				OnMessage(msg);
			}
		}

		public void Stop()
		{
			_isListening = false;
			if (_listeners != null)
			{
				foreach (TcpListener listener in _listeners)
				{
					listener.Stop();
				}
				_listeners.Clear();
			}
			if (_clients != null)
			{
				// A copy is iterated because disposing a session can raise Disposed, whose handler
				// removes it from _clients.
				foreach (FtpSession client in _clients.ToArray())
				{
					((mJr)client).Dispose();
				}
			}
			RaiseMessage(LookupString(186722));
		}

		private void OnAcceptTcpClient(IAsyncResult ar)
		{
			TcpListener listener = ar.AsyncState as TcpListener;
			// After Stop, the pending callback still runs; returning here skips EndAcceptTcpClient
			// and does not queue another accept.
			if (!_isListening)
			{
				return;
			}
			TcpClient tcpClient;
			try
			{
				// The next accept is queued before this one ends, so a throwing EndAcceptTcpClient
				// drops only this connection.
				listener.BeginAcceptTcpClient(OnAcceptTcpClient, listener);
				tcpClient = listener.EndAcceptTcpClient(ar);
			}
			catch (Exception ex)
			{
				RaiseMessage(ex.Message);
				return;
			}
			FtpSession ftpClient = new FtpSession(_rootPath);
			ftpClient.Disposed += Client_Disposed;
			ftpClient.OnFileAdded += Client_OnFileAdded;
			ftpClient.OnFileDeleted += Client_OnFileDeleted;
			ftpClient.OnMessage += Client_OnMessage;
			((eJS)ftpClient).rPw7(tcpClient);
			lock (_syncRoot)
			{
				_clients.Add(ftpClient);
			}
		}

		private void Client_OnMessage(string msg)
		{
			if (OnMessage != null)
			{
				OnMessage(msg);
			}
		}

		private void Client_OnFileDeleted(string msg)
		{
			if (OnFileDeleted != null)
			{
				OnFileDeleted(msg);
			}
		}

		private void Client_OnFileAdded(string msg)
		{
			if (OnFileAdded != null)
			{
				OnFileAdded(msg);
			}
		}

		private void Client_Disposed(object sender, EventArgs e)
		{
			// While disposing, Dispose walks _clients and then sets it to null, so removals are
			// skipped.
			if (_isDisposing)
			{
				return;
			}
			FtpSession ftpClient = (FtpSession)sender;
			lock (_syncRoot)
			{
				_clients.Remove(ftpClient);
			}
		}

		public void Dispose()
		{
			_isDisposing = true;
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			_isDisposing = true;
			if (!_isDisposed && isDisposing)
			{
				Stop();
				lock (_syncRoot)
				{
					if (_clients != null)
					{
						foreach (FtpSession item in _clients)
						{
							if (item != null)
							{
								((mJr)item).Dispose();
							}
						}
					}
					_clients = null;
				}
			}
			_isDisposed = true;
		}

		private static string LookupString(int id)
		{
			return (string)swa.Ko63(id);
		}
	}
}
