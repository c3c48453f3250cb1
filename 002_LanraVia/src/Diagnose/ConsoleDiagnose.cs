using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Diagnose
{
    /// <summary>
    /// The log used when the app hands none in: keeps the events and writes each to the console.
    /// </summary>
    public class ConsoleDiagnose : IDiagnose
    {
        private readonly List<Event> _events = new List<Event>();

        public void AddEvent(string source, EventType mask, string data, bool forceView = false)
        {
            var ev = new Event(source, data, mask);
            lock (_events)
                _events.Add(ev);
            Console.WriteLine(ev.ToStringFull());
        }

        public string GetAllMessages(EventType em, string source)
        {
            lock (_events)
                return string.Join(Environment.NewLine, _events.Where(e => em.HasFlag(e.EventType) && (string.IsNullOrEmpty(source) || e.Source == source)).Select(e => e.ToStringFull()));
        }

        public bool HasEvents(EventType em, string source)
        {
            lock (_events)
                return _events.Any(e => e.EventType == em && e.Source == source);
        }
    }
}
