/*
 * Records a version ID with the agent that updated it; the constructor starts the agent as empty
 * and the inherited LastUpdateTime at DateTime.MinValue, and the display and value texts are
 * empty.
 */
using System;

namespace DataIntegratorCommon.Setting
{
    public class UpdateConfigVersionSetting: GardetraSettings
    {
        public string VersionId { get; set; }
        public string UpdateAgentId { get; set; }

        public UpdateConfigVersionSetting()
        {
            UpdateAgentId = "";
            LastUpdateTime = DateTime.MinValue;
        }

        public override string GetDisplayText()
        {
            return "";
        }

        public override string GetValueText()
        {
            return "";
        }
    }
}
