/*
 * Describes one licensed version: its name, article number, level cap, and checks for allowed data
 * sources, functions and levels, plus numeric limits.
 */
namespace nP;

using LanraVia.Db;

public interface IQvxVersion
{
	string Name { get; }
	string QvArticleNo { get; }
	bJ DtcLevelMax{get;set;}
	string DtcLevelMaxString{get;}
	bool AllowsDataSource(string moduleid);
	bool AllowsFunc(QvxFunction qxfunc);
	bool AllowsLevel(QvxFunction qxfunc);
	int MaxCountDbs{get;}
	int RoutingProfiles{get;}
	int MaxExtents{get;}
}
