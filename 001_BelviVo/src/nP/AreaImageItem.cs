/*
 * Mutable holder pairing a location area with an image, two status flags and a cancellation
 * source.
 */
using System.Threading;
using LanraVia.Geo;

namespace nP;

public class AreaImageItem
{
	public LocationArea Area { get; set; }

	public utL Image { get; set; }

	public bool Active { get; set; }

	public bool Busy { get; set; }

	public CancellationTokenSource Cancellation { get; set; }
}
