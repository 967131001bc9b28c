/*
 * Holds the studio's language and font as XML-serializable strings, and since strings are
 * immutable, a shallow copy gives an independent clone.
 */
using System.Xml.Serialization;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    public class GardetraStudioEnvironmentSettings
    {
        public string Language { get; set; }

        public string Font { get; set; }

        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }

        public GardetraStudioEnvironmentSettings Clone()
        {
            return (GardetraStudioEnvironmentSettings)this.MemberwiseClone();
        }
    }
}
