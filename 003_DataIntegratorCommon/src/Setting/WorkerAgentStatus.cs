/*
 * Records the latest reported state of one worker agent. It holds when the agent was last active,
 * when and from which path its configuration was loaded, any load error, whether a manual start is
 * needed, and its current service status with a comment. IsActive turns LastActiveTime into a
 * liveness check against a threshold in seconds.
 */
using System;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using Newtonsoft.Json;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// ワーカーエージェント ステータス クラス
    /// </summary>
    public class WorkerAgentStatus : GardetraSettings
    {
        /// <summary>ワーカーエージェントID</summary>
        public string WorkerAgentID { get; set; }

        /// <summary>ワーカーエージェント名</summary>
        public string WorkerAgentName { get; set; }

        /// <summary>ワーカーエージェントの種別</summary>
        public CommonEnums.HighAvailabilityNode HighAvailabilityNodeType { get; set; }

        /// <summary>最終活性化処理時刻</summary>
        public DateTime LastActiveTime { get; set; }

        /// <summary>タスクスケジュールの実行有無</summary>
        public bool RunTaskScheduleInstruction { get; set; } = true;

        /// <summary>最終設定ファイル読込み処理時刻</summary>
        public DateTime LastConfigLoadTime { get; set; }

        /// <summary>読込み済み設定ファイルパス</summary>
        public string LoadedConfigFilePath { get; set; }

        /// <summary>設定ファイルパス</summary>
        public string ConfigFilePath { get; set; }

        /// <summary>最終設定ファイル読込み処理エラー情報</summary>
        public string ConfigLoadError { get; set; }

        /// <summary>手動起動が必要か否か</summary>
        public bool ManualStartRequired { get; set; }

        /// <summary>現在のワーカーエージェント状態</summary>
        public CommonEnums.ServiceAgentStatus CurrentServiceAgentStatus { get; set; }

        /// <summary>現在のワーカーエージェント状態の補足情報</summary>
        public string CurrentServiceAgentStatusComment { get; set; }

        /// <summary>
        /// アクティブであるか否かを判定する
        /// </summary>
        /// <param name="FailoverThresholdSeconds">アクティブ判定に使用する閾値秒数</param>
        /// <returns>true:アクティブ、false:不活性 or プロパティの参照に失敗</returns>
        public bool IsActive(int FailoverThresholdSeconds)
        {
            try
            {
                // Compares against local DateTime.Now, so LastActiveTime must be in local time.
                // With a threshold of 30, a last activity 20 seconds ago gives true and one 45
                // seconds ago gives false. A default LastActiveTime gives a span of centuries and
                // false, and a future time gives a negative span and true.
                TimeSpan ts = DateTime.Now - LastActiveTime;
                return (ts.TotalSeconds <= FailoverThresholdSeconds);
            }
            catch
            {
                // Any exception while computing the span counts as inactive.
                return false;
            }
        }

        /// <summary>
        /// ユーザー自析可能な名称を取得
        /// </summary>
        /// <returns>ユーザー が解析可能な名称</returns>
        public override string GetDisplayText()
        {
            return WorkerAgentName;
        }

        /// <summary>
        /// 実際の値に対する名称を取得
        /// </summary>
        /// <returns>名称</returns>
        public override string GetValueText()
        {
            return WorkerAgentID;
        }
    }
}
