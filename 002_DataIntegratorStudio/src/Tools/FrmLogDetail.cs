/*
 * Shows one run log in two forms: plain text in txtLogDetail and an HTML report in webBrowser1,
 * both rebuilt each time OperationLog is assigned. makeHtml builds a style block, a summary table
 * of schedule, mapping, agent, times and status, and then one row per operation, with shading and
 * error highlighting chosen per row. The form is meant to be reused: closing only hides it, and a
 * timer hides it once it loses activation after having been active.
 */
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using System;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace DataIntegratorStudio.Tools
{
    /// <summary>
    /// 機能名: FrmLogDetail
    /// 
    /// [Summary]
    /// ログ詳細画面      
    /// 
    /// [Note]
    /// </summary>
    public partial class FrmLogDetail : Form
    {
        #region プロパティ

        /// <summary>
        /// ログ情報
        /// </summary>
        public OperationLogs OperationLog { set { SetOperationLog(value); } }

        /// <summary>
        /// 表示してから一度アクティブになったか
        /// </summary>
        private bool wasActive;

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmLogDetail()
        {
            InitializeComponent();
            IniComponentsValue();
            // Set after the default form settings, so this start position is the one that applies.
            StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultForm(this,false);
        }

        #endregion コンストラクタ

        #region プライベート関数

        /// <summary>
        /// ログ情報設定
        /// </summary>
        /// <param name="log"></param>
        private void SetOperationLog(OperationLogs log)
        {
            // Reset on each new log so the timer waits for this showing to become active before it
            // will hide the form.
            wasActive = false;

            txtLogDetail.Text = "";
            // Each entry becomes four lines: time, operation, message and error message. An empty
            // error still adds its line break.
            for (int i = 0; i < log.OperationList.Count;i++)
            {
                txtLogDetail.AppendText(
                    log.OperationList[i].OperationTime.ToString() + Environment.NewLine +
                    log.OperationList[i].Operation.ToString() + Environment.NewLine +
                    log.OperationList[i].Message + Environment.NewLine +
                    log.OperationList[i].ErrorMessage + Environment.NewLine);
            }

            var html = makeHtml(log);
            // The browser receives the HTML as one string; nothing is loaded from a file.
            StudioUtils.navigeteHtml(webBrowser1, html);
            
        }

        
        private string makeHtml(OperationLogs log)
        {
            StringBuilder sb = new StringBuilder();
            string body = string.Empty;

            sb.AppendLine("<html>" + Environment.NewLine);
            sb.AppendLine("<head>" + Environment.NewLine);
            sb.AppendLine("<style type=\"text/css\">" + Environment.NewLine);
            sb.AppendLine("<!--" + Environment.NewLine);

            //フォント名設定
            string strFontName = StudioUtils.GetFontName();
            // With no configured font name the style block sets no font family, and the browser
            // default applies.
            if (!string.IsNullOrEmpty(strFontName))
            {
                sb.AppendLine(" html, body { " + Environment.NewLine);
                sb.AppendLine("     font-family: \"" + strFontName + "\", sans-serif;" + Environment.NewLine);
                sb.AppendLine(" }" + Environment.NewLine);
            }

            sb.AppendLine("table.list {" + Environment.NewLine);
            sb.AppendLine("  width: 100%;" + Environment.NewLine);
            sb.AppendLine("  background-color: #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("  position: relative;" + Environment.NewLine);
            sb.AppendLine("  border-collapse:collapse; border-spacing:1px;border:1px solid #e5e5e5;" + Environment.NewLine);
            sb.AppendLine("  font-size: 1em;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);
            sb.AppendLine("table.list th {" + Environment.NewLine);
            sb.AppendLine("  padding:6px 10px;" + Environment.NewLine);
            sb.AppendLine("  font-weight: bold;" + Environment.NewLine);
            sb.AppendLine(" background-color: #4682b4;" + Environment.NewLine);
            sb.AppendLine(" color: #ffffff;" + Environment.NewLine);
            sb.AppendLine(" position: sticky;" + Environment.NewLine);
            sb.AppendLine("  top: 0;" + Environment.NewLine); //ヘッダー固定
            sb.AppendLine(" border:1px solid #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);
            sb.AppendLine("table.list td {" + Environment.NewLine);
            sb.AppendLine("  padding: 4px 10px;" + Environment.NewLine);
            sb.AppendLine("background-color: #f5fffa;" + Environment.NewLine);
            sb.AppendLine(" border:1px solid #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);
            sb.AppendLine("table.list td.even {" + Environment.NewLine);
            sb.AppendLine("background-color: #ffffff;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);
            sb.AppendLine("table.list td.emphasis {" + Environment.NewLine);
            sb.AppendLine(" background-color: #d4effa;" + Environment.NewLine);
            sb.AppendLine(" font-weight: bold;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);
            sb.AppendLine(".error { background-color: #fffacd; Color:red;}" + Environment.NewLine);
            sb.AppendLine("-->" + Environment.NewLine);
            sb.AppendLine("</style>" + Environment.NewLine);
            sb.AppendLine("</head>" + Environment.NewLine);
            // Returning false from oncontextmenu stops the browser's right-click menu inside the
            // report.
            sb.AppendLine("<body oncontextmenu=\"return false; \">" + Environment.NewLine);


            sb.AppendLine("<table class=\"list\">" + Environment.NewLine);
            
            #region スケジュール情報

            // Each row holds three header and value pairs. Values are HTML-encoded, while the
            // header labels are fixed text.
            body = "<tr><th>{0}</th><td>{1}</td><th>{2}</th><td>{3}</td><th>{4}</th><td>{5}</td></tr>";

            sb.AppendLine(string.Format(body,"Scheduler Name",HttpUtility.HtmlEncode(log.ScheduleName),
                                            "Mapping Name",HttpUtility.HtmlEncode(log.MappingName),
                                            "Agent Name",HttpUtility.HtmlEncode(log.AgentName)) + Environment.NewLine);
            
            sb.AppendLine(string.Format(body, 
                                            "Start Time",     HttpUtility.HtmlEncode(log.StartTime.ToString()), 
                                            "End Time",HttpUtility.HtmlEncode(log.EndTime.ToString()), 
                                            "Status",HttpUtility.HtmlEncode(log.Status.ToString())) + Environment.NewLine);
            
            sb.AppendLine("</table>" + Environment.NewLine);
            #endregion

            #region ログ情報
            sb.AppendLine("<table class=\"list\">" + Environment.NewLine);

            // The thead row is the one that stays on top through the sticky th style while the
            // body scrolls.
            sb.AppendLine("<thead><tr><th>Date Time</th><th>Operation</th><th>Info</th><th>Detail</th></tr></thead><tbody>" + Environment.NewLine);

            for (int i = 0; i < log.OperationList.Count; i++)
            {

                // Rows at indexes 0, 2 and 4 take the even class, the others keep the default td
                // colour.
                body = "<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>";
                
                //行ごとに色を変化させる
                if (i % 2 == 0)
                {
                    body = "<tr><td class=\"even\">{0}</td><td class=\"even\">{1}</td><td class=\"even\">{2}</td><td class=\"even\">{3}</td></tr>";
                }

                //操作が開始と完了する行は強調表現に 
                if (log.OperationList[i].Operation == OperationFlag.Operation ||
                    log.OperationList[i].Operation == OperationFlag.MappingTask)
                {
                    // Checked after the parity choice, so Operation and MappingTask rows are
                    // emphasised whatever their index.
                    body = "<tr><td class=\"emphasis\">{0}</td><td class=\"emphasis\">{1}</td><td class=\"emphasis\">{2}</td><td class=\"emphasis\">{3}</td></tr>";
                }

                // Encoded before any markup is added, so only the br and span tags built below
                // reach the page as HTML.
                string detailMessage = HttpUtility.HtmlEncode(log.OperationList[i].DetailMessage);
                if (!string.IsNullOrEmpty(log.OperationList[i].ErrorMessage))
                {
                    if (!string.IsNullOrEmpty(detailMessage))
                    {
                        detailMessage = detailMessage + "<br />";
                    }

                    // Example: detail "a" with error "x<y" becomes "a<br /><span class="error"
                    // >x&lt;y</span><br />". An empty detail drops the leading br.
                    detailMessage = detailMessage + "<span class=\"error\" >" + HttpUtility.HtmlEncode(log.OperationList[i].ErrorMessage) + "</span><br />";
                }

                //エラーの場合は
                string message = log.OperationList[i].Message;
                // Message is compared with the enum name as text, so only an exact "Failed" is
                // shown in red (the worker writes no cancelled status).
                if (message == OperationStatus.Failed.ToString())
                {
                    message = "<span class=\"error\" >" + HttpUtility.HtmlEncode(message) + "</span><br />";
                }
                else
                {
                    // Encoding happens before ReplaceNewLinesWithBr, so the br tags it inserts are
                    // not escaped while any markup in the text is.
                    message = HttpUtility.HtmlEncode(message);
                }

                //行じゃなくて、それぞれ文字コードを変換する

                sb.AppendLine(string.Format(body, log.OperationList[i].OperationTime.ToString(),
                                                    log.OperationList[i].Operation,
                                                    ReplaceNewLinesWithBr(message),
                                                    ReplaceNewLinesWithBr(detailMessage)) +
                                                                    Environment.NewLine);
            }
            sb.AppendLine("</tbody></table>" + Environment.NewLine);
            #endregion





            sb.AppendLine("</body>" + Environment.NewLine);
            sb.AppendLine("</html>" + Environment.NewLine);
            return sb.ToString();
        }

        /// <summary>
        /// Returns null or empty input unchanged. Other text gets a br tag for each line break and
        /// keeps everything else as it was.
        /// </summary>
        public static string ReplaceNewLinesWithBr(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            // CRLF is replaced first so that "a\r\nb" becomes "a<br />b" with no stray carriage
            // return. A lone \r is left as it is.
            return input.Replace("\r\n", "<br />").Replace("\n", "<br />");
        }

        #endregion

        private void FrmLogDetail_FormClosing(object sender, FormClosingEventArgs e)
        {
            base.Hide();
            // Cancelling the close keeps the instance alive, so it can be given a new OperationLog
            // and shown again.
            e.Cancel = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The window hides once it is no longer the active form. ActiveForm is also null when
            // the application itself loses focus.
            // ウィンドウマネージャの無い X (xvfb-run) では Show だけではアクティブにならないので、一度アクティブになってから隠す
            if (ActiveForm == this)
            {
                // Hiding is armed only after the form has been active at least once, so a form
                // that was just shown and not yet activated is not hidden straight away.
                wasActive = true;
            }
            else if (wasActive)
            {
                wasActive = false;
                // Clearing the flag first means the next showing must become active again before
                // the timer can hide it.
                base.Hide();
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
