using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Diagnose
{
    /// <summary>
    /// The log used when the host program hands in none: keeps the events and writes them to the
    /// console.
    /// </summary>
    public class ConsoleDiagnose : IDiagnose
    {
        private readonly ConcurrentList<Event> _events = new ConcurrentList<Event>();

        public void AddEvent(string source, EventType mask, string data, bool forceView = false)
        {
            var ev = new Event(source, data, mask);
            _events.Add(ev);
            Console.WriteLine(ev.ToStringFull());
        }

        public string GetAllMessages(EventType em, string source)
        {
            var results = _events.Where(e => em.HasFlag(e.EventType) && (string.IsNullOrEmpty(source) || e.Source.EqualCaseInvariant(source)));
            return string.Join(Environment.NewLine + Environment.NewLine, results.Select(e => e.ToStringFull()));
        }

        public bool HasEvents(EventType em, string source)
        {
            return _events.Any(e => e.EventType == em && e.Source.EqualCaseInvariant(source));
        }
    }
}
