/*
 * Maps serialized type and assembly names to local types during deserialization. An exact runtime
 * lookup wins; otherwise substring tests run in order and the first match picks the type.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;
using Qv7.Declares;

namespace nP
{
	public class TypeNameBinder : SerializationBinder
	{
		public override Type BindToType(string a, string b)
		{
			// Joins type and assembly into one name, e.g. b "X", a "Y" gives "X, Y"; all matching
			// below runs on it.
			string c = string.Format(@"{0}, {1}", b, a);

			// GetType returns null instead of throwing for an unresolved name, so the fallbacks
			// below still run.
			var _ = Type.GetType(c);

			if (_ != null)
				return (_);

			// The first matching Contains returns, so the order decides the result: a name
			// containing "Qv7.Declares.CalibrationPoints" stops at the CalibrationPoint tests and
			// never reaches later tests for the same text.
			if (c.Contains(@"System.Collections.Generic.List`1[[QlmDataAccess.kpp, QlmDataAccess"))
				return (typeof(CalibrationPoint));

			if (c.Contains(@"Qv7.Declares.CalibrationPoints"))
				return (typeof(CalibrationPoint));

			if (c.Contains(@"Qv7.Declares.CalibrationPoint"))
				return (typeof(CalibrationPoint));

			if (c.Contains(@"System.Collections.Generic.List`1[[Qv7.Declares.CalibrationPoint"))
				return (typeof(CalibrationPoint));

			if (c.Contains(@"Qv7.Declares.Calibration"))
				return (typeof(Calibration));

			if (c.Contains(@"QvReco.kpp"))
				return (typeof(Calibrator.CalibrationPoints));

			if (c.Contains(@"System.Collections.Generic.List`1[[QlmDataAccess.kpp"))
				return (typeof(kpp));

			if (c.Contains(@"QlmDataAccess.kpp"))
				return (typeof(kpp));

			// This matches "QC" anywhere in the joined string, including inside the assembly part.
			if (c.Contains(@"QC"))
				return (typeof(kpp));

			if (c.Contains(@"QvAuxGPS"))
				return (typeof(kpp));

			if (c.Contains(@"QvReco"))
				return (typeof(kpp));

			if (c.Contains(@"QV.QvCSWin.Declares"))
				return (typeof(kpp));

			if (c.Contains(@"Qv7.Declares.Constants+CALIBRATION_TYPE"))
				return (typeof(kpp));

			if (c.Contains(@"Qv7.Declares.CalibrationPoint"))
				return (typeof(kpp));

			if (c.Contains(@"Qv7.Declares.CalibrationPoints"))
				return (typeof(Calibration.Type));

			if (c.Contains(@"QlmDataAccess+ekf"))
				return (typeof(Irp));
			
			if (c.Contains(@"System.Collections.Generic.List`1[[ER_"))
				return (typeof(List<Irp>));

			if (c.Contains(@"ER_"))
				return (typeof(List<CalibrationPoint>));

			if (c.Contains(@"QvList"))
				return (typeof(List<kpp>));

			if (c.Contains(@"mscorlib"))
				return (typeof(List<object>));

			// This returns null, because a non-null lookup returned earlier.
			return (_);
		}
	}
}
