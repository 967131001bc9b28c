/*
 * Keeps the worker's shared in-memory state in seven static MemoryCache instances. They hold
 * watermarks per run and connection, retry tasks per execution second, error messages per
 * operation, the operation running each mapping, execution markers per agent and second, and
 * queued and last-run times per file-trigger schedule. Four of the caches drop entries after 300
 * idle minutes, retry lists expire 60 seconds after their execution time and execution markers
 * after 60 idle seconds. Error messages are stored with no expiration policy. Only retry additions
 * take a lock; the watermark and executing-task registrations rely on AddOrGetExisting being
 * atomic.
 */
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.Caching;
using System.Security.Policy;
using System.Text;
using System.Threading;


namespace DataIntegratorCommon.Common
{
    public class GardetraMemoryCaches
    {
        private const int CacheMaxMinutes = 300;
        /// <summary>
        /// Keys have second precision, so all times within the same second share one key; for
        /// example, 09:30:15 ends its key in "093015".
        /// </summary>
        private const string DateTimeKeyFormat = "yyyyMMddHHmmss";

        private static MemoryCache cacheExcutingTasks = new MemoryCache(CommonConsts.MemoryCacheNameExcutingTasks);
        private static MemoryCache cacheErrorMessage = new MemoryCache(CommonConsts.MemoryCacheNameExecuteMessages);
        private static MemoryCache cacheRetryTasks = new MemoryCache(CommonConsts.MemoryCacheNameRetryTasks);
        private static MemoryCache cacheExcutingTimes = new MemoryCache(CommonConsts.MemoryCacheNameExcutingTimes);
        /// <summary>
        /// This cache is internal and not private, so other code in this assembly can read or
        /// change the queue directly without going through the methods below.
        /// </summary>
        internal static MemoryCache cacheFileTriggerQueue = new MemoryCache(CommonConsts.MemoryCacheNameFileTriggerQueue);
        private static MemoryCache cacheFileTriggerLastExecute = new MemoryCache(CommonConsts.MemoryCacheNameFileTriggerLastExecute);
        private static MemoryCache cacheWatermark = new MemoryCache(CommonConsts.MemoryCacheNameWatermark);
        /// <summary>
        /// Serialises the copy-add-store steps in AddRetryTaskToCache, so two concurrent additions
        /// for the same second cannot each store a list that is missing the other's task.
        /// </summary>
        private static readonly object retryTasksLock = new object();
        /// <summary>
        /// Stores wm under the run-and-connection key unless an entry already exists there; blank
        /// IDs or a null wm make it return without doing anything. When the existing entry is a
        /// Watermark, wm is replaced through ref with that cached instance itself, not a copy.
        /// Failures are logged and swallowed, leaving wm as it was passed.
        /// </summary>
        public static void SetWatermarkToCache(string runId, string connectionId, ref Watermark wm)
        {
            if (string.IsNullOrWhiteSpace(runId)) return;
            if (string.IsNullOrWhiteSpace(connectionId)) return;
            if (wm == null) return;

            string key = BuildKey(runId, connectionId);

            try
            {
                var policy = new CacheItemPolicy
                {
                    SlidingExpiration = TimeSpan.FromMinutes(CacheMaxMinutes)
                };

                // すでに入っていればそれを使う
                var existing = cacheWatermark.AddOrGetExisting(key, wm, policy) as Watermark;

                if (existing != null)
                {
                    wm = existing;// 既存値を返す

                    DataIntegratorUtils.log.Debug(
                        $"[Watermark][Cache EXISTS] use existing. runId={runId}, connectionId={connectionId}, watermark={existing.ToString()}"
                    );
                }
                else
                {
                    // 追加されたので wm が入っている
                    DataIntegratorUtils.log.Debug(
                        $"[Watermark][Cache SET] new. runId={runId}, connectionId={connectionId}, watermark={wm.ToString()}"
                    );
                }
            }
            catch (Exception e)
            {
                DataIntegratorUtils.log.Error(e);
            }
        }
        //並行実行対応
        public static Watermark GetOrAddWatermark(string runId, string connectionId, Func<Watermark> factory)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));

            var key = BuildKey(runId, connectionId);

            try
            {
                // 既存取得（Watermark or Lazy<Watermark> のどちらでもOKにする）
                var existing = cacheWatermark.Get(key);

                switch (existing)
                {
                    case Lazy<Watermark> lz:
                        {
                            DataIntegratorUtils.log.Debug($"[Watermark][Cache HIT]  runId={runId}, connectionId={connectionId}, key={key}, type={existing.GetType().FullName}");
                            return lz.Value.Clone();                   // ★必ずコピーを返す
                        }

                    case Watermark wm:
                        DataIntegratorUtils.log.Debug($"[Watermark][Cache HIT]  runId={runId}, connectionId={connectionId}, key={key}, type={existing.GetType().FullName} (direct Watermark)");
                        return wm.Clone();                   // ★必ずコピーを返す

                    default:
                        if (existing != null)
                        {
                            // 型が想定外なら捨てて入れ直す（事故防止）
                            DataIntegratorUtils.log.Debug($"[Watermark][Cache HIT but WRONG TYPE] runId={runId}, connectionId={connectionId}, key={key}, type={existing.GetType().FullName} -> remove");
                            cacheWatermark.Remove(key);
                        }
                        else
                        {
                            DataIntegratorUtils.log.Debug($"[Watermark][Cache MISS] runId={runId}, connectionId={connectionId}, key={key}");
                        }
                        break;
                }

                var policy = new CacheItemPolicy
                {
                    SlidingExpiration = TimeSpan.FromMinutes(CacheMaxMinutes)
                };

                // factory を Lazy にラップ（複数スレッドは同じ処理を待つ）
                var lazy = new Lazy<Watermark>(() =>
                {
                    DataIntegratorUtils.log.Debug($"[Watermark][Factory RUN] runId={runId}, connectionId={connectionId}");
                    var created = factory();
                    DataIntegratorUtils.log.Debug($"[Watermark][Factory DONE] runId={runId}, connectionId={connectionId}, watermark={(created != null ? created.ToString() : "(null)")}");
                    return created;
                }, LazyThreadSafetyMode.ExecutionAndPublication);

                // If another thread stored its Lazy after the Get above, that Lazy is used and
                // this one is dropped without running factory. If the stored value is not a Lazy,
                // "as" gives null, and this call's own lazy supplies the value without being
                // cached.
                var existingLazy = cacheWatermark.AddOrGetExisting(key, lazy, policy) as Lazy<Watermark>;
                var use = existingLazy ?? lazy;

                if (existingLazy != null)
                    DataIntegratorUtils.log.Debug($"[Watermark][Cache EXISTS] use existing Lazy. runId={runId}, connectionId={connectionId}, key={key}");
                else
                    DataIntegratorUtils.log.Debug($"[Watermark][Cache SET]    new Lazy cached. runId={runId}, connectionId={connectionId}, key={key}");

                // ★常にコピーを返す（共有インスタンスを外に出さない）
                var shared = use.Value;
                DataIntegratorUtils.log.Debug($"[Watermark][Return] runId={runId}, connectionId={connectionId}, key={key}, watermark={(shared != null ? shared.ToString() : "(null)")}");
                // Cloning keeps callers from changing the shared cached instance. A null result
                // from factory makes this line throw, and the catch then removes the entry.
                return shared.Clone();
            }
            catch (Exception e)
            {
                // Removing the key discards a Lazy that may hold a cached factory exception, so
                // the next call builds a new Lazy and runs factory again. The exception is still
                // rethrown to the caller.
                cacheWatermark.Remove(key);
                DataIntegratorUtils.log.Error(e);
                throw;
            }
        }
        /// <summary>
        /// Does the same lookup as GetOrAddWatermark but returns the cached instance itself and not
        /// a copy, and does not check factory for null. When a plain Watermark is already stored,
        /// the Lazy cast fails, and this call's own uncached lazy runs factory to supply the value.
        /// </summary>
        public static Watermark GetOrAddWatermarkold_0120(string runId, string connectionId, Func<Watermark> factory)
        {
            var key = BuildKey(runId, connectionId);

            try
            {
                // 既存取得（Watermark or Lazy<Watermark> どちらでもOKにする）
                var existing = cacheWatermark.Get(key);
                if (existing == null)
                {
                    DataIntegratorUtils.log.Debug($"[Watermark][Cache MISS] runId={runId}, connectionId={connectionId}, key={key}");
                }
                else {
                    DataIntegratorUtils.log.Debug($"[Watermark][Cache HIT]  runId={runId}, connectionId={connectionId}, key={key}, type={existing.GetType().FullName}");
                }


                var policy = new CacheItemPolicy
                {
                    SlidingExpiration = TimeSpan.FromMinutes(CacheMaxMinutes)
                };

                // factory を Lazy にラップ（複数スレッドは同じ処理を待つ）
                var lazy = new Lazy<Watermark>(() =>  {
                        DataIntegratorUtils.log.Debug($"[Watermark][Factory RUN] runId={runId}, connectionId={connectionId}");
                        var v = factory();
                        DataIntegratorUtils.log.Debug($"[Watermark][Factory DONE] runId={runId}, connectionId={connectionId}, watermark={(v != null ? v.ToString() : "(null)")}");
                        return v;
                    },LazyThreadSafetyMode.ExecutionAndPublication);
                Lazy<Watermark> existingLazy = cacheWatermark.AddOrGetExisting(key, lazy, policy) as Lazy<Watermark>;

                if (existingLazy != null)
                {
                    DataIntegratorUtils.log.Debug(
                        $"[Watermark][Cache EXISTS] use existing Lazy. runId={runId}, connectionId={connectionId}, key={key}"
                    );

                    // 値の生成中なら待つ / 生成済みならそのまま返る
                    Watermark wmExists = existingLazy.Value;
                    DataIntegratorUtils.log.Debug(
                        $"[Watermark][Return] runId={runId}, connectionId={connectionId}, key={key}, watermark={(wmExists != null ? wmExists.ToString() : "(null)")}"
                    );

                    return wmExists;
                }
                else
                {
                    DataIntegratorUtils.log.Debug(
                        $"[Watermark][Cache SET]    new Lazy cached. runId={runId}, connectionId={connectionId}, key={key}"
                    );

                    // 今入った Lazy がそのまま入っている
                    var wmSet = lazy.Value;
                    DataIntegratorUtils.log.Debug(
                        $"[Watermark][Return] runId={runId}, connectionId={connectionId}, key={key}, watermark={(wmSet != null ? wmSet.ToString() : "(null)")}"
                    );

                    return wmSet;
                }
            }
            catch (Exception e)
            {
                cacheWatermark.Remove(key);
                DataIntegratorUtils.log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Joins the trimmed IDs with "::", so " run1 " and "connA" give "run1::connA"; a null ID
        /// throws NullReferenceException.
        /// </summary>
        private static string BuildKey(string runId, string connectionId)
        {
            return runId.Trim() + "::" + connectionId.Trim();
        }
        /// <summary>
        /// Appends retryInfo to the list for the second of exeDateTime and stores a fresh copy of
        /// that list. The entry expires 60 seconds after exeDateTime itself, not 60 seconds after
        /// this call.
        /// </summary>
        public static void AddRetryTaskToCache(DateTime exeDateTime, TaskRetry retryInfo)
        {
            string DateTimeKey = exeDateTime.ToString(DateTimeKeyFormat);

            List<TaskRetry> listRetryInfo = new List<TaskRetry>();
            lock (retryTasksLock)
            {
                try
                {
                    if (cacheRetryTasks.Contains(DateTimeKey))
                    {
                        // A copy of the cached list is updated and then stored again.
                        listRetryInfo = new List<TaskRetry>((List<TaskRetry>)cacheRetryTasks[DateTimeKey]);
                    }
                }
                catch
                {
                    listRetryInfo = new List<TaskRetry>();
                }
                listRetryInfo.Add(retryInfo);
                cacheRetryTasks.Set(DateTimeKey, listRetryInfo, new CacheItemPolicy { AbsoluteExpiration = exeDateTime.AddSeconds(CommonConsts.TimerRecoverySeconds) });
            }
        }
        /// <summary>
        /// Returns the list stored for that second, or an empty list when none exists or the value
        /// cannot be cast. Each addition stores a new list, so a list already returned does not
        /// change when tasks are added later.
        /// </summary>
        public static List<TaskRetry> GetRetryTaskFromCache(DateTime exeDateTime)
        {
            string DateTimeKey = exeDateTime.ToString(DateTimeKeyFormat);

            List<TaskRetry> listRetryInfo = new List<TaskRetry>();
            try
            {
                if (cacheRetryTasks.Contains(DateTimeKey))
                {
                    listRetryInfo = (List<TaskRetry>)cacheRetryTasks[DateTimeKey];
                }
            }
            catch
            {
                listRetryInfo = new List<TaskRetry>();
            }
            return listRetryInfo;
        }
        public static void ClearRetryTaskFromCache(DateTime exeDateTime)
        {
            string DateTimeKey = exeDateTime.ToString(DateTimeKeyFormat);
            if (cacheRetryTasks.Contains(DateTimeKey))
            {
                cacheRetryTasks.Remove(DateTimeKey);
            }
        }
        /// <summary>
        /// Appends message to the operation's list, changing the cached list in place when one
        /// exists. The indexer store sets no expiration, so messages build up until
        /// ClearErrorMessageCache is called.
        /// </summary>
        public static void AddErrorMessageToCache(string OperationId, string message)
        {
            List<string> ErrorMessages = new List<string>();
            try
            {
                if (cacheErrorMessage.Contains(OperationId))
                {
                    ErrorMessages = (List<string>)cacheErrorMessage[OperationId];
                }
            }
            catch
            {
                ErrorMessages = new List<string>();
            }
            ErrorMessages.Add(message);
            cacheErrorMessage[OperationId] = ErrorMessages;
        }
        /// <summary>
        /// Joins the stored messages, each followed by Environment.NewLine, so "a" and "b" give
        /// "a", newline, "b", newline. It returns an empty string when nothing is stored.
        /// </summary>
        public static string GetErrorMessageFromCache(string OperationId)
        {
            List<string> ErrorMessages = new List<string>();
            StringBuilder errMessages = new System.Text.StringBuilder();
            if (cacheErrorMessage.Contains(OperationId))
            {
                ErrorMessages = (List<string>)cacheErrorMessage[OperationId];
                for (int i = 0; i < ErrorMessages.Count; i++)
                {
                    errMessages.AppendLine(ErrorMessages[i]);
                }
            }
            return errMessages.ToString();
        }
        public static void ClearErrorMessageCache(string OperationId)
        {
            if (cacheErrorMessage.Contains(OperationId))
            {
                cacheErrorMessage.Remove(OperationId);
            }
        }

        /// <summary>
        /// On a hit, writes the ID of the operation holding MappingId into OperationId. On an
        /// exception it returns false and leaves OperationId unchanged.
        /// </summary>
        public static bool isExecutingTask(string MappingId, ref string OperationId)
        {
            try
            {
                if (cacheExcutingTasks.Contains(MappingId))
                {
                    OperationId = cacheExcutingTasks[MappingId].ToString();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Registers OperationId as the runner of MappingId in one atomic step. It returns true
        /// when this call added the entry. When another operation already holds the mapping, it
        /// returns false and overwrites OperationId with that holder's ID. Any exception, such as
        /// one from a null OperationId, also yields false.
        /// </summary>
        public static bool AddExecutingTask(string MappingId, ref string OperationId)
        {
            try
            {
                var existing = cacheExcutingTasks.AddOrGetExisting(MappingId, OperationId, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(CacheMaxMinutes) });
                if (existing != null)
                {
                    OperationId = existing.ToString();
                    return false;
                }
                else
                {
                    OperationId = cacheExcutingTasks[MappingId].ToString();

                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Frees the mapping for a later AddExecutingTask; without this call the marker lasts until
        /// it has gone 300 minutes without access.
        /// </summary>
        public static void RemoveExecutingTask(string MappingId)
        {
            if (cacheExcutingTasks.Contains(MappingId))
            {
                cacheExcutingTasks.Remove(MappingId);
            }
        }
        /// <summary>
        /// The key is AgentID followed by the 14-digit timestamp, so each agent has its own marker
        /// per second. The marker expires after 60 seconds without access, and errors are ignored.
        /// </summary>
        public static void AddExecutingTime(DateTime exeDateTime, string AgentID)
        {
            var key = AgentID + exeDateTime.ToString(DateTimeKeyFormat);
            try
            {
                cacheExcutingTimes.Set(key, key, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromSeconds(CommonConsts.TimerRecoverySeconds) });
            }
            catch
            {
            }
        }

        public static bool isExecutingTime(DateTime exeDateTime, string AgentID)
        {
            var key = AgentID + exeDateTime.ToString(DateTimeKeyFormat);
            if (cacheExcutingTimes.Contains(key))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static void AddScheduleQueue(string ScheduleID, DateTime queDateTime)
        {
            try
            {
                cacheFileTriggerQueue.Set(ScheduleID, queDateTime, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(CacheMaxMinutes) });
            }
            catch
            { }
        }
        public static void SetScheduleLastExeTime(string ScheduleID, DateTime exeDateTime)
        {
            try
            {
                cacheFileTriggerLastExecute.Set(ScheduleID, exeDateTime, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(CacheMaxMinutes) });
            }
            catch
            { }
        }
        /// <summary>
        /// A schedule is due when its queued time is later than its last run and more than one
        /// second in the past; with no recorded run, a fixed early default stands in. For example,
        /// a job queued at 10:00:00 whose last run was at 09:59:00 is due at 10:00:02 but not at
        /// 10:00:00.5, and a last run at 10:00:05 makes it not due. Exceptions yield false.
        /// </summary>
        public static bool isScheduleExecutTarget(string ScheduleID, DateTime queDateTime)
        {
            System.DateTime dtLastExe = new System.DateTime(2000, 1, 1);
            try
            {
                if (cacheFileTriggerLastExecute.Contains(ScheduleID))
                {
                    dtLastExe = GetScheduleLastExecTime(ScheduleID);
                }
                return ((dtLastExe < queDateTime) && (queDateTime.AddSeconds(1) < DateTime.Now));
            }
            catch (Exception)
            { }
            return false;
        }
        /// <summary>
        /// Falls back to the same fixed early default when no time is recorded or the stored value
        /// cannot be read.
        /// </summary>
        public static DateTime GetScheduleLastExecTime(string ScheduleID)
        {
            try
            {
                if (cacheFileTriggerLastExecute.Contains(ScheduleID))
                {
                    return (DateTime)cacheFileTriggerLastExecute[ScheduleID];
                }
            }
            catch (Exception)
            { }

            return new System.DateTime(2000, 1, 1);
        }
        /// <summary>
        /// Clears the queued time and the last-run time only when the recorded run is later than
        /// the queued time. A file queued at 10:00:03 after a run at 10:00:02 therefore stays
        /// queued for the next check.
        /// </summary>
        public static void RemoveScheduleQueue(string ScheduleID)
        {
            try
            {
                if (cacheFileTriggerQueue.Contains(ScheduleID))
                {
                    System.DateTime dtExeTime = GetScheduleLastExecTime(ScheduleID);
                    System.DateTime dtQueueTime = (DateTime)cacheFileTriggerQueue[ScheduleID];
                    if (dtExeTime > dtQueueTime)
                    {
                        cacheFileTriggerQueue.Remove(ScheduleID);
                        if (cacheFileTriggerLastExecute.Contains(ScheduleID))
                        {
                            cacheFileTriggerLastExecute.Remove(ScheduleID);
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }
    }
}
