using LanraVia.Db;
using LanraVia.Diagnose;
using LanraVia.NetDrop.Tcp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LanraVia.NetDrop
{
    /// <summary>
    /// Listens on the settings' port: TCP for packages (Listener), UDP for the scan. A scan
    /// broadcasts a question; every other NetDrop app on the network answers with its name and
    /// where it would put the data, and becomes one of the Devices.
    /// </summary>
    public class DropWorker : IDisposable
    {
        const string Question = "NETDROP?", Answer = "NETDROP!";
        const int ScanMilliseconds = 1500;

        public event StatusChangedDelegate OnStatusChanged;

        private DropSettings _settings;
        private IWorkerPlatform _platform;
        private IDiagnose _diagnose;
        private Listener _listener;
        private UdpClient _udp;
        private IPAddress _ownIp;
        private string _myName;
        private string _status;

        public List<IExternalDataProvider> Devices { get; } = new List<IExternalDataProvider>();

        public string Status
        {
            get { return _status; }
            private set { _status = value; OnStatusChanged?.Invoke(value); }
        }

        public DropWorker(DropSettings settings, IWorkerPlatform platform, IDiagnose diagnose)
        {
            _settings = settings;
            _platform = platform;
            _diagnose = diagnose;
            Start();
        }

        internal void Start()
        {
            _ownIp = Tools.GetOwnIp(out _);
            _myName = Tools.GeOwnName();
            _listener = new Listener(_settings.Port, _diagnose, _myName, _ownIp);
            _listener.OnDataReceived += Listener_OnDataReceived;
            try
            {
                _udp = new UdpClient(new IPEndPoint(IPAddress.Any, _settings.Port)) { EnableBroadcast = true };
                ReceiveUdp(_udp);
            }
            catch (SocketException ex)
            {
                _diagnose.AddEvent(ConstsEvents.NetdropModuleName, EventType.Error, ex.Message);
            }
            Status = Tools.GetOwnIpAndName() + ":" + _settings.Port + ")";
        }

        internal void Stop()
        {
            _listener?.Dispose();
            _listener = null;
            _udp?.Dispose();
            _udp = null;
        }

        public void Dispose()
        {
            Stop();
        }

        public void UpdateIfIpHasChanged()
        {
            if (!Tools.GetOwnIp(out _).Equals(_ownIp))
            {
                Stop();
                Start();
            }
        }

        /// <summary>
        /// Returns true when at least one other app answered within the scan time.
        /// </summary>
        public async Task<bool> SendBroadcast(EnumsConsts.eDatatypes datatype)
        {
            lock (Devices)
                Devices.Clear();
            if (_udp == null)
                return false;

            var question = Encoding.UTF8.GetBytes(Question + "|" + datatype + "|" + _myName);
            await _udp.SendAsync(question, question.Length, new IPEndPoint(Tools.OwnBroadcastIp, _settings.Port));
            await Task.Delay(ScanMilliseconds);
            lock (Devices)
                return Devices.Count > 0;
        }

        private async void ReceiveUdp(UdpClient udp)
        {
            try
            {
                while (true)
                {
                    var received = await udp.ReceiveAsync();
                    var from = received.RemoteEndPoint.Address;
                    if (from.Equals(_ownIp) || !Tools.IpValid(from))
                        continue;

                    var parts = Encoding.UTF8.GetString(received.Buffer).Split('|');
                    if (parts.Length == 3 && parts[0] == Question
                        && Enum.TryParse<EnumsConsts.eDatatypes>(parts[1], out var datatype))
                    {
                        var answer = Encoding.UTF8.GetBytes(Answer + "|" + _myName + "|" + _platform.GetDestinationInfo(datatype));
                        await udp.SendAsync(answer, answer.Length, received.RemoteEndPoint);
                    }
                    else if (parts.Length == 3 && parts[0] == Answer)
                    {
                        lock (Devices)
                            Devices.Add(new DropDestination(parts[1], parts[2], from, _settings.Port, _platform));
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException ex)
            {
                _diagnose.AddEvent(ConstsEvents.NetdropModuleName, EventType.Error, ex.Message);
            }
        }

        private async void Listener_OnDataReceived(byte[] data, string myname, IPAddress myaddress)
        {
            try
            {
                var package = DropPackage.FromBytes(data);
                Status = await _platform.DoImport(package);
            }
            catch (Exception ex)
            {
                _diagnose.AddEvent(ConstsEvents.NetdropModuleName, EventType.Error, ex.Message);
            }
        }
    }
}
