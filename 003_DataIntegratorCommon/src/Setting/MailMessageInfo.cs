/*
 * Holds the addresses, subject, body and attachment file names of one mail. The parameterless
 * constructor leaves everything except AttachmentFiles null. ToInfoString gives a short line
 * without the body or attachments, and Clone gives a copy with its own attachment list.
 */
using System.Collections.Generic;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// メール 送付配布先の設定情報
    /// </summary>
    public class MailMessageInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MailMessageInfo()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mailTo">メール宛先</param>
        /// <param name="mailCC">メールCC宛先</param>
        /// <param name="mailSubject">メール サブジェクト</param>
        /// <param name="mailBody">メール ボディー</param>
        public MailMessageInfo(string mailTo, string mailCC, string mailSubject, string mailBody)
        {
            // Attachments are not taken here; AttachmentFiles starts as an empty list from its
            // initializer.
            MailTo = mailTo;
            MailCC = mailCC;
            MailSubject = mailSubject;
            MailBody = mailBody;
        }

        /// <summary>メール宛先</summary>
        public string MailTo { get; set; }

        /// <summary>メールCC宛先</summary>
        public string MailCC { get; set; }

        /// <summary>メール サブジェクト</summary>
        public string MailSubject { get; set; }

        /// <summary>メール ボディー</summary>
        public string MailBody { get; set; }

        /// <summary>任意の添付ファイル名</summary>
        public List<string> AttachmentFiles { get; set; } = new List<string>();

        /// <summary>
        /// ToString関数
        /// </summary>
        /// <returns>プロパティ値の文字列表現</returns>
        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }

        /// <summary>
        /// ToInfoString関数
        /// </summary>
        /// <returns>プロパティ値の文字列表現</returns>
        public string ToInfoString()
        {
            // Only MailTo, MailCC and MailSubject appear; string.Format turns null values into
            // empty text.
            return string.Format("MailTo:{0} MailCC:{1} MailSubject{2}", MailTo, MailCC, MailSubject);
        }

        /// <summary>
        /// Clone関数
        /// </summary>
        /// <returns>複製されたMailMessageInfo</returns>
        public MailMessageInfo Clone()
        {
            var result = (MailMessageInfo)MemberwiseClone();

            // A fresh list is made even when the source list is null, so a clone's AttachmentFiles
            // is never null, and adding files to the copy does not change the original.
            result.AttachmentFiles = AttachmentFiles == null ? new List<string>() : new List<string>(AttachmentFiles);

            return result;
        }
    }
}
