namespace LanraVia.Db
{
    /// <summary>
    /// Flags the program sets on route points it makes itself.
    /// </summary>
    public class MarkpointFlags
    {
        public enum eInternatFlags
        {
            /// <summary>A direction of a calculated route, not a station the user set.</summary>
            IsBingNaviDirection = ePointFlags.IsRelevant,
        }
    }
}
