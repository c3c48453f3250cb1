using System;

namespace LanraVia.Diagnose
{
    /// <summary>
    /// One diagnose event: where it came from, its text, its kind and when it happened.
    /// </summary>
    public class Event
    {
        public string Source { get; }
        public string Data { get; }
        public EventType EventType { get; }
        public DateTime Timestamp { get; }

        public Event(string source, string data, EventType eventtype)
        {
            Source = source;
            Data = data;
            EventType = eventtype;
            Timestamp = DateTime.Now;
        }

        public string ToStringFull()
        {
            return Timestamp.ToString("yyyy-MM-dd HH:mm:ss") + " " + EventType + " " + Source + ": " + Data;
        }
    }
}
