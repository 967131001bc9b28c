/*
 * Keeps at most one pending batch per schedule ID, in a dictionary shared across the whole process
 * and guarded by one lock. Register puts a file into that schedule's batch and creates the batch
 * on the first file. Take removes and returns the batch, so the next Register starts a new batch
 * with a new ID. Because both methods hold the same lock, a file registered while Take runs ends
 * up either in the taken batch or in the next one.
 */
using System;
using System.Collections.Generic;

namespace DataIntegratorCommon.Setting.TriggerFileClear
{
    public class TriggerFileClearBatchManager
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, TriggerFileClearBatch> _batches = new Dictionary<string, TriggerFileClearBatch>();    

        public static TriggerFileClearBatch Register(
            ScheduleSetting schedule,
            string fileFullPath,
            DateTime queueDateTime)
        {
            if (schedule.TriggerFileClearPolicy == null ||
                !schedule.TriggerFileClearPolicy.IsEnabled)
            {
                // Nothing is recorded while the policy is absent or disabled, and callers receive
                // null.
                return null;
            }

            lock (_lock)
            {
                // QueueDateTime is set only when a batch is created, so later registrations with
                // other times leave it unchanged.
                if (!_batches.TryGetValue(schedule.ScheduleID, out TriggerFileClearBatch batch))
                {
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
                if (!_batches.TryGetValue(scheduleId, out TriggerFileClearBatch batch))
                {
                    return null;
                }

                // After removal, Take returns null for this ID until Register is called again.
                _batches.Remove(scheduleId);
                return batch;
            }
        }
    }
}
