/*
 * Extends FileSystemWatcher with a read-only Identifier that is fixed when the watcher is
 * constructed.
 */
using System.IO;

namespace DataIntegratorCommon.Common
{
    public class SchedulerFileSystemWatcher : FileSystemWatcher
    {
        public string Identifier { get; }

        public SchedulerFileSystemWatcher(string identifier)
        {
            Identifier = identifier;
        }
    }
}
