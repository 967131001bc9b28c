/*
 * Describes one outgoing web request: headers, HTTP method (GET by default), paging settings and
 * how the body is produced. SetTextForSent builds the body into a private field that
 * BodyTextForSent exposes, so it has to run before the body is read. A Text body comes from
 * BodyText after placeholder evaluation, and a DbSelect body comes from the rows a SQL query
 * returns on a listed connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// Web リクエスト 設定クラス
    /// </summary>
    public class WebRequestSetting
    {
        /// <summary>接続ID</summary>
        public string ConnectionID { get; set; }

        /// <summary>リクエストヘッダー一覧</summary>
        public List<KeyVakueSetting> Headers { get; set; } = new List<KeyVakueSetting>();

        /// <summary>リクエストボディの種別</summary>
        public CommonEnums.WebRequestBodyType RequestBodyType { get; set; } = CommonEnums.WebRequestBodyType.Unknown;

        /// <summary>リクエストボディ テキスト</summary>
        public string BodyText { get; set; } = string.Empty;

        /// <summary>リクエストボディ生成用 SQLテキスト</summary>
        public string SqlText { get; set; } = string.Empty;

        /// <summary>送信用ボディテキスト</summary>
        private string _BodyTextForSent = string.Empty;

        /// <summary>ページング設定</summary>
        public WebServiceApiPagingSetting PagingSetting = new WebServiceApiPagingSetting();

        /// <summary>HTTP メソッド</summary>
        public string Method { get; set; } = "GET";

        /// <summary>
        /// 送信用ボディテキストを作成
        /// </summary>
        /// <param name="lstConnnectionSetting">接続設定リスト</param>
        /// <param name="SystemSetting">システム設定</param>
        public void SetTextForSent(List<ConnectionTaskSetting> lstConnnectionSetting, GardetraSystemSettings SystemSetting)
        {
            // Same as the three-argument form, with no watermark context passed on to
            // EvaluateAndReplace.
            SetTextForSent(lstConnnectionSetting, SystemSetting, null);
        }

        /// <summary>
        /// 送信用ボディテキストを作成
        /// </summary>
        /// <param name="lstConnnectionSetting">接続設定リスト</param>
        /// <param name="SystemSetting">システム設定</param>
        /// <param name="context">ウォーターマーク情報</param>
        public void SetTextForSent(List<ConnectionTaskSetting> lstConnnectionSetting, GardetraSystemSettings SystemSetting, WebApiWatermarkContext context)
        {
            // For Text bodies, BodyText goes through EvaluateAndReplace with the context, which is
            // null when the two-argument overload was used.
            if (RequestBodyType == CommonEnums.WebRequestBodyType.Text)
            {
                _BodyTextForSent = DataIntegratorUtils.EvaluateAndReplace(BodyText, context);
                return;
            }

            // A body type other than Text and DbSelect falls past this block, leaving the previous
            // body text, initially empty, in place.
            if (RequestBodyType == CommonEnums.WebRequestBodyType.DbSelect)
            {
                var bodyBuilder = new StringBuilder();
                // The connection is picked from the list by ConnectionID; List.Find takes the
                // first match.
                ConnectionTaskSetting connectionSetting = lstConnnectionSetting.Find(n => n.ConnectionID == ConnectionID);
                var connectionTask = new ConnectionTask(connectionSetting, SystemSetting);
                var dataSet = new DataSet();
                int rowCount = 0;

                // rowCount comes back from SelectData and decides whether any rows are read; only
                // the first table of the DataSet is used.
                connectionTask.DbAccess.SelectData(SqlText, dataSet, ref rowCount);

                if (rowCount > 0)
                {
                    DataTable table = dataSet.Tables[0];
                    foreach (DataRow row in table.Rows)
                    {
                        foreach (DataColumn column in table.Columns)
                        {
                            // Non-null column values are joined with no separator and each row
                            // ends with Environment.NewLine, while null and DBNull values are
                            // skipped. For example, rows ("A", DBNull, 3) and ("B", "x", null)
                            // give the body "A3", newline, "Bx", newline.
                            if (!DataIntegratorUtils.IsNullOrDBNull(row[column]))
                            {
                                bodyBuilder.Append(row[column].ToString());
                            }
                        }
                        bodyBuilder.Append(Environment.NewLine);
                    }
                }

                // With no rows, the DbSelect body becomes an empty string.
                _BodyTextForSent = bodyBuilder.ToString();
            }
        }

        /// <summary>送信用ボディテキスト</summary>
        public string BodyTextForSent
        {
            // Empty until SetTextForSent has produced a body; it is not rebuilt when BodyText or
            // SqlText change later.
            get { return _BodyTextForSent; }
        }

        /// <summary>
        /// ToString関数
        /// </summary>
        /// <returns>プロパティ値の文字列表現</returns>
        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }

        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製した新規オブジェクト</returns>
        public WebRequestSetting Clone()
        {
            var result = (WebRequestSetting)MemberwiseClone();

            // Headers are cloned item by item into a new list, and a null list becomes empty, so
            // header edits on the copy do not reach the original.
            result.Headers = Headers != null ? new List<KeyVakueSetting>(Headers.Select(h => h.Clone())) : new List<KeyVakueSetting>();

            return result;
        }
    }
}
