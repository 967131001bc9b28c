/*
 * Carries the basic settings of one worker service: log and config folder paths, the agent ID,
 * license number, last update time, three key byte arrays and a log retention period of 180 days
 * by default. The constructor fills in default folder paths and GetWorkerAgentID supplies a
 * fallback ID. Clone copies the key arrays so a copy can change on its own, and WriteXml hands the
 * whole object to AtomicSettingsFile.Write.
 */
using System;
using System.Net;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using Newtonsoft.Json;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// DIサービス基本設定情報
    /// </summary>
    public class GardetraWorkerBasicSetting
    {
        /// <summary>
        /// ログファイルルートフォルダパス
        /// </summary>
        public string LogFileRootPath { get; set; }

        /// <summary>
        /// 設定ファイルフォルダパス
        /// </summary>
        public string ConfigFilePath { get; set; }

        /// <summary>
        /// DIサービス ワーカーエージェントID
        /// </summary>
        public string WorkerAgentID { get; set; }

        /// <summary>
        /// ライセンス番号
        /// </summary>
        public string LicenseNo { get; set; }

        /// <summary>
        /// 最終更新日付
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// SYSTEM 側トークン検証鍵。
        /// </summary>
        public byte[] ProtectedSystemManagementKey { get; set; }

        /// <summary>
        /// CUS 側トークン検証鍵。
        /// </summary>
        public byte[] ProtectedCustomerManagementKey { get; set; }

        /// <summary>
        /// CUS 鍵再生成直前の旧値。
        /// </summary>
        public byte[] PreviousCustomerManagementKey { get; set; }

        /// <summary>
        /// ログ保持日数
        /// </summary>
        public int LogKeepDays { get; set; } = 180;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GardetraWorkerBasicSetting()
        {
            // Default folders are applied at construction; anything that assigns these properties
            // afterwards replaces them.
            LogFileRootPath = @"C:\logs\ixreren\gardetra";
            ConfigFilePath = @"C:\conf\ixreren\gardetra";
        }

        /// <summary>
        /// DI ワーカーID 取得関数
        /// </summary>
        /// <returns>DI ワーカーID</returns>
        public string GetWorkerAgentID()
        {
            // A null or empty WorkerAgentID yields "localhost", not the machine name from
            // GetDefaultWorkerAgentName, so callers always get a non-empty ID.
            if (string.IsNullOrEmpty(WorkerAgentID))
            {
                return "localhost";
            }
            return WorkerAgentID;
        }

        /// <summary>
        /// 既定の ワーカーエージェント名 を取得
        /// </summary>
        /// <returns>既定のワーカーID</returns>
        public string GetDefaultWorkerAgentName()
        {
            // Uses the DNS host name of the local machine; nothing here stores it into
            // WorkerAgentID.
            return System.Net.Dns.GetHostName();
        }

        /// <summary>
        /// Clone関数
        /// </summary>
        /// <returns></returns>
        public GardetraWorkerBasicSetting Clone()
        {
            var result = (GardetraWorkerBasicSetting)MemberwiseClone();

            // Each key array is copied and a null one stays null, so replacing or editing keys on
            // the copy leaves this instance's arrays unchanged.
            result.ProtectedSystemManagementKey = ProtectedSystemManagementKey == null ? null : (byte[])ProtectedSystemManagementKey.Clone();
            result.ProtectedCustomerManagementKey = ProtectedCustomerManagementKey == null ? null : (byte[])ProtectedCustomerManagementKey.Clone();
            result.PreviousCustomerManagementKey = PreviousCustomerManagementKey == null ? null : (byte[])PreviousCustomerManagementKey.Clone();

            return result;
        }

        /// <summary>
        /// ToString関数
        /// </summary>
        /// <returns>プロパティ値の文字列表現</returns>
        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }

        public void WriteXml(string xmlFileName)
        {
            AtomicSettingsFile.Write(xmlFileName, this, true);
        }
    }
}
