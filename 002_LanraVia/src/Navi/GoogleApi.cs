using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.gis;
using LanraVia.Navi.Profiles;
using LanraVia.Navi.Valhalla;

namespace LanraVia.Navi
{
    public class GoogleApi
    {
    }
}
