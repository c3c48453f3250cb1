namespace LanraVia.Live.Cloud
{
    /// <summary>
    /// The kinds of cloud connection.
    /// </summary>
    public enum Providers
    {
        Local,
        Global,
        DropBox,
        OneDrive,
        FTP
    }
}
