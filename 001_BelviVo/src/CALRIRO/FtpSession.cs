using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using LanraVia.Live;

namespace CALRIRO
{
    public class FtpSession : mJr
    {
        private TcpListener listener;

        private TcpClient dataClient;

        private TransferType transferType;

        private FormatControl format;

        private ConnectionMode connectionMode;

        private FileStructure structure;

        private string userName;

        private string homeDirectory;

        private string rootDirectory;

        private string currentDirectory;

        private IPEndPoint activeEndPoint;

        private X509Certificate certificate;

        private SslStream secureStream;

        private bool disposed;

        private bool started;

        private List<string> openCommands;

        private static readonly Regex InvalidPathCharacters = new Regex(string.Join(swa.Ko63(186654), Path.GetInvalidPathChars().Select(c => string.Format(CultureInfo.InvariantCulture, swa.Ko63(249826), (int)c))), RegexOptions.Compiled);

        private string renameFrom;

        private Encoding textEncoding;

        private CultureInfo culture;

        public event Ftp.FileAddedDelegate OnFileAdded;

        public event Ftp.FileDeletedDelegate OnFileDeleted;

        public event Ftp.MessageDelegate OnMessage;

        private enum TransferType
        {
            Ascii,
            Ebcdic,
            Image
        }

        private enum FormatControl
        {
            NonPrint,
            Telnet,
            CarriageControl
        }

        private enum ConnectionMode
        {
            Passive,
            Active
        }

        private enum FileStructure
        {
            File,
            Record,
            Page
        }

        protected override EJO sPwH(mJK command)
        {
            EJO reply = null;
            string name = command.irB();
            if (!openCommands.Contains(name))
            {
                reply = CheckAccess();
            }
            if (name != swa.Ko63(185762))
            {
                renameFrom = null;
            }
            if (reply != null)
            {
                return reply;
            }
            string argument = (string)command.Frz();
            if (name == swa.Ko63(186106))
            {
                return Localize(Replies.Superfluous);
            }
            if (name == swa.Ko63(185926))
            {
                return Store(argument);
            }
            if (name == swa.Ko63(185950))
            {
                return ListDirectory(argument ?? currentDirectory);
            }
            if (name == swa.Ko63(186154))
            {
                return ExtendedPort(argument);
            }
            if (name == swa.Ko63(186034))
            {
                return Localize(Replies.NotImplemented);
            }
            if (name == swa.Ko63(185868))
            {
                return Type(command.vrr().FirstOrDefault(), command.vrr().Skip(1).FirstOrDefault());
            }
            if (name == swa.Ko63(186166))
            {
                return EnterExtendedPassiveMode();
            }
            if (name == swa.Ko63(185808))
            {
                return ChangeDirectory(swa.Ko63(186190));
            }
            if (name == swa.Ko63(185962))
            {
                return Localize(Replies.Information);
            }
            if (name == swa.Ko63(185786))
            {
                return Password(command.vrr().FirstOrDefault());
            }
            if (name == swa.Ko63(185844))
            {
                return Port(argument);
            }
            if (name == swa.Ko63(186070))
            {
                return Localize(Replies.NotImplemented);
            }
            if (name == swa.Ko63(185856))
            {
                return EnterPassiveMode();
            }
            if (name == swa.Ko63(186046))
            {
                return Localize(Replies.NotImplemented);
            }
            if (name == swa.Ko63(185986))
            {
                return Account(argument);
            }
            if (name == swa.Ko63(186094))
            {
                return Authenticate(command.vrr().FirstOrDefault());
            }
            if (name == swa.Ko63(185774))
            {
                return User(command.vrr().FirstOrDefault());
            }
            if (name == swa.Ko63(186142))
            {
                return Size(argument);
            }
            if (name == swa.Ko63(186022))
            {
                return Localize(Replies.NotImplemented);
            }
            if (name == swa.Ko63(185938))
            {
                return Delete(argument);
            }
            if (name == swa.Ko63(185820))
            {
                return Localize(Replies.Closing);
            }
            if (name == swa.Ko63(185904))
            {
                return PrintDirectory();
            }
            if (name == swa.Ko63(185798))
            {
                return ChangeDirectory(argument);
            }
            if (name == swa.Ko63(186082))
            {
                return Localize(Replies.NotImplemented);
            }
            if (name == swa.Ko63(185974))
            {
                return Localize(Replies.Ok);
            }
            if (name == swa.Ko63(186178))
            {
                return SystemType(argument);
            }
            if (name == swa.Ko63(186130))
            {
                return ModificationTime(argument);
            }
            if (name == swa.Ko63(186118))
            {
                return Options(command.vrr());
            }
            if (name == swa.Ko63(185998))
            {
                return Localize(Replies.Ok);
            }
            if (name == swa.Ko63(185892))
            {
                return Mode(command.vrr().FirstOrDefault());
            }
            if (name == swa.Ko63(186058))
            {
                return Localize(Replies.NotImplemented);
            }
            if (name == swa.Ko63(185914))
            {
                return Retrieve(argument);
            }
            if (name == swa.Ko63(185832))
            {
                userName = null;
                dataClient = null;
                culture = CultureInfo.CurrentCulture;
                textEncoding = Encoding.ASCII;
                fro(Encoding.ASCII);
                return Localize(Replies.Ready);
            }
            if (name == swa.Ko63(186010))
            {
                return NameList(argument ?? currentDirectory);
            }
            if (name == swa.Ko63(185880))
            {
                return Structure(command.vrr().FirstOrDefault());
            }
            return Localize(Replies.NotImplemented);
        }

        protected override void zPwP()
        {
            started = true;
            xPw4(Localize(Replies.Ready));
            openCommands.AddRange(new string[7] { swa.Ko63(186094), swa.Ko63(185774), swa.Ko63(185786), swa.Ko63(185986), swa.Ko63(185820), swa.Ko63(186046), swa.Ko63(185974) });
            dataClient = new TcpClient();
            zPwt();
        }

        protected override void IPw1(mJK command)
        {
            if (command.irB() != swa.Ko63(186094))
            {
                return;
            }
            certificate = new X509Certificate(swa.Ko63(186198));
            secureStream = new SslStream((Stream)hrO());
            secureStream.AuthenticateAsServer(certificate);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!disposed)
                {
                    disposed = true;
                    if (disposing)
                    {
                        if (dataClient != null)
                        {
                            dataClient.Close();
                            dataClient = null;
                        }
                        if (secureStream != null)
                        {
                            secureStream.Dispose();
                            secureStream = null;
                        }
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        protected override void zPwt()
        {
            if (secureStream != null)
            {
                zPwt(secureStream);
            }
            else
            {
                zPwt((Stream)hrO());
            }
        }

        protected override void xPw4(string text)
        {
            if (secureStream != null)
            {
                xPw4(secureStream, text);
            }
            else
            {
                xPw4((Stream)hrO(), text);
            }
        }

        private bool IsInsideRoot(string path)
        {
            return path.StartsWith(rootDirectory, StringComparison.OrdinalIgnoreCase);
        }

        private string ResolvePath(string path)
        {
            if (path == null)
            {
                path = string.Empty;
            }
            if (InvalidPathCharacters.IsMatch(path))
            {
                return null;
            }
            if (path == swa.Ko63(33960))
            {
                return rootDirectory;
            }
            if (!path.StartsWith(swa.Ko63(33960), StringComparison.OrdinalIgnoreCase))
            {
                path = new FileInfo(Path.Combine(currentDirectory, path)).FullName;
            }
            if (!IsInsideRoot(path))
            {
                return null;
            }
            return path;
        }

        private EJO CheckAccess()
        {
            return null;
        }

        private long CopyData(Stream source, Stream target)
        {
            if (transferType != TransferType.Image)
            {
                return RPwM(source, target, 8096, textEncoding);
            }
            return RPwM(source, target, 8096);
        }

        private EJO Localize(EJO reply)
        {
            return reply.urd(culture);
        }

        private EJO User(string name)
        {
            userName = name;
            return Localize(Replies.NeedPassword);
        }

        private EJO Password(string password)
        {
            OnMessage(userName + swa.Ko63(186224));
            return Localize(Replies.LoggedIn);
        }

        private EJO Account(string account)
        {
            return Localize(Replies.NotImplemented);
        }

        private EJO ChangeDirectory(string path)
        {
            if (path == swa.Ko63(33960))
            {
                currentDirectory = rootDirectory;
                return Localize(Replies.Ok);
            }
            if (string.IsNullOrEmpty(path))
            {
                currentDirectory = rootDirectory;
                return Localize(Replies.Ok);
            }
            string target;
            if (path.StartsWith(swa.Ko63(33960), StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(1).Replace('/', '\\');
                target = Path.Combine(rootDirectory, path);
            }
            else
            {
                path = path.Replace('/', '\\');
                target = Path.Combine(currentDirectory, path);
            }
            if (Directory.Exists(target))
            {
                currentDirectory = new DirectoryInfo(target).FullName;
                if (!IsInsideRoot(currentDirectory))
                {
                    currentDirectory = rootDirectory;
                }
            }
            else
            {
                currentDirectory = rootDirectory;
            }
            return Localize(Replies.Ok);
        }

        private EJO Port(string hostPort)
        {
            connectionMode = ConnectionMode.Active;
            string[] parts = hostPort.Split(',');
            byte[] address = parts.Take(4).Select(s => Convert.ToByte(s, CultureInfo.InvariantCulture)).ToArray();
            byte[] port = parts.Skip(4).Select(s => Convert.ToByte(s, CultureInfo.InvariantCulture)).ToArray();
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(port);
            }
            IPAddress ipAddress = new IPAddress(address);
            activeEndPoint = new IPEndPoint(ipAddress, BitConverter.ToUInt16(port, 0));
            return Localize(Replies.Ok);
        }

        private EJO ExtendedPort(string argument)
        {
            connectionMode = ConnectionMode.Active;
            char delimiter = argument[0];
            string[] parts = argument.Split(new char[1] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
            string address = parts[1];
            string port = parts[2];
            activeEndPoint = new IPEndPoint(IPAddress.Parse(address), int.Parse(port));
            return Localize(Replies.Ok);
        }

        private EJO EnterPassiveMode()
        {
            connectionMode = ConnectionMode.Passive;
            IPAddress localAddress = ((IPEndPoint)or4().Client.LocalEndPoint).Address;
            listener = pLz.oo4O(localAddress);
            try
            {
                listener.Start();
            }
            catch
            {
                return Localize(Replies.Unavailable);
            }
            IPEndPoint endPoint = (IPEndPoint)listener.LocalEndpoint;
            byte[] address = endPoint.Address.GetAddressBytes();
            byte[] port = BitConverter.GetBytes((ushort)endPoint.Port);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(port);
            }
            return Localize(Replies.PassiveMode.Frg(new object[6] { address[0], address[1], address[2], address[3], port[0], port[1] }));
        }

        private EJO EnterExtendedPassiveMode()
        {
            connectionMode = ConnectionMode.Passive;
            IPAddress localAddress = ((IPEndPoint)or4().Client.LocalEndPoint).Address;
            listener = pLz.oo4O(localAddress);
            try
            {
                listener.Start();
            }
            catch
            {
                return Localize(Replies.Unavailable);
            }
            IPEndPoint endPoint = (IPEndPoint)listener.LocalEndpoint;
            return Localize(Replies.ExtendedPassiveMode.Frg(new object[1] { endPoint.Port }));
        }

        private EJO Type(string typeCode, string formatControl)
        {
            string code = typeCode.ToUpperInvariant();
            if (code == swa.Ko63(186248))
            {
                transferType = TransferType.Ascii;
            }
            else if (code == swa.Ko63(186254))
            {
                transferType = TransferType.Image;
            }
            else
            {
                return Localize(Replies.ParameterNotImplemented);
            }
            if (string.IsNullOrWhiteSpace(formatControl))
            {
                return Localize(Replies.Ok);
            }
            if (formatControl.ToUpperInvariant() == swa.Ko63(186260))
            {
                format = FormatControl.NonPrint;
                return Localize(Replies.Ok);
            }
            return Localize(Replies.ParameterNotImplemented);
        }

        private EJO Structure(string value)
        {
            if (value == swa.Ko63(186266))
            {
                structure = FileStructure.File;
                return Localize(Replies.Ok);
            }
            if (value == swa.Ko63(44158))
            {
                return Localize(Replies.ParameterNotImplemented);
            }
            if (value == swa.Ko63(43066))
            {
                return Localize(Replies.ParameterNotImplemented);
            }
            return Localize(Replies.UnknownParameter.Frg(new object[1] { value }));
        }

        private EJO Mode(string mode)
        {
            if (mode.ToUpperInvariant() == swa.Ko63(1336))
            {
                return Localize(Replies.Ok);
            }
            return Localize(Replies.ParameterNotImplemented);
        }

        private EJO Retrieve(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.FileUnavailable);
            }
            if (!File.Exists(path))
            {
                return Localize(Replies.FileUnavailable);
            }
            DataTransfer transfer = new DataTransfer();
            transfer.FilePath = path;
            transfer.Handler = SendFile;
            OpenDataConnection(transfer);
            return Localize(Replies.OpeningDataConnection.Frg(new object[2] { connectionMode, swa.Ko63(185914) }));
        }

        private EJO Store(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.SyntaxError);
            }
            DataTransfer transfer = new DataTransfer();
            transfer.FilePath = path;
            transfer.Handler = ReceiveFile;
            OpenDataConnection(transfer);
            return Localize(Replies.OpeningDataConnection.Frg(new object[2] { connectionMode, swa.Ko63(185926) }));
        }

        private EJO StoreUnique()
        {
            string path = ResolvePath(Guid.NewGuid().ToString());
            DataTransfer transfer = new DataTransfer();
            transfer.FilePath = path;
            transfer.Handler = ReceiveFile;
            OpenDataConnection(transfer);
            return Localize(Replies.OpeningDataConnection.Frg(new object[2] { connectionMode, swa.Ko63(186272) }));
        }

        private EJO Append(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.SyntaxError);
            }
            DataTransfer transfer = new DataTransfer();
            transfer.FilePath = path;
            transfer.Handler = AppendFile;
            OpenDataConnection(transfer);
            return Localize(Replies.OpeningDataConnection.Frg(new object[2] { connectionMode, swa.Ko63(186284) }));
        }

        private EJO Rename(string from, string to)
        {
            if (string.IsNullOrWhiteSpace(from))
            {
                return Localize(Replies.SyntaxError);
            }
            if (string.IsNullOrWhiteSpace(to))
            {
                return Localize(Replies.SyntaxError);
            }
            from = ResolvePath(from);
            to = ResolvePath(to);
            if (from == null || to == null)
            {
                return Localize(Replies.SyntaxError);
            }
            if (File.Exists(from))
            {
                File.Move(from, to);
                return Localize(Replies.ActionCompleted);
            }
            if (!Directory.Exists(from))
            {
                return Localize(Replies.SyntaxError);
            }
            Directory.Move(from, to);
            return Localize(Replies.ActionCompleted);
        }

        private EJO Delete(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.FileUnavailable);
            }
            if (!File.Exists(path))
            {
                return Localize(Replies.FileUnavailable);
            }
            File.Delete(path);
            OnFileDeleted(path);
            return Localize(Replies.ActionCompleted);
        }

        private EJO RemoveDirectory(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.DirectoryUnavailable);
            }
            if (!Directory.Exists(path))
            {
                return Localize(Replies.DirectoryUnavailable);
            }
            Directory.Delete(path);
            return Localize(Replies.ActionCompleted);
        }

        private EJO MakeDirectory(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.DirectoryUnavailable);
            }
            if (Directory.Exists(path))
            {
                return Localize(Replies.DirectoryExists);
            }
            Directory.CreateDirectory(path);
            return Localize(Replies.ActionCompleted);
        }

        private EJO PrintDirectory()
        {
            string path = currentDirectory.Replace(rootDirectory, string.Empty).Replace('\\', '/');
            if (path.Length == 0)
            {
                path = swa.Ko63(33960);
            }
            return Localize(Replies.CurrentDirectory.Frg(new object[1] { path }));
        }

        private EJO NameList(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.SyntaxError);
            }
            DataTransfer transfer = new DataTransfer();
            transfer.FilePath = path;
            transfer.Handler = WriteNameList;
            OpenDataConnection(transfer);
            return Localize(Replies.OpeningDataConnection.Frg(new object[2] { connectionMode, swa.Ko63(186010) }));
        }

        private EJO ListDirectory(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.SyntaxError);
            }
            DataTransfer transfer = new DataTransfer();
            transfer.FilePath = path;
            transfer.Handler = WriteList;
            OpenDataConnection(transfer);
            return Localize(Replies.OpeningDataConnection.Frg(new object[2] { connectionMode, swa.Ko63(185950) }));
        }

        private EJO Authenticate(string mechanism)
        {
            if (mechanism == swa.Ko63(186296))
            {
                return Localize(Replies.Unavailable);
            }
            return Localize(Replies.ParameterNotImplemented);
        }

        private EJO Options(List<string> arguments)
        {
            if (arguments.FirstOrDefault() == swa.Ko63(186306) && arguments.Skip(1).FirstOrDefault() == swa.Ko63(186318))
            {
                textEncoding = Encoding.UTF8;
                fro(Encoding.UTF8);
                return Localize(Replies.Utf8Enabled);
            }
            return Localize(Replies.Ok);
        }

        private EJO ModificationTime(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.FileUnavailable);
            }
            if (!File.Exists(path))
            {
                return Localize(Replies.FileUnavailable);
            }
            EJO reply = new EJO();
            reply.Yrt(swa.Ko63(186326));
            DateTime modified = File.GetLastWriteTime(path);
            reply.Text = modified.ToString(swa.Ko63(186336), CultureInfo.InvariantCulture);
            return reply;
        }

        private EJO Size(string path)
        {
            path = ResolvePath(path);
            if (path == null)
            {
                return Localize(Replies.FileUnavailable);
            }
            if (!File.Exists(path))
            {
                return Localize(Replies.FileUnavailable);
            }
            long length = 0L;
            using (FileStream file = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                length = file.Length;
            }
            EJO reply = new EJO();
            reply.Yrt(swa.Ko63(186326));
            reply.Text = length.ToString(CultureInfo.InvariantCulture);
            return reply;
        }

        private EJO SystemType(string argument)
        {
            EJO reply = new EJO();
            reply.Yrt(swa.Ko63(186376));
            reply.Text = swa.Ko63(186386);
            return reply;
        }

        private void EndDataConnection(IAsyncResult result)
        {
            if (connectionMode == ConnectionMode.Active)
            {
                dataClient.EndConnect(result);
                return;
            }
            dataClient = listener.EndAcceptTcpClient(result);
        }

        private void OpenDataConnection(DataTransfer transfer)
        {
            if (connectionMode != ConnectionMode.Active)
            {
                listener.BeginAcceptTcpClient(OnDataConnection, transfer);
                return;
            }
            dataClient = new TcpClient(activeEndPoint.AddressFamily);
            dataClient.BeginConnect(activeEndPoint.Address, activeEndPoint.Port, OnDataConnection, transfer);
        }

        private void OnDataConnection(IAsyncResult result)
        {
            EndDataConnection(result);
            DataTransfer transfer = result.AsyncState as DataTransfer;
            EJO reply;
            try
            {
                using (NetworkStream stream = dataClient.GetStream())
                {
                    reply = transfer.Handler(stream, transfer.FilePath);
                }
            }
            catch (Exception)
            {
                reply = Localize(Replies.TransferAborted);
            }
            if (dataClient != null)
            {
                dataClient.Close();
                dataClient = null;
            }
            if (connectionMode == ConnectionMode.Passive)
            {
                pLz.Go46(listener);
            }
            xPw4(reply.ToString());
        }

        private EJO SendFile(NetworkStream stream, string path)
        {
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                CopyData(file, stream);
            }
            return Localize(Replies.TransferComplete);
        }

        private EJO ReceiveFile(NetworkStream stream, string path)
        {
            using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, 8096, FileOptions.SequentialScan))
            {
                CopyData(stream, file);
            }
            OnFileAdded(path);
            return Localize(Replies.TransferComplete);
        }

        private EJO AppendFile(NetworkStream stream, string path)
        {
            using (FileStream file = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.None, 8096, FileOptions.SequentialScan))
            {
                CopyData(stream, file);
            }
            return Localize(Replies.TransferComplete);
        }

        private EJO WriteList(NetworkStream stream, string path)
        {
            DateTime now = DateTime.Now;
            StreamWriter writer = new StreamWriter(stream, textEncoding);
            writer.WriteLine();
            foreach (string directory in Directory.EnumerateDirectories(path))
            {
                DateTime modified = Directory.GetLastWriteTime(directory);
                string date = modified < now.Subtract(TimeSpan.FromDays(180.0))
                    ? modified.ToString(swa.Ko63(36722), CultureInfo.InvariantCulture)
                    : modified.ToString(swa.Ko63(186464), CultureInfo.InvariantCulture);
                writer.Write(swa.Ko63(186492));
                writer.Write(date);
                writer.Write(' ');
                writer.WriteLine(Path.GetFileName(directory));
                writer.Flush();
            }
            foreach (string file in Directory.EnumerateFiles(path))
            {
                FileInfo info = new FileInfo(file);
                DateTime modified = info.LastWriteTime;
                string date = modified < now.Subtract(TimeSpan.FromDays(180.0))
                    ? modified.ToString(swa.Ko63(36722), CultureInfo.InvariantCulture)
                    : modified.ToString(swa.Ko63(186464), CultureInfo.InvariantCulture);
                writer.Write(swa.Ko63(186582));
                string size = info.Length.ToString(CultureInfo.InvariantCulture);
                for (int n = 0; n < 8 - size.Length; n++)
                {
                    writer.Write(' ');
                }
                writer.Write(size);
                writer.Write(' ');
                writer.Write(date);
                writer.Write(' ');
                writer.WriteLine(info.Name);
                writer.Flush();
            }
            return Localize(Replies.TransferComplete);
        }

        private EJO WriteNameList(NetworkStream stream, string path)
        {
            StreamWriter writer = new StreamWriter(stream, textEncoding);
            foreach (string file in Directory.EnumerateFiles(path))
            {
                writer.WriteLine(Path.GetFileName(file));
                writer.Flush();
            }
            return Localize(Replies.TransferComplete);
        }

        public abstract class pLz
        {
            private static readonly object SyncRoot = new object();

            private static Dictionary<AutoResetEvent, TcpListener> listeners = new Dictionary<AutoResetEvent, TcpListener>();

            public static TcpListener oo4O(object address)
            {
                IPAddress localAddress = (IPAddress)address;
                TcpListener listener = null;
                lock (SyncRoot)
                {
                    KeyValuePair<AutoResetEvent, TcpListener> entry = listeners.FirstOrDefault(p => p.Key.WaitOne(TimeSpan.FromMilliseconds(10.0)) && ((IPEndPoint)p.Value.LocalEndpoint).Address.Equals(localAddress));
                    listener = entry.Value;
                    if (listener == null)
                    {
                        AutoResetEvent released = new AutoResetEvent(false);
                        listener = new TcpListener(localAddress, 0);
                        listeners.Add(released, listener);
                    }
                }
                return listener;
            }

            public static void Go46(object listener)
            {
                TcpListener releasedListener = (TcpListener)listener;
                KeyValuePair<AutoResetEvent, TcpListener> entry = listeners.SingleOrDefault(p => p.Value == releasedListener);
                entry.Key.Set();
            }

            public static void Oo4R()
            {
                lock (SyncRoot)
                {
                    foreach (TcpListener listener in listeners.Values)
                    {
                        listener.Stop();
                    }
                    listeners.Clear();
                }
            }
        }

        private abstract class Replies
        {
            public static readonly EJO Closing;
            public static readonly EJO Unavailable;
            public static readonly EJO Information;
            public static readonly EJO Ready;
            public static readonly EJO NotImplemented;
            public static readonly EJO ParameterNotImplemented;
            public static readonly EJO Ok;
            public static readonly EJO LoggedIn;
            public static readonly EJO Reserved;
            public static readonly EJO Pending;
            public static readonly EJO NeedPassword;
            public static readonly EJO NeedAccount;
            public static readonly EJO FileUnavailable;
            public static readonly EJO DirectoryUnavailable;
            public static readonly EJO DirectoryExists;
            public static readonly EJO ActionCompleted;
            public static readonly EJO SyntaxError;
            public static readonly EJO ActionAborted;
            public static readonly EJO TransferAborted;
            public static readonly EJO TransferComplete;
            public static readonly EJO Utf8Enabled;
            public static readonly EJO PassiveMode;
            public static readonly EJO ExtendedPassiveMode;
            public static readonly EJO UnknownParameter;
            public static readonly EJO OpeningDataConnection;
            public static readonly EJO CurrentDirectory;
            public static readonly EJO Superfluous;
        }

        private class DataTransfer
        {
            public Func<NetworkStream, string, EJO> Handler { get; set; }

            public string FilePath { get; set; }
        }
    }
}
