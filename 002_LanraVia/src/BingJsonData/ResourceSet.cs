using System.Collections.Generic;

namespace BingJsonData
{
    /// <summary>
    /// Shape of one resource set of a route reply (JSON); one resource is one route.
    /// </summary>
    public class ResourceSet
    {
        public List<Resource> resources { get; set; }
    }
}
