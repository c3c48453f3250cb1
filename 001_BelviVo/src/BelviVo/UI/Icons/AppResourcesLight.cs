namespace BelviVo.UI.Icons
{
    /// <summary>
    /// The icons of the light theme by their resource keys; the resources are not in the sources,
    /// so each key gives its own name, which IconFactory looks up.
    /// </summary>
    public static class AppResourcesLight
    {
        public static readonly Key trash_white = new Key(nameof(trash_white));

        public class Key
        {
            public Key(string name)
            {
                AsString = name;
            }

            public string AsString { get; }
        }
    }
}
