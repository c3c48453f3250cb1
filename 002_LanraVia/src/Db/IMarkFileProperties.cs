using LanraVia.Files;

namespace LanraVia.Db
{
    /// <summary>
    /// A mark that stands for a file or folder on disk or in a cloud, with its size and date.
    /// </summary>
    public interface IMarkFileProperties
    {
        FileProperties Properties { get; }
    }
}
