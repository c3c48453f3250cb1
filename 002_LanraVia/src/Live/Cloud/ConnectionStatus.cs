namespace LanraVia.Live.Cloud
{
    /// <summary>
    /// State of a cloud connection; ONLINE and ERROR are the names the FTP client uses.
    /// </summary>
    public enum ConnectionStatus
    {
        Disconnected,
        Connected,
        Error,
        ONLINE = Connected,
        ERROR = Error
    }
}
