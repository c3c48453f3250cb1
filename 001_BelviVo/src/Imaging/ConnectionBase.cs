/*
 * Base class for a line-oriented TCP connection. Subclasses supply ReceiveData, HandleCommand and
 * WriteLine2. ProcessLine turns a text line into a ParsedCommand through ParseCommand and passes
 * it to HandleCommand, which returns a FormattedMessage. SendMessage writes a message's ToString
 * output through WriteLine2. The client, stream, endpoint and last line sit in private fields that
 * subclasses reach through protected getters and setters, and two helpers copy streams as bytes or
 * as re-encoded text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Imaging
{
  public abstract class ConnectionBase
  {
    private TcpClient client;
    private NetworkStream stream;
    private IPEndPoint endPoint;
    private string lastLine;

    protected TcpClient GetClient() => this.client;

    protected void SetClient(TcpClient value) => this.client = value;

    protected NetworkStream GetStream2() => this.stream;

    protected void SetStream(NetworkStream value) => this.stream = value;

    protected IPEndPoint GetEndPoint() => this.endPoint;

    protected void SetEndPoint(IPEndPoint value) => this.endPoint = value;

    protected string GetLastLine() => this.lastLine;

    protected void SetLastLine(string value) => this.lastLine = value;

    protected abstract FormattedMessage HandleCommand(ParsedCommand command);

    public abstract void ReceiveData(object data);

    protected virtual FormattedMessage ProcessLine(string s) => this.HandleCommand(this.ParseCommand(s));

    protected abstract void WriteLine2(string s);

    protected virtual void SendMessage(FormattedMessage objPacket)
    {
      this.WriteLine2(objPacket.ToString());
    }

    /// <summary>
    /// The line is split on single spaces. The first token, upper-cased with invariant rules, is
    /// the verb, and the rest are the arguments; the payload is those arguments joined again with
    /// the StringTable separator. For example, "get a b" gives verb "GET" and arguments ["a","b"].
    /// Two spaces in a row produce an empty argument, and an empty line gives an empty verb and no
    /// arguments.
    /// </summary>
    protected virtual ParsedCommand ParseCommand(string sPacket)
    {
      ParsedCommand command = new ParsedCommand();
      string[] strArray = sPacket.Split(' ');
      string s = strArray[0].ToUpperInvariant();
      command.SetArguments(new List<string>(((IEnumerable<string>) strArray).Skip<string>(1)));
      command.SetLine(sPacket);
      command.SetPayload(string.Join(StringTable.Lookup(588), ((IEnumerable<string>) strArray).Skip<string>(1)));
      command.SetVerb(s);
      return command;
    }

    protected virtual void OnStarted()
    {
    }

    protected virtual void OnCommand(ParsedCommand objC)
    {
    }

    /// <summary>
    /// Copies until Read returns zero and returns the total number of bytes written.
    /// </summary>
    protected virtual long CopyStream(Stream objSource, Stream objSink, int nBuffer)
    {
      long total = 0;
      byte[] buffer = new byte[nBuffer];
      while (true)
      {
        int count;
        if ((count = objSource.Read(buffer, 0, buffer.Length)) > 0)
        {
          objSink.Write(buffer, 0, count);
          total += count;
        }
        else
          break;
      }
      return total;
    }

    /// <summary>
    /// The count is in characters, not bytes. Input is decoded by the StreamReader's default
    /// encoding and written back out in oEnc. Disposing the reader and writer also closes objSource
    /// and objSink.
    /// </summary>
    protected virtual long CopyStreamAsText(System.IO.Stream objSource, System.IO.Stream objSink, int nBuffer, Encoding oEnc)
    {
      long total = 0;
      char[] buffer = new char[nBuffer];
      using (System.IO.StreamReader objReader = new System.IO.StreamReader(objSource))
      {
        using (System.IO.StreamWriter objWriter = new System.IO.StreamWriter(objSink, oEnc))
        {
          int count;
          while ((count = objReader.Read(buffer, 0, buffer.Length)) > 0)
          {
            objWriter.Write(buffer, 0, count);
            total += count;
          }
        }
      }
      return total;
    }

    protected ConnectionBase()
    {
    }
  }
}
