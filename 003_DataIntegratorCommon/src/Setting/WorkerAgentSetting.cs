/*
 * Registers one worker agent: its ID, display name, host name, high-availability node type and a
 * failover threshold. Lists show WorkerAgentName while WorkerAgentID serves as the value.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using Newtonsoft.Json;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// ワーカーエージェント 設定クラス
    /// </summary>
    public class WorkerAgentSetting : GardetraSettings
    {
        /// <summary>ワーカーエージェントID</summary>
        public string WorkerAgentID { get; set; }

        /// <summary>ワーカーエージェント名称</summary>
        public string WorkerAgentName { get; set; }

        /// <summary>ホスト名</summary>
        public string HostName { get; set; }

        /// <summary>ワーカーエージェントの種別</summary>
        public CommonEnums.HighAvailabilityNode HighAvailabilityNodeType { get; set; }

        /// <summary>切り替え可能と認識する閾値</summary>
        public int FailoverThreshold;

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

        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製した新規オブジェクト</returns>
        public WorkerAgentSetting Clone()
        {
            // MemberwiseClone is enough for the members declared here, which are strings, an enum
            // and an int; FailoverThreshold is a public field rather than a property and is copied
            // the same way.
            return (WorkerAgentSetting)MemberwiseClone();
        }
    }
}
