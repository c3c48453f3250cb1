using System;

namespace LanraVia.Diagnose
{
    /// <summary>
    /// One entry of the log.
    /// </summary>
    public class Event
    {
        public string Source { get; }
        public EventType EventType { get; }
        private readonly string _data;
        private readonly DateTime _time;

        public Event(string source, string data, EventType eventtype)
        {
            Source = source;
            _data = data;
            EventType = eventtype;
            _time = DateTime.Now;
        }

        public string ToStringFull()
        {
            return _time.ToString("yyyy-MM-dd HH:mm:ss") + " " + EventType + " " + Source + ": " + _data;
        }
    }
}
