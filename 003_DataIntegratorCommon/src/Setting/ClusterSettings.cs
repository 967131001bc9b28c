using DataIntegratorCommon.Common;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// クラスタ構成設定クラス
    /// </summary>
    public class ClusterSettings
    {
        /// <summary>
        /// クラスタの高可用性モード
        /// </summary>
        public ClusterHighAvailabilityMode HighAvailabilityMode { get; set; } = ClusterHighAvailabilityMode.ActiveStandby;

    }
}
