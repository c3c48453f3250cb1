namespace LanraVia.Db
{
    /// <summary>
    /// What a stored connection reaches: the local databases, a cloud, an FTP server or a device.
    /// </summary>
    public enum ConnectionType
    {
        Local = 0,
        Cloud = 1,
        FTP = 2
    }
}
