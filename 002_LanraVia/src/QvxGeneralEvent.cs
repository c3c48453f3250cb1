namespace LanraVia
{
    /// <summary>Events of the whole program, sent through QvxGeneralEventNotifier.</summary>
    public enum QvxGeneralEvent
    {
        IosMemoryWarningReceived,
    }

    public delegate void QvxGeneralEventNotifierDelegate(QvxGeneralEvent generalevent, object data);
}
