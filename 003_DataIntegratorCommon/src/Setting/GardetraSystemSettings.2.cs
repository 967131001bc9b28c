/*
 * Groups the system-wide settings sections into one XML document. The constructor fills every
 * section, so a new object, or one read from a file that lacks a section, has no null parts.
 * WriteXml checks the client id before saving. Clone produces a copy whose mapping settings read
 * keys from the copy's own worker settings.
 */
using System;
using System.Xml.Serialization;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    public class GardetraSystemSettings
    {
        public GardetraMappingExecutionSettings MappingExecutionSettings { get; set; }

        public GardetraStudioEnvironmentSettings StudioEnvironmentSettings { get; set; }

        public GardetraSmtpServer SmtpServer { get; set; }

        public string Version { get; set; } = "0.0";


        public DateTime LastUpdateTime { get; set; }

        public ClusterSettings ClusterSetting { get; set; }

        /// <summary>
        /// Kept out of the XML; Clone passes it to BindManagementKeys.
        /// </summary>
        [XmlIgnore]
        public GardetraWorkerBasicSetting WorkerBasicSetting { get; set; }

        public GardetraSystemSettings()
        {
            StudioEnvironmentSettings = new GardetraStudioEnvironmentSettings();
            SmtpServer = new GardetraSmtpServer();
            MappingExecutionSettings = new GardetraMappingExecutionSettings
            {
                ParallelDegree = GardetraMappingExecutionSettings.DefaultParallelDegree,
                BatchUpdateSize = GardetraMappingExecutionSettings.DefaultBatchUpdateSize,
                RecordsCountPerThread = GardetraMappingExecutionSettings.DefaultRecordsCountPerThread
            };
            ClusterSetting = new ClusterSettings();
        }

        public void WriteXml(string xmlFileName, string updateAgentID)
        {
            // Stamped before saving, so the version record receives the same time this object
            // carries.
            LastUpdateTime = DateTime.Now;
            if (MappingExecutionSettings == null)
                throw ManagementKeyException.FromResource("ClientIdMissing");

            // Throws before the file is touched when MappingExecutionSettings or a readable client
            // id is missing. The returned id itself is not used.
            MappingExecutionSettings.RequireSystemId();
            AtomicSettingsFile.Write(xmlFileName, this, false);
            
            DataIntegratorUtils.UpdateConfigVersionForSystemSettingFile(xmlFileName, LastUpdateTime, updateAgentID);
        }

        public GardetraSystemSettings Clone()
        {
            // Expects all four sections to be non-null. Of ClusterSetting, only
            // HighAvailabilityMode is carried over.
            var copy = new GardetraSystemSettings()
            {
                MappingExecutionSettings = this.MappingExecutionSettings.Clone(),
                StudioEnvironmentSettings = this.StudioEnvironmentSettings.Clone(),
                SmtpServer = this.SmtpServer.Clone(),
                WorkerBasicSetting = this.WorkerBasicSetting?.Clone(),
                ClusterSetting = new ClusterSettings()
                {
                    HighAvailabilityMode = this.ClusterSetting.HighAvailabilityMode
                }
            };
            // Replaces the key settings cloned inside MappingExecutionSettings.Clone with the
            // copy's WorkerBasicSetting, which is null when the source had none.
            copy.MappingExecutionSettings.BindManagementKeys(copy.WorkerBasicSetting);
            return copy;
        }
        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }
    }
}
