namespace LanraVia.Portal
{
    /// <summary>
    /// Raised with the job (or the whole search) that has finished and its results.
    /// </summary>
    public delegate void SearchFinishedDelegate(object sender, SearchResults results);
}
