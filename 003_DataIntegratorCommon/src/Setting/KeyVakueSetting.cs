/*
 * Holds one key and value string pair; Clone returns a memberwise copy.
 */
namespace DataIntegratorCommon.Setting
{
    public class KeyVakueSetting
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public KeyVakueSetting Clone()
        {
            return (KeyVakueSetting)this.MemberwiseClone();
        }
    }
}
