using LanraVia.Navi.Profiles;

namespace BelviVo.UI.Routing
{
    /// <summary>
    /// Tells that the routing parameters now make the given profile.
    /// </summary>
    public delegate void ParameterChangedDelegate(Profile profile);
}
