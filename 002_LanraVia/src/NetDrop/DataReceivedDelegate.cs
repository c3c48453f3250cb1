using System.Net;

namespace LanraVia.NetDrop
{
    /// <summary>
    /// Raised by the listener with the bytes it received, and its own name and address.
    /// </summary>
    public delegate void DataReceivedDelegate(byte[] data, string myname, IPAddress myaddress);
}
