namespace LanraVia.Db
{
    /// <summary>Asks what to do with a new record whose name is already in the database.</summary>
    public delegate DuplicateConflicts.Solution HandleDuplicateDelegate(IMarkEx newmark, IMark existing);
}
