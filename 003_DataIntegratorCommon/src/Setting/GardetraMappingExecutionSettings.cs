/*
 * Holds execution tuning values and the encrypted client identifier for mapping runs. Each numeric
 * setting appears twice: once as the raw nullable or configurable value, and once as a getter that
 * substitutes a default when the raw value is missing or out of range. The identifier is stored
 * only in the ClientId byte array. When ClientIdProtection reports the array as protected, it is
 * read through the worker settings attached by BindManagementKeys; otherwise it is encrypted and
 * decrypted through EncryptionUtil with a built-in key pair. Binding must happen before a
 * protected ClientId is read, and Clone gives each copy its own array and its own clone of the
 * bound settings.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using System.Xml.Serialization;

namespace DataIntegratorCommon.Setting
{
   public class GardetraMappingExecutionSettings
   {
      /// <summary>
      /// Worker settings consulted only when ClientId is protected; null until BindManagementKeys
      /// is called.
      /// </summary>
      private GardetraWorkerBasicSetting managementKeySettings;

      /// <summary>
      /// Passed as the first key, with its reversed string as the second, both when writing and
      /// when reading an unprotected ClientId, so both directions must use the same pair.
      /// </summary>
      private static string SystemKey = "SYSTEM_KEY_PLACEHOLDER";

      #region 字段属性

      // ClientId是系统生成的，并不需要配置（请参考用户手册）。
      private string _SystemID = "";
      /// <summary>
      /// Backing field for SystemEncryptionKey; it never reaches the XML, see
      /// ShouldSerializeSystemEncryptionKey.
      /// </summary>
      private string _SystemEncryptionKey = "";

      public int? CommandTimeout { get; set; } = CommonConsts.DefaultCommandTimeout;

      public int? OdbcConnectionTimeout { get; set; } = CommonConsts.DefaultOdbcConnectionTimeout;
      public int? ApiMaxPages { get; set; } = CommonConsts.DefaultApiMaxPages;

      public const int DefaultParallelDegree = 4;
      public const int DefaultBatchUpdateSize = 32;
      public const int DefaultRecordsCountPerThread = 1000;
      #endregion

      #region 生成后的属性值

      public int ParallelDegree { get; set; }
      public int BatchUpdateSize { get; set; }
      public int RecordsCountPerThread { get; set; }

      /// <summary>
      /// A null or negative CommandTimeout falls back to CommonConsts.DefaultCommandTimeout, but
      /// zero is returned as is: -5 gives the default and 0 gives 0.
      /// </summary>
      public int GetCommandTimeout
      {
         get
         {
            try
            {
               return (CommandTimeout == null || CommandTimeout < 0) ? CommonConsts.DefaultCommandTimeout : (int)CommandTimeout;
            }
            catch
            {
               return CommonConsts.DefaultCommandTimeout;
            }
         }
      }
      public int GetApiMaxPage
      {
         get
         {
            try
            {
               return (ApiMaxPages == null || ApiMaxPages <= 0) ? DefaultRecordsCountPerThread : (int)ApiMaxPages;
            }
            catch
            {
               return DefaultRecordsCountPerThread;
            }
         }
      }
      /// <summary>
      /// Same rule as GetCommandTimeout: only null or negative values are replaced by the default,
      /// and zero is kept.
      /// </summary>
      public int GetOdbcConnectionTimeout
      {
         get
         {
            try
            {
               return (OdbcConnectionTimeout == null || OdbcConnectionTimeout < 0) ? CommonConsts.DefaultOdbcConnectionTimeout : (int)OdbcConnectionTimeout;
            }
            catch
            {
               return CommonConsts.DefaultOdbcConnectionTimeout;
            }
         }
      }

      /// <summary>
      /// Values of zero or less use DefaultParallelDegree, so ParallelDegree = 0 or -2 both run
      /// with 4; the two properties below follow the same pattern with 32 and 1000.
      /// </summary>
      public int ParallelDegreeExe
      {
         get
         {
            if (this.ParallelDegree <= 0)
            {
               return DefaultParallelDegree;
            }
            return this.ParallelDegree;
         }
      }

      public int BatchUpdateSizeExe
      {
         get
         {
            if (this.BatchUpdateSize <= 0)
            {
               return DefaultBatchUpdateSize;
            }
            return this.BatchUpdateSize;
         }
      }

      public int RecordsCountPerThreadExe
      {
         get
         {
            if (this.RecordsCountPerThread <= 0)
            {
               return DefaultRecordsCountPerThread;
            }
            return this.RecordsCountPerThread;
         }
      }

      #endregion

      #region 属性

      /// <summary>
      /// Only this encrypted form of the identifier is written to XML, as base64 text.
      /// </summary>
      [System.Xml.Serialization.XmlElement("ClientId", DataType = "base64Binary")]
      public byte[] ClientId { get; set; }

      /// <summary>
      /// Encrypts a plain identifier into ClientId. The call is refused with
      /// UseKeySettingsForClientId while the current ClientId is protected, so a protected id
      /// cannot be replaced through this path.
      /// </summary>
      public void SetSystemId(string value)
      {
         if (ClientIdProtection.IsProtected(ClientId))
         {
            throw ManagementKeyException.FromResource("UseKeySettingsForClientId");
         }

         this.ClientId = EncryptionUtil.SerializerBytes(value, SystemKey, DataIntegratorUtils.ReverseString(SystemKey));
      }

      /// <summary>
      /// Never throws for key errors on a protected id: a ManagementKeyException yields an empty
      /// string, which callers cannot tell apart from an empty id. Use RequireSystemId when the
      /// failure must surface.
      /// </summary>
      public string GetSystemId()
      {
         if (ClientIdProtection.IsProtected(ClientId))
         {
            try
            {
               return ClientIdProtection.Read(ClientId, managementKeySettings);
            }
            catch (ManagementKeyException)
            {
               return string.Empty;
            }
         }

         return EncryptionUtil.DeserializerBytes(this.ClientId, SystemKey, DataIntegratorUtils.ReverseString(SystemKey));
      }

      /// <summary>
      /// Must be called with the worker settings before a protected ClientId is read; the object is
      /// stored by reference.
      /// </summary>
      public void BindManagementKeys(GardetraWorkerBasicSetting settings)
      {
         this.managementKeySettings = settings;
      }

      /// <summary>
      /// Unlike GetSystemId, the protected branch calls ClientIdProtection.Read directly, so its
      /// ManagementKeyException propagates. Any empty result, including an unprotected id that
      /// decrypts to empty, raises ClientIdDecryptFailed.
      /// </summary>
      public string RequireSystemId()
      {
         string value = ClientIdProtection.IsProtected(ClientId)
            ? ClientIdProtection.Read(ClientId, managementKeySettings)
            : GetSystemId();

         if (string.IsNullOrEmpty(value))
         {
            throw ManagementKeyException.FromResource("ClientIdDecryptFailed");
         }

         return value;
      }

      /// <summary>
      /// Assigning a non-empty key also writes it into ClientId through SetSystemId, so the setter
      /// throws while ClientId is protected; null or empty only updates the field.
      /// </summary>
      public string SystemEncryptionKey { get { return _SystemEncryptionKey; } 
         set 
         { 
            _SystemEncryptionKey = value;
            if (!string.IsNullOrEmpty(value))
            {
               this.SetSystemId(value);
            }
         } 
      }
      /// <summary>
      /// XmlSerializer finds this method by its naming convention; returning false keeps the plain
      /// key out of the XML, so only the encrypted ClientId is saved.
      /// </summary>
      public bool ShouldSerializeSystemEncryptionKey()
      {
         return false;
      }

      #endregion

      //默认的构造函数
      public GardetraMappingExecutionSettings()
      {
      }

      public override string ToString()
      {
         return DataIntegratorUtils.ObjectToString(this);
      }

      /// <summary>
      /// MemberwiseClone copies the scalar settings. A non-empty ClientId array and the bound
      /// worker settings get their own copies, while a null or empty array stays shared.
      /// </summary>
      public GardetraMappingExecutionSettings Clone()
      {
         GardetraMappingExecutionSettings clone = (GardetraMappingExecutionSettings)this.MemberwiseClone();
         if (this.ClientId != null && this.ClientId.Length > 0)
         {
            clone.ClientId = (byte[])this.ClientId.Clone();
         }

         if (this.managementKeySettings != null)
         {
            clone.managementKeySettings = this.managementKeySettings.Clone();
         }

         return clone;
      }
   }
}
