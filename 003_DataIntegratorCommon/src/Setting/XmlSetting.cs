/*
 * Extends the file storage settings with XML-specific choices. These cover which element to read
 * rows from (by name, depth and path), whether to show attributes and parent node information, and
 * the paging mode. They also cover the root and table element names used when saving a file, and
 * the stored structure definition text.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using Newtonsoft.Json;
using System.Reflection.Emit;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// XML形式ファイル用の設定情報
    /// </summary>
    public class XmlSetting : FileStorageBaseSetting
    {
        /// <summary>
        /// シリアライズ用コンストラクタ
        /// </summary>
        public XmlSetting()
        {
        }

        /// <summary>DB内へ格納するXMLエレメント名</summary>
        public string SelectedXmlElementName { get; set; }

        /// <summary>要素名の深さ</summary>
        public int SelectedXmlElementDepth { get; set; }

        /// <summary>DB内へ格納するXMLエレメントのパス（ルートから / 区切り）</summary>
        public string SelectedXmlElementPath { get; set; }

        /// <summary>属性列を表示する</summary>
        public bool ShowAttributes { get; set; }

        /// <summary>親ノード情報</summary>
        public bool ShowParentNode { get; set; }

        /// <summary>ページング設定</summary>
        public CommonEnums.WebServiceApiPagingMode PagingMode { get; set; }

        /// <summary>ファイル格納ルート要素名</summary>
        public string SaveRootElementName { get; set; }

        /// <summary>ファイル格納エレメント名</summary>
        public string SaveTableElementName { get; set; }

        /// <summary>XML構造定義ファイル格納内容</summary>
        public string XmlStructureFileContent { get; set; }
        
        
        public override string ToString()
        {
            // With no element selected the setting is treated as empty and prints nothing, rather
            // than listing its properties.
            if (string.IsNullOrEmpty(this.SelectedXmlElementName))
            {
                return string.Empty;
            }
            else
            {
                return DataIntegratorUtils.ObjectToString(this);
            }
        }

        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製した新規オブジェクト</returns>
        public XmlSetting Clone()
        {
            // Shallow copy; the members declared here are strings, ints, bools and an enum, so the
            // copy shares nothing changeable from this class.
            return (XmlSetting)this.MemberwiseClone();
        }
    }
}
