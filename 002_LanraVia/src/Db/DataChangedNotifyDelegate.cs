namespace LanraVia.Db
{
    /// <summary>Tells a listener what changed in which marks.</summary>
    public delegate void DataChangedNotifyDelegate(WhatsChanging whatchanged, Selection selection);
}
