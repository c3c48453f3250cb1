namespace LanraVia.Db
{
    /// <summary>
    /// A mark that is matched across databases by its Guid.
    /// </summary>
    public interface IMarkSync
    {
        string Guid { get; set; }
        /// <summary>While set, a save keeps the stored Created and Modified dates.</summary>
        bool KeepDates { get; set; }
    }
}
