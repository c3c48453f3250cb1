namespace LanraVia.Db
{
    /// <summary>
    /// MarkAsDeleted hides a record and flags it, so it can be restored from the trash bin; Delete
    /// removes it for good. DbAndOrTextFiles also removes the files a record stands for.
    /// </summary>
    public enum DeleteMode
    {
        Delete = 0,
        Default = Delete,
        Normal = Delete,
        MarkAsDeleted = 1,
        ToTrashBin = MarkAsDeleted,
        Soft = MarkAsDeleted,
        DbAndOrTextFiles = 2,
    }
}
