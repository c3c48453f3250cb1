/*
 * Network helpers for the drop feature. GetOwnIp finds this device's IPv4 address and mask,
 * OwnBroadcastIp combines them into the subnet broadcast address, and IpValid rejects special
 * addresses as well as that broadcast address. Every read of OwnBroadcastIp queries the network
 * again, and so does every IpValid call that reaches that check. A failed lookup shows up as
 * IPAddress.None rather than as an exception.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace LanraVia.NetDrop
{
    public class Tools
    {
        /// <summary>
        /// The address whose route tells the own address (nothing is sent to it); a test points it
        /// at this machine.
        /// </summary>
        public static string ProbeAddress { get; set; } = "10.0.2.4";

        /// <summary>
        /// Removes every ".lan" from the host name. A host named android is replaced by the app's
        /// short name plus a fixed suffix.
        /// </summary>
        public static string GeOwnName()
        {
            var hostdomain = Dns.GetHostName().Replace(".lan", "");
            if (hostdomain.EqualCaseInvariant("android"))
                return PlatformDependant.AppNameShort + " (QlikView Next Mobile)";
            return hostdomain;
        }

        /// <summary>
        /// Any exception is swallowed and None is returned with an all-ones mask. This covers a
        /// missing en0 interface on iOS, where First throws, and a failed probe connect. On iOS, an
        /// en0 with no IPv4 address also ends in that result.
        /// </summary>
        public static IPAddress GetOwnIp(out IPAddress mask)
        {
            try
            {
                if (PlatformDependant.IsIOS)
                {
                    var ipadd = NetworkInterface.GetAllNetworkInterfaces()
                        .Where(ni => ni.Name.Equals("en0"))
                        .First()
                        .GetIPProperties()
                        .UnicastAddresses
                        .Where(add => add.Address.AddressFamily == AddressFamily.InterNetwork)
                        .FirstOrDefault();

                    if (ipadd != null)
                    {
                        mask = ipadd.IPv4Mask;
                        return ipadd.Address;
                    }
                }
                else
                {
                    mask = new System.Net.IPAddress(new byte[] { 255, 255, 255, 0 });
                    using (var sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
                    {
                        // Connecting a UDP socket sends no packet. It only makes the OS pick the
                        // outgoing route, and the socket's local endpoint then holds the address
                        // of that interface.
                        sock.Connect(ProbeAddress, 65530);
                        return (sock.LocalEndPoint as IPEndPoint).Address;
                    }
                }
            }
            catch (Exception)
            {
            }

            mask = IPAddress.Broadcast;
            return IPAddress.None;
        }

        public static IPAddress OwnBroadcastIp
        {
            get
            {
                byte[] maskBytes;

                var ipAddress = GetOwnIp(out var mask);
                var addressBytes = ipAddress.GetAddressBytes();
                maskBytes = mask.GetAddressBytes();

                var broadcast = new IPAddress(new byte[] { (byte)(addressBytes[0] | ~maskBytes[0]),
                    (byte)(addressBytes[1] | ~maskBytes[1]),
                    (byte)(addressBytes[2] | ~maskBytes[2]),
                    (byte)(addressBytes[3] | ~maskBytes[3])});

                return broadcast;
            }
        }

        /// <summary>
        /// Returns false for None, Any, Loopback, the limited broadcast and this subnet's
        /// broadcast, and true otherwise. The constant comparisons run before the OwnBroadcastIp
        /// network lookup.
        /// </summary>
        public static bool IpValid(IPAddress ip)
        {
            if (ip.Equals(IPAddress.None))
                return false;

            if (ip.Equals(IPAddress.Any))
                return false;

            if (ip.Equals(IPAddress.Loopback))
                return false;

            if (ip.Equals(IPAddress.Broadcast))
                return false;

            if (ip.Equals(OwnBroadcastIp))
                return false;

            if (ip.ToString() == "0.0.0.0")
                return false;

            return true;
        }

        public static string GetOwnIpAndName()
        {
            IPAddress mask;
           // The mask from GetOwnIp is discarded; only the address text follows the name.
           return GeOwnName() + " (" + GetOwnIp(out mask).ToString();
        }
    }
}
