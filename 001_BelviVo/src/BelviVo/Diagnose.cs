/*
 * Implements a diagnostic sink that classifies incoming messages, keeps the loggable ones in a
 * concurrent list, writes them to a log, and can show them in a message box. The constructor sets
 * the level to all event types, creates the logger and list, then records startup information
 * events. Queries filter the stored events by type and source.
 */
using System;
using System.Linq;
using IDiagnose = LanraVia.Diagnose.IDiagnose;
using Event = LanraVia.Diagnose.Event;
using EventType = LanraVia.Diagnose.EventType;

namespace BelviVo
{
    public class Diagnose : IDiagnose
    {
        Logging _log;
        LanraVia.ConcurrentList<Event> _events;
        EventType _logLevel;

        public Diagnose()
        {
            // _logLevel must be set before the ILoggable check below, which reads it.
            _logLevel = EventType.All;

            _log = new Logging(Imaging.StringResources.aJl2(21170), 0);
            _events = new LanraVia.ConcurrentList<Event>();
            if (ILoggable(EventType.Info))
            {
                ((IDiagnose)this).AddEvent(Imaging.StringResources.aJl2(11516), EventType.Info, Imaging.StringResources.aJl2(21192), false);
                ((IDiagnose)this).AddEvent(Imaging.StringResources.aJl2(21412), EventType.Info, HelperAssemblies.AllAssemblyInfos, false);
                ((IDiagnose)this).AddEvent(Imaging.StringResources.aJl2(21412), EventType.Info, QvxApp.AboutInfo, false);
                ((IDiagnose)this).AddEvent(Imaging.StringResources.aJl2(16366), EventType.Info, Imaging.UserLocale.Current.Join, false);
            }
        }
        public string LogFile { get { return _log._file; } }
        bool ILoggable( EventType et)
        {
            // HasFlag is true only when every bit of et is also set in the level.
            return _logLevel.HasFlag(et);
        }

        #region Interface
        void IDiagnose.AddEvent(string source, EventType mask, string data, bool forceView)
        {
            Eto.Forms.MessageBoxType which;

            // Auto is resolved by a case-insensitive search of data for two resource strings: the
            // first match gives an Error that is forced into view, the second a Warning, and
            // anything else is Info.
            if (mask == EventType.Auto)
            {
                if (LanraVia.Extensions.ContainsCaseInvariant(data, Imaging.StringResources.aJl2(21428)))
                {
                    mask = EventType.Error;
                    forceView = true;
                }
                else if (LanraVia.Extensions.ContainsCaseInvariant(data, Imaging.StringResources.aJl2(21442)))
                {
                    mask = EventType.Warning;
                }
                else
                {
                    mask = EventType.Info;
                }
            }

            Event ev = new Event(source, data, mask);
            // Events filtered out by the level are neither stored nor logged, but can still be
            // shown below.
            if (ILoggable(mask))
            {
                _events.Add(ev);
                _log.Write(ev.ToStringFull(), false);
            }

            if (forceView)
            {
                if (ev.EventType == EventType.Error)
                    which = Eto.Forms.MessageBoxType.Error;
                else
                    which = ev.EventType == EventType.Warning ? Eto.Forms.MessageBoxType.Warning : Eto.Forms.MessageBoxType.Information;
                Helper.ShowMessage(ev.ToStringFull(), which);
            }
        }

        string IDiagnose.GetAllMessages(EventType em, string source)
        {
            // em works as a mask, so several types can be combined, and a null or empty source
            // matches every source.
            var results = _events.Where(mrt => em.HasFlag(mrt.EventType) && (string.IsNullOrEmpty(source) || LanraVia.Extensions.EqualCaseInvariant(mrt.Source, source)));
            var ret = String.Join(Environment.NewLine + Environment.NewLine, results.Select(e => e.ToStringFull()));

            return ret;
        }

        bool IDiagnose.HasEvents(EventType em, string source)
        {
            // Unlike GetAllMessages, the type must equal em exactly and the source is always
            // compared.
            var results = _events.Where(mrt => mrt.EventType == em && LanraVia.Extensions.EqualCaseInvariant(mrt.Source, source));
            return results.Count() > 0;
        }
        #endregion
    }
}
