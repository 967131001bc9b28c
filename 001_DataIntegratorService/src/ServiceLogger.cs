/*
 * Writes messages to the Windows Application event log under one fixed source, which
 * EnsureEventSource registers first if it is absent. Write passes only Error entries on, so Info
 * messages are not recorded, and every exception from the event log is swallowed.
 */
using System.Diagnostics;

internal static class ServiceLogger
{
    private const string Source = "SimpleDataIntegratorWorker";
    private static readonly object _lock = new object();

    public static void EnsureEventSource()
    {
        try
        {
            if (!EventLog.SourceExists(Source))
                EventLog.CreateEventSource(Source, "Application");
        }
        catch { /* might fail if not elevated */ }
    }

    public static void Info(string msg) => Write(msg, EventLogEntryType.Information);
    public static void Error(string msg) => Write(msg, EventLogEntryType.Error);

    public static void Write(string msg, EventLogEntryType type)
    {
        try
        {
            if (type == EventLogEntryType.Error)
                EventLog.WriteEntry(Source, msg, type);
        }
        catch { /* ignore */ }
    }
}
