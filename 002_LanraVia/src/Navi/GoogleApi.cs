/*
 * Declares GoogleApi as a public class with no fields, properties or methods.
 */
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Navi.Profiles;

namespace LanraVia.Navi
{
    public class GoogleApi
    {
    }
}
