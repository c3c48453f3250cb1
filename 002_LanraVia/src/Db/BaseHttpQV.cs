namespace LanraVia.Db
{
    /// <summary>
    /// Request parameters of the maps that go through the program's own gateway.
    /// </summary>
    public static class BaseHttpQV
    {
        /// <summary>
        /// The header line (in the "Name# value" form of MapItem.Params) that names the program.
        /// </summary>
        public static string UserAgentParamForQvgp => "User-Agent# " + PlatformDependant.AppNameShort;
    }
}
