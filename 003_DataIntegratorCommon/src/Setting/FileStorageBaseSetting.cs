/*
 * Defines a plain pair of file name and last-modified time, and a base for file-format settings
 * with two flags: save the raw file, and reuse the source file name.
 */
using DataIntegratorCommon.Common;
using System;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class GardetraFileInfo
    {
        // コンストラクタ
        public GardetraFileInfo(string fileName, DateTime lastModifiedDate)
        {
            FileName = fileName;
            LastModifiedDate = lastModifiedDate;
        }

        // プロパティ
        public string FileName { get; set; }
        public DateTime LastModifiedDate { get; set; }
    }


    public class FileStorageBaseSetting
    {
        public bool SaveAsRawFile { get; set; }
        public bool FilenameSameAsSource { get; set; }
    }

}
