/*
 * Collects the distinct trigger-file paths queued for one schedule, together with the time of the
 * latest addition.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataIntegratorCommon.Setting.TriggerFileClear
{
    public class TriggerFileClearBatch
    {
        public string BatchId { get; set; }

        public string ScheduleID { get; set; }

        public System.DateTime QueueDateTime { get; set; }

        public System.DateTime LastEventTime { get; set; }

        public List<string> FilePaths { get; set; } = new List<string>();

        public void AddFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                return;

            // Paths are compared ignoring case, so C:\In\A.txt and c:\in\a.txt count once. A
            // repeated path still updates LastEventTime, but a blank path does not.
            if (!FilePaths.Any(x => string.Equals(x, filePath, StringComparison.OrdinalIgnoreCase)))
            {
                FilePaths.Add(filePath);
            }

            LastEventTime = DateTime.Now;
        }
    }
}
