/*
 * Holds an element selection (name, depth, path), two display flags, an output root key name and
 * structure file content; Clone copies memberwise.
 */
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    public class JsonSetting : FileStorageBaseSetting
    {

        public string SelectedXmlElementName { get; set; }
        public int SelectedXmlElementDepth { get; set; }
        public string SelectedXmlElementPath { get; set; }
        public bool ShowAttributes { get; set; }
        public bool ShowParentNode { get; set; }
        public string SaveRootKeyName { get; set; }
        public string JsonStructureFileContent { get; set; }



        /// <summary>
        /// With no element name set this returns an empty string, so an unconfigured setting prints
        /// as nothing; otherwise the whole object goes through ObjectToString.
        /// </summary>
        public override string ToString()
        {
            if( string.IsNullOrEmpty(SelectedXmlElementName) )
            {
                return string.Empty;
            }

            return DataIntegratorUtils.ObjectToString(this);
        }

        public JsonSetting Clone()
        {
            return (JsonSetting)this.MemberwiseClone();
        }

    }
 
}
