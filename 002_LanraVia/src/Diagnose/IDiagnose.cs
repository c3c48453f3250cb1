namespace LanraVia.Diagnose
{
    /// <summary>
    /// The program's log of events: added by every part, read back by type and source.
    /// </summary>
    public interface IDiagnose
    {
        void AddEvent(string source, EventType mask, string data, bool forceView = false);
        string GetAllMessages(EventType em, string source);
        bool HasEvents(EventType em, string source);
    }
}
