namespace LanraVia.Diagnose
{
    /// <summary>
    /// The program's log of events.
    /// </summary>
    public interface IDiagnose
    {
        void AddEvent(string source, EventType mask, string data, bool forceView = false);
        string GetAllMessages(EventType em, string source);
        bool HasEvents(EventType em, string source);
    }
}
