// Stand-in for GarXface4Net's entry class (the library is not served): the device request that
// the program sends to its service.
namespace GarXface4Net
{
    public static class GarXface4
    {
        public class DeviceReq
        {
            public int DeviceId { get; set; }

            public string QvxVersion { get; set; }
        }
    }
}
