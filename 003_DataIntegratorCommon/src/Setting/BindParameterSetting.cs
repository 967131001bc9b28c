/*
 * Describes one bind parameter: its source column, parameter name and type text, and a clause
 * target that defaults to 1; the strings start empty rather than null, and Clone copies
 * memberwise.
 */
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    // バインドパラメータの基底設定クラス
    public class BindParameterSetting
    {
        public string SourceColumnName { get; set; } = "";
        public string ParameterName { get; set; } = "";
        public string ParameterType { get; set; } = "";
        public int BindTarget { get; set; } = 1; // 1: WHERE, 2: HAVING

        public BindParameterSetting Clone()
        {
            return (BindParameterSetting)this.MemberwiseClone();
        }
    }
}
