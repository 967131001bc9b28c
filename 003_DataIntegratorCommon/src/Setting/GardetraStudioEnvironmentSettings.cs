/*
 * Holds the studio's language and font preferences, which ToString formats through
 * DataIntegratorUtils; Clone copies them shallowly, which fully separates the copy because both
 * values are strings.
 */
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
   

   public class GardetraStudioEnvironmentSettings
   {
      ///首先，如果这个值不存在，GARDETRA Studio按照系统的默认语言种类显示
      ///
      public string Language
      {
         get;
         set;
      }

      /// <summary>
      /// 界面上的显示字体
      /// </summary>
      public string Font
      {
         get;
         set;
      }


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
