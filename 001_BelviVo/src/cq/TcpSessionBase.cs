using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace cq
{
    public abstract class TcpSessionBase : tG8, IDisposable
    {
        #region Fields

        private bool _disposed = false;
        private byte[] _buffer = new byte[128];
        private readonly StringBuilder _stringBuilder = new StringBuilder();
        #endregion
         
        #region "Constructor"
        protected TcpSessionBase(){
        }
        #endregion
        
        #region "Property"

        protected string CommandDelimiter { get; set; } = "\0";
        protected Encoding CharacterEncoding { get; set; } = Encoding.ASCII;
        #endregion
        
        #region "Event"
        public event EventHandler<EventArgs> Disposed;
        #endregion
        
        #region "Method"
        protected virtual void OnReadSync()
        {
            OnProcessStreamData(DataStream);
        }
        
        protected virtual void OnProcessStreamData(Stream stream)
        {
            if (_disposed)
            {
                Dispose();
                return;
            }
            if (!stream.CanRead)
            {
                Dispose();
                return;
            }
            try
            {
                stream.BeginRead(_buffer, 0, _buffer.Length, ProcessStreamDataCallback, stream);
            }
            catch (Exception)
            {
                Dispose();
            }
        }
        
        protected override void SendSync(string command)
        {
            OnSendSync(DataStream, command);
        }
        
        protected virtual void OnSendSync(Stream stream, string command)
        {
            if (_disposed || !stream.CanWrite)
            {
                Dispose();
                return;
            }
            try
            {
                byte[] command_bytes = CharacterEncoding.GetBytes(command + "\0");
                stream.BeginWrite(command_bytes, 0, command_bytes.Length, SendStreamDataCallback, stream);
            }
            catch (Exception)
            {
                Dispose();
            }
        }
        #endregion

        #region  Event Handler
        private void SendStreamDataCallback(IAsyncResult result)
        {
            if (result == null)
            {
                Dispose();
                return;
            }
            Stream stream = (Stream)result.AsyncState;
            if (_disposed || !stream.CanWrite)
            {
                Dispose();
                return;
            }
            try
            {
                stream.EndWrite(result);
            }
            catch (IOException)
            {
                Dispose();
            }
        }

        private void ProcessStreamDataCallback(IAsyncResult result)
        {
            if (result == null)
            {
                Dispose();
				return;						
            }
            Stream stream = result.AsyncState as Stream;
            if (_disposed) 
            {
                Dispose();
				return;						
            }
            if (!stream.CanRead) 
            {
                Dispose();
				return;						
            }
            
            int len = 0;
            try
            {
                len = stream.EndRead(result);
            }
            catch (IOException)
            {
            }
            
            if (len == 0) 
            {
                Dispose();
				return;						
            }
            string data = CharacterEncoding.GetString(_buffer, 0, len);
            
            _ = _stringBuilder.Append(data);
            if (!_stringBuilder.ToString().EndsWith(CommandDelimiter))
            {
                OnReadSync();
                return;
            }

            string message = _stringBuilder.ToString().Trim();
            RG4 request = ParseCommand(message);
            _ = _stringBuilder.Clear();
            message = null;
            NGe response = ExecuteCommand(request);
            if (Client == null || !Client.Connected)
            {
                return;
            }
            SendSync(response);
            if (response.CloseConnection)
            {
                Dispose();
                return;
            }
            OnCommandProcessed(request);
            request = null;
            response = null;
            OnReadSync();
        }
        #endregion
        
        #region "IDisposable"
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (DataStream != null)
                    {
                        try
                        {
                            DataStream.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (Client != null)
                    {
                        try
                        {
                            Client.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            _disposed = true;
            OnDisposed();
        }
        #endregion        
        #region "Connect To VM4"
        public override void RunClient(object clientObject)
        {
            TcpClient theClient = clientObject as TcpClient;
            
            Client = theClient;
            
            RemoteEndPoint = (IPEndPoint)Client.Client.RemoteEndPoint;
            
            OnClientConnected(RemoteEndPoint.Address.ToString());

            DataStream = Client.GetStream();
             
            RunListenerSync();
        }
        protected virtual void OnDisposed()
        {
            EventHandler<EventArgs> eventHandler = Disposed;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
