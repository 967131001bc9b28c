/*
 * Holds the trigger-file paths collected for one schedule, along with when the batch was queued
 * and when it last received a file.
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

        public DateTime QueueDateTime { get; set; }

        public DateTime LastEventTime { get; set; }

        public List<string> FilePaths { get; set; } = new List<string>();

        public void AddFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }
            
            // Duplicates are found by a linear scan that ignores case, so the same path in
            // different casing is stored once.
            if (!FilePaths.Any(x => string.Equals(x, filePath, StringComparison.OrdinalIgnoreCase)))
            {
                FilePaths.Add(filePath);
            }

            // This runs even for a duplicate path, so a repeated event still moves LastEventTime
            // forward.
            LastEventTime = DateTime.Now;
        }
    }   
}
