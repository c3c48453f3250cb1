/*
 * Declares the ObjectHandler delegate, which takes one object and returns nothing.
 */
using LanraVia.Geo;
using Windows.Devices.Geolocation;

namespace CALRIRO
{
	partial class ProxyDelegateBinder
	{
		internal delegate void ObjectHandler(object o);
	}
}
