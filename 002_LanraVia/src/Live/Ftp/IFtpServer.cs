namespace LanraVia.Live.Ftp
{
    /// <summary>
    /// An FTP server that serves one root folder and tells of files written or deleted there.
    /// </summary>
    public interface IFtpServer
    {
    }

    public delegate void FileAddedDelegate(string path);

    public delegate void FileDeletedDelegate(string path);

    public delegate void MessageDelegate(string message);
}
