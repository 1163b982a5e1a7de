using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Writes to a dedicated event log named by EVENT_LOG_NAME. Creating event logs and sources
    /// requires administrative rights.
    /// </summary>
    public class EventLogWriter : IDisposable
    {
        private List<string> _eventSourceLoaded = new List<string>();
        private System.Diagnostics.EventLog _logger = null;
        private long _maximumKilobytes = 16 * 1024;
        private const string EVENT_LOG_NAME = "Braranex";
        private OverflowAction _overflowActionPolicy;
        private int _retentionDays;

        public string EventLogName
        {
            get { return EVENT_LOG_NAME; }
        }

        public Int64 MaximumKilobytes
        {
            get { return _maximumKilobytes; }
        }

        public OverflowAction OverflowActionPolicy
        {
            get { return _overflowActionPolicy; }
        }

        public int RetentionDays
        {
            get { return _retentionDays; }
        }

        public EventLogWriter() 
            : this(512, OverflowAction.OverwriteOlder, 30)
        {
            // Do nothing
        }

        public EventLogWriter(Int64 maximumKilobytes) :
            this(maximumKilobytes, OverflowAction.OverwriteOlder, 30)
        {
            // Do nothing
        }

        public EventLogWriter(Int64 maximumKilobytes, OverflowAction overflowActionPolicy, int retentionDays)
        {
            var existingLogs = System.Diagnostics.EventLog.GetEventLogs();
            foreach (var eventLog in existingLogs)
            {
                // Every log whose name starts with the base name but is longer is deleted at
                // construction; the base log itself is kept.
                if (eventLog.Log.StartsWith(EVENT_LOG_NAME))
                {
                    // Tento di distruggere il log
                    if (eventLog.Log.Length > EVENT_LOG_NAME.Length)
                    {
                        // Sono tutte le sotto sorgenti che ho aggiunto io
                        System.Diagnostics.EventLog.Delete(eventLog.Log);
                    }
                }
            }


            _logger = System.Diagnostics.EventLog.GetEventLogs().Where(i => (i.Log == EVENT_LOG_NAME)).FirstOrDefault();
            if (_logger == null)
            {
                // If the base log does not exist yet, registering a default source on it creates
                // the log.
                System.Diagnostics.EventLog.CreateEventSource(new EventSourceCreationData(string.Format("Default_Braranex_Source"), EVENT_LOG_NAME));
                _logger = new System.Diagnostics.EventLog(this.EventLogName);
            }

            _logger.MaximumKilobytes = maximumKilobytes;
            _maximumKilobytes = maximumKilobytes;
            // The overflow policy is applied after the size, and retentionDays only takes effect
            // with OverwriteOlder.
            this.ModifyOverflowPolicy(overflowActionPolicy, retentionDays);
        }


        /// <summary>
        /// Permette di modificare la politica dei overflow
        /// </summary>
        /// <param name="overflowPolicyAction"></param>
        /// <param name="retentionDays"></param>
        public void ModifyOverflowPolicy(OverflowAction overflowPolicyAction, int retentionDays)
        {
            _logger.ModifyOverflowPolicy(overflowPolicyAction, retentionDays);
            _overflowActionPolicy = overflowPolicyAction;
            _retentionDays = retentionDays;
        }

        /// <summary>
        /// Verifica che la sorgente specificata sia capace di potersi registrare sul
        /// target EventLog, in caso contrario effettua la verifica di esitenza della sorgente
        /// ed in caso affermativo cancella la sorgente  preesistente per poterla poi aggiungere
        /// sotto EVENT_LOG_NAME
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private bool VerifyCanWriteEventSource(string source)
        {
            if (EventLog.SourceExists(source))
            {
                // "." means the local machine.
                string logNameSource = EventLog.LogNameFromSourceName(source, ".");
                if (!StringExtensions.IsEmpty(logNameSource) && logNameSource != this.EventLogName)
                {
                    var existingLogs = System.Diagnostics.EventLog.GetEventLogs().Where(i => (i.Log == logNameSource));
                    // The source is bound to another log that still exists, so it is left alone
                    // and the caller falls back to writing through that source's own log.
                    if (existingLogs.Count() > 0)
                    {
                        // Trovata la risorsa non possso scriverci infilando la sorgente preesistente esistente su un altro
                        // EventLog
                        // Non posso fare altro, mi tocca andare in modalità normale, scrivo l'evento semplice e non tutti i suoi metadati
                        return false;
                    }
                    else
                    {
                        // Uso una targhetta che non è più compatabile con la sorgente preesistente
                        // la soluzione è di cancellarla per poi ricrearla con il percorso che ci serve
                        EventLog.DeleteEventSource(source);
                    }
                }
            }
            return true;
        }

        public void Write(string source, string message, EventLogEntryType type)
        {
            this.Write(source, message, type, 0, 0);
        }

        public void Write(string source, string message, EventLogEntryType type, int eventID)
        {
            this.Write(source, message, type, eventID, 0);
        }

        public void Write(string source, string message, EventLogEntryType type, int eventID, short category)
        {
            this.Write(source, message, type, eventID, category, null);
        }

        public void Write(string source, string message, EventLogEntryType type, int eventID, short category, byte[] rawData)
        {
            if (VerifyCanWriteEventSource(source))
            {
                _logger.Source = source;
                _logger.WriteEntry(message, type, eventID, category, rawData);
                // The source is listed once after its first successful write and deleted again in
                // Dispose.
                if (!_eventSourceLoaded.Contains(source))
                {
                    _eventSourceLoaded.Add(source);
                }
            }
            else
            {
                // This static write goes to whichever log the source is registered to, not to this
                // writer's log.
                EventLog.WriteEntry(source, message, type, eventID, category, rawData);
            }
        }

        /// <summary>
        /// Distrugge l'oggetto corrente eliminando volutamente anche le sorgenti di log
        /// supplementari preesistenti che sono state collegate sul EventLog di tipo 
        /// "Braranex"
        /// </summary>
        public void Dispose()
        {
            // Cancello tutte le risorse
            if (_eventSourceLoaded != null)
            {
                // Every source that wrote through this writer is unregistered on dispose,
                // including a source that existed before this writer was created.
                foreach (var s in _eventSourceLoaded)
                {
                    EventLog.DeleteEventSource(s);
                }
                _eventSourceLoaded.Clear();
                _eventSourceLoaded = null;
            }
            if (_logger != null)
            {
                _logger.Dispose();
                _logger = null;
            }
        }
    }
}
