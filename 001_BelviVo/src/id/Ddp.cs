/*
 * Sends client, device, module and activation data to a web service and reads back its answers.
 * Most methods build a request object, serialise it to JSON with HelperX and pass it to one of
 * three helpers at the bottom. p4F sends a query path and a JSON body through R96r and returns the
 * response body as text. L4J parses that text as an int, and D4j converts it to a caller-chosen
 * type. S48 is the main read path: it turns the server's module list into linked sG objects.
 * Caught exceptions are rethrown unchanged, so failures reach the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimpleAuth.Windows;
using LanraVia.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Speech.Recognition;
using System.Text;
using System.Threading.Tasks;
using System.Xml.XPath;
using System.Security.Cryptography;
using Component = LanraVia.Component;

namespace id {
	internal partial class Ddp {
		/// <summary>
		/// Sends no request and returns 0 when auth.IsOk is false. Otherwise it returns the integer
		/// the insert endpoint answers with.
		/// </summary>
		internal static async Task<int> L4g( Authentification auth, int jtlkunde ) {
			try {
				if( auth.IsOk )
					return await a4H( new Fdn() { JtlKunde = jtlkunde } );
				return 0;
			} catch (Exception) { throw; } }
		static async Task<int> F4s( Fdn client ) {
			try {
				string data = LanraVia.HelperX.SerialiseJsonString<Fdn>( client );
				return await L4J( "/client/insert/2", data );
			} catch( Exception ) { throw; } }
		static async Task<int> a4H( Fdn client ) {
			try {
				string data = LanraVia.HelperX.SerialiseJsonString<Fdn>( client );
				return await L4J( "/client/insert/1", data );
			} catch( Exception ) { throw; } }
		/// <summary>
		/// Returns the response's IsSuccessStatusCode, so a non-2xx answer gives false instead of
		/// an exception. The extra false argument to the serialiser sets it apart from the other
		/// calls.
		/// </summary>
		internal static async Task<bool> v4C( O8 personaldata, Authentification auth ) {
			try {
				string data = LanraVia.HelperX.SerialiseJsonString<O8 >( personaldata, false );
				return (await R96r( "personal/save", data, auth ))
					.IsSuccessStatusCode;
			} catch( Exception ) { throw; } }
		/// <summary>
		/// The creator is set only on the fetched object and is not saved back to the server here.
		/// </summary>
		internal static async Task<FdH> a4c( V2 deviceid, string creator ) {
			try {
				FdH device = await l4u( deviceid );
				device.creator = creator;
				return device;
			} catch( Exception ) { throw; } }
		internal static async Task<sG> z4b( FdH devicerecord ) {
			try {
				sG device = new sG();
				// Picks the activation with the highest ActivationId. With IDs 3, 7 and 5 it takes
				// 7. With no activations, FirstOrDefault leaves activation null.
				var activation =
					devicerecord.Activations.OrderByDescending( a => a.ActivationId )
						.FirstOrDefault();
				device.activation = activation;
				device._42ID = devicerecord._42ID;
				return device;
			} catch( Exception ) { throw; } }
		async static Task<FdH> l4u( V2 deviceid ) {
			try {
				string data = LanraVia.HelperX.SerialiseJsonString<V2 >( deviceid );
				string returnedRecords = await p4F( "/device/select/device", data );
				FdH deviceRecord
					= LanraVia.HelperX.DecodeJsonString<FdH >( returnedRecords );
				return deviceRecord;
			} catch (Exception) { throw; } }
		/// <summary>
		/// Writes the machine name into the caller's deviceid object before serialising, so the
		/// caller sees the changed deviceName afterwards.
		/// </summary>
		async static Task<int> A42( V2 deviceid, string mashinename ) {
			try {
				deviceid.deviceName = mashinename;
				string query = "/device/save";
				string data = LanraVia.HelperX.SerialiseJsonString<V2>( deviceid );
				int result = await L4J( query, data );
				return result;
			} catch (Exception) { throw; } }
		async static Task<int> R4f( FdH devicerecord ) {
			try { 
				string data = LanraVia.HelperX.SerialiseJsonString<FdH>( devicerecord );
				return await L4J( "/device/save/2", data );
			} catch (Exception) { throw; } }
		internal async static Task S4T( O8 personaldata, Authentification auth ) {
			try {
				// Both deletes run in sequence. The history delete starts only if the personal
				// delete and its read finish without throwing.
				var resp = await R96r( "personal/delete", personaldata );
				var content = await resp.Content.ReadAsStringAsync();
				var resp2 = await R96r( "history/delete", personaldata );
				var content2 = await resp2.Content.ReadAsStringAsync();
			} catch( Exception ) { throw; } }
		internal async static Task<string> D45( string serialno, string qvarticleno,
				O8 personaldata ) {
			try {
				// The path takes both values as given. For example, serial "A1" and article "7"
				// give "device/fromserial/A1/7".
				var resp = await R96r( string.Format( "device/fromserial/{0}/{1}",
					serialno, qvarticleno ), personaldata );
				var responseContent = await resp.Content.ReadAsStringAsync();
				return responseContent;
			} catch( Exception ) { throw; } }
		internal static async Task<bool> n4q( sG module, int clientid, int deviceid ) {
			try {
				// Posts to current.HttpServer with its own HttpClient instead of R96r. The client
				// is disposed when the using block ends.
				using( HttpClient hc = new HttpClient() ){
					var p = new SfnPackage(){
						ClientId = clientid, DeviceId = deviceid, SvcFnGrp = module.SfGrpId,
						SvcFnId = module._42ID, ActivationId = module.ActId };

					var data = LanraVia.HelperX.SerialiseJsonString<SfnPackage >( p );

					HttpResponseMessage hwm = null;
					try { hwm = await hc.PostAsync(
							current.HttpServer + "svcfunction/save",
							new StringContent( data,
							Encoding.Default, "application/json" ));
					} catch( Exception gif ) { throw; }
					string mawa = await hwm.Content.ReadAsStringAsync();
				}
				// Returns true whenever the post and the body read finish without throwing.
				return true;
			} catch( Exception gif ) { throw; } }
		internal async static Task x4h( List<sG> modules ) {
			try {
				// Loops over a ToList copy, so e4o can change the list without breaking the
				// enumeration.
				foreach( var module in modules.ToList() )
					await e4o( module );
			} catch( Exception ) { throw; } }
		private static async Task B4Q( sG module, int clientid,
				int deviceid ) {
			try {
				var p = new DevX.funkRequest{id = module._42ID, type = (int)module.SvcTypeId,
					clientId = clientid, deviceId = deviceid, laufid = 0,
					date = DateTime.Now.Ticks};
				// Concatenating a bool gives "False". An ed42ID of 12 therefore yields
				// "$0$False§12".
				p.sstring = "$0$" + false + "§" + module.activation.ed42ID;
				var data = LanraVia.HelperX.SerialiseJsonString<DevX.funkRequest >( p );
				HttpResponseMessage hwm = await R96r( "svcfunction/funkstart", data );

				var content = await hwm.Content.ReadAsStringAsync();
			} catch (Exception) { throw; } }
		private async static Task<int> p4Z( wwS activation ) {
			try {
				var model = new TP();
				model.vehicleID = activation.DeviceId;
				// Reads a three-level chain, so a null ServicePartner or ServicePartner1 throws
				// NullReferenceException.
				model.moduleID = activation.ServicePartner.ServicePartner1.Partner_id;
				model.clientID = activation.ClientId;
				string data =
					LanraVia.HelperX.SerialiseJsonString<TP >( model );
				HttpResponseMessage hwm =
					await R96r( "svcfunction/updateoldactivations", data );
				return 0;
			} catch( Exception ) { throw; } }
		/// <summary>
		/// Requests the module list for one client. Each raw record is turned into an sG, records
		/// without _31Types are skipped, and each kept module's group name and activation
		/// back-links are filled in.
		/// </summary>
		internal static async Task<List<sG> > S48( int clientid ) {
			try {
				var modules = new List<sG >();
				var client = new Fdn{ JtlKunde = clientid };
				var data = LanraVia.HelperX.SerialiseJsonString<Fdn >( client );
				HttpResponseMessage httpResponse =
					await R96r( "personal/getuserModules", data );
				string returnedRecords = await httpResponse.Content
					.ReadAsStringAsync();
				List<object > records = JsonConvert
					.DeserializeObject<List<object >>( returnedRecords );

				#region
				var groupIDs = new Dictionary<int, qX >();
				foreach( object record in records ) {
					sG moduleNew
						= LanraVia.HelperX.CreateJsonFromString<sG >( ""+record );
					if( moduleNew == null || moduleNew._31Types == null )
						continue;
					moduleNew.SvcCatId = moduleNew._31Types.SvcCatId;
					moduleNew.SvcTypeId = moduleNew._31Types._42ID;
					// Only category IDs 4 and 5 count as virtual. This flag also chooses which
					// picture resource is loaded below.
					moduleNew.IsVirtual
						= ( moduleNew.SvcCatId == 4 || moduleNew.SvcCatId == 5 );
					// Loads the embedded resource "QvXWin.Resources.rip_v.png" for virtual modules
					// and "rip_n.png" for the rest.
					moduleNew.Picture = Assembly.GetExecutingAssembly()
						.GetManifestResourceStream(
							string.Format( "QvXWin.Resources.rip_{0}.png",
							moduleNew.IsVirtual ? "v" : "n" ) );
					modules.Add( moduleNew );

					// Only one qX is created per distinct SfGrpId. The second loop depends on
					// this, because every kept module's group ID is already a key there.
					if( !groupIDs.ContainsKey( moduleNew.SfGrpId ) )
						groupIDs.Add( moduleNew.SfGrpId, new qX( moduleNew.SfGrpId ) );
				}
				foreach( sG m in modules ) {
					m.GroupName = groupIDs[ m.SfGrpId ].GrpName;
					foreach( wwS activation in m.Activations ) {
						// Links each activation back to its owning module, so code holding only an
						// activation can reach the module.
						activation.Module = m;
					}
				}
				#endregion
				return modules;
			} catch (Exception) { throw; } }
		/// <summary>
		/// Collects device IDs in first-seen order without duplicates. Activations on devices 4, 9
		/// and 4 give [4, 9].
		/// </summary>
		internal static List<int> u4U( List<sG> modules ) {
			var deviceIds = new List<int>();
			foreach( var module in modules )
				foreach( var dev in module.Activations )
					if( !deviceIds.Contains( dev.DeviceId ) )
						deviceIds.Add( dev.DeviceId );
			return deviceIds; }
		private async static Task<int> e4o( sG module ) {
			return 0;
		}
		private async static Task<sG> s4d( string serialno ) {
			try {
				// Only the modem serial number is filled into the nested activation and device.
				// The server looks up the activation from that value.
				var devicerecord = new sG(){ activation = new wwS{ device =
					new V2{ modemserialno = serialno }}};
				string data =
					LanraVia.HelperX.SerialiseJsonString<sG >( devicerecord );
				return LanraVia.HelperX.DecodeJsonString<id.sG >( await p4F(
					@"/device/select/activation", data ) );
			} catch (Exception) { throw; } }
		public static async Task<int> s4G() {
			try {
				var query = "svcfunction/getserverswitchmessage";
				// Uses client ID 0, and returns 0 when no module comes back or the first one is
				// null.
				var modules = await S48( 0 );
				if( modules.Count() == 0 || modules[ 0 ] is null )
					return 0;
				var mod = await e4o( modules[ 0 ] );
				return mod;
			} catch (Exception) { throw; } }
		public static async Task<int> S40() {
			try {
				// Sends an empty body. L4J still parses the reply, so a non-numeric answer throws.
				return await L4J( "device/getupdates", "" );
			} catch( Exception ) { throw; } }
		internal static async Task c4k( int deviceid, bool ok ) {
			try {
					var model = new V6();
					model.deviceId = deviceid;
					model.enable_forceupdate = ok;
					string data =
						LanraVia.HelperX.SerialiseJsonString<V6 >( model );
					// The returned integer is discarded, but a non-numeric reply still throws from
					// int.Parse inside L4J.
					await L4J( @"/device/configuration/1", data );
			} catch (Exception) { throw; } }
		private static async Task<Rdy> D4j<Rdy >( string query,
				string data ) {
			Rdy result;
			try {
				string uguu = await p4F( query, data );
				// JValue.Parse accepts any JSON value, so objects and arrays convert as well as
				// plain values.
				result = JValue.Parse( uguu ).ToObject<Rdy >();
			} catch (Exception) { throw; }
			return result; }
		internal static async Task<string> p4F( string query, string data ) {
			try {
				HttpResponseMessage hwm
					= await R96r( query, data );
				return await hwm.Content.ReadAsStringAsync();
			} catch( Exception ) { throw; } }
		private async static Task<int> L4J( string query, string data ) {
			try {
				string retVal = await p4F( query, data );
				// int.Parse throws FormatException for an empty or non-numeric body. The body "15"
				// returns 15.
				return int.Parse( retVal );
			} catch (Exception) { throw; } }
	}
}
