/*
 * Collects app-wide values for the studio: the system name, the default cap on rows shown in a
 * data view, the cap on a kept file list, a detail row height, a set of UI colors and a culture
 * name. The colors are public static fields, not const, because Color is a struct with no
 * compile-time constant form. Any code can therefore reassign them, and the change is seen
 * everywhere they are read.
 */
using System;
using System.Drawing;

namespace DataIntegratorStudio.Common
{
    /// <summary>
    /// Const値定義
    /// </summary>
    public class StudioConsts
    {
        /// <summary>
        /// システム名
        /// </summary>
        public const string SystemName = "Simple data integrator";

        /// <summary>
        /// データ表示時の最大表示行数（初期値）
        /// </summary>
        public const int DefaultViewDataMaxRows = 200;

        /// <summary>
        /// ファイル一覧 保持上限
        /// </summary>
        public const int FileListMaxCount = 30;

        /// <summary>
        /// 行の高さ
        /// </summary>
        public const int DetailRowTemplateHeight = 32;

        // 色定義
        public static Color ColorConnection = Color.FromArgb(232, 242, 255);
        public static Color ColorMapping = Color.FromArgb(234, 247, 234);
        public static Color ColorSchedule = Color.FromArgb(255, 243, 230);
        public static Color ColorLog = Color.FromArgb(202, 234, 230);
        public static Color ColorGroup = Color.FromArgb(226, 238, 238);
        /// <summary>
        /// ColorList has the same ARGB value as ColorLog, and ColorCurrentAgent the same as
        /// ColorGroup, so changing one of a pair does not change the other.
        /// </summary>
        public static Color ColorList = Color.FromArgb(202, 234, 230);
        public static Color DgvListSelectionForeColor = Color.FromArgb(10, 10, 10); // #0a0a0a
        public static Color DgvListForeColor = Color.FromArgb(20, 20, 20); // Fore
        public static Color DgvListBackColor = Color.White;       // Back （白）
        public static Color DgvListHeaderColor = Color.FromArgb(249, 250, 251); // #f9fafb
        public static Color DgvBackgroundColor = Color.FromArgb(245, 247, 250);
        public static Color DgvGridColor = Color.WhiteSmoke;
        public static Color ColorCurrentAgent = Color.FromArgb(226, 238, 238);       // #e2eeee
        /// <summary>
        /// 初期表示日付
        /// </summary>
        public static DateTime DateTimeDummy = new DateTime(2000, 1, 1);
        /// <summary>
        /// バックカラー
        /// </summary>
        public static Color BackColorFrom = Color.FromArgb(245, 250, 255);
        public static Color BackColorTo = Color.FromArgb(247, 252, 247);

        /// <summary>
        /// ja-JP 文字列
        /// </summary>
        public const string jaJP = "ja-JP";
    }
}
