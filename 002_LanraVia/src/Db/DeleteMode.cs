namespace LanraVia.Db
{
    /// <summary>
    /// MarkAsDeleted hides a record and flags it, so it can be restored from the trash bin; it is
    /// the default mode, the one the undo of a delete passes. Delete removes it for good.
    /// DbAndOrTextFiles also removes the files a record stands for.
    /// </summary>
    public enum DeleteMode
    {
        Delete = 1,
        Default = Delete,
        Normal = Delete,
        MarkAsDeleted = 0,
        ToTrashBin = MarkAsDeleted,
        Soft = MarkAsDeleted,
        DbAndOrTextFiles = 2,
    }
}
