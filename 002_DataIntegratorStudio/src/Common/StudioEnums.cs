namespace DataIntegratorStudio.Common
{
    /// <summary>
    /// enum定義
    /// </summary>
    public class StudioEnums
    {
        /// <summary>
        /// 編集モード
        /// </summary>
        public enum EditMode
        {
            /// <summary>
            /// 新規
            /// </summary>
            New = 1,
            /// <summary>
            /// 編集
            /// </summary>
            Edit = 2
        }
    }
}
