/*
 * Keeps at most one open clear batch per schedule ID in a static dictionary guarded by a single
 * lock. Register creates or extends the batch for a schedule. Take removes that batch and returns
 * it, so the next Register starts a new one.
 */
using DataIntegratorCommon.Common;
using System;
using System.Collections.Generic;

namespace DataIntegratorCommon.Setting.TriggerFileClear
{
    public class TriggerFileClearBatchManager
    {
        private static readonly object _lock = new object();

        private static readonly Dictionary<string, TriggerFileClearBatch> _batches =
            new Dictionary<string, TriggerFileClearBatch>();

        public static TriggerFileClearBatch Register(ScheduleSetting schedule, string fileFullPath, DateTime queueDateTime)
        {
            // Returns null and records nothing when the schedule's policy is missing or disabled.
            if (schedule.TriggerFileClearPolicy == null || !schedule.TriggerFileClearPolicy.IsEnabled)
                return null;

            lock (_lock)
            {
                if (!_batches.TryGetValue(schedule.ScheduleID, out TriggerFileClearBatch batch))
                {
                    // The first file fixes QueueDateTime. Later files for the same schedule only
                    // update LastEventTime through AddFile.
                    batch = new TriggerFileClearBatch
                    {
                        BatchId = Guid.NewGuid().ToString("N"),
                        ScheduleID = schedule.ScheduleID,
                        QueueDateTime = queueDateTime,
                        LastEventTime = DateTime.Now
                    };

                    _batches[schedule.ScheduleID] = batch;
                }

                batch.AddFile(fileFullPath);

                return batch;
            }
        }

        public static TriggerFileClearBatch Take(string scheduleId)
        {
            lock (_lock)
            {
                // Returns null when nothing was registered for the schedule or its batch was
                // already taken.
                if (!_batches.TryGetValue(scheduleId, out TriggerFileClearBatch batch))
                    return null;

                _batches.Remove(scheduleId);
                return batch;
            }
        }
    }
}
