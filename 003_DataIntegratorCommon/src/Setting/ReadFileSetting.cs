/*
 * Describes how files are chosen for reading: a list type, a file mask, a search-pattern kind, a
 * sort key and a direction. The defaults are a single file, wildcard matching, default order and
 * ascending. FileMask is a public field with no default.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;

using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class ReadFileSetting
    {
        public FileListType ReadFileListType { get;set; } = FileListType.SingleFile;
        public string FileMask;
        public FileNameSearchPattern ReadFileNameSearchPattern { get;set; } = FileNameSearchPattern.WildCard;
        public FileSortBy ReadFileSortBy { get;set; } = FileSortBy.Default;
        public FileSortAction ReadFileSortAction { get;set; } = FileSortAction.ASC;

        public ReadFileSetting Clone()
        {
            return (ReadFileSetting)this.MemberwiseClone();
        }

        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }
    }
}
