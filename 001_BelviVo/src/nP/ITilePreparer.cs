/*
 * Contract for a disposable worker that holds a collection of jobs, starts and stops, runs single
 * jobs asynchronously, takes named areas, and reports job, pending and done counts.
 */
namespace nP;

using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Locations;
using LanraVia.Logging;
using SharpFont;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface ITilePreparer : IDisposable
{
	ICollection<pbT> Jobs{get;}
	void Start();
	Task DoJob(pbT job);
	void SetAreas(Dictionary<string, LocationArea> areas);
	void Stop();
	utL GetModule(string mid);
	bool Enabled{get;set;}
	int JobCount{get;}
	int PendingCount{get;}
	int DoneCount{get;}
}
