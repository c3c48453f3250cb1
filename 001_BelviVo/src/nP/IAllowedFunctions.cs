/*
 * Contract for holding the current and initial permitted QvxFunction values and for updating them
 * from a given version.
 */
namespace nP;

using LanraVia.Db;
using LanraVia.DataSources;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using SylaNor.Detail;
using SharpKml.Engine;

public interface IAllowedFunctions
{
	QvxFunction Allowed{get;set;}
	QvxFunction AllowedInitially{set;}
	void SetAllowed(IQvxVersion version);
}
