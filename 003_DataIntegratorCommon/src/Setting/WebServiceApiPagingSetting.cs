using DataIntegratorCommon.Common;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// Web サービス API ページング 設定クラス
    /// </summary>
    public sealed class WebServiceApiPagingSetting
    {
        /// <summary>ページング方式</summary>
        public CommonEnums.WebServiceApiPagingMode PagingMode { get; set; }

        /// <summary>ページサイズ</summary>
        public int? PageSize { get; set; }

        /// <summary>ページ番号パラメータ名</summary>
        public string PageParamName { get; set; }

        /// <summary>オフセットパラメータ名</summary>
        public string OffsetParamName { get; set; }

        /// <summary>件数上限パラメータ名</summary>
        public string LimitParamName { get; set; }

        /// <summary>次ページ情報の取得元</summary>
        public CommonEnums.WebServiceApiNextSource NextSource { get; set; }

        /// <summary>次ページ情報のヘッダー名</summary>
        public string NextHeaderName { get; set; }

        /// <summary>次ページリンクの XMLエレメント名</summary>
        public string NextLinkXmlElementName { get; set; }

        /// <summary>次ページリンクの XMLエレメントの深さ</summary>
        public int NextLinkXmlElementDepth { get; set; }

        /// <summary>次ページカーソルの XMLエレメント名</summary>
        public string NextCursorXmlElementName { get; set; }

        /// <summary>次ページカーソルの XMLエレメントの深さ</summary>
        public int NextCursorXmlElementDepth { get; set; }

        /// <summary>カーソルパラメータ名</summary>
        public string CursorParamName { get; set; }
    }
}
