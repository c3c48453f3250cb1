namespace LanraVia.Db
{
    /// <summary>
    /// Name of the property a change event stands for: NameChanged gives "Name".
    /// </summary>
    public static class MMID
    {
        public static string Do(PropertyChangedEventNames e)
        {
            var s = e.ToString();
            return s.EndsWith("Changed") ? s.Substring(0, s.Length - "Changed".Length) : s;
        }
    }
}
