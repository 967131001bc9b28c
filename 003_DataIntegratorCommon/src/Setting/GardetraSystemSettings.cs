/*
 * Root system configuration that groups execution, display, SMTP and cluster settings and saves
 * them as one file. The constructor fills every child with defaults. WriteXml refuses to save
 * unless the client id can be recovered, and Clone rebuilds the children and rebinds the
 * management keys. WorkerBasicSetting is excluded from XML, so it is null after loading until the
 * caller sets it and binds it to MappingExecutionSettings.
 */
using DataIntegratorCommon.Utils;
using System;
using System.Xml.Serialization;

namespace DataIntegratorCommon.Setting
{
   /// <summary>
   /// ETL工具的系统配置文件
   /// </summary>
   public class GardetraSystemSettings
   {
      public GardetraMappingExecutionSettings MappingExecutionSettings { get; set; }//标准执行配置
      public String Version { get; set; } = "0.0";                                 //系统配置的版本信息
      public GardetraStudioEnvironmentSettings StudioEnvironmentSettings { get; set; }  //显示设置
      public GardetraSmtpServer SmtpServer { get; set; }                                //SMTP服务器设置
      public DateTime LastUpdateTime { get; set; }                                 //系统最后更新的时间
      public ClusterSettings ClusterSetting { get; set; }                    //集群服务的设置

      [System.Xml.Serialization.XmlIgnoreAttribute]
      public GardetraWorkerBasicSetting WorkerBasicSetting { get; set; }
      /// <summary>
      /// XmlSerializer runs this constructor, so children absent from the file keep these defaults:
      /// parallel degree 4, batch size 32 and 1000 records per thread.
      /// </summary>
      public GardetraSystemSettings()
      {
         this.StudioEnvironmentSettings = new GardetraStudioEnvironmentSettings();
         this.SmtpServer = new GardetraSmtpServer();
         this.MappingExecutionSettings = new GardetraMappingExecutionSettings()
         {
            ParallelDegree = GardetraMappingExecutionSettings.DefaultParallelDegree,
            BatchUpdateSize = GardetraMappingExecutionSettings.DefaultBatchUpdateSize,
            RecordsCountPerThread = GardetraMappingExecutionSettings.DefaultRecordsCountPerThread
         };

         this.ClusterSetting = new ClusterSettings()
         {
         };
      }
      /// <summary>
      /// RequireSystemId throws if the client id is empty or cannot be decrypted, so no file is
      /// written without a usable id; LastUpdateTime is stamped before that check.
      /// </summary>
      public void WriteXml(string xmlFileName, string updateAgentID)
      {
         this.LastUpdateTime = DateTime.Now;
         if (MappingExecutionSettings == null)
         {
            throw ManagementKeyException.FromResource("ClientIdMissing");
         }
         MappingExecutionSettings.RequireSystemId();
         AtomicSettingsFile.Write(xmlFileName, this, false);
         // The version record gets the same timestamp that was just written into the file.
         DataIntegratorUtils.UpdateConfigVersionForSystemSettingFile(xmlFileName, this.LastUpdateTime, updateAgentID);
      }
      /// <summary>
      /// ClusterSetting is rebuilt carrying only HighAvailabilityMode; its other values take
      /// ClusterSettings defaults. The last step binds the cloned mapping settings to the cloned
      /// worker setting, replacing the binding copied by MappingExecutionSettings.Clone; a null
      /// WorkerBasicSetting binds null.
      /// </summary>
      public GardetraSystemSettings Clone()
      {
         GardetraSystemSettings clone = new GardetraSystemSettings();
         clone.MappingExecutionSettings = this.MappingExecutionSettings.Clone();
         clone.StudioEnvironmentSettings = this.StudioEnvironmentSettings.Clone();
         clone.SmtpServer = this.SmtpServer.Clone();
         clone.WorkerBasicSetting = this.WorkerBasicSetting?.Clone();
         clone.ClusterSetting = new ClusterSettings()
         {
            HighAvailabilityMode = this.ClusterSetting.HighAvailabilityMode,
         };
         clone.MappingExecutionSettings.BindManagementKeys(clone.WorkerBasicSetting);

         return clone;
      }
      public override string ToString()
      {
         return DataIntegratorUtils.ObjectToString(this);
      }
   }
}
