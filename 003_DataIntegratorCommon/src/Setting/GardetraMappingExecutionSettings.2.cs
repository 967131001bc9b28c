/*
 * Holds execution tuning values and an encrypted client identifier for mapping runs, serialized as
 * XML. The raw tuning properties keep whatever was loaded. The Get... and ...Exe properties turn
 * null, negative and in most cases zero values into defaults when they are read. The identifier
 * exists only as ClientId bytes. It is written through SetSystemId or through the legacy
 * SystemEncryptionKey setter, and read through GetSystemId or RequireSystemId. A protected
 * ClientId needs key settings attached with BindManagementKeys before it can be read.
 */
using System;
using System.Threading;
using System.Xml.Serialization;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    public class GardetraMappingExecutionSettings
    {
        public int ParallelDegree { get; set; }

        // for api, database to database
        public int BatchUpdateSize { get; set; }
            
        public int RecordsCountPerThread { get; set; }

        public const int DefaultParallelDegree = 4;
        public const int DefaultBatchUpdateSize = 32;
        public const int DefaultRecordsCountPerThread = 1000;

        // Database timeout in seconds
        public int? CommandTimeout { get; set; } = 600;

        // Api timeout in page
        public int? ApiMaxPages { get; set; } = 1000;

        // ODBC Timeout (connection timeout)
        public int? OdbcConnectionTimeout { get; set; } = 30;

        /// <summary>
        /// Null or negative gives 600 seconds, but zero is returned unchanged, unlike the ...Exe
        /// properties below.
        /// </summary>
        public int GetCommandTimeout
        {
            get
            {
                try
                {
                    if (this.CommandTimeout == null || this.CommandTimeout < 0)
                        return 600;
                    return (int)this.CommandTimeout;
                }
                catch
                {
                    return 600;
                }
            }
        }

        /// <summary>
        /// Null, zero or negative falls back to DefaultRecordsCountPerThread, which is 1000, the
        /// same number ApiMaxPages starts with.
        /// </summary>
        public int GetApiMaxPage
        {
            get
            {
                try
                {
                    if (this.ApiMaxPages == null || this.ApiMaxPages <= 0)
                        return DefaultRecordsCountPerThread;
                    return (int)this.ApiMaxPages;
                }
                catch
                {
                    return DefaultRecordsCountPerThread;
                }
            }
        }

        public int GetOdbcConnectionTimeout
        {
            get
            {
                try
                {
                    if (this.OdbcConnectionTimeout == null || this.OdbcConnectionTimeout < 0)
                        return 30;
                    return (int)this.OdbcConnectionTimeout;
                }
                catch
                {
                    return 30;
                }
            }
        }

        /// <summary>
        /// Zero or negative gives the default, and that includes the 0 left when the element is
        /// absent from the XML. For example, ParallelDegree -2 gives 4 and 8 gives 8. The two
        /// properties below follow the same rule with defaults 32 and 1000.
        /// </summary>
        public int ParallelDegreeExe
        {
            get
            {
                if (this.ParallelDegree <= 0)
                    return DefaultParallelDegree;
                return this.ParallelDegree;
            }
        }

        public int BatchUpdateSizeExe
        {
            get
            {
                if (this.BatchUpdateSize <= 0)
                    return DefaultBatchUpdateSize;
                return this.BatchUpdateSize;
            }
        }

        public int RecordsCountPerThreadExe
        {
            get
            {
                if (this.RecordsCountPerThread <= 0)
                    return DefaultRecordsCountPerThread;
                return this.RecordsCountPerThread;
            }
        }
        static String SystemKey = "SYSTEM_KEY_PLACEHOLDER";

        private string _SystemID = "";


        /// <summary>
        /// Written as base64 text in a ClientId element, holding either the encrypted form or a
        /// form that ClientIdProtection reports as protected.
        /// </summary>
        [XmlElement("ClientId", DataType = "base64Binary")]
        public byte[] ClientId { get; set; }

        private string _SystemEncryptionKey = "";

        /// <summary>
        /// Throws rather than overwrite a protected ClientId. Otherwise it encrypts with SystemKey
        /// and its reverse, the same pair GetSystemId decrypts with.
        /// </summary>
        public void SetSystemId(string value)
        {
            if (ClientIdProtection.IsProtected(ClientId))
                throw ManagementKeyException.FromResource("UseKeySettingsForClientId");

            ClientId = EncryptionUtil.SerializerBytes(value, SystemKey, DataIntegratorUtils.ReverseString(SystemKey));
        }

        /// <summary>
        /// A ManagementKeyException from the protected path becomes an empty string, so callers
        /// cannot tell a failure from an empty id. RequireSystemId turns the empty result into an
        /// exception.
        /// </summary>
        public string GetSystemId()
        {
            if (!ClientIdProtection.IsProtected(ClientId))
                return EncryptionUtil.DeserializerBytes(ClientId, SystemKey, DataIntegratorUtils.ReverseString(SystemKey));

            try
            {
                return ClientIdProtection.Read(ClientId, managementKeySettings);
            }
            catch (ManagementKeyException)
            {
                return string.Empty;
            }
        }

        public void BindManagementKeys(GardetraWorkerBasicSetting settings)
        {
            managementKeySettings = settings;
        }

        /// <summary>
        /// Protected ids are read directly so a ManagementKeyException propagates instead of being
        /// swallowed. Any null or empty result throws ClientIdDecryptFailed.
        /// </summary>
        public string RequireSystemId()
        {
            var value = ClientIdProtection.IsProtected(ClientId)
                ? ClientIdProtection.Read(ClientId, managementKeySettings)
                : GetSystemId();

            if (string.IsNullOrEmpty(value))
                throw ManagementKeyException.FromResource("ClientIdDecryptFailed");

            return value;
        }

        /// <summary>
        /// 설정 내에 SystemEncryptionKey는 {ClientID}로 씀~, 하위 버전 호환을 위해서
        /// </summary>
        public string SystemEncryptionKey
        {
            get { return _SystemEncryptionKey; }
            // Deserializing an older file that has this element routes the value into ClientId
            // through SetSystemId. An empty value leaves ClientId untouched, and a protected
            // ClientId makes the setter throw.
            set
            {
                _SystemEncryptionKey = value;
                if (!string.IsNullOrEmpty(value))
                    SetSystemId(value);
            }
        }

        /// <summary>
        /// XmlSerializer calls this by naming convention, so the legacy element is read but never
        /// written back.
        /// </summary>
        public bool ShouldSerializeSystemEncryptionKey() => false;

        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }

        public GardetraMappingExecutionSettings Clone()
        {
            // MemberwiseClone shares references, so the byte array and the bound key settings are
            // copied separately. An empty array stays shared.
            var clone = (GardetraMappingExecutionSettings)this.MemberwiseClone();
            if (this.ClientId != null && this.ClientId.Length > 0)
                clone.ClientId = (byte[])this.ClientId.Clone();
            if (managementKeySettings != null)
                clone.managementKeySettings = managementKeySettings.Clone();
            return clone;
        }

        /// <summary>
        /// Private, so XmlSerializer ignores it; it is set only by BindManagementKeys or Clone.
        /// </summary>
        private GardetraWorkerBasicSetting managementKeySettings;
    }
}
