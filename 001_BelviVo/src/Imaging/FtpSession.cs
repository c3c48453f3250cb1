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

using LanraVia.Live.Ftp;

namespace Imaging {
	public class FtpSession : TcpSessionBase {
		// fields
		TcpListener passiveListener;
		TcpClient dataClient;
		enum ModeKind { Ascii = 0, Binary = 2 }
		ModeKind transferMode;
		enum TypeKind { NonPrint = 0 }
		TypeKind typeKind;
		enum ListenState { Passive = 0, Active = 1 }
		ListenState listenState;
		enum SourceKind { File = 0 }
		SourceKind sourceKind;
		string userName;
		object sessionTag;
		string rootPath;
		string currentPath;
		IPEndPoint activeEndPoint;
		X509Certificate certificate;
		Stream secureStream;
		bool disposed;
		bool started;
		List<string> openCommands = new List<string>();
		object pendingState;
		Encoding textEncoding;
		CultureInfo culture;
		// statics
		static readonly Regex invalidPathPattern;

		public event FileAddedDelegate OnFileAdded;
		public event FileDeletedDelegate OnFileDeleted;
		public event MessageDelegate OnMessage;

		protected override FormattedMessage HandleCommand(ParsedCommand command) {
			FormattedMessage reply = null;
			if (!openCommands.Contains(command.GetVerb()))
				reply = CheckLogin();
			if (command.GetVerb() != StringTable.Lookup(160100))
				pendingState = null;
			if (reply != null)
				return reply;

			string payload = command.GetPayload();
			string verb = command.GetVerb();

			if (verb == StringTable.Lookup(160112))
				reply = User(command.GetArguments().FirstOrDefault());
			else if (verb == StringTable.Lookup(160124))
				reply = Password(command.GetArguments().FirstOrDefault());
			else if (verb == StringTable.Lookup(160136))
				reply = ChangeDirectory(payload);
			else if (verb == StringTable.Lookup(160146))
				reply = ChangeDirectory(StringTable.Lookup(160528));
			else if (verb == StringTable.Lookup(160158))
				reply = Localize(ResponseMessages.EmptyResult);
			else if (verb == StringTable.Lookup(160170)) {
				userName = null;
				dataClient = null;
				culture = CultureInfo.CurrentCulture;
				textEncoding = Encoding.ASCII;
				SetTextEncoding(Encoding.ASCII);
				reply = Localize(ResponseMessages.ActionFailedResult);
			}
			else if (verb == StringTable.Lookup(160182))
				reply = Port(payload);
			else if (verb == StringTable.Lookup(160194))
				reply = EnterPassiveMode();
			else if (verb == StringTable.Lookup(160206))
				reply = Type(command.GetArguments().FirstOrDefault(), command.GetArguments().Skip(1).FirstOrDefault());
			else if (verb == StringTable.Lookup(160218))
				reply = Structure(command.GetArguments().FirstOrDefault());
			else if (verb == StringTable.Lookup(160230))
				reply = Mode(command.GetArguments().FirstOrDefault());
			else if (verb == StringTable.Lookup(160242))
				reply = PrintDirectory();
			else if (verb == StringTable.Lookup(160252))
				reply = Retrieve(payload);
			else if (verb == StringTable.Lookup(160264))
				reply = Store(payload);
			else if (verb == StringTable.Lookup(160276))
				reply = Delete(payload);
			else if (verb == StringTable.Lookup(160288))
				reply = List(payload ?? currentPath);
			else if (verb == StringTable.Lookup(160300))
				reply = Localize(ResponseMessages.PlatformResult);
			else if (verb == StringTable.Lookup(160312))
				reply = Localize(ResponseMessages.OkResult);
			else if (verb == StringTable.Lookup(160324))
				reply = RejectCommand(payload);
			else if (verb == StringTable.Lookup(160336))
				reply = Localize(ResponseMessages.OkResult);
			else if (verb == StringTable.Lookup(160348))
				reply = NameList(payload ?? currentPath);
			else if (verb == StringTable.Lookup(160432))
				reply = Authenticate(command.GetArguments().FirstOrDefault());
			else if (verb == StringTable.Lookup(160444))
				reply = Localize(ResponseMessages.ParseResult);
			else if (verb == StringTable.Lookup(160456))
				reply = Options(command.GetArguments());
			else if (verb == StringTable.Lookup(160468))
				reply = ModificationTime(payload);
			else if (verb == StringTable.Lookup(160480))
				reply = FileSize(payload);
			else if (verb == StringTable.Lookup(160492))
				reply = ExtendedPort(payload);
			else if (verb == StringTable.Lookup(160504))
				reply = EnterExtendedPassiveMode();
			else if (verb == StringTable.Lookup(160516))
				reply = StaticReply(payload);
			else
				reply = Localize(ResponseMessages.GenericErrorResult);

			return reply;
		}
		protected override void OnStarted() {
			started = true;
			SendMessage(Localize(ResponseMessages.ActionFailedResult));

			openCommands.AddRange(new string[] {
				StringTable.Lookup(160432),
				StringTable.Lookup(160112),
				StringTable.Lookup(160124),
				StringTable.Lookup(160324),
				StringTable.Lookup(160158),
				StringTable.Lookup(160384),
				StringTable.Lookup(160312)
			});
			dataClient = new TcpClient();
			Receive();
		}
		protected override void OnCommand(ParsedCommand command) {
			if (command.GetVerb() == StringTable.Lookup(160432)) {
				try {
					certificate = new X509Certificate(StringTable.Lookup(160536));
					secureStream = new SslStream(GetStream2());
					((SslStream)secureStream).AuthenticateAsServer(certificate);
				} catch (Exception) {
					throw;
				}
			}
		}
		protected override void Dispose(bool disposing) {
			try {
				if (!disposed) {
					disposed = true;
					if (disposing) {
						if (dataClient != null) {
							dataClient.Close();
							dataClient = null;
						}
						if (secureStream != null) {
							secureStream.Dispose();
							secureStream = null;
						}
					}
				}
			} finally {
				base.Dispose(disposing);
			}
		}
		protected override void Receive() {
			if (secureStream != null)
				ReceiveFromStream(secureStream);
			else
				ReceiveFromStream(GetStream2());
		}
		protected override void WriteLine2(string line) {
			if (secureStream != null)
				SendEncoded(secureStream, line);
			else
				SendEncoded(GetStream2(), line);
		}
		// privates
		bool IsInsideRoot(string path) {
			return path.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase);
		}
		string ResolvePath(string path) {
			if (path == null)
				path = string.Empty;

			if (invalidPathPattern.IsMatch(path))
				return null;

			if (path == StringTable.Lookup(6444))
				return rootPath;

			if (!path.StartsWith(StringTable.Lookup(6444), StringComparison.OrdinalIgnoreCase))
				path = new FileInfo(Path.Combine(currentPath, path)).FullName;

			if (!IsInsideRoot(path))
				return null;

			return path;
		}
		FormattedMessage CheckLogin() {
			return null;
		}
		long CopyData(Stream source, Stream sink) {
			if (transferMode == ModeKind.Binary)
				return CopyStream(source, sink, 8096);
			else
				return CopyStreamAsText(source, sink, 8096, textEncoding);
		}
		FormattedMessage Localize(FormattedMessage message) {
			return message.WithCulture(culture);
		}
		FormattedMessage User(string name) {
			userName = name;
			return Localize(ResponseMessages.EncodingResult);
		}
		FormattedMessage Password(string password) {
			OnMessage.Invoke(userName + StringTable.Lookup(160562));
			return Localize(ResponseMessages.PasswordResult);
		}
		FormattedMessage RejectCommand(string argument) {
			return Localize(ResponseMessages.GenericErrorResult);
		}
		FormattedMessage ChangeDirectory(string path) {
			string fullPath;

			if (path == StringTable.Lookup(6444)) {
				currentPath = rootPath;
				return Localize(ResponseMessages.OkResult);
			}

			if (string.IsNullOrEmpty(path)) {
				currentPath = rootPath;
				return Localize(ResponseMessages.OkResult);
			}

			if (path.StartsWith(StringTable.Lookup(6444), StringComparison.OrdinalIgnoreCase)) {
				path = path.Substring(1).Replace('/', '\\');
				fullPath = Path.Combine(rootPath, path);
			} else {
				path = path.Replace('/', '\\');
				fullPath = Path.Combine(currentPath, path);
			}

			if (Directory.Exists(fullPath)) {
				currentPath = new DirectoryInfo(fullPath).FullName;
				if (!IsInsideRoot(currentPath))
					currentPath = rootPath;
			} else
				currentPath = rootPath;

			return Localize(ResponseMessages.OkResult);
		}
		FormattedMessage Port(string hostPort) {
			listenState = ListenState.Active;

			string[] parts = hostPort.Split(new char[] { ',' });
			byte[] addressBytes = parts.Take(4).Select(s => Convert.ToByte(s, CultureInfo.InvariantCulture)).ToArray();
			byte[] lo = parts.Skip(4).Select(s => Convert.ToByte(s, CultureInfo.InvariantCulture)).ToArray();
			if (BitConverter.IsLittleEndian)
				Array.Reverse(lo);
			var address = new IPAddress(addressBytes);
			var port = BitConverter.ToUInt16(lo, 0);

			activeEndPoint = new IPEndPoint(address, port);
			return Localize(ResponseMessages.OkResult);
		}
		FormattedMessage ExtendedPort(string hostPort) {
			listenState = ListenState.Active;
			char delimiter = hostPort[0];
			var parts = hostPort.Split(new char[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
			string ip = parts[1];
			string port = parts[2];
			activeEndPoint = new IPEndPoint(IPAddress.Parse(ip), int.Parse(port));
			return Localize(ResponseMessages.OkResult);
		}
		FormattedMessage EnterPassiveMode() {
			byte[] address;
			byte[] lo;

			listenState = ListenState.Passive;
			IPAddress localAddress = ((IPEndPoint)GetClient().Client.LocalEndPoint).Address;
			passiveListener = ListenerPool.GetOrCreateListener(localAddress);

			try {
				passiveListener.Start();
			} catch {
				return Localize(ResponseMessages.AccessDeniedResult);
			}

			var localEndpoint = (IPEndPoint)passiveListener.LocalEndpoint;
			address = localEndpoint.Address.GetAddressBytes();
			lo = BitConverter.GetBytes((ushort)localEndpoint.Port);

			if (BitConverter.IsLittleEndian)
				Array.Reverse(lo);

			return Localize(ResponseMessages.ListResult.WithArguments(new object[] { address[0], address[1], address[2], address[3], lo[0], lo[1] }));
		}
		FormattedMessage EnterExtendedPassiveMode() {
			IPEndPoint e;

			listenState = ListenState.Passive;
			IPAddress localAddress = ((IPEndPoint)GetClient().Client.LocalEndPoint).Address;
			passiveListener = ListenerPool.GetOrCreateListener(localAddress);

			try {
				passiveListener.Start();
			} catch {
				return Localize(ResponseMessages.AccessDeniedResult);
			}

			e = (IPEndPoint)passiveListener.LocalEndpoint;
			return Localize(ResponseMessages.PassiveResult.WithArguments(new object[] { e.Port }));
		}
		FormattedMessage Type(string typeCode, string formatControl) {
			var s = typeCode.ToUpperInvariant();

			if (s == StringTable.Lookup(160586))
				transferMode = ModeKind.Ascii;
			else if (s == StringTable.Lookup(160592))
				transferMode = ModeKind.Binary;
			else
				return Localize(ResponseMessages.SyntaxErrorResult);

			if (string.IsNullOrWhiteSpace(formatControl))
				return Localize(ResponseMessages.OkResult);

			if (formatControl.ToUpperInvariant() != StringTable.Lookup(160598))
				return Localize(ResponseMessages.SyntaxErrorResult);

			typeKind = TypeKind.NonPrint;
			return Localize(ResponseMessages.OkResult);
		}
		FormattedMessage Structure(string structure) {
			if (structure == StringTable.Lookup(160604)) {
				sourceKind = SourceKind.File;
				return Localize(ResponseMessages.OkResult);
			}
			if (structure == StringTable.Lookup(20910))
				return Localize(ResponseMessages.SyntaxErrorResult);
			if (structure == StringTable.Lookup(19818))
				return Localize(ResponseMessages.SyntaxErrorResult);
			return Localize(ResponseMessages.FeatureResult.WithArguments(new object[] { structure }));
		}
		FormattedMessage Mode(string mode) {
			return mode.ToUpperInvariant() == StringTable.Lookup(1468) ? Localize(ResponseMessages.OkResult) : Localize(ResponseMessages.SyntaxErrorResult);
		}
		FormattedMessage Retrieve(string path) {
			path = ResolvePath(path);

			if (path == null)
				return Localize(ResponseMessages.NotFoundResult);

			if (File.Exists(path)) {
				var request = new ActionRequest();
				request.SetPath(path);
				request.SetHandler(SendFileData);
				OpenDataConnection(request);

				return Localize(ResponseMessages.FormattedResult.WithArguments(new object[] { listenState, StringTable.Lookup(160252) }));
			}

			return Localize(ResponseMessages.NotFoundResult);
		}
		FormattedMessage Store(string path) {
			path = ResolvePath(path);

			if (path == null)
				return Localize(ResponseMessages.InvalidArgumentResult);

			var request = new ActionRequest();
			request.SetPath(path);
			request.SetHandler(ReceiveFileData);
			OpenDataConnection(request);

			return Localize(ResponseMessages.FormattedResult.WithArguments(new object[] { listenState, StringTable.Lookup(160264) }));
		}
		FormattedMessage Delete(string path) {
			path = ResolvePath(path);

			if (path == null)
				return Localize(ResponseMessages.NotFoundResult);

			if (File.Exists(path)) {
				File.Delete(path);
				OnFileDeleted.Invoke(path);
				return Localize(ResponseMessages.FileErrorResult);
			}

			return Localize(ResponseMessages.NotFoundResult);
		}
		FormattedMessage PrintDirectory() {
			var path = currentPath.Replace(rootPath, string.Empty).Replace('\\', '/');
			if (path.Length == 0)
				path = StringTable.Lookup(6444);
			return Localize(ResponseMessages.DirectoryNameResult.WithArguments(new object[] { path }));
		}
		FormattedMessage NameList(string path) {
			path = ResolvePath(path);

			if (path == null)
				return Localize(ResponseMessages.InvalidArgumentResult);

			var request = new ActionRequest();
			request.SetPath(path);
			request.SetHandler(WriteNameList);
			OpenDataConnection(request);
			return Localize(ResponseMessages.FormattedResult.WithArguments(new object[] { listenState, StringTable.Lookup(160348) }));
		}
		FormattedMessage List(string path) {
			path = ResolvePath(path);

			if (path == null)
				return Localize(ResponseMessages.InvalidArgumentResult);

			var request = new ActionRequest();
			request.SetPath(path);
			request.SetHandler(WriteListing);
			OpenDataConnection(request);

			return Localize(ResponseMessages.FormattedResult.WithArguments(new object[] { listenState, StringTable.Lookup(160288) }));
		}
		FormattedMessage Authenticate(string mechanism) {
			if (mechanism == StringTable.Lookup(160634))
				return Localize(ResponseMessages.AccessDeniedResult);

			return Localize(ResponseMessages.SyntaxErrorResult);
		}
		FormattedMessage Options(List<string> arguments) {
			if (arguments.FirstOrDefault() == StringTable.Lookup(160644) && arguments.Skip(1).FirstOrDefault() == StringTable.Lookup(160656)) {
				textEncoding = Encoding.UTF8;
				SetTextEncoding(Encoding.UTF8);
				return Localize(ResponseMessages.UtfResult);
			}
			else
				return Localize(ResponseMessages.OkResult);
		}
		FormattedMessage ModificationTime(string path) {
			path = ResolvePath(path);
			if (path == null || !File.Exists(path))
				return Localize(ResponseMessages.NotFoundResult);

			FormattedMessage reply = new FormattedMessage();
			reply.SetMessage(StringTable.Lookup(160664));
			reply.Text = File.GetLastWriteTime(path).ToString(StringTable.Lookup(160674), CultureInfo.InvariantCulture);
			return reply;
		}
		FormattedMessage FileSize(string path) {
			path = ResolvePath(path);
			if (path == null || !File.Exists(path))
				return Localize(ResponseMessages.NotFoundResult);

			long size = 0L;
			FileStream file = null;
			try {
				file = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
				size = file.Length;
			} finally {
				if (file != null)
					file.Dispose();
			}

			FormattedMessage reply = new FormattedMessage();
			reply.SetMessage(StringTable.Lookup(160664));
			reply.Text = size.ToString(CultureInfo.InvariantCulture);
			return reply;
		}
		FormattedMessage StaticReply(string argument) {
			FormattedMessage reply = new FormattedMessage();
			reply.SetMessage(StringTable.Lookup(160714));
			reply.Text = StringTable.Lookup(160724);
			return reply;
		}
		void EndDataConnection(IAsyncResult result) {
			if (listenState == ListenState.Active)
				dataClient.EndConnect(result);
			else
				dataClient = passiveListener.EndAcceptTcpClient(result);
		}
		void OpenDataConnection(ActionRequest request) {
			if (listenState == ListenState.Active) {
				dataClient = new TcpClient(activeEndPoint.AddressFamily);
				dataClient.BeginConnect(activeEndPoint.Address, activeEndPoint.Port, OnDataConnection, request);
			} else
				passiveListener.BeginAcceptTcpClient(OnDataConnection, request);
		}
		void OnDataConnection(IAsyncResult result) {
			FormattedMessage reply;
			EndDataConnection(result);
			var request = result.AsyncState as ActionRequest;
			try {
				using (NetworkStream dataStream = dataClient.GetStream())
					reply = request.GetHandler()(dataStream, request.GetPath());
			} catch (Exception) {
				reply = Localize(ResponseMessages.ReadErrorResult);
			}

			if (dataClient != null) {
				dataClient.Close();
				dataClient = null;
			}
			if (listenState == ListenState.Passive)
				ListenerPool.RemoveListener(passiveListener);

			WriteLine2(reply.ToString());
		}
		FormattedMessage SendFileData(NetworkStream stream, string path) {
			using (var file = new FileStream(path, FileMode.Open, FileAccess.Read))
				CopyData(file, stream);
			return Localize(ResponseMessages.TransferResult);
		}
		FormattedMessage ReceiveFileData(NetworkStream stream, string path) {
			using (var file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, 8096, FileOptions.SequentialScan))
				CopyData(stream, file);
			OnFileAdded.Invoke(path);
			return Localize(ResponseMessages.TransferResult);
		}
		FormattedMessage WriteListing(NetworkStream stream, string path) {
			DateTime now = DateTime.Now;
			var writer = new StreamWriter(stream, textEncoding);
			writer.WriteLine();

			foreach (var directory in Directory.EnumerateDirectories(path)) {
				DateTime dt = Directory.GetLastWriteTime(directory);
				string s;

				if (dt < now.Subtract(TimeSpan.FromDays(180d)))
					s = dt.ToString(StringTable.Lookup(13134), CultureInfo.InvariantCulture);
				else
					s = dt.ToString(StringTable.Lookup(160802), CultureInfo.InvariantCulture);

				writer.Write(StringTable.Lookup(160830));
				writer.Write(s);
				writer.Write(' ');
				writer.WriteLine(Path.GetFileName(directory));
				writer.Flush();
			}

			foreach (var file in Directory.EnumerateFiles(path)) {
				string dtString, sizeString;
				DateTime dt;
				FileInfo i;

				i = new FileInfo(file);
				dt = i.LastWriteTime;

				if (dt < now.Subtract(TimeSpan.FromDays(180d)))
					dtString = dt.ToString(StringTable.Lookup(13134), CultureInfo.InvariantCulture);
				else
					dtString = dt.ToString(StringTable.Lookup(160802), CultureInfo.InvariantCulture);

				writer.Write(StringTable.Lookup(160920));
				sizeString = i.Length.ToString(CultureInfo.InvariantCulture);

				if (sizeString.Length < 8) {
					for (int g = 0; g < (8 - sizeString.Length); g++)
						writer.Write(' ');
				}

				writer.Write(sizeString);
				writer.Write(' ');
				writer.Write(dtString);
				writer.Write(' ');
				writer.WriteLine(i.Name);
				writer.Flush();
			}

			return Localize(ResponseMessages.TransferResult);
		}
		FormattedMessage WriteNameList(NetworkStream stream, string path) {
			var writer = new StreamWriter(stream, textEncoding);
			foreach (var file in Directory.EnumerateFiles(path)) {
				writer.WriteLine(Path.GetFileName(file));
				writer.Flush();
			}
			return Localize(ResponseMessages.TransferResult);
		}
		/// <summary>
		/// A session that serves the files below root, starting in root itself.
		/// </summary>
		public FtpSession(string root) {
			rootPath = root;
			currentPath = root;
			culture = CultureInfo.CurrentCulture;
			textEncoding = Encoding.ASCII;
		}
		static FtpSession() {
			invalidPathPattern = new Regex(string.Join(StringTable.Lookup(160992), Path.GetInvalidPathChars()
				.Select(c => string.Format(CultureInfo.InvariantCulture, StringTable.Lookup(230720), (int)c))), RegexOptions.Compiled);
		}
		// used types
		public abstract class ListenerPool {
			// fields
			static readonly object syncRoot = new object();
			static Dictionary<AutoResetEvent, TcpListener> listeners = new Dictionary<AutoResetEvent, TcpListener>();

			public static TcpListener GetOrCreateListener(object ipAddress) {
				var address = (IPAddress)ipAddress;
				TcpListener listener = null;
				lock (syncRoot) {
					var entry = listeners.FirstOrDefault(p => p.Key.WaitOne(TimeSpan.FromMilliseconds(10d)) && ((IPEndPoint)p.Value.LocalEndpoint).Address.Equals(address));
					listener = entry.Value;
					if (listener == null) {
						var signal = new AutoResetEvent(false);
						listener = new TcpListener(address, 0);
						listeners.Add(signal, listener);
					}
				}
				return listener;
			}
			public static void RemoveListener(object item) {
				var listener = (TcpListener)item;
				var entry = listeners.SingleOrDefault(p => p.Value == listener);
				entry.Key.Set();
			}
			public static void StopAllListeners() {
				lock (syncRoot) {
					foreach (var listener in listeners.Values)
						listener.Stop();
					listeners.Clear();
				}
			}
		}

		abstract class ResponseMessages {
			// fields
			public static readonly FormattedMessage EmptyResult;
			public static readonly FormattedMessage AccessDeniedResult;
			public static readonly FormattedMessage PlatformResult;
			public static readonly FormattedMessage ActionFailedResult;
			public static readonly FormattedMessage GenericErrorResult;
			public static readonly FormattedMessage SyntaxErrorResult;
			public static readonly FormattedMessage OkResult;
			public static readonly FormattedMessage PasswordResult;
			public static readonly FormattedMessage LoginResult;
			public static readonly FormattedMessage ServerNameResult;
			public static readonly FormattedMessage EncodingResult;
			public static readonly FormattedMessage PortResult;
			public static readonly FormattedMessage NotFoundResult;
			public static readonly FormattedMessage DirectoryResult;
			public static readonly FormattedMessage DeletedResult;
			public static readonly FormattedMessage FileErrorResult;
			public static readonly FormattedMessage InvalidArgumentResult;
			public static readonly FormattedMessage ConfigResult;
			public static readonly FormattedMessage ReadErrorResult;
			public static readonly FormattedMessage TransferResult;
			public static readonly FormattedMessage UtfResult;
			public static readonly FormattedMessage ListResult;
			public static readonly FormattedMessage PassiveResult;
			public static readonly FormattedMessage FeatureResult;
			public static readonly FormattedMessage FormattedResult;
			public static readonly FormattedMessage DirectoryNameResult;
			public static readonly FormattedMessage ParseResult;

			static ResponseMessages() {
				var s = new FormattedMessage();
				s.SetMessage(StringTable.Lookup(229038));
				s.Text = "";
				s.SetLocked(true);
				EmptyResult = s;

				var s1 = new FormattedMessage();
				s1.SetMessage(StringTable.Lookup(229048));
				s1.Text = StringTable.Lookup(229058);
				s1.SetLocked(true);
				AccessDeniedResult = s1;

				var s2 = new FormattedMessage();
				s2.SetMessage(StringTable.Lookup(229122));
				s2.Text = LanraVia.PlatformDependant.ApplicationTitle + StringTable.Lookup(588) + LanraVia.PlatformDependant.OS_Platform.ToString();
				PlatformResult = s2;

				var s3 = new FormattedMessage();
				s3.SetMessage(StringTable.Lookup(229132));
				s3.Text = StringTable.Lookup(229142);
				ActionFailedResult = s3;

				var s4 = new FormattedMessage();
				s4.SetMessage(StringTable.Lookup(229180));
				s4.Text = StringTable.Lookup(229190);
				GenericErrorResult = s4;

				var s5 = new FormattedMessage();
				s5.SetMessage(StringTable.Lookup(160714));
				s5.Text = StringTable.Lookup(229240);
				SyntaxErrorResult = s5;

				var s6 = new FormattedMessage();
				s6.SetMessage(StringTable.Lookup(229328));
				s6.Text = StringTable.Lookup(229338);
				OkResult = s6;

				var s7 = new FormattedMessage();
				s7.SetMessage(StringTable.Lookup(229346));
				s7.Text = StringTable.Lookup(229356);
				PasswordResult = s7;

				var s8 = new FormattedMessage();
				s8.SetMessage(StringTable.Lookup(229388));
				s8.Text = StringTable.Lookup(229398);
				LoginResult = s8;

				var s9 = new FormattedMessage();
				s9.SetMessage(StringTable.Lookup(229442));
				s9.Text = StringTable.Lookup(229452);
				ServerNameResult = s9;

				var s10 = new FormattedMessage();
				s10.SetMessage(StringTable.Lookup(229482));
				s10.Text = StringTable.Lookup(229492);
				EncodingResult = s10;

				var s11 = new FormattedMessage();
				s11.SetMessage(StringTable.Lookup(229548));
				s11.Text = StringTable.Lookup(229558);
				PortResult = s11;

				var s12 = new FormattedMessage();
				s12.SetMessage(StringTable.Lookup(229660));
				s12.Text = StringTable.Lookup(229670);
				NotFoundResult = s12;

				var s13 = new FormattedMessage();
				s13.SetMessage(StringTable.Lookup(229660));
				s13.Text = StringTable.Lookup(229702);
				DirectoryResult = s13;

				var s14 = new FormattedMessage();
				s14.SetMessage(StringTable.Lookup(229660));
				s14.Text = StringTable.Lookup(229744);
				DeletedResult = s14;

				var s15 = new FormattedMessage();
				s15.SetMessage(StringTable.Lookup(229796));
				s15.Text = StringTable.Lookup(229806);
				FileErrorResult = s15;

				var s16 = new FormattedMessage();
				s16.SetMessage(StringTable.Lookup(229884));
				s16.Text = StringTable.Lookup(229894);
				InvalidArgumentResult = s16;

				var s17 = new FormattedMessage();
				s17.SetMessage(StringTable.Lookup(229960));
				s17.Text = StringTable.Lookup(229970);
				ConfigResult = s17;

				var s18 = new FormattedMessage();
				s18.SetMessage(StringTable.Lookup(230020));
				s18.Text = StringTable.Lookup(230030);
				ReadErrorResult = s18;

				var s19 = new FormattedMessage();
				s19.SetMessage(StringTable.Lookup(230066));
				s19.Text = StringTable.Lookup(230076);
				TransferResult = s19;

				var s20 = new FormattedMessage();
				s20.SetMessage(StringTable.Lookup(229328));
				s20.Text = StringTable.Lookup(230168);
				UtfResult = s20;

				var s21 = new FormattedMessage();
				s21.SetMessage(StringTable.Lookup(230218));
				s21.Text = StringTable.Lookup(230228);
				ListResult = s21;

				var s22 = new FormattedMessage();
				s22.SetMessage(StringTable.Lookup(230326));
				s22.Text = StringTable.Lookup(230336);
				PassiveResult = s22;

				var s23 = new FormattedMessage();
				s23.SetMessage(StringTable.Lookup(230420));
				s23.Text = StringTable.Lookup(230430);
				FeatureResult = s23;

				var s24 = new FormattedMessage();
				s24.SetMessage(StringTable.Lookup(230492));
				s24.Text = StringTable.Lookup(230502);
				FormattedResult = s24;

				var s25 = new FormattedMessage();
				s25.SetMessage(StringTable.Lookup(230582));
				s25.Text = StringTable.Lookup(6418);
				DirectoryNameResult = s25;

				var s26 = new FormattedMessage();
				s26.SetMessage(StringTable.Lookup(230592));
				s26.Text = string.Format(StringTable.Lookup(230604), StringTable.Lookup(230676));
				ParseResult = s26;
			}
		}

		class ActionRequest {
			// fields
			Func<NetworkStream, string, FormattedMessage> handler;
			string path;

			public Func<NetworkStream, string, FormattedMessage> GetHandler() {
				return handler;
			}
			public void SetHandler(Func<NetworkStream, string, FormattedMessage> value) {
				handler = value;
			}
			public string GetPath() {
				return path;
			}
			public void SetPath(string value) {
				path = value;
			}
		}
	}
}
