using System.Text;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace id
{
	/// <summary>
	/// Represents a client connection.
	/// </summary>
	public abstract class TcpSessionBase : FSA, IDisposable
	{
		private bool IsDisposed;
		private byte[] ReadBuffer;
		private StringBuilder MessageBuilder;
		private Encoding mEncoding;
		private string mEnding;

		protected TcpSessionBase ()
		{
			ReadBuffer = new byte[128];
			MessageBuilder = new StringBuilder ();
			mEncoding = System.Text.Encoding.ASCII;
			mEnding = Kc9.XpSl (171248);
		}

		// Implement IDisposable.
		// Do not make this method virtual.
		// A derived class should not be able to override this method.
		public void Dispose ()
		{
			Dispose(true);
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes of any objects
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!IsDisposed && disposing)
			{
				// close the stream and the client
				if (zZX () != null)
				{
					try
					{
						zZX ().Close();
					}
					catch (Exception e)
					{
						Debug.WriteLine(e.ToString ());
					}
				}

				if (HZv () != null)
				{
					try
					{
						HZv ().Close();
					}
					catch (Exception e) 
					{
							Debug.WriteLine (e.Message);
					}
				}
			}

			IsDisposed = true;
			OnDisposed ();
		}

		public event EventHandler<EventArgs> Disposed;

		protected virtual void OnDisposed ()
		{
			Disposed?.Invoke(this, EventArgs.Empty);
		}

		protected Encoding Encoding { get { return mEncoding; } set { mEncoding = value; } }

		protected string Ending { get { return mEnding; } set { mEnding = value; } }

		#region Asynchronous BeginRead/BeginWrite version

		public override void zYsW (object arg)
		{
			TcpClient client = arg as TcpClient;
			uZy (client);
			vZa ((IPEndPoint)HZv ().Client.RemoteEndPoint);
			wZV (UZ1 ().Address.ToString ());
			JZW (HZv ().GetStream ());
			UYsB ();
		}

		/// <summary>
		/// Reads from the NetworkStream
		/// </summary>
		protected virtual void BeginReceive ()
		{
			BeginReceive (zZX ());
		}

		protected virtual void BeginReceive (System.IO.Stream stream)
		{
			if (IsDisposed || !stream.CanRead)
			{
				Dispose ();
				return;
			}

			try
			{
				stream.BeginRead (ReadBuffer, 0, ReadBuffer.Length, new System.AsyncCallback (ReadDone), stream);
			}
			catch (Exception e)
			{
				Debug.WriteLine (e.ToString ());
				Dispose ();
			}
		}

		#endregion

		/// <summary>
		/// Writes a string to the stream
		/// </summary>
		/// <param name="s"></param>
		protected override void JYsZ (string s)
		{
			OnOutgoingMessage (zZX (), s);
		}

		protected virtual void OnOutgoingMessage (System.IO.Stream stream_, string s)
		{
			if (IsDisposed || !stream_.CanWrite)
			{
				Dispose ();
				return;
			}

			try
			{
				byte[] bytes = Encoding.GetBytes (s + Kc9.XpSl (171248));
				stream_.BeginWrite (bytes, 0, bytes.Length, new System.AsyncCallback (WriteDone), stream_);
			}
			catch (Exception e)
			{
				Debug.WriteLine (e.ToString ());
				Dispose ();
			}
		}

		#region Async Callbacks

		private void ReadDone (System.IAsyncResult result)
		{
			if (result == null)
			{
				Dispose ();
				return;
			}

			System.IO.Stream stream = result.AsyncState as System.IO.Stream;
			if (IsDisposed || !stream.CanRead)
			{
				Dispose ();
				return;
			}

			int count = 0;
			try
			{
				count = stream.EndRead (result);
			}
			catch (System.IO.IOException e)
			{
				Debug.WriteLine (e.ToString ());
			}

			if (count == 0)
			{
				Dispose ();
				return;
			}

			MessageBuilder.Append (Encoding.GetString (ReadBuffer, 0, count));
			if (!MessageBuilder.ToString ().EndsWith (Ending))
			{
				// message not complete yet - receive the rest
				BeginReceive ();
				return;
			}

			string msg = MessageBuilder.ToString ().Trim ();
			wS3 request = CYsJ (msg);
			MessageBuilder.Clear ();
			aSo response = CYsx (request);

			if (HZv () == null)
				return;
			if (!HZv ().Connected)
				return;

			JYsZ (response);
			if (response.KZ5 ())
			{
				Dispose ();
				return;
			}

			IYsm (request);

			// fetch with the callback sequence - receive next request
			BeginReceive ();
		}

		private void WriteDone (IAsyncResult ar)
		{
			if (ar == null)
			{
				Dispose ();
				return;
			}

			System.IO.Stream async = (System.IO.Stream)ar.AsyncState;
			if (IsDisposed || !async.CanWrite)
			{
				Dispose ();
				return;
			}

			try
			{
				async.EndWrite (ar);
			}
			catch (System.IO.IOException e)
			{
				Debug.WriteLine (e.ToString ());
				Dispose ();
			}
		}

		#endregion
	}
}
