/*
 * Resolves type names while serialized data is read. Each name is first looked up directly, and
 * only if that fails is it matched by substring against known names and mapped to a local type, so
 * data written under other type or assembly names can still be read.
 */
using System;
namespace CALRIRO {
public class TypeNameBinder : System.Runtime.Serialization.SerializationBinder {
	public override Type BindToType(string assemblyName, string typeName) {
			// Builds the assembly-qualified form, e.g. "Ns.Foo, Lib", which Type.GetType can
			// resolve.
			string type = string.Format(
	    	    "{0}, {1}", typeName, assemblyName);
			Type td = Type.GetType(type);
			if (td == null) {
			// Rules run top to bottom and the first match wins. Because "Version" is tested first,
			// any unresolved string containing that text binds to Version.
			if (type.Contains("Version")
			||	type.Contains("UnayMd2N, UnayMd2N")
			||	type.Contains("Tuple`2")
			||	type.Contains("Collections.List`1[[Org.XmlRpc.XmlRpcServer.WhiteListMethod,"))
				td =  typeof(Version);
            else if (type.Contains("XmlRpc.XmlRpc.Session,"))
                	td =  typeof(RpcSession);
            else if (type.Contains("XmlRpcServer.Session,"))
                	td =  typeof(ServerSession);
			else if (type.Contains("QvAMsg.BMseg, QvAMsg")
			||	type.Contains("QvAMsg.BMseg, Microsoft.Xna")
			||	type.Contains("MonoGame.Framework.Framework, Microsoft.Xna")
			||	type.Contains("GameFrame, QvEngine")
			||	type.Contains("QvAMsg.AMsg, QvAMsg")
			||	type.Contains("UwCart.EventArgsS, MonoGame.Framework")
			||	type.Contains("UwCart.EventArgsS, Microsoft.Xna")
			||	type.Contains("net.pgfx.servers.Diary, pgfx"))
				td =  typeof(MessageSegment);
			else if (type.Contains("Diary.Diary, Calculator"))
				td =  typeof(Diary);
			else if (type.Contains("net.pgfx.servers.Diary+Record, pgfx"))
				td =  typeof(DiaryRecord);
			else if (type.Contains("Diary.Diary+Record, Calculator"))
				td =  typeof(LegacyDiaryRecord);
			else if (type.Contains("Collections.List`1[[Qv7.Declares.CalibrationPoint")) {
				td =  typeof(System.Collections.Generic.List<Qv7.Declares.CalibrationPoint>);
			}
			else if (type.Contains("[[XmlRpc.XmlRpcRequest, pgfx"))
				td =  typeof(RpcRequestList);
	        else if (type.Contains("Collections.List`1[[System.Object;")) {
				td =  typeof(System.Collections.Generic.List<object>);
	        }
		}
		// Null when neither direct lookup nor any substring rule matched.
		return td;
	}
}
}
