/*
 * Abstract base for a device reached over TCP. It keeps the socket, stream, endpoint and address
 * as protected state for subclasses, which supply Open, the raw fast send and sending a parsed
 * command. The text overloads funnel into those: sendCommand(String) parses the line first, and
 * transmitCommandFast(GCodeCommand) sends the command's ToString text. Two helpers copy one stream
 * into another, as bytes or as decoded characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace id{
	public abstract class GCodeDevice{
		private TcpClient mTcpSocket;
		private NetworkStream mNetworkStream;
		private IPEndPoint mRemoteEndPoint;
		private String mAddress;
		protected TcpClient TcpSocket{
			get{
				return mTcpSocket;
			}set{
				mTcpSocket = value;
			}
		}
		protected NetworkStream NetworkStream{
			get{
				return mNetworkStream;
			}set{
				mNetworkStream = value;
			}
		}
		protected IPEndPoint RemoteEndPoint{
			get{
				return mRemoteEndPoint;
			}set{
				mRemoteEndPoint = value;
			}
		}
		protected String Address{
			get{
				return mAddress;
			}set{
				mAddress = value;
			}
		}
		protected abstract void transmitCommandFast(String command);
		protected abstract GCodeCommand sendCommand(Imaging.ParsedCommand command);
		public abstract void Open(object parameter);
		protected virtual GCodeCommand sendCommand(String command){
			// Because text goes through parseCommand, overriding the parser changes what every
			// string send delivers.
			return sendCommand(parseCommand(command));
		}
		protected virtual void transmitCommandFast(GCodeCommand cmd){
			transmitCommandFast(cmd.ToString());
		}
		protected virtual Imaging.ParsedCommand parseCommand(string command) {
			Imaging.ParsedCommand gcode = new Imaging.ParsedCommand();
			gcode.SetLine(command);
			// Splitting on each single space keeps empty tokens when spaces repeat. An empty line
			// gives one empty verb.
			String[] tokens = command.Split(new char[] { ' ' });
			String sCommand = tokens[0].ToUpperInvariant();
			gcode.SetVerb(sCommand);
			List<String> args = new List<string>(tokens.Skip(1));
			gcode.SetArguments(args);
			// The payload is the text after the first space rejoined with single spaces, e.g.
			// "g1 X5 Y2" gives "X5 Y2" and Command "G1".
			gcode.SetPayload(String.Join(" ", tokens.Skip(1)));
			return gcode;
		}
		protected virtual void SocketClosed(){}
		protected virtual void ReceivedCommand(Imaging.ParsedCommand command) { }
		protected virtual long transferStream(Stream input, Stream output, int bufferSize) {
			byte[] buffer = new byte[bufferSize];
			int read;
			long totalBytes = 0;
			totalBytes = 0;
			// The copy runs until Read returns 0 and returns the number of bytes copied. A
			// bufferSize of 0 ends at once with 0.
			while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
				output.Write(buffer, 0, read);
				totalBytes += read;
			}
			return totalBytes;
		}
		protected virtual long transferStream(Stream input, Stream output, int bufferSize, Encoding encoding) {
			char[] buffer = new char[bufferSize];
			int count;
			long totalCount = 0;
			// This overload counts characters, not bytes. Disposing the reader and writer flushes
			// the output and closes both streams.
			using (StreamReader reader = new StreamReader(input)) {
				using (StreamWriter writer = new StreamWriter(output, encoding)) {
					totalCount = 0;
					while ((count = reader.Read(buffer, 0, buffer.Length)) > 0) {
						writer.Write(buffer, 0, count);
						totalCount += count;
					}
				}
			}
			return totalCount;
		}
	}
}
