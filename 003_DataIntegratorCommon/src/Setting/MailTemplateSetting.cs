/*
 * Names a reusable mail. It holds an ID and a name, flags for the run outcomes it is sent for
 * (success, warning, error), and the MailMessageInfo it carries.
 * TableMappingCustomProcessor.GetMailMessage looks templates up by MailTemplateId.
 */
using System.Xml.Serialization;
using DataIntegratorCommon.Utils;
using DataIntegratorCommon.Common;
using DataIntegratorCommon;

namespace DataIntegratorCommon.Setting
{
    public class MailTemplateSetting : GardetraSettings
    {
        /// <summary>メールテンプレートID</summary>
        public string MailTemplateId { get; set; }

        /// <summary>メールテンプレート 名称</summary>
        public string MailTemplateName { get; set; }

        /// <summary>実行成功時の送付対象</summary>
        public bool IsInfoTarget { get; set; }

        /// <summary>警告通知時の送付対象</summary>
        public bool IsWarningTarget { get; set; }

        /// <summary>実行失敗時の送付対象</summary>
        public bool IsErrorTarget { get; set; }

        /// <summary>送付先情報</summary>
        public MailMessageInfo MailMessage { get; set; } = new MailMessageInfo();

        /// <summary>
        /// ユーザー自析可能な名称を取得
        /// </summary>
        /// <returns>ユーザー が解析可能な名称</returns>
        public override string GetDisplayText()
        {
            return this.MailTemplateName;
        }

        /// <summary>
        /// 実際の値に対する名称を取得
        /// </summary>
        /// <returns>名称</returns>
        public override string GetValueText()
        {
            return this.MailTemplateId;
        }

        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製した新規オブジェクト</returns>
        public MailTemplateSetting Clone()
        {
            // Shallow copy: the clone and this template share the same MailMessage object, so
            // callers that need to edit it must clone it again, as GetMailMessage does.
            return (MailTemplateSetting)this.MemberwiseClone();
        }
    }
}
