/*
 * Builds a MIME message from a MailMessageInfo and sends it over SMTP with MailKit, using the
 * sender, server and credentials in the system settings. SendMail splits the To and CC strings
 * with getAddressList and picks plain text or HTML for the body through the isHtml tag heuristic.
 * It attaches each listed file that exists, then hands the finished message to SendMailSync,
 * either inline or on a thread-pool task. SendMailSync opens a new SMTP connection for each
 * message, so no client state is shared between calls.
 */
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Common;

namespace DataIntegratorCommon.Utils
{
    public class MailUtils
    {
        /// <summary>
        /// メール送信を行う
        /// :isAsync 非同期処理を行うか指定（同期処理の方がエラーを検知可能）
        /// </summary>
        /// <param name="SystemSetting">送信先情報</param>
        /// <param name="mailMessage">メール情報</param>
        /// <returns>true/false</returns>
        public static bool SendMail(DataIntegratorCommon.Setting.GardetraSystemSettings SystemSetting, MailMessageInfo mailMessage, bool isAsync, ref string errMsg)
        {
            // Any exception thrown while building the message, or while sending in synchronous
            // mode, lands in the catch below, which fills errMsg with the exception text plus
            // mailMessage.ToInfoString() and returns false. A null MailTo or MailCC fails at
            // Replace and ends the same way.
            MimeMessage msg = new MimeMessage();

            try
            {
                msg.From.Add(new MailboxAddress(SystemSetting.SmtpServer.FromAddressDisplay, SystemSetting.SmtpServer.FromAddress));
                string mailTo = mailMessage.MailTo.Replace(" ", "");
                if (mailTo.Length > 0)
                {
                    foreach (string address in getAddressList(mailTo))
                    {
                        if (address.Length > 0) msg.To.Add(new MailboxAddress(address, address));
                    }
                }
                string mailCC = mailMessage.MailCC.Replace(" ", "");
                if (mailCC.Length > 0)
                {
                    mailCC = mailCC.Replace(" ", "");
                    foreach (string address in getAddressList(mailCC))
                    {
                        if (address.Length > 0) msg.Cc.Add(new MailboxAddress(address, address));
                    }
                }
                msg.Subject = mailMessage.MailSubject;
                
                var body = new Multipart();


                // メールボディ部作成 HTMLまたはプレーンテキスト
                MimeKit.Text.TextFormat format = MimeKit.Text.TextFormat.Plain;
                // The body is always a Multipart with this single TextPart first, whether or not
                // attachments follow.
                if (isHtml(mailMessage.MailBody))
                {
                    format = MimeKit.Text.TextFormat.Html;
                }
                // TextPartに本文を設定して
                MimeKit.TextPart textPart = new MimeKit.TextPart(format);
                textPart.Text = mailMessage.MailBody;
                body.Add(textPart);

                //添付ファイルの設定 複数ファイルに対応
                if (mailMessage.AttachmentFiles != null)
                {
                    for (int i = 0; i < mailMessage.AttachmentFiles.Count; i++)
                    {
                        string filePath = mailMessage.AttachmentFiles[i];
                        
                        // A listed path that does not exist is skipped without any error, so the
                        // mail still goes out with fewer attachments.
                        if (System.IO.File.Exists(filePath))
                        {
                            //ファイルを添付する
                            MimePart attachment = new MimePart(MimeTypes.GetMimeType(filePath));
                            using (System.IO.FileStream fileStream
                                = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                            {
                                //添付ファイルの内容の設定
                                byte[] fData = new byte[fileStream.Length];
                                // The file is copied into memory before its FileStream closes, so
                                // the MemoryStream given to MimeContent is still readable when the
                                // message is written out during sending.
                                fileStream.Read(fData, 0, fData.Length);
                                fileStream.Close();
                                System.IO.Stream insertFileSt = new System.IO.MemoryStream(fData);
                                attachment.Content = new MimeKit.MimeContent(insertFileSt, ContentEncoding.Default);

                                //添付ファイルのC-Dispositionの設定
                                attachment.ContentDisposition = new ContentDisposition();

                                //添付ファイルのContent-Transfer-Encodingの設定
                                attachment.ContentTransferEncoding = ContentEncoding.Base64;

                                //添付ファイルのファイル名の設定
                                attachment.FileName = System.IO.Path.GetFileName(filePath);

                                body.Add(attachment);
                            }
                        }
                    }
                }

                msg.Body = body;

                // With isAsync the task is started and not awaited, so true is returned once it is
                // queued, and anything thrown inside SendMailSync never reaches errMsg or the
                // return value.
                if (isAsync)
                {
                    Task.Run(() => SendMailSync(SystemSetting, msg));        // 非同期実行
                }
                else
                {
                    SendMailSync(SystemSetting, msg);                        //　同期実行
                }

                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message + mailMessage.ToInfoString();
                return false;
            }
        }
        /// <summary>
        /// Connects, optionally authenticates, sends and disconnects on one new SmtpClient. Every
        /// exception propagates to the caller, which in synchronous mode is SendMail's catch.
        /// </summary>
        private static void SendMailSync(GardetraSystemSettings SystemSetting, MimeMessage msg )
        {
            using (SmtpClient client = new SmtpClient())
            {
                client.Connect(SystemSetting.SmtpServer.SmtpHost, SystemSetting.SmtpServer.SmtpPort, SystemSetting.SmtpServer.SecureSocketOptions);
                // Authentication happens only when a user name is configured. The password comes
                // from GetPassword with the system id from MappingExecutionSettings, and the
                // credentials are encoded as UTF-8.
                if (!string.IsNullOrEmpty(SystemSetting.SmtpServer.SmtpUser))
                {
                    client.Authenticate(System.Text.Encoding.UTF8, SystemSetting.SmtpServer.SmtpUser, SystemSetting.SmtpServer.GetPassword(SystemSetting.MappingExecutionSettings.GetSystemId()));
                }
                client.Send(msg);
                client.Disconnect(true);
            }
        }
        /// <summary>
        /// HTML判定を行う
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static bool isHtml(string input)
        {
            // 一般的な HTML タグ（許可リスト）
            string[] htmlTags = new[]
            {
                "html", "head", "body", "title", "p", "br", "div", "span", "a", "img",
                "hr", "h1","h2","h3","h4","h5","h6","ul","ol","li","table","thead","tbody","tfoot","tr","th","td",
                "strong","em","b","i","u","small","sup","sub","pre","code","style","script","link","meta"
            };

            // 開始タグ（属性の有無にかかわらず）／終了タグ
            Regex openTagRegex = new Regex(@"<([A-Za-z][A-Za-z0-9]*)\b[^>]*>", RegexOptions.Compiled);
            Regex closeTagRegex = new Regex(@"</\s*([A-Za-z][A-Za-z0-9]*)\s*>", RegexOptions.Compiled);

            // Null, empty or whitespace-only bodies are sent as plain text.
            if (string.IsNullOrWhiteSpace(input))
                return false;

            string s = input.Trim();

            // Worked cases: "<p>Hi</p>" finds the known tag p and returns true. "Hello <world>"
            // finds one unknown open tag and a single '<', so every rule fails and it stays plain
            // text. "a < b" matches no tag because a letter must follow '<'.
            int openCount = 0;
            int closeCount = 0;
            int matchedKnown = 0;

            // 開始タグを検査
            foreach (Match m in openTagRegex.Matches(s))
            {
                openCount++;
                // Names are lowercased so <BR> and <br> both count as the known tag br.
                string tag = m.Groups[1].Value.ToLowerInvariant();
                if (Array.IndexOf(htmlTags, tag) >= 0) matchedKnown++;
            }

            // 終了タグを検査
            foreach (Match m in closeTagRegex.Matches(s))
            {
                closeCount++;
                string tag = m.Groups[1].Value.ToLowerInvariant();
                if (Array.IndexOf(htmlTags, tag) >= 0) matchedKnown++;
            }

            // 単純タグ数（<を数える）
            int rawAngles = 0;
            // Counts every '<', including ones that are not part of a tag, for the third rule
            // below.
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '<') rawAngles++;

            // 判定ルール（調整可能）
            // - 一般的な HTML タグを1つ以上見つける => HTML と判定
            // - または開始or終了タグが3つ以上 => HTML と判定
            // - または小なり記号が3つ以上あり、かつタグパターンが何かしら見つかる => HTML と判定
            return (matchedKnown >= 1)
                || (openCount + closeCount >= 3)
                || (rawAngles >= 3 && (openCount + closeCount >= 1));
        }

        /// <summary>
        /// 入力されているメールアドレスから、アドレスの配列を取得する
        /// </summary>
        /// <param name="mailAddress">CSV形式のメールアドレス群</param>
        /// <returns>メールアドレス配列</returns>
        public static string[] getAddressList(string mailAddress)
        {
            // Commas and semicolons both separate addresses. Empty entries stay in the result and
            // the caller skips them.
            return mailAddress.Split(new char[] { ',', ';' });
        }
    }
}
