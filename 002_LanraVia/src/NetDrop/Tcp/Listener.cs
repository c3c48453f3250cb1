/*
 * A TCP server starts as soon as it is constructed and accepts connections on the given port on
 * all interfaces, in a background task. It reads each connection until the sender closes it, then
 * raises OnDataReceived with the received bytes together with the configured name and return
 * address. Connections are handled one at a time inside the accept loop. Dispose stops the
 * listener and clears the field, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using static LanraVia.NetDrop.Tools;
using Newtonsoft.Json;
using System.IO.Compression;

namespace LanraVia.NetDrop.Tcp
{
    //
    // https://learn.microsoft.com/en-us/dotnet/api/system.net.sockets.tcplistener?view=netcore-3.1
    //
    // https://learn.microsoft.com/en-us/dotnet/framework/network-programming/asynchronous-server-socket-example
    //
    public class Listener : IDisposable
    {
        public event DataReceivedDelegate? OnDataReceived;

        private TcpListener? _tcpListener;
        private int _port;
        private Diagnose.IDiagnose? _diagnose;

        private string? _myName;
        private IPAddress? _returnAddress;

        /// <summary>
        /// Listening begins inside the constructor, but the TcpListener object itself is created
        /// later on the background task.
        /// </summary>
        public Listener(int port, Diagnose.IDiagnose? diagnose, string myname, IPAddress returnaddress)
        {
            _port = port;
            _diagnose = diagnose;

            _myName = myname;
            _returnAddress = returnaddress;

            Listen();
        }

        //
        // dispose need to stop the listener
        //
        public void Dispose()
        {
            // Stopping the listener makes a blocked AcceptTcpClient fail with a SocketException,
            // which ends the accept loop; clearing the field also ends the while condition.
            if (_tcpListener != null)
            {
                _tcpListener.Stop();
                _tcpListener = null;
            }
        }

        private void Listen()
        {
            Task.Run(async () =>
            {
                try
                {
                    _tcpListener = new TcpListener(IPAddress.Any, _port);
                    _tcpListener.Start();

                    while (_tcpListener != null)
                    {
                        Console.Write("CLL-Wait for a connection... ");

                        // Each accepted client is disposed at the end of this block. The next
                        // connection is accepted only after the current one has been read in full
                        // and the event handlers have returned.
                        using (TcpClient tcpClient = _tcpListener.AcceptTcpClient())
                        {
                            try
                            {
                                Console.WriteLine("CLL-Connected!");
                                using (NetworkStream stream = tcpClient.GetStream())
                                {
                                    List<byte> all = new List<byte>();

                                    byte[] buffer = new byte[1024];
                                    int i;
                                    // Read returns 0 only when the sender shuts down its side, so
                                    // a message ends with its connection. For example, a 2500-byte
                                    // message might arrive as reads of 1024, 1024 and 452 bytes,
                                    // and only the filled part of a short read is copied.
                                    while ((i = stream.Read(buffer, 0, buffer.Length)) != 0)
                                    {
                                        if (i < buffer.Length)
                                        {
                                            all.AddRange(buffer.Take(i));
                                        }
                                        else
                                        {
                                            all.AddRange(buffer);
                                        }
                                    }

                                    byte[] bytes = all.ToArray();

                                    Console.WriteLine($"CLL-received {LanraVia.Geo.Units.FormatSizeMem(bytes.Length, LanraVia.Geo.Units.eSizeUnit.Bytes, false)}");

                                    OnDataReceived?.Invoke(bytes, _myName, _returnAddress);
                                }
                            }
                            catch (Exception exception)
                            {
                                // A failure while reading one connection is logged, and the loop
                                // goes on to accept the next client.
                                Console.WriteLine("CLL-Exception: " + exception);
                            }
                            finally
                            {
                                tcpClient.Close();
                            }

                        }

                    }
                }
                catch (SocketException socketException)
                {
                    // A socket failure, including the one caused by Dispose, ends the whole accept
                    // loop.
                    Console.WriteLine("CLL-SocketException: " + socketException);
                }
                finally
                {
                    _tcpListener?.Stop();
                }
            }).ContinueWith(c => Console.WriteLine("CLL-completed." + c.Status));
        }

    }


}
